/*
 * Shows one hero card's details in a popup that exists at most once at a time: the name, the
 * leader and passive skill texts, the active skill icons, eight stats split into base, equipment
 * and buff bonuses, and up to three equipped items. SetActive(true, hInfo) creates the popup from
 * a Resources prefab through Inst and stores the hero. Start then fills the view with SetCardInfo
 * and calls SkillSelect, which reads the mobInfo that SetCardInfo loads. Clicks arrive through
 * OnBtnClick, which switches the shown skill or toggles a text panel for one equipped item through
 * ItemInfo and ItemBgImage. SetActive(false) destroys the popup, and OnDisable closes the
 * description popups and clears the static instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICardMoreInfoPopup : MonoBehaviour
{
	/// <summary>
	/// The one live popup. OnEnable assigns it and OnDisable clears it, so it is non-null only
	/// while an instance is enabled.
	/// </summary>
	static UICardMoreInfoPopup		s_inst	= null;
	/// <summary>
	/// Hero being shown. SetActive stores it before Start runs, and every fill step reads it.
	/// </summary>
	UserManager.HeroInfo		hInfo;
	/// <summary>
	/// Monster data for hInfo.MobIndex, loaded in SetCardInfo. SkillSelect reads it too, so
	/// SetCardInfo must run first.
	/// </summary>
	MobData.MobInfo?			mobInfo;
	public Transform			popupItemInfo;
	/// <summary>
	/// Which skill button is selected: 0 is Attack, 1 is Skill0 and 2 is Skill1. It starts at 0, so
	/// Start opens on the basic attack.
	/// </summary>
	int							SelectSkillIndex;
	/// <summary>
	/// Equipment slot buttons set in the inspector. ItemBgImage matches them to a click by
	/// GameObject name.
	/// </summary>
	public UIButton[]			items;
	/// <summary>
	/// Holds the item account ID, not the slot number, of the item whose info panel is open, or -1
	/// when none is open. ItemInfo compares against it so that a second click on the same item
	/// closes the panel.
	/// </summary>
	int							ClickItemIndex = -1;

	/// <summary>
	/// Lazy creator used only by SetActive(true). It relies on the new instance's OnEnable having
	/// set s_inst, which Unity runs inside Instantiate when the prefab is active.
	/// </summary>
	static UICardMoreInfoPopup Inst
	{
		get 
		{
			if (s_inst == null) 
			{
				// Loads and clones the prefab from Resources under this path. The clone's name is
				// then set so that it carries no "(Clone)" suffix.
				GameObject		root	= Instantiate(Resources.Load("UI/UICardMoreInfoPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				root.name				= "UICardMoreInfoPopup";
				CFunc.UIChildAttach(root);
				// Position and scale are reset after the attach call so the popup sits at its
				// local origin at unit scale.
				root.gameObject.transform.localPosition	= Vector3.zero;
				root.gameObject.transform.localScale	= Vector3.one;
			}
			
			return s_inst;
		}
	}

	/// <summary>
	/// Unlike Inst, this never creates a popup. It returns null when none is open.
	/// </summary>
	public static UICardMoreInfoPopup GetInst()
	{
		return s_inst;
	}
	
	void OnEnable()
	{
		s_inst					= this;
	}

	void OnDisable()
	{
		// Closing the card also closes both description popups and the item info panel that may
		// have been opened from it.
		UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
		UIItemDescPopup.SetActive(false, null, UIItemDescPopup.PosDir.Right);
		ItemInfo(false, -1);
		s_inst					= null;
	}
	
	/// <summary>
	/// Returns false when no instance exists. Otherwise it reports the instance's own active flag.
	/// </summary>
	public static bool GetActive()
	{
		if (s_inst == null)
			return false;
		
		return s_inst.gameObject.activeSelf;
	}
	
	/// <summary>
	/// Opening reuses an existing instance if there is one, and replaces its hero. Start runs only
	/// once per instance, so the view shows the hero that was stored before the first frame.
	/// </summary>
	public static void SetActive(bool bActive, UserManager.HeroInfo hInfo = null)
	{
		UICardMoreInfoPopup		popup = null;
		if (bActive)
		{
			popup				= Inst;
			popup.hInfo			= hInfo;
		}
		else
		{
			popup				= s_inst;
			if (popup)
			{
				if (popup.gameObject.activeSelf)
				{			
					// Deactivating first runs OnDisable, which closes the child popups and clears
					// s_inst, before the object is destroyed.
					popup.gameObject.SetActive(false);
				}
				
				GameObject.Destroy(popup.gameObject);
			}
		}
	}

	void Start ()
	{
		SingletonMono<Managers>.I.Sound.EffectSoundPlay (CM_SOUND.SFX_Popup);
		SetCardInfo ();
		// The order matters: SkillSelect reads mobInfo, which SetCardInfo loads.
		SkillSelect (SelectSkillIndex);
	}
	
	void SetCardInfo()
	{
		// Stops any coroutines on this popup and hides the item panel before the view is rebuilt.
		StopAllCoroutines ();

		ItemInfo (false, -1);
		mobInfo				= MobData.I.GetMobInfo(hInfo.MobIndex);
		transform.FindChild ("DetailTop").FindChild ("topname").GetComponent<UILabel> ().text = LangData.Get (mobInfo.Value.Name);

		Transform leaderSkill = transform.FindChild ("LeaderSkill");
		leaderSkill.FindChild ("Title").GetComponent<UILabel> ().text = LangData.Get ("Text_159");
		// A leader skill index of -1 means the monster has none, and the label shows the "none"
		// text. If the buff lookup finds nothing, the label keeps its prefab text.
		if (mobInfo.Value.LeaderSkillIndex != -1)
		{
			BuffData.BuffInfo?		buffInfo	= BuffData.I.GetBuffInfo(mobInfo.Value.LeaderSkillIndex);
			if (buffInfo != null)
				leaderSkill.FindChild ("Skill").GetComponent<UILabel> ().text = LangData.GetBuff(buffInfo.Value.Desc);
		}
		else
			leaderSkill.FindChild ("Skill").GetComponent<UILabel> ().text = LangData.Get("Text_None");

		Transform passive = transform.FindChild ("Passive");
		passive.FindChild ("Title").GetComponent<UILabel> ().text = LangData.Get ("Text_160");

		UIPanel				panel						= passive.FindChild("Panel").GetComponent<UIPanel>();
		
		// Fills four passive slots. Labels Skill1 to Skill4 and markers circle1 to circle4 map to
		// array entries 0 to 3, so PassvieSkillIndexs needs at least four entries. An index of -1,
		// or one with no buff data, hides the marker and blanks the label.
		for(int i = 0; i < 4; ++i)
		{
			ScrollLabel				ScrollLabel			= panel.transform.FindChild(string.Format("Skill{0}", i+1)).GetComponent<ScrollLabel>();
			
			if (hInfo.PassvieSkillIndexs[i] != -1)
			{
				BuffData.BuffInfo?		buffInfo	= BuffData.I.GetBuffInfo(hInfo.PassvieSkillIndexs[i]);
				if (buffInfo != null)
				{
					// Each passive line reads as "name : description". Both parts are localized
					// through GetBuff.
					string				st			= string.Format("{0} : {1}", LangData.GetBuff(buffInfo.Value.Name), LangData.GetBuff(buffInfo.Value.Desc));
					ScrollLabel.Set(st);
				}
				else
				{
					passive.FindChild(string.Format("circle{0}", i+1)).gameObject.SetActive(false);
					ScrollLabel.Set(string.Empty);
				}
			}
			else
			{
				passive.FindChild(string.Format("circle{0}", i+1)).gameObject.SetActive(false);
				ScrollLabel.Set(string.Empty);
			}
		}

		Transform active = transform.FindChild ("Active");
		active.FindChild ("Title").GetComponent<UILabel> ().text = LangData.Get ("Text_161");

		//스킬들
		if (mobInfo.Value.SkillIndex0 > -1 && mobInfo.Value.SkillIcon1 > -1)
		{
			Transform child = active.FindChild ("Skill0").transform.FindChild ("icon");
			child.gameObject.SetActive (true);
			// The icon path is the icon number added to "Image/Skill/". A missing texture is only
			// logged, and the icon keeps its prefab texture.
			Texture tex = Resources.Load ("Image/Skill/" + mobInfo.Value.SkillIcon1, typeof(Texture)) as Texture;
			if (tex)
				child.GetComponent<UITexture> ().mainTexture = tex;
			else
				Debug.Log("Image/Skill/" + mobInfo.Value.SkillIcon1.ToString () + " not exist");
		}
		else
		{
			// Without a usable skill, the slot shows the Text_162 label instead of an icon, and
			// its button is disabled so it cannot be selected.
			Transform child1 = active.FindChild ("Skill0");
			child1.FindChild ("icon").gameObject.SetActive (false);
			child1.FindChild("Label").GetComponent<UILabel> ().text = LangData.Get("Text_162");
			child1.GetComponent<UIButton>().isEnabled = false;
		}

		if (mobInfo.Value.SkillIndex1 > -1 && mobInfo.Value.SkillIcon2 > -1)
		{
			Transform child = active.FindChild ("Skill1").transform.FindChild ("icon");
			child.gameObject.SetActive (true);
			Texture tex = Resources.Load ("Image/Skill/" + mobInfo.Value.SkillIcon2, typeof(Texture)) as Texture;
			if (tex)
				child.GetComponent<UITexture> ().mainTexture = tex;
			else
				Debug.Log("Image/Skill/" + mobInfo.Value.SkillIcon2.ToString () + " not exist");
		}
		else
		{
			Transform child1 = active.FindChild ("Skill1");
			child1.FindChild ("icon").gameObject.SetActive (false);
			child1.FindChild("Label").GetComponent<UILabel> ().text = LangData.Get("Text_162");
			child1.GetComponent<UIButton>().isEnabled = false;
		}

		//최종 능력치들
		Transform ability = transform.FindChild ("Ability");
		ability.FindChild ("Title").GetComponent<UILabel> ().text = LangData.Get ("Text_141");
		ability.FindChild ("Desc1").GetComponent<UILabel> ().text = LangData.Get ("Text_164");
		ability.FindChild ("Desc2").GetComponent<UILabel> ().text = LangData.Get ("Text_Sticker");
		ability.FindChild ("Desc3").GetComponent<UILabel> ().text = LangData.Get ("Text_166");

		Transform text = ability.FindChild ("Text");

		// Children "1" to "8" in the Text, TextBasic, TextItem and TextAbility columns share one
		// stat order: HP, attack, defense, crit chance, crit damage, crit resist, avoid and
		// accuracy.
		text.FindChild ("1").GetComponent<UILabel> ().text = LangData.Get ("Text_99");
		text.FindChild ("2").GetComponent<UILabel> ().text = LangData.Get ("Text_100");
		text.FindChild ("3").GetComponent<UILabel> ().text = LangData.Get ("Text_101");
		text.FindChild ("4").GetComponent<UILabel> ().text = LangData.Get ("Text_102");
		text.FindChild ("5").GetComponent<UILabel> ().text = LangData.Get ("Text_103");
		text.FindChild ("6").GetComponent<UILabel> ().text = LangData.Get ("Text_167");
		text.FindChild ("7").GetComponent<UILabel> ().text = LangData.Get ("Text_168");
		text.FindChild ("8").GetComponent<UILabel> ().text = LangData.Get ("Text_169");

		Transform textbasic = ability.FindChild ("TextBasic");
		textbasic.FindChild ("1").GetComponent<UILabel> ().text = hInfo.Hp.ToString();
		textbasic.FindChild ("2").GetComponent<UILabel> ().text = hInfo.Attack.ToString();
		textbasic.FindChild ("3").GetComponent<UILabel> ().text = hInfo.Defense.ToString();
		textbasic.FindChild ("4").GetComponent<UILabel> ().text = hInfo.CriticalPercent.ToString() + "%";
		textbasic.FindChild ("5").GetComponent<UILabel> ().text = hInfo.CriticalDamage.ToString() + "%";
		textbasic.FindChild ("6").GetComponent<UILabel> ().text = hInfo.CriticalResist.ToString() + "%";
		textbasic.FindChild ("7").GetComponent<UILabel> ().text = hInfo.Avoid.ToString() + "%";
		textbasic.FindChild ("8").GetComponent<UILabel> ().text = hInfo.Accuracy.ToString() + "%";

		Transform textitem = ability.FindChild ("TextItem");
		// The equipment bonuses come back as floats. HP, attack and defense are cast to int, which
		// truncates (12.7 shows as "+12"). The five rate stats keep their fraction (3.5 shows as
		// "+3.5%").
		int iEquipHp			= (int) CFunc.GetAddValueFromHeroItem(hInfo, EUtil.ItemAbility.HP, SingletonMono<Managers>.I.UserInfo.Inventory);
		int iEquipAtk			= (int) CFunc.GetAddValueFromHeroItem(hInfo, EUtil.ItemAbility.Attack, SingletonMono<Managers>.I.UserInfo.Inventory);
		int iEquipDef			= (int) CFunc.GetAddValueFromHeroItem(hInfo, EUtil.ItemAbility.Defence, SingletonMono<Managers>.I.UserInfo.Inventory);
		float fEquipCriP		= CFunc.GetAddValueFromHeroItem(hInfo, EUtil.ItemAbility.CriPercent, SingletonMono<Managers>.I.UserInfo.Inventory);
		float fEquipCriD		= CFunc.GetAddValueFromHeroItem(hInfo, EUtil.ItemAbility.CriDamage, SingletonMono<Managers>.I.UserInfo.Inventory);
		float fEquipCriRes		= CFunc.GetAddValueFromHeroItem(hInfo, EUtil.ItemAbility.CriResist, SingletonMono<Managers>.I.UserInfo.Inventory);
		float fEquipAvoid		= CFunc.GetAddValueFromHeroItem(hInfo, EUtil.ItemAbility.Avoid, SingletonMono<Managers>.I.UserInfo.Inventory);
		float fEquipAccuracy	= CFunc.GetAddValueFromHeroItem(hInfo, EUtil.ItemAbility.Accuracy, SingletonMono<Managers>.I.UserInfo.Inventory);
		textitem.FindChild ("1").GetComponent<UILabel> ().text = "+" + iEquipHp.ToString();
		textitem.FindChild ("2").GetComponent<UILabel> ().text = "+" + iEquipAtk.ToString();
		textitem.FindChild ("3").GetComponent<UILabel> ().text = "+" + iEquipDef.ToString();
		textitem.FindChild ("4").GetComponent<UILabel> ().text = "+" + fEquipCriP.ToString() + "%";
		textitem.FindChild ("5").GetComponent<UILabel> ().text = "+" + fEquipCriD.ToString() + "%";
		textitem.FindChild ("6").GetComponent<UILabel> ().text = "+" + fEquipCriRes.ToString() + "%";
		textitem.FindChild ("7").GetComponent<UILabel> ().text = "+" + fEquipAvoid.ToString() + "%";
		textitem.FindChild ("8").GetComponent<UILabel> ().text = "+" + fEquipAccuracy.ToString() + "%";

		Transform textability = ability.FindChild ("TextAbility");

		// Reads the player's selected master with .Value. Its Buffs are added below only when the
		// hero is on a team.
		MasterData.MasterInfo				masterInfo					= MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex).Value;

		int	iDeckIndex						= CFunc.GetUICM().SelectDeck;
		// A result greater than -1 means the hero is on a team in the selected deck. Only then do
		// leader, party and master buffs count toward its bonuses.
		int iTeamNumber						= SingletonMono<Managers>.I.UserInfo.CheckTeamNumber(iDeckIndex, hInfo.MobAccountID);
		List<int>	abilityIndexs			= new List<int>();
		abilityIndexs.AddRange(hInfo.PassvieSkillIndexs);		// 1. 패시브 스킬
		if (iTeamNumber > -1)
		{
			UserManager.HeroInfo					LeaderDefHInfo		= SingletonMono<Managers>.I.UserInfo.GetLeaderHero(iDeckIndex, iTeamNumber);
			// The leader skill comes from the team's leader hero, not from this hero. So a
			// non-leader's bonuses still include the leader's buff.
			abilityIndexs.Add(LeaderDefHInfo.LeaderSkillIndex);		// 2. 리더스킬
			
			List<int>		partyPassive	= PartyData.I.GetPassiveListInParty(iDeckIndex, iTeamNumber, true);
			abilityIndexs.AddRange(partyPassive);						// 3. 파티 어그로 버프 (앞,위치버프)
			abilityIndexs.AddRange(masterInfo.Buffs);				// 4. 선장
		}

		
		// The two branches differ only in the deck and team passed. Off a team, -1 is given for
		// both, and abilityIndexs holds only the hero's own passives.
		if (iTeamNumber > -1)
		{
			int			iAddHp					= (int)CFunc.GetAddValuePassiveBuff(iDeckIndex, iTeamNumber, hInfo, EUtil.AttributeType.Hp,				abilityIndexs, true);
			int			iAddAtk					= (int)CFunc.GetAddValuePassiveBuff(iDeckIndex, iTeamNumber, hInfo, EUtil.AttributeType.Attack,			abilityIndexs, true);
			int			iAddDef					= (int)CFunc.GetAddValuePassiveBuff(iDeckIndex, iTeamNumber, hInfo, EUtil.AttributeType.Defense,			abilityIndexs, true);
			float		fAddCri					=      CFunc.GetAddValuePassiveBuff(iDeckIndex, iTeamNumber, hInfo, EUtil.AttributeType.CriticalPercent,	abilityIndexs, true);
			float		fAddCriD				=      CFunc.GetAddValuePassiveBuff(iDeckIndex, iTeamNumber, hInfo, EUtil.AttributeType.CriticalDamage,	abilityIndexs, true);
			float		fAddCriRes				=      CFunc.GetAddValuePassiveBuff(iDeckIndex, iTeamNumber, hInfo, EUtil.AttributeType.CriticalResist,	abilityIndexs, true);
			float		fAddEvasion				=      CFunc.GetAddValuePassiveBuff(iDeckIndex, iTeamNumber, hInfo, EUtil.AttributeType.Avoid,				abilityIndexs, true);
			float		fAddAccuracy			=      CFunc.GetAddValuePassiveBuff(iDeckIndex, iTeamNumber, hInfo, EUtil.AttributeType.Accuracy,			abilityIndexs, true);

			textability.FindChild ("1").GetComponent<UILabel> ().text = "+" + iAddHp.ToString();
			textability.FindChild ("2").GetComponent<UILabel> ().text = "+" + iAddAtk.ToString();
			textability.FindChild ("3").GetComponent<UILabel> ().text = "+" + iAddDef.ToString();
			textability.FindChild ("4").GetComponent<UILabel> ().text = "+" + fAddCri.ToString() + "%";
			textability.FindChild ("5").GetComponent<UILabel> ().text = "+" + fAddCriD.ToString() + "%";
			textability.FindChild ("6").GetComponent<UILabel> ().text = "+" + fAddCriRes.ToString() + "%";
			textability.FindChild ("7").GetComponent<UILabel> ().text = "+" + fAddEvasion.ToString() + "%";
			textability.FindChild ("8").GetComponent<UILabel> ().text = "+" + fAddAccuracy.ToString() + "%";
		}
		else
		{
			int			iAddHp					= (int)CFunc.GetAddValuePassiveBuff(-1, -1, hInfo, EUtil.AttributeType.Hp,				abilityIndexs, true);
			int			iAddAtk					= (int)CFunc.GetAddValuePassiveBuff(-1, -1, hInfo, EUtil.AttributeType.Attack,			abilityIndexs, true);
			int			iAddDef					= (int)CFunc.GetAddValuePassiveBuff(-1, -1, hInfo, EUtil.AttributeType.Defense,			abilityIndexs, true);
			float		fAddCri					=      CFunc.GetAddValuePassiveBuff(-1, -1, hInfo, EUtil.AttributeType.CriticalPercent,	abilityIndexs, true);
			float		fAddCriD				=      CFunc.GetAddValuePassiveBuff(-1, -1, hInfo, EUtil.AttributeType.CriticalDamage,	abilityIndexs, true);
			float		fAddCriRes				=      CFunc.GetAddValuePassiveBuff(-1, -1, hInfo, EUtil.AttributeType.CriticalResist,	abilityIndexs, true);
			float		fAddEvasion				=      CFunc.GetAddValuePassiveBuff(-1, -1, hInfo, EUtil.AttributeType.Avoid,				abilityIndexs, true);
			float		fAddAccuracy			=      CFunc.GetAddValuePassiveBuff(-1, -1, hInfo, EUtil.AttributeType.Accuracy,			abilityIndexs, true);
			
			textability.FindChild ("1").GetComponent<UILabel> ().text = "+" + iAddHp.ToString();
			textability.FindChild ("2").GetComponent<UILabel> ().text = "+" + iAddAtk.ToString();
			textability.FindChild ("3").GetComponent<UILabel> ().text = "+" + iAddDef.ToString();
			textability.FindChild ("4").GetComponent<UILabel> ().text = "+" + fAddCri.ToString() + "%";
			textability.FindChild ("5").GetComponent<UILabel> ().text = "+" + fAddCriD.ToString() + "%";
			textability.FindChild ("6").GetComponent<UILabel> ().text = "+" + fAddCriRes.ToString() + "%";
			textability.FindChild ("7").GetComponent<UILabel> ().text = "+" + fAddEvasion.ToString() + "%";
			textability.FindChild ("8").GetComponent<UILabel> ().text = "+" + fAddAccuracy.ToString() + "%";
		}

		//장착한 장비들
		for (int i = 0; i < 3; ++i)
		{
			Transform items = transform.FindChild ("Items").FindChild(string.Format("Equip{0}", i));
			if (mobInfo.Value.EquipItemCount > i)
			{
				items.GetComponent<UIButton>().isEnabled = true;

				// The three branches are the same except for which EquipItem field they read for
				// slot i.
				if (i == 0)
				{
					// An equip value of -1 marks an empty slot. The slot then shows a text label
					// instead of the item icon and star.
					if (hInfo.EquipItem0 == -1)
					{
						items.transform.FindChild("Label").gameObject.SetActive(true);
						items.transform.FindChild("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_Sticker");
						items.transform.FindChild("info").gameObject.SetActive(false);
					}
					else
					{
						items.transform.FindChild("Label").gameObject.SetActive(false);
						Item	item				= SingletonMono<Managers>.I.UserInfo.GetItem(hInfo.EquipItem0);
						items.transform.FindChild("info").gameObject.SetActive(true);
						// The icon path is "Image/Item/", then the item's Index, then "_0", joined
						// by CFunc.SetString.
						Texture tex = Resources.Load (CFunc.SetString(new string[] { "Image/Item/" + item.Index + "_0" }), typeof(Texture)) as Texture;
						items.transform.FindChild("info").FindChild("icon").GetComponent<UITexture>().mainTexture = tex;
						items.transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().spriteName = CFunc.GetItemEquipRaingImgName(item.Rating);
						// MakePixelPerfect resizes the star sprite to its native size, because
						// each rating uses a different sprite.
						items.transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().MakePixelPerfect();
					}
				}
				else if (i == 1)
				{
					if (hInfo.EquipItem1 == -1)
					{
						items.transform.FindChild("Label").gameObject.SetActive(true);
						items.transform.FindChild("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_Sticker");
						items.transform.FindChild("info").gameObject.SetActive(false);
					}
					else
					{
						items.transform.FindChild("Label").gameObject.SetActive(false);
						Item	item				= SingletonMono<Managers>.I.UserInfo.GetItem(hInfo.EquipItem1);
						items.transform.FindChild("info").gameObject.SetActive(true);
						Texture tex = Resources.Load (CFunc.SetString(new string[] { "Image/Item/" + item.Index + "_0" }), typeof(Texture)) as Texture;
						items.transform.FindChild("info").FindChild("icon").GetComponent<UITexture>().mainTexture = tex;
						items.transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().spriteName = CFunc.GetItemEquipRaingImgName(item.Rating);
						items.transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().MakePixelPerfect();
					}
				}
				else if (i == 2)
				{
					if (hInfo.EquipItem2 == -1)
					{
						items.transform.FindChild("Label").gameObject.SetActive(true);
						items.transform.FindChild("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_Sticker");
						items.transform.FindChild("info").gameObject.SetActive(false);
					}
					else
					{
						items.transform.FindChild("Label").gameObject.SetActive(false);
						Item	item				= SingletonMono<Managers>.I.UserInfo.GetItem(hInfo.EquipItem2);
						items.transform.FindChild("info").gameObject.SetActive(true);
						Texture tex = Resources.Load (CFunc.SetString(new string[] { "Image/Item/" + item.Index + "_0" }), typeof(Texture)) as Texture;
						items.transform.FindChild("info").FindChild("icon").GetComponent<UITexture>().mainTexture = tex;
						items.transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().spriteName = CFunc.GetItemEquipRaingImgName(item.Rating);
						items.transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().MakePixelPerfect();
					}
				}
			}
			else
				items.gameObject.SetActive(false);
		}

		OnItemSelect (0);
	}
	
	void Update ()
	{

	}

	/// <summary>
	/// NGUI sets UIButton.current to the button that raised the click, so one handler serves every
	/// button by name. The item panel is hidden first, so each click starts from a closed panel.
	/// </summary>
	public void OnBtnClick()
	{
		ItemInfo (false, -1);
		popupItemInfo.gameObject.SetActive (false);
		if (UIButton.current.name.Equals ("BackBtn"))
		{
			SetActive (false, null);
		}
		else if (UIButton.current.name.Equals ("Equip0"))
		{
			// If ItemInfo returns a negative value, the slot was empty or the same item was
			// clicked again. The open state is then cleared and the panel stays hidden. The slot
			// highlight moves to the clicked slot either way.
			int ItemAccountID = ItemInfo (true, 0);
			if (ItemAccountID < 0)
			{
				ClickItemIndex = -1;
				if (popupItemInfo.gameObject.activeSelf)
				{			
					popupItemInfo.gameObject.SetActive(false);
				}
			}
			ItemBgImage ("Equip0");
		}
		else if (UIButton.current.name.Equals ("Equip1"))
		{
			int ItemAccountID = ItemInfo (true, 1);
			if (ItemAccountID < 0)
			{
				ClickItemIndex = -1;
				if (popupItemInfo.gameObject.activeSelf)
				{			
					popupItemInfo.gameObject.SetActive(false);
				}
			}
			ItemBgImage ("Equip1");

		}
		else if (UIButton.current.name.Equals ("Equip2"))
		{
			int ItemAccountID = ItemInfo (true, 2);
			if (ItemAccountID < 0)
			{
				ClickItemIndex = -1;
				if (popupItemInfo.gameObject.activeSelf)
				{			
					popupItemInfo.gameObject.SetActive(false);
				}
			}
			ItemBgImage ("Equip2");
		}
		else if (UIButton.current.name.Equals ("Attack"))
		{
			// Each skill button resets ClickItemIndex. The next click on an equipment slot then
			// opens its panel rather than closing it.
			ClickItemIndex = -1;
			SelectSkillIndex = 0;
			SkillSelect (SelectSkillIndex);
		}
		else if (UIButton.current.name.Equals ("Skill0"))
		{
			ClickItemIndex = -1;
			SelectSkillIndex = 1;
			SkillSelect (SelectSkillIndex);
		}
		else if (UIButton.current.name.Equals ("Skill1"))
		{
			ClickItemIndex = -1;
			SelectSkillIndex = 2;
			SkillSelect (SelectSkillIndex);
		}
	}

	/// <summary>
	/// Shows the Select marker only on the chosen button and disables that button, so it cannot be
	/// clicked again. The other two are enabled only when their skill and icon pair is valid, the
	/// same test SetCardInfo uses.
	/// </summary>
	public void SkillSelect(int index)
	{
		int		iSkillIndex = -1;
		Transform active = transform.FindChild ("Active");
		active.FindChild("Attack").FindChild("Select").gameObject.SetActive (index == 0);			active.FindChild("Attack").GetComponent<UIButton>().isEnabled = (index != 0);
		active.FindChild("Skill0").FindChild("Select").gameObject.SetActive (index == 1);			active.FindChild("Skill0").GetComponent<UIButton>().isEnabled = (index != 1) && mobInfo.Value.SkillIndex0 > -1 && mobInfo.Value.SkillIcon1 > -1;
		active.FindChild("Skill1").FindChild("Select").gameObject.SetActive (index == 2);			active.FindChild("Skill1").GetComponent<UIButton>().isEnabled = (index != 2) && mobInfo.Value.SkillIndex1 > -1 && mobInfo.Value.SkillIcon2 > -1;

		// Maps the button index to a skill ID. Any other index leaves -1 for the lookup.
		switch (index)
		{
		case 0:
			iSkillIndex = mobInfo.Value.AttackIndex;
			break;
		case 1:
			iSkillIndex = mobInfo.Value.SkillIndex0;
			break;
		case 2:
			iSkillIndex = mobInfo.Value.SkillIndex1;
			break;
		default:
			break;
		}

		// If no skill is found, the name, description and MP labels keep their previous text. Name
		// and description vary with the hero's MobLevel.
		SkillData.SkillInfo? skill = SkillData.I.GetSkill(iSkillIndex);
		if (skill != null)
		{
			SkillData.SkillInfo info = skill.Value;
			active.FindChild("Name").GetComponent<UILabel>().text = info.GetName (hInfo.MobLevel);
			active.FindChild("Desc").GetComponent<UILabel>().text = info.GetDesc (hInfo.MobLevel);
			active.FindChild("MP").GetComponent<UILabel>().text = info.GetMpConsume ();
		}
	}

	public void OnItemSelect(int index)
	{
	}
	
	/// <summary>
	/// Returns the shown item's account ID, or -1 when the panel ends up closed. An index outside 0
	/// to 2 looks up account ID 0. When the lookup finds no item, the raw ID is returned and the
	/// panel stays active with its old text; for an empty slot that ID is -1.
	/// </summary>
	public int ItemInfo(bool isVisible, int index)
	{
		if (isVisible) 
		{
			popupItemInfo.gameObject.SetActive (true);
			int ItemAccountID = 0;
			if (index == 0)
			{
				ItemAccountID = hInfo.EquipItem0;
			}
			else if (index == 1)
			{
				ItemAccountID = hInfo.EquipItem1;
			}
			else if (index == 2)
			{
				ItemAccountID = hInfo.EquipItem2;
			}

			Item item = SingletonMono<Managers>.I.UserInfo.GetItem(ItemAccountID);
			if (item == null)
				return ItemAccountID;

			// Toggle: the item already open closes, and -1 is returned so the caller clears its
			// state too.
			if (ClickItemIndex == item.ItemAccountID)
			{
				UIItemDescPopup.SetActive (false, null, UIItemDescPopup.PosDir.Right);
				popupItemInfo.gameObject.SetActive (false);
				ClickItemIndex = -1;
				return -1;
			}

			ClickItemIndex = item.ItemAccountID;

			string st = string.Empty;
			string sColor = string.Empty;
			// The loop's increment adds "\n" after every ability line, so passive lines always
			// start on a new line below them.
			for(int i = 0; i < item.AbilitySets.Count; i++, st += "\n")
			{
				sColor = CFunc.ItemRateColor(item.AbilitySets[i].Rarity);
				// A line gets a "%" suffix when its add type is PercentInc, or when its stat is
				// one of the five rate stats. For example, an Accuracy value of 5 reads "+5%", and
				// a flat HP value of 100 reads "+100". The color code from ItemRateColor is placed
				// in front of each line.
				if (item.AbilitySets[i].AddType == EUtil.ItemAddType.PercentInc
					||
				    (item.AbilitySets[i].StatCategory == EUtil.ItemAbility.Accuracy 	||
				     item.AbilitySets[i].StatCategory == EUtil.ItemAbility.Avoid 		||
				     item.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriDamage 	||
				     item.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriPercent 	||
				     item.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriResist))
				{
					st += string.Format("{0}{1} +{2}%", sColor, CFunc.GetItemAbility(item.AbilitySets[i].StatCategory), item.AbilitySets[i].AddValue);
				}
				else
				{
					st += string.Format("{0}{1} +{2}", sColor, CFunc.GetItemAbility(item.AbilitySets[i].StatCategory), item.AbilitySets[i].AddValue);
				}
			}

			for (int i = 0; i < item.PassiveAbilitySets.Count; ++i)
			{
				sColor = CFunc.ItemRateColor(item.PassiveAbilitySets[i].Rarity);
				if (item.PassiveAbilitySets[i].AddType == EUtil.ItemAddType.PercentInc
				    ||
				    (item.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.Accuracy 	||
				     item.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.Avoid 	||
				     item.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriDamage ||
				     item.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriPercent ||
				     item.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriResist))
				{
					st += string.Format("{0}{1} +{2}%", sColor, CFunc.GetItemAbility(item.PassiveAbilitySets[i].StatCategory), item.PassiveAbilitySets[i].AddValue);
				}
				else
				{
					st += string.Format("{0}{1} +{2}", sColor, CFunc.GetItemAbility(item.PassiveAbilitySets[i].StatCategory), item.PassiveAbilitySets[i].AddValue);
				}
				
				// Passive lines are joined with "\n" only between entries, so the text ends
				// without a trailing break after the last passive line.
				if (i < item.PassiveAbilitySets.Count-1)
				{
					st += "\n";
				}
			}

			string filterName	= LangData.Get (item.Name);
			// Line breaks in the localized name become spaces, so the title stays on one line.
			filterName			= filterName.Replace("\n", " ");
			popupItemInfo.FindChild ("Label").GetComponent<UILabel> ().text = filterName;
			popupItemInfo.FindChild ("Label1").GetComponent<UILabel> ().text = st;

			return ItemAccountID;
		} 
		else 
		{
			// Hides the panel but leaves ClickItemIndex as it is. OnBtnClick relies on this so
			// that reopening the same item is still seen as a second click.
			popupItemInfo.gameObject.SetActive (false);
			
			return -1;
		}
	}

	/// <summary>
	/// Highlights the slot button whose GameObject name matches and resets all the others. Both
	/// normalSprite and the Background sprite are set, so the button's normal state shows the same
	/// slot image as the background.
	/// </summary>
	void ItemBgImage(string name)
	{
		for (int i = 0; i < items.Length; i++)
		{
			if (items [i].gameObject.name.Equals (name))
			{
				items [i].normalSprite = "item_Slot01";
				items [i].transform.FindChild ("Background").GetComponent<UISprite> ().spriteName = "item_Slot01";
			}
			else
			{
				items [i].normalSprite = "item_Slot00";
				items [i].transform.FindChild ("Background").GetComponent<UISprite> ().spriteName = "item_Slot00";
			}
		}
	}
}
