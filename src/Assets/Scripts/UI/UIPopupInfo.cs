/*
 * Shows one detail popup for a monster card: a bare table entry (Default), or a hero owned by the
 * player or by another user, with level, stars, skills, passives, experience, buffed stats and
 * equipped items. Callers use the static SetActive or SetDefaultActive, which create the popup
 * from a Resources prefab through Inst and store the card data in instance fields. Unity then
 * calls Start, which writes the fixed captions through InitString and draws the card through
 * SetDefaultCardInfo or SetCardInfo. The one live instance is kept in s_inst, which OnEnable sets
 * and OnDisable clears, so closing means deactivating and then destroying it. Button presses
 * arrive at OnBtnClick, which opens skill or item descriptions, hands the card to UICardList, or
 * closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopupInfo : MonoBehaviour
{
	/// <summary>
	/// Skill buttons; only indices 0 and 1 are used, for SkillIndex0/SkillIcon1 and
	/// SkillIndex1/SkillIcon2, and a button is hidden when either of its two values is below zero.
	/// </summary>
	public UIButton[] activeSkills;
	/// <summary>
	/// Equipment slot buttons; the code indexes 0 to 2, so at least three entries are needed, and
	/// slots at or beyond the mob's EquipItemCount are hidden.
	/// </summary>
	public UIButton[] items;

	/// <summary>
	/// MobData index drawn in Default state; -1 until SetDefaultActive sets it. The other states
	/// read pInfo.MobIndex instead.
	/// </summary>
	private int MobIndex = -1;

	/// <summary>
	/// Hero being shown; null in Default state, which is why the Equip buttons return early there.
	/// </summary>
	private UserManager.HeroInfo pInfo;
	/// <summary>
	/// Deck passed to the team and buff lookups for the player's own cards; -1 when no deck
	/// applies.
	/// </summary>
	private int SelectDeck;
	/// <summary>
	/// Index into the other user's deckInfos, used on the Other path to find that team's leader and
	/// party passives.
	/// </summary>
	private int SelectTeam;

	/// <summary>
	/// Material and My read the player's own inventory and team data, Other reads
	/// OtherUserInfoData, and Default shows only table values for MobIndex.
	/// </summary>
	public enum InfoState : int { Material = 0, My, Other, Default }
	/// <summary>
	/// Decides where EquipBtn sends the card: Levelup, Transcendence or Compose add it to the
	/// matching UICardList list; any other value only closes the popup.
	/// </summary>
	private UICardList.SlotState eSlotState;

	/// <summary>
	/// Item detail panel toggled by ItemInfo; it needs children named Label and Label1.
	/// </summary>
	public Transform popupItemInfo;

	private InfoState eInfoState;
	
	/// <summary>
	/// Colour for passive labels of filled slots; empty slots use white.
	/// </summary>
	Color greenColor = new Color(0, 1, 0);
	
	/// <summary>
	/// The one live popup; non-null only between OnEnable and OnDisable.
	/// </summary>
	private static UIPopupInfo s_inst = null;
	/// <summary>
	/// Lazily creates the popup from the Resources prefab when none is live; otherwise returns the
	/// existing one.
	/// </summary>
	private static UIPopupInfo Inst
	{
		get
		{
			if ( s_inst == null )
			{
				GameObject go = (GameObject)Instantiate( Resources.Load("UI/UIPopupInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity );
				go.name = "UIPopupInfo";
				go.UIChildAttach();
				go.gameObject.transform.localPosition = new Vector3(0, 0, -300);
				go.gameObject.transform.localScale = Vector3.one;
			}
			// s_inst is filled by OnEnable, which Unity runs during Instantiate for an active
			// prefab, so it is already set here; a prefab saved inactive would leave it null.
			return s_inst;
		}
	}

	/// <summary>
	/// Returns the current popup or null, never creating one, unlike Inst.
	/// </summary>
	public static UIPopupInfo GetInst()
	{
		return s_inst;
	}
	
	/// <summary>
	/// Registers this object as the live popup; with two enabled at once, the last one enabled
	/// wins.
	/// </summary>
	void OnEnable()
	{
		s_inst = this;
	}

	/// <summary>
	/// Closing this popup also closes the skill and item description popups it may have opened, so
	/// none outlive it.
	/// </summary>
	void OnDisable()
	{
		UIDescPopup.SetActive( false, null, string.Empty, string.Empty );
		UIItemDescPopup.SetActive(false);
		ItemInfo(false);
		s_inst = null;
	}

	/// <summary>
	/// False when no popup exists; otherwise reports the GameObject's own active flag.
	/// </summary>
	public static bool GetActive()
	{
		if( null == s_inst ) return false;
		return s_inst.gameObject.activeSelf;
	}

	/// <summary>
	/// Opening stores the arguments on the instance, creating it if needed, for Start to draw;
	/// Start runs only once per instance, before its first Update, so a second open on a live popup
	/// changes the fields without redrawing. Closing deactivates first, so OnDisable clears s_inst
	/// and the sub-popups, and then destroys the GameObject.
	/// </summary>
	public static void SetActive( bool bActive, InfoState state = InfoState.My, UICardList.SlotState eSlotState = UICardList.SlotState.None, int SelectDeck = -1, int SelectTeam = -1, UserManager.HeroInfo hInfo = null)
	{
		UIPopupInfo instance = null;

		if ( bActive )
		{
			instance = Inst;
			instance.SelectDeck = SelectDeck;
			instance.SelectTeam = SelectTeam;
			instance.pInfo = hInfo;

			instance.eSlotState = eSlotState;
			instance.eInfoState = state;
		}
		else
		{
			// With no live popup, closing does nothing.
			instance = s_inst;
			if ( instance )
			{
				if ( instance.gameObject.activeSelf )
					instance.gameObject.SetActive( false );
				Destroy( instance.gameObject );
			}
		}
	}

	/// <summary>
	/// Opens the popup for a bare table entry: hero, deck and team are cleared and the state
	/// becomes Default, so Start draws MobIndex through SetDefaultCardInfo. Passing false closes it
	/// the same way SetActive(false) does.
	/// </summary>
	public static void SetDefaultActive( bool bActive, int MobIndex )
	{
		UIPopupInfo instance = null;
		
		if ( bActive )
		{
			instance = Inst;
			instance.MobIndex = MobIndex;
			instance.SelectDeck = -1;
			instance.SelectTeam = -1;
			instance.pInfo = null;
			
			instance.eSlotState = UICardList.SlotState.None;
			instance.eInfoState = InfoState.Default;
		}
		else
		{
			instance = s_inst;
			if ( instance )
			{
				if ( instance.gameObject.activeSelf )
					instance.gameObject.SetActive( false );
				Destroy( instance.gameObject );
			}
		}
	}

	/// <summary>
	/// Captions come before card data; both InitString and the choice below read eInfoState, which
	/// the static openers set before Start runs.
	/// </summary>
	void Start()
	{
		InitString();

		if (eInfoState == InfoState.Default)
			SetDefaultCardInfo();
		else
			SetCardInfo(SelectDeck, pInfo);
	}

	void Update() 
	{

	}

	/// <summary>
	/// Writes the localized fixed captions. Every child looked up by name must exist in the prefab,
	/// because FindChild returns null for a missing name and the chained GetComponent call then
	/// throws.
	/// </summary>
	void InitString()
	{
		transform.FindChild("title").GetComponent<UILabel>().text = LangData.Get("Text_105");

		Transform TopSkills = transform.FindChild("Skills");
		TopSkills.FindChild("ActiveTab").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_106");
		transform.FindChild("Passive").FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_109");

		// Every item slot starts with the sticker caption; MyItemInfo and OtherItemInfo later hide
		// it for slots that hold an item.
		for (int i = 0; i < items.Length; ++i)
		{
			items[i].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Sticker");
		}
		
		Transform Stat = transform.FindChild("Stat");
		Stat.FindChild("StatLabel").GetComponent<UILabel>().text = LangData.Get("Text_111");
		Stat.FindChild("Label0").GetComponent<UILabel>().text = LangData.Get("Text_99");
		Stat.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_100");
		Stat.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_101");
		Stat.FindChild("Label3").GetComponent<UILabel>().text = LangData.Get("Text_102");
		Stat.FindChild("Label4").GetComponent<UILabel>().text = LangData.Get("Text_103");

		transform.FindChild("Cost").FindChild("CostLabel").GetComponent<UILabel>().text = LangData.Get("Text_408");
		
		transform.FindChild("Items").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Sticker");

		// Material mode gives the button a different caption; OnBtnClick treats it as EquipBtn in
		// every mode.
		if( InfoState.Material == eInfoState )
		{
			transform.FindChild("EquipBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1049");
		}
		else
		{
			transform.FindChild("EquipBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_48");
	
		}

	}

	/// <summary>
	/// Draws an unowned card straight from MobData: level 1, no Max badge, empty experience bar and
	/// unbuffed stats. Open description popups are closed first. If MobIndex has no table entry it
	/// returns after that, leaving the prefab's own contents on screen.
	/// </summary>
	void SetDefaultCardInfo()
	{
		UIDescPopup.SetActive( false, null, string.Empty, string.Empty );
		UIItemDescPopup.SetActive(false);
		ItemInfo(false);

		MobData.MobInfo? MobInfo = MobData.I.GetMobInfo(MobIndex);

		if( MobInfo == null )
			return;

		Transform card = transform.FindChild("UICardItem").FindChild("main");

		Texture tex = Resources.Load(CFunc.SetString("Image/Mon/Mon" + MobInfo.Value.Icon), typeof(Texture)) as Texture;
		card.FindChild("Image").GetComponent<UITexture>().mainTexture = tex;
		
		card.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(MobInfo.Value.eProperty);
		
		card.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = "LV.1";
		
		card.FindChild("Max").gameObject.SetActive(false);
		
		Transform stars = card.FindChild("Stars");
		
		// Seven star objects named 0 to 6; the first Rating of them are shown. Example: Rating 4
		// shows stars 0 to 3 and hides 4 to 6.
		for (int i = 0; i < 7; ++i)
		{
			if (i < MobInfo.Value.Rating)
				stars.FindChild(i.ToString()).gameObject.SetActive(true);
			else
				stars.FindChild(i.ToString()).gameObject.SetActive(false);
		}

		transform.FindChild("Cost").FindChild("CostValue").GetComponent<UILabel>().text = MobInfo.Value.Cost.ToString();
		
		Transform CardInfo = transform.FindChild("CardInfo");

		// With a leader skill buff the text is the Text_117 caption, a space and the buff
		// description; without one, Text_118 is shown alone.
		BuffData.BuffInfo? LeaderSkillBuff = BuffData.I.GetBuffInfo(MobInfo.Value.LeaderSkillIndex);
		if (LeaderSkillBuff != null)
		{
			var tt = LangData.GetBuff(LeaderSkillBuff.Value.Desc);
			tt = string.Format("{0} {1}", LangData.Get("Text_117"), tt);

			transform.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(tt);
		}
		else
		{
			transform.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(LangData.Get("Text_118"));
		}

        var name = CardInfo.FindChild("Name").GetComponent<UILabel>();
        name.text = LangData.Get(MobInfo.Value.Name);

        string rating = CFunc.GetRatingTexture(MobInfo.Value.Rating);
        CardInfo.FindChild("star").GetComponent<UISprite>().spriteName = rating;
        CardInfo.FindChild("star").GetComponent<UISprite>().MakePixelPerfect();
		
		// A skill button shows only when both the skill index and its icon number are zero or
		// more; a missing texture only logs and leaves whatever icon the button already had.
		if (MobInfo.Value.SkillIndex0 > -1)
		{
			if (MobInfo.Value.SkillIcon1 > -1)
			{
				activeSkills[0].gameObject.SetActive(true);

				Texture skillTex0 = Resources.Load("Image/Skill/" + MobInfo.Value.SkillIcon1, typeof(Texture)) as Texture;
				if (skillTex0)
				{
					activeSkills[0].gameObject.transform.FindChild("icon").GetComponent<UITexture>().mainTexture = skillTex0;
				}
				else
					Debug.Log("Image/Skill/" + MobInfo.Value.SkillIcon1 + " not exist");
			}
			else
				activeSkills[0].gameObject.SetActive(false);
		}
		else
			activeSkills[0].gameObject.SetActive(false);
		
		if (MobInfo.Value.SkillIndex1 > -1)
		{
			if (MobInfo.Value.SkillIcon2 > -1)
			{
				activeSkills[1].gameObject.SetActive(true);
				
				Texture skillTex1 = Resources.Load("Image/Skill/" + MobInfo.Value.SkillIcon2, typeof(Texture)) as Texture;
				if (skillTex1)
				{
					activeSkills[1].transform.FindChild("icon").GetComponent<UITexture>().mainTexture = skillTex1;
				}
				else
					Debug.Log("Image/Skill/" + MobInfo.Value.SkillIcon2 + " not exist");
			}
			else
				activeSkills[1].gameObject.SetActive(false);
		}
		else
			activeSkills[1].gameObject.SetActive(false);
		
		Transform passive = transform.FindChild("Passive");
		
		// Four passive slots, Passive1 to Passive4. A slot with an index other than -1 gets the
		// point_g sprite, a green label and the buff name; -1 hides the sprite and blanks the
		// label. PassiveSkillIndexs needs at least four entries.
		for (int i = 0; i < 4; ++i)
		{
			Transform btn = passive.FindChild(string.Format("Passive{0}", i + 1));
			btn.FindChild("Sprite").gameObject.SetActive(true);
			if (MobInfo.Value.PassiveSkillIndexs[i] != -1)
			{
				btn.FindChild("Sprite").GetComponent<UISprite>().spriteName = "point_g";
				btn.FindChild("Label").GetComponent<UILabel>().color = greenColor;
			}
			else
			{
				btn.FindChild("Sprite").GetComponent<UISprite>().spriteName = "point_W";
				btn.FindChild("Label").GetComponent<UILabel>().color = Color.white;
			}
				
			if (MobInfo.Value.PassiveSkillIndexs[i] != -1)
			{
				// Each non -1 index must exist in BuffData, because reading Value of an empty
				// nullable throws InvalidOperationException.
				BuffData.BuffInfo info = (BuffData.I.GetBuffInfo(MobInfo.Value.PassiveSkillIndexs[i])).Value;
				btn.FindChild("Label").GetComponent<UILabel>().text = LangData.GetBuff(info.Name);
			}
			else
			{
				btn.FindChild("Sprite").gameObject.SetActive(false);
				btn.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
			}
		}
		
		// A table entry has no equipment, so available slots only show the sticker caption; slots
		// at or beyond EquipItemCount are hidden.
		for (int i = 0; i < 3; ++i)
		{
			if (MobInfo.Value.EquipItemCount > i)
			{
				items[i].transform.FindChild("Label").gameObject.SetActive(true);
				items[i].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Sticker");
				items[i].transform.FindChild("info").gameObject.SetActive(false);
			}
			else
				items[i].gameObject.SetActive(false);
		}
		
		Transform Exp = transform.FindChild("Exp");
		
		// fillAmount 0 draws an empty experience bar.
		Exp.FindChild("Percent").GetComponent<UISprite>().fillAmount = 0.0f;
		
        // Fixed text for a fresh card, shown as Lv. 1/20 (0%).
        Exp.FindChild("Value").GetComponent<UILabel>().text = string.Format("Lv. {0}/{1} ({2}%)", 1, 20, Mathf.Floor(0));
		
		Transform TopAttribute = transform.FindChild("TopAttribute");

		TopAttribute.FindChild("Sub").FindChild("Label").GetComponent<UILabel>().text = GetUIMobSubText(MobInfo.Value.eSubType);
		TopAttribute.FindChild("Sub").FindChild("Sprite").GetComponent<UISprite>().spriteName = GetUIMobSubTexture(MobInfo.Value.eSubType);

		TopAttribute.FindChild("Main").FindChild("Label").GetComponent<UILabel>().text = GetUIMobMainText(MobInfo.Value.eMainType);
		TopAttribute.FindChild("Main").FindChild("Sprite").GetComponent<UISprite>().spriteName = GetUIMobMainTexture(MobInfo.Value.eMainType);

		TopAttribute.FindChild("Attribute").FindChild("Label").GetComponent<UILabel>().text = GetUIMobAttrText(MobInfo.Value.eProperty);
		TopAttribute.FindChild("Attribute").FindChild("Sprite").GetComponent<UISprite>().spriteName = GetUIMobAttrTexture(MobInfo.Value.eProperty);

		// Base table stats; the two critical values get a percent sign.
		Transform stat = transform.FindChild("Stat");

		stat.FindChild("Value0").GetComponent<UILabel>().text = MobInfo.Value.Hp.ToString();
		stat.FindChild("Value1").GetComponent<UILabel>().text = MobInfo.Value.Attack.ToString();
		stat.FindChild("Value2").GetComponent<UILabel>().text = MobInfo.Value.Defense.ToString();
		stat.FindChild("Value3").GetComponent<UILabel>().text = MobInfo.Value.CriticalPercent.ToString() + "%";
		stat.FindChild("Value4").GetComponent<UILabel>().text = MobInfo.Value.CriticalDamage.ToString() + "%";
	}
	
	/// <summary>
	/// Draws an owned hero. Level, stars and passive names come from pInfo; icon, cost, leader
	/// skill, skills and type icons come from the MobData entry for pInfo.MobIndex. Stats add item
	/// and buff bonuses, and the item slots are filled last. A null hero returns before anything
	/// else, including the closing of sub-popups; an unknown MobIndex returns right after them.
	/// </summary>
	private void SetCardInfo(int selectDeck, UserManager.HeroInfo pInfo)
	{
		if( null == pInfo )
		{
			return;
		}
		UIDescPopup.SetActive( false, null, string.Empty, string.Empty );
		UIItemDescPopup.SetActive(false);
		ItemInfo(false);
		
		this.pInfo = pInfo;
		
		MobData.MobInfo? MobInfo = MobData.I.GetMobInfo(pInfo.MobIndex);
		
		if (MobInfo == null)
			return;
		
		Transform card = transform.FindChild("UICardItem").FindChild("main");
		
		Texture tex = Resources.Load(CFunc.SetString("Image/Mon/Mon" + MobInfo.Value.Icon), typeof(Texture)) as Texture;
		card.FindChild("Image").GetComponent<UITexture>().mainTexture = tex;
		
		card.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(pInfo.eProperty);
		
		card.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = "Lv." + pInfo.MobLevel.ToString();
		
		// The Max badge and red level text appear at or above EtcData.MonsterBasicMAXLevel; below
		// it the label colour is left unchanged.
		card.FindChild("Max").gameObject.SetActive(pInfo.MobLevel >= EtcData.MonsterBasicMAXLevel);
		if (pInfo.MobLevel >= EtcData.MonsterBasicMAXLevel)
		{
			card.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;
		}
		
		Transform stars = card.FindChild("Stars");
		
		// Stars follow the hero's own Rating, not the table's.
		for (int i = 0; i < 7; ++i)
		{
			if (i < pInfo.Rating)
				stars.FindChild(i.ToString()).gameObject.SetActive(true);
			else
				stars.FindChild(i.ToString()).gameObject.SetActive(false);
		}
		
		transform.FindChild("Cost").FindChild("CostValue").GetComponent<UILabel>().text = MobInfo.Value.Cost.ToString();
		
		Transform CardInfo = transform.FindChild("CardInfo");

		BuffData.BuffInfo? LeaderSkillBuff = BuffData.I.GetBuffInfo(MobInfo.Value.LeaderSkillIndex);
		if( null != LeaderSkillBuff )
		{
			var tt = LangData.GetBuff(LeaderSkillBuff.Value.Desc);
			tt = string.Format("{0} {1}", LangData.Get("Text_117"), tt);

			transform.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set( tt );
		}
		else
		{
			transform.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set( LangData.Get("Text_118"));
		}

        var name = CardInfo.FindChild("Name").GetComponent<UILabel>();
        name.text = LangData.Get(MobInfo.Value.Name);

        // The rating sprite beside the name uses the table's Rating, while the stars on the card
        // use the hero's.
        string rating = CFunc.GetRatingTexture(MobInfo.Value.Rating);
        CardInfo.FindChild("star").GetComponent<UISprite>().spriteName = rating;
        CardInfo.FindChild("star").GetComponent<UISprite>().MakePixelPerfect();
		
		if (MobInfo.Value.SkillIndex0 > -1)
		{
			if (MobInfo.Value.SkillIcon1 > -1)
			{
				activeSkills[0].gameObject.SetActive(true);

				Texture skillTex0 = Resources.Load("Image/Skill/" + MobInfo.Value.SkillIcon1, typeof(Texture)) as Texture;
				if (skillTex0)
				{
					activeSkills[0].gameObject.transform.FindChild("icon").GetComponent<UITexture>().mainTexture = skillTex0;
				}
				else
					Debug.Log("Image/Skill/" + MobInfo.Value.SkillIcon1 + " not exist");
			}
			else
				activeSkills[0].gameObject.SetActive(false);
		}
		else
			activeSkills[0].gameObject.SetActive(false);
		
		if (MobInfo.Value.SkillIndex1 > -1)
		{
			if (MobInfo.Value.SkillIcon2 > -1)
			{
				activeSkills[1].gameObject.SetActive(true);
				
				Texture skillTex1 = Resources.Load("Image/Skill/" + MobInfo.Value.SkillIcon2, typeof(Texture)) as Texture;
				if (skillTex1)
				{
					activeSkills[1].transform.FindChild("icon").GetComponent<UITexture>().mainTexture = skillTex1;
				}
				else
					Debug.Log("Image/Skill/" + MobInfo.Value.SkillIcon2 + " not exist");
			}
			else
				activeSkills[1].gameObject.SetActive(false);
		}
		else
			activeSkills[1].gameObject.SetActive(false);
		
		Transform passive = transform.FindChild("Passive");
		
		// Sprite and label colour follow the table's PassiveSkillIndexs, while the buff name and
		// the hiding of the sprite follow the hero's own PassvieSkillIndexs; both need at least
		// four entries.
		for (int i = 0; i < 4; ++i)
		{
			Transform btn = passive.FindChild(string.Format("Passive{0}", i + 1));
			btn.FindChild("Sprite").gameObject.SetActive(true);
			if (MobInfo.Value.PassiveSkillIndexs[i] != -1)
			{
				btn.FindChild("Sprite").GetComponent<UISprite>().spriteName = "point_g";
				btn.FindChild("Label").GetComponent<UILabel>().color = greenColor;
			}
			else
			{
				btn.FindChild("Sprite").GetComponent<UISprite>().spriteName = "point_W";
				btn.FindChild("Label").GetComponent<UILabel>().color = Color.white;
			}
			
			// The hero's list decides the text: a buff name for a non -1 index, an empty label and
			// hidden sprite for -1.
			if (pInfo.PassvieSkillIndexs[i] != -1)
			{
				BuffData.BuffInfo info = (BuffData.I.GetBuffInfo(pInfo.PassvieSkillIndexs[i])).Value;
				btn.FindChild("Label").GetComponent<UILabel>().text = LangData.GetBuff(info.Name);
			}
			else
			{
				btn.FindChild("Sprite").gameObject.SetActive(false);
				btn.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
			}
		}
		
		Transform Exp = transform.FindChild("Exp");
		
		// Level implied by the hero's experience at its rating; it picks the start and end points
		// of the bar.
		int expLevel = TrainingLevelupData.I.GetExpLevel(pInfo.Rating, pInfo.MobExp);
		float leaveNextExp = 0.0f;
		float percent = 0.0f;
		float nowStartExp = 0.0f;
		float calExp = 0.0f;
		
		// At or past MaxLevel the bar stays empty, since calExp and percent both remain 0.
		if (expLevel >= pInfo.MaxLevel)
		{
			expLevel = pInfo.MaxLevel;
			percent = 0.0f;
		}
		else
		{
			// Fraction of the way through the current level. Example: start 100, next 300, MobExp
			// 150 gives (150 - 100) / (300 - 100) = 0.25, a quarter-full bar and 25 in the label.
			leaveNextExp = TrainingLevelupData.I.GetLevelupRatingRequireExpInfo(pInfo.Rating, expLevel + 1);
			nowStartExp = TrainingLevelupData.I.GetLevelupRatingRequireExpInfo(pInfo.Rating, expLevel);
			calExp = (pInfo.MobExp - nowStartExp) / (leaveNextExp - nowStartExp);
			percent = calExp * 100;
		}
		
		// The bar takes the raw 0 to 1 fraction; the label takes the same value times 100.
		Exp.FindChild("Percent").GetComponent<UISprite>().fillAmount = calExp;
		
		// The label shows pInfo.MobLevel rather than expLevel and floors the percentage, so 24.9
		// shows as 24.
		Exp.FindChild("Value").GetComponent<UILabel>().text = string.Format("Lv. {0}/{1} ({2}%)", pInfo.MobLevel, pInfo.MaxLevel, Mathf.Floor(percent));
		
		Transform TopAttribute = transform.FindChild("TopAttribute");
		
		TopAttribute.FindChild("Sub").FindChild("Label").GetComponent<UILabel>().text = GetUIMobSubText(MobInfo.Value.eSubType);
		TopAttribute.FindChild("Sub").FindChild("Sprite").GetComponent<UISprite>().spriteName = GetUIMobSubTexture(MobInfo.Value.eSubType);
		
		TopAttribute.FindChild("Main").FindChild("Label").GetComponent<UILabel>().text = GetUIMobMainText(MobInfo.Value.eMainType);
		TopAttribute.FindChild("Main").FindChild("Sprite").GetComponent<UISprite>().spriteName = GetUIMobMainTexture(MobInfo.Value.eMainType);
		
		TopAttribute.FindChild("Attribute").FindChild("Label").GetComponent<UILabel>().text = GetUIMobAttrText(MobInfo.Value.eProperty);
		TopAttribute.FindChild("Attribute").FindChild("Sprite").GetComponent<UISprite>().spriteName = GetUIMobAttrTexture(MobInfo.Value.eProperty);
		
		// Buff bonuses per stat; the HP, attack and defense results are cast to int below, which
		// drops any fraction.
		int nAddHp = 0;
		int nAddAttack = 0;
		int nAddDefense = 0;
		float nAddCr = 0;
		float nAddCd = 0;

		List<Item> invenData = null;
		// Own cards (My or Material): when the hero is in a team of selectDeck, the buff list
		// holds that team leader's skill, the selected master's buffs and the party's passives;
		// otherwise the bonuses are requested with deck and team -1 and an empty list.
		if( InfoState.My == eInfoState || ( InfoState.Material == eInfoState ) )
		{
			List<int> invenBuffData = new List<int>();
			
			// A result above -1 is the hero's team index within selectDeck.
			int nTeamIndex = SingletonMono<Managers>.I.UserInfo.CheckTeamNumber(selectDeck, pInfo.MobAccountID);
			
			if (nTeamIndex > -1)
			{
				// The master currently selected by the player; its Buffs join the list.
				MasterData.MasterInfo masterInfo = (MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex)).Value;
				
				List<int> buffData = PartyData.I.GetPassiveListInParty(selectDeck, nTeamIndex, true);
				
				UserManager.HeroInfo leaderHeroInfo = SingletonMono<Managers>.I.UserInfo.GetLeaderHero(selectDeck, nTeamIndex);
				
				if (leaderHeroInfo != null)
					invenBuffData.Add(leaderHeroInfo.LeaderSkillIndex);
				
				invenBuffData.AddRange(masterInfo.Buffs);
				invenBuffData.AddRange(buffData);
				
				nAddHp = (int)CFunc.GetAddValuePassiveBuff(selectDeck, nTeamIndex, pInfo, EUtil.AttributeType.Hp, invenBuffData, true);
				nAddAttack = (int)CFunc.GetAddValuePassiveBuff(selectDeck, nTeamIndex, pInfo, EUtil.AttributeType.Attack, invenBuffData, true);
				nAddDefense = (int)CFunc.GetAddValuePassiveBuff(selectDeck, nTeamIndex, pInfo, EUtil.AttributeType.Defense, invenBuffData, true);
				nAddCr = CFunc.GetAddValuePassiveBuff(selectDeck, nTeamIndex, pInfo, EUtil.AttributeType.CriticalPercent, invenBuffData, true);
				nAddCd = CFunc.GetAddValuePassiveBuff(selectDeck, nTeamIndex, pInfo, EUtil.AttributeType.CriticalDamage, invenBuffData, true);
			}
			else
			{
				nAddHp = (int)CFunc.GetAddValuePassiveBuff(-1, -1, pInfo, EUtil.AttributeType.Hp, invenBuffData, true);
				nAddAttack = (int)CFunc.GetAddValuePassiveBuff(-1, -1, pInfo, EUtil.AttributeType.Attack, invenBuffData, true);
				nAddDefense = (int)CFunc.GetAddValuePassiveBuff(-1, -1, pInfo, EUtil.AttributeType.Defense, invenBuffData, true);
				nAddCr = CFunc.GetAddValuePassiveBuff(-1, -1, pInfo, EUtil.AttributeType.CriticalPercent, invenBuffData, true);
				nAddCd = CFunc.GetAddValuePassiveBuff(-1, -1, pInfo, EUtil.AttributeType.CriticalDamage, invenBuffData, true);
			}
			
			invenBuffData.AddRange(pInfo.PassvieSkillIndexs);
			
			// Item bonuses and item slots below then use the player's own inventory.
			invenData = SingletonMono<Managers>.I.UserInfo.Inventory;
		}
		else
		{
			// Another user's card: inventory, master and team all come from OtherUserInfoData,
			// with SelectTeam choosing the deck entry.
			invenData = SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.Inventory;
			
			MasterData.MasterInfo masterInfo = (MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.masterIndex)).Value;
			
			// Deck 0 is passed here with SelectTeam as the team and false as the last argument, as
			// in the bonus calls below.
			List<int> buffData = PartyData.I.GetPassiveListInParty(0, SelectTeam, false);
			
			List<int> invenBuffData = new List<int>();
			
			UserManager.HeroInfo[] myCardInfo = SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.deckInfos[SelectTeam].heros;
			UserManager.HeroInfo leaderHeroInfo = null;
			
			// The leader is the hero whose MobAccountID equals the deck's leaderMobAccountID;
			// empty slots are skipped, and with no match no leader skill is added.
			for (int i = 0; i < myCardInfo.Length; ++i)
			{
				UserManager.HeroInfo heroInfo = myCardInfo[i];
				
				if (heroInfo != null)
				{
					if (heroInfo.MobAccountID == SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.deckInfos[SelectTeam].leaderMobAccountID)
						leaderHeroInfo = heroInfo;
				}
			}
			
			if (leaderHeroInfo != null)
				invenBuffData.Add(leaderHeroInfo.LeaderSkillIndex);
			
			// The list order on this path is leader skill, master buffs, the hero's own passives,
			// then party passives.
			invenBuffData.AddRange(masterInfo.Buffs);
			invenBuffData.AddRange(pInfo.PassvieSkillIndexs);
			invenBuffData.AddRange(buffData);
			
			nAddHp = (int)CFunc.GetAddValuePassiveBuff(selectDeck, SelectTeam, pInfo, EUtil.AttributeType.Hp, invenBuffData, false);
			nAddAttack = (int)CFunc.GetAddValuePassiveBuff(selectDeck, SelectTeam, pInfo, EUtil.AttributeType.Attack, invenBuffData, false);
			nAddDefense = (int)CFunc.GetAddValuePassiveBuff(selectDeck, SelectTeam, pInfo, EUtil.AttributeType.Defense, invenBuffData, false);
			nAddCr = CFunc.GetAddValuePassiveBuff(selectDeck, SelectTeam, pInfo, EUtil.AttributeType.CriticalPercent, invenBuffData, false);
			nAddCd = CFunc.GetAddValuePassiveBuff(selectDeck, SelectTeam, pInfo, EUtil.AttributeType.CriticalDamage, invenBuffData, false);
		}
		
		// Shown stat is base plus item bonus from the chosen inventory plus buff bonus. Example:
		// Hp 1000, items 150, buffs 80 gives 1230. Critical values stay float and get a percent
		// sign.
		int hp = pInfo.Hp + (int)CFunc.GetAddValueFromHeroItem( pInfo, EUtil.ItemAbility.HP,        invenData) + nAddHp;
		int atk = pInfo.Attack + (int)CFunc.GetAddValueFromHeroItem( pInfo, EUtil.ItemAbility.Attack,    invenData) + nAddAttack;
		int def = pInfo.Defense + (int)CFunc.GetAddValueFromHeroItem( pInfo, EUtil.ItemAbility.Defence,   invenData) + nAddDefense;
		float cr  = pInfo.CriticalPercent + CFunc.GetAddValueFromHeroItem(pInfo, EUtil.ItemAbility.CriPercent, invenData) + nAddCr;
		float cd  = pInfo.CriticalDamage + CFunc.GetAddValueFromHeroItem(pInfo, EUtil.ItemAbility.CriDamage, invenData) + nAddCd;
		
		Transform stat = transform.FindChild("Stat");
		
		stat.FindChild("Value0").GetComponent<UILabel>().text = hp.ToString();
		stat.FindChild("Value1").GetComponent<UILabel>().text = atk.ToString();
		stat.FindChild("Value2").GetComponent<UILabel>().text = def.ToString();
		stat.FindChild("Value3").GetComponent<UILabel>().text = cr.ToString() + "%";
		stat.FindChild("Value4").GetComponent<UILabel>().text = cd.ToString() + "%";
		
		
		// Item slots read the same inventory owner as the bonuses: own for My and Material, the
		// other user's otherwise.
		if (InfoState.My == eInfoState || (InfoState.Material == eInfoState))
			MyItemInfo(MobInfo.Value);
		else
			OtherItemInfo(MobInfo.Value);
	}

	/// <summary>
	/// Fills the three item slots from the player's own inventory. Slots below EquipItemCount are
	/// enabled; an EquipItem of -1 shows the sticker caption, and any other id is looked up and
	/// shown with its icon and rating star. Example: EquipItemCount 2 shows slots 0 and 1 and hides
	/// slot 2.
	/// </summary>
	private void MyItemInfo(MobData.MobInfo MobInfo)
	{
		for (int i = 0; i < 3; ++i)
		{
			// Each slot index maps to one field, EquipItem0, EquipItem1 or EquipItem2; slots
			// beyond EquipItemCount are hidden whatever they hold.
			if (MobInfo.EquipItemCount > i)
			{
				items[i].GetComponent<UIButton>().isEnabled = true;

				if (i == 0)
				{
					if (pInfo.EquipItem0 == -1)
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(true);
						items[i].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Sticker");
						items[i].transform.FindChild("info").gameObject.SetActive(false);
					}
					else
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(false);

						// The id must be in the player's inventory; a null result would throw at
						// item.Index.
						Item item = SingletonMono<Managers>.I.UserInfo.GetItem(pInfo.EquipItem0);

						items[i].transform.FindChild("info").gameObject.SetActive(true);

						// The icon path is Image/Item/ plus the item's Index and _0, passed
						// through CFunc.SetString before loading.
						Texture tex = Resources.Load(CFunc.SetString("Image/Item/" + item.Index + "_0"), typeof(Texture)) as Texture;
						items[i].transform.FindChild("info").FindChild("icon").GetComponent<UITexture>().mainTexture = tex;

						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().spriteName = CFunc.GetItemEquipRaingImgName(item.Rating);
						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().MakePixelPerfect();
					}
				}
				else if (i == 1)
				{
					if (pInfo.EquipItem1 == -1)
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(true);
						items[i].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Sticker");
						items[i].transform.FindChild("info").gameObject.SetActive(false);
					}
					else
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(false);

						Item item = SingletonMono<Managers>.I.UserInfo.GetItem(pInfo.EquipItem1);

						items[i].transform.FindChild("info").gameObject.SetActive(true);

						Texture tex = Resources.Load(CFunc.SetString("Image/Item/" + item.Index + "_0"), typeof(Texture)) as Texture;
						items[i].transform.FindChild("info").FindChild("icon").GetComponent<UITexture>().mainTexture = tex;

						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().spriteName = CFunc.GetItemEquipRaingImgName(item.Rating);
						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().MakePixelPerfect();
					}
				}
				else if (i == 2)
				{
					if (pInfo.EquipItem2 == -1)
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(true);
						items[i].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Sticker");
						items[i].transform.FindChild("info").gameObject.SetActive(false);
					}
					else
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(false);

						Item item = SingletonMono<Managers>.I.UserInfo.GetItem(pInfo.EquipItem2);

						items[i].transform.FindChild("info").gameObject.SetActive(true);

						Texture tex = Resources.Load(CFunc.SetString("Image/Item/" + item.Index + "_0"), typeof(Texture)) as Texture;
						items[i].transform.FindChild("info").FindChild("icon").GetComponent<UITexture>().mainTexture = tex;

						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().spriteName = CFunc.GetItemEquipRaingImgName(item.Rating);
						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().MakePixelPerfect();
					}
				}
			}
			else
				items[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Same layout as MyItemInfo, but items come from the other user's inventory through
	/// GetOtherItem, which returns null for an unknown id or missing user data.
	/// </summary>
	private void OtherItemInfo(MobData.MobInfo MobInfo)
	{
		for (int i = 0; i < 3; ++i)
		{
			if (MobInfo.EquipItemCount > i)
			{
				items[i].GetComponent<UIButton>().isEnabled = true;

				if (i == 0)
				{
					if (pInfo.EquipItem0 == -1)
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(true);
						items[i].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Sticker");
						items[i].transform.FindChild("info").gameObject.SetActive(false);
					}
					else
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(false);

						Item item = GetOtherItem(pInfo.EquipItem0);

						items[i].transform.FindChild("info").gameObject.SetActive(true);

						Texture tex = Resources.Load(CFunc.SetString("Image/Item/" + item.Index + "_0"), typeof(Texture)) as Texture;
						items[i].transform.FindChild("info").FindChild("icon").GetComponent<UITexture>().mainTexture = tex;

						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().spriteName = CFunc.GetItemEquipRaingImgName(item.Rating);
						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().MakePixelPerfect();
					}
				}
				else if (i == 1)
				{
					if (pInfo.EquipItem1 == -1)
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(true);
						items[i].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Sticker");
						items[i].transform.FindChild("info").gameObject.SetActive(false);
					}
					else
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(false);

						Item item = GetOtherItem(pInfo.EquipItem1);

						items[i].transform.FindChild("info").gameObject.SetActive(true);

						Texture tex = Resources.Load(CFunc.SetString("Image/Item/" + item.Index + "_0"), typeof(Texture)) as Texture;
						items[i].transform.FindChild("info").FindChild("icon").GetComponent<UITexture>().mainTexture = tex;

						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().spriteName = CFunc.GetItemEquipRaingImgName(item.Rating);
						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().MakePixelPerfect();
					}
				}
				else if (i == 2)
				{
					if (pInfo.EquipItem2 == -1)
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(true);
						items[i].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Sticker");
						items[i].transform.FindChild("info").gameObject.SetActive(false);
					}
					else
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(false);

						Item item = GetOtherItem(pInfo.EquipItem2);

						items[i].transform.FindChild("info").gameObject.SetActive(true);

						Texture tex = Resources.Load(CFunc.SetString("Image/Item/" + item.Index + "_0"), typeof(Texture)) as Texture;
						items[i].transform.FindChild("info").FindChild("icon").GetComponent<UITexture>().mainTexture = tex;

						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().spriteName = CFunc.GetItemEquipRaingImgName(item.Rating);
						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().MakePixelPerfect();
					}
				}
			}
			else
				items[i].gameObject.SetActive(false);
		}
	}
	
	#region Get Other Item
	/// <summary>
	/// Linear search of the other user's inventory, matching the equip id against ItemAccountID;
	/// returns null when there is no other user data or no match.
	/// </summary>
	private Item GetOtherItem(int ItemID)
	{
		if (SingletonMono<Managers>.I.UserInfo.OtherUserInfoData == null)
			return null;
		for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.Inventory.Count; ++i)
		{
			if (SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.Inventory[i].ItemAccountID == ItemID)
				return SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.Inventory[i];
		}

		return null;
	}
	#endregion
	
	/// <summary>
	/// Handles every button in the popup, told apart by GameObject name. Open description popups
	/// are closed first, so each press leaves at most one open.
	/// </summary>
	public void OnBtnClick()
	{
		UIDescPopup.SetActive( false, null, string.Empty, string.Empty );
		UIItemDescPopup.SetActive(false);
		ItemInfo(false);

		// Adds the hero to the UICardList list matching eSlotState and then closes; with any other
		// slot state it only closes.
		if (UIButton.current.name.Equals("EquipBtn"))
		{
			if (eSlotState == UICardList.SlotState.Levelup)
				UICardList.GetInst().InsertLevelupCard(pInfo.MobAccountID);
			else if (eSlotState == UICardList.SlotState.Transcendence)
				UICardList.GetInst().InsertTranscendenceCard(pInfo.MobAccountID);
			else if( eSlotState == UICardList.SlotState.Compose )
			{
				UICardList.GetInst().InsertComposeCard(pInfo.MobAccountID);
			}
			
			SetActive(false);
		}
		else if (UIButton.current.name.Equals("CloseBtn"))
		{	
			SetActive(false);
		}
		else if (UIButton.current.name.Equals("skill0"))
		{
			// Default state has no hero, so the skill comes from MobIndex's table entry and its
			// name and description are requested without a level; otherwise the hero's MobLevel is
			// passed.
			if (eInfoState == InfoState.Default)
			{
				MobData.MobInfo? MobInfo = MobData.I.GetMobInfo(MobIndex);
				
				if (MobInfo != null)
				{
					SkillData.SkillInfo? skillInfo = SkillData.I.GetSkill(MobInfo.Value.SkillIndex0);
					
					if (skillInfo != null)
						UIDescPopup.SetActive(true, UIButton.current.gameObject, skillInfo.Value.GetName(), skillInfo.Value.GetDesc (), skillInfo.Value.GetMpConsume());
				}
			}
			else
			{
				MobData.MobInfo? MobInfo = MobData.I.GetMobInfo(pInfo.MobIndex);
				
				if (MobInfo != null)
				{
					SkillData.SkillInfo? skillInfo = SkillData.I.GetSkill(MobInfo.Value.SkillIndex0);
					
					if (skillInfo != null)
						UIDescPopup.SetActive(true, UIButton.current.gameObject, skillInfo.Value.GetName(pInfo.MobLevel), skillInfo.Value.GetDesc (pInfo.MobLevel), skillInfo.Value.GetMpConsume());
				}
			}

		}
		else if (UIButton.current.name.Equals("skill1"))
		{
			if (eInfoState == InfoState.Default)
			{
				MobData.MobInfo? MobInfo = MobData.I.GetMobInfo(MobIndex);
				
				if (MobInfo != null)
				{
					SkillData.SkillInfo? skillInfo = SkillData.I.GetSkill(MobInfo.Value.SkillIndex1);
					
					if (skillInfo != null)
						UIDescPopup.SetActive(true, UIButton.current.gameObject, skillInfo.Value.GetName(), skillInfo.Value.GetDesc (),  skillInfo.Value.GetMpConsume());
				}
			}
			else
			{
				MobData.MobInfo? MobInfo = MobData.I.GetMobInfo(pInfo.MobIndex);
				
				if (MobInfo != null)
				{
					SkillData.SkillInfo? skillInfo = SkillData.I.GetSkill(MobInfo.Value.SkillIndex1);
					
					if (skillInfo != null)
						UIDescPopup.SetActive(true, UIButton.current.gameObject, skillInfo.Value.GetName(pInfo.MobLevel), skillInfo.Value.GetDesc (pInfo.MobLevel), skillInfo.Value.GetMpConsume());
				}
			}

		}
		else if (UIButton.current.name.Equals("attackBtn"))
		{
			if (eInfoState == InfoState.Default)
			{
				MobData.MobInfo? MobInfo = MobData.I.GetMobInfo(MobIndex);
				
				if (MobInfo != null)
				{
					SkillData.SkillInfo? skillInfo = SkillData.I.GetSkill(MobInfo.Value.AttackIndex);
					
					if (skillInfo != null)
						UIDescPopup.SetActive(true, UIButton.current.gameObject, skillInfo.Value.GetName(), skillInfo.Value.GetDesc (), skillInfo.Value.GetMpConsume());
				}
			}
			else
			{
				MobData.MobInfo? MobInfo = MobData.I.GetMobInfo(pInfo.MobIndex);
				
				if (MobInfo != null)
				{
					SkillData.SkillInfo? skillInfo = SkillData.I.GetSkill(MobInfo.Value.AttackIndex);
					
					// For a hero's basic attack an empty string goes where the skill branches pass
					// GetMpConsume.
					if (skillInfo != null)
						UIDescPopup.SetActive(true, UIButton.current.gameObject, skillInfo.Value.GetName(pInfo.MobLevel), skillInfo.Value.GetDesc (pInfo.MobLevel), string.Empty);
				}
			}

		}
		else if (UIButton.current.name.Equals("Equip0"))
		{
			// Default state has no hero and so no equipment ids.
			if (eInfoState == InfoState.Default)
				return;
			SetItemInfo(pInfo.EquipItem0);
		}
		else if (UIButton.current.name.Equals("Equip1"))
		{
			if (eInfoState == InfoState.Default)
				return;

			SetItemInfo(pInfo.EquipItem1);
		}
		else if (UIButton.current.name.Equals("Equip2"))
		{
			if (eInfoState == InfoState.Default)
				return;
			SetItemInfo(pInfo.EquipItem2);
		}
	}
	
	#region GetUIMobData
	/// <summary>
	/// Localized name for the attribute row; a value outside the five listed gives an empty string.
	/// </summary>
	private string GetUIMobAttrText(EUtil.MobProperty eProperty)
	{
		string strData = string.Empty;
		
		switch(eProperty)
		{
			case EUtil.MobProperty.Free:	strData = LangData.Get("Text_122");	break;
			case EUtil.MobProperty.Water: 	strData = LangData.Get("Text_123");	break;
			case EUtil.MobProperty.Fire: 	strData = LangData.Get("Text_124");	break;
			case EUtil.MobProperty.Wind: 	strData = LangData.Get("Text_125");	break;
			case EUtil.MobProperty.Earth: 	strData = LangData.Get("Text_126");	break;
		}
		
		return strData;
	}

	/// <summary>
	/// Sprite name for the attribute icon; unmatched values give an empty string, like the text
	/// lookup.
	/// </summary>
	private string GetUIMobAttrTexture(EUtil.MobProperty eProperty)
	{
		string strData = string.Empty;
		
		switch(eProperty)
		{
			case EUtil.MobProperty.Free:	strData = "icon_Attribute_Unknow";	break;
			case EUtil.MobProperty.Water: 	strData = "icon_Attribute_water";				break;
			case EUtil.MobProperty.Fire: 	strData = "icon_Attribute_fire";				break;
			case EUtil.MobProperty.Wind: 	strData = "icon_Attribute_wind";				break;
			case EUtil.MobProperty.Earth: 	strData = "icon_Attribute_grand";				break;
		}
		
		return strData;
	}

	/// <summary>
	/// Localized name for the main type row; an unmatched type gives an empty string.
	/// </summary>
	private string GetUIMobMainText(EUtil.MobMainType eMainType)
	{
		string strData = string.Empty;
		
		switch(eMainType)
		{
			case EUtil.MobMainType.Attack:		strData = LangData.Get("Text_127");	break;
			case EUtil.MobMainType.Defense:		strData = LangData.Get("Text_128");	break;
			case EUtil.MobMainType.Multiple:	strData = LangData.Get("Text_129");	break;
			case EUtil.MobMainType.Support:		strData = LangData.Get("Text_130");	break;
		}
		
		return strData;
	}
	
	/// <summary>
	/// Sprite name for the main type icon, keyed the same way as GetUIMobMainText.
	/// </summary>
	private string GetUIMobMainTexture(EUtil.MobMainType eMainType)
	{
		string strData = string.Empty;
		
		switch(eMainType)
		{
			case EUtil.MobMainType.Attack:		strData = "icon_form_ATT";	break;
			case EUtil.MobMainType.Defense:		strData = "icon_form_DEF";	break;
			case EUtil.MobMainType.Multiple:	strData = "icon_form_ALL";	break;
			case EUtil.MobMainType.Support:		strData = "icon_form_sur";	break;
		}
		
		return strData;
	}

	/// <summary>
	/// Localized name for the sub type row; an unmatched type gives an empty string.
	/// </summary>
	private string GetUIMobSubText(EUtil.MobSubType eSubType)
	{
		string strData = string.Empty;
		
		switch(eSubType)
		{
			case EUtil.MobSubType.Human:		strData = LangData.Get("Text_131");	break;
			case EUtil.MobSubType.Animal:		strData = LangData.Get("Text_132");	break;
			case EUtil.MobSubType.Nature:		strData = LangData.Get("Text_133");	break;
			case EUtil.MobSubType.Darkness:		strData = LangData.Get("Text_134");	break;
			case EUtil.MobSubType.Heaven:		strData = LangData.Get("Text_135");	break;
		}
		
		return strData;
	}
	
	/// <summary>
	/// Sprite name for the sub type icon, keyed the same way as GetUIMobSubText.
	/// </summary>
	private string GetUIMobSubTexture(EUtil.MobSubType eSubType)
	{
		string strData = string.Empty;
		
		switch(eSubType)
		{
			case EUtil.MobSubType.Human:		strData = "icon_Tribe_Human";	break;
			case EUtil.MobSubType.Animal:		strData = "icon_Tribe_Animal";	break;
			case EUtil.MobSubType.Nature:		strData = "icon_Tribe_Nature";	break;
			case EUtil.MobSubType.Darkness:		strData = "icon_Tribe_dark";	break;
			case EUtil.MobSubType.Heaven:		strData = "icon_Tribe_sky";		break;
		}
		
		return strData;
	}
	#endregion GetUIMobData

	/// <summary>
	/// Opens the item description for an equipped item id; -1 marks an empty slot and does nothing.
	/// </summary>
	void SetItemInfo(int itemIndex)
	{
		if (itemIndex != -1)
		{
			Item item = null;
			
			// Other reads OtherUserInfoData; My and Material read the player's own data. An
			// unknown id opens nothing.
			if (InfoState.Other == eInfoState)
			{
				item = SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.GetItem(itemIndex);
			}
			else
			{
				item = SingletonMono<Managers>.I.UserInfo.GetItem(itemIndex);
			}

			if (item == null)
				return;

			// The description popup is anchored to the pressed Equip button, then the detail panel
			// is filled.
			UIItemDescPopup.SetActive(true, UIButton.current.gameObject);
			ItemInfo(true, item);
		}
	}

	/// <summary>
	/// Shows or hides the item detail panel.
	/// </summary>
	public void ItemInfo(bool isVisible, Item pItem = null)
	{
		if (isVisible)
		{
			popupItemInfo.gameObject.SetActive(true);
			// Showing with no item makes the panel visible without changing its labels.
			if (pItem == null)
				return;
			var name = LangData.Get(pItem.Name);
			// Line breaks in the localized name become spaces, so the name shows on one line.
			name = name.Replace("\n"," ");
			popupItemInfo.FindChild("Label").GetComponent<UILabel>().text = name;
			
			string str = string.Empty;
			string checkRarity = string.Empty;
			// Each ability line is a rarity colour prefix, the stat name and +value; percent-type
			// additions and the accuracy, avoid and critical stats get a percent sign, for example
			// CriPercent with AddValue 5 ends in +5%. The loop's increment adds a newline after
			// every ability line, including the last, which separates them from the passive lines.
			for (int i = 0; i < pItem.AbilitySets.Count; str += "\n", ++i)
			{
				checkRarity = CFunc.ItemRateColor(pItem.AbilitySets[i].Rarity);
				if (pItem.AbilitySets[i].AddType == EUtil.ItemAddType.PercentInc ||
				    pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.Accuracy || 
				    pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.Avoid ||
				    pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriDamage ||
				    pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriPercent ||
				    pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriResist)
					str += string.Format("{0}{1} +{2}%", checkRarity, CFunc.GetItemAbility(pItem.AbilitySets[i].StatCategory), pItem.AbilitySets[i].AddValue);
				else
					str += string.Format("{0}{1} +{2}", checkRarity, CFunc.GetItemAbility(pItem.AbilitySets[i].StatCategory), pItem.AbilitySets[i].AddValue);
			}
			// Passive lines use the same format as ability lines.
			for (int i = 0; i < pItem.PassiveAbilitySets.Count; ++i)
			{
				checkRarity = CFunc.ItemRateColor(pItem.PassiveAbilitySets[i].Rarity);
				if (pItem.PassiveAbilitySets[i].AddType == EUtil.ItemAddType.PercentInc ||
				    pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.Accuracy || 
				    pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.Avoid ||
				    pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriDamage ||
				    pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriPercent ||
				    pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriResist)
					str += string.Format("{0}{1} +{2}%", checkRarity, CFunc.GetItemAbility(pItem.PassiveAbilitySets[i].StatCategory), pItem.PassiveAbilitySets[i].AddValue);
				else
					str += string.Format("{0}{1} +{2}", checkRarity, CFunc.GetItemAbility(pItem.PassiveAbilitySets[i].StatCategory), pItem.PassiveAbilitySets[i].AddValue);
				
				// Passive lines get a newline only between entries. Example: abilities A and B
				// with passives P and Q give A\nB\nP\nQ; with no passives the text ends in a
				// newline.
				if (i < pItem.PassiveAbilitySets.Count - 1)
					str += "\n";
			}
			popupItemInfo.FindChild("Label1").GetComponent<UILabel>().text = str;
		}
		else
		{
			popupItemInfo.gameObject.SetActive(false);
		}
		
	}
}
