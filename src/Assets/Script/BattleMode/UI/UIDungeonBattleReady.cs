using UnityEngine;
using System.Collections.Generic;
using System;
#if UNITY_5_2
#endif
using System.Linq;

public class UIDungeonBattleReady : MonoBehaviour
{
	static UIDungeonBattleReady s_inst = null;
	public Transform tTop;
	public Transform tBottom;
	public Transform tMid;
	public Transform[] BuffItems;
	public Transform lockImg;
	int SelectChpater = -1;
	int SelectDungeon = -1;
	Transform SelectTeam;
	Transform TeamBtn;
	Transform Pages;
	int _dungeonSelectSlot;
	DungeonData.DungeonInfo dInfo;
	public UIPanel pPanel;
	UIScrollView pView;
	UIGrid _listGrid;
	List<int> arrayMob = new List<int>();
	List<MobData.MobInfo> arrayMobInfo = new List<MobData.MobInfo>();
	List<MobData.MobInfo> arrayTempMobInfo = new List<MobData.MobInfo>();
	int iGold;
	bool isMasterSkill;
	bool bOneClick;
	static UIDungeonBattleReady Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("UI/UIDungeonBattleReady", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				obj.name = "UIDungeonBattleReady";
				CFunc.UIChildAttach(obj);
				obj.gameObject.transform.localPosition = new Vector3(0f, 0f, 0.0f);
				obj.gameObject.transform.localScale = Vector3.one;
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

	void OnDestroy()
	{
		AllDelete();
		BuffItems = null;
	}
	void AllDelete()
	{
		arrayMob.Clear();
		arrayMobInfo.Clear();
		arrayTempMobInfo.Clear();
		bOneClick = false;
		if (_listGrid)
		{
			foreach (Transform child in _listGrid.transform)
			{
				GameObject.Destroy(child.gameObject);
			}
		}
	}
	static public UIDungeonBattleReady GetInst()
	{
		return s_inst;
	}

	static public bool GetActive()
	{
		if (s_inst == null)
		{
			return false;
		}
		return s_inst.gameObject.activeSelf;
	}
	static public void SetActive(bool bActive, int SelectChpater, int SelectDungeon)
	{
		UIDungeonBattleReady inst = null;
		if (bActive)
		{
			inst = Inst;
			inst.SelectChpater = SelectChpater;
			inst.SelectDungeon = SelectDungeon;
		}
		else
		{
			inst = s_inst;
			if (inst)
			{
				if (inst.gameObject.activeSelf)
				{
					inst.gameObject.SetActive(false);
				}
				GameObject.Destroy(inst.gameObject);
			}
		}
	}
	void Start()
	{
		bOneClick = false;
		SingletonMono<Managers>.I.UserInfo.isCapture = false;
		SingletonMono<Managers>.I.UserInfo.HuntCount = 0;
		isMasterSkill = false;
		_listGrid = pPanel.GetComponentInChildren<UIGrid>();
		pView = pPanel.GetComponent<UIScrollView>();
		InitData();
		_dungeonSelectSlot = CFunc.GetOption().BattleDeck * 3 + CFunc.GetOption().BattleTeam;
		ChangeTeamSelect(_dungeonSelectSlot);
	}
	void InitData()
	{
		dInfo = DungeonData.I.GetDungeonInfo(SelectChpater, SelectDungeon).Value;
		tMid.FindChild("MasterSkillPoint").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_813"), dInfo.MasterSkillPoint);
		tBottom.FindChild("StartBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_46");
		doCount = tBottom.FindChild("StartBtn").FindChild("DoCount").FindChild("Count").GetComponent<UILabel>();
		eventGo = tBottom.FindChild("StartBtn").FindChild("event").gameObject;
		tBottom.FindChild("QuickBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_194");
		UserManager.Dungeoninfo info = SingletonMono<Managers>.I.UserInfo.GetDungeonInfo(SelectChpater, SelectDungeon);
		if (info != null)
		{
			if (dInfo.Hidden)
			{
				tBottom.FindChild("QuickBtn").gameObject.SetActive(false);
			}
			else
			{
				if (info.ClearLevel >= 2)
				{
					tBottom.FindChild("QuickBtn").GetComponent<UIButton>().isEnabled = true;
				}
				else
				{
					tBottom.FindChild("QuickBtn").GetComponent<UIButton>().isEnabled = false;
				}
			}
		}

		tMid.FindChild("t1").GetComponent<UILabel>().text = LangData.Get("Text_41");
		tMid.FindChild("t2").GetComponent<UILabel>().text = LangData.Get("Text_195");
		tMid.FindChild("tLabel0").GetComponent<UILabel>().text = LangData.Get("Text_820");
		tMid.FindChild("tLabel1").GetComponent<UILabel>().text = LangData.Get("Text_821");
		tMid.FindChild("goldLabel1").GetComponent<UILabel>().text = LangData.Get("Text_822");
		tMid.FindChild("buff0_0").GetComponent<UILabel>().text = EtcData.RefillCaptureCountPrice.ToString();
		tMid.FindChild("buff1_0").GetComponent<UILabel>().text = EtcData.RefillMasterSkillPrice.ToString();

		tMid.FindChild("buff0").GetComponent<UILabel>().text = LangData.Get("Text_823");
		tMid.FindChild("buff1").GetComponent<UILabel>().text = LangData.Get("Text_824");
		tMid.FindChild("free").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_906");
		tMid.FindChild("masterpoint").GetComponent<UISlider>().value = (float)SingletonMono<Managers>.I.UserInfo.CurrentMasterSkillPoint / ((float)SingletonMono<Managers>.I.UserInfo.MaxMasterSkillPoint);
		tMid.FindChild("masterpoint").FindChild("Label").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.CurrentMasterSkillPoint.ToString() + "/" + SingletonMono<Managers>.I.UserInfo.MaxMasterSkillPoint.ToString();

		if (SingletonMono<Managers>.I.UserInfo.CurrentMasterSkillPoint >= SingletonMono<Managers>.I.UserInfo.MaxMasterSkillPoint)
		{
			tMid.FindChild("masterpoint").FindChild("Foreground").GetComponent<UISprite>().spriteName = "gauge01_full";
			BuffItems[0].FindChild("check").gameObject.SetActive(false);
			BuffItems[1].GetComponent<UIButton>().enabled = false;

			tMid.FindChild("free").gameObject.SetActive(true);
			tMid.FindChild("goldm1").gameObject.SetActive(false);
			tMid.FindChild("buff1").gameObject.SetActive(false);
			tMid.FindChild("buff1_0").gameObject.SetActive(false);
		}
		else
		{
			tMid.FindChild("masterpoint").FindChild("Foreground").GetComponent<UISprite>().spriteName = "gauge01";
			tMid.FindChild("free").gameObject.SetActive(false);
			BuffItems[0].FindChild("check").gameObject.SetActive(false);
			BuffItems[1].FindChild("check").gameObject.SetActive(false);
			tMid.FindChild("free").gameObject.SetActive(false);
			tMid.FindChild("goldm1").gameObject.SetActive(true);
			tMid.FindChild("buff1").gameObject.SetActive(true);
			tMid.FindChild("buff1_0").gameObject.SetActive(true);
		}

		tMid.FindChild("buffsubject").GetComponent<UILabel>().text = LangData.Get("Text_196");
		tMid.FindChild("gold").GetComponent<UILabel>().text = CFunc.T(iGold);

		Texture texture = Resources.Load("Image/Chapter/" + dInfo.StageImage, typeof(Texture))	as Texture;
		if (texture)
		{
			tMid.FindChild("mark").GetComponent<UITexture>().mainTexture = texture;
		}
		if (dInfo.Hidden)
		{
			tMid.FindChild("mLabel0").GetComponent<UILabel>().text = string.Format("{0} {1}", LangData.Get("Text_204"), LangData.Get(dInfo.DungeonName));
			tMid.FindChild("mLabel2").GetComponent<UILabel>().text = LangData.Get("Text_204");
			BuffItems[0].GetComponent<UIButton>().enabled = false;
			tMid.FindChild("goldm0").gameObject.SetActive(false);
			lockImg.gameObject.SetActive(true);
			lockImg.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1260");
			tMid.FindChild("buff0_0").GetComponent<UILabel>().text = string.Empty;
			tMid.FindChild("buff0").GetComponent<UILabel>().text = string.Empty;
		}
		else
		{
			tMid.FindChild("mLabel0").GetComponent<UILabel>().text = (SelectChpater + 1).ToString() + "-" + (SelectDungeon).ToString() + " " + LangData.Get(dInfo.DungeonName);
			tMid.FindChild("mLabel2").GetComponent<UILabel>().text = (SelectChpater + 1).ToString() + "-" + (SelectDungeon).ToString();
			BuffItems[0].GetComponent<UIButton>().enabled = true;
			lockImg.gameObject.SetActive(false);
		}

		tMid.FindChild("mLabel1").GetComponent<UILabel>().text = LangData.Get(dInfo.DungeonDesc);
		tMid.FindChild("reward").FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_197");

		int addGold = dInfo.Gold + EtcData.InstalmentGoldConstant * Mathf.Min(SingletonMono<Managers>.I.UserInfo.AllDungeonClearCount, EtcData.InstalmentGoldMAXCount);
		tMid.FindChild("reward").FindChild("Gold").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_549"), addGold);
		tMid.FindChild("goldLabel").GetComponent<UILabel>().text = LangData.Get("Text_199");

		SelectTeam = tTop.FindChild("SelectTeam");
		TeamBtn = SelectTeam.FindChild("TeamBtn");
		Pages = SelectTeam.FindChild("Page");
		SetDungeonMobList();
	}
	void ChangeTeamSelect(int SelectPage)
	{
		int SelectDeck = SelectPage / 3;
		int SelectTeam = SelectPage % 3;

		for (int i = 0; i < 9; i++)
		{
			Pages.transform.FindChild(i.ToString()).GetComponent<UISprite>().spriteName = (i == SelectPage) ? "card_set_point01" : "card_set_point00";
		}
		GameObject leftBtn = this.SelectTeam.FindChild("LeftBtn").gameObject;
		GameObject rightBtn = this.SelectTeam.FindChild("RightBtn").gameObject;
		if (SelectPage == 0)
		{
			leftBtn.gameObject.SetActive(false);
			rightBtn.gameObject.SetActive(true);
		}
		else if (SelectPage == 8)
		{
			leftBtn.gameObject.SetActive(true);
			rightBtn.gameObject.SetActive(false);
		}
		else
		{
			leftBtn.gameObject.SetActive(true);
			rightBtn.gameObject.SetActive(true);
		}
		this.SelectTeam.FindChild("TeamDeck").GetComponent<UILabel>().text = string.Format("{0}{1} {2}{3}", SelectDeck + 1, LangData.Get("Text_Deck"), SelectTeam + 1, LangData.Get("Text_Team"));
		UserManager.teamInfo teamInfo = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(SelectDeck, SelectTeam);

		Transform Class = TeamBtn.transform.FindChild("Class");
		if (teamInfo.IsAllEmpty())
		{
			Class.gameObject.SetActive(false);
		}
		else
		{
			Class.gameObject.SetActive(true);
			float playerHp = 0f;
			float playerAtk = 0f;
			float playerDef = 0f;
			float playerCri = 0f;
			float playerCriDmg = 0f;
			SingletonMono<Managers>.I.UserInfo.GetAttributeTeamValue(SelectDeck, SelectTeam, out playerHp, out playerAtk, out playerDef, out playerCri, out playerCriDmg);
			string rank = CFunc.GetRank(playerHp, playerAtk, playerDef, playerCri, playerCriDmg);
			Class.FindChild("Class").GetComponent<UISprite>().spriteName = rank;
			Class.FindChild("Class").GetComponent<UISprite>().MakePixelPerfect();
		}

		DefaultSetttingCard(0, teamInfo.mobAccountIndex0, teamInfo.mobAccountIndex0 == teamInfo.leaderIndex);
		DefaultSetttingCard(1, teamInfo.mobAccountIndex1, teamInfo.mobAccountIndex1 == teamInfo.leaderIndex);
		DefaultSetttingCard(2, teamInfo.mobAccountIndex2, teamInfo.mobAccountIndex2 == teamInfo.leaderIndex);
		DefaultSetttingCard(3, teamInfo.mobAccountIndex3, teamInfo.mobAccountIndex3 == teamInfo.leaderIndex);
	}
	void DefaultSetttingCard(int slotIndex, int MobAccountID, bool isLeader)
	{
		string strGameObjectName = string.Format("UICardItem{0}", slotIndex);
		GameObject card = TeamBtn.FindChild(strGameObjectName).gameObject;
		if (MobAccountID == -1)
		{
			card.SetActive(false);
			return;
		}
		UserManager.HeroInfo heroInfo = SingletonMono<Managers>.I.UserInfo.GetHero(MobAccountID);
		if (heroInfo == null)
		{
			card.SetActive(false);
			return;
		}
		card.SetActive(true);
		MobData.MobInfo? mobInfo = MobData.I.GetMobInfo(heroInfo.MobIndex);
		if (mobInfo != null)
		{
			Transform main = card.transform.FindChild("main");
			Texture iconTexture = Resources.Load(CFunc.SetString(new string[] { "Image/Mon/Mon" + mobInfo.Value.Icon }), typeof(Texture)) as Texture;
			main.FindChild("Image").GetComponent<UITexture>().mainTexture = iconTexture;
			main.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mobInfo.Value.eProperty);
			main.FindChild("Info1").FindChild("Label").GetComponent<UILabel>().text = mobInfo.Value.Cost.ToString();
			main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Level") + heroInfo.MobLevel.ToString();
			if (heroInfo.MobLevel >= EtcData.MonsterBasicMAXLevel)
			{
				main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;
			}
			else
			{
				main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.white;
			}

			Transform stars = main.FindChild("Stars");
			for (int i = 0; i < 7; i++)
			{
				if (i < mobInfo.Value.Rating)
				{
					stars.FindChild(i.ToString()).gameObject.SetActive(true);
				}
				else
				{
					stars.FindChild(i.ToString()).gameObject.SetActive(false);
				}
			}

			Transform leader = main.FindChild("LeaderBg");
			if (leader)
			{
				if (isLeader)
				{
					leader.gameObject.SetActive(true);
					leader.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Leader");
				}
				else
				{
					leader.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			card.SetActive(false);
		}
	}
	UILabel doCount;
	GameObject eventGo;
	void Update()
	{
		if (SingletonMono<Managers>.I.TimeEvent.TimeEvents != null)
		{
			float eventvalue = SingletonMono<Managers>.I.TimeEvent.TimeEvents.GetEventValue(TimeEventManager.TimeEventType.ActionPoint, TimeEventManager.TimeEventContents.NormalDungeon);
			if (eventvalue > 0.0f)
			{
				doCount.text = (EtcData.ConsumeAPMonsterBattle - eventvalue).ToString();
				doCount.color = Color.green;
				if (eventGo.activeSelf == false)
				{
					eventGo.SetActive(true);
				}
			}
			else
			{
				doCount.text = EtcData.ConsumeAPMonsterBattle.ToString();
				doCount.color = Color.white;
			}
		}
		else
		{
			doCount.text = EtcData.ConsumeAPMonsterBattle.ToString();
			doCount.color = Color.white;
			if (eventGo.activeSelf)
			{
				eventGo.SetActive(false);
			}
		}
	}
	public void OnBtnClick()
	{
		if (UIButton.current.name.Equals("StartBtn"))
		{
			int SelectDeck = _dungeonSelectSlot / 3;
			int SelectTeam = _dungeonSelectSlot % 3;
			UserManager.teamInfo teamInfo = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(SelectDeck, SelectTeam);

			if (teamInfo.IsAllEmpty())
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None,
				LangData.Get("Text_48"), LangData.Get("Text_200"), delegate (bool result)
				{
				});
				return;
			}

			int apValue = EtcData.ConsumeAPMonsterBattle;
			if (SingletonMono<Managers>.I.TimeEvent.TimeEvents != null)
			{
				float eventvalue = SingletonMono<Managers>.I.TimeEvent.TimeEvents.GetEventValue(TimeEventManager.TimeEventType.ActionPoint, TimeEventManager.TimeEventContents.NormalDungeon);
				if (eventvalue > 0.0f)
				{
					apValue -= (int)eventvalue;
				}
			}

			if (SingletonMono<Managers>.I.UserInfo.CurrentActionPoint < apValue)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.DungeonIn,
				LangData.Get("Text_48"), LangData.Get("Text_467"), delegate (bool result)
				{
					if (result)
					{
						CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
						CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
					}
				});
				return;
			}

			if (SingletonMono<Managers>.I.UserInfo.Heros.Count > SingletonMono<Managers>.I.UserInfo.CurrentHeroInvenCount)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.DungeonIn,
				LangData.Get("Text_48"), LangData.Get("Text_986"), delegate (bool result)
				{
					if (result)
					{
						CFunc.GetUICM().SetUICommand(UIManager.UICommand.TeamSetting, EUtil.MainUIMode.TopMenu);
					}
				});
				return;
			}

			SingletonMono<Managers>.I.UserInfo.isDungeonRePlay = false;
			int isHunt = 0;
			if (SingletonMono<Managers>.I.UserInfo.isCapture)
			{
				isHunt = 1;
			}
			int isMaster = 0;
			if (isMasterSkill) { isMaster = 1; }

			if (!bOneClick)
			{
				bOneClick = true;
				SingletonMono<Managers>.I.Web.SendStartcontent(0, EUtil.DungeonType.Common, 0, 0, 0, isHunt, isMaster);
			}
		}
		else if (UIButton.current.name.Equals("item0"))
		{
			int price = 0;
			if (isMasterSkill)
			{
				price += EtcData.RefillMasterSkillPrice;
			}
			price += EtcData.RefillCaptureCountPrice;
			if (price > SingletonMono<Managers>.I.UserInfo.Gold)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.NoneGold,
				LangData.Get("Text_Gold"), LangData.Get("Text_1173"), delegate (bool result)
				{
					if (result)
					{
						CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
						CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
					}
				});
				return;
			}

			SingletonMono<Managers>.I.UserInfo.isCapture = !SingletonMono<Managers>.I.UserInfo.isCapture;
			if (SingletonMono<Managers>.I.UserInfo.isCapture)
			{
				BuffItems[0].FindChild("check").gameObject.SetActive(true);
				SingletonMono<Managers>.I.UserInfo.HuntCount = EtcData.MAXCaptureCountPerBattle;
				iGold += EtcData.RefillCaptureCountPrice;
			}
			else
			{
				BuffItems[0].FindChild("check").gameObject.SetActive(false);
				iGold -= EtcData.RefillCaptureCountPrice;
			}
			tMid.FindChild("gold").GetComponent<UILabel>().text = CFunc.T(iGold);
		}
		else if (UIButton.current.name.Equals("item1"))
		{
			int price = 0;
			if (SingletonMono<Managers>.I.UserInfo.isCapture)
			{
				price += EtcData.RefillCaptureCountPrice;
			}
			price += EtcData.RefillMasterSkillPrice;
			if (price > SingletonMono<Managers>.I.UserInfo.Gold)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.NoneGold,
				LangData.Get("Text_Gold"), LangData.Get("Text_1173"), delegate (bool result)
				{
					if (result)
					{
						CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
						CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
					}
				});
				return;
			}

			isMasterSkill = !isMasterSkill;
			if (isMasterSkill)
			{
				BuffItems[1].FindChild("check").gameObject.SetActive(true);
				iGold += EtcData.RefillMasterSkillPrice;
				tMid.FindChild("masterpoint").FindChild("Label").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.MaxMasterSkillPoint.ToString() + "/" + SingletonMono<Managers>.I.UserInfo.MaxMasterSkillPoint.ToString();
				tMid.FindChild("masterpoint").GetComponent<UISlider>().value = 1f;
				tMid.FindChild("masterpoint").FindChild("Foreground").GetComponent<UISprite>().spriteName = "gauge01_full";
			}
			else
			{
				BuffItems[1].FindChild("check").gameObject.SetActive(false);
				iGold -= EtcData.RefillMasterSkillPrice;
				tMid.FindChild("masterpoint").GetComponent<UISlider>().value = (float)SingletonMono<Managers>.I.UserInfo.CurrentMasterSkillPoint / ((float)SingletonMono<Managers>.I.UserInfo.MaxMasterSkillPoint);
				tMid.FindChild("masterpoint").FindChild("Label").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.CurrentMasterSkillPoint.ToString() + "/" + SingletonMono<Managers>.I.UserInfo.MaxMasterSkillPoint.ToString();
				if (SingletonMono<Managers>.I.UserInfo.CurrentMasterSkillPoint >= SingletonMono<Managers>.I.UserInfo.MaxMasterSkillPoint)
				{
					tMid.FindChild("masterpoint").FindChild("Foreground").GetComponent<UISprite>().spriteName = "gauge01_full";
				}
				else
				{
					tMid.FindChild("masterpoint").FindChild("Foreground").GetComponent<UISprite>().spriteName = "gauge01";
				}
			}
			tMid.FindChild("gold").GetComponent<UILabel>().text = CFunc.T(iGold);
		}
		else if (UIButton.current.name.Equals("LeftBtn"))
		{
			if (_dungeonSelectSlot == 0)
			{
				return;
			}
			_dungeonSelectSlot--;
			if (_dungeonSelectSlot < 0)
			{
				_dungeonSelectSlot = 0;
			}
			ChangeTeamSelect(_dungeonSelectSlot);
		}
		else if (UIButton.current.name.Equals("RightBtn"))
		{
			if (_dungeonSelectSlot == 8)
			{
				return;
			}
			_dungeonSelectSlot++;
			if (_dungeonSelectSlot > 8)
			{
				_dungeonSelectSlot = 8;
			}
			ChangeTeamSelect(_dungeonSelectSlot);
		}
		else if (UIButton.current.name.Equals("QuickBtn"))
		{
			// 퀵전투 팝업 띄우기
			UIQuickBattlePopup.SetActive(true);
		}
		else if (UIButton.current.name.Equals("TeamSettingBtn"))
		{
			if (SingletonMono<Managers>.I.UserInfo.UserLevel >= 3)
			{
				int SelectDeck = _dungeonSelectSlot / 3;
				int SelectTeam = _dungeonSelectSlot % 3;
				CFunc.GetUICM().SelectDeck = SelectDeck;
				CFunc.GetUICM().SelectTeam = SelectTeam;
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.TeamSetting, EUtil.MainUIMode.TopMenu);
			}
		}
		else if (UIButton.current.gameObject.name.Equals("tipBtn"))
		{
			UITutorialDescPopup.SetActive(true, 5, UIButton.current.gameObject);
		}
	}
	public void SetDungeonIn()
	{
		int SelectDeck = _dungeonSelectSlot / 3;
		int SelectTeam = _dungeonSelectSlot % 3;
		CFunc.GetOption().SaveBattleDeckTeam(SelectDeck, SelectTeam);
		SingletonMono<Managers>.I.Battle.DungeonType = EUtil.DungeonType.Common;
		SingletonMono<Managers>.I.Battle.MainBattleType	= EUtil.BattleType.Dungeon;
		SingletonMono<Managers>.I.Map.CurrentMapID = dInfo.MapIndex;
		CFunc.eGameMode = EUtil.GameMode.Run;
		SingletonMono<Managers>.I.Map.CurrentChpaterIndex = SelectChpater;// UI에서 던젼 진입 데이터 초기화 해줌.
		SingletonMono<Managers>.I.Map.CurrentDungeonIndex = SelectDungeon;
		SingletonMono<Managers>.I.Battle.IsQuest = false;
		SingletonMono<Managers>.I.Map.IsBossMap = false;
		//퀘스트
		QuestData.QuestInfo? questInfo = QuestData.I.GetQuest(SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex);
		if (questInfo != null)
		{
			if (questInfo.Value.type.Equals("Expedition"))
			{
				if (SingletonMono<Managers>.I.QuestMgr.CheckProcessExtraQuest())
				{
					SingletonMono<Managers>.I.QuestMgr.IsProcessQuest = EUtil.ExtraQuestType.End;
					SingletonMono<Managers>.I.Battle.IsQuest = true;
				}
			}
		}
		SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.BattleZone, dInfo.MapImage, EUtil.BGType.Black);
		CFunc.GetUICM().AllClose(UIManager.CloseMenuType.DungeonBattle);
		GameObject.Destroy(this.gameObject);
	}
	bool CheckGetIndex(int index)
	{
		for (int i = 0; i < arrayMob.Count; i++)
		{
			if (arrayMob[i] == index)
			{
				return true;
			}
		}
		return false;
	}
	void SetDungeonMobList()
	{
		AllDelete();

		int zoneCount = MapData.I.GetMapZoneCount(dInfo.MapIndex);
		for (int i = 0; i < zoneCount; i++)
		{
			MapData.ZoneMobInfo? zoneInfo = MapData.I.GetZoneSetting(dInfo.MapIndex, i);
			if (zoneInfo != null)
			{
				for (int j = 0; j < zoneInfo.Value.Monster.Count; j++)
				{
					if (zoneInfo.Value.Monster[j].Spawn_MonsterIndex > 0)
					{
						int mobIndex = zoneInfo.Value.Monster[j].Spawn_MonsterIndex;
						MobData.MobInfo? mobInfo = MobData.I.GetMobInfo(mobIndex);

						if (CheckGetIndex(mobInfo.Value.Index) == false)
						{
							if (mobInfo.Value.Index < 10000)
							{
								arrayMob.Add(mobIndex);
							}
						}
					}
				}
			}
		}

		for (int i = 0; i < arrayMob.Count; i++)
		{
			MobData.MobInfo mobInfo = MobData.I.GetMobInfo(arrayMob[i]).Value;
			arrayMobInfo.Add(mobInfo);
		}

		arrayMobInfo = arrayMobInfo.OrderByDescending(x => x.Rating).ToList();

		for (int i = 0; i < arrayMobInfo.Count; i++)
		{
			arrayTempMobInfo.Add(arrayMobInfo[i]);
		}

		for (int i = 0; i < 3; i++)
		{
			if (dInfo.rewardMobs[i] != -1)
			{
				MobData.MobInfo mobInfo = MobData.I.GetMobInfo(dInfo.rewardMobs[i]).Value;
				arrayTempMobInfo.Add(mobInfo);
			}
		}

		for (int i = 0; i < arrayTempMobInfo.Count; i++)
		{
			MobData.MobInfo? mobInfo = arrayTempMobInfo[i];
			if (mobInfo != null)
			{
				GameObject obj = Instantiate(Resources.Load("UI/UIDungeonBattleReadyCardItem")) as GameObject;
				obj.name = mobInfo.Value.Index.ToString();
				obj.transform.parent = _listGrid.transform;
				obj.transform.localScale = Vector3.one;

				EventDelegate eventDel = new EventDelegate();
				eventDel.Set(this, "OnMobClick");
				obj.GetComponent<UIButton>().onClick.Clear();
				obj.GetComponent<UIButton>().onClick.Add(eventDel);

				Transform main = obj.transform.FindChild("main");
				Texture iconTexture = null;
				iconTexture = Resources.Load(CFunc.SetString(new string[] { "Image/Mon/Mon" + mobInfo.Value.Icon }), typeof(Texture)) as Texture;
				main.transform.FindChild("Image").GetComponent<UITexture>().mainTexture = iconTexture;
				main.transform.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mobInfo.Value.eProperty);

				Transform stars = main.FindChild("Stars");
				for (int j = 0; j < 7; j++)
				{
					if (j < mobInfo.Value.Rating)
					{
						stars.FindChild(j.ToString()).gameObject.SetActive(true);
					}
					else
					{
						stars.FindChild(j.ToString()).gameObject.SetActive(false);
					}
				}
			}
		}
		arrayTempMobInfo.Clear();
		_listGrid.Reposition();

		pView.ResetPosition();
		pPanel.Refresh();
	}

	public void OnMobClick()
	{
		// 메뉴에서 누른 버튼 이름으로 구분함.
		int index = int.Parse(UIButton.current.gameObject.name);
		UIPopupInfo.SetDefaultActive(true, index);
	}
}
