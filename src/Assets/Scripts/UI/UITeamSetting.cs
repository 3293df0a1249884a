/*
 * Runs a team-editing panel: it shows the four slots of the selected team in the selected deck,
 * adds up their costs against the user's team cost limit, and draws a polygon stat mesh for the
 * team. A single instance is kept in a static field: OnEnable stores it, OnDisable clears it, and
 * SetActive(true) builds it from a prefab when none exists. Button taps go through OnBtnClick,
 * which branches on the button name, and taps on slot cards go through OnSlotCardClick. Both write
 * changes through the user info manager and then call RefreshTeamSetting, which rebuilds the slot
 * cards and currentCost. ChangeSettingType holds the current mode (normal, leader pick, insert,
 * position swap) and sets the overlay and panel depths to match; Back leaves any selection mode
 * before it lets the caller close the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITeamSetting : MonoBehaviour
{
	// Enum
	public enum eTeamSettingType
	{
		None,
		LeaderSetting,
		InsertTeam,
		ChangePos,
	}

	public UISprite spRating;
	public UILabel lbCost;
	public ScrollLabel lbLeaderSkillDesc;
	/// <summary>
	/// The three team tabs, indexed by team number; RefreshTeamSetting disables the tab of the team
	/// being shown.
	/// </summary>
	public UIButton[] teamButtons;
	/// <summary>
	/// Parent of the "0Slot".."3Slot" children that Awake looks up; it also has the "Back" child
	/// and the UIPanel whose depth ChangeSettingType changes.
	/// </summary>
	public GameObject slots;
	/// <summary>
	/// The four slot objects in slot order. Slots 0 and 1 use the "def" sprites and slots 2 and 3
	/// the "att" sprites.
	/// </summary>
	private GameObject[] slotButtons;
	/// <summary>
	/// Overlay with one SelectEffect0..3 child per slot plus the exit button; it is shown only in
	/// the three selection modes.
	/// </summary>
	private GameObject selectEffect;
	/// <summary>
	/// Sum of the Cost of the cards now shown in the slots. RefreshTeamSetting sets it to zero and
	/// the card builders add to it, so CheckChangeCost reads the value from the latest refresh.
	/// </summary>
	private int currentCost = 0;

	/// <summary>
	/// Card transform picked first in a position swap, whose Select0/Select1 highlights are on. It
	/// is null when the first pick was an empty slot button.
	/// </summary>
	private Transform changePosSelectCard;		// 원래데 있던 애.
	/// <summary>
	/// Slot picked first in a position swap, or -1 when none is picked yet; ChangeSettingType(None)
	/// and Back reset it.
	/// </summary>
	private int changePosSelectIndex = -1;
	
	/// <summary>
	/// Polygon mesh object made at runtime; SetValueInfo rebuilds it and OnDisable destroys it.
	/// </summary>
	private GameObject myObject;
	/// <summary>
	/// "Stats" child of the scene object "InfoValue", found in Awake; Open and SetValueInfo show it
	/// and OnDisable hides it.
	/// </summary>
	private GameObject stat;
	
	
	private eTeamSettingType eSettingType = eTeamSettingType.None;
	private static UITeamSetting s_inst;
	/// <summary>
	/// Creates the panel on first use. It returns s_inst rather than the new object, so it depends
	/// on the new instance's OnEnable running during Instantiate to fill s_inst. After
	/// CFunc.UIChildAttach, the local position and scale are reset so the panel sits at its
	/// parent's origin.
	/// </summary>
	private static UITeamSetting Inst {
		get{
			if( s_inst == null )
			{
				GameObject prefab = (GameObject)Instantiate( Resources.Load("UI/UITeamSetting", typeof(GameObject)), Vector3.zero, Quaternion.identity );
				prefab.name = "UITeamSetting";
				CFunc.UIChildAttach(prefab);
				prefab.gameObject.transform.localPosition = Vector3.zero;
				prefab.gameObject.transform.localScale    = Vector3.one;
			}	// if
			return s_inst;
		}	// get
	}	// Inst
	
	/// <summary>
	/// Unlike Inst, this never creates the panel and gives null while it is closed.
	/// </summary>
	public static UITeamSetting GetInst()
	{
		return s_inst;
	}	// GetInst
	
	private void OnEnable() 
	{
		s_inst = this;
	}
	
	/// <summary>
	/// Hides the stat panel and destroys the mesh object so neither outlives the panel, then clears
	/// the instance so GetInst and GetActive report it as closed.
	/// </summary>
	private void OnDisable() 
	{
		if(stat != null)
		{
			stat.gameObject.SetActive(false);
		}
		
		if(myObject != null)
		{
			DestroyImmediate(myObject);
		}
				
		s_inst = null;
	}
	
	public static bool GetActive()
	{
		if(s_inst == null)
		{
			return false;
		}	// if
		return s_inst.gameObject.activeSelf;
	}	// GetActive
	
	/// <summary>
	/// Passing true creates the panel through Inst and does nothing more if it already exists.
	/// Passing false deactivates the panel first, which runs OnDisable's cleanup at once, and then
	/// queues the whole object for Destroy.
	/// </summary>
	public static void SetActive(bool bActive) 
	{
		UITeamSetting rm = null;
		if(bActive == true) {
			rm = Inst;   // 없으면 만들고 ... 자동으로 active임.
		} else {
			rm = s_inst;
			if ( rm )
			{
				if(rm.gameObject.activeSelf == true)
				{
					rm.gameObject.SetActive(bActive);
				}
				Destroy(rm.gameObject);
			}
		}	// if
	}	// SetActive
	
	/// <summary>
	/// Every lookup is by a fixed object name. If "InfoValue" or a named child is missing, the
	/// chained call throws. InitString and ChangeSettingType depend on slotButtons and selectEffect
	/// being filled here.
	/// </summary>
	void Awake() 
	{
		stat = GameObject.Find("InfoValue").transform.FindChild("Stats").gameObject;
		
		slotButtons = new GameObject[4];
		slotButtons[0] = slots.transform.FindChild("0Slot").gameObject;
		slotButtons[1] = slots.transform.FindChild("1Slot").gameObject;
		slotButtons[2] = slots.transform.FindChild("2Slot").gameObject;
		slotButtons[3] = slots.transform.FindChild("3Slot").gameObject;
		
		selectEffect = this.transform.FindChild("SelectEffect").gameObject;
	}	// Awake
	
	// Use this for initialization
	void Start () {
		// Labels are filled first. Then the stored mode is applied again, so a mode set by Open
		// before the first frame is kept rather than reset to None.
		InitString();
		ChangeSettingType(eSettingType);
	}	// Start
	
	// Update is called once per frame
	void Update () {
	}	// Update
	
	/// <summary>
	/// Fills the fixed labels from LangData keys. Slots 0 and 1 share one key and slots 2 and 3
	/// another, matching the def/att sprite split.
	/// </summary>
	private void InitString()
	{
		Transform topRating = transform.FindChild("RatingGauge");
		topRating.FindChild("Label0").GetComponent<UILabel>().text = LangData.Get("Text_99");
		topRating.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_100");
		topRating.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_101");
		topRating.FindChild("Label3").GetComponent<UILabel>().text = LangData.Get("Text_102");
		topRating.FindChild("Label4").GetComponent<UILabel>().text = LangData.Get("Text_1179");

		Transform detailTop = transform.FindChild("DetailTop");
		detailTop.FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_1185");
		detailTop.FindChild("Cost").FindChild("CostLabel").GetComponent<UILabel>().text = LangData.Get("Text_408");

		teamButtons[0].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1193");
		teamButtons[1].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1194");
		teamButtons[2].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1195");

		Transform bottomButton = transform.FindChild("BottomButton");
		bottomButton.FindChild("0").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1186");
		bottomButton.FindChild("1").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1187");
		bottomButton.FindChild("2").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1188");

		slotButtons[0].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_908");
		slotButtons[1].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_908");
		slotButtons[2].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_909");
		slotButtons[3].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_909");

		selectEffect.transform.FindChild("SelectEffectExit").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_918");
	}	// InitString

	/// <summary>
	/// Branches on the name of UIButton.current, the NGUI button that fired, so the scene object
	/// names must match the strings below exactly.
	/// </summary>
	public void OnBtnClick()
	{
		if(UIButton.current.name.Equals("0TopL")){					// 1팀
			// While a leader is being picked, tapping a team tab only sets the stored mode back to
			// None; it neither switches teams nor refreshes.
			if(eSettingType == eTeamSettingType.LeaderSetting)
			{
				eSettingType = eTeamSettingType.None;
			}
			else
			{
				CFunc.GetUICM().SelectTeam = 0;
				RefreshTeamSetting(0);
			}
		}	// if
		else if(UIButton.current.name.Equals("1TopL")){				// 2팀
			if(eSettingType == eTeamSettingType.LeaderSetting)
			{
				eSettingType = eTeamSettingType.None;
			}
			else
			{
				CFunc.GetUICM().SelectTeam = 1;
				RefreshTeamSetting(1);
			}
		}	// else if
		else if(UIButton.current.name.Equals("2TopL")){				// 3팀
			if(eSettingType == eTeamSettingType.LeaderSetting)
			{
				eSettingType = eTeamSettingType.None;
			}
			else
			{
				CFunc.GetUICM().SelectTeam = 2;
				RefreshTeamSetting(2);
			}
		}	// else if
		else if(UIButton.current.name.Equals("0"))
		{
			// Empties the current team. The leader and all four slots are set to -1, the value
			// DefaultSetttingCard treats as an empty slot, and the result is written to the
			// selected deck.
			var ti = new UserManager.teamInfo();
			ti.index = CFunc.GetUICM().SelectTeam;
			ti.leaderIndex = -1;
			ti.mobAccountIndex0 = -1;
			ti.mobAccountIndex1 = -1;
			ti.mobAccountIndex2 = -1;
			ti.mobAccountIndex3 = -1;
			
			SingletonMono<Managers>.I.UserInfo.SetTeamSlotChange(CFunc.GetUICM().SelectDeck, ti);

			RefreshTeamSetting(CFunc.GetUICM().SelectTeam);
			// After a change to team data, the card list is told to refresh so it shows the new
			// team membership.
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.RefreshCardList, EUtil.MainUIMode.TopMenu);
		}	// else if
		else if(UIButton.current.name.Equals("1"))									//Auto Deck
		{
			// The team is cleared before the automatic list is requested. If the list is empty, or
			// equals the current team, the method returns before RefreshTeamSetting and the card
			// list refresh.
			SingletonMono<Managers>.I.UserInfo.ClearTeam(CFunc.GetUICM().SelectDeck, CFunc.GetUICM().SelectTeam);
			List<int> autoDeckInfo = SingletonMono<Managers>.I.UserInfo.GetAutoDeckSetting(CFunc.GetUICM().SelectDeck, true);

			if(autoDeckInfo.Count == 0)
			{
				return;
			}	// if


			if(SingletonMono<Managers>.I.UserInfo.IsSameTeam(CFunc.GetUICM().SelectDeck, CFunc.GetUICM().SelectTeam, autoDeckInfo))
			{
				autoDeckInfo.Clear();
				return;
			}

			UserManager.teamInfo ti = new UserManager.teamInfo();
			ti.index = CFunc.GetUICM().SelectTeam;
			
			// Entries are placed by their order in the list, and the first entry also becomes the
			// leader; the switch ignores any entry past the fourth. For example, [12, 40, 7] gives
			// slot0 = 12, leader = 12, slot1 = 40, slot2 = 7.
			for(int n=0; n<autoDeckInfo.Count; n++)
			{
				switch(n)
				{
				case 0:
					ti.mobAccountIndex0 = autoDeckInfo[n];
					ti.leaderIndex = autoDeckInfo[n];
					break;

				case 1:
					ti.mobAccountIndex1 = autoDeckInfo[n];
					break;

				case 2:
					ti.mobAccountIndex2 = autoDeckInfo[n];
					break;

				case 3:
					ti.mobAccountIndex3 = autoDeckInfo[n];
					break;
				}// switch
			}	// for
			autoDeckInfo.Clear();

			SingletonMono<Managers>.I.UserInfo.SetTeamSlotChange(CFunc.GetUICM().SelectDeck, ti);

			RefreshTeamSetting(CFunc.GetUICM().SelectTeam);
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.RefreshCardList, EUtil.MainUIMode.TopMenu);
		}	// else if
		else if(UIButton.current.name.Equals("2"))									//Set Leader
		{
			// The next tap on a slot card is then handled by OnSlotCardClick as the leader choice.
			ChangeSettingType(eTeamSettingType.LeaderSetting);
		}	// else if
		else if(UIButton.current.name.Equals("0Slot"))
		{
			// Slot taps do something only in insert or swap mode. In insert mode the card held in
			// SelectInfo goes into this slot if the cost check passes. After that, SelectInfo is
			// cleared and the mode returns to None, so SelectInfo must hold the card being
			// inserted before the tap.
			if(eSettingType == eTeamSettingType.InsertTeam)
			{
				if(CheckChangeCost(0) == false)
				{
					return;
				}	// if

				SingletonMono<Managers>.I.UserInfo.SetOneSlotChange(CFunc.GetUICM().SelectDeck, CFunc.GetUICM().SelectTeam, 0, CFunc.GetUICM().SelectInfo.MobAccountID);
				RefreshTeamSetting(CFunc.GetUICM().SelectTeam);
				CFunc.GetUICM().SelectInfo = null;
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.RefreshCardList, EUtil.MainUIMode.TopMenu);
				ChangeSettingType(eTeamSettingType.None);
			}	// if
			else if (eSettingType == eTeamSettingType.ChangePos)
			{
				// A slot button tap passes no card transform, so picking an empty slot in swap
				// mode shows no card highlight.
				ChangePosSelect(0);
			}
		}	// else if
		else if(UIButton.current.name.Equals("1Slot"))
		{
			if(eSettingType == eTeamSettingType.InsertTeam)
			{
				if(CheckChangeCost(1) == false)
				{
					return;
				}	// if
				
				SingletonMono<Managers>.I.UserInfo.SetOneSlotChange(CFunc.GetUICM().SelectDeck, CFunc.GetUICM().SelectTeam, 1, CFunc.GetUICM().SelectInfo.MobAccountID);
				RefreshTeamSetting(CFunc.GetUICM().SelectTeam);
				CFunc.GetUICM().SelectInfo = null;
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.RefreshCardList, EUtil.MainUIMode.TopMenu);
				ChangeSettingType(eTeamSettingType.None);
			}	// if
			else if (eSettingType == eTeamSettingType.ChangePos)
			{
				ChangePosSelect(1);
			}
		}	// else if
		else if(UIButton.current.name.Equals("2Slot"))
		{		
			if(eSettingType == eTeamSettingType.InsertTeam)
			{
				if(CheckChangeCost(2) == false)
				{
					return;
				}	// if				
				SingletonMono<Managers>.I.UserInfo.SetOneSlotChange(CFunc.GetUICM().SelectDeck, CFunc.GetUICM().SelectTeam, 2, CFunc.GetUICM().SelectInfo.MobAccountID);
				RefreshTeamSetting(CFunc.GetUICM().SelectTeam);
				CFunc.GetUICM().SelectInfo = null;
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.RefreshCardList, EUtil.MainUIMode.TopMenu);
				ChangeSettingType(eTeamSettingType.None);
			}	// if
			else if (eSettingType == eTeamSettingType.ChangePos)
			{
				ChangePosSelect(2);
			}
		}	// else if
		else if(UIButton.current.name.Equals("3Slot"))
		{
			if(eSettingType == eTeamSettingType.InsertTeam)
			{
				if(CheckChangeCost(3) == false)
				{
					return;
				}	// if				
				SingletonMono<Managers>.I.UserInfo.SetOneSlotChange(CFunc.GetUICM().SelectDeck, CFunc.GetUICM().SelectTeam, 3, CFunc.GetUICM().SelectInfo.MobAccountID);
				RefreshTeamSetting(CFunc.GetUICM().SelectTeam);
				CFunc.GetUICM().SelectInfo = null;
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.RefreshCardList, EUtil.MainUIMode.TopMenu);
				ChangeSettingType(eTeamSettingType.None);
			}	// if
			else if (eSettingType == eTeamSettingType.ChangePos)
			{
				ChangePosSelect(3);
			}
		}	// else if
		else if(UIButton.current.name.Equals("TeamEffectBtn"))
		{
			// Opens the team effect view set to the current team's effects.
			UIHeroBookTeamEffectView.SetActive(true, UIHeroBookTeamEffectView.TeamEffectOpenType.CurrentTeamEffect);
		}	// else if
		else if(UIButton.current.name.Equals("PosChangeBtn"))
		{			
			ChangeSettingType(eTeamSettingType.ChangePos);
		}	// else if
		else if(UIButton.current.name.Equals("SelectEffectExit"))
		{
			// Exit from the overlay. It turns off any swap highlight and then undoes the current
			// mode like Back does. Leader mode drops SelectInfo and refreshes the list. Insert
			// mode goes back to the card info view for the card still held in SelectInfo.
			if(changePosSelectCard != null)
			{
				changePosSelectCard.transform.FindChild("Select0").gameObject.SetActive(false);
				changePosSelectCard.transform.FindChild("Select1").gameObject.SetActive(false);
				changePosSelectCard = null;
			}
			if(eSettingType == eTeamSettingType.LeaderSetting)
			{
				CFunc.GetUICM().SelectInfo = null;
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.RefreshCardList, EUtil.MainUIMode.TopMenu);				
			}	// if
			else if(eSettingType == eTeamSettingType.InsertTeam)
			{
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.SelectCardInfo, EUtil.MainUIMode.TopMenu);
			}
			// Going to None also resets changePosSelectIndex and hides the overlay.
			ChangeSettingType(eTeamSettingType.None);
		}	// else if		
		else if (UIButton.current.gameObject.name.Equals("tipBtn"))
		{
			UITutorialDescPopup.SetActive(true, 3, UIButton.current.gameObject);
		}
	}	// OnBtnClick

	/// <summary>
	/// Public entry that lets other panels change the mode without opening the panel again.
	/// </summary>
	public void ChangeTeamSetting(eTeamSettingType type)
	{
		ChangeSettingType(type);
	}	// ChangeTeamSetting

	/// <summary>
	/// Shows the stat panel, sets the mode, then rebuilds the slots for the team already stored as
	/// selected.
	/// </summary>
	public void Open(eTeamSettingType type)
	{
		stat.SetActive(true);
		ChangeSettingType(type);
		RefreshTeamSetting(CFunc.GetUICM().SelectTeam);
	}	// Open

	/// <summary>
	/// Returns false when the back action was used to leave a selection mode, and true only when
	/// the panel was already in None, so the caller may close it.
	/// </summary>
	public bool Back()
	{
		if(eSettingType != eTeamSettingType.None)
		{
			if(eSettingType == eTeamSettingType.LeaderSetting)
			{
				CFunc.GetUICM().SelectInfo = null;
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.RefreshCardList, EUtil.MainUIMode.TopMenu);				
			}	// if
			else if(eSettingType == eTeamSettingType.InsertTeam)
			{
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.SelectCardInfo, EUtil.MainUIMode.TopMenu);				
			}	// if
			else if(eSettingType == eTeamSettingType.ChangePos)
			{
				changePosSelectIndex = -1;
			}	// if
			ChangeSettingType(eTeamSettingType.None);
			return false;
		}	// if
		return true;
	}	// Back

	/// <summary>
	/// The order matters. SelectTeam is stored first because the later lookups read it. Old cards
	/// are removed and currentCost is zeroed before the four slots are rebuilt, because each
	/// rebuilt card adds its cost, and the cost label is written last. Example: slot costs 5, 8,
	/// empty and 3 with a limit of 20 give "16/20".
	/// </summary>
	public void RefreshTeamSetting(int nNumber)
	{		
		CFunc.GetUICM().SelectTeam = nNumber;

		for(int n=0; n<3; n++) {
			// For nNumber 1, tabs 0 and 2 stay enabled and tab 1 is disabled.
			teamButtons[n].isEnabled = (n != nNumber);
		}	// for

		for(int i = 0; i < 4; i++)
		{
			// Only the slot's own Background and Label stay. Every other child, such as a card
			// added by an earlier refresh, is destroyed immediately so it cannot stay alongside
			// the new card.
			foreach (Transform ch in slotButtons[i].transform)
			{
				if(ch.gameObject.name.Equals("Background") ||
					ch.gameObject.name.Equals("Label"))
				{
					continue;
				}	// if

				DestroyImmediate(ch.gameObject);
			}	// foreach
		}	// for

		currentCost = 0;

		SetValueInfo();

		DefaultSetttingCard(CFunc.GetUICM().SelectTeam, SingletonMono<Managers>.I.UserInfo.HeroDeckInfos[CFunc.GetUICM().SelectDeck].teamInfos[CFunc.GetUICM().SelectTeam].mobAccountIndex0, 0);
		DefaultSetttingCard(CFunc.GetUICM().SelectTeam, SingletonMono<Managers>.I.UserInfo.HeroDeckInfos[CFunc.GetUICM().SelectDeck].teamInfos[CFunc.GetUICM().SelectTeam].mobAccountIndex1, 1);
		DefaultSetttingCard(CFunc.GetUICM().SelectTeam, SingletonMono<Managers>.I.UserInfo.HeroDeckInfos[CFunc.GetUICM().SelectDeck].teamInfos[CFunc.GetUICM().SelectTeam].mobAccountIndex2, 2);
		DefaultSetttingCard(CFunc.GetUICM().SelectTeam, SingletonMono<Managers>.I.UserInfo.HeroDeckInfos[CFunc.GetUICM().SelectDeck].teamInfos[CFunc.GetUICM().SelectTeam].mobAccountIndex3, 3);

		// The leader skill text is cleared only when the team has no leader; otherwise the card
		// builder sets it when it reaches the leader card.
		if(SingletonMono<Managers>.I.UserInfo.HeroDeckInfos[CFunc.GetUICM().SelectDeck].teamInfos[CFunc.GetUICM().SelectTeam].leaderIndex == -1)
		{
			lbLeaderSkillDesc.Set(string.Empty);
		}

		lbCost.text = string.Format("{0}/{1}", currentCost, SingletonMono<Managers>.I.UserInfo.TeamCost);
	}	// RefreshTeamSetting

	/// <summary>
	/// Fills slots from the card list's tutorial heroes without touching user data. With isAll
	/// false, only slot 2 is filled, from tutorial entry 0. With isAll true, slots 0..3 are filled
	/// from entries 0..3. It neither zeroes currentCost nor removes cards already in the slots.
	/// </summary>
	public void TutorialDefaultSetttingCard(bool isAll = false)
	{
		if(!isAll)
		{
			DefaultSetttingTCard(0, 0, slotButtons[2], 2);
		}
		else
		{
			DefaultSetttingTCard(0, 0, slotButtons[0], 0);
			DefaultSetttingTCard(0, 1, slotButtons[1], 1);
			DefaultSetttingTCard(0, 2, slotButtons[2], 2);
			DefaultSetttingTCard(0, 3, slotButtons[3], 3);
		}
	}

	/// <summary>
	/// Builds a card the same way DefaultSetttingCard does, but takes the hero from the tutorial
	/// list by position. It does not hide the Select highlights or add the depth widget, and a
	/// missing hero only sets the empty slot sprite.
	/// </summary>
	void DefaultSetttingTCard(int slotIndex, int i, GameObject btn, int slot)
	{
		UserManager.HeroInfo hi = null;

		hi = UICardList.GetInst().Tutorialheros[i];

		if(hi == null)
		{
			if(slot == 2 || slot == 3)
			{
				btn.GetComponent<UIButton>().normalSprite = "admin_slot_att";
			}	// if
			else
			{
				btn.GetComponent<UIButton>().normalSprite = "admin_slot_def";
			}	// else

			return;
		}	// if

		// The card is named with the account id so OnSlotCardClick can parse the id back from the
		// button name.
		GameObject card = Instantiate(Resources.Load("UI/UICardItem")) as GameObject;
		card.name = hi.MobAccountID.ToString();

		EventDelegate ed = new EventDelegate();
		ed.Set(this, "OnSlotCardClick");
		card.GetComponent<UIButton>().onClick.Add(ed);

		MobData.MobInfo ? mobData = MobData.I.GetMobInfo(hi.MobIndex);
		
		if(mobData.HasValue)
		{
			if (slot == 2 || slot == 3)
			{
				btn.GetComponent<UIButton>().normalSprite = "admin_slot_att01";
			}	// if
			else
			{
				btn.GetComponent<UIButton>().normalSprite = "admin_slot_def01";
			}	// else

			currentCost += mobData.Value.Cost;

			Transform cardMain = card.transform.FindChild("main");
			cardMain.localScale = new Vector3(1.15f, 1.15f, 1);
			cardMain.localPosition = new Vector3(1, 2, 0);
			Texture image = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mobData.Value.Icon), typeof(Texture)) as Texture;
			cardMain.FindChild("Image").GetComponent<UITexture>().mainTexture = image;
			cardMain.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mobData.Value.eProperty);
			cardMain.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = "LV." + hi.MobLevel;
			if (hi.MobLevel >= EtcData.MonsterBasicMAXLevel)
			{
				cardMain.FindChild("Max").gameObject.SetActive(true);
				cardMain.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;	
			}	// if
			else
			{
				cardMain.FindChild("Max").gameObject.SetActive(false);
			}	// else

			cardMain.FindChild("Info1").FindChild("Label").GetComponent<UILabel>().text = mobData.Value.Cost.ToString();

			if(hi.IsNew)
			{
				cardMain.FindChild("New").gameObject.SetActive(true);
			}	// if
			else
			{
				cardMain.FindChild("New").gameObject.SetActive(false);
			}	// if

			Transform starTexture = cardMain.FindChild("Stars");
			for(int n=0; n<7; n++) {
				if(n < mobData.Value.Rating) {
					starTexture.FindChild(n.ToString()).gameObject.SetActive(true);
				}	// if
				else {
					starTexture.FindChild(n.ToString()).gameObject.SetActive(false);
				}	// else
			}	// for

			Transform t = cardMain.FindChild("LeaderBg");

			if(t)
			{				
				bool ret = SingletonMono<Managers>.I.UserInfo.CheckSlotLeaderMob(	CFunc.GetUICM().SelectDeck
					, CFunc.GetUICM().SelectTeam
					, i);


				if(ret)
				{
					t.gameObject.SetActive(true);
					t.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Leader");

					BuffData.BuffInfo? ld = BuffData.I.GetBuffInfo(mobData.Value.LeaderSkillIndex);

					if(ld != null)
					{
						string desc = LangData.GetBuff(ld.Value.Desc);
						lbLeaderSkillDesc.Set(string.Format("{0} {1}", LangData.Get("Text_117"), desc));
					}
					else
					{
						lbLeaderSkillDesc.Set(LangData.Get("Text_118"));
					}
				}	// if							
				else
				{
					t.gameObject.SetActive(false);
				}	// else
			}	// if

		}	// if
		else
		{
			if (slot == 2 || slot == 3)
			{
				btn.GetComponent<UIButton>().normalSprite = "admin_slot_att";
			}	// if
			else
			{
				btn.GetComponent<UIButton>().normalSprite = "admin_slot_def";
			}	// else
		}	// else

		card.transform.parent = btn.transform;
		card.transform.localScale = Vector3.one;
		card.transform.localPosition = Vector3.zero;
	}	// DefaultSetttingTCard

	/// <summary>
	/// Builds the card for one slot. An id of -1 sets the plain slot sprite and adds nothing. If no
	/// hero matches the id, the method returns with the sprite unchanged and no card. If the hero
	/// has no mob table entry, the card is still attached but gets the plain sprite and adds no
	/// cost.
	/// </summary>
	void DefaultSetttingCard(int slotIndex, int MobAccountID, int slot)
	{
		GameObject btn = slotButtons[slot];

		if(MobAccountID == -1)
		{
			if(slot == 2 || slot == 3)
			{
				btn.GetComponent<UIButton>().normalSprite = "admin_slot_att";
			}	// if
			else
			{
				btn.GetComponent<UIButton>().normalSprite = "admin_slot_def";
			}	// else

			return;
		}	// if

		UserManager.HeroInfo hi = null;

		hi = SingletonMono<Managers>.I.UserInfo.GetHero(MobAccountID);

		if(hi == null)
		{
			return;
		}	// if

		GameObject card = Instantiate(Resources.Load("UI/UICardItem")) as GameObject;
		// OnSlotCardClick turns this name back into the account id with int.Parse.
		card.name = hi.MobAccountID.ToString();

		EventDelegate ed = new EventDelegate();
		ed.Set(this, "OnSlotCardClick");
		card.GetComponent<UIButton>().onClick.Add(ed);
		// The added UIWidget with depth 10 sets the card's draw order within the slot.
		card.AddComponent<UIWidget>();
		card.GetComponent<UIWidget>().depth = 10;


		MobData.MobInfo? mobData = MobData.I.GetMobInfo(hi.MobIndex);

		if(mobData.HasValue)
		{
			if (slot == 2 || slot == 3)
			{
				btn.GetComponent<UIButton>().normalSprite = "admin_slot_att01";
			}	// if
			else
			{
				btn.GetComponent<UIButton>().normalSprite = "admin_slot_def01";
			}	// else

			// The cost added here comes from the mob table entry, and it is the value shown in the
			// card's Info1 label below.
			currentCost += mobData.Value.Cost;

			// The swap highlights start off; ChangePosSelect turns them on for the first card
			// picked.
			card.transform.FindChild("Select0").gameObject.SetActive(false);
			card.transform.FindChild("Select1").gameObject.SetActive(false);

			Transform cardMain = card.transform.FindChild("main");
			cardMain.localScale = new Vector3(1.15f, 1.15f, 1);
			cardMain.localPosition = new Vector3(1, 2, 0);

			Texture image = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mobData.Value.Icon), typeof(Texture)) as Texture;
			cardMain.FindChild("Image").GetComponent<UITexture>().mainTexture = image;
			cardMain.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mobData.Value.eProperty);
			cardMain.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = "LV." + hi.MobLevel;
			// At or above the basic maximum level, the Max marker shows and the level text turns
			// red.
			if (hi.MobLevel >= EtcData.MonsterBasicMAXLevel)
			{
				cardMain.FindChild("Max").gameObject.SetActive(true);
				cardMain.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;	
			}	// if
			else
			{
				cardMain.FindChild("Max").gameObject.SetActive(false);
			}	// else


			cardMain.FindChild("Info1").FindChild("Label").GetComponent<UILabel>().text = mobData.Value.Cost.ToString();
			if(hi.IsNew)
			{
				cardMain.FindChild("New").gameObject.SetActive(true);
			}	// if
			else
			{
				cardMain.FindChild("New").gameObject.SetActive(false);
			}	// if

			Transform starTexture = cardMain.FindChild("Stars");
			// The card has seven star objects, and the first Rating of them are shown; Rating 4
			// turns on stars 0..3 and turns off 4..6.
			for(int n=0; n<7; n++)
			{
				if(n < mobData.Value.Rating) {
					starTexture.FindChild(n.ToString()).gameObject.SetActive(true);
				}	// if
				else {
					starTexture.FindChild(n.ToString()).gameObject.SetActive(false);
				}	// else
			}	// for

			Transform t = cardMain.FindChild("LeaderBg");

			if(t)
			{
				// Only the card the user data marks as leader for this deck and team shows the
				// leader badge. That card also sets the leader skill text, with a fallback text
				// when its leader skill has no buff entry.
				bool ret = SingletonMono<Managers>.I.UserInfo.CheckSlotLeaderMob(	CFunc.GetUICM().SelectDeck
					, CFunc.GetUICM().SelectTeam
					, MobAccountID);


				if(ret)
				{
					t.gameObject.SetActive(true);
					t.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Leader");

					BuffData.BuffInfo? ld = BuffData.I.GetBuffInfo(mobData.Value.LeaderSkillIndex);

					if(ld != null)
					{
						string desc = LangData.GetBuff(ld.Value.Desc);
						lbLeaderSkillDesc.Set(string.Format("{0} {1}", LangData.Get("Text_117"), desc));
					}
					else
					{
						lbLeaderSkillDesc.Set(LangData.Get("Text_118"));
					}
				}	// if
				else
				{
					t.gameObject.SetActive(false);
				}	// else
			}	// if
		}	// if
		else
		{
			if (slot == 2 || slot == 3)
			{
				btn.GetComponent<UIButton>().normalSprite = "admin_slot_att";
			}	// if
			else
			{
				btn.GetComponent<UIButton>().normalSprite = "admin_slot_def";
			}	// else
		}	// else

		// The card is parented under the slot button only after it is fully built, then placed at
		// the slot's origin at unit scale.
		card.transform.parent = btn.transform;
		card.transform.localScale = Vector3.one;
		card.transform.localPosition = Vector3.zero;
	}	// DefaultSetttingCard

	/// <summary>
	/// The card's name is parsed back into the account id, which throws if the name is not a
	/// number. Nothing happens if no hero matches the id. Leader mode makes this card the leader.
	/// Insert mode replaces this card with the one held in SelectInfo. Swap mode picks this card's
	/// slot. In None the card's info is shown.
	/// </summary>
	public void OnSlotCardClick()
	{
		int MobAccountID = int.Parse(UIButton.current.name);
		UserManager.HeroInfo hi = SingletonMono<Managers>.I.UserInfo.GetHero(MobAccountID);

		if(hi != null)
		{
			if(eSettingType == eTeamSettingType.LeaderSetting)
			{
				ChangeSettingType(eTeamSettingType.None);

				SingletonMono<Managers>.I.UserInfo.SetLeaderSetting(CFunc.GetUICM().SelectDeck, CFunc.GetUICM().SelectTeam, hi.MobAccountID);
				RefreshTeamSetting(CFunc.GetUICM().SelectTeam);
				CFunc.GetUICM().SelectInfo = null;
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.RefreshCardList, EUtil.MainUIMode.TopMenu);
			}	// if
			else if(eSettingType == eTeamSettingType.InsertTeam)
			{
				// The slot is found from the tapped card's account id, then the same cost check
				// and write as for a slot button tap follow.
				int SlotNum = SingletonMono<Managers>.I.UserInfo.CheckSlotNum(CFunc.GetUICM().SelectDeck, CFunc.GetUICM().SelectTeam, MobAccountID);

				if(CheckChangeCost(SlotNum) == false)
				{
					return;
				}	// if

				SingletonMono<Managers>.I.UserInfo.SetOneSlotChange(CFunc.GetUICM().SelectDeck, CFunc.GetUICM().SelectTeam, SlotNum, CFunc.GetUICM().SelectInfo.MobAccountID);
				CFunc.GetUICM().SelectInfo = null;
				RefreshTeamSetting(CFunc.GetUICM().SelectTeam);
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.RefreshCardList, EUtil.MainUIMode.TopMenu);
				ChangeSettingType(eTeamSettingType.None);
			}
			else if(eSettingType == eTeamSettingType.ChangePos)
			{
				// The slot number comes from the name of the card's parent slot. The card
				// transform is passed on so its highlight can be turned on.
				switch(UIButton.current.transform.parent.name)
				{
				case "0Slot":
					ChangePosSelect(0,UIButton.current.transform);
					break;

				case "1Slot":
					ChangePosSelect(1,UIButton.current.transform);
					break;

				case "2Slot":
					ChangePosSelect(2,UIButton.current.transform);
					break;

				case "3Slot":
					ChangePosSelect(3,UIButton.current.transform);
					break;
				}// switch				
			}	// else if
			else
			{
				CFunc.GetUICM().SelectInfo = hi;
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.SelectCardInfo, EUtil.MainUIMode.TopMenu);
			}	// else
		}	// if
	}	// OnSlotCardClick

	/// <summary>
	/// Swaps two slots over two taps. The first tap records the slot and card, highlights the card,
	/// and hides that slot's overlay piece. A second tap on the same slot is ignored. A tap on
	/// another slot swaps the two account ids, sends the team, refreshes and returns to None.
	/// </summary>
	void ChangePosSelect(int slot, Transform card = null)
	{
		if(changePosSelectIndex == -1)
		{
			changePosSelectIndex = slot;			

			changePosSelectCard = card;
			if(changePosSelectCard != null)
			{
				changePosSelectCard.transform.FindChild("Select0").gameObject.SetActive(true);
				changePosSelectCard.transform.FindChild("Select1").gameObject.SetActive(true);
			}

			selectEffect.transform.FindChild( string.Format("SelectEffect{0}", changePosSelectIndex) ).gameObject.SetActive(false);
		}	// if
		else
		{
			if(changePosSelectIndex == slot)
			{				
				return;
			}	// if

			UserManager.teamInfo ti = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(CFunc.GetUICM().SelectDeck, CFunc.GetUICM().SelectTeam);

			int temp = -1;

			// The nested switch covers all twelve ordered pairs of different slots; equal slots
			// have already returned. For example, a first pick of 2 and a second of 0 puts slot
			// 0's old id in slot 2 and slot 2's old id in slot 0. leaderIndex is not changed, so
			// the leader stays the same card when it moves.
			switch(changePosSelectIndex)
			{
			case 0:
				switch(slot)
				{
				case 1:						
					temp = ti.mobAccountIndex0;
					ti.mobAccountIndex0 = ti.mobAccountIndex1;
					ti.mobAccountIndex1 = temp;
					break;

				case 2:						
					temp = ti.mobAccountIndex0;
					ti.mobAccountIndex0 = ti.mobAccountIndex2;
					ti.mobAccountIndex2 = temp;
					break;

				case 3:						
					temp = ti.mobAccountIndex0;
					ti.mobAccountIndex0 = ti.mobAccountIndex3;
					ti.mobAccountIndex3 = temp;
					break;
				}// switch
				break;

			case 1:
				switch(slot)
				{
				case 0:						
					temp = ti.mobAccountIndex1;
					ti.mobAccountIndex1 = ti.mobAccountIndex0;
					ti.mobAccountIndex0 = temp;
					break;

				case 2:						
					temp = ti.mobAccountIndex1;
					ti.mobAccountIndex1 = ti.mobAccountIndex2;
					ti.mobAccountIndex2 = temp;
					break;

				case 3:						
					temp = ti.mobAccountIndex1;
					ti.mobAccountIndex1 = ti.mobAccountIndex3;
					ti.mobAccountIndex3 = temp;
					break;
				}// switch
				break;

			case 2:
				switch(slot)
				{
				case 0:						
					temp = ti.mobAccountIndex2;
					ti.mobAccountIndex2 = ti.mobAccountIndex0;
					ti.mobAccountIndex0 = temp;
					break;

				case 1:						
					temp = ti.mobAccountIndex2;
					ti.mobAccountIndex2 = ti.mobAccountIndex1;
					ti.mobAccountIndex1 = temp;
					break;

				case 3:						
					temp = ti.mobAccountIndex2;
					ti.mobAccountIndex2 = ti.mobAccountIndex3;
					ti.mobAccountIndex3 = temp;
					break;
				}// switch
				break;

			case 3:
				switch(slot)
				{
				case 0:						
					temp = ti.mobAccountIndex3;
					ti.mobAccountIndex3 = ti.mobAccountIndex0;
					ti.mobAccountIndex0 = temp;
					break;

				case 1:						
					temp = ti.mobAccountIndex3;
					ti.mobAccountIndex3 = ti.mobAccountIndex1;
					ti.mobAccountIndex1 = temp;
					break;

				case 2:						
					temp = ti.mobAccountIndex3;
					ti.mobAccountIndex3 = ti.mobAccountIndex2;
					ti.mobAccountIndex2 = temp;
					break;
				}// switch
				break;
			}// switch			

			// This path sends the team through the web manager instead of
			// UserInfo.SetTeamSlotChange and does not issue the card list refresh.
			SingletonMono<Managers>.I.Web.SendTeamSlotChanage(CFunc.GetUICM().SelectDeck, ti);
			RefreshTeamSetting(CFunc.GetUICM().SelectTeam);
			ChangeSettingType(eTeamSettingType.None);
			CFunc.GetUICM().SelectInfo = null;
		}	// else
	}	// ChangePosSelect

	/// <summary>
	/// /Cost 체크
	/// </summary>
	/// <returns><c>true</c>, if change cost was checked, <c>false</c> otherwise.</returns>
	bool CheckChangeCost(int slot)
	{
		// Hero Cost Check
		int cost = currentCost;

		// Projects the team cost as currentCost, minus the cost of the hero now in the slot, plus
		// the cost of the hero in SelectInfo; a null hero on either side adds nothing. Example:
		// currentCost 18, slot hero 4 and new hero 7 give 21, which fails against a limit of 20. A
		// total exactly equal to the limit passes.
		UserManager.HeroInfo tempHero = SingletonMono<Managers>.I.UserInfo.GetHero(CFunc.GetUICM().SelectDeck, CFunc.GetUICM().SelectTeam, slot);
		
		if(tempHero != null)
		{			
			cost -= tempHero.Cost;
		}	// if

		tempHero = SingletonMono<Managers>.I.UserInfo.GetHero(CFunc.GetUICM().SelectInfo.MobAccountID);
		if(tempHero != null)
		{			
			cost += tempHero.Cost;
		}	// if




		if(cost > SingletonMono<Managers>.I.UserInfo.TeamCost)
		{
			// The popup's callback does nothing with the user's answer, and false is returned at
			// once whatever is chosen.
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_1191"), LangData.Get("Text_1192"),
				new System.Action<bool>((result) => {
					return;
				} ), string.Empty, string.Empty, string.Empty);

			return false;
		}	// if

		return true;
	}	// CheckChangeCost

	/// <summary>
	/// Stores the mode and sets the layering to match. The selection modes show the overlay and the
	/// slots' Back object, with slots at depth 8 under the overlay at 10. DetailTopBtn is raised to
	/// 9 only in insert mode, between those two. None resets the swap pick, hides the overlay and
	/// sets the depths back to 0.
	/// </summary>
	void ChangeSettingType(eTeamSettingType type)
	{
		eSettingType = type;

		if(eSettingType == eTeamSettingType.LeaderSetting ||
			eSettingType == eTeamSettingType.InsertTeam ||
			eSettingType == eTeamSettingType.ChangePos)
		{
			// All four per-slot overlay pieces are turned back on only when the overlay was
			// hidden. A piece hidden by a swap pick stays hidden if the mode changes from one
			// selection mode straight to another.
			if(selectEffect.activeSelf == false)
			{
				selectEffect.SetActive(true);
				selectEffect.transform.FindChild("SelectEffect0").gameObject.SetActive(true);
				selectEffect.transform.FindChild("SelectEffect1").gameObject.SetActive(true);
				selectEffect.transform.FindChild("SelectEffect2").gameObject.SetActive(true);
				selectEffect.transform.FindChild("SelectEffect3").gameObject.SetActive(true);
			}	// if

			slots.transform.FindChild("Back").gameObject.SetActive(true);		
			slots.GetComponent<UIPanel>().depth = 8;
			selectEffect.GetComponent<UIPanel>().depth = 10;

			if(eSettingType == eTeamSettingType.LeaderSetting ||
				eSettingType == eTeamSettingType.ChangePos)
			{
				transform.FindChild("DetailTopBtn").GetComponent<UIPanel>().depth = 0;
			}	// if
			else if(eSettingType == eTeamSettingType.InsertTeam)
			{
				transform.FindChild("DetailTopBtn").GetComponent<UIPanel>().depth = 9;
			}	// if
		}	// if
		else
		{
			changePosSelectIndex = -1;
			slots.transform.FindChild("Back").gameObject.SetActive(false);
			slots.GetComponent<UIPanel>().depth = 0;
			selectEffect.GetComponent<UIPanel>().depth = 10;	
			transform.FindChild("DetailTopBtn").GetComponent<UIPanel>().depth = 0;

			selectEffect.SetActive(false);
		}	// if
	}	// ChangeSettingType



	/// <summary>
	/// 얘는 확실히 개별에 따라 갱신됨.
	/// </summary>
	void SetValueInfo() {

		// Rebuilds the stat display for the selected team. It shows the stat panel at a fixed
		// scale and position, replaces the polygon mesh, and sets the rank sprite from the five
		// attribute totals.
		if(!stat.activeSelf)
		{
			stat.SetActive(true);
		}	// if
		

		float width  = 480.0f / Screen.width;
		float height = 800.0f / Screen.height;
		Vector3 scale3 = new Vector3(0.35f, 0.35f, 0.35f);
		stat.transform.localScale = new Vector3(scale3.x, scale3.y, scale3.z);
		
		stat.transform.localPosition = new Vector3(-0.15f, -2.7f, -1f);


		// The old mesh object is destroyed first so only one polygon remains under InfoValue.
		if(myObject != null) {
			DestroyImmediate(myObject);
		}

		float AttackValue = 0f;
		float SetupValue = 0f;
		float TimelimitValue = 0f;
		float CraftCountValue = 0f;
		float CraftCostValue = 0f;

		// All five totals start at zero and are filled from the selected deck and team.
		SingletonMono<Managers>.I.UserInfo.GetAttributeTeamValue(CFunc.GetUICM().SelectDeck, CFunc.GetUICM().SelectTeam, out AttackValue, out SetupValue, out TimelimitValue, out CraftCountValue, out CraftCostValue);

		myObject = new GameObject();
		myObject.name = "PolygonTeamSetting";
		Mesh mesh = new Mesh();
		
		MeshFilter meshFilter = myObject.AddComponent<MeshFilter>();
		MeshRenderer meshRenderer = myObject.AddComponent<MeshRenderer>();

		// When every total is zero, for example on an empty team, the rank sprite is hidden
		// instead of asking CFunc.GetRank for a rank.
		if(AttackValue == 0 && SetupValue == 0 && TimelimitValue == 0 && CraftCountValue == 0 && CraftCostValue == 0) {
			transform.FindChild("RatingGauge").FindChild("rating").gameObject.SetActive(false);
		}	// if
		else {
			transform.FindChild("RatingGauge").FindChild("rating").gameObject.SetActive(true);
			transform.FindChild("RatingGauge").FindChild("rating").GetComponent<UISprite>().spriteName = CFunc.GetRank(AttackValue, SetupValue, TimelimitValue, CraftCountValue, CraftCostValue);
			// MakePixelPerfect resizes the sprite to the native size of the newly chosen rank
			// image.
			transform.FindChild("RatingGauge").FindChild("rating").GetComponent<UISprite>().MakePixelPerfect();
		}	



		// The mesh built from the five totals replaces the empty Mesh made above, before it goes
		// to the MeshFilter.
		mesh = CFunc.CreateMesh
			(
				0
				, AttackValue
				, SetupValue
				, TimelimitValue
				, CraftCountValue
				, CraftCostValue
			);
		
		Material mat = Resources.Load(CFunc.SetString("Material/uivalue")) as Material;
		meshRenderer.material = mat;
		meshFilter.mesh = mesh;
		
		// The mesh sits under InfoValue just in front of the stat panel on z and is turned 180
		// degrees about Y.
		myObject.transform.parent = GameObject.Find("InfoValue").transform;
		myObject.transform.localPosition = new Vector3(-0.17f, -2.9f, -2f);
		myObject.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
	}	// SetValueInfo
}	// UITeamSetting
