/// <summary>
/// Keeps player settings in PlayerPrefs and applies them to the sound manager, screen sleep and
/// other global state. The first instance to wake becomes the static Inst, survives scene loads and
/// loads game options, login data, the global auto and fast flags, dungeon difficulties and the
/// battle deck and team, in that order; a later instance destroys its own GameObject. SetGameOption
/// is the one path that both loading and runtime changes use to apply a value, and the Save methods
/// write the fields back. Update also watches SpawnOn and shows or hides every Spawn object when it
/// changes.
/// </summary>
public class Option : UnityEngine.MonoBehaviour
{
    public struct Etc
    {
        public string LocalID;

        public string LocalPW;

        public EUtil.SDKType LoginType;

        public int IsFaceBookLogined;

        public int DontOpenReview;
        
        public int ConfirmAgreeVersion;
    }

    public struct GameOption
    {
        /// <summary>
        /// Volumes; a value of 0 also mutes the matching sound channel in SetGameOption.
        /// </summary>
        public float EffectSound;
        public float BgmSound;
        public int ScreenSleep;
        public int BattleEndVib;
        public int ShowPropertyEffect;
        public int AlramGame;
        public int AlramNotice;
        public EUtil.Language Language;
    }

    /// <summary>
    /// Selects which field SetGameOption writes; Reivew has no case there and is ignored.
    /// </summary>
    public enum GameOptionType
    {
        EffectSound,
        BgmSound,
        ScreenSleep,
        BattleEndVib,
        ShowPropertyEffect,
        AlramGame,
        AlramNotice,
        Language,
        Reivew,
    }
    
    public Option.GameOption gameOption = default(Option.GameOption);
    public Option.Etc etcData = default(Option.Etc);
    
    public float TimeSc = 1f;
    public float TurnDelayTime = 1.5f;
    public float TurnTime = 1.6f;
    public bool isAllTimeGuildBattle = true;
    public bool isShowMobHp = true;
    /// <summary>
    /// Backing field of Inst; set by the first Awake and cleared in OnDestroy only while it still
    /// points at that instance.
    /// </summary>
    protected static Option s_inst = null;

    private int _battleDeck = 0;
    private int _battleTeam = 0;
    public int BattleDeck { get { return _battleDeck; }}
    public int BattleTeam { get { return _battleTeam; }}

    [UnityEngine.HideInInspector]
    public bool SpawnOn = false;
    /// <summary>
    /// Holds the opposite of the last SpawnOn value applied, so Update can spot a change when the
    /// two become equal.
    /// </summary>
    protected bool _OneSettingSpawnOn = false;    

    public static bool OneSettingSpawnOn { get { return s_inst._OneSettingSpawnOn;} }

    public bool isFreeSKillMode;
    public bool isCheatDamage;



    public int DailyDungeonDifficulty = 0;
    /// <summary>
    /// One entry per piece dungeon, 15 in all, each stored under its own PlayerPrefs key.
    /// </summary>
    public int[] PieceDungeonDifficulty = new int[15];

    public static Option Inst
    {
        get
        {
            return s_inst;
        }

        set
        {
            s_inst = value;
        }
    }

    void Awake()
    {
        if (s_inst != null)
        {
            // A second copy destroys its whole GameObject at once, before any of its loads run, so
            // settings load only once.
            DestroyImmediate(gameObject);
        }

        else
        {
            s_inst = this;
            DontDestroyOnLoad(this);

            // LoadGameOption pushes volumes into Managers.I.Sound, so that manager must already be
            // reachable when this Awake runs.
            LoadGameOption();
            LoadEtc();
            
            LoadGlobalOption();

            LoadDungeonDifficulty();
            LoadBattleDeckTeam();
        }

        
        
        
    }
    
    void OnDestroy()
    {
        // The check stops a destroyed duplicate from clearing the live instance.
        if (s_inst == this)
            s_inst = null;
    }


    void Start()
    {        
        // Making the two equal forces the first Update to apply SpawnOn.
        _OneSettingSpawnOn = SpawnOn; 
    }

    void Update()
    {
        // Trace: SpawnOn false, Start sets the field to false; Update sees them equal, flips the
        // field to true and hides all Spawns; when SpawnOn later becomes true it again equals the
        // field, which flips to false and the Spawns are shown.
        if (_OneSettingSpawnOn == SpawnOn)
        {
            _OneSettingSpawnOn = !_OneSettingSpawnOn;
            SettingSpawnView(SpawnOn);
        }
    }

    public static void SettingSpawnView(bool nb)
    {
        // FindObjectsOfTypeAll also returns inactive objects, so Spawns hidden by an earlier call
        // are found and can be shown again.
        var objs = UnityEngine.Resources.FindObjectsOfTypeAll(typeof(Spawn)) as Spawn[];
        foreach (Spawn spawn in objs)
        {
            spawn.gameObject.SetActive(nb);
        }

        

    }

    #region dungeon difficulty

    public void LoadDungeonDifficulty()
    {
        // Keys never saved load as difficulty 0.
        DailyDungeonDifficulty = UnityEngine.PlayerPrefs.GetInt("DailyDungeonDifficulty", 0);

        for(int i=0; i<PieceDungeonDifficulty.Length; i++)
        {
            // Index 3 gives the key PieceDungeonDifficulty_3, the same format
            // SavePieceDungeonDifficulty writes.
            string key = string.Format("PieceDungeonDifficulty_{0}", i);
            PieceDungeonDifficulty[i] = UnityEngine.PlayerPrefs.GetInt(key, 0);
        }
    }

    public void SaveDailyDungeonDifficulty(int diff)
    {
        DailyDungeonDifficulty = diff;

        // Like the other single-value setters here, this does not call PlayerPrefs.Save; SaveEtc
        // and SaveGameOption do.
        UnityEngine.PlayerPrefs.SetInt("DailyDungeonDifficulty", DailyDungeonDifficulty);        
    }

    public void SavePieceDungeonDifficulty(int index, int diff)
    {
        // Indexes past the 15 slots are ignored, leaving both the array and PlayerPrefs unchanged.
        if(index >= PieceDungeonDifficulty.Length)
        {
            return;
        }

        string key = string.Format("PieceDungeonDifficulty_{0}", index);
        PieceDungeonDifficulty[index] = diff;

        UnityEngine.PlayerPrefs.SetInt(key, PieceDungeonDifficulty[index]);
    }

    #endregion

    public void SaveGlobalOption()
    {
        // Booleans are stored as 1 or 0; on load any value other than 1 reads as false.
        UnityEngine.PlayerPrefs.SetInt("Auto", CFunc.isGlobalAuto?1:0);
        UnityEngine.PlayerPrefs.SetInt("Fast", CFunc.isGlobalFast?1:0);
    }

    public void LoadGlobalOption()
    {
        CFunc.isGlobalAuto = UnityEngine.PlayerPrefs.GetInt("Auto",0) == 1;
        CFunc.isGlobalFast = UnityEngine.PlayerPrefs.GetInt("Fast",0) == 1;
    }

    public void LoadEtc()
    {
        etcData.LocalID = UnityEngine.PlayerPrefs.GetString("ID", string.Empty);
        etcData.LocalPW = UnityEngine.PlayerPrefs.GetString("PW", string.Empty);
        // An absent key loads as SDK type 0.
        etcData.LoginType = (EUtil.SDKType)UnityEngine.PlayerPrefs.GetInt("LT", 0);
        etcData.DontOpenReview = UnityEngine.PlayerPrefs.GetInt("REVIEW", 0);
        etcData.ConfirmAgreeVersion = UnityEngine.PlayerPrefs.GetInt("AGREE", 0);
    }


    public void SaveEtc()
    {
        UnityEngine.PlayerPrefs.SetString("ID", etcData.LocalID);
        UnityEngine.PlayerPrefs.DeleteKey("PW"); // the password is not kept on the device
        UnityEngine.PlayerPrefs.SetInt("LT", (int)etcData.LoginType); 
        UnityEngine.PlayerPrefs.SetInt("REVIEW", etcData.DontOpenReview);
        UnityEngine.PlayerPrefs.SetInt("AGREE", etcData.ConfirmAgreeVersion);
        UnityEngine.PlayerPrefs.Save();
    }

    public void LoadGameOption()
    {
        // Each value goes through SetGameOption rather than straight into the struct, so volumes,
        // mute flags and screen sleep take effect on load. Defaults: full volume, screen kept
        // awake, alarms and property effects on, battle-end vibration off, language 0.
        float temp3 = UnityEngine.PlayerPrefs.GetFloat("EffectSound", 1);
        SetGameOption(GameOptionType.EffectSound, temp3);
        float temp4 = UnityEngine.PlayerPrefs.GetFloat("BgmSound", 1);
        SetGameOption(GameOptionType.BgmSound, temp4);
        int temp5 = UnityEngine.PlayerPrefs.GetInt("ScreenSleep", 1);
        SetGameOption(GameOptionType.ScreenSleep, temp5);
        int temp6 = UnityEngine.PlayerPrefs.GetInt("BattleEndVib", 0);
        SetGameOption(GameOptionType.BattleEndVib, temp6);
        int temp7 = UnityEngine.PlayerPrefs.GetInt("ShowPropertyEffect", 1);
        SetGameOption(GameOptionType.ShowPropertyEffect, temp7);
        int temp8 = UnityEngine.PlayerPrefs.GetInt("AlramGame", 1);
        SetGameOption(GameOptionType.AlramGame, temp8);
        int temp9 = UnityEngine.PlayerPrefs.GetInt("AlramNotice", 1);
        SetGameOption(GameOptionType.AlramNotice, temp9);
        int temp10 = UnityEngine.PlayerPrefs.GetInt("Language", 0);
        SetGameOption(GameOptionType.Language, temp10);

        int temp11 = UnityEngine.PlayerPrefs.GetInt("DontOpenReview", 0);
        SetGameOption(GameOptionType.Language, temp10);
    }

    /// <summary>
    /// Int and enum options arrive as float and are truncated by the cast, so 1f becomes 1.
    /// </summary>
    public void SetGameOption(GameOptionType type, float value)
    {
        switch (type)
        {
            case GameOptionType.EffectSound:
                {
                    gameOption.EffectSound = value;
                    // Zero volume also clears IsSound; any other value sets it and passes the
                    // volume through unchanged.
                    if (gameOption.EffectSound == 0)
                    {
                        
                        Managers.I.Sound.IsSound = false;
                        Managers.I.Sound.EffectVolume = gameOption.EffectSound;
                    }
                    else
                    {
                        Managers.I.Sound.IsSound = true;
                        Managers.I.Sound.EffectVolume = gameOption.EffectSound;
                    }
                }
                break;
            case GameOptionType.BgmSound:
                {
                    gameOption.BgmSound = value;
                    if (gameOption.BgmSound == 0)
                    {
                        Managers.I.Sound.IsMusic = false;
                        Managers.I.Sound.MusicVolume = gameOption.BgmSound;
                    }
                    else
                    {
                        Managers.I.Sound.IsMusic = true;
                        Managers.I.Sound.MusicVolume = gameOption.BgmSound;
                    }
                }
                break;
            case GameOptionType.ScreenSleep:
                {
                    gameOption.ScreenSleep = (int)value;

                    // Only 1 keeps the screen awake; 0 or any other value hands sleep back to the
                    // device setting.
                    if (gameOption.ScreenSleep == 1)
                    {                        
                        UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
                    }
                    else
                    {                        
                         UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
                    }
                }
                break;
            case GameOptionType.BattleEndVib:
                {
                    gameOption.BattleEndVib = (int)value;
                }
                break;
            case GameOptionType.ShowPropertyEffect:
                {
                    gameOption.ShowPropertyEffect = (int)value;
                }
                break;
            case GameOptionType.AlramGame:
                {
                    gameOption.AlramGame = (int)value;
                }
                break;
            case GameOptionType.AlramNotice:
                {
                    gameOption.AlramNotice = (int)value;
                }
                break;
            case GameOptionType.Language:
                {
                    gameOption.Language = (EUtil.Language)(int)value;

                    // A None language is replaced by the device language, which is written
                    // straight to PlayerPrefs so later loads skip this branch;
                    // FirstLanguageIsKorean records whether that first pick was Korean.
                    if( gameOption.Language == EUtil.Language.None)
                    {
                        gameOption.Language = CFunc.GetDeviceLanguage();
                        
                        if(gameOption.Language == EUtil.Language.Korean)
                        {
                            UnityEngine.PlayerPrefs.SetInt("FirstLanguageIsKorean",1);
                        }
                        else
                        {
                            UnityEngine.PlayerPrefs.SetInt("FirstLanguageIsKorean", 0);
                        }


                        UnityEngine.PlayerPrefs.SetInt("Language", (int)gameOption.Language);

                    }
                }
                break;

            default:
                break;
        }


    }

    /// <summary>
    /// Ends with PlayerPrefs.Save, so these values reach storage at once rather than at application
    /// quit.
    /// </summary>
    public void SaveGameOption()
    {
        UnityEngine.PlayerPrefs.SetFloat("EffectSound", gameOption.EffectSound);
        UnityEngine.PlayerPrefs.SetFloat("BgmSound", gameOption.BgmSound);
        UnityEngine.PlayerPrefs.SetInt("ScreenSleep", gameOption.ScreenSleep);
        UnityEngine.PlayerPrefs.SetInt("BattleEndVib", gameOption.BattleEndVib);
        UnityEngine.PlayerPrefs.SetInt("ShowPropertyEffect", gameOption.ShowPropertyEffect);
        UnityEngine.PlayerPrefs.SetInt("AlramGame", gameOption.AlramGame);
        UnityEngine.PlayerPrefs.SetInt("AlramNotice", gameOption.AlramNotice);
        UnityEngine.PlayerPrefs.SetInt("Language", (int)gameOption.Language);

        UnityEngine.PlayerPrefs.Save();
    }

    // 덱 팀저장
    public void SaveBattleDeckTeam(int deck, int team)
    {
        // The read-only BattleDeck and BattleTeam properties return these fields.
        _battleDeck = deck;
        _battleTeam = team;

        UnityEngine.PlayerPrefs.SetInt("BattleDeck", _battleDeck);
        UnityEngine.PlayerPrefs.SetInt("BattleTeam", _battleTeam);
    }

    // 덱 팀로드
    private void LoadBattleDeckTeam()
    {
        // Both default to 0 when nothing was saved.
        _battleDeck = UnityEngine.PlayerPrefs.GetInt("BattleDeck", 0);
        _battleTeam = UnityEngine.PlayerPrefs.GetInt("BattleTeam", 0);

    }

    

}
