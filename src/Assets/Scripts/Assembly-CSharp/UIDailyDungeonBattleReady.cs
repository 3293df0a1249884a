/*
 * Shows the daily dungeon battle-ready screen, where the player picks a difficulty and one of nine
 * deck/team slots and then asks to start the run. The panel is a prefab-backed singleton:
 * SetActive(true, ...) creates it and records the chosen dungeon, and Start then fills every label
 * and sprite from UserInfo, option data and DailyDungeonData. Button presses arrive through
 * OnBtnClick, which keeps Diff and _dungeonSelectSlot and stores both back into options.
 * SetDungeonIn turns those fields into battle and map manager state, moves to the battle zone and
 * destroys the panel.
 */
using System;
using UnityEngine;

public class UIDailyDungeonBattleReady : MonoBehaviour
{
	/// <summary>
	/// Set by OnEnable and cleared by OnDisable, so it is non-null only while a panel exists and is
	/// enabled.
	/// </summary>
	private static UIDailyDungeonBattleReady s_inst;
	
	/// <summary>
	/// Day buttons; each transform's name must parse as an int dungeon index, because InitData
	/// calls int.Parse on it.
	/// </summary>
	public Transform[]			Days;
	
	public Transform			tTop;
	
	public Transform			tBottom;
	
	public Transform			tMid;
	
	/// <summary>
	/// Difficulty: 0 easy, 1 normal, 2 hard. It picks the button sprites in SelectDiffImage and the
	/// map fields in SetDungeonIn.
	/// </summary>
	private int					Diff;
	
	private Transform			SelectTeam;
	
	private Transform			TeamBtn;
	
	private Transform			Pages;
	
	/// <summary>
	/// Combined slot from 0 to 8, equal to deck * 3 + team; for example, 7 is deck 2, team 1.
	/// </summary>
	private int					_dungeonSelectSlot;
	
	/// <summary>
	/// Stays -1 until SetActive(true, ...) writes the dungeon index chosen by the caller.
	/// </summary>
	private int					SelectDungeon = -1;
	
	private UILabel				doCount;
	
	private GameObject			eventGo;
	
	/// <summary>
	/// Filled only in SetDungeonIn, from the selected dungeon's entry.
	/// </summary>
	private DailyDungeonData.DungeonInfo	dInfo;

	/// <summary>
	/// Dim grey tint for piece icons on days that are not selected.
	/// </summary>
	private Color vColor = new Color(0.21960784f, 0.21960784f, 0.21960784f);

	/// <summary>
	/// Lazily builds the panel from its prefab under the UI root. It returns s_inst, which the new
	/// object's OnEnable sets while Instantiate runs; if the prefab were saved inactive, this would
	/// still be null.
	/// </summary>
	private static UIDailyDungeonBattleReady Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject gameObject = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/UIDailyDungeonBattleReady", typeof(GameObject)), Vector3.zero, Quaternion.identity));
				gameObject.name = "UIDailyDungeonBattleReady";
				CFunc.UIChildAttach(gameObject);
				gameObject.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				gameObject.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	
	private void OnEnable()
	{
		s_inst = this;
	}
	
	private void OnDisable()
	{
		s_inst = null;
	}
	
	private void OnDestroy()
	{
	}
	
	public static UIDailyDungeonBattleReady GetInst()
	{
		return s_inst;
	}
	
	public static bool GetActive()
	{
		if (s_inst == null)
		{
			return false;
		}
		return s_inst.gameObject.activeSelf;
	}
	
	/// <summary>
	/// When activating, SelectDungeon is set right after creation and before Start runs, so
	/// InitData already sees the chosen dungeon. Deactivating destroys the panel instead of hiding
	/// it.
	/// </summary>
	public static void SetActive(bool bActive, int SelectDungeon)
	{
		UIDailyDungeonBattleReady instance = null;
		if (bActive)
		{
			instance = UIDailyDungeonBattleReady.Inst;
			instance.SelectDungeon = SelectDungeon;
			return;
		}
		instance = UIDailyDungeonBattleReady.s_inst;
		if (instance)
		{
			if (instance.gameObject.activeSelf)
			{
				instance.gameObject.SetActive(false);
			}
			UnityEngine.Object.Destroy(instance.gameObject);
		}
	}
	
	/// <summary>
	/// Diff must be read before InitData, which draws the difficulty buttons with it.
	/// ChangeTeamSelect must come after InitData, which looks up the SelectTeam, TeamBtn and Pages
	/// transforms it uses.
	/// </summary>
	private void Start()
	{
		this.Diff = CFunc.GetOption().DailyDungeonDifficulty;
		this.InitData();
		// For example, a saved BattleDeck of 2 and BattleTeam of 1 gives slot 7.
		this._dungeonSelectSlot = CFunc.GetOption().BattleDeck * 3 + CFunc.GetOption().BattleTeam;
		this.ChangeTeamSelect(this._dungeonSelectSlot);
	}
	
	private void InitData()
	{
		this.tTop.FindChild("name").GetComponent<UILabel>().text = LangData.Get("Text_449");
		this.tBottom.FindChild("StartBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_46");
		this.doCount = this.tBottom.FindChild("StartBtn").FindChild("DoCount").FindChild("Count").GetComponent<UILabel>();
		this.eventGo = this.tBottom.FindChild("StartBtn").FindChild("event").gameObject;
		
		// check2 already contains check1, so the video button shows only when no daily dungeon
		// video has been counted yet and an ad is ready.
		bool check1 = SingletonMono<Managers>.I.UserInfo.DailyDungeonVideoCount == 0;
		bool check2 = check1 && SingletonMono<Managers>.I.AdsMgr.IsReady(AdsManager.AdsZoneType.DailyDungeon);
		base.transform.FindChild("BottomR").FindChild("ShowVideoBtn").gameObject.SetActive(check1 && check2);
		
		Transform tsPieces = this.tTop.FindChild("Pieces");
		tsPieces.FindChild("0").FindChild("Label").GetComponent<UILabel>().text = CFunc.T(SingletonMono<Managers>.I.UserInfo.EvolutionStoneBlue);
		tsPieces.FindChild("1").FindChild("Label").GetComponent<UILabel>().text = CFunc.T(SingletonMono<Managers>.I.UserInfo.EvolutionStoneGreen);
		tsPieces.FindChild("2").FindChild("Label").GetComponent<UILabel>().text = CFunc.T(SingletonMono<Managers>.I.UserInfo.EvolutionStoneOrange);
		tsPieces.FindChild("3").FindChild("Label").GetComponent<UILabel>().text = CFunc.T(SingletonMono<Managers>.I.UserInfo.EvolutionStoneRed);
		tsPieces.FindChild("4").FindChild("Label").GetComponent<UILabel>().text = CFunc.T(SingletonMono<Managers>.I.UserInfo.EvolutionStoneGray);
		this.Days[0].FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_451");
		this.Days[1].FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_452");
		this.Days[2].FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_453");
		this.Days[3].FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_454");
		this.Days[4].FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_455");
		this.Days[5].FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_456");
		this.Days[6].FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_457");
		// The background sprite name uses the array position i, not the parsed dungeon index, so
		// day 3 in the array gets "daily03_1" when selected and "daily03_2" otherwise.
		for (int i = 0; i < this.Days.Length; i++)
		{
			int dungeonIndex = int.Parse(this.Days[i].name);
			this.Days[i].FindChild("piece").GetComponent<UISprite>().spriteName = DailyDungeonData.I.GetDungeon(dungeonIndex).Value.Symbol;
			if (this.SelectDungeon == dungeonIndex)
			{
				this.Days[i].FindChild("bg").GetComponent<UISprite>().spriteName = "daily0" + i.ToString() + "_1";
				this.Days[i].FindChild("piece").GetComponent<UISprite>().color = Color.white;
			}
			else
			{
				this.Days[i].FindChild("bg").GetComponent<UISprite>().spriteName = "daily0" + i.ToString() + "_2";
				this.Days[i].FindChild("piece").GetComponent<UISprite>().color = vColor;
			}
		}

		this.tMid.FindChild("TopBg1").FindChild("t1").GetComponent<UILabel>().text = LangData.Get("Text_458");
		this.tMid.FindChild("TopBg2").FindChild("t2").GetComponent<UILabel>().text = LangData.Get("Text_459");
		Transform transform = this.tMid.FindChild("Level");
		transform.FindChild("Easy").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_460");
		transform.FindChild("Normal").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_461");
		transform.FindChild("Hard").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_462");
		// Dungeon indexes above 5 use a second set of difficulty description texts.
		if (this.SelectDungeon > 5)
		{
			transform.FindChild("EasyLabel").GetComponent<UILabel>().text = LangData.Get("Text_856");
			transform.FindChild("NormalLabel").GetComponent<UILabel>().text = LangData.Get("Text_857");
			transform.FindChild("HardLabel").GetComponent<UILabel>().text = LangData.Get("Text_858");
		}
		else
		{
			transform.FindChild("EasyLabel").GetComponent<UILabel>().text = LangData.Get("Text_463");
			transform.FindChild("NormalLabel").GetComponent<UILabel>().text = LangData.Get("Text_854");
			transform.FindChild("HardLabel").GetComponent<UILabel>().text = LangData.Get("Text_855");
		}
		// Starts from the shared daily join counter; CountSet can later write the per-dungeon
		// counts into the same label.
		transform.FindChild("cnt").GetComponent<UILabel>().text = LangData.Get("Text_464") + " : " + SingletonMono<Managers>.I.UserInfo.DailyJoinCount.ToString() + "/" + SingletonMono<Managers>.I.UserInfo.DailyMaxJoinCount.ToString();
		transform.FindChild("buffsubject").GetComponent<UILabel>().text = LangData.Get("Text_465");
		this.SelectDiffImage(this.Diff);
		// These lookups must run before ChangeTeamSelect, which dereferences all three.
		this.SelectTeam = this.tMid.FindChild("SelectTeam");
		this.TeamBtn = this.SelectTeam.FindChild("TeamBtn");
		this.Pages = this.SelectTeam.FindChild("Page");
	}
	
	/// <summary>
	/// Writes the selected dungeon's own join and max counts into the label that InitData filled
	/// with the shared daily counts.
	/// </summary>
	public void CountSet()
	{
		UserManager.PieceDungeonInfo pieceDungeon = SingletonMono<Managers>.I.UserInfo.GetPieceDungeon(this.SelectDungeon);
		this.tMid.FindChild("Level").FindChild("cnt").GetComponent<UILabel>().text = LangData.Get("Text_464") + " : " + pieceDungeon.JoinCount.ToString() + "/" + pieceDungeon.MaxJoinCount.ToString();
	}
	
	/// <summary>
	/// Lights one of nine page dots and shows the team for SelectPage. For example, 5 gives deck 5
	/// / 3 = 1 and team 5 % 3 = 2, shown one-based as "2&lt;Deck&gt; 3&lt;Team&gt;".
	/// </summary>
	private void ChangeTeamSelect(int SelectPage)
	{
		int deckIndex = SelectPage / 3;
		for (int i = 0; i < 9; i++)
		{
			this.Pages.transform.FindChild(i.ToString()).GetComponent<UISprite>().spriteName = ((i == SelectPage) ? "card_set_point01" : "card_set_point00");
		}
		this.SelectTeam.FindChild("TeamDeck").GetComponent<UILabel>().text = string.Format("{0}{1} {2}{3}", new object[]
		{
			SelectPage / 3 + 1,
			LangData.Get("Text_Deck"),
			SelectPage % 3 + 1,
			LangData.Get("Text_Team")
		});
		UserManager.teamInfo teamInfo = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(SelectPage / 3, SelectPage % 3);
		Transform transform = this.TeamBtn.transform.FindChild("Class");
		// An all-empty team hides the rank badge, since there are no stats to rank.
		if (teamInfo.IsAllEmpty())
		{
			transform.gameObject.SetActive(false);
		}
		else
		{
			transform.gameObject.SetActive(true);
			float att = 0f;
			float ats = 0f;
			float dfs = 0f;
			float rls = 0f;
			float spd = 0f;
			// Totals the team's five attribute values, which GetRank turns into a rank sprite
			// name.
			SingletonMono<Managers>.I.UserInfo.GetAttributeTeamValue(deckIndex, SelectPage % 3, out att, out ats, out dfs, out rls, out spd);
			string rank = CFunc.GetRank(att, ats, dfs, rls, spd);
			transform.FindChild("Class").GetComponent<UISprite>().spriteName = rank;
			transform.FindChild("Class").GetComponent<UISprite>().MakePixelPerfect();
		}
		// Marks a card as leader when its account index equals the team's leaderIndex. Empty slots
		// (-1) are hidden by DefaultSetttingCard whatever the flag says.
		this.DefaultSetttingCard(0, teamInfo.mobAccountIndex0, teamInfo.mobAccountIndex0 == teamInfo.leaderIndex);
		this.DefaultSetttingCard(1, teamInfo.mobAccountIndex1, teamInfo.mobAccountIndex1 == teamInfo.leaderIndex);
		this.DefaultSetttingCard(2, teamInfo.mobAccountIndex2, teamInfo.mobAccountIndex2 == teamInfo.leaderIndex);
		this.DefaultSetttingCard(3, teamInfo.mobAccountIndex3, teamInfo.mobAccountIndex3 == teamInfo.leaderIndex);
	}
	
	/// <summary>
	/// Fills card slot slotIndex from the hero with this account ID. The card is hidden when the ID
	/// is -1, the hero is not found, or its mob info is missing.
	/// </summary>
	private void DefaultSetttingCard(int slotIndex, int MobAccountID, bool isLeader)
	{
		string name = string.Format("UICardItem{0}", slotIndex);
		GameObject gameObject = this.TeamBtn.FindChild(name).gameObject;
		if (MobAccountID == -1)
		{
			gameObject.SetActive(false);
			return;
		}
		UserManager.HeroInfo hero = SingletonMono<Managers>.I.UserInfo.GetHero(MobAccountID);
		if (hero == null)
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		MobData.MobInfo? mobInfo = MobData.I.GetMobInfo(hero.MobIndex);
		if (mobInfo != null)
		{
			Transform main = gameObject.transform.FindChild("main");
			Texture mainTexture = Resources.Load(CFunc.SetString(new string[]
			{
				"Image/Mon/Mon" + mobInfo.Value.Icon
			}), typeof(Texture)) as Texture;
			main.FindChild("Image").GetComponent<UITexture>().mainTexture = mainTexture;
			main.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mobInfo.Value.eProperty);
			main.FindChild("Info1").FindChild("Label").GetComponent<UILabel>().text = mobInfo.Value.Cost.ToString();
			main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Level") + hero.MobLevel.ToString();
			// At or above the basic max level, the level label turns red. It is never set back to
			// another colour here.
			if (hero.MobLevel >= EtcData.MonsterBasicMAXLevel)
			{
				main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;
			}
			Transform stars = main.FindChild("Stars");
			// Seven star objects; the first Rating of them are shown. A rating of 4 shows stars
			// 0–3 and hides 4–6.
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
			Transform leaderBg = main.FindChild("LeaderBg");
			// LeaderBg may be absent from the card prefab, so it is null-checked before use.
			if (leaderBg)
			{
				if (isLeader)
				{
					leaderBg.gameObject.SetActive(true);
					leaderBg.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Leader");
				}
				else
				{
					leaderBg.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Recomputes the action point cost label every frame so a timed AP event shows as soon as it
	/// starts. For example, a base cost of 10 with event value 2 shows "8" in green.
	/// </summary>
	private void Update()
	{
		if (SingletonMono<Managers>.I.TimeEvent.TimeEvents != null)
		{
			float eventValue = SingletonMono<Managers>.I.TimeEvent.TimeEvents.GetEventValue(TimeEventManager.TimeEventType.ActionPoint, TimeEventManager.TimeEventContents.DailyDungeon);
			if (eventValue > 0f)
			{
				this.doCount.text = ((float)EtcData.ConsumeAPDailyDungeon - eventValue).ToString();
				this.doCount.color = Color.green;
				if (!this.eventGo.activeSelf)
				{
					this.eventGo.SetActive(true);
				}
			}
			else
			{
				this.doCount.text = EtcData.ConsumeAPDailyDungeon.ToString();
				this.doCount.color = Color.white;
			}
		}
		else
		{
			// eventGo is hidden only on this path, where no time-event table exists.
			this.doCount.text = EtcData.ConsumeAPDailyDungeon.ToString();
			this.doCount.color = Color.white;
			if (this.eventGo.activeSelf)
			{
				this.eventGo.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Routes every button on the panel by the name of UIButton.current.
	/// </summary>
	public void OnBtnClick()
	{
		// Start checks run in this order: empty team, daily join limit, action points, hero
		// inventory overflow. The first failure shows a popup and returns without sending
		// anything.
		if (UIButton.current.name.Equals("StartBtn"))
		{
			int deckSlot = this._dungeonSelectSlot / 3;
			int teamSlot = this._dungeonSelectSlot % 3;
			UserManager.teamInfo teamInfo = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(deckSlot, teamSlot);
			if (teamInfo.IsAllEmpty())
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_48"), LangData.Get("Text_200"), delegate(bool result)
				{
				}, string.Empty, string.Empty, string.Empty);
				return;
			}
			if (SingletonMono<Managers>.I.UserInfo.DailyJoinCount >= SingletonMono<Managers>.I.UserInfo.DailyMaxJoinCount)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.DungeonIn, LangData.Get("Text_71"), LangData.Get("Text_466"), delegate(bool result)
				{
				}, string.Empty, string.Empty, string.Empty);
				return;
			}
			int consumeAP = EtcData.ConsumeAPDailyDungeon;
			if (SingletonMono<Managers>.I.TimeEvent.TimeEvents != null)
			{
				float eventValue = SingletonMono<Managers>.I.TimeEvent.TimeEvents.GetEventValue(TimeEventManager.TimeEventType.ActionPoint, TimeEventManager.TimeEventContents.DailyDungeon);
				if (eventValue > 0f)
				{
					// The cast truncates the event value, so 2.7 takes off 2 AP from the required
					// cost.
					consumeAP -= (int)eventValue;
				}
			}
			if (SingletonMono<Managers>.I.UserInfo.CurrentActionPoint < consumeAP)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.DungeonIn, LangData.Get("Text_48"), LangData.Get("Text_467"), delegate(bool result)
				{
					if (result)
					{
						CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
						CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
					}
				}, string.Empty, string.Empty, string.Empty);
				return;
			}
			// Starting is blocked while the hero count exceeds the inventory capacity; the Yes
			// choice opens team setting.
			if (SingletonMono<Managers>.I.UserInfo.Heros.Count > SingletonMono<Managers>.I.UserInfo.CurrentHeroInvenCount)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.DungeonIn, LangData.Get("Text_48"), LangData.Get("Text_986"), delegate(bool result)
				{
					if (result)
					{
						CFunc.GetUICM().SetUICommand(UIManager.UICommand.TeamSetting, EUtil.MainUIMode.TopMenu);
					}
				}, string.Empty, string.Empty, string.Empty);
				return;
			}
			SingletonMono<Managers>.I.UserInfo.isDungeonRePlay = false;
			// Sends the start request with the current difficulty; only Diff varies among the
			// arguments passed here.
			SingletonMono<Managers>.I.Web.SendStartcontent(0, EUtil.DungeonType.Daily, 0, this.Diff, 0, 0, 0);
			return;
		}
		else
		{
			// Each difficulty button saves its choice to options, so the next Start restores it.
			if (UIButton.current.name.Equals("Easy"))
			{
				this.Diff = 0;
				CFunc.GetOption().SaveDailyDungeonDifficulty(this.Diff);
				this.SelectDiffImage(this.Diff);
				return;
			}
			if (UIButton.current.name.Equals("Normal"))
			{
				this.Diff = 1;
				CFunc.GetOption().SaveDailyDungeonDifficulty(this.Diff);
				this.SelectDiffImage(this.Diff);
				return;
			}
			if (UIButton.current.name.Equals("Hard"))
			{
				this.Diff = 2;
				CFunc.GetOption().SaveDailyDungeonDifficulty(this.Diff);
				this.SelectDiffImage(this.Diff);
				return;
			}
			// Moving left stops at slot 0 and right stops at slot 8; the slot does not wrap
			// around.
			if (UIButton.current.name.Equals("LeftBtn"))
			{
				if (this._dungeonSelectSlot == 0)
				{
					return;
				}
				this._dungeonSelectSlot--;
				if (this._dungeonSelectSlot < 0)
				{
					this._dungeonSelectSlot = 0;
				}
				this.ChangeTeamSelect(this._dungeonSelectSlot);
				return;
			}
			else
			{
				if (UIButton.current.name.Equals("RightBtn"))
				{
					if (this._dungeonSelectSlot == 8)
					{
						return;
					}
					this._dungeonSelectSlot++;
					if (this._dungeonSelectSlot > 8)
					{
						this._dungeonSelectSlot = 8;
					}
					this.ChangeTeamSelect(this._dungeonSelectSlot);
					return;
				}
				else if (UIButton.current.gameObject.name.Equals("tipBtn"))
				{
					// The tip popup is opened with content id 6 and anchored to the pressed
					// button.
					UITutorialDescPopup.SetActive(true, 6, UIButton.current.gameObject);
				}
				else if (UIButton.current.gameObject.name.Equals("ShowVideoBtn"))
				{
					SingletonMono<Managers>.I.AdsMgr.ShowVideo(AdsManager.AdsZoneType.DailyDungeon, 0, 0);
				}
			}
		}
	}
	
	/// <summary>
	/// Moves into the battle for dungeon DayDungeonIndex. It saves the current deck/team split,
	/// sets battle and map state from Diff, then changes stage and destroys this panel.
	/// GetDungeon(...).Value requires the index to exist in DailyDungeonData.
	/// </summary>
	public void SetDungeonIn(int DayDungeonIndex)
	{
		this.SelectDungeon = DayDungeonIndex;
		this.dInfo = DailyDungeonData.I.GetDungeon(this.SelectDungeon).Value;
		int deckSlot = this._dungeonSelectSlot / 3;
		int teamSlot = this._dungeonSelectSlot % 3;
		CFunc.GetOption().SaveBattleDeckTeam(deckSlot, teamSlot);
		SingletonMono<Managers>.I.Battle.DungeonType = EUtil.DungeonType.Daily;
		SingletonMono<Managers>.I.Battle.MainBattleType = EUtil.BattleType.Dungeon;
		string BGName = string.Empty;
		// If Diff were outside 0–2, CurrentMapID would stay unchanged and BGName would stay empty.
		if (this.Diff == 0)
		{
			SingletonMono<Managers>.I.Map.CurrentMapID = this.dInfo.Easy_MapIndex;
			BGName = this.dInfo.Easy_Mapimage;
		}
		else if (this.Diff == 1)
		{
			SingletonMono<Managers>.I.Map.CurrentMapID = this.dInfo.Normal_MapIndex;
			BGName = this.dInfo.Normal_Mapimage;
		}
		else if (this.Diff == 2)
		{
			SingletonMono<Managers>.I.Map.CurrentMapID = this.dInfo.Hard_MapIndex;
			BGName = this.dInfo.Hard_Mapimage;
		}
		CFunc.eGameMode = EUtil.GameMode.Run;
		SingletonMono<Managers>.I.Map.CurrentDungeonDiff = this.Diff;
		SingletonMono<Managers>.I.Map.CurrentDungeonIndex = this.SelectDungeon;
		SingletonMono<Managers>.I.Battle.IsQuest = false;
		SingletonMono<Managers>.I.Map.IsBossMap = false;
		// The run counts as quest progress only when the current quest's type is "Daily" and
		// CheckProcessExtraQuest allows it. In that case the extra-quest state is set to End.
		QuestData.QuestInfo? quest = QuestData.I.GetQuest(SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex);
		if (quest != null && quest.Value.type.Equals("Daily") && SingletonMono<Managers>.I.QuestMgr.CheckProcessExtraQuest())
		{
			SingletonMono<Managers>.I.QuestMgr.IsProcessQuest = EUtil.ExtraQuestType.End;
			SingletonMono<Managers>.I.Battle.IsQuest = true;
		}
		// Stage change and menu close happen before Destroy, and Destroy takes effect only after
		// this frame, so the rest of the method still runs on a live object.
		SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.BattleZone, BGName, EUtil.BGType.Black);
		CFunc.GetUICM().AllClose(UIManager.CloseMenuType.DungeonBattle);
		UnityEngine.Object.Destroy(base.gameObject);
	}
	
	/// <summary>
	/// The chosen difficulty gets its "01" sprite and the other two get "00". MakePixelPerfect
	/// resizes each background to its new sprite. Values other than 0–2 leave the buttons as they
	/// are.
	/// </summary>
	private void SelectDiffImage(int i)
	{
		Transform transform = this.tMid.FindChild("Level");
		if (i == 0)
		{
			transform.FindChild("Easy").GetComponent<UIButton>().normalSprite = "button_easy01";
			transform.FindChild("Easy").FindChild("Background").GetComponent<UISprite>().spriteName = "button_easy01";
			transform.FindChild("Easy").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			transform.FindChild("Normal").GetComponent<UIButton>().normalSprite = "button_normal00";
			transform.FindChild("Normal").FindChild("Background").GetComponent<UISprite>().spriteName = "button_normal00";
			transform.FindChild("Normal").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			transform.FindChild("Hard").GetComponent<UIButton>().normalSprite = "button_hard00";
			transform.FindChild("Hard").FindChild("Background").GetComponent<UISprite>().spriteName = "button_hard00";
			transform.FindChild("Hard").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			return;
		}
		if (i != 1)
		{
			if (i != 2)
			{
				return;
			}
			transform.FindChild("Easy").GetComponent<UIButton>().normalSprite = "button_easy00";
			transform.FindChild("Easy").FindChild("Background").GetComponent<UISprite>().spriteName = "button_easy00";
			transform.FindChild("Easy").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			transform.FindChild("Normal").GetComponent<UIButton>().normalSprite = "button_normal00";
			transform.FindChild("Normal").FindChild("Background").GetComponent<UISprite>().spriteName = "button_normal00";
			transform.FindChild("Normal").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			transform.FindChild("Hard").GetComponent<UIButton>().normalSprite = "button_hard01";
			transform.FindChild("Hard").FindChild("Background").GetComponent<UISprite>().spriteName = "button_hard01";
			transform.FindChild("Hard").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			return;
		}
		else
		{
			transform.FindChild("Easy").GetComponent<UIButton>().normalSprite = "button_easy00";
			transform.FindChild("Easy").FindChild("Background").GetComponent<UISprite>().spriteName = "button_easy00";
			transform.FindChild("Easy").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			transform.FindChild("Normal").GetComponent<UIButton>().normalSprite = "button_normal01";
			transform.FindChild("Normal").FindChild("Background").GetComponent<UISprite>().spriteName = "button_normal01";
			transform.FindChild("Normal").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			transform.FindChild("Hard").GetComponent<UIButton>().normalSprite = "button_hard00";
			transform.FindChild("Hard").FindChild("Background").GetComponent<UISprite>().spriteName = "button_hard00";
			transform.FindChild("Hard").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			return;
		}
	}
	
	/// <summary>
	/// Refreshes the shared join count label and hides the video button once DailyDungeonVideoCount
	/// is no longer zero. Unlike InitData, it does not check whether an ad is ready.
	/// </summary>
	public void SuccessVideo()
	{
		Transform transform = this.tMid.FindChild("Level");
		transform.FindChild("cnt").GetComponent<UILabel>().text = LangData.Get("Text_464") + " : " + SingletonMono<Managers>.I.UserInfo.DailyJoinCount.ToString() + "/" + SingletonMono<Managers>.I.UserInfo.DailyMaxJoinCount.ToString();
		base.transform.FindChild("BottomR").FindChild("ShowVideoBtn").gameObject.SetActive(SingletonMono<Managers>.I.UserInfo.DailyDungeonVideoCount == 0);
	}
}
