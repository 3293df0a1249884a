/*
 * Drives each scene change, then sets up game state, UI, music and village lighting once the new
 * scene has loaded. Next starts the NStart coroutine, which may send the player to the village for
 * the tutorial and records the target map on the map manager. It then clears old UI and unused
 * assets, fades out and loads the scene asynchronously. After the load it runs DataLoading,
 * UISetting and StageSetting in that order, all switching on the stored map type. Village entry
 * ends with a server request; ServerTownDataAfter then derives the boss raid state, which
 * LightMapChange turns into a day or night look.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 이 함수는 레벨의 시작과 끝을 관리하는 스크립트입니다.
/// 씬 전환, UI, 배경음악, 마을의 낮과 밤 연출등을 관리합니다.
/// </summary>
public class StageManager : MonoBehaviour
{
	/// <summary>
	/// Name of the background texture handed to SceneFade.FadeBgTextureSetting during the fade-out
	/// in NStart; other code can change it through BGImg before calling Next.
	/// </summary>
	protected string _strBGImg = "black";
	/// <summary>
	/// Fight-zone index passed to EnemyMonsterSetting and stored as MapFightZoneSettingIndex for
	/// battle types that do not set up a rival.
	/// </summary>
	private const int StartEnemySettingIndex = 1; //실제 인게임 시작 몹세팅
	
	
	/// <summary>
	/// Handle of the running asynchronous scene load; NStart polls it every frame and Initialize
	/// clears it.
	/// </summary>
	AsyncOperation async = null;
	/// <summary>
	/// Set by Next and cleared by NStart right after LoadLevelAsync is issued, so repeated Next
	/// calls are ignored only during the tutorial check, cleanup and fade-out.
	/// </summary>
	private bool isSceneLoading = false;
	
	/// <summary>
	/// When true, SetVillage refreshes the village buttons even when called with isAfter true, and
	/// clears the flag once it does.
	/// </summary>
	private bool isRePlayerCententStart = false;
	/// <summary>
	/// Set during village UISetting on a dungeon return, true only when there was no level-up;
	/// ServerTownDataAfter passes it to SetVillage as isAfter and then clears it.
	/// </summary>
	private bool isAfterContentStart = false;
	/// <summary>
	/// Read and reset to false on every dungeon return to the village; true makes
	/// isAfterContentStart false, so SetVillage refreshes the buttons at once.
	/// </summary>
	public bool isLevelup = false;
	public string BGImg {
		get {
			return _strBGImg;
		}
		set {
			_strBGImg = value;
		}
	}
	public bool IsRePlayerCententStart {
		get {
			return isRePlayerCententStart;
		}
		set {
			isRePlayerCententStart = value;
		}
	}
	
	/// <summary>
	/// Starts true, so the first village entry with user level above 1 and at least one banner
	/// shows the banner; UISetting then clears it, and later entries move on to the next popup in
	/// the chain.
	/// </summary>
	private bool isShowBanner = true;
	public bool IsShowBanner {
		get {
			return isShowBanner;
		}
		set {
			isShowBanner = value;
		}
	}
	
	/// <summary>
	/// One-shot flag: UISetting shows the review popup and clears it, but only when no banner,
	/// daily gift or assignment popup took priority on that entry.
	/// </summary>
	private bool isShowReview = false;
	public bool IsShowReview {
		get {
			return isShowReview;
		}
		set {
			isShowReview = value;
		}
	}
	
	/// <summary>
	/// Checked third in the village popup chain; OpenAchievementPopup clears it.
	/// </summary>
	private bool isShowAssignmentPopup = false;
	public bool IsShowAssignmentPopup {
		get {
			return isShowAssignmentPopup;
		}
		set {
			isShowAssignmentPopup = value;
		}
	}
	
	/// <summary>
	/// Passed together with SuccessAssignmentCount to the assignment popup by OpenAchievementPopup,
	/// which then resets both to 0.
	/// </summary>
	private int successAssignmentIndex = 0;
	public int SuccessAssignmentIndex {
		get {
			return successAssignmentIndex;
		}
		set {
			successAssignmentIndex = value;
		}
	}
	
	private int successAssignmentCount = 0;
	public int SuccessAssignmentCount {
		get {
			return successAssignmentCount;
		}
		set {
			successAssignmentCount = value;
		}
	}
	
	/// <summary>
	/// When true on entering a real-mode PvP or guild battle zone, UISetting clears it, finishes
	/// the PvP and reports the result as false to the server for the opponent's account.
	/// </summary>
	private bool _pvpRealLose = false;
	public bool PvpRealLose {
		get {
			return _pvpRealLose;
		}
		set {
			_pvpRealLose = value;
		}
	}
	
	private LightmapData[] lightMapArray;
	private LightmapData mapData;
	
	public void Setup()
	{

	}
	
	/// <summary>
	/// Creates the Option and UI objects from their Resources prefabs only when no object of that
	/// name exists, so calling it on a later scene does not duplicate them. Each instance is
	/// renamed so that the next GameObject.Find by name locates it.
	/// </summary>
	public virtual void Initialize()
	{
		async = null;
		if(!GameObject.Find("Option"))
		{
			GameObject inst = Instantiate(Resources.Load("Etc/Option", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
			inst.name = "Option";
		}
		if(!GameObject.Find("UI"))
		{
			GameObject inst = Instantiate(Resources.Load("UI/UI", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
			inst.name = "UI";
		}
	}
	
	void Start()
	{
		StartSceneFade();
	}
	
	public virtual void Delete()
	{
	}
	
	/// <summary>
	/// Fades in through the main camera's SceneFade only when the loaded scene is LobbyLogin;
	/// scenes reached through Next are faded in at the end of NStart instead.
	/// </summary>
	void StartSceneFade()
	{
		if(Application.loadedLevelName.Equals("LobbyLogin"))
		{
			Camera.main.GetComponent<SceneFade>().DetailStart(1.0f, 1.0f);
		}
	}
	
	/// <summary>
	/// Entry point for changing scenes: szName is the scene to load and eType the map type used by
	/// the setup switches. A call made while an earlier request has not yet reached LoadLevelAsync
	/// is dropped.
	/// </summary>
	public void Next(EUtil.MapType eType, string szName, EUtil.BGType bType = EUtil.BGType.Black)
	{
		if(!isSceneLoading)
		{
			isSceneLoading = true;
			
			StartCoroutine(NStart(eType, bType, szName));
		}
	}
	
	/// <summary>
	/// Each yield hands a frame, or the fade wait, back to Unity, so the setup after the load loop
	/// only runs once the new scene is fully loaded.
	/// </summary>
	IEnumerator NStart(EUtil.MapType eType, EUtil.BGType bType, string szName)
	{
		//튜토리얼을 켜야 될 지역인 지 체크후 체크되는 지역일 경우 튜토리얼 진행랩 체크.
		if(SingletonMono<Managers>.I.Map.MapTutorialCheck(eType) == true)
		{
			// When both checks hold, a request for another map becomes a village load, and the
			// rest of the coroutine and all setup switches see Village.
			if(SingletonMono<Managers>.I.Tutorial.CheckTutorialLevel() == true)
			{
				szName = "Village";
				eType = EUtil.MapType.Village;
			}
		}
		
		// Stored before loading because DataLoading, UISetting and StageSetting switch on
		// CurrentMapType rather than on eType.
		SingletonMono<Managers>.I.Map.CurrentMapName = szName;
		SingletonMono<Managers>.I.Map.CurrentMapType = eType;
		// For both battle map types the UI mode is set before DeleteUIChild; for other types it
		// keeps its current value until UISetting changes it.
		if(SingletonMono<Managers>.I.Map.CurrentMapType == EUtil.MapType.BattleZone || SingletonMono<Managers>.I.Map.CurrentMapType == EUtil.MapType.BossRaid)
		{
			CFunc.eUIMode = EUtil.UIMode.Battle;
		}
		CFunc.DeleteUIChild();
		
		// 미사용 데이터 삭제
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		// Runs after DeleteUIChild and the collection, so assets held only by the removed UI can
		// be unloaded before the next scene comes in.
		Resources.UnloadUnusedAssets();
		SingletonMono<Managers>.I.Map.ResetLoad();
		SingletonMono<Managers>.I.Mob.IsRivalSpawn = false;	// 지난 대전의 상대 소환 표시: 새 맵의 상대가 소환될 때까지 라운드를 시작하지 않는다
		
		// Unless szName equals the compared string, the main camera fades out over 0.5 seconds and
		// the coroutine waits the same 0.5 seconds before loading starts; in the other branch the
		// intro camera fades but nothing waits.
		if(!szName.Equals("LoobyLogin"))
		{
			if(Camera.main)
			{
				Camera.main.GetComponent<SceneFade>().FadeBgTextureSetting(_strBGImg);
				Camera.main.GetComponent<SceneFade>().StartAlpha = 0.0f; 
				Camera.main.GetComponent<SceneFade>().FadeDuration = 0.5f;
				Camera.main.GetComponent<SceneFade>().FadeOut();
				yield return new WaitForSeconds(0.5f);
			}
		}else{
			GameObject introCamera = GameObject.Find("intro_Camera");
			if(introCamera)
			{
				introCamera.GetComponent<SceneFade>().FadeBgTextureSetting(_strBGImg);
				
				introCamera.GetComponent<SceneFade>().StartAlpha = 0.0f; 
				introCamera.GetComponent<SceneFade>().FadeDuration = 0.5f;
				introCamera.GetComponent<SceneFade>().FadeOut();
			}
		}
		
		// The loading flag is cleared right after this, so a new Next can begin while this load is
		// still in progress.
		async = Application.LoadLevelAsync(szName);
		
		isSceneLoading = false;
		
		// Waits one frame per pass until the load reports done.
		while (!async.isDone) {
			yield return 0;
		}
		
		// For tournament, PvP and guild battle zones the camera clip is chosen by scene name, e.g.
		// a scene named "Field" looks for "Field_start_ani"; boss raids always look for the fixed
		// boss camera clip.
		if(eType == EUtil.MapType.BattleZone)
		{
			if(	SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Tournament ||
				SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Pvp ||
				SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)
			{
				GameObject obj = Camera.main.gameObject;
				string szCompare = szName + "_start_ani";
				foreach (AnimationState state in obj.animation)
				{
					if(szCompare.Equals(state.clip.name))
					{
						obj.animation.clip = state.clip;
						break;
					}
				}
				// When no clip name matched, Play() plays whatever clip the Animation component
				// already holds as its default.
				obj.animation.Play();
			}
		}
		else if(eType == EUtil.MapType.BossRaid)
		{
			GameObject obj = Camera.main.gameObject;
			string szCompare = "ground_boss_camera_ani";
			foreach (AnimationState state in obj.animation)
			{
				if(szCompare.Equals(state.clip.name))
				{
					obj.animation.clip = state.clip;
					break;
				}
			}
			obj.animation.Play();
		}
		
		// Set for every map type after the load, not only for those that started a camera
		// animation.
		CFunc.isCameraAni = true;

		// UISetting reads MainBattleType, and for the village it resets the value to None at its
		// end.
		DataLoading();
		UISetting();
		StageSetting(szName, eType);
		
		// Fades the new scene in once all setup is done.
		if(Camera.main.GetComponent<SceneFade>())
		{
			Camera.main.GetComponent<SceneFade>().DetailStart(1.0f, 0.5f);
		}
		
		Option.SettingSpawnView(!Option.OneSettingSpawnOn);
	}
	
	/// <summary>
	/// Reads the data singletons the new map type needs. BattleZone has no statements of its own,
	/// so it falls through to the BossRaid case and reads the same two; LobbyLogin and unlisted
	/// types read none.
	/// </summary>
	void DataLoading()
	{
		switch(SingletonMono<Managers>.I.Map.CurrentMapType) {
		case EUtil.MapType.LobbyLogin:
			break;
		case EUtil.MapType.BattleZone:
			
		case EUtil.MapType.BossRaid:
			EffectData _einst = EffectData.I;
			TournamentData _tinst = TournamentData.I;
			break;
		case EUtil.MapType.Village:
			DungeonData _dinst = DungeonData.I;
			SkillData _sinst = SkillData.I;
			MapData _minst = MapData.I;
			break;
		}
	}
	
	/// <summary>
	/// Activates the UI, then picks the UI mode, background music and any popups or menus for the
	/// new map type; types without a case, and Scene, only get UIActiveSetting.
	/// </summary>
	void UISetting()
	{
		CFunc.GetHUD().gameObject.GetComponent<UI>().UIActiveSetting();
		
		switch(SingletonMono<Managers>.I.Map.CurrentMapType) {
		case EUtil.MapType.Opening:
			
			UIOpening.SetActive(true);
			break;
		case EUtil.MapType.LobbyLogin:
			
			UITitleLogin.SetActive(true);
			break;
		case EUtil.MapType.LobbyNickName:
			
			UIStartSetting.SetActive(true);
			break;
		case EUtil.MapType.LobbyGuildBattle:
			CFunc.eUIMode = EUtil.UIMode.Guild;
			SingletonMono<Managers>.I.Sound.BgmSoundPlay(CM_SOUND.BGM_OPENING);
			
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildBattle, EUtil.MainUIMode.TopMenu);
			break;
		case EUtil.MapType.LobbyMain:
			CFunc.eUIMode = EUtil.UIMode.Main;
			
			CFunc.GetUICM().AllClose(UIManager.CloseMenuType.None);
			UIMyInfo.SetActive(true);
			break;
		// PvP and guild battles play PvP music and may settle a pending real-mode loss. Dungeon
		// battles also size the mini zone display from the map's zone count, and any other battle
		// type gets the run theme.
		case EUtil.MapType.BattleZone:
			//NPC 퀘스트가 실행중이면 중지.
			if(UINpcQuest.GetActive() == true)
			{
				UINpcQuest.SetActive(false);
			}
			
			CFunc.eUIMode = EUtil.UIMode.Battle;
			CFunc.GetHUDC().SelectFirstBtnEnable();
			if(SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle || SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Pvp)
			{
				//PvP Start
				SingletonMono<Managers>.I.Sound.BgmSoundPlay(CM_SOUND.BGM_PVP_BATTLE);
				
				if (SingletonMono<Managers>.I.Battle.PvpMode == EUtil.PvpMode.Real) {
					if (_pvpRealLose)
                    {
						_pvpRealLose = false;
						SingletonMono<Managers>.I.Battle.FinishPvp ();
						SingletonMono<Managers>.I.Web.SendEndPvp(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.accountID, SingletonMono<Managers>.I.Battle.PvpMode, false);
					}
				}
			}
			else if(SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Dungeon)
			{
				int iNodeCount = MapData.I.GetMapZoneCount(SingletonMono<Managers>.I.Map.CurrentMapID);
				CFunc.GetHUDC().SettingMiniZone(iNodeCount);
				SingletonMono<Managers>.I.Sound.BgmSoundPlay(CM_SOUND.BGM_02_RUN_THEME);
			}
			else
			{
				//battle
				SingletonMono<Managers>.I.Sound.BgmSoundPlay(CM_SOUND.BGM_02_RUN_THEME);
			}
			break;
		case EUtil.MapType.BossRaid:
			CFunc.eUIMode = EUtil.UIMode.Battle;
			CFunc.GetHUDC().SelectFirstBtnEnable();
			SingletonMono<Managers>.I.Sound.BgmSoundPlay(CM_SOUND.BGM_BOSSRAID);
			break;
		case EUtil.MapType.Scene:
			break;
		// At most one popup opens per village entry, in the order banner, daily gift, assignment,
		// review, and only when not coming back from a quest battle. The same condition guards
		// restoring the menus the player left from, chosen by MainBattleType, DungeonType and
		// exitType.
		case EUtil.MapType.Village:
			CFunc.eUIMode = EUtil.UIMode.Village;
			
			SingletonMono<Managers>.I.Sound.BgmSoundPlay(CM_SOUND.BGM_VILLAGE_THEME);
			CFunc.GetHUDC().SetVillageString();
            
			//전투중이 아닐때만 팝업을 띄운다
			if (SingletonMono<Managers>.I.Battle.IsQuest == false)
			{
				//제일 먼저 팝업되어야 할 배너확인.
				if(SingletonMono<Managers>.I.UserInfo.UserLevel > 1 && isShowBanner && EventBannerData.BannerInfos.Count > 0)
				{
					UIBanner.SetActive(true);
					isShowBanner = false;										
				}else if(SingletonMono<Managers>.I.UserInfo.UserLevel > 1 && SingletonMono<Managers>.I.UserInfo.RecvDailyEventGift == true){
						//출석팝업 제일 우선. (배너보고 들어오지 않았을 경우에만)
					UIEventPopup.SetActive (true, UIEventPopup.NoticeEventType.Daily);
					}else if(isShowAssignmentPopup == true){

						OpenAchievementPopup();
					}else if(isShowReview == true)
					{
						isShowReview = false;
						UIReviewPopup.SetActive(true);
					} 
					
				if(SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Dungeon)
				{
					// The flag becomes the inverse of isLevelup, e.g. returning after a level-up
					// gives false, so ServerTownDataAfter calls SetVillage(false) and the buttons
					// are refreshed.
					if (isLevelup == false) {isAfterContentStart = true;}
					else {isAfterContentStart = false;}
					isLevelup = false;
					
					// Each dungeon kind reopens the windows the player left, in the listed order,
					// e.g. leaving from a common dungeon's ready screen reopens main, detail and
					// battle ready. exitType values that are not listed reopen nothing, and
					// exitType is then reset to Village.
					if(SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.None)
					{
						if(CFunc.GetUICM().exitType == EUtil.ExitType.CommonDungeon)
						{
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.DungeonMain, EUtil.MainUIMode.None);
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.DungeonDetail, EUtil.MainUIMode.None);
						}
						else if(CFunc.GetUICM().exitType == EUtil.ExitType.CommonDungeonReady)
						{
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.DungeonMain, EUtil.MainUIMode.None);
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.DungeonDetail, EUtil.MainUIMode.None);
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.DungeonBattleReady, EUtil.MainUIMode.None);
						}
						else if(CFunc.GetUICM().exitType == EUtil.ExitType.GiveupManager)
						{
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.DeckSetting, EUtil.MainUIMode.None);
						}
						else if(CFunc.GetUICM().exitType == EUtil.ExitType.GiveupShop)
						{
							CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.RandomBox;
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.None);
						}
						
						CFunc.GetUICM().exitType = EUtil.ExitType.Village;
					}
					else if(SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Piece)
					{
						if(CFunc.GetUICM().exitType == EUtil.ExitType.Make)
						{
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.HeroBook, EUtil.MainUIMode.None);
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.HeroBookInfo, EUtil.MainUIMode.None);
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.Manufacture, EUtil.MainUIMode.None);
						}
						else if(CFunc.GetUICM().exitType == EUtil.ExitType.PieceDungeon)
						{
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.PieceDungeon, EUtil.MainUIMode.None);
						}
						else if(CFunc.GetUICM().exitType == EUtil.ExitType.PieceDungeonReady)
						{
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.PieceDungeon, EUtil.MainUIMode.None);
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.PieceDungeonBattleReady, EUtil.MainUIMode.None);
						}
						else if(CFunc.GetUICM().exitType == EUtil.ExitType.GiveupManager)
						{
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.DeckSetting, EUtil.MainUIMode.None);
						}
						else if(CFunc.GetUICM().exitType == EUtil.ExitType.GiveupShop)
						{
							CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.RandomBox;
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.None);
						}
						
						CFunc.GetUICM().exitType = EUtil.ExitType.Village;
					}
					else if(SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Daily)
					{
						if(CFunc.GetUICM().exitType == EUtil.ExitType.DailyDungeonReady)
						{
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.DailyDungeonBattleReady, EUtil.MainUIMode.None);
						}
						else if(CFunc.GetUICM().exitType == EUtil.ExitType.GiveupManager)
						{
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.DeckSetting, EUtil.MainUIMode.None);
						}
						else if(CFunc.GetUICM().exitType == EUtil.ExitType.GiveupShop)
						{
							CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.RandomBox;
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.None);
						}
						
						CFunc.GetUICM().exitType = EUtil.ExitType.Village;
					}
					// Cleared so the next village entry does not replay the same dungeon menus.
					SingletonMono<Managers>.I.Battle.DungeonType = EUtil.DungeonType.None;
				}
				else if(SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)
				{
					//PvP End
					CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildMain, EUtil.MainUIMode.None);
				}
				else if(SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Pvp)
				{
					SingletonMono<Managers>.I.Web.SendGetPvpInfo();
				}
				else if(SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.BossRaid)
				{
					//보스중일경우(지정된 보스종료 버튼 패킷 사용중일 경우)
					if(CFunc.GetUICM().exitType == EUtil.ExitType.BossRaid)
					{
						// The raid list is requested again only when the raid was left through the
						// boss raid exit.
						SingletonMono<Managers>.I.Web.SendBossraidlist(1);
					}
				}
			}
			// Reset on every village entry, including quest returns that skipped the menu restore,
			// so a later battle has to set it again.
			SingletonMono<Managers>.I.Battle.MainBattleType = EUtil.BattleType.None;
			break;
		}
	}
	
	void StageSetting(string dName, EUtil.MapType eType)
	{
		switch(SingletonMono<Managers>.I.Map.CurrentMapType) {
		case EUtil.MapType.LobbyLogin:
			SingletonMono<Managers>.I.Analytics.LogScreen("Login");
			break;
		case EUtil.MapType.LobbyNickName:
			break;
		case EUtil.MapType.LobbyMain:
			//NPC 퀘스트가 실행중이면 중지.
			CFunc.GetHUDC().SetActiveNpcQuest(false);
			break;
		case EUtil.MapType.BattleZone:
			// Clears the play counters and flags for a fresh battle before any units are set up.
			SingletonMono<Managers>.I.Battle.IsPlayingBattle = true;
			SingletonMono<Managers>.I.Battle.CheckPlayTime = true;
			SingletonMono<Managers>.I.Battle.PlayTime = 0.0f;
			SingletonMono<Managers>.I.Battle.PlayGold = 0;
			SingletonMono<Managers>.I.Battle.TournamentWinHero = 0;
			SingletonMono<Managers>.I.Battle.TournamentWinEnemy = 0;
			SingletonMono<Managers>.I.Battle.MasterSkillFire = false;
			SingletonMono<Managers>.I.Battle.AllDieCheck = false;
			SingletonMono<Managers>.I.UserInfo.HuntFailCount = 0;
			
			SingletonMono<Managers>.I.Mob.AllDeleteHero();
			CFunc.GetHUDC().VisibleCaptureButton(false);
			
			// PNode and ENode are instantiated before the camera target is looked up as the
			// "Center" child through CFunc.GetPNode().
			MyMapSetting();
			CFunc.MCamera().target = CFunc.GetPNode().FindChild("Center");

			// The round starts at 0; only a guild battle with saved reBattleInfo overwrites it
			// with the stored round and win counts.
			SingletonMono<Managers>.I.Battle.CurrnetRound = 0;
			
			//char mapType = 0 : 일반 1: 대회 2 : 길드결투
			if(SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.None)
			{
				SingletonMono<Managers>.I.Mob.IsRivalSpawn = false;
				SingletonMono<Managers>.I.Map.RivalSetting();
			}
			else if(SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Tournament)
			{
				SingletonMono<Managers>.I.Mob.IsRivalSpawn = false;
				SingletonMono<Managers>.I.Map.RivalSetting();
			}
			else if(SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)
			{
				if(SingletonMono<Managers>.I.Battle.reBattleInfo != null)
				{
					SingletonMono<Managers>.I.Battle.CurrnetRound = SingletonMono<Managers>.I.Battle.reBattleInfo.Round;
					SingletonMono<Managers>.I.Battle.TournamentWinHero = SingletonMono<Managers>.I.Battle.reBattleInfo.WinHero;
					SingletonMono<Managers>.I.Battle.TournamentWinEnemy = SingletonMono<Managers>.I.Battle.reBattleInfo.WinEnemy;
				}
				else
				{
					SingletonMono<Managers>.I.Battle.TournamentWinHero = 0;
					SingletonMono<Managers>.I.Battle.TournamentWinEnemy = 0;
				}
				SingletonMono<Managers>.I.Mob.IsRivalSpawn = false;
				SingletonMono<Managers>.I.Map.RivalSetting();
			}
			else if(SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Pvp)
			{
				SingletonMono<Managers>.I.Battle.TournamentWinHero = 0;
				SingletonMono<Managers>.I.Battle.TournamentWinEnemy = 0;
				SingletonMono<Managers>.I.Mob.IsRivalSpawn = false;
				SingletonMono<Managers>.I.Map.RivalSetting();
			}
			else
			{
				// Any other battle type, such as a dungeon, sets up enemy monsters for the first
				// fight zone instead of a rival.
				Debug.Log("StageSetting => " + StartEnemySettingIndex);
				SingletonMono<Managers>.I.Map.EnemyMonsterSetting(StartEnemySettingIndex);
				SingletonMono<Managers>.I.Map.MapFightZoneSettingIndex = StartEnemySettingIndex;
			}
			
			// The player and camera are set up after the enemies or rival for every battle type.
			SingletonMono<Managers>.I.Mob.MyPlayerSetting();
			CFunc.MCamera().SettingCamera();

			// Only the three listed dungeon kinds log a screen name.
			if(SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.None)
			{
				SingletonMono<Managers>.I.Analytics.LogScreen("Common BattleZone");
			}
			else if(SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Daily)
			{
				SingletonMono<Managers>.I.Analytics.LogScreen("Daily BattleZone");
			}
			else if(SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Piece)
			{
				SingletonMono<Managers>.I.Analytics.LogScreen("Piece BattleZone");
			}
			
			// The server call is made only above level 1 and when CFunc.CheckCH() returns true.
			if(SingletonMono<Managers>.I.UserInfo.UserLevel > 1 && CFunc.CheckCH())
			{
				SingletonMono<Managers>.I.Web.SendCH();
			}
			break;
		// Boss raid setup places the node prefabs first and runs BossRaid.StartSetting before the
		// raid monsters are placed.
		case EUtil.MapType.BossRaid:
			SingletonMono<Managers>.I.Battle.IsPlayingBattle = true;
			SingletonMono<Managers>.I.Analytics.LogScreen("BossRaid");
			
			MyMapSetting();
			//NPC 퀘스트가 실행중이면 중지.
			CFunc.GetHUDC().SetActiveNpcQuest(false);
			SingletonMono<Managers>.I.Mob.AllDeleteHero();
			CFunc.GetHUDC().VisibleCaptureButton(false);
			SingletonMono<Managers>.I.Battle.AllDieCheck = false;
			SingletonMono<Managers>.I.BossRaid.StartSetting();
			SingletonMono<Managers>.I.Mob.BossRaidMonsterSetting();
			break;	
		case EUtil.MapType.Village:
			SingletonMono<Managers>.I.Analytics.LogScreen("Village");
			// Only logging and this request happen here; quest and boss state setup is left to
			// ServerTownDataAfter.
			SingletonMono<Managers>.I.Web.SendTownstate();
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Finishes village setup from town data: quest NPC state through SetVillage, new-menu marks,
	/// then the boss raid state. Both branches end with LightMapChange, which reads that state.
	/// </summary>
	public void ServerTownDataAfter()
	{
		SetVillage(isAfterContentStart);
		isAfterContentStart = false;
		
		CFunc.GetHUDC().SetNewVillageMenuCheck();
		
		//보스가 없을 경우
		if(CFunc.BossIndex == -1)
		{
			CFunc.eBossRaidState = EUtil.BossRaidState.None;
			SingletonMono<Managers>.I.Stage.LightMapChange();
		}
		else
		{
			//보스가 진행중이면
			if(SingletonMono<Managers>.I.UserInfo.IsEnd != 1)
			{
				// With a boss present and IsEnd not equal to 1, time left below RaidBossTimeStep2
				// gives MyBattle and otherwise FriendBattle. When IsEnd is 1 the previous state is
				// kept unless the time check below applies.
				if(CFunc.BossRemainTime < EtcData.RaidBossTimeStep2)
				{
					CFunc.eBossRaidState = EUtil.BossRaidState.MyBattle;
				}
				else
				{
					CFunc.eBossRaidState = EUtil.BossRaidState.FriendBattle;
				}
			}
			
			Transform slideVillageBtnTr = CFunc.GetHUDC().Village.FindChild("btns");
			Transform bossListBtnTr = slideVillageBtnTr.FindChild("BossListBtn");
			// A remaining time of 0 or less overrides either choice with Reward. For example, time
			// 0 first gives MyBattle when RaidBossTimeStep2 is above 0, then Reward; the boss list
			// "New" mark is shown from level 10.
			if(CFunc.BossRemainTime <= 0)
			{
					CFunc.eBossRaidState = EUtil.BossRaidState.Reward;
					if(SingletonMono<Managers>.I.UserInfo.UserLevel >= 10)
					{
						bossListBtnTr.transform.FindChild("New").gameObject.SetActive(true);
					}
			}
			
			// The remaining seconds are shown as full time text even when Reward was chosen.
			CFunc.GetHUDC().SetBossTime(CFunc.SecToFullTime(CFunc.BossRemainTime));
			
			SingletonMono<Managers>.I.Stage.LightMapChange();
		}
	}
	
	/// <summary>
	/// Opens the assignment popup with the stored index and count, then clears the flag and resets
	/// both values to 0.
	/// </summary>
	public void OpenAchievementPopup()
	{
		isShowAssignmentPopup = false;
		
		UIAssignmentPopup.SetActive(true, successAssignmentIndex, successAssignmentCount);
		successAssignmentCount = 0;
		successAssignmentIndex = 0;
	}
	
	/// <summary>
	/// Applies a day or night look from eBossRaidState: None, Reward and FriendBattle give day, and
	/// any other state such as MyBattle gives night. Both branches set the same objects: lightmap,
	/// skybox blend, NPC tints, tree, sky and grass colors, boss button and night light.
	/// </summary>
	public void LightMapChange()
	{
		//보스Idx가 없고, 보스가 보상상태일 경우(낯)	/	친구 보스가 존재할때(친구보스의 경우 낮)
		if(CFunc.eBossRaidState == EUtil.BossRaidState.None || CFunc.eBossRaidState == EUtil.BossRaidState.Reward || CFunc.eBossRaidState == EUtil.BossRaidState.FriendBattle)
		{
			// Replaces the whole lightmap list with a single entry that holds only the far
			// lightmap texture loaded here.
			LightmapData[] lightMapArray = new LightmapData[1];
			lightMapArray[0] = new LightmapData();
			lightMapArray[0].lightmapFar = Resources.Load("Lightmap/LightmapFar-0", typeof(Texture2D)) as Texture2D;
			LightmapSettings.lightmaps = lightMapArray;
			
			// A skybox _Blend of 0 is used for day; the night branch sets 1.
			if(RenderSettings.skybox != null)
			{
				RenderSettings.skybox.SetFloat("_Blend", 0.0f);
			}
			
			GameObject npcs = CFunc.GetNpcs();
			if(npcs != null)
			{
				SkinnedMeshRenderer[] smrs = npcs.GetComponentsInChildren<SkinnedMeshRenderer>();
				foreach(SkinnedMeshRenderer smr in smrs)
				{
					smr.renderer.material.color = cDayColor;
				}
				
				MeshRenderer[] mrs = npcs.GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer mr in mrs)
				{
					// Renderers named "shadow" keep their color, so only the NPC bodies are
					// tinted.
					if(!mr.name.Equals("shadow"))
					{
						mr.renderer.material.color = cDayColor;
					}
				}
			}
			
			if(CFunc.GetVillage3D())
			{
				GameObject sky = CFunc.GetVillage3D().transform.FindChild("tree_main").gameObject;
				if(sky != null)
				{
					MeshRenderer[] mrs = sky.GetComponentsInChildren<MeshRenderer>();
					foreach(MeshRenderer mr in mrs)
					{
						mr.renderer.material.color = cTreeDayColor;
					}
				}
				
				//보스 버튼은 남들이 참여시 나타난다.
				if(CFunc.eBossRaidState == EUtil.BossRaidState.FriendBattle)
				{
					// The boss button appears only in FriendBattle and shows the localized name of
					// the mob at CFunc.BossIndex.
					CFunc.GetHUDC().BossBtnVisible(true, LangData.Get(MobData.I.GetMobInfo(CFunc.BossIndex).Value.Name));
				}
				else
				{
					CFunc.GetHUDC().BossBtnVisible(false, string.Empty);
				}
				
				// Each named child must exist under the village model, since its renderer is read
				// directly.
				CFunc.GetVillage3D().transform.FindChild("sky").GetComponent<MeshRenderer>().renderer.material.color = cSkyDayColor;
				CFunc.GetVillage3D().transform.FindChild("mh_Myhouse_02_pul").GetComponent<MeshRenderer>().renderer.material.color = cGrassDayColor1;
				CFunc.GetVillage3D().transform.FindChild("pul_forest10_05").GetComponent<MeshRenderer>().renderer.material.color = cGrassDayColor1;
				CFunc.GetVillage3D().transform.FindChild("mh_Myhouse_02_flower").GetComponent<MeshRenderer>().renderer.material.color = cGrassDayColor2;
			}
			
			if(CFunc.GetVillageNightLight() != null)
			{
				CFunc.GetVillageNightLight().SetActive(false);
			}
		}
		else
		{
			LightmapData[] lightMapArray = new LightmapData[1];
			lightMapArray[0] = new LightmapData();
			lightMapArray[0].lightmapFar = Resources.Load("Lightmap/LightmapFar-0_night", typeof(Texture2D)) as Texture2D;
			LightmapSettings.lightmaps = lightMapArray;
			
			if(RenderSettings.skybox != null)
			{
				RenderSettings.skybox.SetFloat("_Blend", 1.0f);
			}
			
			GameObject npcs = CFunc.GetNpcs();
			if(npcs != null)
			{
				SkinnedMeshRenderer[] smrs = npcs.GetComponentsInChildren<SkinnedMeshRenderer>();
				foreach(SkinnedMeshRenderer smr in smrs)
				{
					smr.renderer.material.color = cNightColor;
				}
				
				MeshRenderer[] mrs = npcs.GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer mr in mrs)
				{
					if(!mr.name.Equals("shadow"))
					{
						mr.renderer.material.color = cNightColor;
					}
				}
			}
			
			if(CFunc.GetVillage3D())
			{
				GameObject sky = CFunc.GetVillage3D().transform.FindChild("tree_main").gameObject;
				if(sky != null)
				{
					MeshRenderer[] mrs = sky.GetComponentsInChildren<MeshRenderer>();
					foreach(MeshRenderer mr in mrs)
					{
						mr.renderer.material.color = cTreeNightColor;
					}
				}
				
				CFunc.GetHUDC().BossBtnVisible(false, string.Empty);
				
				CFunc.GetVillage3D().transform.FindChild("sky").GetComponent<MeshRenderer>().renderer.material.color = cSkyNightColor;
				CFunc.GetVillage3D().transform.FindChild("mh_Myhouse_02_pul").GetComponent<MeshRenderer>().renderer.material.color = cGrassNightColor1;
				CFunc.GetVillage3D().transform.FindChild("pul_forest10_05").GetComponent<MeshRenderer>().renderer.material.color = cGrassNightColor1;
				CFunc.GetVillage3D().transform.FindChild("mh_Myhouse_02_flower").GetComponent<MeshRenderer>().renderer.material.color = cGrassNightColor2;
			}
			
			// Turns the night light on only when it is not already active; the day branch turns it
			// off.
			if(CFunc.GetVillageNightLight() != null && CFunc.GetVillageNightLight().activeSelf == false)
			{
				CFunc.GetVillageNightLight().SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Day tints are given as 0–255 channel values divided by 255, e.g. 210/255 ≈ 0.82 for NPCs;
	/// the tree day color is full white.
	/// </summary>
	Color cDayColor = new Color(210/255f, 210/255f, 210/255f, 255/255f);
	Color cSkyDayColor = new Color(150/255f, 150/255f, 150/255f, 255/255f);
	Color cTreeDayColor = new Color(1.0f, 1.0f, 1.0f, 255/255f);
	Color cGrassDayColor1 = new Color(150/255f, 150/255f, 150/255f, 255/255f);
	Color cGrassDayColor2 = new Color(150/255f, 150/255f, 150/255f, 255/255f);
	
	
	/// <summary>
	/// Night tints are reddish for NPCs, trees and grass, and the sky is close to black.
	/// </summary>
	Color cNightColor = new Color(120/255f, 100/255f, 100/255f, 255/255f);
	Color cSkyNightColor = new Color(28/255f, 12/255f, 0/255f, 255/255f);
	Color cTreeNightColor = new Color(201/255f, 146/255f, 146/255f, 255/255f);
	Color cGrassNightColor1 = new Color(75/255f, 35/255f, 35/255f, 255/255f);
	Color cGrassNightColor2 = new Color(163/255f, 62/255f, 62/255f, 255/255f);
	
	
	/// <summary>
	/// Instantiates the PNode and ENode prefabs and renames them so they can be found by name;
	/// called during battle zone and boss raid setup.
	/// </summary>
	void MyMapSetting()
	{
		GameObject gPNode = (GameObject)Instantiate(Resources.Load("Road/PNode", typeof(GameObject)));
		gPNode.name = "PNode";
		GameObject gENode = (GameObject)Instantiate(Resources.Load("Road/ENode", typeof(GameObject)));
		gENode.name = "ENode";
	}

	
	/// <summary>
	/// Plays the "Win" animation on the player's character.
	/// </summary>
	public void ZoneClearSetting()
	{
		SingletonMono<Managers>.I.Mob.MyPlayer.SetAni("Win");
	}
	
	/// <summary>
	/// Updates the main quest NPC in the village and then refreshes the village buttons. isAfter
	/// true, from a dungeon return without a level-up, skips the refresh unless
	/// IsRePlayerCententStart is set.
	/// </summary>
	public void SetVillage(bool isAfter = false)
	{
		//현재 진행중인 메인 퀘스트가 있을 경우
		if(QuestData.I.GetQuest(SingletonMono<Managers>.I.UserInfo.QuestNum) != null && SingletonMono<Managers>.I.UserInfo.IsAllQuestClear == 0)
		{
			// A quest exists and not all quests are cleared, so the quest's NPC is found through
			// the HUD by the NPC's name.
			QuestData.QuestInfo qInfo = QuestData.I.GetQuest(SingletonMono<Managers>.I.UserInfo.QuestNum).Value;
			NpcData.NpcInfo nInfo = NpcData.I.GetNpc(qInfo.NpcIndex).Value;
			GameObject npc = CFunc.GetHUDC().GetNpc(nInfo.Name);
			
			if(SingletonMono<Managers>.I.Battle.IsQuest == true)
			{
				// On a return from a quest battle with no extra quest in progress, the bubble is
				// hidden and the camera moves to the NPC for the talk.
				if(SingletonMono<Managers>.I.QuestMgr.CheckProcessExtraQuest() == false)
				{
					CFunc.GetHUDC().SetActiveNpcQuest(false); 
					
					//카메라를 부드럽게 움직이고 아니오는 선택못하게
					Camera.main.GetComponent<CameraEventVillage>().NpcCameraTalk(npc, SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex, true);
				}
			}
			else
			{
				//퀘스트 돌기 버튼
				if(SingletonMono<Managers>.I.QuestMgr.CheckProcessExtraQuest() == false)
				{
					// The two branches cover every level: at or above LimitLevel passes true to
					// the quest bubble, below passes false. An existing UINpcQuest instance is
					// reset; otherwise one is opened.
					if(SingletonMono<Managers>.I.UserInfo.UserLevel >= qInfo.LimitLevel)
					{
						CFunc.GetHUDC().SetActiveNpcQuest(true);
						
						if(UINpcQuest.GetInst() != null)
						{
							UINpcQuest.GetInst().Reset(true, npc, qInfo.Index.ToString());	
						}
						else
						{
							UINpcQuest.SetActive(true, true, npc, qInfo.Index.ToString());
						}
					}
					else if(SingletonMono<Managers>.I.UserInfo.UserLevel < qInfo.LimitLevel)
					{
						CFunc.GetHUDC().SetActiveNpcQuest(true);
						
						if(UINpcQuest.GetInst() != null)
						{
							UINpcQuest.GetInst().Reset(false, npc, qInfo.Index.ToString());	
						}
						else
						{
							UINpcQuest.SetActive(true, false, npc, qInfo.Index.ToString());
						}
					}
				}
			}
		}
		else
		{
			//메인 퀘스트가 없을 경우 NPC 말풍성 제거.
			CFunc.GetHUDC().SetActiveNpcQuest(false);
			
			Debug.Log("Find Not Quest!!!!");
		}
		
		if(isAfter == false || IsRePlayerCententStart == true)
		{
			// Buttons are refreshed only while neither dungeon battle ready nor dungeon detail is
			// open, and the force flag is cleared only then, so a forced refresh carries over to a
			// later call.
			if(UIDungeonBattleReady.GetActive() == false && UIDungeonDetail.GetActive() == false)
			{
				SettingVillageBtn();
				IsRePlayerCententStart = false;
			}
		}
	}
	
	/// <summary>
	/// Chooses the village button mode by level. For example, level 13 gives mode 1, while level 12
	/// gives mode 2 when isNewContent() is true and mode 3 otherwise.
	/// </summary>
	public void SettingVillageBtn()
	{
		if(SingletonMono<Managers>.I.UserInfo.UserLevel > 12)
		{
			//모든 버튼은 다보임.
			SingletonMono<Managers>.I.Tutorial.SetVillageButtonCheck(1); 
		}
		else if(SingletonMono<Managers>.I.UserInfo.isNewContent())
		{
			SingletonMono<Managers>.I.Tutorial.SetVillageButtonCheck(2); 
		}
		else
		{
			SingletonMono<Managers>.I.Tutorial.SetVillageButtonCheck(3); //무조건 안보임.
		}
	}
	
	void Update()
	{
	}
}
