/*
 * Screen for combining the selected card with a second card. SettCardInfo fills in the left card's
 * details and cost and disables the compose button. SelectCardInfoRight fills in the right card's
 * name and enables the button. OnBtnCompose then checks the chosen card, gold and slot use before
 * opening UIPopupInfo2 in compose mode. One instance is kept in s_inst: the Inst property fills it
 * by creating the prefab, OnEnable records it, and OnDestroy clears it. DetailTop and info1 are
 * only looked up in SettCardInfo, so it must run before SetDefaultText or SelectCardInfoRight.
 */
using UnityEngine;

public class UICardCompose : MonoBehaviour
{
	private static UICardCompose s_inst = null;
	public GameObject CardComposeBtn;
	/// <summary>
	/// Account ID of the left card, taken from the hero passed to Open.
	/// </summary>
	private int nSelectCardIndex = -1;
	/// <summary>
	/// Account ID of the right card, set by SelectCardInfoRight; OnBtnCompose reads the right card
	/// from the compose button's child name instead.
	/// </summary>
	public int iRightCardIndex = -1;
	Transform DetailTop;
	Transform info0;
	Transform info1;
	/// <summary>
	/// While true, OnBtnCompose does nothing. ComposeResult is the only method here that clears it;
	/// it is set from outside through FirstBtnClick.
	/// </summary>
	bool firstBtnClick = false;
	
	public bool FirstBtnClick
	{ 
		get{return firstBtnClick;}
		set { firstBtnClick = value;}
	}
	
	
	/// <summary>
	/// Loads and attaches the prefab when no instance exists. s_inst is assigned by the new
	/// object's OnEnable, so the value returned is null if the prefab does not enable.
	/// </summary>
	static UICardCompose Inst
	{
		get
		{
			if(s_inst == null)
			{
				GameObject obj = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("UI/UICardCompose", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				obj.name = "UICardCompose";
				CFunc.UIChildAttach(obj);
				obj.gameObject.transform.localPosition = new Vector3(0,0,0);
				obj.gameObject.transform.localScale = Vector3.one;
			}
			
			return s_inst;
		}
	}
	
	public static UICardCompose GetInst()
	{
		return s_inst;
	}

	// Use this for initialization
	void OnEnable()
	{
		s_inst = this;
	}
	
	void OnDestroy()
	{
		s_inst = null;
	}
	
	void Start () 
	{
	
	}

	/// <summary>
	/// A null hero leaves the screen unchanged.
	/// </summary>
	public void Open(UserManager.HeroInfo pInfo)
	{
		if(pInfo == null)
			return;
		
		nSelectCardIndex = pInfo.MobAccountID;

		SettCardInfo(nSelectCardIndex);
	}

	public void SettCardInfo(int MobAccountID)
	{
		// If the hero or its mob data is missing, the method returns early and the text already
		// shown stays in place.
		UserManager.HeroInfo pInfo = SingletonMono<Managers>.I.UserInfo.GetHero(MobAccountID);
		
		if(pInfo == null)
			return;
		
		MobData.MobInfo? pMobInfo = MobData.I.GetMobInfo(pInfo.MobIndex);
		
		if(pMobInfo == null)
			return;
		
		DetailTop = transform.FindChild("DetailTop");
		DetailTop.FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_76");
		DetailTop.FindChild("costbg").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_77");
		info0 = DetailTop.FindChild("info0");
		info0.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_Level") + pInfo.MobLevel + " " + LangData.Get(pMobInfo.Value.Name);
		info1 = DetailTop.FindChild("info1");
		info1.FindChild("Label1").GetComponent<UILabel>().text = "---";
		Transform tip = DetailTop.FindChild("TipBg");
		tip.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Tip");
		tip.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_79");
		
		// The cost is looked up for one rating above the card selected in the UI manager, so a
		// rating-3 card uses the rating-4 cost; OnBtnCompose uses the same lookup for its gold
		// check.
		int tempCost = TrainingComposeConfigData.I.GetComposeConfigCost(CFunc.GetUICM().SelectInfo.Rating + 1);
		transform.FindChild("ComposeBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_80");
		// Stays disabled until SelectCardInfoRight picks a second card.
		transform.FindChild("ComposeBtn").GetComponent<UIButton>().isEnabled = false;
		DetailTop.FindChild("Label2").GetComponent<UILabel>().text = tempCost.ToString();
		DetailTop.FindChild("notice").FindChild("noticeLabel").GetComponent<UILabel>().text = LangData.Get("Text_783");
		DetailTop.FindChild("point").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_81");
		
		Transform UICardItem = DetailTop.FindChild("UICardItem").FindChild("main");
		
		Texture pTexture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + pMobInfo.Value.Icon), typeof(Texture)) as Texture;
		UICardItem.FindChild("Image").GetComponent<UITexture>().mainTexture = pTexture;
		UICardItem.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(pInfo.eProperty);
		UICardItem.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Level") + pInfo.MobLevel.ToString();
		// At or above the basic max level, the Max marker shows and the level label turns red.
		UICardItem.FindChild("Max").gameObject.SetActive(pInfo.MobLevel >= EtcData.MonsterBasicMAXLevel);
		if(pInfo.MobLevel >= EtcData.MonsterBasicMAXLevel)
			UICardItem.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;
		
		Transform stars = UICardItem.FindChild("Stars");
		
		// Shows one star per rating point across the seven star objects named "0" to "6". For
		// example, rating 3 shows stars 0, 1 and 2 and hides stars 3 through 6.
		for (int i=0;i<7;i++)
		{
			if(i < pInfo.Rating)
				stars.FindChild(i.ToString()).gameObject.SetActive(true);
			else
				stars.FindChild(i.ToString()).gameObject.SetActive(false);
		}

	}
	
	public void SetDefaultText(bool visible)
	{
		DetailTop.FindChild("notice").gameObject.SetActive(visible);
	}
	
	private void ResetLevelupSlot()
	{
		// Removes the card shown on the compose button and clears the selection in the card list.
		Transform pTran = CardComposeBtn.transform.GetChild(0);
		if(pTran)
			DestroyImmediate(pTran.gameObject);
		
		UICardList.GetInst().ResetSelectCard();
	}

	public void SelectCardInfoRight(int MobAccountID)
	{
		UserManager.HeroInfo pInfo = SingletonMono<Managers>.I.UserInfo.GetHero(MobAccountID);
		
		if(pInfo == null)
			return;
		
		MobData.MobInfo? pMobInfo = MobData.I.GetMobInfo(pInfo.MobIndex);
		
		if(pMobInfo == null)
			return;
		
		// Unlike SettCardInfo, no cost or image is refreshed here; only the name label and the
		// button state change.
		iRightCardIndex = (int)MobAccountID;
		
		info1.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_Level") + pInfo.MobLevel + " " + LangData.Get(pMobInfo.Value.Name);
		transform.FindChild("ComposeBtn").GetComponent<UIButton>().isEnabled = true;
	}
	
	#region Button

	public void OnBtnCompose()
	{	
		if(firstBtnClick)
		{
			return;
		}
		int iRightIndex = -1;
		Transform pBoudge = null;
		//보더가 있을 때만 인덱스 받아서 전송.
		if(CardComposeBtn.transform.childCount > 0)
		{
			// The child's name is parsed as the right card's account ID, and int.Parse throws if
			// the name is not an integer.
			pBoudge = CardComposeBtn.transform.GetChild(0);
			if(pBoudge)
				iRightIndex = int.Parse(pBoudge.name);
		}
			
		// With no card on the button, an informational popup shows, and either answer just closes
		// it.
		if(iRightIndex == -1)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.ComposeNoneSlot, LangData.Get("Text_82"), LangData.Get("Text_83"), (result) => { if(result) {
				return;
				 } else { return; } });
		}
		else
		{
			//재화 부족
			int Cost = TrainingComposeConfigData.I.GetComposeConfigCost(CFunc.GetUICM().SelectInfo.Rating + 1);
			
			// Without enough gold, a yes/no popup offers to open the shop on its charge tab.
			if(Cost > SingletonMono<Managers>.I.UserInfo.Gold)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.NoneGold, LangData.Get("Text_48"), LangData.Get("Text_1173"), (result) => {if(result){ 
						CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
						CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop,EUtil.MainUIMode.TopMenu);
				
					} else { return; } });
			}
			else
			{
				//슬롯 체크
				bool matslot = SingletonMono<Managers>.I.UserInfo.CheckSlotExistMob(CFunc.GetUICM().SelectInfo.MobAccountID);
				// If either card sits in a slot, the player must confirm before the compose popup
				// opens. The return keeps the direct path below from also running.
				bool rightslot = SingletonMono<Managers>.I.UserInfo.CheckSlotExistMob(iRightIndex);
				
						// hInfo is fetched before the branch because the confirmation callback
						// captures it.
						UserManager.HeroInfo hInfo = SingletonMono<Managers>.I.UserInfo.GetHero(CFunc.GetUICM().SelectInfo.MobAccountID);
				
				if(matslot || rightslot)
				{
					PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.SlotReset, LangData.Get("Text_82"), LangData.Get("Text_86"), (result) => {if(result){ 
						UIPopupInfo2.SetActive(true, UICardList.SlotState.Compose, hInfo, false, iRightIndex);
				
					} else { return; } });
					return;
				}
				else
				{
					UIPopupInfo2.SetActive(true, UICardList.SlotState.Compose, hInfo, false, iRightIndex);
				}
				
			}
		}
	
	}
	
	#endregion Button

	public void ComposeResult(UserManager.HeroInfo hInfo)
	{
		// The result hero becomes the UI manager's selection before going back, and the click lock
		// is released so a later compose can run.
		CFunc.GetUICM().SelectInfo = hInfo;
		CFunc.GetUICM().BackMenu();
		
		firstBtnClick = false;
	}
	// Update is called once per frame
	void Update () 
	{
	
	}


	public static bool GetActive()
	{
		if(s_inst == null)
			return false;
		
		return s_inst.gameObject.activeSelf;
	}

	/// <summary>
	/// Showing creates the instance if needed; hiding deactivates and destroys it, and OnDestroy
	/// then clears s_inst.
	/// </summary>
	public static void SetActive(bool bActive)
	{
		UICardCompose pPup = null;
		if(bActive)
		{
			pPup = Inst;
		}
		else
		{
			pPup = s_inst;
			if(pPup)
			{
				if(pPup.gameObject.activeSelf)
					pPup.gameObject.SetActive(false);
				Destroy(pPup.gameObject);
			}
		}
	}
}
