/*
 * Runs the guild battle screen as a single NGUI popup. It shows both guilds' score gauges, attack
 * counts and gold, and a 3D character with an overlay label on each of 30 map points for the enemy
 * members. It also has sliding member lists, an info panel for one chosen enemy and an
 * end-of-battle summary. The static SetActive creates or destroys the popup and hooks OnGuildEvent
 * to the guild battle time events. Start picks the first state, SetState switches the panels as a
 * group, and RefreshBattleInfos rebuilds every view from the guild manager data. A coroutine sends
 * a user info request every five seconds, and OnBtnClick dispatches clicks by button name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGuildBattle : MonoBehaviour { 
	/// <summary>
	/// Length in seconds of each more-info slide tween; WaitMoveMoreInfo also waits this long
	/// before changing state, so the list panel is hidden only after the rows have slid out.
	/// </summary>
	private const float DURATION = 0.2f;
	/// <summary>
	/// Panels assigned in the inspector. SetState turns them on and off as a group, and InitString
	/// and DefaultGuildInfoSetting look up children under them, so each must be set before Start
	/// runs.
	/// </summary>
	public GameObject scoreBoard = null;
	public GameObject moreInfoBoard = null;
	public GameObject myInfoBoard = null;
	public GameObject reconnect = null;
	public GameObject playerInfo = null;
	public GameObject battleInfos = null;
	public GameObject endBattle = null;
	/// <summary>
	/// Both labels are rewritten every frame by Update, except in the Reconnect state.
	/// </summary>
	public UILabel TimeText = null;
	public UILabel IngText = null;
	/// <summary>
	/// Found under scoreBoard in Start; DefaultGuildInfoSetting caches the gauge and labels below
	/// them, which RefreshBattleInfos then writes on every refresh.
	/// </summary>
	Transform MyGuildScore = null;
	Transform EnemyGuildScore = null;
	UISprite myGuildGuage = null;
	UILabel myGuildGuageValue = null;
	UILabel myAttackCount = null;
	UILabel myGold = null;
	UISprite enemyGuildGuage = null;
	UILabel enemyGuildGuageValue = null;
	UILabel enemyAttackCount = null;
	UILabel enemyGold = null;
	UILabel moreInfoBtnText = null;
	/// <summary>
	/// Index is an enemy slot, 0 to 29, matched against each enemy member's BlindIndex. PlayerPos
	/// holds the map anchor for the slot and players holds the character spawned under that anchor.
	/// </summary>
	Transform[] PlayerPos = null;
	Player[] players = null;
	GameObject[] playerInfos = null;
	/// <summary>
	/// Rows created once by OpenMoreInfos; an empty list is taken to mean the rows have not been
	/// built yet.
	/// </summary>
	List<GameObject> myMoreInfoItems = null;
	List<GameObject> enemyMoreInfoItems = null;
	/// <summary>
	/// Changed only through SetState; Update, Back, OnBtnClick and RefreshBattleInfos all branch on
	/// it.
	/// </summary>
	BattleUIState currentState = BattleUIState.Default;
	/// <summary>
	/// Account of the enemy shown in the player info panel; -1 means none, and StartGameBtn and
	/// InfoBtn do nothing while it is negative.
	/// </summary>
	int selectTargetAccountID = -1;

	/// <summary>
	/// Assigned in OnEnable and cleared in OnDisable, so it is null whenever the popup object is
	/// inactive, even if that object still exists.
	/// </summary>
	static UIGuildBattle s_inst;
	/// <summary>
	/// Each value selects a fixed set of visible panels in SetState.
	/// </summary>
	public enum BattleUIState
	{
		Default = 0,
		MoreInfo = 1,
		Reconnect = 2,
		PlayerInfo = 3,
		EndTime = 4
	}

	public BattleUIState CurrentUIState { get { return this.currentState; } }
	/// <summary>
	/// True gets or creates the popup through Inst and registers OnGuildEvent for guild battle time
	/// events; false unregisters, hides and destroys the current popup. Registration and removal
	/// are skipped when the Managers singleton or its TimeEvent is missing.
	/// </summary>
	public static void SetActive(bool bActive)
	{
		UIGuildBattle sav = null;

		if (bActive) 
		{
			sav = Inst;
			if (SingletonMono<Managers>.IsInstance && null != SingletonMono<Managers>.I.TimeEvent) {
				SingletonMono<Managers>.I.TimeEvent.On(TimeEventManager.DailyEventCategory.GuildBattle, Inst.OnGuildEvent);
			}
		}
		else
		{
			sav = s_inst;
			
			if (sav) 
			{
				if (SingletonMono<Managers>.IsInstance && null != SingletonMono<Managers>.I.TimeEvent) {
					SingletonMono<Managers>.I.TimeEvent.Off(TimeEventManager.DailyEventCategory.GuildBattle, Inst.OnGuildEvent);
				}

				// Deactivating first runs OnDisable right away, clearing s_inst and the arrays in
				// this call, because Unity only performs Destroy at the end of the frame.
				if (sav.gameObject.activeSelf) {
					sav.gameObject.SetActive (false);
				}

				Destroy (sav.gameObject);
			}
		}
	}

	/// <summary>
	/// Reports false when no instance is registered; otherwise reports the popup object's own
	/// active flag.
	/// </summary>
	public static bool GetActive() {
		if (null == s_inst) {
			return false;
		}
		return s_inst.gameObject.activeSelf;
	}

	/// <summary>
	/// Lazily loads "UI/UIGuildBattle" from Resources when no instance is registered.
	/// </summary>
	static UIGuildBattle Inst {
		get {
			if (null == s_inst) {
				// The getter returns s_inst, not obj, so it relies on the new object's OnEnable
				// assigning s_inst while Instantiate runs.
				GameObject obj = (GameObject)Instantiate (Resources.Load ("UI/UIGuildBattle", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				obj.name = "UIGuildBattle";
				CFunc.UIChildAttach (obj);
				// Set after attaching, so the popup ends up at its parent's origin with unit
				// scale, whatever transform the prefab had.
				obj.gameObject.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
				obj.gameObject.transform.localScale = Vector3.one;
			}
			
			return s_inst;
		}
	}

	/// <summary>
	/// Unlike Inst, this never creates the popup and returns null when none is active.
	/// </summary>
	public static UIGuildBattle GetInst() {
		return s_inst;
	}

	void OnEnable() {
		s_inst = this;
	}

	void OnDisable() {
		// These arrays are allocated only in Start, and LateUpdate and RefreshBattleInfos index
		// them.
		players = null;
		PlayerPos = null;

		s_inst = null;
	}

	// Use this for initialization
	void Start() {
		// Expects a GuildBattleCamera on the main camera and switches it to its BattleUI mode
		// while this popup is shown.
		GuildBattleCamera camera = Camera.main.GetComponent<GuildBattleCamera>();
		camera.CurrentCameraType = GuildBattleCamera.CameraType.BattleUI;

		// Thirty slots, the same bound used by every BlindIndex loop and by the map point lookup
		// below.
		this.players = new Player[30];
		this.PlayerPos = new Transform[30];
		this.playerInfos = new GameObject[30];
		this.myMoreInfoItems = new List<GameObject>();
		this.enemyMoreInfoItems = new List<GameObject>();
		for (int i=0; i<30; ++i)
		{
			// Each anchor is a child named "Point0" to "Point29" under the scene object "HNode"; a
			// missing point leaves that slot null.
			this.PlayerPos[i] = GameObject.Find("HNode").transform.FindChild(string.Format("Point{0}", i));
		}

		// InitString and DefaultGuildInfoSetting must run before any SetState or
		// RefreshBattleInfos call, because those write to moreInfoBtnText and the cached gauges
		// and labels.
		MyGuildScore = this.scoreBoard.transform.FindChild("MyGuild");
		EnemyGuildScore = this.scoreBoard.transform.FindChild("EnemyGuild");
		InitString();
		DefaultGuildInfoSetting();
		GuildManager.GuildUserInfo gui = SingletonMono<Managers>.I.Guild.GetGuildUser(SingletonMono<Managers>.I.UserInfo.AccountID);
		// The first state is chosen by priority: a pending attack needs Reconnect, then the end
		// wait period gives EndTime, then an enemy chosen before the popup opened gives
		// PlayerInfo, and otherwise Default. Reconnect skips the refresh, which would return early
		// in that state anyway.
		if (gui.BattleInfo.IsPlayingAttackBattle == true)
		{
			// 재접견이 필요한 상황.
			this.SetState(BattleUIState.Reconnect);
		}
		else if (SingletonMono<Managers>.I.TimeEvent.GetStateEvent(TimeEventManager.DailyEventCategory.GuildBattle) == TimeEventManager.DailyTimeStateType.EndWaitPlayTime) {
			this.SetState (BattleUIState.EndTime);
			this.RefreshBattleInfos();
		}
		else if (CFunc.GetUICM ().SelectGuildUser > 0) {

			this.SetState(BattleUIState.PlayerInfo);
			this.RefreshBattleInfos();

			// SelectGuildUser is set by InfoBtn before it requests deck info. Here it reopens the
			// info panel for that enemy, then it is reset to -1 so the next Start does not open it
			// again.
			GuildManager.GuildUserInfo selectedGuildUser = SingletonMono<Managers>.I.Guild.GetGuildUser(SingletonMono<Managers>.I.Guild.EnemyGuild, CFunc.GetUICM().SelectGuildUser);
			SelectUserInfo(selectedGuildUser);

			CFunc.GetUICM ().SelectGuildUser = -1;
		}
		else
		{
			// 준비 상황.
			this.SetState(BattleUIState.Default);
			this.RefreshBattleInfos();
		}

		// Starts the polling loop that keeps requesting fresh battle data every five seconds for
		// as long as the popup is active.
		StartCoroutine(this.RefreshGuildBattleUserInfo());
	}

	/// <summary>
	/// Shows the remaining time text and a phase caption; in phases other than the three listed,
	/// IngText keeps its previous text.
	/// </summary>
	void Update() {
		if (currentState == UIGuildBattle.BattleUIState.Reconnect) {
			return;
		}

		TimeText.text = SingletonMono<Managers>.I.TimeEvent.GetCurrentTime (TimeEventManager.DailyEventCategory.GuildBattle);
		TimeEventManager.DailyTimeStateType tsType = SingletonMono<Managers>.I.TimeEvent.GetStateEvent (TimeEventManager.DailyEventCategory.GuildBattle);
		switch (tsType) {
		case TimeEventManager.DailyTimeStateType.EndWaitPlayTime:
			IngText.text = LangData.Get ("Text_483");
			break;
		case TimeEventManager.DailyTimeStateType.PlayTime:
			IngText.text = LangData.Get ("Text_484");
			break;
		case TimeEventManager.DailyTimeStateType.StartWaitPlayTime:
			IngText.text = LangData.Get ("Text_485");
			break;
		}
	}

	/// <summary>
	/// Keeps each overlay, named by its slot number under battleInfos, on its map point. The point
	/// goes to viewport space through the camera for its layer, back to world space through the UI
	/// camera, and z is zeroed to keep it on the UI plane. Slots with no character or no overlay
	/// are skipped.
	/// </summary>
	void LateUpdate() {
		for(int i=0; i<this.players.Length; ++i) {
			Transform t = this.battleInfos.transform.FindChild(i.ToString());
			if (null != this.players[i] && null != t) {
				Camera worldCamera = NGUITools.FindCameraForLayer(this.PlayerPos[i].gameObject.layer);
				Camera uiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
				
				Vector3 worldViewport = worldCamera.WorldToViewportPoint(this.PlayerPos[i].position);
				worldViewport = uiCamera.ViewportToWorldPoint(worldViewport);
				
				worldViewport.z = 0.0f;
				t.transform.position = worldViewport;
			}
		}
	}

	/// <summary>
	/// Caches the score board's gauge and labels and fills the guild headers. Each emblem is built
	/// from two layers loaded by index, plus a league mark from the previous season's league; for
	/// example MarkA 3 loads "Image/Guild/MarkA3". A texture that fails to load leaves the prefab's
	/// image in place.
	/// </summary>
	void DefaultGuildInfoSetting() {
		this.myGuildGuage = this.MyGuildScore.FindChild ("Progress").FindChild ("Front").GetComponent<UISprite> ();
		this.myGuildGuageValue = this.MyGuildScore.FindChild ("Progress").FindChild ("Value").GetComponent<UILabel> ();
		this.myAttackCount = this.MyGuildScore.FindChild ("AttackCount").GetComponent<UILabel> ();
		this.myGold = this.MyGuildScore.FindChild ("Gold").GetComponent<UILabel> ();

		this.enemyGuildGuage = this.EnemyGuildScore.FindChild ("Progress").FindChild ("Front").GetComponent<UISprite> ();
		this.enemyGuildGuageValue = this.EnemyGuildScore.FindChild ("Progress").FindChild ("Value").GetComponent<UILabel> ();
		this.enemyAttackCount = this.EnemyGuildScore.FindChild ("AttackCount").GetComponent<UILabel> ();
		this.enemyGold = this.EnemyGuildScore.FindChild ("Gold").GetComponent<UILabel> ();

		Transform myMarkTra = this.MyGuildScore.FindChild ("Mark");
		Texture markTexture = null;
		
		markTexture = Resources.Load("Image/Guild/MarkA" + SingletonMono<Managers>.I.Guild.MyGuild.MarkA, typeof(Texture)) as Texture;
		if (markTexture) {
			myMarkTra.FindChild ("g1").GetComponent<UITexture> ().mainTexture = markTexture;
		}
		
		markTexture = Resources.Load("Image/Guild/MarkB" + SingletonMono<Managers>.I.Guild.MyGuild.MarkB, typeof(Texture)) as Texture;
		if (markTexture) {
			myMarkTra.FindChild ("g2").GetComponent<UITexture> ().mainTexture = markTexture;
		}

		myMarkTra.FindChild ("g0").GetComponent<UITexture>().mainTexture = SingletonMono<Managers>.I.Guild.GetGuildLegueMark(SingletonMono<Managers>.I.Guild.MyGuild.BeforeSeasonLeague);

		this.MyGuildScore.FindChild ("Name").GetComponent<UILabel> ().text = SingletonMono<Managers>.I.Guild.MyGuild.Name;
		
		Transform enemyMarkTra = this.EnemyGuildScore.FindChild ("Mark");
		
		markTexture = Resources.Load("Image/Guild/MarkA" + SingletonMono<Managers>.I.Guild.EnemyGuild.MarkA, typeof(Texture)) as Texture;
		if (markTexture) {
			enemyMarkTra.FindChild ("g1").GetComponent<UITexture> ().mainTexture = markTexture;
		}
		
		markTexture = Resources.Load("Image/Guild/MarkB" + SingletonMono<Managers>.I.Guild.EnemyGuild.MarkB, typeof(Texture)) as Texture;
		if (markTexture) {
			enemyMarkTra.FindChild ("g2").GetComponent<UITexture> ().mainTexture = markTexture;
		}
		
		enemyMarkTra.FindChild ("g0").GetComponent<UITexture>().mainTexture = SingletonMono<Managers>.I.Guild.GetGuildLegueMark(SingletonMono<Managers>.I.Guild.EnemyGuild.BeforeSeasonLeague);
		
		this.EnemyGuildScore.FindChild ("Name").GetComponent<UILabel> ().text = SingletonMono<Managers>.I.Guild.EnemyGuild.Name;

		// The portrait on my info board comes from the master the player currently has selected,
		// loaded from "Image/Player/" plus that master's texture name.
		MasterData.MasterInfo masterInfo = MasterData.I.GetMasterInfo (SingletonMono<Managers>.I.UserInfo.SelectMasterIndex).Value;
		
		markTexture = Resources.Load("Image/Player/" + masterInfo.Texture, typeof(Texture)) as Texture;
		if (markTexture) {
			myInfoBoard.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = markTexture;
		}

		this.myInfoBoard.transform.FindChild ("WinDef").FindChild ("Label").GetComponent<UILabel> ().text = LangData.Get("Text_311");
		this.myInfoBoard.transform.FindChild ("LoseDef").FindChild ("Label").GetComponent<UILabel> ().text = LangData.Get("Text_312");
	}

	/// <summary>
	/// Fills the fixed captions once. The level line uses NGUI color tags, giving a green bracketed
	/// guild grade followed by white "Lv.12 Name"-style text.
	/// </summary>
	void InitString() {
		this.scoreBoard.transform.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_483");
		this.moreInfoBtnText = this.scoreBoard.transform.FindChild("MoreInfoBtn").FindChild("Label").GetComponent<UILabel>();
		this.moreInfoBtnText.text = LangData.Get("Text_484");

		GuildManager.GuildUserInfo gui = SingletonMono<Managers>.I.Guild.GetGuildUser(SingletonMono<Managers>.I.UserInfo.AccountID);
		this.myInfoBoard.transform.FindChild("Level").GetComponent<UILabel>().text = string.Format("[00FF00][{0}] [FFFFFF]Lv.{1} {2}", SingletonMono<Managers>.I.Guild.GetGuildMyPositionString(gui.Grade), SingletonMono<Managers>.I.UserInfo.UserLevel, SingletonMono<Managers>.I.UserInfo.NickName);

		this.reconnect.transform.FindChild("ReBattleBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_485");
		this.reconnect.transform.FindChild("EndBattleBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_486");

		this.playerInfo.transform.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_1200");
		this.playerInfo.transform.FindChild("LoseText").GetComponent<UILabel>().text = LangData.Get("Text_312");
		this.playerInfo.transform.FindChild("DefText").GetComponent<UILabel>().text = LangData.Get("Text_311");
		this.playerInfo.transform.FindChild("GoldText").GetComponent<UILabel>().text = LangData.Get("Text_313");
		this.playerInfo.transform.FindChild("GuildGoldText").GetComponent<UILabel>().text = LangData.Get("Text_487");
		this.playerInfo.transform.FindChild("StartGameBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_0");
		this.playerInfo.transform.FindChild("InfoBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_488");

		Transform totalATK = this.endBattle.transform.FindChild("TotalAttack");
		totalATK.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_287");
		totalATK.FindChild("Center1").GetComponent<UILabel>().text = LangData.Get("Text_288");
		totalATK.FindChild("Center2").GetComponent<UILabel>().text = LangData.Get("Text_289");
		totalATK.FindChild("Center3").GetComponent<UILabel>().text = LangData.Get("Text_290");

		Transform totaldef = this.endBattle.transform.FindChild("TotalDefense");
		totaldef.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_291");
		totaldef.FindChild("Center1").GetComponent<UILabel>().text = LangData.Get("Text_292");
		totaldef.FindChild("Center2").GetComponent<UILabel>().text = LangData.Get("Text_293");
		totaldef.FindChild("Center3").GetComponent<UILabel>().text = LangData.Get("Text_294");

		Transform totalEtc = this.endBattle.transform.FindChild("TotalEtc");
		totalEtc.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_295");
		totalEtc.FindChild("Center1").GetComponent<UILabel>().text = LangData.Get("Text_296");
		totalEtc.FindChild("Center2").GetComponent<UILabel>().text = LangData.Get("Text_297");
		totalEtc.FindChild("Center3").GetComponent<UILabel>().text = LangData.Get("Text_298");
	}

	/// <summary>
	/// Always returns false. Default, Reconnect and EndTime leave for the village stage. MoreInfo
	/// slides the rows out and lets WaitMoveMoreInfo pick the next state. PlayerInfo returns to
	/// Default but keeps selectTargetAccountID; InfoCloseBtn is what clears it.
	/// </summary>
	public bool Back() {
		if (this.currentState == BattleUIState.Default || this.currentState == BattleUIState.Reconnect || this.currentState == BattleUIState.EndTime) {
			SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.Village, "Village", EUtil.BGType.Black);
		}
		else if (this.currentState == BattleUIState.MoreInfo) {
			this.moreInfoBtnText.text = LangData.Get("Text_484");
			this.MoveMoreInfoItems(true);
		}
		else if (this.currentState == BattleUIState.PlayerInfo) {
			this.SetState(BattleUIState.Default);
		}
		return false;
	}

	/// <summary>
	/// Shared click handler for every button in the popup; it dispatches on the clicked object's
	/// name, so renaming a button in the prefab silently detaches its branch.
	/// </summary>
	public void OnBtnClick() {
		if (UIButton.current.gameObject.name.Equals("ReBattleBtn")) {
			// 재전투 조건은 이미 거른상태이므로 재전투 시작.
			SingletonMono<Managers>.I.Web.SendReconnectGuildWar();
		}
		else if (UIButton.current.gameObject.name.Equals("EndBattleBtn")) {
			// On Yes, reports a loss against the target saved in the player's own battle info,
			// then EndBattle picks EndTime or Default from the current phase.
			System.Action<bool> act = (bool result) => {
				if (result) {	// Yes
					GuildManager.GuildUserInfo gui = SingletonMono<Managers>.I.Guild.GetGuildUser(SingletonMono<Managers>.I.UserInfo.AccountID);
					int targetAccount = gui.BattleInfo.TargetAccountID;
					SingletonMono<Managers>.I.Web.SendEndAttackGuild(targetAccount, SingletonMono<Managers>.I.Guild.EnemyGuild.Index, EUtil.BattleResult.Lose);
					EndBattle();
				}
			};

			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.None, LangData.Get("310"), LangData.Get("489"), act, string.Empty, string.Empty, string.Empty);
		}
		else if (UIButton.current.gameObject.name.Equals("MyGuild")) {
			// Both guild headers send the same command, so they open the same guild battle info
			// screen.
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildBattleInfo, EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.gameObject.name.Equals("EnemyGuild")) {
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildBattleInfo, EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.gameObject.name.Equals("MoreInfoBtn")) {
			// Opening is allowed from Default, EndTime or PlayerInfo. Closing from MoreInfo only
			// starts the reverse slide, and the state changes after DURATION in WaitMoveMoreInfo.
			if (this.currentState == BattleUIState.Default || this.currentState == BattleUIState.EndTime || this.currentState == BattleUIState.PlayerInfo) {
				this.moreInfoBtnText.text = LangData.Get("490");
				this.SetState(BattleUIState.MoreInfo);
				this.OpenMoreInfos();
			}
			else if (this.currentState == BattleUIState.MoreInfo) {
				this.moreInfoBtnText.text = LangData.Get("484");
				this.MoveMoreInfoItems(true);
			}
		}
		else if (UIButton.current.gameObject.name.Equals("InfoCloseBtn")) {
			this.selectTargetAccountID = -1;
			this.SetState(BattleUIState.Default);
		}
		else if (UIButton.current.gameObject.name.Equals("StartGameBtn")) {
			// Checks run in order: an empty first deck shows a notice, no selected enemy does
			// nothing, and otherwise a Yes on the confirmation sends the start request for the
			// selected account.
			if (SingletonMono<Managers> .I.UserInfo.IsEmptyTeamInDeck(0))
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("48"), LangData.Get("491"), (bool result)=>{}, string.Empty, string.Empty, string.Empty);
				return;
			}
			
			if (this.selectTargetAccountID < 0) {
				return;
			}

			System.Action<bool> act_start = (bool result) => {
				if (result) {	// Yes
					SingletonMono<Managers>.I.Web.SendStartAttackGuild(SingletonMono<Managers>.I.Guild.EnemyGuild.Index, this.selectTargetAccountID);
				}
			};
			
			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.None, LangData.Get("1158"), LangData.Get("492"), act_start, string.Empty, string.Empty, string.Empty);
		}
		else if (UIButton.current.gameObject.name.Equals("InfoBtn")) {
			if (this.selectTargetAccountID < 0) {
				return;
			}
			// Saving the account here lets the next Start of this popup reopen the info panel for
			// the same enemy, before the deck info request is sent.
			CFunc.GetUICM().SelectGuildUser = this.selectTargetAccountID;
			SingletonMono<Managers>.I.Web.SendOtherDeckInfo(this.selectTargetAccountID, EUtil.ReqUserInfoType.UserInfo, 0);
		}
		else if (UIButton.current.gameObject.name.Equals("Reset")) {
			SingletonMono<Managers>.I.Web.SendCheatGuildBattleReset();
		}
	}

	/// <summary>
	/// Time event callback registered in SetActive; it does nothing when the isAllTimeGuildBattle
	/// option is set. Only EndWaitPlayTime is handled. When isStart is false a notice is shown
	/// whose confirm goes back one menu, and in both cases the view switches to EndTime and the map
	/// characters are removed.
	/// </summary>
	void OnGuildEvent(TimeEventManager.DailyTimeStateType tsType, bool isStart)
	{
		if (CFunc.GetOption ().isAllTimeGuildBattle) {
			return;
		}

		if (tsType == TimeEventManager.DailyTimeStateType.EndWaitPlayTime) 
		{
			if( !isStart ) 
			{
				System.Action< bool > act = (bool result) => 
				{
					CFunc.GetUICM().BackMenu ();
				};

				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_493"), LangData.Get("Text_494"), act);
			}

			this.SetState(BattleUIState.EndTime);
			RemovePlayerChar();
		}
	}

	/// <summary>
	/// Builds each list only while it is empty, then slides both lists in. My rows follow member
	/// list order for members who can join, are named by member index, and use a different back
	/// sprite for the player's own row. Enemy rows are ordered by BlindIndex 0 to 29 and named by
	/// slot.
	/// </summary>
	void OpenMoreInfos() {
		if (this.myMoreInfoItems.Count == 0) {
			UIPanel panel = this.moreInfoBoard.transform.FindChild("MyInfoScrollView").GetComponent<UIPanel>();
			
			UIGrid grid = panel.transform.FindChild("Grid").GetComponent<UIGrid>();
			for (int i=0; i<SingletonMono<Managers>.I.Guild.MyGuild._guildUsers.Count; ++i) {
				GuildManager.GuildUserInfo gui = SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[i];
				if (gui.BattleInfo.IsCanJoinBattle) {
					GameObject go = Instantiate(Resources.Load("UI/UIBattleInfoBoard_L")) as GameObject;
					go.name = i.ToString();
					go.transform.parent = grid.transform;
					go.transform.localPosition = Vector3.zero;
					go.transform.localScale = Vector3.one;

					if (gui.AccountID == SingletonMono<Managers>.I.UserInfo.AccountID) {
						go.transform.FindChild("Back").GetComponent<UISprite>().spriteName = "guild_semi_info01";
					}

					go.transform.FindChild("Name").GetComponent<UILabel>().text = gui.NickName;
					go.transform.FindChild("Count0").GetComponent<UISprite>().spriteName = this.GetCountSpriteName(gui, 1);
					go.transform.FindChild("Count1").GetComponent<UISprite>().spriteName = this.GetCountSpriteName(gui, 2);
					go.transform.FindChild("Count").GetComponent<UILabel>().text = gui.BattleInfo.CanAttackCount.ToString();
					
					// Each row starts 140 units to the left and tweens to x 0 at the same height.
					// With a cellHeight of 60 and i of 2, it moves from (-140, -120) to (0, -120).
					float x = -140.0f;
					Vector3 localPosition = go.transform.localPosition;
					localPosition.x = x;
					localPosition.y = i * grid.cellHeight * -1.0f;
					go.transform.localPosition = localPosition;
					
					Vector3 to = new Vector3(0.0f, localPosition.y, localPosition.z);
					TweenPosition tween = go.GetComponent<TweenPosition>();
					tween.to = to;
					tween.from = localPosition;
					tween.enabled = true;
					tween.duration = UIGuildBattle.DURATION;
					
					this.myMoreInfoItems.Add(go);
				}
			}
			
			// Lets the grid lay the rows out, then resets the scroll view and refreshes the panel
			// so the new rows are drawn from the top.
			grid.Reposition();
			panel.GetComponent<UIScrollView>().ResetPosition();
			panel.Refresh();
		}
		
		if (this.enemyMoreInfoItems.Count == 0) {
			UIPanel panel = this.moreInfoBoard.transform.FindChild("EnemyInfoScrollView").GetComponent<UIPanel>();
			
			UIGrid grid = panel.transform.FindChild("Grid").GetComponent<UIGrid>();
			for (int i=0; i<30; ++i) {
				for (int j=0; j<SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers.Count; ++j) {
					GuildManager.GuildUserInfo gui = SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[j];
					if (gui.BattleInfo.IsCanJoinBattle == false) continue;
					if (gui.BattleInfo.BlindIndex == i) {
						GameObject go = Instantiate(Resources.Load("UI/UIBattleInfoBoard_R")) as GameObject;
						go.name = i.ToString();
						go.transform.parent = grid.transform;
						go.transform.localPosition = Vector3.zero;
						go.transform.localScale = Vector3.one;
						
						if (gui.BattleInfo.IsBlind()) {
							// Hidden members show only a slot number, one higher than BlindIndex,
							// so BlindIndex 0 reads "No.1".
							go.transform.FindChild("Name").GetComponent<UILabel>().text = string.Format("No.{0} {1}", gui.BattleInfo.BlindIndex + 1, LangData.Get("Text_307"));
						}
						else {
							go.transform.FindChild("Name").GetComponent<UILabel>().text = gui.NickName;
						}
						
						go.transform.FindChild("Count0").GetComponent<UISprite>().spriteName = this.GetCountSpriteName(gui, 1);
						go.transform.FindChild("Count1").GetComponent<UISprite>().spriteName = this.GetCountSpriteName(gui, 2);
						go.transform.FindChild("Count").GetComponent<UILabel>().text = gui.BattleInfo.CanAttackCount.ToString();
						
						// Enemy rows start 140 units to the right, so they slide in from the
						// opposite side to my rows.
						float x = 140.0f;
						Vector3 localPosition = go.transform.localPosition;
						localPosition.x = x;
						localPosition.y = i * grid.cellHeight * -1.0f;
						go.transform.localPosition = localPosition;
						
						Vector3 to = new Vector3(0.0f, localPosition.y, localPosition.z);
						TweenPosition tween = go.GetComponent<TweenPosition>();
						tween.to = to;
						tween.from = localPosition;
						tween.duration = UIGuildBattle.DURATION;
						
						this.enemyMoreInfoItems.Add(go);
					}
				}
			}
			
			grid.Reposition();
			panel.GetComponent<UIScrollView>().ResetPosition();
			panel.Refresh();
		}
		
		this.MoveMoreInfoItems(false);
	}

	/// <summary>
	/// Forward slides every built row in and reverse slides them out. Only the reverse case starts
	/// WaitMoveMoreInfo, which switches the panels once the slide has had time to finish.
	/// </summary>
	void MoveMoreInfoItems(bool reverse) {
		for (int i=0; i<this.myMoreInfoItems.Count; ++i) {
			GameObject go = this.myMoreInfoItems[i];
			TweenPosition tween = go.GetComponent<TweenPosition>();
			if (reverse) {
				tween.PlayReverse();
			}
			else {
				tween.PlayForward();
			}
		}
		
		for (int i=0; i<this.enemyMoreInfoItems.Count; ++i) {
			GameObject go = this.enemyMoreInfoItems[i];
			TweenPosition tween = go.GetComponent<TweenPosition>();
			if (reverse) {
				tween.PlayReverse();
			}
			else {
				tween.PlayForward();
			}
		}

		if (reverse) {
			StartCoroutine(this.WaitMoveMoreInfo());
		}
	}

	/// <summary>
	/// After the slide-out, returns to EndTime during the end wait period and to Default otherwise.
	/// </summary>
	IEnumerator WaitMoveMoreInfo() {
		yield return new WaitForSeconds(UIGuildBattle.DURATION);
		if (SingletonMono<Managers>.I.TimeEvent.GetStateEvent (TimeEventManager.DailyEventCategory.GuildBattle) == TimeEventManager.DailyTimeStateType.EndWaitPlayTime) {
			this.SetState(BattleUIState.EndTime);
		}
		else {
			this.SetState(BattleUIState.Default);
		}
	}

	/// <summary>
	/// Recomputes the score board, the enemy map characters and overlays, and the panel for the
	/// current state from guild manager data. It is skipped in Reconnect.
	/// </summary>
	public void RefreshBattleInfos() {
		if (currentState == UIGuildBattle.BattleUIState.Reconnect) {
			return;
		}

		// Each member is counted as two possible attacks. For example, ten members give a total of
		// 20.
		int myTotal = SingletonMono<Managers>.I.Guild.MyGuild._guildUsers.Count * 2;
		int enemyTotal = SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers.Count * 2;
		int myAtkCount = 0;
		int enemyAtkCount = 0;
		
		for (int i=0; i<SingletonMono<Managers>.I.Guild.MyGuild._guildUsers.Count; ++i) {
			GuildManager.GuildUserInfo gui = SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[i];
			if (gui.BattleInfo.IsCanJoinBattle) {
				// Used attacks are derived from remaining ones: 1 left counts 1 used and 0 left
				// counts 2. Three members with 1 left and two with 0 left give 3 + 4 = 7, shown as
				// "7/20". Only members who can join are counted here, while the total counts
				// everyone.
				if (gui.BattleInfo.CanAttackCount == 1) {
					myAtkCount ++;
				}
				else if (gui.BattleInfo.CanAttackCount == 0) {
					myAtkCount += 2;
				}
			}
		}

		// 유저정보, 난수화 된 정보 갱신.
		for (int i=0; i<30; ++i) {
			for (int j=0; j<SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers.Count; ++j) {
				GuildManager.GuildUserInfo gui = SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[j];
				if (gui.BattleInfo.IsCanJoinBattle == false) continue;
				if (gui.BattleInfo.BlindIndex == i) {
					if (gui.BattleInfo.CanAttackCount == 1) {
						enemyAtkCount ++;
					}
					else if (gui.BattleInfo.CanAttackCount == 0) {
						enemyAtkCount += 2;
					}

					// Characters and overlays are only created or updated during PlayTime and
					// StartWaitPlayTime. In other phases only the counts are gathered.
					TimeEventManager.DailyTimeStateType tsType = SingletonMono<Managers>.I.TimeEvent.GetStateEvent(TimeEventManager.DailyEventCategory.GuildBattle);
					if (tsType == TimeEventManager.DailyTimeStateType.PlayTime || tsType == TimeEventManager.DailyTimeStateType.StartWaitPlayTime) {
						MasterData.MasterInfo masterInfo = MasterData.I.GetMasterInfo(gui.BattleInfo.MasterIndex).Value;
						if (this.players[i] == null) {
							// The anchor may already hold a "master" child; it is reused when its
							// Index matches the member's master. Otherwise it is destroyed at once
							// and the matching prefab is spawned under the anchor.
							Transform findMasterTra = this.PlayerPos[i].FindChild("master");
							if( findMasterTra != null )
								{
								this.players[i] = findMasterTra.GetComponent<Player>();
								
								if( this.players[i].Index != gui.BattleInfo.MasterIndex )
								{
									DestroyImmediate(this.players[i].gameObject);
									this.players[i] = null;
									
									GameObject go = (GameObject)Instantiate(Resources.Load(CFunc.SetString("Player/" + masterInfo.Resources), typeof(GameObject)));
									this.players[i] = go.GetComponent<Player>();
									this.players[i].transform.parent = this.PlayerPos[i];
									this.players[i].Index = gui.BattleInfo.MasterIndex;
								}
							}
							else
							{
								GameObject go = (GameObject)Instantiate(Resources.Load(CFunc.SetString("Player/" + masterInfo.Resources), typeof(GameObject)));
								this.players[i] = go.GetComponent<Player>();
								this.players[i].transform.parent = this.PlayerPos[i];
								this.players[i].Index = gui.BattleInfo.MasterIndex;
								
							}
						}
						else if (this.players[i].Index != gui.BattleInfo.MasterIndex) {
							// DestroyImmediate removes the old character before the new one is
							// parented, so the slot never holds two characters at once.
							DestroyImmediate(this.players[i].gameObject);
							this.players[i] = null;
							GameObject go = (GameObject)Instantiate(Resources.Load(CFunc.SetString("Player/" + masterInfo.Resources), typeof(GameObject)));
							this.players[i] = go.GetComponent<Player>();
							this.players[i].transform.parent = this.PlayerPos[i];
							this.players[i].Index = gui.BattleInfo.MasterIndex;
						}

						// The overlay for a slot is created once, named by the slot number, and
						// placed with the same projection LateUpdate uses to keep it in place
						// later.
						Transform t = this.battleInfos.transform.FindChild(i.ToString());
						if (null == t) {
							Camera worldCamera = NGUITools.FindCameraForLayer(this.PlayerPos[i].gameObject.layer);
							Camera uiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
							Vector3 worldViewport = worldCamera.WorldToViewportPoint(this.PlayerPos[i].position);
							worldViewport = uiCamera.ViewportToWorldPoint(worldViewport);

							worldViewport.z = 0.0f;
							GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIGuildPlayerInfo", typeof(GameObject)));
							go.name = i.ToString();
							go.transform.parent = this.battleInfos.transform;
							go.transform.localScale = Vector3.one;
							go.transform.localPosition = Vector3.zero;
							go.transform.position = worldViewport;
							t = go.transform;
						}
						
						if (gui.BattleInfo.IsBlind()) {
							t.FindChild ("BattleIcon").gameObject.SetActive(false);
							t.FindChild ("Blind").gameObject.SetActive(true);
							t.FindChild ("Info").gameObject.SetActive(false);
							t.FindChild ("BlindText").gameObject.SetActive(true);
							t.FindChild ("BlindText").GetComponent<UILabel> ().text = string.Format("No.{0} {1}", gui.BattleInfo.BlindIndex + 1, LangData.Get("Text_307"));
							Vector3 playerScale = this.PlayerPos [i].localScale;
							// The marker height follows the anchor's scale. Both axes at or below
							// 1.3 give y 30, both at or above 2.0 give y 90 with the text at 180,
							// and anything else, such as 1.5, gives 50.
							if (playerScale.x <= 1.3f && playerScale.y <= 1.3f) {
								t.FindChild ("Blind").transform.localPosition = new Vector3(0.0f, 30.0f, 0.0f);
							} else if (playerScale.x >= 2.0f && playerScale.y >= 2.0f) {
								t.FindChild ("Blind").transform.localPosition = new Vector3(0.0f, 90.0f, 0.0f);
								t.FindChild ("BlindText").transform.localPosition = new Vector3(0.0f, 180.0f, 0.0f);
							} else {
								t.FindChild ("Blind").transform.localPosition = new Vector3(0.0f, 50.0f, 0.0f);
							}

							this.players[i].UIInit(masterInfo.Resources, 0, "black", "master");
						}
						else {
							t.FindChild ("BattleIcon").gameObject.SetActive(false);
							t.FindChild ("Blind").gameObject.SetActive(false);
							t.FindChild ("Info").gameObject.SetActive(true);
							t.FindChild ("BlindText").gameObject.SetActive(false);
							t.FindChild ("Info").FindChild ("Nick").GetComponent<UILabel> ().text = string.Format("Lv.{0} {1}", gui.Level, gui.NickName);
							t.FindChild ("Info").FindChild ("AttackText").GetComponent<UILabel> ().text = string.Format("{0} : {1}", LangData.Get("Text_496"), gui.BattleInfo.CanAttackCount.ToString());
							t.FindChild ("Info").FindChild ("Count1").GetComponent<UISprite> ().spriteName = this.GetCountSpriteName(gui, 1);
							t.FindChild ("Info").FindChild ("Count2").GetComponent<UISprite> ().spriteName = this.GetCountSpriteName(gui, 2);

							Vector3 playerScale = this.PlayerPos [i].localScale;
							// Uses a 1.0 threshold here instead of 1.3. At scale 2.0 or more the
							// info block is also raised to 70.
							if (playerScale.x <= 1.0f && playerScale.y <= 1.0f) {
								t.FindChild ("BattleIcon").transform.localPosition = new Vector3(0.0f, 30.0f, 0.0f);
							} else if (playerScale.x >= 2.0f && playerScale.y >= 2.0f) {
								t.FindChild ("Info").transform.localPosition = new Vector3(0.0f, 70.0f, 0.0f);
								t.FindChild ("BattleIcon").transform.localPosition = new Vector3(0.0f, 90.0f, 0.0f);
							} else {
								t.FindChild ("BattleIcon").transform.localPosition = new Vector3(0.0f, 50.0f, 0.0f);
							}

							// Character display type: 3 while the member is defending, with the
							// battle icon shown; 1 after two or more defense losses; otherwise 0.
							int type = 0;
							if (gui.BattleInfo.IsPlayingDefenseBattle) {
								t.FindChild ("BattleIcon").gameObject.SetActive(true);
								type = 3;
							}
							else if (gui.BattleInfo.LoseOfDefenseCount >= 2) {
								type = 1;
							}
							this.players[i].UIInit(masterInfo.Resources, type, masterInfo.Texture, "master");
						}
					}
				}
			}
		}

		// 체력 게이지 및 공격 횟수 갱신.
		float per = (float)SingletonMono<Managers>.I.Guild.MyGuild.BattleScore / (float)(myTotal + enemyTotal);
		this.myGuildGuage.fillAmount = per;
		this.myGuildGuageValue.text = string.Format("{0}{1}", SingletonMono<Managers>.I.Guild.MyGuild.BattleScore, LangData.Get("Text_263"));
		this.myAttackCount.text = string.Format("{0} : {1}/{2}", LangData.Get("Text_498"), myAtkCount, myTotal);
		this.myGold.text = SingletonMono<Managers>.I.Guild.MyGuild.BattleRewardGold.ToString();

		per = (float)SingletonMono<Managers>.I.Guild.EnemyGuild.BattleScore / (float)(myTotal + enemyTotal);
		this.enemyGuildGuage.fillAmount = per;
		this.enemyGuildGuageValue.text = string.Format("{0}{1}", SingletonMono<Managers>.I.Guild.EnemyGuild.BattleScore, LangData.Get("Text_263"));
		this.enemyAttackCount.text = string.Format("{0} : {1}/{2}", LangData.Get("Text_498"), enemyAtkCount, enemyTotal);
		this.enemyGold.text = SingletonMono<Managers>.I.Guild.EnemyGuild.BattleRewardGold.ToString();

		// Default and PlayerInfo only update my own attack and defense counts on my info board.
		if (this.currentState == BattleUIState.Default || this.currentState == BattleUIState.PlayerInfo) {
			GuildManager.GuildUserInfo myInfo = SingletonMono<Managers>.I.Guild.GetGuildUser(SingletonMono<Managers>.I.UserInfo.AccountID);
			this.myInfoBoard.transform.FindChild("State").GetComponent<UILabel>().text = string.Format("[FFFFFF] {0} : {1}", LangData.Get("Text_496"), myInfo.BattleInfo.CanAttackCount);
			this.myInfoBoard.transform.FindChild("WinDef").FindChild("Cnt").GetComponent<UILabel>().text = myInfo.BattleInfo.WinOfDefenseCount.ToString();
			this.myInfoBoard.transform.FindChild("LoseDef").FindChild("Cnt").GetComponent<UILabel>().text = myInfo.BattleInfo.LoseOfDefenseCount.ToString();
		}
		else if (this.currentState == BattleUIState.MoreInfo) {
			// 길드 내부.
			int itemIndex = 0;
			// My rows are matched by a running index that applies the same join filter and order
			// OpenMoreInfos used, so the lists must already be built when this state is active.
			for (int i=0; i<SingletonMono<Managers>.I.Guild.MyGuild._guildUsers.Count; ++i) {
				GuildManager.GuildUserInfo gui = SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[i];
				if (gui.BattleInfo.IsCanJoinBattle) {
					GameObject go = this.myMoreInfoItems[itemIndex++];
					go.transform.FindChild("Count0").GetComponent<UISprite>().spriteName = this.GetCountSpriteName(gui, 1);
					go.transform.FindChild("Count1").GetComponent<UISprite>().spriteName = this.GetCountSpriteName(gui, 2);
					go.transform.FindChild("Count").GetComponent<UILabel>().text = gui.BattleInfo.CanAttackCount.ToString();
				}
			}
			
			// 적 길드.
			for (int i=0; i<SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers.Count; ++i) {
				GuildManager.GuildUserInfo gui = SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[i];
				if (gui.BattleInfo.IsCanJoinBattle) {
					// Enemy rows are looked up directly by BlindIndex rather than by running
					// index.
					GameObject go = this.enemyMoreInfoItems[gui.BattleInfo.BlindIndex];
					go.transform.FindChild("Count0").GetComponent<UISprite>().spriteName = this.GetCountSpriteName(gui, 1);
					go.transform.FindChild("Count1").GetComponent<UISprite>().spriteName = this.GetCountSpriteName(gui, 2);
					go.transform.FindChild("Count").GetComponent<UILabel>().text = gui.BattleInfo.CanAttackCount.ToString();
				}
			}
		}
		else if (this.currentState == BattleUIState.EndTime) {
			GuildManager.GuildUserInfo myInfo = SingletonMono<Managers>.I.Guild.GetGuildUser(SingletonMono<Managers>.I.UserInfo.AccountID);
			this.myInfoBoard.transform.FindChild("State").GetComponent<UILabel>().text = string.Format("[00FF00][{1}][FFFFFF] {0} : {2}", LangData.Get("Text_496"), SingletonMono<Managers>.I.Guild.GetGuildMyPositionString(myInfo.Grade), myInfo.BattleInfo.CanAttackCount);
			this.myInfoBoard.transform.FindChild("LoseDef").FindChild("Cnt").GetComponent<UILabel>().text = myInfo.BattleInfo.LoseOfDefenseCount.ToString();
			this.myInfoBoard.transform.FindChild("WinDef").FindChild("Cnt").GetComponent<UILabel>().text = myInfo.BattleInfo.WinOfDefenseCount.ToString();

			int my_att_use = 0;
			int my_att_win = 0;
			int my_att_lose = 0;
			int my_def_def = 0;
			int my_def_lose = 0;
			int my_mvp = 0;

			string my_mvp1_name = LangData.Get("Text_None");
			string my_mvp2_name = LangData.Get("Text_None");
			string my_mvp3_name = LangData.Get("Text_None");
			int mvp_third_check = 0;

			for (int i=0; i<SingletonMono<Managers>.I.Guild.MyGuild._guildUsers.Count; ++i) {
				GuildManager.GuildUserInfo gui = SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[i];

				// Summary totals cover every member, not only joiners. Used attacks per member are
				// 2 minus the attacks left, so a member with 1 left adds 1.
				int temp_use = 2 - gui.BattleInfo.CanAttackCount;
				my_att_use += temp_use;
				my_att_win += gui.BattleInfo.WinOfAttackCount;
				my_att_lose += gui.BattleInfo.LoseOfAttackCount;
				my_def_def += gui.BattleInfo.WinOfDefenseCount;
				my_def_lose += gui.BattleInfo.LoseOfDefenseCount;
				// The Left1 figure in the defense group counts own members whose IsBlind() is
				// true. The enemy Right1 figure counts members whose IsBlind() is false.
				if (gui.BattleInfo.IsBlind()) {
					my_mvp++;
				}

				if (gui.AccountID == SingletonMono<Managers>.I.Guild.MyGuild.FirstBattleAttacker) {
					my_mvp1_name = gui.NickName;
				}
				
				if (gui.AccountID == SingletonMono<Managers>.I.Guild.MyGuild.FirstWinOfAttacker) {
					my_mvp2_name = gui.NickName;
				}
				
				// The third name goes to the member with the most defense wins. The strict
				// comparison keeps the earliest member on ties, so counts 2, 3, 3 pick the second
				// member. With no defense wins at all, the "Text_None" text stays.
				if (gui.BattleInfo.WinOfDefenseCount > mvp_third_check) {
					my_mvp3_name = gui.NickName;
					mvp_third_check = gui.BattleInfo.WinOfDefenseCount;
				}
			}

			Transform ti = this.endBattle.transform.FindChild ("TotalAttack");
			Transform td = this.endBattle.transform.FindChild ("TotalDefense");
			Transform tt = this.endBattle.transform.FindChild ("TotalEtc");
			
			ti.FindChild("Left1").GetComponent<UILabel>().text = string.Format("[FFFF00]{0}", my_att_use);
			ti.FindChild("Left2").GetComponent<UILabel>().text = string.Format("[FFFF00]{0}", my_att_win);
			ti.FindChild("Left3").GetComponent<UILabel>().text = string.Format("[FFFF00]{0}", my_att_lose);
			td.FindChild("Left1").GetComponent<UILabel>().text = string.Format("[FFFF00]{0}", my_mvp);
			td.FindChild("Left2").GetComponent<UILabel>().text = string.Format("[FFFF00]{0}", my_def_def);
			td.FindChild("Left3").GetComponent<UILabel>().text = string.Format("[FFFF00]{0}", my_def_lose);
			tt.FindChild("Left1").GetComponent<UILabel>().text = my_mvp1_name;
			tt.FindChild("Left2").GetComponent<UILabel>().text = my_mvp2_name;
			tt.FindChild("Left3").GetComponent<UILabel>().text = my_mvp3_name;

			int en_att_use = 0;
			int en_att_win = 0;
			int en_att_lose = 0;
			int en_def_def = 0;
			int en_def_lose = 0;
			int en_mvp = 0;
			
			string en_mvp1_name = LangData.Get("Text_None");
			string en_mvp2_name = LangData.Get("Text_None");
			string en_mvp3_name = LangData.Get("Text_None");
			// Reset so the enemy's most-defense-wins search starts again from zero.
			mvp_third_check = 0;

			for (int i=0; i<SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers.Count; ++i) {
				GuildManager.GuildUserInfo gui = SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[i];

				int temp_use = 2 - gui.BattleInfo.CanAttackCount;
				en_att_use += temp_use;
				en_att_win += gui.BattleInfo.WinOfAttackCount;
				en_att_lose += gui.BattleInfo.LoseOfAttackCount;
				en_def_def += gui.BattleInfo.WinOfDefenseCount;
				en_def_lose += gui.BattleInfo.LoseOfDefenseCount;
				if (gui.BattleInfo.IsBlind() == false) {
					en_mvp++;
				}
				
				if (gui.AccountID == SingletonMono<Managers>.I.Guild.EnemyGuild.FirstBattleAttacker) {
					en_mvp1_name = gui.NickName;
				}
				
				if (gui.AccountID == SingletonMono<Managers>.I.Guild.EnemyGuild.FirstWinOfAttacker) {
					en_mvp2_name = gui.NickName;
				}
				
				if (gui.BattleInfo.WinOfDefenseCount > mvp_third_check) {
					en_mvp3_name = gui.NickName;
					mvp_third_check = gui.BattleInfo.WinOfDefenseCount;
				}
			}

			ti.FindChild("Right1").GetComponent<UILabel>().text = string.Format("[FFFF00]{0}", en_att_use);
			ti.FindChild("Right2").GetComponent<UILabel>().text = string.Format("[FFFF00]{0}", en_att_win);
			ti.FindChild("Right3").GetComponent<UILabel>().text = string.Format("[FFFF00]{0}", en_att_lose);
			td.FindChild("Right1").GetComponent<UILabel>().text = string.Format("[FFFF00]{0}", en_mvp);
			td.FindChild("Right2").GetComponent<UILabel>().text = string.Format("[FFFF00]{0}", en_def_def);
			td.FindChild("Right3").GetComponent<UILabel>().text = string.Format("[FFFF00]{0}", en_def_lose);
			tt.FindChild("Right1").GetComponent<UILabel>().text = en_mvp1_name;
			tt.FindChild("Right2").GetComponent<UILabel>().text = en_mvp2_name;
			tt.FindChild("Right3").GetComponent<UILabel>().text = en_mvp3_name;
		}
	}

	// 유저 정보 갱신 및 공격 버튼 Enalbe/Disable.
	void SelectUserInfo(GuildManager.GuildUserInfo selectedGuildUser) {
		// Records the target first, so StartGameBtn and InfoBtn act on this enemy even if a check
		// below disables the start button.
		this.selectTargetAccountID = selectedGuildUser.AccountID;

		MasterData.MasterInfo masterInfo = MasterData.I.GetMasterInfo(selectedGuildUser.BattleInfo.MasterIndex).Value;
		Texture markTexture = Resources.Load("Image/Player/" + masterInfo.Texture, typeof(Texture)) as Texture;
		if (markTexture) {
			this.playerInfo.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = markTexture;
		}

		// Hidden members show only their slot number and hide the info button, so their deck
		// cannot be requested from here.
		if (selectedGuildUser.BattleInfo.IsBlind()) {
			this.playerInfo.transform.FindChild("NickName").GetComponent<UILabel>().text = string.Format("No.{0} {1}", selectedGuildUser.BattleInfo.BlindIndex + 1, LangData.Get("Text_307"));
			this.playerInfo.transform.FindChild("GuildGrade").GetComponent<UILabel>().text = string.Empty;
			this.playerInfo.transform.FindChild("AttackCount1").GetComponent<UILabel>().text = string.Empty;
			this.playerInfo.transform.FindChild("AttackCount2").GetComponent<UILabel>().text = string.Empty;
			this.playerInfo.transform.FindChild("InfoBtn").gameObject.SetActive(false);
		}
		else {
			this.playerInfo.transform.FindChild("InfoBtn").gameObject.SetActive(true);
			this.playerInfo.transform.FindChild("NickName").GetComponent<UILabel>().text = string.Format("Lv.{0} {1}", selectedGuildUser.Level, selectedGuildUser.NickName);
			this.playerInfo.transform.FindChild("GuildGrade").GetComponent<UILabel>().text = string.Format("[00FF00][{0}]", SingletonMono<Managers>.I.Guild.GetGuildMyPositionString(selectedGuildUser.Grade));
			
			// The two result lines follow the attacks left. With 2 left, both are shown as unused.
			// With 1 left, the first shows the opponent from AttackResultID1 and its win or loss.
			// Otherwise, both results are shown.
			if (selectedGuildUser.BattleInfo.CanAttackCount == 2) {
				this.playerInfo.transform.FindChild("AttackCount1").GetComponent<UILabel>().text = string.Format("{0}{1}: {2}", LangData.Get("Text_0"), 1, LangData.Get("Text_308"));
				this.playerInfo.transform.FindChild("AttackCount2").GetComponent<UILabel>().text = string.Format("{0}{1}: {2}", LangData.Get("Text_0"), 2, LangData.Get("Text_308"));
			}
			else if (selectedGuildUser.BattleInfo.CanAttackCount == 1) {
				GuildManager.GuildUserInfo battleInfo = SingletonMono<Managers>.I.Guild.GetGuildUser(selectedGuildUser.BattleInfo.AttackResultID1);
				this.playerInfo.transform.FindChild("AttackCount1").GetComponent<UILabel>().text = string.Format("{0}{1}: {2} [FFFF00]{3}", LangData.Get("Text_0"), 1, battleInfo.NickName, (selectedGuildUser.BattleInfo.AttackResultWin1 ? LangData.Get("Text_309") : LangData.Get("Text_310")));
				this.playerInfo.transform.FindChild("AttackCount2").GetComponent<UILabel>().text = string.Format("{0}{1}: {2}", LangData.Get("Text_0"), 2, LangData.Get("Text_308"));
			}
			else {
				GuildManager.GuildUserInfo battleInfo = SingletonMono<Managers>.I.Guild.GetGuildUser(selectedGuildUser.BattleInfo.AttackResultID1);
				this.playerInfo.transform.FindChild("AttackCount1").GetComponent<UILabel>().text = string.Format("{0}{1}: {2} [FFFF00]{3}", LangData.Get("Text_0"), 1, battleInfo.NickName, (selectedGuildUser.BattleInfo.AttackResultWin1 ? LangData.Get("Text_309") : LangData.Get("Text_310")));
				battleInfo = SingletonMono<Managers>.I.Guild.GetGuildUser(selectedGuildUser.BattleInfo.AttackResultID2);
				this.playerInfo.transform.FindChild("AttackCount2").GetComponent<UILabel>().text = string.Format("{0}{1}: {2} [FFFF00]{3}", LangData.Get("Text_0"), 2, battleInfo.NickName, (selectedGuildUser.BattleInfo.AttackResultWin2 ? LangData.Get("Text_309") : LangData.Get("Text_310")));
			}
		}
		
		string goldString = LangData.Get("Text_499");
		// The gold caption depends on the player's tier minus the target's tier. Gaps of -2 or
		// less and 2 or more use the end captions, so every integer gap gets a suffix; for example
		// tier 3 against tier 5 gives -2.
		int tierGap = SingletonMono<Managers>.I.UserInfo.Tier - selectedGuildUser.Tier;
		if (tierGap <= -2) {
			goldString = goldString + " " + LangData.Get("Text_500");
		}
		else if (tierGap == -1) {
			goldString = goldString + " " + LangData.Get("Text_501");
		}
		else if (tierGap == 0) {
			goldString = goldString + " " + LangData.Get("Text_502");
		}
		else if (tierGap == 1) {
			goldString = goldString + " " + LangData.Get("Text_503");
		}
		else if (tierGap >= 2) {
			goldString = goldString + " " + LangData.Get("Text_504");
		}
		
		this.playerInfo.transform.FindChild("Gold").GetComponent<UILabel>().text = goldString;
		this.playerInfo.transform.FindChild("GuildGold").GetComponent<UILabel>().text = EtcData.GuildBattleBonus.ToString();
		
		this.playerInfo.transform.FindChild("LoseCnt").GetComponent<UILabel>().text = selectedGuildUser.BattleInfo.LoseOfDefenseCount.ToString();
		this.playerInfo.transform.FindChild("DefCnt").GetComponent<UILabel>().text = selectedGuildUser.BattleInfo.WinOfDefenseCount.ToString();
		
		GuildManager.GuildUserInfo myInfo = SingletonMono<Managers>.I.Guild.GetGuildUser(SingletonMono<Managers>.I.UserInfo.AccountID);
		
		// The first failing check decides the disabled label: the player cannot join, has no
		// attacks left, has an empty first deck, the target is defending, or the target has lost
		// two or more defenses. Only when all pass is the button enabled.
		if (myInfo.BattleInfo.IsCanJoinBattle == false) {
			this.playerInfo.transform.FindChild("StartGameBtn").GetComponent<UIButton>().isEnabled = false;
			this.playerInfo.transform.FindChild("StartGameBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_505");
		}
		else if (myInfo.BattleInfo.IsCanAttack() == false) {
			this.playerInfo.transform.FindChild("StartGameBtn").GetComponent<UIButton>().isEnabled = false;
			this.playerInfo.transform.FindChild("StartGameBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_506");
		}
		else if (SingletonMono<Managers>.I.UserInfo.IsEmptyTeamInDeck(0))
		{
			this.playerInfo.transform.FindChild("StartGameBtn").GetComponent<UIButton>().isEnabled = false;
			this.playerInfo.transform.FindChild("StartGameBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_507");
		}
		else if (selectedGuildUser.BattleInfo.IsPlayingDefenseBattle) {
			this.playerInfo.transform.FindChild("StartGameBtn").GetComponent<UIButton>().isEnabled = false;
			this.playerInfo.transform.FindChild("StartGameBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_508");
		}
		else if (selectedGuildUser.BattleInfo.LoseOfDefenseCount >= 2) {
			this.playerInfo.transform.FindChild("StartGameBtn").GetComponent<UIButton>().isEnabled = false;
			this.playerInfo.transform.FindChild("StartGameBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_509");
		}
		else {
			this.playerInfo.transform.FindChild("StartGameBtn").GetComponent<UIButton>().isEnabled = true;
			this.playerInfo.transform.FindChild("StartGameBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_0");
		}
	}

	/// <summary>
	/// Destroys every spawned map character at once and empties its slot, so a later refresh spawns
	/// fresh ones.
	/// </summary>
	void RemovePlayerChar() {
		for(int i=0; i<this.players.Length; ++i) {
			if (null != this.players[i]) {
				DestroyImmediate(this.players[i].gameObject);
				this.players[i] = null;
			}
		}
	}
 
	// 방어 횟수 이미지 교체.
	string GetCountSpriteName(GuildManager.GuildUserInfo gui, int index) {
		if (index == 1) {
			return gui.BattleInfo.LoseOfDefenseCount > 0 ? "loss_count00" : "loss_count01";
		}
		else if (index == 2) {
			return gui.BattleInfo.LoseOfDefenseCount > 1 ? "loss_count00" : "loss_count01";
		}
		return "loss_count01";
	}

	// UI State 함수.
	void SetState(BattleUIState state) {
		// Stores the state, then derives a visibility flag for each panel. Reconnect shows only
		// the reconnect panel, and EndTime hides the map overlays and shows the summary.
		this.currentState = state;
		
		bool is_score = false;
		bool is_more = false;
		bool is_my = false;
		bool is_recon = false;
		bool is_player = false;
		bool is_map = false;
		bool is_end = false;
		
		switch (state) {
		case BattleUIState.Default:		// 준비
			is_score = true;
			is_my = true;
			is_map = true;
			break;
		case BattleUIState.MoreInfo:		// 준비 상태의 더보기
			is_score = true;
			is_more = true;
			is_map = true;
			break;
		case BattleUIState.Reconnect:
			is_recon = true;
			break;
		case BattleUIState.PlayerInfo:
			is_score = true;
			is_player = true;
			is_map = true;
			is_my = true;
			break;
		case BattleUIState.EndTime:		// True End
			is_score = true;
			is_my = true;
			is_end = true;
			break;
		}
		
		// Only panels whose active flag differs from the wanted one are switched.
		if (this.scoreBoard.activeSelf != is_score)		this.scoreBoard.SetActive(is_score);
		if (this.moreInfoBoard.activeSelf != is_more)	this.moreInfoBoard.SetActive(is_more);
		if (this.myInfoBoard.activeSelf != is_my)		this.myInfoBoard.SetActive(is_my);
		if (this.reconnect.activeSelf != is_recon)		this.reconnect.SetActive(is_recon);
		if (this.reconnect.activeSelf != is_recon)		this.reconnect.SetActive(is_recon);
		if (this.playerInfo.activeSelf != is_player)	this.playerInfo.SetActive(is_player);
		if (this.battleInfos.activeSelf != is_map)	this.battleInfos.SetActive(is_map);
		if (this.endBattle.activeSelf != is_end)		this.endBattle.SetActive(is_end);
	}

	/// <summary>
	/// Waits five seconds, sends the battle user info request, then starts a new copy of itself
	/// instead of looping. Unity stops it when the popup object is deactivated or destroyed.
	/// </summary>
	IEnumerator RefreshGuildBattleUserInfo() {
		yield return new WaitForSeconds(5.0f);

		// 전투 정보 갱신 요청 : GuildWarUserInfo.
		SingletonMono<Managers>.I.Web.SendGuildWarUserInfo();
		
		StartCoroutine(this.RefreshGuildBattleUserInfo());
	}

	/// <summary>
	/// Does nothing when no opponent data has been loaded.
	/// </summary>
	public void StartGuildBattle() {
		/// 주의 1/3 덱은 손상이 있으면 튕기는 관계로 그걸 조사해서 널 레퍼런스error 방지함.

		if (SingletonMono<Managers>.I.UserInfo.OtherUserInfoData != null)
		{
			bool check = true;
			// Looks at the opponent's first three decks. Any deck whose four hero slots are all
			// null makes check false.
			for( int i = 0; i < 3; i++ )
			{
				if(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.deckInfos[i].heros[0] == null 
				   && SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.deckInfos[i].heros[1] == null 
				   && SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.deckInfos[i].heros[2] == null 
				   && SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.deckInfos[i].heros[3] == null)
				{
					check = false;
					break;
				}
			}

			// With valid decks, closes menus, marks the coming battle as a guild battle against
			// the opponent's master and loads one of six arenas. Random.Range on integers excludes
			// its upper bound, so the map is "pvp_00" to "pvp_05".
			if (check) {
				CFunc.GetUICM().AllClose(UIManager.CloseMenuType.GuildBattle);

				SingletonMono<Managers>.I.Map.CurrentTourment = null;
				SingletonMono<Managers>.I.Battle.MainBattleType = EUtil.BattleType.GuildBattle;

				SingletonMono<Managers>.I.Map.CurrentMapNPC = SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.masterIndex;;
				CFunc.eGameMode = EUtil.GameMode.BattleReady;
				
				int bgIdx = UnityEngine.Random.Range(0, 6);
				SingletonMono<Managers>.I.Battle.IsQuest = false;
				SingletonMono<Managers>.I.Map.IsBossMap = false;
				
				SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.BattleZone, string.Format("pvp_0{0}", bgIdx), EUtil.BGType.Black);
			}
			else {
				// 상대팀 정보 없음 처리.
				SingletonMono<Managers>.I.Web.SendEndAttackGuild(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.accountID, SingletonMono<Managers>.I.Guild.EnemyGuild.Index, EUtil.BattleResult.Win);

				System.Action<bool> act = (bool result) => {
				};
				
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_309"), LangData.Get("Text_510"), act);
			}
		}
	}

	/// <summary>
	/// Resolves a pending attack found at Start. A recorded loss, or negative remaining time,
	/// reports a loss and returns to a normal state. Otherwise the opponent's deck info is
	/// requested with the GuildBattleInfo type to resume.
	/// </summary>
	public void StartReconnectBattle() {
		int accountID = SingletonMono<Managers>.I.Battle.reBattleInfo.TargetAccountID;
		if (SingletonMono<Managers>.I.Battle.reBattleInfo.IsLose) {
			SingletonMono<Managers>.I.Web.SendEndAttackGuild(accountID, SingletonMono<Managers>.I.Guild.EnemyGuild.Index, EUtil.BattleResult.Lose);
			System.Action<bool> act = (bool result) => {
				// After the notice closes, chooses EndTime or Default by phase and refreshes, the
				// same as EndBattle.
				if (SingletonMono<Managers>.I.TimeEvent.GetStateEvent(TimeEventManager.DailyEventCategory.GuildBattle) == TimeEventManager.DailyTimeStateType.EndWaitPlayTime) {
					this.SetState(BattleUIState.EndTime);
					this.RefreshBattleInfos();
				}
				else {
					this.SetState(BattleUIState.Default);
					this.RefreshBattleInfos();
				}
			};
			
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_310"), LangData.Get("Text_511"), act);
		}
		else if (SingletonMono<Managers>.I.Battle.reBattleInfo.RemainTime < 0) {
			SingletonMono<Managers>.I.Web.SendEndAttackGuild(accountID, SingletonMono<Managers>.I.Guild.EnemyGuild.Index, EUtil.BattleResult.Lose);
			System.Action<bool> act = (bool result) => {
				EndBattle();
			};
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_310"), LangData.Get("Text_512"), act);
		}
		else {
			SingletonMono<Managers>.I.Web.SendOtherDeckInfo(accountID, EUtil.ReqUserInfoType.GuildBattleInfo, 0);
		}
	}

	// Index = Blind Index
	public void TouchPlayer(int index) {
		// Touching a map character only works during PlayTime; in other phases a notice is shown.
		if( SingletonMono<Managers>.I.TimeEvent.GetStateEvent (TimeEventManager.DailyEventCategory.GuildBattle) != TimeEventManager.DailyTimeStateType.PlayTime ) {
			System.Action<bool> act = (bool result) => {
			};
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_513"), LangData.Get("Text_514"), act);
			return;
		}

		// index : BlindIndex
		for (int i=0; i<SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers.Count; ++i) {
			GuildManager.GuildUserInfo gui = SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[i];
			if (gui.BattleInfo.BlindIndex == index) {
				this.SetState(BattleUIState.PlayerInfo);
				this.SelectUserInfo(gui);
				break;
			}
		}
	}

	/// <summary>
	/// Returns to EndTime during the end wait period and to Default otherwise, then refreshes all
	/// views for that state.
	/// </summary>
	void EndBattle() {
		if (SingletonMono<Managers>.I.TimeEvent.GetStateEvent(TimeEventManager.DailyEventCategory.GuildBattle) == TimeEventManager.DailyTimeStateType.EndWaitPlayTime) {
			this.SetState(UIGuildBattle.BattleUIState.EndTime);
			this.RefreshBattleInfos();
		}
		else {
			this.SetState(BattleUIState.Default);
			this.RefreshBattleInfos();
		}
	}
}
