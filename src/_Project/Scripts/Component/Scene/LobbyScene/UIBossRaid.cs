/*
 * Drives the lobby's boss raid screen, which has a panel for the player's own raid and a scrolling
 * list of other players' raids. SetActive(true) creates a static instance from the UI/UIBossRaid
 * prefab and SetActive(false) destroys it, while OnEnable and OnDisable keep s_inst current. Start
 * loads two effect textures, fills fixed labels, lays out the own-raid panel from
 * CFunc.eBossRaidState in InitData, then builds the list rows in a coroutine. Each row is named by
 * its owner's account ID. Update uses that name to tick row timers and remove expired rows, and
 * the row button handlers parse it back to find the raid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIBossRaid : MonoBehaviour {
	/// <summary>
	/// Assigned in OnEnable and cleared in OnDisable, so it is non-null only while a copy of the
	/// screen is enabled.
	/// </summary>
	private static UIBossRaid s_inst = null;

	public UIPanel pPanel = null;
	private UIScrollView pView = null;

	private UIGrid _listGrid = null;
	public Transform Top1;
	/// <summary>
	/// Raised position for the battle button label; InitData applies it in every layout except own
	/// battle with a join count of zero, which centres the label at Vector3.zero.
	/// </summary>
	private readonly Vector3 vUpPos = new Vector3(0f, 8, 0f);
	public Transform UIBossRaidListItem;
	public Transform My;
	private Texture tex0;
	private	Texture	tex1;

	private static UIBossRaid Inst
	{
		get 
		{
			if (s_inst == null)
			{
				// Instantiating the prefab runs OnEnable on the new copy, which assigns s_inst
				// before the getter returns it; go itself is not what gets returned.
				GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIBossRaid", typeof(GameObject)), Vector3.zero, Quaternion.identity);
	            go.name = "UIBossRaid";
				CFunc.UIChildAttach(go);

				go.gameObject.transform.localPosition = new Vector3(0,0,0);
				go.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}

	void OnEnable()
	{
		s_inst = this;
	}

	void OnDisable()
	{
		s_inst = null;
	}
	
	public static UIBossRaid GetInst()
	{
		return s_inst;
	}
		
	/// <summary>
	/// True creates the screen only when no enabled copy exists. False deactivates and destroys the
	/// current copy, and OnDisable then clears s_inst. False with nothing open does nothing.
	/// </summary>
	public static void SetActive(bool bActive)
	{
		UIBossRaid uiObj = null;

		if(bActive == true)
		{
			uiObj = UIBossRaid.Inst;
		}
		else
		{
			uiObj = s_inst;

			if(uiObj != null)
			{
				if(uiObj.gameObject.activeSelf)
					uiObj.gameObject.SetActive(false);

				GameObject.Destroy(uiObj.gameObject);
			}
		}   
	}

	public static bool GetActive()
	{
		if(s_inst == null)
			return false;

		return s_inst.gameObject.activeSelf;
	}
	
	/// <summary>
	/// Destroy is deferred, so removed rows stay children of the grid until the frame ends;
	/// SetBossList waits for the end of the frame before calling Reposition.
	/// </summary>
	void AllDelete()
	{
		if(_listGrid != null)
		{
			foreach (Transform t in _listGrid.transform)
			{
				GameObject.Destroy(t.gameObject);
			}
		}
	}

	
	/// <summary>
	/// InitString writes default texts, such as the notice label, which InitData then overwrites
	/// for the current raid state, so the two must run in this order.
	/// </summary>
	void Start()
	{
		// Cleared so the first InitData call checks for a tutorial popup.
		firstCheck = false;
		tex0 = Resources.Load(CFunc.SetString ("Image/Effect/laid_lines"), typeof(Texture)) as Texture;
		tex1 = Resources.Load(CFunc.SetString ("Image/Effect/laid_lines2"), typeof(Texture)) as Texture;
		InitString();
		InitData();
		InitList();
	}
	
	void InitString()
	{
		Top1.FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_54");
		Top1.FindChild("topname2").GetComponent<UILabel>().text = LangData.Get("Text_55");
		Top1.FindChild("infolabel0").GetComponent<UILabel>().text = LangData.Get("Text_727");
		Top1.FindChild("infolabel1").GetComponent<UILabel>().text = LangData.Get("Text_56");
		Top1.FindChild("infolabel2").GetComponent<UILabel>().text = LangData.Get("Text_29");
		Top1.FindChild("notboss1").GetComponent<UILabel>().text =  LangData.Get("Text_779");
		UIBossRaidListItem.FindChild("notice").GetComponent<UILabel>().text = LangData.Get("Text_780");
		UIBossRaidListItem.FindChild("fBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_69");
	}

	bool firstCheck = false;
	/// <summary>
	/// Refreshes only the own-raid panel. The tutorial check is skipped because firstCheck is
	/// already true, and the list of other raids is not rebuilt.
	/// </summary>
	public void Reset(){
		InitData();
	}
	
	void InitData()
	{
		// Shows at most one tutorial popup per component instance, chosen by raid state and only
		// if that tutorial is not yet cleared; the Reward state picks none.
		if(firstCheck == false){
			
			if(CFunc.eBossRaidState == EUtil.BossRaidState.MyBattle){
				if(SingletonMono<Managers>.I.Tutorial.GetTutorialClear((int)EUtil.TutorialIndex.BossRaidThree)	== false){
					UITutorialPopup.SetActive (true, EUtil.TutorialIndex.BossRaidThree, LangData.Get("Text_894"));		
				}
			}else if(CFunc.eBossRaidState == EUtil.BossRaidState.FriendBattle){
				if(SingletonMono<Managers>.I.Tutorial.GetTutorialClear((int)EUtil.TutorialIndex.BossRaidTwo)	== false){
					UITutorialPopup.SetActive (true, EUtil.TutorialIndex.BossRaidTwo, LangData.Get("Text_894"));					
				}
			}else if(CFunc.eBossRaidState == EUtil.BossRaidState.None){
				if(SingletonMono<Managers>.I.Tutorial.GetTutorialClear((int)EUtil.TutorialIndex.BossRaidOne)	== false){
					UITutorialPopup.SetActive (true, EUtil.TutorialIndex.BossRaidOne, LangData.Get("Text_894"));					
				}
			}
			
			firstCheck = true;
		}
		

		// None hides the own-raid panel; the other three handled states read the player's raid
		// through GetMyBossRaidInfo.
		if(CFunc.eBossRaidState == EUtil.BossRaidState.None){
			UIBossRaidListItem.gameObject.SetActive(false);
		}else if(CFunc.eBossRaidState == EUtil.BossRaidState.FriendBattle || CFunc.eBossRaidState == EUtil.BossRaidState.MyBattle || CFunc.eBossRaidState == EUtil.BossRaidState.Reward){
			UserManager.BossRaidInfo myBossInfo = SingletonMono<Managers>.I.UserInfo.GetMyBossRaidInfo();
			UIBossRaidListItem.FindChild("title").GetComponent<UILabel>().text = LangData.Get("Text_Level")+myBossInfo.Level+" "+ LangData.Get(MobData.I.GetMobInfo(myBossInfo.BossMobIndex).Value.Name);
			int iRemainTime = 0;
			// In FriendBattle the displayed time is shortened by EtcData.RaidBossTimeStep2. With
			// 3600 seconds left and a step of 1800, for example, the label shows 1800 seconds.
			if(CFunc.eBossRaidState == EUtil.BossRaidState.FriendBattle){
				iRemainTime =  CFunc.BossRemainTime - EtcData.RaidBossTimeStep2;
			}else{
				iRemainTime = CFunc.BossRemainTime;
			}
			UIBossRaidListItem.FindChild("time").GetComponent<UILabel>().text = CFunc.SecToFullTime(iRemainTime, 1);
			float fHP = (float)myBossInfo.BossRemainHP/(float)myBossInfo.BossTotalHP;
			
			My.FindChild("hpbar").GetComponent<UISlider>().value = fHP;
			
			// Coin marks 1 to 5 switch to the spent sprite as HP falls below 100 percent and then
			// to 80, 60, 40 and 20 percent. At 300 of 1000 HP (0.3), marks 1 to 4 change and mark
			// 5 does not. These checks only set the sprite and never restore it.
			if(fHP<1.0f){
				My.FindChild("1").GetComponent<UISprite>().spriteName = "raid_coin_back01";						
			}
			if(fHP <= 0.8f){
				My.FindChild("2").GetComponent<UISprite>().spriteName = "raid_coin_back01";			
			}
			if(fHP <= 0.6f){
				My.FindChild("3").GetComponent<UISprite>().spriteName = "raid_coin_back01";		
			}
			
			if(fHP <= 0.4f){
				My.FindChild("4").GetComponent<UISprite>().spriteName = "raid_coin_back01";
			}
			if(fHP <= 0.2f){
				My.FindChild("5").GetComponent<UISprite>().spriteName = "raid_coin_back01";		
			}
			
			// True only when BossRemainHP is exactly 0; in that case the reward box background
			// changes.
			if(fHP == 0){
				My.FindChild("rBg").GetComponent<UISprite>().spriteName = "reword_box_back_B01";	
			}
			UIBossRaidListItem.FindChild("hpbarcnt").GetComponent<UILabel>().text = myBossInfo.BossRemainHP.ToString() +" / "+ myBossInfo.BossTotalHP.ToString();
			UIBossRaidListItem.FindChild("member").GetComponent<UILabel>().text = myBossInfo.JoinUserCount.ToString()+" / "+ EtcData.RaidBossMAXJoinCount.ToString();


			// FriendBattle disables the battle button, hides the coin box, shows the battle notice
			// and uses the first effect texture.
			if(CFunc.eBossRaidState == EUtil.BossRaidState.FriendBattle)
			{
				UIBossRaidListItem.FindChild("coinbox").gameObject.SetActive(false);
				UIBossRaidListItem.FindChild("battleNotice").gameObject.SetActive(true);
				UIBossRaidListItem.FindChild("battleNotice").GetComponent<UILabel>().text = LangData.Get("Text_66");

				UIBossRaidListItem.FindChild("battleBtn").GetComponent<UIButton>().isEnabled = false;
				UIBossRaidListItem.FindChild("battleBtn").FindChild("Label").localPosition = vUpPos;
				UIBossRaidListItem.FindChild("battleBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_64");
				UIBossRaidListItem.FindChild("notice").GetComponent<UILabel>().text = LangData.Get("Text_730");
				
				if(tex0)
					UIBossRaidListItem.FindChild("effect").GetComponent<UITexture>().mainTexture = tex0;

			}
			else if(CFunc.eBossRaidState == EUtil.BossRaidState.MyBattle)
			{
				UIBossRaidListItem.FindChild("battleBtn").GetComponent<UIButton>().isEnabled = true;
				UIBossRaidListItem.FindChild("battleBtn").GetComponent<UIButton>().normalSprite = "button_list_B01";
				UIBossRaidListItem.FindChild("battleBtn").FindChild("Background").GetComponent<UISprite>().spriteName = "button_list_B01";
				UIBossRaidListItem.FindChild("battleNotice").gameObject.SetActive(false);
				UIBossRaidListItem.FindChild("notice").GetComponent<UILabel>().text = LangData.Get("Text_53");
				if(tex1)
					UIBossRaidListItem.FindChild("effect").GetComponent<UITexture>().mainTexture = tex1;


				// With JoinCount 0, no coin cost is shown and the label is centred. This matches
				// OnBtnClick, which skips the cost popup in that case. Otherwise the box shows
				// EtcData.RaidBossEnterCost.
				if(SingletonMono<Managers>.I.UserInfo.JoinCount == 0)
				{
					UIBossRaidListItem.FindChild("coinbox").gameObject.SetActive(false);
					UIBossRaidListItem.FindChild("battleBtn").FindChild("Label").localPosition = Vector3.zero;
                    UIBossRaidListItem.FindChild("battleBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_65");
				}
				else
				{
					UIBossRaidListItem.FindChild("coinbox").gameObject.SetActive(true);
					UIBossRaidListItem.FindChild("coinbox").FindChild("count").GetComponent<UILabel>().text = EtcData.RaidBossEnterCost.ToString();

					UIBossRaidListItem.FindChild("battleBtn").FindChild("Label").localPosition = vUpPos;
					UIBossRaidListItem.FindChild("battleBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_65");
				}

			}
			else if(CFunc.eBossRaidState == EUtil.BossRaidState.Reward)
			{
				// Reward replaces the time with dashes and re-enables the battle button, so that
				// OnBtnClick can send the reward claim.
				UIBossRaidListItem.FindChild("coinbox").gameObject.SetActive(false);
				UIBossRaidListItem.FindChild("time").GetComponent<UILabel>().text = "--";
				UIBossRaidListItem.FindChild("battleNotice").gameObject.SetActive(true);
				UIBossRaidListItem.FindChild("notice").GetComponent<UILabel>().text = LangData.Get("Text_731");

				if(tex0)
					UIBossRaidListItem.FindChild("effect").GetComponent<UITexture>().mainTexture = tex0;

				//먹었냐 안먹었냐
				if(SingletonMono<Managers>.I.UserInfo.IsEnd == 1)
				{
					// Reached only when IsEnd is 1, and chooses Text_729 when the boss has HP left
					// or Text_728 when it has none; otherwise the notice keeps its current text.
					if(myBossInfo.BossRemainHP > 0 )
					{
						UIBossRaidListItem.FindChild("battleNotice").GetComponent<UILabel>().text = LangData.Get("Text_729");
					}else{
						UIBossRaidListItem.FindChild("battleNotice").GetComponent<UILabel>().text = LangData.Get("Text_728");
					}
				}
				


				UIBossRaidListItem.FindChild("battleBtn").GetComponent<UIButton>().isEnabled = true;
				UIBossRaidListItem.FindChild("battleBtn").GetComponent<UIButton>().normalSprite = "button_battle_start_00";
				UIBossRaidListItem.FindChild("battleBtn").FindChild("Background").GetComponent<UISprite>().spriteName = "button_battle_start_00";
                UIBossRaidListItem.FindChild("battleBtn").FindChild("Label").localPosition = vUpPos;
                UIBossRaidListItem.FindChild("battleBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_49");
			}
		}
	}
	

	/// <summary>
	/// The grid and scroll view are looked up on pPanel here, so _listGrid stays null until Start
	/// has run.
	/// </summary>
	void InitList()
	{
		_listGrid = pPanel.GetComponentInChildren<UIGrid>();
		pView = pPanel.GetComponent<UIScrollView>();

		StartCoroutine(SetBossList());
	}

	/// <summary>
	/// Rebuilds rows for every raid except the player's own. Each row is named by its AccountID
	/// string so that Update and the row button handlers can find the raid again.
	/// </summary>
	IEnumerator SetBossList()
	{
		AllDelete();

		int	iCnt = 0;

		for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.BossRaidInfos.Count; i++)
		{
			UserManager.BossRaidInfo bInfo = SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i];

			if(SingletonMono<Managers>.I.UserInfo.AccountID == bInfo.AccountID)
				continue;
			
			GameObject _itemInfo = Instantiate(Resources.Load("UI/UIBossRaidListItem")) as GameObject;
			_itemInfo.name = bInfo.AccountID.ToString();
			// Parenting the row under the grid and pointing its UIDragScrollView at pView lets a
			// drag on the row scroll the list.
			_itemInfo.transform.parent = _listGrid.transform;
			_itemInfo.transform.localScale = Vector3.one;
			_itemInfo.GetComponent<UIDragScrollView>().scrollView = pView;

			(_itemInfo.transform.FindChild("infoLabel0").GetComponent<UILabel>()).text = LangData.Get("Text_727");
			(_itemInfo.transform.FindChild("infoLabel1").GetComponent<UILabel>()).text = LangData.Get("Text_68");
			(_itemInfo.transform.FindChild("infoLabel2").GetComponent<UILabel>()).text = LangData.Get("Text_56");
			(_itemInfo.transform.FindChild("infoLabel3").GetComponent<UILabel>()).text = LangData.Get("Text_29");
			
			(_itemInfo.transform.FindChild("name").GetComponent<UILabel>()).text = "LV."+bInfo.Level+" "+LangData.Get(MobData.I.GetMobInfo(bInfo.BossMobIndex).Value.Name);
			(_itemInfo.transform.FindChild("finder").GetComponent<UILabel>()).text = bInfo.NickName;
			(_itemInfo.transform.FindChild("member").GetComponent<UILabel>()).text = bInfo.JoinUserCount.ToString()+" / "+ EtcData.RaidBossMAXJoinCount.ToString();
			(_itemInfo.transform.FindChild("time").GetComponent<UILabel>()).text = CFunc.SecToFullTime(bInfo.RemainTime, 1);
			_itemInfo.transform.FindChild("hpbar").GetComponent<UISlider>().value = (float)bInfo.BossRemainHP/(float)bInfo.BossTotalHP;
			// The percent label rounds the ratio, so 1 of 3 HP shows 33%.
			float	fHP = (float)bInfo.BossRemainHP/(float)bInfo.BossTotalHP;
			(_itemInfo.transform.FindChild("hpbarcnt").GetComponent<UILabel>()).text = Mathf.RoundToInt(fHP*100) + "%";

			_itemInfo.transform.FindChild("uBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_69");
			
			// Every row's uBtn calls OnBtnSlotClick2; the attack button is wired to
			// OnBtnSlotClick3 only when the raid is active.
			EventDelegate buttonEvent2 = new EventDelegate();
			buttonEvent2.Set(this, "OnBtnSlotClick2");
			_itemInfo.transform.FindChild("uBtn").GetComponent<UIButton>().onClick.Add(buttonEvent2);
			
			// IsActive 0 disables the attack button. OnBtnSlotClick3 sets IsActive to 0 after a
			// click, so a rebuilt list shows that raid as not attackable.
			if(bInfo.IsActive == 0)
			{
				_itemInfo.transform.FindChild("attackBtn").GetComponent<UIButton>().isEnabled = false;
				_itemInfo.transform.FindChild("attackBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_69");
			}
			else
			{
				_itemInfo.transform.FindChild("attackBtn").GetComponent<UIButton>().isEnabled = true;
				_itemInfo.transform.FindChild("attackBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_70");
				EventDelegate buttonEvent3 = new EventDelegate();
				buttonEvent3.Set(this, "OnBtnSlotClick3");
				_itemInfo.transform.FindChild("attackBtn").GetComponent<UIButton>().onClick.Add(buttonEvent3);
			}

			iCnt++;
		}

		// The notboss1 label appears only when no other player's raid was added.
		if(iCnt <= 0)
		{
			Top1.FindChild("notboss1").gameObject.SetActive(true);
		}
		else
		{
			Top1.FindChild("notboss1").gameObject.SetActive(false);
		}

		// Layout runs at the end of the frame, after the new rows are under the grid and the
		// destroyed old ones are gone. Only then are Reposition, the scroll view reset and the
		// panel refresh applied.
		yield return new WaitForEndOfFrame();		
		_listGrid.Reposition();		
		pView.ResetPosition();
		pPanel.Refresh();
		
		yield return new WaitForEndOfFrame();	
	}
	
	/// <summary>
	/// Counts down every raid whose state is not None, in real time. cTime collects
	/// Time.unscaledDeltaTime, and each time it passes one second, RemainTime drops by one and the
	/// matching row's time label is rewritten. An entry at zero is removed from BossRaidInfos and
	/// its row destroyed, but only if a row named by its AccountID exists.
	/// </summary>
	void Update()
	{
		if(SingletonMono<Managers>.I.UserInfo.BossRaidInfos.Count > 0)
		{
			for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.BossRaidInfos.Count; i++)
			{
				if(SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i].bState != EUtil.BossRaidState.None)
				{
					bool	del = false;

					if(SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i].cTime > 1.0f)
					{
						if(SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i].RemainTime > 0)
						{
							SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i].RemainTime--;
						
						
							if(_listGrid != null)
							{
								foreach (Transform t in _listGrid.transform)
								{
									if(t.gameObject.name.Equals(SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i].AccountID.ToString()))
									{
										t.FindChild("time").GetComponent<UILabel>().text = CFunc.SecToFullTime(SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i].RemainTime, 1);
									}
								}
							}
						}
						else if(SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i].RemainTime <= 0)
						{
							foreach (Transform t in _listGrid.transform)
							{
								if(t != null)
								{
									if(t.gameObject.name.Equals(SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i].AccountID.ToString()))
									{
										SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i].bState = EUtil.BossRaidState.None;
										SingletonMono<Managers>.I.UserInfo.BossRaidInfos.Remove(SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i]);
										// del keeps the cTime updates below off index i, because
										// after Remove that index refers to the next entry.
										del = true;
										
										NGUITools.DestroyImmediate(t.gameObject);
										// repositionNow makes the grid close the gap left by the
										// destroyed row.
										_listGrid.repositionNow = true;
										break;
									}
								}
							}
						}
					
						// cTime restarts at zero after each step, so the time over one second is
						// dropped. With 0.3 second frames, cTime reads 1.2 on the fourth frame and
						// the tick happens on the fifth, then every fourth frame after that.
						if(del == false)
							SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i].cTime = 0.0f;
					}	
					
					
					if(del == false)	
						SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i].cTime += Time.unscaledDeltaTime;
				}
			}
		}
	
	}


	/// <summary>
	/// Shared handler for the panel's fixed buttons, dispatched by the name of UIButton.current.
	/// </summary>
	public void OnBtnClick() 
	{
		if(UIButton.current.gameObject.name.Equals("battleBtn"))
		{
			if(CFunc.eBossRaidState == EUtil.BossRaidState.MyBattle)
			{
				UserManager.teamInfo tInfo0 = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(CFunc.GetOption().BattleDeck, (int)EUtil.DeckType.Normal);
				UserManager.teamInfo tInfo1 = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(CFunc.GetOption().BattleDeck, (int)EUtil.DeckType.PvP);
				UserManager.teamInfo tInfo2 = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(CFunc.GetOption().BattleDeck, (int)EUtil.DeckType.Boss);
				// If the battle deck has no units in any of the normal, PvP and boss teams, a
				// yes/no popup offers to open deck setting instead of entering.
				if (tInfo0.IsAllEmpty() && tInfo1.IsAllEmpty() && tInfo2.IsAllEmpty())
				{
					PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.BattleSlotCheck
					                        , LangData.Get("Text_1093"), LangData.Get("Text_213")
						, (bool result) =>
						{
							if (result)
							{
								// 전투 설정으로 이동
								CFunc.GetUICM().SetUICommand(UIManager.UICommand.DeckSetting, EUtil.MainUIMode.TopMenu);
							}
						}
						, string.Empty, string.Empty, string.Empty);
				}
				else
				{

					// A nonzero JoinCount means entry costs EtcData.RaidBossEnterCost Ohoo. With
					// enough Ohoo, a cost confirmation starts the raid; without it, a popup offers
					// the Ohoo shop tab. With JoinCount 0, the raid starts with no cost popup.
					if(SingletonMono<Managers>.I.UserInfo.JoinCount != 0)
					{
						if(SingletonMono<Managers>.I.UserInfo.Ohoo >= EtcData.RaidBossEnterCost)
						{
							PopupManager.P.ShowPopup(EUtil.MoneyType.Ohoo, EtcData.RaidBossEnterCost, EUtil.PopupID.DungeonIn, LangData.Get("Text_26"), LangData.Get("Text_782"),
							                         (bool result)=> {
								if(result == true)
								{
									UserManager.BossRaidInfo myBossInfo = SingletonMono<Managers>.I.UserInfo.GetMyBossRaidInfo();
									SingletonMono<Managers>.I.BossRaid.BeforeProcessBossRaid(myBossInfo);
								}
							});
						}
						else
						{
							PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.DungeonIn, LangData.Get("Text_48"), LangData.Get("Text_474"), (bool result)=> {
								if(result == true)
								{
									CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Ohoo;
									CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
								}
							}, string.Empty, string.Empty, string.Empty);
						}
					}
					else
					{
						UserManager.BossRaidInfo myBossInfo = SingletonMono<Managers>.I.UserInfo.GetMyBossRaidInfo();
						SingletonMono<Managers>.I.BossRaid.BeforeProcessBossRaid(myBossInfo);
					}
				}
			}
			else if(CFunc.eBossRaidState == EUtil.BossRaidState.Reward)
			{
				UserManager.BossRaidInfo myBossInfo = SingletonMono<Managers>.I.UserInfo.GetMyBossRaidInfo();
				// The reward claim is sent with the own raid's Index.
				SingletonMono<Managers>.I.Web.SendRewardbossraid(myBossInfo.Index);
			}
		}
		else if(UIButton.current.gameObject.name.Equals("fBtn"))
		{
			// fBtn requests join users for the player's own raid, using the idx looked up from the
			// player's AccountID.
			int idx = SingletonMono<Managers>.I.UserInfo.GetBossRaidAccountID(SingletonMono<Managers>.I.UserInfo.AccountID); 
			SingletonMono<Managers>.I.Web.SendBossraidjoinuser(SingletonMono<Managers>.I.UserInfo.AccountID, idx);
		}else if(UIButton.current.gameObject.name.Equals("ShopBtn"))
		{
			CFunc.GetUICM().SelectSpecialShopTab = EUtil.ShopTab.RaidCoin;
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.SpecialShop, EUtil.MainUIMode.TopMenu);
		}

	}
	
	/// <summary>
	/// Recovers the raid owner's account ID from the row name set in SetBossList. The button must
	/// be a direct child of the row for parent.name to be that ID.
	/// </summary>
	public void OnBtnSlotClick2()
	{
		int accountID = int.Parse(UIButton.current.transform.parent.name);
		int idx = SingletonMono<Managers>.I.UserInfo.GetBossRaidAccountID(accountID); 
		SingletonMono<Managers>.I.Web.SendBossraidjoinuser(accountID, idx);
	}
	
	/// <summary>
	/// Runs the same empty-deck check as OnBtnClick; otherwise it starts an attack on the clicked
	/// row's raid.
	/// </summary>
	public void OnBtnSlotClick3()
	{
		UserManager.teamInfo tInfo0 = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(CFunc.GetOption().BattleDeck, (int)EUtil.DeckType.Normal);
		UserManager.teamInfo tInfo1 = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(CFunc.GetOption().BattleDeck, (int)EUtil.DeckType.PvP);
		UserManager.teamInfo tInfo2 = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(CFunc.GetOption().BattleDeck, (int)EUtil.DeckType.Boss);
		if (tInfo0.IsAllEmpty() && tInfo1.IsAllEmpty() && tInfo2.IsAllEmpty())
		{
			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.BattleSlotCheck
			                        , LangData.Get("Text_1093"), LangData.Get("Text_213")
				, (bool result) =>
				{
					if (result)
					{
						// 전투 설정으로 이동
						CFunc.GetUICM().SetUICommand(UIManager.UICommand.DeckSetting, EUtil.MainUIMode.TopMenu);
					}
				}
				, string.Empty, string.Empty, string.Empty);
		}
		else
		{
			int accountID = int.Parse(UIButton.current.transform.parent.name);
			UserManager.BossRaidInfo bossInfo = SingletonMono<Managers>.I.UserInfo.GetBossRaidInfo(accountID);

			//한번만 호출되게
			UIButton.current.isEnabled = false;

			// Setting IsActive to 0 also leaves this raid's attack button disabled the next time
			// SetBossList rebuilds the list.
			bossInfo.IsActive = 0;
			SingletonMono<Managers>.I.BossRaid.BeforeProcessBossRaid(bossInfo);	
		}

	}
}
