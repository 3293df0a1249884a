/*
 * Tracks which full-screen popup menu is open, switches the many panel singletons on and off to
 * match it, and keeps a stack of earlier menus so the back button can step back through them.
 * Callers store selections such as the chapter, dungeon, guild or card in this object, then call
 * SetUICommand. SetUICommand hides the village or lobby HUD, shows the back button and calls
 * ChangeUI, and may open extra panels. ChangeUI pushes or trims the stack and activates exactly
 * the panels listed for the new menu. BackMenu pops the stack and replays ChangeUI with isBack
 * set. AllClose empties the stack, restores the HUD and resets the selections.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 팝업 UI 들을 관리하는 매니저.
/// </summary>
public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Screens that ChangeUI can show. None means no popup is open. _currentMenu holds None at
	/// start and after AllClose, so the first forward ChangeUI pushes None onto the stack, and
	/// BackMenu treats a popped None as the signal to close everything.
	/// </summary>
	public enum UIMenu
	{
		None = -1, DeckManager, TeamManager, CardInfo, CardEnchantMenu, TeamInfo, CardLevelup, CardCompose,
		CardTranscendence, CardEvolution, EnchantCardSelect, GuildMain, GuildList, GuildInfo, GuildRankingList,
		GuildBattle, GuildMgr, GuildRecord, ItemList, UserInfo, GuildBattleInfo, MasterSelect, DungeonMain,
		DungeonDetail, DungeonBattleReady, TournamentMain, TournamentRanking, TournamentReady, MailBox, HeroBook,
		HeroBookInfo, HeroBookDungeon, Manufacture, PvpBattle, BossRaid, FriendList, PvpFriendList, Shop,
        SpecialShop, PieceDungeon, PieceDungeonBattleReady, DailyDungeonBattleReady, Assignment, PvpRanking, ManufactureList, EvolutionInfo, MyInfo, StickerOption, StickerList
	}

	/// <summary>
	/// 카드 정렬기준.
	/// </summary>
	public enum SortFirstMode
	{
		HighCost,
		LowCost,
		HighLevel,
		LowLevel,
        HighRating,
        LowRating,
	}

	/// <summary>
	/// 카드 정렬기준.
	/// </summary>
	public enum SortSecondMode
	{
		All,
		Attack,
		Defence,
        Rating,
        Level,
		Water,
        Fire,
        Wind,
        Land,
		/// <summary>
		/// None is the last member here, so its value is 9, unlike the None = -1 in the other enums
		/// of this class.
		/// </summary>
		None
	}

	/// <summary>
	/// UI 조작 명령어.
	/// </summary>
	public enum UICommand
	{
		None = -1,
		/// <summary>
		/// The ordinals do not match UIMenu: TeamSetting is 0 here while DeckManager is 0 there,
		/// and this enum has extra commands such as RefreshCardList and TeamInfoChange.
		/// SetUICommand therefore maps each command to a menu case by case, and values must never
		/// be cast between the two enums.
		/// </summary>
		TeamSetting,
		SelectCardInfo,
		DeckSetting,
		InsertTeam,
		EnchantMenu,
		/// <summary>
		/// Handled in SetUICommand without calling ChangeUI, so the current menu and the stack stay
		/// as they are. Only an already active card list is refreshed.
		/// </summary>
		RefreshCardList,
		ChangeMaster,
		UpgradeMaster,
		TeamInfoChange,
		CardLevelup,
		CardCompose,
		CardTranscendence,
		CardEvolution,
		EnchantCardSelect,
		GuildMain,
		GuildList,
		GuildInfo,
		GuildRankingList,
		GuildBattle,
		GuildMgr,
		GuildRecord,
		ItemList,
		UserInfo,
		GuildBattleInfo,
		MasterSelect,
		DungeonMain,
        DungeonDetail,
        DungeonBattleReady,
        TournamentMain,
        TournamentRanking,
        TournamentReady,
        MailBox,
        HeroBook,
        HeroBookInfo,
        HeroBookDungeon,
        Manufacture,
        PvpBattle,
        BossRaid,
        FriendList,
        PvpFriendList,
		Shop,
        SpecialShop,
        PieceDungeon,
        PieceDungeonBattleReady,
        DailyDungeonBattleReady,
		Assignment,
        PvpRanking,
        ManufactureList,
        EvolutionInfo,//=48
		MyInfo,
		StickerOption,
		StickerList,
	}

	/// <summary>
	/// The menu shown now. ChangeUI writes it, and BackMenu switches on it to let the open panel
	/// handle back first.
	/// </summary>
	private UIMenu _currentMenu = UIMenu.None;
	/// <summary>
	/// True when at least one earlier menu can be returned to. BackMenu closes everything when this
	/// is false.
	/// </summary>
	public bool IsInStackMenu { get { return uiMenuStack.Count > 0; } }

	/// <summary>
	/// Found under Panel/BackBtn in Start. Shown by SetUICommand and hidden by Start and AllClose.
	/// </summary>
	public GameObject backButton;
	/// <summary>
	/// Decides which guild UIGuildInfo opens with. BackMenu forces it back to My before reopening
	/// GuildInfo.
	/// </summary>
	public EUtil.GetGuildType gType = EUtil.GetGuildType.My;
	/// <summary>
	/// Guild index for GuildInfo and GuildBattleInfo, with -1 meaning none. The GuildBattleInfo
	/// back path compares it with the own and enemy guild indexes and then resets it to -1.
	/// </summary>
	public int SelectGuild = -1;
	public int SelectGuildUser = -1;
	/// <summary>
	/// Passed on to UIManufacture.SetActive when the manufacture panel changes state.
	/// </summary>
	public UIManager.UICommand BeforeUI = UIManager.UICommand.None;

	/// <summary>
	/// Menus to return to, with the most recent on top. It may hold None at the bottom. ChangeUI
	/// pushes or trims it, BackMenu pops it, and AllClose clears it.
	/// </summary>
	Stack<UIMenu> uiMenuStack = new Stack<UIMenu>();
	/// <summary>
	/// Last command given to SetUICommand. The switch there reads this field, and InitValues resets
	/// it to None.
	/// </summary>
	private UICommand _currentComand = UICommand.None;

	private int nSelectDeck = 0;
	public int SelectDeck
	{
		get { return nSelectDeck; }
		set
		{
			// Values outside 0 to 3 are ignored silently. Setting 5 leaves the previous deck
			// selected.
			if(value >= 0 && value <= 3)
			{
				nSelectDeck = value;
			}
		}
	}

    /// <summary>
    /// Uses UIHeroBook's own sort enums, not this class's SortFirstMode and SortSecondMode. It is
    /// handed to UIHeroBook.SetActive when the hero book opens.
    /// </summary>
    private UIHeroBook.SortFirstMode nSelectRating;
    public UIHeroBook.SortFirstMode SelectRating
    {
        get { return nSelectRating; }
        set { nSelectRating = value; }
    }

    private UIHeroBook.SortSecondMode nSelectProperty;
    public UIHeroBook.SortSecondMode SelectProperty
    {
        get { return nSelectProperty; }
        set { nSelectProperty = value; }
    }

	private int nSelectTeam = 0;
	public int SelectTeam
	{
		get { return nSelectTeam; }
		set
		{
			// Same 0 to 3 range as SelectDeck. Out-of-range values are dropped.
			if(value >= 0 && value <= 3)
			{
				nSelectTeam = value;
			}
		}
	}

	/// <summary>
	/// Read by ChangeUI when DungeonDetail or DungeonBattleReady is switched on, so it must be set
	/// before the command is sent.
	/// </summary>
	private int nSelectChapter = 0;
	public int SelectChapter
	{
		get { return nSelectChapter; }
		set { nSelectChapter = value; }
	}

	/// <summary>
	/// Passed to the dungeon, piece dungeon and daily dungeon battle-ready panels when they are
	/// switched on.
	/// </summary>
	private int nSelectDungeon = 0;
	public int SelectDungeon
	{
		get { return nSelectDungeon; }
		set { nSelectDungeon = value; }
	}

	/// <summary>
	/// The card the card screens work on. TeamSetting and BackMenu to TeamManager clear it, and the
	/// levelup, compose, transcendence and evolution panels are opened with it.
	/// </summary>
	private UserManager.HeroInfo pSelectInfo = null;
	public UserManager.HeroInfo SelectInfo
    {
        get { return pSelectInfo; }
        set { pSelectInfo = value; }
    }

    /// <summary>
    /// Index handed to UIManufactureList when that panel is switched on. It starts at -1.
    /// </summary>
    private int pSelectMIndex = -1;
    public int SelectMIndex
    {
        get { return pSelectMIndex; }
        set { pSelectMIndex = value; }
    }

	/// <summary>
	/// Card list sort defaults. InitValues restores both of them to HighRating and All.
	/// </summary>
	private UIManager.SortFirstMode sortFMode = UIManager.SortFirstMode.HighRating;
	public UIManager.SortFirstMode SortFMode
	{
		get { return sortFMode;	}
		set { sortFMode = value; }
	}

	private UIManager.SortSecondMode sortSMode = UIManager.SortSecondMode.All;
	public UIManager.SortSecondMode SortSMode
	{
		get { return sortSMode; }
		set { sortSMode = value; }
	}

	private int nSelectTournamentIndex = 0;
	public int SelectTournamentIndex
	{
		get { return nSelectTournamentIndex; }
		set { nSelectTournamentIndex = value; }
	}

	private int nSelectTournamentNpc = 0;
	public int SelectTournamentNpc
	{
		get { return nSelectTournamentNpc; }
		set { nSelectTournamentNpc = value; }
	}

    private bool isDefaultRankingList = true;
    public bool IsDefaultRankingList
    {
        get { return isDefaultRankingList; }
        set { isDefaultRankingList = value; }
    }

	/// <summary>
	/// Shared index handed to the hero book info, hero book dungeon, manufacture and evolution info
	/// panels when each is switched on.
	/// </summary>
	private int nSelectHeroBookIndex = 0;
	public int SelectHeroBookIndex
	{
		get { return nSelectHeroBookIndex; }
		set { nSelectHeroBookIndex = value; }
	}

    /// <summary>
    /// Mode handed to UIHeroBook on activation. BackMenu resets it to 0 when the stack runs out at
    /// None.
    /// </summary>
    private int nSelectDicMode = 0;
    public int SelectDicMode
    {
        get { return nSelectDicMode; }
        set { nSelectDicMode = value; }
    }

    /// <summary>
    /// Tab that the mail box opens on. It is only applied when UIMailBox changes from off to on.
    /// </summary>
    public int SelectPostBoxTab = 0;

	void Start()
	{
		// Needs a child Panel containing BackBtn. If either is missing, the chain fails here, and
		// SetUICommand and AllClose depend on backButton being set.
		backButton = transform.FindChild("Panel").FindChild("BackBtn").gameObject;
		backButton.SetActive(false);
	}

	void Update () {

	}

	/// <summary>
	/// Resets only the deck, team, selected card, sort modes and command. Chapter, dungeon, guild,
	/// tournament, hero book and tab selections keep their values across AllClose.
	/// </summary>
	public void InitValues()
	{
		nSelectDeck = 0;
		nSelectTeam = 0;
		pSelectInfo = null;
		sortFMode = UIManager.SortFirstMode.HighRating;
		sortSMode = UIManager.SortSecondMode.All;
		_currentComand = UIManager.UICommand.None;
	}

	public EUtil.ExitType exitType = EUtil.ExitType.Outside;

	/// <summary>
	/// 뒤로가기.
	/// </summary>
	public void BackMenu()
	{
		// The card list is given its own back step first, whatever menu is open, and its result is
		// not checked.
		if(UICardList.GetActive())
		{
			UICardList.GetInst().Back();
		}

		// For these menus the open panel handles back first. When its Back returns false, the
		// panel has handled the step itself, so the method returns without touching the stack. The
		// check runs only when the panel is active.
		switch(_currentMenu)
		{
			case UIMenu.TeamManager:
				if(UITeamSetting.GetActive()) { if(!UITeamSetting.GetInst().Back()) { return; } }
				break;

			case UIMenu.DeckManager:
				if(UIDeckSetting.GetActive()) { if(!UIDeckSetting.GetInst().Back()) { return; } }
				break;

			case UIMenu.MyInfo:
			case UIMenu.UserInfo:
				if(UIUserInfo.GetActive()) { if(!UIUserInfo.GetInst().Back()) { return; } }
				break;

			case UIMenu.GuildMain:
				if(UIGuild.GetActive()) { if(!UIGuild.GetInst().Back()) { return; } }
				break;

			case UIMenu.GuildBattle:
				if(UIGuildBattle.GetActive())
				{
					if(!UIGuildBattle.GetInst().Back())
					{
						return;
					}
				}
				break;

			case UIMenu.Manufacture:
				if(UIManufacture.GetActive()) { if(!UIManufacture.GetInst().Back()) { return; } }
				break;

            // These four call Back without checking that the panel is active and ignore the
            // result, so the stack is always popped afterwards.
            case UIMenu.PvpRanking:
                UIPvpRanking.GetInst().Back();
                break;

            case UIMenu.Shop:
                UIShop.GetInst().Back();
                break;

            case UIMenu.SpecialShop:
                UISpecialShop.GetInst().Back();
                break;

            case UIMenu.HeroBook:
                UIHeroBook.GetInst().Back();
                break;
            
			default:
				break;
		}

		// An empty stack means the current menu was opened straight from the HUD, so back closes
		// everything.
		if(!IsInStackMenu)
		{
			AllClose();
		}
		else
		{
			UIMenu beforeMenu = uiMenuStack.Pop();

			// A CardInfo entry is skipped when the card selection reported by CFunc.GetUICM() is
			// null, and the next entry is popped instead. For a stack of CardInfo, TeamManager,
			// None with no card selected, the method returns to TeamManager.
			if(beforeMenu == UIMenu.CardInfo && CFunc.GetUICM().SelectInfo == null)
			{
				beforeMenu = uiMenuStack.Pop();
			}

			// None marks the bottom of the stack, where the first popup was opened from the HUD.
			// Reaching it closes everything.
			if(beforeMenu == UIMenu.None)
			{
				nSelectDicMode = 0;
				AllClose();
				return;
			}

			switch(beforeMenu)
			{
				// isBack is true in every case below, so ChangeUI does not push the menu being
				// left, and the stack shrinks by one entry per back press.
				case UIMenu.CardInfo:
					ChangeUI(UIMenu.CardInfo, true);
					UICardInfos.GetInst().Open();
					UICardList.GetInst().Open(UICardList.SlotState.None);
					break;

				case UIMenu.TeamManager:
					// Clears the selected card before the team screen and card list reopen,
					// matching the forward TeamSetting path.
					pSelectInfo = null;
					ChangeUI(UIMenu.TeamManager, true);
					UITeamSetting.GetInst().Open(UITeamSetting.eTeamSettingType.None);
					UICardList.GetInst().Open(UICardList.SlotState.None);
					break;

				case UIMenu.EnchantCardSelect:
					ChangeUI(UIMenu.EnchantCardSelect, true);
					UICardList.GetInst().Open(UICardList.SlotState.None);
					UIEnchantInfo.GetInst().Open();
					break;

				case UIMenu.DungeonDetail:
					ChangeUI(UIMenu.DungeonDetail, true);
					break;

				case UIMenu.DeckManager:
					ChangeUI(UIMenu.DeckManager, true);
					UIDeckSetting.GetInst().Open();
					UIMasterInfo.GetInst().Open();
					break;

				case UIMenu.CardEnchantMenu:
					ChangeUI(UIMenu.CardEnchantMenu, true);
					UICardInfos.GetInst().Open();
					UICardEnchantMenu.GetInst().Open();
					break;

				case UIMenu.GuildMain:
					ChangeUI(UIMenu.GuildMain, true);
					break;

				case UIMenu.GuildList:
					ChangeUI(UIMenu.GuildList, true);
					UIGuildlist.SetActive(true);
					break;

				case UIMenu.GuildRankingList:
					ChangeUI(UIMenu.GuildRankingList, true);
					UIGuildRankingList.SetActive(true);
					break;

				case UIMenu.GuildInfo:
                    // Returning to GuildInfo always shows the player's own guild type, with
                    // whatever SelectGuild still holds.
                    gType = EUtil.GetGuildType.My;
					ChangeUI(UIMenu.GuildInfo, true);
					UIGuildInfo.GetInst().Open(gType, SelectGuild);
					break;

				case UIMenu.GuildBattle:
					ChangeUI(UIMenu.GuildBattle, true);
					break;

				case UIMenu.GuildBattleInfo:

                    // Chooses the tab from SelectGuild. The own guild's index gives MyGuildInfo,
                    // the enemy's gives EnemyGuildInfo, and anything else, including -1, gives
                    // BattleInfo.
                    UIGuildBattleInfo.Tab tab = UIGuildBattleInfo.Tab.BattleInfo;
                    if (SelectGuild == SingletonMono<Managers>.I.Guild.MyGuild.Index)
                        tab = UIGuildBattleInfo.Tab.MyGuildInfo;
                    else if(SelectGuild == SingletonMono<Managers>.I.Guild.EnemyGuild.Index)
                        tab = UIGuildBattleInfo.Tab.EnemyGuildInfo;

					ChangeUI(UIMenu.GuildBattleInfo, true);
					UIGuildBattleInfo.GetInst().Open(tab);
					// Cleared after use, so a later return does not reuse the stale guild.
					SelectGuild = -1;
					break;

				case UIMenu.DungeonMain:
					ChangeUI(UIMenu.DungeonMain, true);
					break;

				case UIMenu.GuildRecord:
					ChangeUI(UIMenu.GuildRecord, true);
					break;

				case UIMenu.TournamentMain:
					ChangeUI(UIMenu.TournamentMain, true);
					break;

				case UIMenu.TournamentRanking:
					ChangeUI(UIMenu.TournamentRanking, true);
					break;

				case UIMenu.TournamentReady:
					ChangeUI(UIMenu.TournamentReady, true);
					break;

				case UIMenu.HeroBook:
					ChangeUI(UIMenu.HeroBook, true);
					break;

				case UIMenu.HeroBookInfo:
					ChangeUI(UIMenu.HeroBookInfo, true);
					break;

				case UIMenu.HeroBookDungeon:
					ChangeUI(UIMenu.HeroBookDungeon, true);
					break;

				case UIMenu.Manufacture:
					ChangeUI(UIMenu.Manufacture, true);
					break;

				case UIMenu.PvpBattle:
					ChangeUI(UIMenu.PvpBattle, true);
					break;

				case UIMenu.BossRaid:
					ChangeUI(UIMenu.BossRaid, true);
					break;

				case UIMenu.FriendList:
					ChangeUI(UIMenu.FriendList, true);
					break;

                case UIMenu.PvpFriendList:
                    ChangeUI(UIMenu.PvpFriendList, true);
                    break;

                case UIMenu.PieceDungeon:
                    ChangeUI(UIMenu.PieceDungeon, true);
                    break;

                case UIMenu.PieceDungeonBattleReady:
                    ChangeUI(UIMenu.PieceDungeonBattleReady, true);
                    break;

                case UIMenu.DailyDungeonBattleReady:
                    ChangeUI(UIMenu.DailyDungeonBattleReady, true);
                    break;

                case UIMenu.PvpRanking:
                    ChangeUI(UIMenu.PvpRanking, true);
                    break;

                case UIMenu.ManufactureList:
                    ChangeUI(UIMenu.ManufactureList, true);
                    break;

				// 카드 강화 Start

				case UIMenu.DungeonBattleReady:
					ChangeUI(UIMenu.DungeonBattleReady, true);
					break;

				case UIMenu.CardTranscendence:
					ChangeUI(UIMenu.CardTranscendence, true);
					// ChangeUI has just activated this panel and the card list for this menu.
					// These checks then pass only if activation succeeded, and each panel reopens
					// with SelectInfo and the matching slot state.
					if(UICardTranscendence.GetActive())
					{
						UICardTranscendence.GetInst().Open(SelectInfo);
					}
					if(UICardList.GetActive())
					{
						UICardList.GetInst().Open(UICardList.SlotState.Transcendence);
					}
					break;

				case UIMenu.CardLevelup:
					ChangeUI(UIMenu.CardLevelup, true);
					if(UICardLevelup.GetActive())
					{
						UICardLevelup.GetInst().Open(SelectInfo);
					}
					if(UICardList.GetActive())
					{
						UICardList.GetInst().Open(UICardList.SlotState.Levelup);
					}
					break;

				case UIMenu.CardCompose:
					ChangeUI(UIMenu.CardCompose, true);
					if(UICardCompose.GetActive())
					{
						UICardCompose.GetInst().Open(SelectInfo);
					}
					if(UICardList.GetActive())
					{
						UICardList.GetInst().Open(UICardList.SlotState.Compose);
					}
					break;

				case UIMenu.CardEvolution:
					ChangeUI(UIMenu.CardEvolution, true);
					if(UICardEvolution.GetActive())
					{
						UICardEvolution.GetInst().Open(SelectInfo);
					}
					if(UICardList.GetActive())
					{
						UICardList.GetInst().Open(UICardList.SlotState.Evolution);
					}
					break;

				// 카드 강화 End
				case UIMenu.MyInfo:
					ChangeUI(UIMenu.MyInfo, true);
					break;
				case UIMenu.StickerOption:
					ChangeUI(UIMenu.StickerOption, true);
					break;

				case UIMenu.ItemList:
					ChangeUI(UIMenu.ItemList, true);
					break;

				case UIMenu.StickerList:
					ChangeUI(UIMenu.StickerList, true);
					break;
				
                case UIMenu.SpecialShop:
                	ChangeUI(UIMenu.SpecialShop, true);
                	break;

				case UIMenu.Assignment:
					ChangeUI(UIMenu.Assignment, true);
					break;
				case UIMenu.MailBox:
					ChangeUI(UIMenu.MailBox, true);
					break;
				case UIMenu.UserInfo:
					ChangeUI(UIMenu.UserInfo, true);
					break;
				case UIMenu.Shop:
					ChangeUI(UIMenu.Shop, true);
					break;
				case UIMenu.EvolutionInfo:
					ChangeUI(UIMenu.EvolutionInfo, true);
					break;
				case UIMenu.GuildMgr:
					ChangeUI(UIMenu.GuildMgr, true);
					break;
				case UIMenu.MasterSelect:
					ChangeUI(UIMenu.MasterSelect, true);
					break;


                default:
                    // Menus with no case, such as TeamInfo, are logged. The popped entry is lost,
                    // and the current menu stays where it was.
                    Debug.LogError("No case " + beforeMenu.ToString());
			        break;
			}
		}
	}

	/// <summary>
	/// 외부에서 UI 기능을 동작시키는 함수.
	/// </summary>
	/// <param name="cmd">What will you do?</param>
	public void SetUICommand(UICommand cmd, EUtil.MainUIMode mainuiMode = EUtil.MainUIMode.TopMenu)
	{
		// Entry point for opening a menu from outside. It stores the command, sets the HUD mode,
		// shows the back button, then maps the command to a ChangeUI call and any panel Open
		// calls.
		_currentComand = cmd;

		// 빌리지는 밑에 UI 메뉴들 다 꺼준다.
		if(CFunc.eUIMode == EUtil.UIMode.Village)
		{
			if(UITalk.GetActive())
			{
				UITalk.SetActive(false);
			}

			// In village mode the village HUD is hidden for as long as a popup is up. AllClose
			// shows it again.
			CFunc.GetHUDC().SetVillageVisible(false);
		}

		// The map type, not eUIMode, decides which HUD mode is turned on. Other map types change
		// neither.
		if(SingletonMono<Managers>.I.Map.CurrentMapType == EUtil.MapType.Village)
		{
			CFunc.VillageUIMode(true);
		}
		else if(SingletonMono<Managers>.I.Map.CurrentMapType == EUtil.MapType.LobbyMain)
		{
			CFunc.MainUIMode(true);
		}

		// The back button is shown for every command, including those that do not change the menu.
		if(!backButton.activeSelf)
		{
			backButton.SetActive(true);
		}

		switch(_currentComand)
		{
			case UICommand.TeamSetting:
				ChangeUI(UIMenu.TeamManager);
				UITeamSetting.GetInst().Open(UITeamSetting.eTeamSettingType.None);
				// The selection is cleared after the team setting panel opens and before the card
				// list opens, so the list starts with no card selected.
				pSelectInfo = null;
				UICardList.GetInst().Open(UICardList.SlotState.None);
				break;

			case UICommand.SelectCardInfo:
				ChangeUI(UIMenu.CardInfo);
				UICardInfos.GetInst().Open();

				// Highlights the stored card in the list when one is set. With null, the list
				// opens with nothing selected.
				if(SelectInfo != null)
				{
					UICardList.GetInst().SelectCard(SelectInfo.MobAccountID, true);
				}
				break;

			case UICommand.InsertTeam:
				ChangeUI(UIMenu.TeamManager);
				UITeamSetting.GetInst().Open(UITeamSetting.eTeamSettingType.InsertTeam);

				if(SelectInfo != null)
				{
					UICardList.GetInst().SelectCard(SelectInfo.MobAccountID, true);
				}
				break;

			case UICommand.EnchantMenu:
				ChangeUI(UIMenu.CardEnchantMenu);
				UICardInfos.GetInst().Open();
				UICardEnchantMenu.GetInst().Open();
				break;

			case UICommand.RefreshCardList:
				if(UICardList.GetActive())
				{
					UICardList.GetInst().RefreshList();
				}
				break;

			case UICommand.DeckSetting:
				ChangeUI(UIMenu.DeckManager);
				UIMasterInfo.GetInst().Open();
				UIDeckSetting.GetInst().Open();
				break;

			case UICommand.TeamInfoChange:
				// Opens the team info panel directly, without ChangeUI. The current menu and stack
				// stay the same, so back acts on the menu underneath.
				UITeamInfo.GetInst().Open();
				break;

			// 카드 강화 Start
			case UICommand.CardLevelup:
				ChangeUI(UIMenu.CardLevelup);
				// ChangeUI has just switched this panel and the card list on. These guards keep
				// Open from running on a panel that did not activate.
				if(UICardLevelup.GetActive())
				{
					UICardLevelup.GetInst().Open(SelectInfo);
				}
				if(UICardList.GetActive())
				{
					UICardList.GetInst().Open(UICardList.SlotState.Levelup);
				}
				break;

			case UICommand.CardCompose:
				ChangeUI(UIMenu.CardCompose);
				if(UICardCompose.GetActive())
				{
					UICardCompose.GetInst().Open(SelectInfo);
				}
				if(UICardList.GetActive())
				{
					UICardList.GetInst().Open(UICardList.SlotState.Compose);
				}
				break;

			case UICommand.CardTranscendence:
				ChangeUI(UIMenu.CardTranscendence);
				if(UICardTranscendence.GetActive())
				{
					UICardTranscendence.GetInst().Open(SelectInfo);
				}
				if(UICardList.GetActive())
				{
					UICardList.GetInst().Open(UICardList.SlotState.Transcendence);
				}
				break;

			case UICommand.CardEvolution:
				ChangeUI(UIMenu.CardEvolution);
				if(UICardEvolution.GetActive())
				{
					UICardEvolution.GetInst().Open(SelectInfo);
				}
				if(UICardList.GetActive())
				{
					UICardList.GetInst().Open(UICardList.SlotState.Evolution);
				}
				break;

			case UICommand.EnchantCardSelect:
				ChangeUI(UIMenu.EnchantCardSelect);
				if(UICardList.GetActive())
				{
					UICardList.GetInst().Open(UICardList.SlotState.None);
				}
				if(UIEnchantInfo.GetActive())
				{
					UIEnchantInfo.GetInst().Open();
				}
				break;
			// 카드 강화 End
			case UICommand.GuildMain:
				ChangeUI(UIMenu.GuildMain);
				break;

			case UICommand.GuildList:
				ChangeUI(UIMenu.GuildList);
				break;

			case UICommand.GuildInfo:
				ChangeUI(UIMenu.GuildInfo);
				// Uses gType and SelectGuild as the caller set them before sending the command.
				UIGuildInfo.GetInst().Open(gType, SelectGuild);
				break;

			case UICommand.GuildRankingList:
				ChangeUI(UIMenu.GuildRankingList);
				break;

			case UICommand.GuildBattle:
				ChangeUI(UIMenu.GuildBattle);
				break;

			case UICommand.GuildMgr:
				ChangeUI(UIMenu.GuildMgr);
				break;

			case UICommand.GuildRecord:
				ChangeUI(UIMenu.GuildRecord);
				break;

			case UICommand.ItemList:
				ChangeUI(UIMenu.ItemList);
				break;

			case UICommand.UserInfo:
				ChangeUI(UIMenu.UserInfo);
				break;

			case UICommand.GuildBattleInfo:
				ChangeUI(UIMenu.GuildBattleInfo);
				// The forward path always starts on the BattleInfo tab. Only the back path picks
				// the own or enemy tab.
				UIGuildBattleInfo.GetInst().Open(UIGuildBattleInfo.Tab.BattleInfo);
				break;

			case UICommand.MasterSelect:
				ChangeUI(UIMenu.MasterSelect);
				break;

			case UICommand.DungeonMain:
				ChangeUI(UIMenu.DungeonMain);
				break;

			case UICommand.DungeonDetail:
				ChangeUI(UIMenu.DungeonDetail);
				break;

            case UICommand.DungeonBattleReady:
                ChangeUI(UIMenu.DungeonBattleReady);
                break;

			case UICommand.TournamentMain:
				ChangeUI(UIMenu.TournamentMain);
				break;

			case UICommand.TournamentRanking:
				ChangeUI(UIMenu.TournamentRanking);
				break;

			case UICommand.TournamentReady:
				ChangeUI(UIMenu.TournamentReady);
				break;

			case UICommand.MailBox:
				ChangeUI(UIMenu.MailBox);
				break;

            case UICommand.HeroBook:
                ChangeUI(UIMenu.HeroBook);
                break;

            case UICommand.HeroBookInfo:
                ChangeUI(UIMenu.HeroBookInfo);
                break;

            case UICommand.HeroBookDungeon:
                ChangeUI(UIMenu.HeroBookDungeon);
                break;

            case UICommand.Manufacture:
                ChangeUI(UIMenu.Manufacture);
                break;

            case UICommand.PvpBattle:
                ChangeUI(UIMenu.PvpBattle);
                break;

            case UICommand.BossRaid:
                ChangeUI(UIMenu.BossRaid);
                break;

            case UICommand.FriendList:
                ChangeUI(UIMenu.FriendList);
                break;

            case UICommand.PvpFriendList:
                ChangeUI(UIMenu.PvpFriendList);
                break;

            case UICommand.Shop:
                ChangeUI(UIMenu.Shop);
                break;

            case UICommand.SpecialShop:
                ChangeUI(UIMenu.SpecialShop);
                break;

            case UICommand.PieceDungeon:
                ChangeUI(UIMenu.PieceDungeon);
                break;

            case UICommand.PieceDungeonBattleReady:
                ChangeUI(UIMenu.PieceDungeonBattleReady);
                break;

            case UICommand.DailyDungeonBattleReady:
                ChangeUI(UIMenu.DailyDungeonBattleReady);
                break;

			case UICommand.Assignment:
				ChangeUI(UIMenu.Assignment);
				break;

            case UICommand.PvpRanking:
                ChangeUI(UIMenu.PvpRanking);
                break;

            case UICommand.ManufactureList:
                ChangeUI(UIMenu.ManufactureList);
                break;
            case UICommand.EvolutionInfo:
                ChangeUI(UIMenu.EvolutionInfo);
                break;
			case UICommand.MyInfo:
				ChangeUI(UIMenu.MyInfo);
				break;
			case UICommand.StickerOption:
				ChangeUI(UIMenu.StickerOption);
				break;
			case UICommand.StickerList:
				ChangeUI(UIMenu.StickerList);
				break;
		}
	}

	/// <summary>
	/// UI Type 을 변경.
	/// </summary>
	/// <param name="eMenu">변경할 메뉴를 알려줌</param>
	/// <param name="isBack">현재 메뉴로 돌아가는지.</param>
	private void ChangeUI(UIMenu eMenu, bool isBack = false)
	{
		// 뒤로가기가 아니면 스택에 현재 상태 저장.
		if(isBack == false && _currentMenu != eMenu)
		{
            // 메뉴 코드가 들어가 있으면 해당 메뉴 시점까지 스택에서 뺌(이전 창에서 뒤로 가기 누르면 다시 별도 처리가 안 되도록)
            if (uiMenuStack.Contains(eMenu))
            {
                // Trims the stack down to and including the topmost copy of the target, so that
                // going back from the target skips screens already passed. The current menu is not
                // pushed in this branch.
                int nCnt = 0;
                // Stack.ToArray returns items in pop order, top first, so nCnt counts how many
                // pops reach the target.
                UIMenu[] temp = uiMenuStack.ToArray();
                foreach (UIMenu menu in temp)
                {
                    ++nCnt;
                    if (menu == eMenu)
                        break;
                }
                // With a stack of DungeonDetail, DungeonMain, None and the DungeonMain command,
                // the loop counts 2 and pops both, leaving only None below the new current menu.
                for (int i = 0; i < nCnt; ++i)
                    uiMenuStack.Pop();
            }
            else
            {
                // Normal forward move. The menu being left is saved so BackMenu can return to it.
                uiMenuStack.Push(_currentMenu);
            }                
		}
        // Set even when isBack is true or the menu is unchanged. Panels already in the right state
        // are not touched again below.
        _currentMenu = eMenu;

		// All flags start false, so any panel not named by the switch for the new menu is switched
		// off. With None, every panel is closed.
		bool isEnableMasterInfo = false;
		bool isEnableTeamInfo = false;
		bool isEnableDeckList = false;
		bool isEnableCardInfo = false;
		bool isEnableCardList = false;
		bool isEnableCardEnchantMenu = false;
		bool isEnableEnchantInfo = false;
		bool isEnableTeamChange = false;

		bool isEnableCardLevelup = false;
		bool isEnableCardCompose = false;
		bool isEnableCardTranscendence = false;
		bool isEnableCardEvolution = false;

		// 길드 관련.
		bool isEnableGuildMain = false;
		bool isEnableGuildList = false;
		bool isEnableGuildInfo = false;
		bool isEnableGuildRankingList = false;
		bool isEnableGuildBattle = false;
		bool isEnableGuildMgr = false;
		bool isEnableGuildRecord = false;

		bool enableItemList = false;

		bool isEnableUserInfo = false;

        bool isEnableGuildBattleInfo = false;

		bool isMasterSelect = false;

		bool isEnableDungeonMain = false;
        bool isEnableDungeonDetail = false;
        bool isEnableDungeonBattleReady = false;

		bool isEnableTournamentMain = false;
		bool isEnableTournamentRanking = false;
		bool isEnableTournamentReady = false;

		bool isEnableMailBox = false;

        bool isEnableHeroBook = false;
        bool isEnableHeroBookInfo = false;
        bool isEnableHeroBookDungeon = false;

        bool isEnableManufacture = false;

        bool isEnablePvpBattle = false;

		bool isEnableBossRaid = false;

        bool isEnableFriendList = false;
        bool isEnablePvpFriendList = false;

        bool isEnableShop = false;
        bool isEnableSpecialShop = false;

        bool isEnablePieceDungeon = false;
        bool isEnablePieceDungeonBattleReady = false;

        bool isEnableDailyDungeonBattleReady = false;

		bool isEnableAssignment = false;

        bool isEnablePvpRanking = false;

        bool isEnableManufactureList = false;
        bool isEnableEvolutionInfo = false;
		bool isEnableStickerOption = false;
		bool isEnableStickerList = false;
		// Each menu lists the panels it needs. Some menus share panels, for example the card list
		// is used by CardInfo, TeamManager, EnchantCardSelect and the four card growth menus.
		switch(_currentMenu)
        {
			// 카드 강화 Start

			case UIMenu.CardEnchantMenu:
				isEnableCardInfo = true;
				isEnableCardEnchantMenu = true;
				break;

            case UIMenu.CardInfo:
                isEnableCardInfo = true;
                isEnableCardList = true;
                break;

            case UIMenu.DeckManager:
                isEnableMasterInfo = true;
                isEnableDeckList = true;
                break;

            case UIMenu.TeamManager:
                isEnableTeamInfo = true;
                isEnableCardList = true;
                break;

			case UIMenu.TeamInfo:
				isEnableTeamInfo = true;
				isEnableTeamChange = true;
				break;

            case UIMenu.CardLevelup:
                isEnableCardList = true;
                isEnableCardLevelup = true;
                break;

            case UIMenu.CardCompose:
                isEnableCardList = true;
                isEnableCardCompose = true;
                break;

			case UIMenu.CardTranscendence:
				isEnableCardList = true;
				isEnableCardTranscendence = true;
				break;

			case UIMenu.CardEvolution:
				isEnableCardList = true;
				isEnableCardEvolution = true;
				break;

			case UIMenu.EnchantCardSelect:
				isEnableEnchantInfo = true;
				isEnableCardList = true;
				break;

			// 카드 강화 End

            case UIMenu.GuildMain:
                isEnableGuildMain = true;
                break;

            case UIMenu.GuildList:
                isEnableGuildList = true;
                break;

            case UIMenu.GuildInfo:
                isEnableGuildInfo = true;
                break;

            case UIMenu.GuildRankingList:
                isEnableGuildRankingList = true;
                break;

            case UIMenu.GuildBattle:
                isEnableGuildBattle = true;

                break;

            case UIMenu.GuildMgr:
                isEnableGuildMgr = true;
                break;

            case UIMenu.GuildRecord:
                isEnableGuildRecord = true;
                break;

            case UIMenu.ItemList:
                enableItemList = true;
                break;

            case UIMenu.MyInfo:
            case UIMenu.UserInfo:
                isEnableUserInfo = true;
                break;

            case UIMenu.GuildBattleInfo:
                isEnableGuildBattleInfo = true;
                break;

			case UIMenu.MasterSelect:
				isMasterSelect = true;
				break;

			case UIMenu.DungeonMain:
				isEnableDungeonMain = true;
				break;

            case UIMenu.DungeonDetail:
                isEnableDungeonDetail = true;
                break;

            case UIMenu.DungeonBattleReady:
                isEnableDungeonBattleReady = true;
                break;

			case UIMenu.TournamentMain:
				isEnableTournamentMain = true;
				break;

			case UIMenu.TournamentRanking:
				isEnableTournamentRanking = true;
				break;

			case UIMenu.TournamentReady:
				isEnableTournamentReady = true;
				break;

			case UIMenu.MailBox:
				isEnableMailBox = true;
				break;

            case UIMenu.HeroBook:
                isEnableHeroBook = true;
                break;

            case UIMenu.HeroBookInfo:
                isEnableHeroBookInfo = true;
                break;

            case UIMenu.HeroBookDungeon:
                isEnableHeroBookDungeon = true;
                break;

            case UIMenu.Manufacture:
                isEnableManufacture = true;
                break;

            case UIMenu.PvpBattle:
                isEnablePvpBattle = true;
                break;

            case UIMenu.BossRaid:
                isEnableBossRaid = true;
                break;

            case UIMenu.FriendList:
                isEnableFriendList = true;
                break;

            case UIMenu.PvpFriendList:
                isEnablePvpFriendList = true;
                break;

            case UIMenu.Shop:
                isEnableShop = true;
                break;

            case UIMenu.SpecialShop:
                isEnableSpecialShop = true;
                break;

            case UIMenu.PieceDungeon:
                isEnablePieceDungeon = true;
                break;

            case UIMenu.PieceDungeonBattleReady:
                isEnablePieceDungeonBattleReady = true;
                break;

            case UIMenu.DailyDungeonBattleReady:
                isEnableDailyDungeonBattleReady = true;
                break;

			case UIMenu.Assignment:
				isEnableAssignment = true;
				break;

            case UIMenu.PvpRanking:
                isEnablePvpRanking = true;
                break;
            case UIMenu.ManufactureList:
                isEnableManufactureList = true;
                break;
            case UIMenu.EvolutionInfo:
                isEnableEvolutionInfo = true;
                break;
			case UIMenu.StickerOption:
				isEnableStickerOption = true;
				break;
			case UIMenu.StickerList:
				isEnableStickerList = true;
				break;
			default:
                break;
		}

		// A panel is switched only when its state differs from the wanted one. Moving between two
		// menus that both use a panel keeps it open, and any arguments passed below are not
		// applied again.
		if(UIMasterInfo.GetActive() != isEnableMasterInfo)
		{
			UIMasterInfo.SetActive(isEnableMasterInfo);
		}

		if(UITeamSetting.GetActive() != isEnableTeamInfo)
		{
			UITeamSetting.SetActive(isEnableTeamInfo);
		}

		if(UIDeckSetting.GetActive() != isEnableDeckList)
		{
			UIDeckSetting.SetActive(isEnableDeckList);
		}

		if(UICardInfos.GetActive() != isEnableCardInfo)
		{
			UICardInfos.SetActive(isEnableCardInfo);
		}

		if(UICardList.GetActive() != isEnableCardList)
		{
			UICardList.SetActive(isEnableCardList);
		}

		if(UICardEnchantMenu.GetActive() != isEnableCardEnchantMenu)
		{
			UICardEnchantMenu.SetActive(isEnableCardEnchantMenu);
		}

		if(UITeamInfo.GetActive() != isEnableTeamChange)
		{
			UITeamInfo.SetActive(isEnableTeamChange);
		}

        if (UICardLevelup.GetActive() != isEnableCardLevelup)
        {
            UICardLevelup.SetActive(isEnableCardLevelup);
        }

        if (UICardCompose.GetActive() != isEnableCardCompose)
        {
            UICardCompose.SetActive(isEnableCardCompose);
        }

		if(UICardTranscendence.GetActive() != isEnableCardTranscendence)
		{
			UICardTranscendence.SetActive(isEnableCardTranscendence);
		}

		if(UICardEvolution.GetActive() != isEnableCardEvolution)
		{
			UICardEvolution.SetActive(isEnableCardEvolution);
		}

		if(UIEnchantInfo.GetActive() != isEnableEnchantInfo)
		{
			UIEnchantInfo.SetActive(isEnableEnchantInfo);
		}

        if (UIGuildlist.GetActive() != isEnableGuildList)
        {
            UIGuildlist.SetActive(isEnableGuildList);
        }

        if (UIGuildInfo.GetActive() != isEnableGuildInfo)
        {
            UIGuildInfo.SetActive(isEnableGuildInfo);
        }

        if (UIGuildRankingList.GetActive() != isEnableGuildRankingList)
        {
            UIGuildRankingList.SetActive(isEnableGuildRankingList);
        }

        if (UIGuildBattle.GetActive() != isEnableGuildBattle)
        {
            UIGuildBattle.SetActive(isEnableGuildBattle);
        }

        if (UIGuildMgr.GetActive() != isEnableGuildMgr)
        {
            UIGuildMgr.SetActive(isEnableGuildMgr);
        }

        if (UIGuildRecord.GetActive() != isEnableGuildRecord)
        {
            UIGuildRecord.SetActive(isEnableGuildRecord);
        }

        if (UIItemList.GetActive() != enableItemList)
        {
            UIItemList.SetActive(enableItemList);
        }

        if (UIUserInfo.GetActive() != isEnableUserInfo)
        {
            // MyInfo and UserInfo share this panel, and the flag only goes in when the panel
            // changes state. Moving straight from UserInfo to MyInfo keeps the panel open in its
            // old mode.
            bool isMyInfo = _currentMenu == UIMenu.MyInfo;
            UIUserInfo.SetActive(isEnableUserInfo, isMyInfo);
        }

        if (UIGuildBattleInfo.GetActive() != isEnableGuildBattleInfo)
        {
            UIGuildBattleInfo.SetActive(isEnableGuildBattleInfo);
        }

		if(UIMasterSelect.GetActive() != isMasterSelect)
		{
			UIMasterSelect.SetActive(isMasterSelect);
		}

		if(UIDungeon.GetActive() != isEnableDungeonMain)
		{
			UIDungeon.SetActive(isEnableDungeonMain);
		}

        if (UIDungeonDetail.GetActive() != isEnableDungeonDetail)
        {
            // Selections are read at activation, so nSelectChapter and nSelectDungeon must be set
            // before the command that opens these panels.
            UIDungeonDetail.SetActive(isEnableDungeonDetail, nSelectChapter);
        }

        if (UIDungeonBattleReady.GetActive() != isEnableDungeonBattleReady)
        {
            UIDungeonBattleReady.SetActive(isEnableDungeonBattleReady, nSelectChapter, nSelectDungeon);
        }

		if(UITournament.GetActive() != isEnableTournamentMain)
		{
			UITournament.SetActive(isEnableTournamentMain);
		}

		if(UIRankingList.GetActive() != isEnableTournamentRanking)
		{
			UIRankingList.SetActive(isEnableTournamentRanking);
		}

		if(UIBattleReady.GetActive() != isEnableTournamentReady)
		{
			UIBattleReady.SetActive(isEnableTournamentReady);
		}

		if(UIMailBox.GetActive() != isEnableMailBox)
		{
            UIMailBox.SetActive(isEnableMailBox, SelectPostBoxTab);
		}

        if (UIHeroBook.GetActive() != isEnableHeroBook)
        {
            // The hero book receives the dictionary mode and the rating and property sort only
            // when it turns on.
            UIHeroBook.SetActive(isEnableHeroBook, SelectDicMode, nSelectRating, nSelectProperty);
        }

        if (UIHeroBookInfo.GetActive() != isEnableHeroBookInfo)
        {
            UIHeroBookInfo.SetActive(isEnableHeroBookInfo, nSelectHeroBookIndex);
        }

        if (UIHeroBookDungeon.GetActive() != isEnableHeroBookDungeon)
        {
            UIHeroBookDungeon.SetActive(isEnableHeroBookDungeon, nSelectHeroBookIndex);
        }

        if (UIManufacture.GetActive() != isEnableManufacture)
        {
			// nSelectHeroBookIndex and BeforeUI are handed over here, so both need to be set
			// before the Manufacture command.
			UIManufacture.SetActive(isEnableManufacture, nSelectHeroBookIndex, BeforeUI);
        }

        if (UIPvpBattle.GetActive() != isEnablePvpBattle)
        {
            UIPvpBattle.SetActive(isEnablePvpBattle);
        }

        if (UIBossRaid.GetActive() != isEnableBossRaid)
        {
            UIBossRaid.SetActive(isEnableBossRaid);
        }

        if (UIFriendList.GetActive() != isEnableFriendList)
        {
            // Shop, special shop, friend list and assignment panels open on the tab stored in the
            // fields near the end of this class.
            UIFriendList.SetActive(isEnableFriendList, eCurrentFriendTab);
        }

        if (UIPvpFriendList.GetActive() != isEnablePvpFriendList)
        {
            UIPvpFriendList.SetActive(isEnablePvpFriendList);
        }

        if (UIShop.GetActive() != isEnableShop)
        {
			UIShop.SetActive(isEnableShop, eSelectShopTab);
        }

        if (UISpecialShop.GetActive() != isEnableSpecialShop)
        {
			UISpecialShop.SetActive(isEnableSpecialShop, eSelectSpecialShopTab);
        }

        if (UIPieceDungeon.GetActive() != isEnablePieceDungeon)
        {
            UIPieceDungeon.SetActive(isEnablePieceDungeon);
        }

        if (UIPieceDungeonBattleReady.GetActive() != isEnablePieceDungeonBattleReady)
        {
            UIPieceDungeonBattleReady.SetActive(isEnablePieceDungeonBattleReady, nSelectDungeon);
        }

        if (UIDailyDungeonBattleReady.GetActive() != isEnableDailyDungeonBattleReady)
        {
            UIDailyDungeonBattleReady.SetActive(isEnableDailyDungeonBattleReady, nSelectDungeon);
        }

		if(UIAssignment.GetActive() != isEnableAssignment)
		{
			UIAssignment.SetActive(isEnableAssignment, eAssignCategory);
		}

        if (UIPvpRanking.GetActive() != isEnablePvpRanking)
        {
            UIPvpRanking.SetActive(isEnablePvpRanking);
        }

        if (UIManufactureList.GetActive() != isEnableManufactureList)
        {
            UIManufactureList.SetActive(isEnableManufactureList, pSelectMIndex);
        }


        if (UIEvolutionInfo.GetActive() != isEnableEvolutionInfo)
        {
            UIEvolutionInfo.SetActive(isEnableEvolutionInfo, nSelectHeroBookIndex);
        }

		if(UIStickerOption.GetActive() != isEnableStickerOption)
		{
			UIStickerOption.SetActive(isEnableStickerOption);
		}

		if(UIStickerList.GetActive() != isEnableStickerList)
		{
			UIStickerList.SetActive(isEnableStickerList);
		}

		// The guild main panel is not switched on here. Enabling sends a guild state request
		// through the web manager instead, while disabling switches the panel off directly. Each
		// ChangeUI to GuildMain sends the request again while UIGuild is still inactive.
		if (UIGuild.GetActive() != isEnableGuildMain)
        {
            if (isEnableGuildMain)
            {
                SingletonMono<Managers>.I.Web.SendGuildstate();             
            }
            else
            {
                UIGuild.SetActive(isEnableGuildMain);
            }
        }
	}

	/// <summary>
	/// Tells AllClose which battle is starting, so the village HUD is restored or hidden
	/// accordingly. Only BossRaidBattle and PvpBattle change the outcome in this class.
	/// </summary>
	public enum CloseMenuType
	{
		None = -1,
		GuildBattle,
		DungeonBattle,
		TournamentBattle,
		PvpBattle,
		BossRaidBattle
	}

	public void AllClose(CloseMenuType closeType = CloseMenuType.None)
	{
		// Cleared first, so later ChangeUI(None, true) runs with an empty history and the next
		// SetUICommand starts a fresh stack from None.
		uiMenuStack.Clear();

        if (CFunc.eUIMode == EUtil.UIMode.Village)
        {
            // For a boss raid closing from the village, this branch leaves the HUD as it is.
            if (closeType == CloseMenuType.BossRaidBattle)
            {
                // 보스 레이드시에 UI가 가지게 되는 도큐컨트롤러가 있으니 여기에 넣는다.
            }
            else if (closeType == CloseMenuType.PvpBattle)
            {
                // 싱글라이 분기문에서 초기화
                CFunc.GetHUDC().TopInfos.gameObject.SetActive(false);
            }
            else
            {
                // Any other close type, including None, returns the village to normal. It shows
                // the village HUD and top bar, and leaves village UI mode.
                CFunc.GetHUDC().SetVillageVisible(true);
                CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true, true, true, false, false, false);

                CFunc.VillageUIMode(false);
                CFunc.GetHUDC().TopInfos.gameObject.SetActive(true);

                // 빌리지 NPC 퀘스트일 때 빌리지로 돌아가면 퀘스트 얻은 뒤 NPC 대화로 넘어가도록.
                if (SingletonMono<Managers>.I.Battle.IsQuest)
                {
                    // If a village NPC quest is active, the quest is marked ended with a failed
                    // event state, only the NPC mark icon is shown, and the camera turns to the
                    // quest's NPC to continue the conversation.
                    if (SingletonMono<Managers>.I.QuestMgr.CheckProcessExtraQuest())
                    {
                        SingletonMono<Managers>.I.QuestMgr.IsProcessQuest = EUtil.ExtraQuestType.End;
                        SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.Failed;

                        // NPC Mark 활성화 (NPC 말풍선과 Mark 아이콘 중 아이콘만 띄움.)
                        CFunc.GetHUDC().SetActiveNpcQuest(false);
                        // The NPC is found through the current quest number, then its NPC index,
                        // then the NPC name.
                        QuestData.QuestInfo info = QuestData.I.GetQuest(SingletonMono<Managers>.I.UserInfo.QuestNum).Value;
                        NpcData.NpcInfo npcinfo = NpcData.I.GetNpc(info.NpcIndex).Value;

                        GameObject eventNpc = CFunc.GetHUDC().GetNpc(npcinfo.Name);
                        Camera.main.GetComponent<CameraEventVillage>().NpcCameraTalk(eventNpc, SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex, true);
                    }
                // 일반 퀘스트인 경우.
                   else if (SingletonMono<Managers>.I.QuestMgr.NotBattleQuest())
                    {
                        // NPC Mark 활성화 (NPC 말풍선과 Mark 아이콘 중 아이콘만 띄움.)
                        CFunc.GetHUDC().SetActiveNpcQuest(false);
                        QuestData.QuestInfo info = QuestData.I.GetQuest(SingletonMono<Managers>.I.UserInfo.QuestNum).Value;
                        NpcData.NpcInfo npcinfo = NpcData.I.GetNpc(info.NpcIndex).Value;

                        GameObject eventNpc = CFunc.GetHUDC().GetNpc(npcinfo.Name);
                        Camera.main.GetComponent<CameraEventVillage>().NpcCameraTalk(eventNpc, SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex, true);
                    }
                }                
            }
        }
        else
        {
            // _currentMenu still holds the menu being closed here, because ChangeUI(None) runs
            // later. That is what lets this test see a manufacture panel that is open during a
            // battle.
            if (SingletonMono<Managers>.I.Map.CurrentMapType == EUtil.MapType.BattleZone && _currentMenu == UIMenu.Manufacture)
            {
                UIManufacture.SetActive(false, 0, UIManager.UICommand.None);
                UIResultPiece.GetInst().isEnableCheck(true);
            }

            // Outside friend mode, an active extra quest is ended and the battle quest flag is
            // cleared, with no event state set.
            if (CFunc.eUIMode != EUtil.UIMode.Friend && SingletonMono<Managers>.I.Battle.IsQuest)
            {
                if (SingletonMono<Managers>.I.QuestMgr.CheckProcessExtraQuest())
                {
                    SingletonMono<Managers>.I.QuestMgr.IsProcessQuest = EUtil.ExtraQuestType.End;
                    // 출력하지 않고, 전투 진입 후 전투 창이 팝업 후 전부 클로즈 되면 초기화 시키자.
                    SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.None;
                    SingletonMono<Managers>.I.Battle.IsQuest = false;
                }
            }
        }         

		// Selections are reset before the final ChangeUI, so panels switched off there see the
		// reset values.
		InitValues();
		// isBack is true, so nothing is pushed. Every enable flag is false, so all managed panels
		// are switched off.
		ChangeUI(UIMenu.None, true);
		backButton.SetActive(false);
	}

    /// <summary>
    /// Tab selections kept between openings. Some, such as the shop, special shop and friend tabs,
    /// are handed to their panels in ChangeUI when those panels switch on.
    /// </summary>
    public UIPvpRanking.PvpRankTabType CurrentPvpRankTab { get { return eCurrentPvpRankTab; } set { eCurrentPvpRankTab = value; } }
    private UIPvpRanking.PvpRankTabType eCurrentPvpRankTab = UIPvpRanking.PvpRankTabType.All;
    public UIPvpBattle.SelectMode SelectPvpModeTab { get { return eSelectPvpModeTab; } set { eSelectPvpModeTab = value; } }
    private UIPvpBattle.SelectMode eSelectPvpModeTab = UIPvpBattle.SelectMode.FriendShip;

    public EUtil.ShopTab SelectShopTab { get { return eSelectShopTab; } set { eSelectShopTab = value; } }
    private EUtil.ShopTab eSelectShopTab = EUtil.ShopTab.Package;
    public EUtil.ShopTab SelectSpecialShopTab { get { return eSelectSpecialShopTab; } set { eSelectSpecialShopTab = value; } }
    private EUtil.ShopTab eSelectSpecialShopTab = EUtil.ShopTab.DuelCoin;
    public UIFriendList.FriendTab CurrentFriendTab { get { return eCurrentFriendTab; } set { eCurrentFriendTab = value; } }
    private UIFriendList.FriendTab eCurrentFriendTab = UIFriendList.FriendTab.GameFriend;
    /// <summary>
    /// ItemAccountID starts at -1 and is only stored here. InitValues does not reset it.
    /// </summary>
    private int nItemAccountID = -1;
	public int ItemAccountID { get { return nItemAccountID; } set { nItemAccountID = value; } }
	private EUtil.AssignCategory eAssignCategory = EUtil.AssignCategory.Daily;
	public EUtil.AssignCategory AssignCategory { get { return eAssignCategory; } set { eAssignCategory = value; } }
    
	public bool IsCardListTutorial = false;

    public void OnBtnClick()
    {
        // Click handler shared by buttons. It acts only when the NGUI button that fired,
        // UIButton.current, is named BackBtn, and then runs BackMenu.
        if (UIButton.current.name.Equals("BackBtn"))
            BackMenu();
	}
}
