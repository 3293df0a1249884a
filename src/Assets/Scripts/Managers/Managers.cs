using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;


[RequireComponent(typeof(MobManager))]
[RequireComponent(typeof(TutorialManager))]
[RequireComponent(typeof(BossRaidManager))]
[RequireComponent(typeof(TimeEventManager))]
[RequireComponent(typeof(GuildManager))]
[RequireComponent(typeof(ResLoadManager))]
[RequireComponent(typeof(SocketIO.SocketIOComponent))]
[RequireComponent(typeof(QuestManager))]
[RequireComponent(typeof(FBManager))]
[RequireComponent(typeof(UserManager))]
[RequireComponent(typeof(WebManager))]
[RequireComponent(typeof(ReadDataManager))]
[RequireComponent(typeof(OrderManager))]
[RequireComponent(typeof(DataTableLoader))]
[RequireComponent(typeof(BattleManager))]
[RequireComponent(typeof(MsgTextManager))]
[RequireComponent (typeof(GoogleAnalyticsV4))]
[RequireComponent(typeof(MapManager))]
[RequireComponent(typeof(MailManager))]
[RequireComponent(typeof(ShopManager))]
[RequireComponent(typeof(StageManager))]
[RequireComponent(typeof(EffectManager))]
[RequireComponent(typeof(CrossShockManager))]
[RequireComponent(typeof(SoundManager))]
[RequireComponent(typeof(AdsManager))]
public class Managers : SingletonMono<Managers>
{
	WebManager _web;
	StageManager _stageManager;
	MapManager _mapManager;
	MobManager _mobManager;
	ReadDataManager _readdataManager;
	OrderManager _OrderManager;
	MsgTextManager _MsgTextManager;
	DataTableLoader _dataTableLoader;
	BattleManager _BattleManager;
	SoundManager _soundManager;
	QuestManager _questManager;
	ResLoadManager _resLoadManager;
	UserManager _UserInfo;
	GuildManager _GuildManager;
	TimeEventManager _TimeEventManager;
	BossRaidManager _BossRaidManager;
	TutorialManager _TutorialManager;
	FBManager _FaceBookBManager;
	MailManager _MailMgr;
	ShopManager _ShopMgr;
	EffectManager _EffectMgr;
	SocketIO.SocketIOComponent _socket;
	GoogleAnalyticsV4 googleAnalytics;
	AdsManager adsManager;
	CrossShockManager crossShockManager;

	protected Managers()
	{
	}

	public WebManager Web { get { return _web; } }
	public StageManager Stage {get { return _stageManager; }}
	public MapManager Map { get { return _mapManager; } }
	public MobManager Mob { get { return _mobManager; } }
	public ReadDataManager ReadData { get { return _readdataManager; } }
	public OrderManager Order { get { return _OrderManager; } }
	public MsgTextManager Msg { get { return _MsgTextManager; } }
	public DataTableLoader Loader { get { return _dataTableLoader; } }
	public BattleManager Battle{ get {return _BattleManager;}}
	public SoundManager Sound{get{return _soundManager;}}
	public QuestManager QuestMgr{get{return _questManager;}}
	public ResLoadManager ResLoad{get{return _resLoadManager;}}
	public UserManager UserInfo { get{ return _UserInfo;} set{_UserInfo = value;}}
	public GuildManager Guild { get{ return _GuildManager;} set{_GuildManager = value;}}
	public TimeEventManager TimeEvent { get{ return _TimeEventManager;}}
	public BossRaidManager BossRaid {get{return _BossRaidManager;}}
	public TutorialManager Tutorial {get{return _TutorialManager;}}
	public FBManager FaceBookMgr{get{return _FaceBookBManager;}}
	public MailManager MailMgr{get{return _MailMgr;}}
	public ShopManager ShopMgr{get{return _ShopMgr;}}
	public EffectManager EffectMgr{get{return _EffectMgr;}}
	public SocketIO.SocketIOComponent Socket { get{ return _socket;} set{_socket = value;}}
	public GoogleAnalyticsV4 Analytics {get {return googleAnalytics;}set{googleAnalytics = value;}}
	public AdsManager AdsMgr 					{ get {return adsManager;}				set {adsManager = value;}}
	public CrossShockManager CrossShockMgr 		{ get {return crossShockManager;}		set {crossShockManager = value;}}

	private void UpdateCheck()
	{
		int ver = PlayerPrefs.GetInt("version", 0);
		int nowVer = int.Parse(NetUtil.szBundleVersion);

		if (ver < nowVer) {
			PlatformUtil.ClearApplicationData();
		}

		PlayerPrefs.SetInt("version", nowVer);
	}

	void Awake()
	{
		UpdateCheck();
		Time.timeScale = 1f;
	    Application.RegisterLogCallback(CFunc.HandleException);
		AdjustRenderSettting();

		_socket = GetComponent<SocketIO.SocketIOComponent>();
		_UserInfo = GetComponent<UserManager>();
		_web = GetComponent<WebManager>();
		_stageManager = GetComponent<StageManager>();
		_mapManager = GetComponent<MapManager>();
		_mobManager = GetComponent<MobManager>();
		_soundManager = GetComponent<SoundManager>();
		_readdataManager = GetComponent<ReadDataManager>();
		_dataTableLoader = GetComponent<DataTableLoader>();
		_OrderManager = GetComponent<OrderManager>();
		_BattleManager = GetComponent<BattleManager>();
		_MsgTextManager = GetComponent<MsgTextManager>();
		_questManager = GetComponent<QuestManager>();
		_resLoadManager = GetComponent<ResLoadManager>();
		_GuildManager = GetComponent<GuildManager>();
		_TimeEventManager = GetComponent<TimeEventManager>();
		_BossRaidManager = GetComponent<BossRaidManager>();
		_TutorialManager = GetComponent<TutorialManager>();
		_FaceBookBManager = GetComponent<FBManager>();
		_MailMgr= GetComponent<MailManager>();
		_ShopMgr = GetComponent<ShopManager>();
		_EffectMgr = GetComponent<EffectManager>();
		googleAnalytics = GetComponent<GoogleAnalyticsV4>();
		googleAnalytics.bundleVersion = NetUtil.szBundleVersion;
		adsManager = GetComponent<AdsManager>();
		crossShockManager = GetComponent<CrossShockManager>();


		Initialize();

	}


    public void Initialize()
    {
        Debug.Log(Application.systemLanguage);
		_UserInfo.Initialize();
		_web.Initialize();
		_stageManager.Initialize();
	    _mapManager.Initialize();
	    _mobManager.Initialize();
		_readdataManager.Initialize ();
		_dataTableLoader.Initialize();
		_OrderManager.Initialize();
		_BattleManager.Initialize();
		_soundManager.Initialize();
		_MsgTextManager.Initialize();
		_questManager.Initialize();
		_resLoadManager.Initialize();
		_GuildManager.Initialize();
		_TimeEventManager.Initialize();
		_BossRaidManager.Initialize();
		_TutorialManager.Initialize();
		_FaceBookBManager.Initialize();
        _MailMgr.Initialize();
		_ShopMgr.Initialize ();
		_EffectMgr.Initialize();
		adsManager.Initialize();
		crossShockManager.Initialize();
		DataLoadedStep1();
    }

    void Start()
    {
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("MyMob"), LayerMask.NameToLayer("MyMob"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemyMob"), LayerMask.NameToLayer("EnemyMob"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("MyMob"), LayerMask.NameToLayer("EnemyMob"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemyMob"), LayerMask.NameToLayer("Effect"));
    }

	void OnApplicationFocus(bool isFocus)
	{
	    CFunc.isfocus = isFocus;
	}

	void OnApplicationPause(bool isPause)
	{
		if(Application.loadedLevelName.Equals("LobbyLoading" ) || Application.loadedLevelName.Equals("LobbyLogin") || Application.loadedLevelName.Equals("LobbyNickName"))
		{
			return;
		}

		Debug.Log ("OnApplicationPause => " + isPause );

		if(isPause == true )
		{
			if(!Application.loadedLevelName.Equals( "Village" ))
			{
				CFunc.isPause = isPause;

				// timeScale이 0초과일때만 BeforeTimeScale에 할당한다.
				if( Time.timeScale > 0 )
				{
					CFunc.BeforeTimeScale = Time.timeScale;
				}

				Time.timeScale = 0;
			}
		}
		else if(isPause == false )
		{
			Managers.I.Web.SendActiontimeUpdate(1);

			if(Application.loadedLevelName.Equals( "Village" ))
			{
				Managers.I.Web.SendTownstate();
			}	
			//전투 중에만
			else if(CFunc.GetHUDC().IsCanBattleFocusAtive())
			{
				if(!UIFocusPopup.GetActive())
					UIFocusPopup.SetActive(true);
			}
			else 
			{
				CFunc.isPause = false;
				Time.timeScale = CFunc.BeforeTimeScale;
			}
		}

	}

	void OnApplicationQuit()
	{
		Exit();
		ProcessThreadCollection ptc = Process.GetCurrentProcess().Threads;
		foreach (ProcessThread pt in ptc)
		{
			pt.Dispose();
		}
		Process.GetCurrentProcess().Kill();
		return;
	}

	public void Exit()
	{
		DeleteData();

		_web.Delete();
		_web = null;

		_UserInfo.Delete();
		_UserInfo = null;

		_readdataManager.Delete ();
		_readdataManager = null;

		_stageManager.Delete();
		_stageManager = null;

		_mapManager.Delete ();
		_mapManager = null;

		_mobManager.Delete();
		_mobManager = null;

		_OrderManager.Delete();
		_OrderManager = null;

		_BattleManager.Delete ();
		_BattleManager = null;

		_soundManager.Delete ();
		_soundManager = null;

		_MsgTextManager.Delete ();
		_MsgTextManager = null;

		_questManager.Delete ();
		_questManager = null;

		_dataTableLoader.Delete();
		_dataTableLoader = null;

		_resLoadManager.Delete();
		_resLoadManager = null;

		_GuildManager.Delete();
		_GuildManager = null;

		_TimeEventManager.Delete();
		_TimeEventManager = null;

		_BossRaidManager.Delete();
		_BossRaidManager = null;

		_TutorialManager.Delete();
		_TutorialManager = null;

		_FaceBookBManager.Delete();
		_FaceBookBManager = null;

        _MailMgr.Delete();
        _MailMgr = null;

		_ShopMgr.Delete();
		_ShopMgr = null;

		_EffectMgr.Delete();
		_EffectMgr = null;


		adsManager.Delete();
		adsManager = null;

		crossShockManager.Delete();
		crossShockManager = null;
	}

	void DeleteData()
	{
		AchievementData.Delete();
		LangData.Delete();
		MapData.Delete();
		PatchData.Delete();
		SkillData.Delete();
		MobData.Delete();
		EtcData.Delete();
		EffectData.Delete();
		QuestData.Delete();
		CaptureData.Delete();
		EtcData.Delete();
		TrainingEvolutionData.Delete();
		TrainingLevelupData.Delete();
		TrainingProductionData.Delete();
		TrainingComposeConfigData.Delete();
		TrainingTranscendenceData.Delete();
		UserLevelupData.Delete();
		MasterData.Delete();
		TutorialData.Delete();
		BuffData.Delete();
		ProductData.Delete();
		DailyDungeonData.Delete();
		PieceDungeonData.Delete();
		EventNoticeData.Delete();
		BattlePosAdvantageData.Delete();
		DData.Delete();
	}

	protected void Update()
	{

		if(_OrderManager)
		{
			_OrderManager.OrderUpdate(Time.deltaTime);
		}
		if(_mobManager)
		{
			_mobManager.cUpdate();
		}

		if(_BattleManager)
		{
			_BattleManager.cUpdate();
		}
	
		if(_BossRaidManager)
		{
			_BossRaidManager.cUpdate();
		}

		#if UNITY_ANDROID
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			CFunc.GetHUDC().SetQuit(true);
		}
		#endif
	}
	
	protected virtual void LateUpdate()
	{

	}

	void AdjustRenderSettting()
	{
		MobCollisionCheck(true);


	    Application.runInBackground = true;
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;


	}
	void AdjustPhysicsSettings()
	{
		Time.fixedDeltaTime = 0.02f;
	}

	void DataLoadedStep1()
	{
	}
	IEnumerator DataLoadedStep1Detail()
	{

		yield return new WaitForSeconds(0.5f);
	    if (Step1Loaded())
	    {
	        yield break;
		}

		StartCoroutine(DataLoadedStep1Detail());
	}

	bool Step1Loaded() {
		if(ReadData.LoadedStep1 && ReadData.Text_0 && ReadData.Text_1 && ReadData.Text_Error && ReadData.Text_UI)
		{
			Debug.Log ("Step1Loaded!!!!!");
			return true;
		}
		return false;

	}

	public void MobCollisionCheck(bool b)
	{
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemyMob"), LayerMask.NameToLayer("EnemyMob"), b);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("MyMob"), LayerMask.NameToLayer("MyMob"), b);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("MyMob"), LayerMask.NameToLayer("EnemyMob"), b);
	}
}
