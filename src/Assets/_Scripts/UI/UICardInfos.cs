/*
 * Shows a detail panel for one owned hero card. SetCardInfo reads the hero record, its template
 * from MobData and the current deck, then fills labels, skill icons, passive slots, the experience
 * bar, combined stats, equipped item slots and the lock/sell state, and spawns a 3D model of the
 * hero under a UI point. The panel is a single instance, loaded from a resource on first use by
 * SetActive(true); OnEnable publishes it in s_inst, and OnDisable destroys the model, closes the
 * description popups and clears s_inst. Open must run after the UI manager's SelectInfo is set,
 * because it forwards that hero to SetCardInfo. OnBtnClick dispatches by button name to skill and
 * item popups, enchant, party join or leave, and sell and lock requests, while OnScaleValue
 * resizes the model from the slider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EUtil;

/// <summary>
/// Fields keep their values between SetCardInfo calls on the same instance, and the button handlers
/// read pInfo and pMobInfo, so SetCardInfo must have succeeded before any click is handled.
/// </summary>
public class UICardInfos : MonoBehaviour
{
	/// <summary>
	/// Equip slot buttons, addressed as indexes 0 to 2 in SetCardInfo; slots at or above the
	/// template's EquipItemCount are hidden.
	/// </summary>
	public UIButton[] items;
	/// <summary>
	/// Index 0 follows the template's SkillIndex0 and SkillIcon1, and index 1 follows SkillIndex1
	/// and SkillIcon2.
	/// </summary>
	public UIButton[] activeSkills;

	/// <summary>
	/// The slider that drives OnScaleValue; SetCardInfo resets it to 0.5, the midpoint, which maps
	/// to no change from the original size.
	/// </summary>
	public UIScrollBar ScaleBar;

    /// <summary>
    /// The spawned model for the shown hero. This panel owns it and destroys it before building a
    /// new one and when disabled.
    /// </summary>
    private GameObject pHero;

	/// <summary>
	/// The hero record last passed to SetCardInfo; pMobInfo below is its template, read later for
	/// the sell price and slot count.
	/// </summary>
	private UserManager.HeroInfo	pInfo;
	private MobData.MobInfo pMobInfo;

	/// <summary>
	/// The deck copied from the UI manager's SelectDeck, shown 1-based in the deck label.
	/// </summary>
	private int nDeckNumber = -1;
	/// <summary>
	/// The team in that deck that holds the hero, or -1 when the hero is in no team or the
	/// card-list tutorial runs; it picks the join or leave label and action.
	/// </summary>
	private int nTeamNumber = -1;
	/// <summary>
	/// Holds the item index, not the slot number, whose description popup is open, or -1;
	/// SetItemInfo compares against it so that a repeated click on the same item closes the popup.
	/// </summary>
	private int SelectItemSlot = -1;

	/// <summary>
	/// The model body's scale captured at spawn; OnScaleValue adds the slider offset to this, not
	/// to the current scale, so offsets do not accumulate.
	/// </summary>
	private Vector3 vOriginScale = Vector3.one;
	private Vector3 vScale = Vector3.one;

	/// <summary>
	/// Colour for passive labels in slots where the template defines a passive.
	/// </summary>
	private Color greenColor = new Color(0f, 1f, 0f);

	/// <summary>
	/// Panel that ItemInfo fills with an item's name and stat lines.
	/// </summary>
	public Transform popupItemInfo;

	/// <summary>
	/// Set only in OnEnable and cleared in OnDisable, so it is null whenever the panel is inactive
	/// or destroyed.
	/// </summary>
	private static UICardInfos s_inst = null;
	/// <summary>
	/// When no instance is live, this instantiates the prefab and attaches it under the UI root.
	/// s_inst is filled by the new object's OnEnable, which Unity runs during Instantiate for an
	/// active prefab, so the returned value relies on the prefab being active.
	/// </summary>
	static private UICardInfos Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject pHpUI = (GameObject)Instantiate(Resources.Load ("UI/UICardInfos", typeof(GameObject)), Vector3.zero, Quaternion.identity);

				pHpUI.name = "UICardInfos";
				CFunc.UIChildAttach(pHpUI);

				pHpUI.gameObject.transform.localPosition = Vector3.zero;
				pHpUI.gameObject.transform.localScale = Vector3.one;
			}


			return s_inst;
		}
	}

	/// <summary>
	/// Returns the live instance without creating one; callers get null while the panel is closed.
	/// </summary>
	public static UICardInfos GetInst()
	{
		return s_inst;
	}

	 void OnEnable()
    {
		// Publishing here, rather than in Awake, makes the static accessors report the panel only
		// while it is enabled.
		s_inst = this;
    }
	 void OnDisable()
	{
		// Destroys the model first, then closes both description popups and the item panel, so
		// nothing from this card stays on screen after the panel goes away.
		if (pHero)
			DestroyImmediate(pHero);

		UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
		UIItemDescPopup.SetActive(false, null, UIItemDescPopup.PosDir.Right);
		ItemInfo(false);

		s_inst = null;
	}

	/// <summary>
	/// Reports false when no instance exists, and otherwise reports the object's own active flag.
	/// </summary>
	public static bool GetActive()
	{
		if (s_inst == null)
			return false;

		return s_inst.gameObject.activeSelf;
	}

	/// <summary>
	/// Opening goes through Inst, which creates the panel on demand. Closing deactivates the object
	/// first so that OnDisable's cleanup runs at once, then Destroy removes it at the end of the
	/// frame.
	/// </summary>
	public static void SetActive(bool bActive)
	{
		UICardInfos pObj = null;

		if (bActive)
			pObj = Inst;
		else
		{
			pObj = s_inst;

			if (pObj)
			{
				if (pObj.gameObject.activeSelf)
					pObj.gameObject.SetActive(false);

				Destroy(pObj.gameObject);
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Static captions are set once, from language keys, when the panel starts.
		InitString();
	}
	
	// Update is called once per frame
	void Update ()
	{
        
	}

	/// <summary>
	/// Every child path here must match the prefab hierarchy; a missing child makes FindChild
	/// return null, and the next call throws.
	/// </summary>
	private void InitString()
	{
		Transform pDetailTab = transform.FindChild("DetailTop");
		pDetailTab.FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_105");	//상세 정보

		Transform pTop = transform.FindChild("Top").FindChild ("Skills");
		
		pTop.FindChild("ActiveTab").FindChild ("Label").GetComponent<UILabel>().text = LangData.Get ("Text_106");	//액티브 스킬

		transform.FindChild("EnchantBtn").FindChild("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_107");	//강화
		transform.FindChild("SellBtn").FindChild("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_108");	//판매
		transform.FindChild("Top").FindChild("Items").FindChild("Label").GetComponent<UILabel>().text = LangData.Get ("Text_Sticker");

		Transform pStat = transform.FindChild("Stat");

		pStat.FindChild("MoreInfoBtn").FindChild("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_110");	//더보기
		pStat.FindChild("Label0").GetComponent<UILabel> ().text = LangData.Get ("Text_99");
		pStat.FindChild("Label1").GetComponent<UILabel> ().text = LangData.Get ("Text_100");
		pStat.FindChild("Label2").GetComponent<UILabel> ().text = LangData.Get ("Text_101");
		pStat.FindChild("Label3").GetComponent<UILabel> ().text = LangData.Get ("Text_102");

		transform.FindChild("Top").FindChild("Cost").FindChild("CostLabel").GetComponent<UILabel>().text = LangData.Get("Text_408");
	}

	/// <summary>
	/// Shows whichever hero the UI manager currently has selected.
	/// </summary>
	public void Open()
	{
		SetCardInfo(CFunc.GetUICM().SelectInfo);
	}

	/// <summary>
	/// Rebuilds the whole panel for one hero. A null hero, or a template missing from MobData,
	/// returns early; in the second case pInfo is already replaced, but the previous model and
	/// labels stay.
	/// </summary>
	public void SetCardInfo(UserManager.HeroInfo pInfo)
	{
		if (pInfo == null)
			return;

		//스킬등 끄기.
		UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
		UIItemDescPopup.SetActive(false, null, UIItemDescPopup.PosDir.Right);
		// Open popups belong to the previous card, so they are closed before anything else
		// changes.
		ItemInfo(false);
		
		this.pInfo = pInfo;
		nDeckNumber = CFunc.GetUICM().SelectDeck;
		// The team is looked up by the hero's account ID within the selected deck; -1 means the
		// hero is not in a team there.
		nTeamNumber = Managers.I.UserInfo.CheckTeamNumber(nDeckNumber, pInfo.MobAccountID);

		MobData.MobInfo? CheckMob = MobData.I.GetMobInfo(pInfo.MobIndex);

		if (CheckMob == null)
			return;

		pMobInfo = (MobData.MobInfo)CheckMob;

		// DestroyImmediate removes the old model at once, so only one model sits under the 3D
		// point when the new one is added.
		if (pHero)
			DestroyImmediate(pHero);

		Transform pInfos = transform.FindChild("CardInfo");

		GameObject DeckEquipBg = pInfos.FindChild("DeckEquipBg").gameObject;
		GameObject LeaderEquipBg = pInfos.FindChild("LeaderEquipBg").gameObject;

		//상세 정보 -----
		int	nAdditionHp = 0;		//동료효과 체력 추가
		int	nAdditionAttack = 0;	//동료효과 공격력 추가
		int	nAdditionDefense = 0;	//동료효과 방어력 추가
		float	nAdditionCrip = 0;	//동료효과 치명타 확률 추가
		float	nAdditionCrid = 0;	//동료효과 치명타 데미지 추가

		transform.FindChild("Top").FindChild("Cost").FindChild("CostValue").GetComponent<UILabel>().text = pMobInfo.Cost.ToString();

		// During the card-list tutorial the hero is always shown as outside any team, which also
		// switches the button to joining.
		if (CFunc.GetUICM().IsCardListTutorial)
			nTeamNumber = -1;

		// Passive indexes fed to the buff calculation. In a team the order is the leader skill,
		// the master buffs, the party passives, then the hero's own passives; outside a team only
		// the hero's own passives are used.
		List<int> nPassiveVector = new List<int>();

		// In a team: show the deck and team badge, mark the hero as leader when its account ID
		// matches the team leader's, and total the buffs from the team context.
		if (nTeamNumber > -1)
		{
			UserManager.HeroInfo pLeaderHero = Managers.I.UserInfo.GetLeaderHero(nDeckNumber, nTeamNumber);

			DeckEquipBg.SetActive(true);

			DeckEquipBg.transform.FindChild("Label").GetComponent<UILabel>().text = (nDeckNumber + 1).ToString() + LangData.Get("Text_Deck") + " " + (nTeamNumber + 1).ToString() + LangData.Get("Text_Team");

			if (pLeaderHero != null)
			{
				if (pLeaderHero.MobAccountID == pInfo.MobAccountID)
				{
					LeaderEquipBg.SetActive(true);

					LeaderEquipBg.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Leader");		
				}
				else
				{
					LeaderEquipBg.SetActive(false);
				}
			}
			else
			{
				LeaderEquipBg.SetActive(false);
			}

			// Requires master info for the selected master index; reading .Value on an empty
			// nullable throws.
			MasterData.MasterInfo pMasterInfo = MasterData.I.GetMasterInfo(Managers.I.UserInfo.SelectMasterIndex).Value;

			List<int> VolunteerVector 			= new List<int>();
			
			// The true argument is passed through unchanged to PartyData, and the list it returns
			// replaces the empty one created above.
			VolunteerVector = PartyData.I.GetPassiveListInParty(nDeckNumber, nTeamNumber, true);

			if (pLeaderHero != null)
			{
				nPassiveVector.Add(pLeaderHero.LeaderSkillIndex);
			}
			
			nPassiveVector.AddRange(pMasterInfo.Buffs);
			nPassiveVector.AddRange(VolunteerVector);

			Transform pEquipBtn = transform.FindChild("EquipBtn");
			pEquipBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_115");	//파티 탈퇴

			//나 포함 기본 패시브 적용
			nPassiveVector.AddRange(pInfo.PassvieSkillIndexs);
			
			//동료효과 수치 적용
			nAdditionHp			= (int)CFunc.GetAddValuePassiveBuff (nDeckNumber, nTeamNumber, pInfo, AttributeType.Hp,				nPassiveVector, true);	
			// Each attribute gets its own call over the same combined list. Hp, Attack and Defense
			// are truncated to int, while the critical values keep their fractions.
			nAdditionAttack		= (int)CFunc.GetAddValuePassiveBuff (nDeckNumber, nTeamNumber, pInfo, AttributeType.Attack,			nPassiveVector, true);	
			nAdditionDefense	= (int)CFunc.GetAddValuePassiveBuff (nDeckNumber, nTeamNumber, pInfo, AttributeType.Defense,			nPassiveVector, true);	
			nAdditionCrip		= CFunc.GetAddValuePassiveBuff (nDeckNumber, nTeamNumber, pInfo, AttributeType.CriticalPercent,	nPassiveVector, true);
			nAdditionCrid		= CFunc.GetAddValuePassiveBuff (nDeckNumber, nTeamNumber, pInfo, AttributeType.CriticalDamage,	nPassiveVector, true);
		}	
		else
		{
			// Outside a team both badges are hidden and the button offers to join a party.
			DeckEquipBg.SetActive(false);
			LeaderEquipBg.SetActive(false);

			Transform pEquipBtn = transform.FindChild("EquipBtn");
			pEquipBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_116");	//파티 가입

			nPassiveVector.AddRange(pInfo.PassvieSkillIndexs);

			//동료효과 수치 적용
			nAdditionHp			= (int)CFunc.GetAddValuePassiveBuff (-1, -1, pInfo, AttributeType.Hp,				nPassiveVector, true);
			// Deck and team -1 tell the calculation there is no team context.
			nAdditionAttack		= (int)CFunc.GetAddValuePassiveBuff (-1, -1, pInfo, AttributeType.Attack,			nPassiveVector, true);	
			nAdditionDefense	= (int)CFunc.GetAddValuePassiveBuff (-1, -1, pInfo, AttributeType.Defense,			nPassiveVector, true);	
			nAdditionCrip		= CFunc.GetAddValuePassiveBuff (-1, -1, pInfo, AttributeType.CriticalPercent,		nPassiveVector, true);
			nAdditionCrid		= CFunc.GetAddValuePassiveBuff (-1, -1, pInfo, AttributeType.CriticalDamage,	nPassiveVector, true);
		}

		//리더 스킬 --
		BuffData.BuffInfo? LeaderBuffInfo = BuffData.I.GetBuffInfo(CheckMob.Value.LeaderSkillIndex);
		
		// The leader skill text comes from the template, not from the hero record, and is prefixed
		// with a language caption; when there is no buff entry a fallback caption is shown
		// instead.
		if (LeaderBuffInfo != null) {
			string Begin_Text = LangData.GetBuff(LeaderBuffInfo.Value.Desc);

			Begin_Text = string.Format ("{0} {1}", LangData.Get ("Text_117"), Begin_Text);
			
			transform.FindChild("LeaderSkillDesc").FindChild ("PartyName").GetComponent<ScrollLabel>().Set (Begin_Text);
		}else{
			transform.FindChild("LeaderSkillDesc").FindChild ("PartyName").GetComponent<ScrollLabel> ().Set (LangData.Get ("Text_118"));
		}
		
		//몸 정보---
		pInfos.FindChild("Name").GetComponent<UILabel>().text = LangData.Get(CheckMob.Value.Name);
		// The star sprite is chosen by template rating and resized to its native pixel size.
		pInfos.FindChild("star").GetComponent<UISprite>().spriteName = CFunc.GetRatingTexture(CheckMob.Value.Rating);
		pInfos.FindChild("star").GetComponent<UISprite>().MakePixelPerfect();
		
		// A skill button appears only when both its skill index and its icon are 0 or more. The
		// icon texture loads from Image/Skill/<icon>; if it is missing, a log line is written and
		// the previous texture stays.
		if (CheckMob.Value.SkillIndex0 > -1 && CheckMob.Value.SkillIcon1 > -1)
		{
			activeSkills[0].gameObject.SetActive(true);
			
			Transform pSkill = activeSkills[0].gameObject.transform.FindChild("icon");
			pSkill.gameObject.SetActive(true);
			
			Texture tMask2 = Resources.Load("Image/Skill/" + CheckMob.Value.SkillIcon1, typeof(Texture)) as Texture;
			
			if (tMask2)
			{
				pSkill.GetComponent<UITexture>().mainTexture = tMask2;
			}
			else
			{
				Debug.Log ("Image/Skill/" + pMobInfo.SkillIcon1.ToString() + " not exist");
			}
		}
		else
		{
			activeSkills[0].gameObject.SetActive(false);
			
			Transform pSkill = activeSkills[0].gameObject.transform.FindChild("icon");
			pSkill.gameObject.SetActive(false);
		}
		
		// Second skill button, same rule with SkillIndex1 and SkillIcon2.
		if (CheckMob.Value.SkillIndex1 > -1 && CheckMob.Value.SkillIcon2 > -1)
		{
			activeSkills[1].gameObject.SetActive(true);
			
			Transform pSkill = activeSkills[1].gameObject.transform.FindChild("icon");
			pSkill.gameObject.SetActive(true);
			
			Texture tMask2 = Resources.Load("Image/Skill/" + CheckMob.Value.SkillIcon2, typeof(Texture)) as Texture;
			
			if (tMask2)
			{
				pSkill.GetComponent<UITexture>().mainTexture = tMask2;
			}
			else
			{
				Debug.Log ("Image/Skill/" + pMobInfo.SkillIcon2.ToString() + " not exist");
			}
		}
		else
		{
			activeSkills[1].gameObject.SetActive(false);
			
			Transform pSkill = activeSkills[1].gameObject.transform.FindChild("icon");
			pSkill.gameObject.SetActive(false);
		}

		//패시브 스킬 ---
		Transform pPassive = transform.FindChild("Passive");
		
		// Four fixed passive slots; both the template's and the hero's passive arrays must have at
		// least four entries.
		for (int i = 0 ; i < 4 ; i++) {
			Transform pPassiveItem = pPassive.FindChild(string.Format("Passive{0}",(i+1)));

			pPassiveItem.FindChild("Sprite").gameObject.SetActive(true);

			// The marker colour shows whether the template defines a passive in this slot: green
			// point when it does, white when it does not.
			if (CheckMob.Value.PassiveSkillIndexs[i] != -1)
			{
				pPassiveItem.FindChild("Sprite").GetComponent<UISprite>().spriteName = "point_g";
				pPassiveItem.FindChild("Label").GetComponent<UILabel>().color = greenColor;
			}
			else
			{
				pPassiveItem.FindChild("Sprite").GetComponent<UISprite>().spriteName = "point_W";
				pPassiveItem.FindChild("Label").GetComponent<UILabel>().color = Color.white;
			}

			// The label shows the hero's own passive in this slot. -1 clears the label and hides
			// the marker; an unknown buff index is logged and leaves the old label text.
			if (pInfo.PassvieSkillIndexs[i] != -1)
			{
				BuffData.BuffInfo? pBuffInfo = BuffData.I.GetBuffInfo(pInfo.PassvieSkillIndexs[i]);

				if (pBuffInfo != null)
				{
					BuffData.BuffInfo sInfo = (BuffData.BuffInfo)pBuffInfo;

					pPassiveItem.FindChild("Label").GetComponent<UILabel>().text = LangData.GetBuff(sInfo.Name);
				}else{

					Debug.LogError("BuffIndex is Exist : index " + pInfo.PassvieSkillIndexs[i]);
				
				}
			}
			else
			{
				pPassiveItem.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
				pPassiveItem.FindChild("Sprite").gameObject.SetActive(false);
			}
		}
		
		//경험치--------------------

		Transform pExpT = transform.FindChild ("Exp");
		
		// Level derived from rating and total experience, and used only to find this level's
		// experience range.
		int nCurLevel 	= TrainingLevelupData.I.GetExpLevel (pInfo.Rating, pInfo.MobExp);
		
		float fRequireExp = 0f;
		float fPercent = 0f;
		
		float fCurrentLv = 0f;
		float fRatioPercent = 0f;
		
		// At or above the maximum level the ratio stays 0, so the bar is empty and the label shows
		// 0%.
		if (nCurLevel >= pInfo.MaxLevel)
		{
			nCurLevel = pInfo.MaxLevel;
			
			fPercent = 0f;
		}
		else
		{
			fRequireExp = TrainingLevelupData.I.GetLevelupRatingRequireExpInfo(pInfo.Rating, nCurLevel + 1);
			fCurrentLv = TrainingLevelupData.I.GetLevelupRatingRequireExpInfo(pInfo.Rating, nCurLevel);

			// The fraction of progress through the current level. For example, thresholds of 100
			// and 300 with 200 experience give (200-100)/(300-100) = 0.5, which shows as 50%.
			fRatioPercent = (pInfo.MobExp - fCurrentLv) / (fRequireExp - fCurrentLv);
			
			fPercent = fRatioPercent * 100f;
		}
		
		
		pExpT.FindChild ("Percent").GetComponent<UISprite> ().fillAmount = fRatioPercent;
		// The level text uses the stored MobLevel and MaxLevel, while the percent is floored; 49.9
		// shows as 49.
		pExpT.FindChild ("Value").GetComponent<UILabel> ().text = string.Format("Lv. {0}/{1} ({2}%)", pInfo.MobLevel, pInfo.MaxLevel, Mathf.Floor (fPercent));
		
		
		//--------------
		Transform pType = transform.FindChild("Top").FindChild("TopAttribute");
		// Sub type, main type and element each map to a caption and a sprite through CFunc.
		pType.FindChild("Sub").FindChild("Label").GetComponent<UILabel>().text = CFunc.GetUIMobSubText(CheckMob.Value.eSubType);
		pType.FindChild("Sub").FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobSubTexture(CheckMob.Value.eSubType);	

		pType.FindChild("Main").FindChild("Label").GetComponent<UILabel>().text = CFunc.GetUIMobMainText(CheckMob.Value.eMainType);	
		pType.FindChild("Main").FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobMainTexture(CheckMob.Value.eMainType);
		
		pType.FindChild("Attribute").FindChild("Label").GetComponent<UILabel>().text = CFunc.GetUIMobAttrText(CheckMob.Value.eProperty);	
		pType.FindChild("Attribute").FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobAttrTexture(CheckMob.Value.eProperty);	
		
		
		//Stat-------------
		
		List<Item> Inventory = Managers.I.UserInfo.Inventory;

		//체력
		int HP = pInfo.Hp 
			+ (int)CFunc.GetAddValueFromHeroItem (pInfo, EUtil.ItemAbility.HP,		Inventory)
			+ nAdditionHp;
		
		//공격력
		int Attack = pInfo.Attack 
			+ (int)CFunc.GetAddValueFromHeroItem (pInfo, EUtil.ItemAbility.Attack,	Inventory)
			+ nAdditionAttack;

		//방어력
		int Defense = pInfo.Defense 
			+ (int)CFunc.GetAddValueFromHeroItem (pInfo, EUtil.ItemAbility.Defence,	Inventory)
			+ nAdditionDefense;

		//크리티컬 확률
		float CriticalPercent 	= pInfo.CriticalPercent 
			+ CFunc.GetAddValueFromHeroItem (pInfo, EUtil.ItemAbility.CriPercent, Inventory)
			+ nAdditionCrip;

		//크리티컬 데미지
		float CriticalDamage 	= pInfo.CriticalDamage 
			+ CFunc.GetAddValueFromHeroItem (pInfo, EUtil.ItemAbility.CriDamage,	Inventory)
			+ nAdditionCrid;

		// Each total is the base stat plus the equipped-item bonus from the inventory plus the
		// passive bonus from above. HP, Attack, Defense and CriticalPercent fill Value0 to Value3.
		Transform pStat = transform.FindChild ("Stat");
		
		pStat.FindChild("Value0").GetComponent<UILabel>().text = HP.ToString();
		pStat.FindChild("Value1").GetComponent<UILabel>().text = Attack.ToString();
		pStat.FindChild("Value2").GetComponent<UILabel>().text = Defense.ToString();
		pStat.FindChild("Value3").GetComponent<UILabel>().text = CriticalPercent.ToString() + "%";

		//아이템 정보
		for (int i = 0; i < 3; i++) {
			
			// A slot is visible when its index is below the template's EquipItemCount; a count of
			// 2 shows slots 0 and 1 and hides slot 2.
			if(pMobInfo.EquipItemCount > i) {
				
				items[i].gameObject.SetActive(true);	
				items[i].GetComponent<UIButton>().isEnabled = true;
				
				if (i == 0) {
					// -1 means an empty slot: show the sticker caption and hide the item info.
					if (pInfo.EquipItem0 == -1)
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(true);
						items[i].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get ("Text_Sticker");
						
						items[i].transform.FindChild("info").gameObject.SetActive(false);

	
					}
					else
					{  
						items[i].transform.FindChild("Label").gameObject.SetActive(false);
						
						// The equipped ID is resolved against the user's items; the icon loads
						// from Image/Item/<Index>_0 and the stars from the item rating.
						Item pItemInfo = Managers.I.UserInfo.GetItem(pInfo.EquipItem0);
												
						items[i].transform.FindChild("info").gameObject.SetActive(true);

						Texture ItemIcon	= Resources.Load(CFunc.SetString ("Image/Item/" + pItemInfo.Index + "_0"), typeof(Texture)) as Texture;

						items[i].transform.FindChild("info").FindChild("icon").GetComponent<UITexture>().mainTexture = ItemIcon;
						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().spriteName = CFunc.GetItemEquipRaingImgName(pItemInfo.Rating);
						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().MakePixelPerfect();

					}
				}
				else if (i == 1) {
					
					if (pInfo.EquipItem1 == -1)
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(true);
						items[i].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get ("Text_Sticker");
						
						items[i].transform.FindChild("info").gameObject.SetActive(false);
						
						
					}
					else
					{  
						items[i].transform.FindChild("Label").gameObject.SetActive(false);
						
						Item pItemInfo = Managers.I.UserInfo.GetItem(pInfo.EquipItem1);
						
						items[i].transform.FindChild("info").gameObject.SetActive(true);
						
						Texture ItemIcon	= Resources.Load(CFunc.SetString ("Image/Item/" + pItemInfo.Index + "_0"), typeof(Texture)) as Texture;
						
						items[i].transform.FindChild("info").FindChild("icon").GetComponent<UITexture>().mainTexture = ItemIcon;
						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().spriteName = CFunc.GetItemEquipRaingImgName(pItemInfo.Rating);
						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().MakePixelPerfect();
						
					}
				}
				else if (i == 2) {
					
					if (pInfo.EquipItem2 == -1)
					{
						items[i].transform.FindChild("Label").gameObject.SetActive(true);
						items[i].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get ("Text_Sticker");
						
						items[i].transform.FindChild("info").gameObject.SetActive(false);
						
					}
					else
					{  
						items[i].transform.FindChild("Label").gameObject.SetActive(false);
						
						Item pItemInfo = Managers.I.UserInfo.GetItem(pInfo.EquipItem2);
						
						items[i].transform.FindChild("info").gameObject.SetActive(true);
						
						Texture ItemIcon	= Resources.Load(CFunc.SetString ("Image/Item/" + pItemInfo.Index + "_0"), typeof(Texture)) as Texture;
						
						items[i].transform.FindChild("info").FindChild("icon").GetComponent<UITexture>().mainTexture = ItemIcon;
						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().spriteName = CFunc.GetItemEquipRaingImgName(pItemInfo.Rating);
						items[i].transform.FindChild("info").FindChild("Star").GetComponent<UISprite>().MakePixelPerfect();
						
					}
				}
			} else {
				items[i].gameObject.SetActive(false);	
			}
		}
		
		// The model is created from the template index, then parented under the shared 3D UI
		// point.
		pHero = Managers.I.Mob.CreateHUDHero(pInfo.MobIndex);
		
		Transform pPoint = CFunc.GetUI3DPoint();
		
		// The point is raised by 1 plus the template's UIHeight and set at z -4; the model sits at
		// the point's origin.
		pPoint.transform.localPosition = new Vector3(0.0f, (1.0f + CheckMob.Value.UIHeight), -4.0f);
		pHero.transform.parent = pPoint;
		pHero.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        
		// Collider and root scale are fixed values, so every hero's model gets the same collider
		// size.
		pHero.GetComponent<CapsuleCollider>().radius = 2;
		pHero.GetComponent<CapsuleCollider>().height = 6;
		pHero.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		// Captured after spawn so that the slider scales relative to this body's own starting
		// size.
		vOriginScale = pHero.GetComponent<Body>().resourceBody.transform.localScale;
		
		ScaleBar.value = 0.5f;

		// Sell is enabled only when the hero is unlocked; the lock state is read from the UI
		// manager's SelectInfo, not from the pInfo argument.
		transform.FindChild ("SellBtn").GetComponent<UIButton> ().isEnabled = (CFunc.GetUICM ().SelectInfo.IsLock == 0);
		transform.FindChild("LockBtn").FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUICM().SelectInfo.IsLock == 1 ? "card_lock00" : "card_lock01";
		transform.FindChild("LockBtn").FindChild("Sprite").GetComponent<UISprite>().MakePixelPerfect();
	}

	/// <summary>
	/// Handles every button on the panel, told apart by the clicked object's name. Description
	/// popups and the item panel are closed first, so each click starts from a clean state.
	/// </summary>
	public void OnBtnClick()
	{
		UIItemDescPopup.SetActive(false, null, UIItemDescPopup.PosDir.Right);
		UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
		ItemInfo(false);

		// Skill buttons show a popup with the skill's name and description at the hero's current
		// level, plus its MP cost.
		if (UIButton.current.name.Equals("skill0"))
		{
			if (UIDescPopup.GetActive())
			{
				UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
			}
			else
			{
				MobData.MobInfo? mobData = MobData.I.GetMobInfo(pInfo.MobIndex);
				if (mobData != null) {
					MobData.MobInfo mInfo = (MobData.MobInfo)mobData;
					SkillData.SkillInfo? skill = SkillData.I.GetSkill(mInfo.SkillIndex0);
					if (skill != null) {
						SkillData.SkillInfo sInfo = (SkillData.SkillInfo)skill;
						UIDescPopup.SetActive(true, UIButton.current.gameObject, sInfo.GetName(pInfo.MobLevel), sInfo.GetDesc(pInfo.MobLevel), sInfo.GetMpConsume(), UIDescPopup.PosDir.Right);
					}
				}
			}
		}
		else if (UIButton.current.name.Equals("skill1"))
		{
			if (UIDescPopup.GetActive())
			{
				UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
			}
			else
			{
				MobData.MobInfo? mobData = MobData.I.GetMobInfo(pInfo.MobIndex);
				if (mobData != null) {
					MobData.MobInfo mInfo = (MobData.MobInfo)mobData;
					SkillData.SkillInfo? skill = SkillData.I.GetSkill(mInfo.SkillIndex1);
					if (skill != null) {
						SkillData.SkillInfo sInfo = (SkillData.SkillInfo)skill;
						UIDescPopup.SetActive(true, UIButton.current.gameObject, sInfo.GetName(pInfo.MobLevel), sInfo.GetDesc(pInfo.MobLevel), sInfo.GetMpConsume(), UIDescPopup.PosDir.Right);
					}
				}
			}
		}
		else if (UIButton.current.name.Equals("attackBtn"))
		{
			if (UIDescPopup.GetActive())
			{
				UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
			}
			else
			{
				MobData.MobInfo? mobData = MobData.I.GetMobInfo(pInfo.MobIndex);
				if (mobData != null) {
					MobData.MobInfo mInfo = (MobData.MobInfo)mobData;
					SkillData.SkillInfo? skill = SkillData.I.GetSkill(mInfo.AttackIndex);
					if (skill != null) {
						SkillData.SkillInfo sInfo = (SkillData.SkillInfo)skill;
						// The basic attack popup passes an empty MP text.
						UIDescPopup.SetActive(true, UIButton.current.gameObject, sInfo.GetName(pInfo.MobLevel), sInfo.GetDesc(pInfo.MobLevel), string.Empty, UIDescPopup.PosDir.Right);
					}
				}
			}
		}
		else if (UIButton.current.name.Equals("MoreInfoBtn"))
		{
			// Opens the extra stats popup for the same hero record.
			UICardMoreInfoPopup.SetActive(true, pInfo);
		}
		else if (UIButton.current.name.Equals("Equip0"))
		{
			// Each equip slot passes its equipped item ID; -1 makes SetItemInfo open the item list
			// instead.
			SetItemInfo(pInfo.EquipItem0);
		}
		else if (UIButton.current.name.Equals("Equip1"))
		{
			SetItemInfo(pInfo.EquipItem1);
		}
		else if (UIButton.current.name.Equals("Equip2"))
		{
			SetItemInfo(pInfo.EquipItem2);
		}
		else if (UIButton.current.name.Equals("EnchantBtn"))
		{
			CFunc.GetUICM().SetUICommand (UIManager.UICommand.EnchantMenu, EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.name.Equals("EquipBtn"))
		{
			// Matches SetCardInfo: in the tutorial, this button always takes the join path.
			if (CFunc.GetUICM().IsCardListTutorial)
				nTeamNumber = -1;
			
			//파탈 -------
			if (nTeamNumber > -1)
			{
				// Leaving a party finds the hero's slot in the team, stores -1 there, and returns
				// to the previous menu.
				int nSlotNum = Managers.I.UserInfo.CheckSlotNum(nDeckNumber, nTeamNumber, pInfo.MobAccountID);
				
				Managers.I.UserInfo.SetOneSlotChange(nDeckNumber, nTeamNumber, nSlotNum, -1);

				CFunc.GetUICM().BackMenu ();
			}
			else
			{
				// Outside a team the UI switches to the team insertion screen.
				CFunc.GetUICM().SetUICommand (UIManager.UICommand.InsertTeam, EUtil.MainUIMode.TopMenu);
			}
		}
		else if (UIButton.current.name.Equals("SellBtn"))
		{
			// The price comes from the template. The confirmation text has the price inserted, for
			// example 500 gives "[500 Gold]" on its own line.
			int nPrice = pMobInfo.Price;

			//판매 여부 팝업
			string strMessage = string.Format ("{0} \n[FFFF00][{1} Gold]", LangData.Get ("Text_120"),	nPrice);			

			PopupManager.P.ShowPopup (EUtil.PopType.YesNo, EUtil.PopupID.None, LangData.Get ("Text_108"), strMessage, delegate (bool result) {
					
					// Only a yes answer acts: the hero is removed from every deck, then the sell
					// request is sent.
					if (result)
					{
						Managers.I.UserInfo.SetRemoveInDeck (pInfo.MobAccountID);
						
						Managers.I.Web.SendSellHero(pInfo.MobAccountID);
					}
				}, string.Empty, string.Empty, string.Empty);
		}
		else if (UIButton.current.name.Equals("LockBtn"))
		{
			// Sends the opposite of the current lock state: 1 sends 0 and 0 sends 1.
			int value = CFunc.GetUICM().SelectInfo.IsLock == 1 ? 0 : 1;
			Managers.I.Web.SendLockHero(CFunc.GetUICM().SelectInfo.MobAccountID, value);
		}
	}

	/// <summary>
	/// Applies a lock state to the selection and the buttons, then disables the lock button for one
	/// second so that repeated clicks cannot send requests back to back.
	/// </summary>
	public void LockUpdate(int isLock)
	{
		CFunc.GetUICM().SelectInfo.IsLock = isLock;
		transform.FindChild("SellBtn").GetComponent<UIButton>().isEnabled = isLock == 0;
		transform.FindChild("LockBtn").FindChild("Sprite").GetComponent<UISprite>().spriteName = isLock == 1 ? "card_lock00" : "card_lock01";
		transform.FindChild("LockBtn").FindChild("Sprite").GetComponent<UISprite>().MakePixelPerfect();

		transform.FindChild("LockBtn").GetComponent<UIButton>().isEnabled = false;
		StartCoroutine(LockBtnDelay());
	}

	/// <summary>
	/// Re-enables the lock button after a one-second wait.
	/// </summary>
	private IEnumerator LockBtnDelay()
	{
		yield return new WaitForSeconds(1.0f);

		transform.FindChild ("LockBtn").GetComponent<UIButton> ().isEnabled = true;
	}

	/// <summary>
	/// Toggles the item popup. -1 opens the item list; an ID that is not found does nothing; the
	/// same ID as the open one closes the popup; any other ID opens it next to the clicked button.
	/// </summary>
	private void SetItemInfo (int itemIndex)
	{
		if (itemIndex == -1)
		{
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.ItemList, EUtil.MainUIMode.TopMenu);
		}
		else
		{
			Item Item_1 = Managers.I.UserInfo.GetItem (itemIndex);

			if (Item_1 == null)
				return;
						
			if (SelectItemSlot == itemIndex)
			{
				UIItemDescPopup.SetActive(false, null, UIItemDescPopup.PosDir.Right);
				ItemInfo(false);
				
				SelectItemSlot = -1;
			}
			else
			{
			    UIItemDescPopup.SetActive(true, UIButton.current.gameObject, UIItemDescPopup.PosDir.Right);
				ItemInfo(true, Item_1);
				
				SelectItemSlot = itemIndex;
			}
		}
	}

	/// <summary>
	/// Maps the slider linearly from 0 to 1 onto an offset from -0.8 to 0.8 and adds it to each
	/// axis of the original scale. With an original scale of 1, a value of 0 gives 0.2, 0.5 gives
	/// 1, and 1 gives 1.8.
	/// </summary>
	public void OnScaleValue()
	{
		float curValue = UIProgressBar.current.value; 
		
		curValue = Mathf.Lerp(-0.8f, 0.8f, curValue);
		
		vScale.x = vOriginScale.x + (curValue);
		vScale.y = vOriginScale.y + (curValue);
		vScale.z = vOriginScale.z + (curValue);
		
		if (pHero != null)
			pHero.GetComponent<Body>().resourceBody.transform.localScale = vScale;
	}

	/// <summary>
	/// Shows or hides the item stat panel. When shown with an item, it writes the name on one line,
	/// then one line per ability, coloured by rarity.
	/// </summary>
	public void ItemInfo(bool isVisible, Item pItem = null)
	{
		if (isVisible)
		{
			popupItemInfo.gameObject.SetActive(true);

			// Calling with true and no item only shows the panel, leaving its previous text.
			if (pItem == null)
				return;

			//name~
			string NameText = LangData.Get(pItem.Name);
			// Line breaks in the localized name become spaces so that it fits on one label line.
			NameText = NameText.Replace("\n", " ");
			popupItemInfo.FindChild("Label").GetComponent<UILabel>().text = NameText;

			//stat
			string text = string.Empty;
			string color = string.Empty;

			for (int i = 0; i < pItem.AbilitySets.Count; i++)
			{
				color = CFunc.ItemRateColor(pItem.AbilitySets[i].Rarity);

				// A value gets a % suffix when its add type is PercentInc or its stat is accuracy,
				// avoid, critical damage, critical percent or critical resist; other stats print
				// the raw number.
				if (pItem.AbilitySets[i].AddType == EUtil.ItemAddType.PercentInc || 
						pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.Accuracy ||
				    	pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.Avoid ||
				    	pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriDamage ||
				   		pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriPercent ||
				   		pItem.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriResist)
				{
					text += string.Format("{0}{1} +{2}%", color, CFunc.GetItemAbility(pItem.AbilitySets[i].StatCategory), pItem.AbilitySets[i].AddValue);
				}
				else
				{
					text += string.Format("{0}{1} +{2}", color, CFunc.GetItemAbility(pItem.AbilitySets[i].StatCategory), pItem.AbilitySets[i].AddValue);
				}

				// Regular abilities always end with a newline, so passive lines follow below them.
				text += "\n";
			}

			for (int i = 0; i < pItem.PassiveAbilitySets.Count; i++)
			{
				color = CFunc.ItemRateColor(pItem.PassiveAbilitySets[i].Rarity);

				if (pItem.PassiveAbilitySets[i].AddType == EUtil.ItemAddType.PercentInc || 
					pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.Accuracy ||
						pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.Avoid ||
						pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriDamage ||
						pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriPercent ||
						pItem.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriResist)
				{
					text += string.Format("{0}{1} +{2}%", color, CFunc.GetItemAbility(pItem.PassiveAbilitySets[i].StatCategory), pItem.PassiveAbilitySets[i].AddValue);
						
				}
				else
				{
					text += string.Format("{0}{1} +{2}", color, CFunc.GetItemAbility(pItem.PassiveAbilitySets[i].StatCategory), pItem.PassiveAbilitySets[i].AddValue);
				}
				
				// The newline is skipped after the last passive so that the text ends without an
				// empty line.
				if (i < pItem.PassiveAbilitySets.Count-1)
					text += "\n";
			}

			// Both ability lists end up in a single label.
			popupItemInfo.FindChild("Label1").GetComponent<UILabel>().text = text;
		}
		else
		{
			popupItemInfo.gameObject.SetActive(false);
		}
	}
}
