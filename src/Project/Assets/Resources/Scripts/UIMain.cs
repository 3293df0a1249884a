/*
 * Builds and drives the main lobby screen. Only one instance is live at a time: it is created from
 * the "UI/UIMain" prefab on demand, tracked through a static reference that OnEnable and OnDisable
 * keep current, and destroyed by SetActive(false). Start allocates the per-slot object arrays,
 * InitString caches child transforms and fills the localized labels, and ChangeMainUI then shows
 * or hides the HUD panels for the requested mode. In lobby mode, the saved deck and team are read
 * from the options. A master model and up to three teams of four hero models are then spawned
 * under a scene character point, each paired with a floating UIHeroInfo label. Button clicks are
 * dispatched by the clicked button's name, and deck or team changes are saved back to the options
 * before the models are rebuilt.
 */
using UnityEngine;
using System;

/// <summary>
/// main ui를 컨트롤한다.
/// </summary>
public class UIMain : MonoBehaviour
{
    /// <summary>
    /// The single registered instance. OnEnable sets it and OnDisable clears it, so it is null
    /// whenever the UI object is inactive or destroyed.
    /// </summary>
    private static UIMain s_inst = null;


    //참조 ui 변수
    //====================================================================
    private Transform MainMenu;
    /// <summary>
    /// These panel and button transforms, together with MainMenu above, are looked up by child name
    /// in InitString. They stay null until Start has run.
    /// </summary>
    private Transform TopHUD;
    private Transform BottomHUD;
    private Transform CenterHUD;
    private Transform Myherobtn;
    private Transform Allherobtn;
    private Transform Shopbtn;
    private Transform Friendbtn;
    private Transform Mailbtn;
    private Transform Achievebtn;
    private Transform Eventbtn;
    private Transform TopLeft;
    private Transform TopRight;
    private Transform BottomBtns;
    /// <summary>
    /// The spawned master model and its floating label. MyPlayerUISetting creates both, and
    /// ResetCharacter and Delete destroy them.
    /// </summary>
    private GameObject newMaster;
    private GameObject newMasterInfo;
    /// <summary>
    /// Placeholder labels shown in place of an empty team, indexed by team 0..2. Start allocates
    /// this array with length 3.
    /// </summary>
    private GameObject[] emptyTexts = null;
    /// <summary>
    /// Hero models and their labels, both indexed as team * 4 + slot. Three teams of four slots
    /// fill the 12 entries that Start allocates.
    /// </summary>
    private GameObject[] newHeros = null;
    private GameObject[] newHeroInfo = null;
    /// <summary>
    /// The arrows step the displayed team left or right, and the deck buttons pick one of three
    /// decks. Their visibility and enabled state follow _selectDeck and _selectTeam.
    /// </summary>
    private UIButton LeftSlotBtn;
    private UIButton RightSlotBtn;
    private UIButton Deck1Btn;
    private UIButton Deck2Btn;
    private UIButton Deck3Btn;
    private GameObject e0;
    private GameObject e1;
    private GameObject e2;
    private GameObject e3;
    /// <summary>
    /// The scene object that lobby models are parented under. It is found by name on the first load
    /// and reused afterwards.
    /// </summary>
    private Transform CharacterPoint;

    /// <summary>
    /// The selected deck and team, each in the range 0..2. UICharacterLoading loads them from the
    /// saved options, and OnBtnClick saves them back whenever a button changes them.
    /// </summary>
    private int _selectDeck;
    private int _selectTeam;

    //변수
    //====================================================================
    private EUtil.MainUIMode eMode = EUtil.MainUIMode.None;
    /// <summary>
    /// eMode is the mode requested through SetActive, and eCurrnetMode is the mode ChangeMainUI
    /// last applied. Both start as None.
    /// </summary>
    private EUtil.MainUIMode eCurrnetMode = EUtil.MainUIMode.None;
    //====================================================================


    //함수
    //====================================================================
    private static UIMain Inst
    {
        // Lazily instantiates the prefab, then returns s_inst, which OnEnable assigns when the new
        // object becomes active. The prefab must therefore be active for this getter to return a
        // non-null instance.
        get{
            if(s_inst == null) {
                GameObject newInst = (GameObject)Instantiate(Resources.Load("UI/UIMain", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                newInst.name = "UIMain";
                CFunc.UIChildAttach(newInst);
                newInst.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -20.0f);
                newInst.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }
    //====================================================================
    public static UIMain GetInst()
    {
        // Unlike Inst, this never creates the UI, so callers get null when the UI is not open.
        return s_inst;
    }
    //====================================================================
    private void OnEnable()
    {
        // Enabling an existing object again also registers it again as the instance.
        s_inst = this;
    }
    //====================================================================
    private void OnDisable()
    {
        s_inst = null;
    }
    //====================================================================
    void Delete()
    {
        // Destroys each spawned model and label with deferred Destroy and releases the newHeros
        // and emptyTexts arrays. Those arrays have to be allocated again before UICharacterLoading
        // can index into them.
        if (newMaster) {
            Destroy(newMaster);
        }
        if (newMasterInfo) {
            Destroy(newMasterInfo);
        }

        if (newHeros != null) {
            for (int i = 0; i < newHeros.Length; i++) {
                if (newHeros[i] != null) {
                    Destroy(newHeros[i]);
                }
            }
            newHeros = null;
        }
        if (newHeroInfo != null) {
            for (int i = 0; i < newHeroInfo.Length; i++) {
                if (newHeroInfo[i] != null) {
                    Destroy(newHeroInfo[i]);
                }
            }
            newHeros = null;
        }
        if (emptyTexts != null) {
            for (int i = 0; i < emptyTexts.Length; i++) {
                if (emptyTexts[i] != null) {
                    Destroy(emptyTexts[i]);
                }
            }
            emptyTexts = null;
        }
    }
    //====================================================================
    void ResetCharacter()
    {
        // Uses DestroyImmediate so the old models are gone before UICharacterLoading spawns
        // replacements under the same parents in the same call chain. Entries are set to null but
        // the arrays are kept, because loading writes into them by index and checks emptyTexts
        // entries for null before creating a placeholder.
        if (newMaster) {
            DestroyImmediate(newMaster);
        }
        if (newMasterInfo) {
            DestroyImmediate(newMasterInfo);
        }

        if (newHeros != null) {
            for (int i = 0; i < newHeros.Length; i++) {
                if (newHeros[i] != null) {
                    DestroyImmediate(newHeros[i]);
                    newHeros[i] = null;
                }
            }
        }
        if (newHeroInfo != null) {
            for (int i = 0; i < newHeroInfo.Length; i++) {
                if (newHeroInfo[i] != null) {
                    DestroyImmediate(newHeroInfo[i]);
                    newHeroInfo[i] = null;
                }
            }
        }

        if (emptyTexts != null) {
            for (int i = 0; i < emptyTexts.Length; i++) {
                if (emptyTexts[i] != null) {
                    DestroyImmediate(emptyTexts[i]);
                    emptyTexts[i] = null;
                }
            }
        }
    }
    //====================================================================
    public static bool GetActive()
    {
        // Returns false when no instance is registered; otherwise returns the object's own active
        // flag.
        if (s_inst == null)
        {
            return false;
        }
        return s_inst.gameObject.activeSelf;
    }
    //====================================================================
    public static void SetActive(bool bActive, EUtil.MainUIMode eMode)
    {
        // Showing creates the instance if needed and records the mode, which Start applies on the
        // object's first frame. On an instance that already exists only eMode changes here,
        // because ChangeMainUI is not called from this method.
        UIMain mainUI = null;
        if (bActive)
        {
            mainUI = Inst;
            mainUI.eMode = eMode;
        }
        else
        {
            mainUI = s_inst;
            if (mainUI)
            {
                // Deactivating first runs OnDisable, which clears s_inst immediately, before the
                // deferred Destroy takes effect.
                GameObject o = mainUI.gameObject;
                if (o.activeSelf)
                {
                    o.SetActive(false);
                }
                //No one is referencing it at this point, release it.
                Destroy(mainUI.gameObject);
            }
        }
    }
    // Use this for initialization
    void Start()
    {
        // Sizes the arrays for 3 teams of 4 slots and 3 team placeholders. InitString runs before
        // ChangeMainUI because ChangeMainUI relies on the transforms that InitString caches.
        newHeros = new GameObject[12];
        newHeroInfo = new GameObject[12];
        emptyTexts = new GameObject[3];
        InitString();

        // With the default eMode of None, this matches eCurrnetMode, so ChangeMainUI returns false
        // and leaves the prefab's panels as they are.
        ChangeMainUI(eMode);
    }
    //====================================================================
    void InitString()
    {
        // Each FindChild here depends on the prefab's child names. If a child is missing, the
        // lookup yields null and the next member access on it throws.
        MainMenu = transform.FindChild("MainMenu");
        TopHUD = MainMenu.FindChild("TopHUD");
        CenterHUD = MainMenu.FindChild("CenterHUD");
        //infos************************************************
        Transform infos = TopHUD.FindChild("Infos");
        //좋아요
        infos.FindChild("LikeText").GetComponent<UILabel>().text = LangData.Get("Text_910");
        //대전점수
        infos.FindChild("BPText").GetComponent<UILabel>().text = LangData.Get("Text_567");
        // Static captions come from LangData keys, and the values next to them come from the
        // current user's info.
        infos.FindChild("FameText").GetComponent<UILabel>().text = LangData.Get("Text_564");
        //명성
        infos.FindChild("Fame").GetComponent<UILabel>().text = Managers.I.UserInfo.ReputationPoint.ToString();
        //대전점수
        infos.FindChild("BP").GetComponent<UILabel>().text = Managers.I.UserInfo.DuelScore.ToString();
        //좋아요
        infos.FindChild("Like").GetComponent<UILabel>().text = Managers.I.UserInfo.LikeCount.ToString();
        //순위
        infos.FindChild("DualText").GetComponent<UILabel>().text = LangData.Get("Text_931");
        //대전순위
        //대전 pass 권한이 있으면 순위
        if (Managers.I.UserInfo.IsDuelJoin == true)
        {
            // Example: a ranking of 15 in Korean shows "15" followed by the Text_1089 string.
            // Other languages show the bare number, and users who have not joined the duel see
            // "--".
            infos.FindChild("DualRank").GetComponent<UILabel>().text = Managers.I.UserInfo.DuelRanking.ToString();
            if(LangData.lType == EUtil.Language.Korean)
                infos.FindChild("DualRank").GetComponent<UILabel>().text = infos.FindChild("DualRank").GetComponent<UILabel>().text + LangData.Get("Text_1089");
        }
        else
        {
            infos.FindChild("DualRank").GetComponent<UILabel>().text = "--";
        }
        //****************************************************
        BottomHUD = MainMenu.FindChild("BottomHUD");
        BottomBtns = BottomHUD.FindChild("Btns");
        Myherobtn = BottomBtns.FindChild("Myherobtn");
        Myherobtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_19");
        // Each bottom button gets its localized label and starts with its New badge hidden.
        Myherobtn.FindChild("New").gameObject.SetActive(false);
        Allherobtn = BottomBtns.FindChild("Allherobtn");
        Allherobtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_22");
        Allherobtn.FindChild("New").gameObject.SetActive(false);
        Shopbtn = BottomBtns.FindChild("Shopbtn");
        Shopbtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_20");
        Shopbtn.FindChild("New").gameObject.SetActive(false);
        Friendbtn = BottomBtns.FindChild("Friendbtn");
        Friendbtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1003");
        Friendbtn.FindChild("New").gameObject.SetActive(false);
        Mailbtn = BottomBtns.FindChild("Mailbtn");
        Mailbtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_441");
        Mailbtn.FindChild("New").gameObject.SetActive(false);
        Achievebtn = BottomBtns.FindChild("Achievebtn");
        Achievebtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1006");
        Achievebtn.FindChild("New").gameObject.SetActive(false);

        TopLeft = TopHUD.FindChild("Left");
        // The sprite name is built from the nation number, so Nation 3 gives
        // "select_Country_icon03".
        TopLeft.FindChild("Nation").FindChild("Nation").GetComponent<UISprite>().spriteName = string.Format("select_Country_icon0{0}", Managers.I.UserInfo.Nation);

        Transform guild = TopLeft.FindChild("Mark");
        // Users without a guild have the whole mark hidden.
        if (!Managers.I.UserInfo.IsGuild)
        {
            guild.gameObject.SetActive(false);
        }
        else
        {
            // Guild emblem layers g1 and g2 load textures by the guild's two mark indices, and if
            // a load returns null the existing texture stays. Layer g0 shows the league mark of
            // the previous season.
            Texture t = Resources.Load("Image/Guild/MarkA" + Managers.I.Guild.MyGuild.MarkA, typeof(Texture)) as Texture;
            if (t)
            {
                guild.FindChild("g1").GetComponent<UITexture>().mainTexture = t;
            }

            t = Resources.Load("Image/Guild/MarkB" + Managers.I.Guild.MyGuild.MarkB, typeof(Texture)) as Texture;
            if (t)
            {
                guild.FindChild("g2").GetComponent<UITexture>().mainTexture = t;
            }

            guild.FindChild("g0").GetComponent<UITexture>().mainTexture = Managers.I.Guild.GetGuildLegueMark(Managers.I.Guild.MyGuild.BeforeSeasonLeague);
        }

        TopRight = TopHUD.FindChild("Right");

        Eventbtn = TopRight.FindChild("EventBtn");
        Eventbtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_178");
        Eventbtn.FindChild("New").gameObject.SetActive(false);

        BottomHUD.FindChild("TownBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1008");

        // Team arrow buttons; UICharacterLoading and OnBtnClick toggle their visibility.
        LeftSlotBtn = CenterHUD.FindChild("LeftSlotBtn").GetComponent<UIButton>();
        RightSlotBtn = CenterHUD.FindChild("RightSlotBtn").GetComponent<UIButton>();

        //DeckArray
        Deck1Btn = CenterHUD.FindChild("1Deck").GetComponent<UIButton>();
        // Each deck label is the deck number followed by the localized deck word, for example "1 "
        // plus the Text_Deck string.
        Deck1Btn.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("1 {0}",LangData.Get("Text_Deck"));
        Deck2Btn = CenterHUD.FindChild("2Deck").GetComponent<UIButton>();
        Deck2Btn.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("2 {0}", LangData.Get("Text_Deck"));
        Deck3Btn = CenterHUD.FindChild("3Deck").GetComponent<UIButton>();
        Deck3Btn.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("3 {0}", LangData.Get("Text_Deck"));
    }

    /// <summary>
    /// Applies localized text again to the same labels InitString set, then renames the existing
    /// hero and placeholder labels for the selected deck. Only labels that already exist are
    /// touched, so nothing is spawned.
    /// </summary>
    public void RefreshLanguageSetting()
    {
        Myherobtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_19");
        Allherobtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_22");
        Shopbtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_20");
        Friendbtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1003");
        Mailbtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_441");
        Achievebtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1006");
        Eventbtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_178");

        BottomHUD.FindChild("TownBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1008");

        //DeckArray
        Deck1Btn.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("1 {0}", LangData.Get("Text_Deck"));
        Deck2Btn.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("2 {0}", LangData.Get("Text_Deck"));
        Deck3Btn.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("3 {0}", LangData.Get("Text_Deck"));

        // Walks deck, team and slot the same way UICharacterLoading does, using the index i * 4 +
        // j into newHeroInfo.
        for (int i = 0; i < 3; i++)
        {
            UserManager.teamInfo team = Managers.I.UserInfo.GetTeamInfo(_selectDeck, i);
            // For an empty team, only its placeholder label is renamed and the hero loop is
            // skipped.
            if(team.IsAllEmpty())
            {
                if (emptyTexts[i] != null)
                {
                    emptyTexts[i].GetComponent<UIHeroInfo>().SetName(LangData.Get("Text_1010"));
                }
                continue;
            }

            for (int j = 0; j < 4; j++)
            {
                UserManager.HeroInfo hinfo = Managers.I.UserInfo.GetHero(_selectDeck, i, j);
                if (hinfo != null)
                {
                    int ii = i * 4 + j;
                    if (newHeroInfo[ii] != null)
                    {
                        MobData.MobInfo? mob = MobData.I.GetMobInfo(hinfo.MobIndex);
                        // The label reads the localized level word, the level, a space and then
                        // the localized mob name. mob.Value requires the mob index to exist in
                        // MobData.
                        string str = LangData.Get("Text_Level") + hinfo.MobLevel + " " + LangData.Get(mob.Value.Name);
                        newHeroInfo[ii].GetComponent<UIHeroInfo>().SetName(str);
                    }
                }
            }
        }
    }
    //====================================================================
    public void SetNewMailCnt(bool isNew)
    {
        // The New badge changes only while the bottom HUD is visible; in other modes the call has
        // no effect.
        if (BottomHUD.gameObject.activeSelf)
            Mailbtn.FindChild("New").gameObject.SetActive(isNew);
    }
    //====================================================================
    void UICharacterLoading()
    {
        //매개의 값을 읽어 ui에 캐릭터를 로딩시킨다.
        if (CharacterPoint == null)
        {
            // Found by name in the active scene on the first call and cached afterwards.
            CharacterPoint = GameObject.Find("lobby_main_character_point").transform;
        }
        //decklist
        _selectDeck = CFunc.GetOption().BattleDeck;
        _selectTeam = CFunc.GetOption().BattleTeam;

        // Team 0 has nothing to its left and team 2 nothing to its right, so that arrow is hidden.
        // The middle team shows both arrows.
        if(_selectTeam == 0) {
            LeftSlotBtn.gameObject.SetActive(false);
            RightSlotBtn.gameObject.SetActive(true);
        } else if(_selectTeam == 2) {
            LeftSlotBtn.gameObject.SetActive(true);
            RightSlotBtn.gameObject.SetActive(false);
        } else {
            LeftSlotBtn.gameObject.SetActive(true);
            RightSlotBtn.gameObject.SetActive(true);
        }

        // The button for the current deck is disabled so it cannot be chosen again.
        Deck1Btn.isEnabled = (_selectDeck == 0) ? false : true;
        Deck2Btn.isEnabled = (_selectDeck == 1) ? false : true;
        Deck3Btn.isEnabled = (_selectDeck == 2) ? false : true;

        Transform deckAni = CharacterPoint.FindChild("deck_ani");
        Vector3 tempPos = deckAni.transform.localPosition;
        // Slides the deck group 35 units left per team so the selected team is in view. Team 0
        // gives x = 0, team 1 gives -35 and team 2 gives -70.
        tempPos.x = -35 * _selectTeam;
        deckAni.transform.localPosition = tempPos;

        // MyPlayerUISetting also stores the master's label in newMasterInfo.
        newMaster = MyPlayerUISetting();

        for (int i = 0; i < 3; i++)
        {
            UserManager.teamInfo team = Managers.I.UserInfo.GetTeamInfo(_selectDeck, i);
            // An empty team gets a single placeholder label instead of heroes. The null check
            // prevents creating a second placeholder.
            if (team.IsAllEmpty() && emptyTexts[i] == null) {
                GameObject temp = EmptyTextSetting(i);
                emptyTexts[i] = temp;
                continue;
            }

            for (int j = 0; j < 4; j++)
            {
                UserManager.HeroInfo hinfo = Managers.I.UserInfo.GetHero(_selectDeck, i, j);
                if (hinfo != null)
                {
                    // Only filled slots spawn a model, and lobby heroes are set up with isHeight
                    // false. Empty slots leave their newHeros entry null.
                    CreateSlotUIHero(i, hinfo.MobLevel, hinfo.MobIndex, j, false);
                }
            }
        }
    }
    //====================================================================
    GameObject EmptyTextSetting(int team)
    {
        // The anchor is the team group "deck_1" to "deck_3" under deck_ani, so team 0 maps to
        // deck_1.
        string str1 = string.Format("deck_{0}", team + 1);

        Transform t = CharacterPoint.FindChild("deck_ani").FindChild(str1);

        //ui 레이어에 캐릭터를 붙인다.
        Transform parent = MainMenu.FindChild("Heros");
        GameObject hero = (GameObject)Instantiate(Resources.Load("UI/UIHeroInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity);
        hero.transform.parent = parent;
        hero.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        hero.gameObject.transform.localScale = Vector3.one;

        // The placeholder label shows the Text_1010 string and follows the team group object, with
        // -4.0f passed to Init.
        hero.GetComponent<UIHeroInfo>().Init(t.gameObject, -4.0f, LangData.Get("Text_1010"));
        return hero;
    }
    //====================================================================
    GameObject MyPlayerUISetting()
    {
        // Destroys the previous master first. The caller stores the returned model in newMaster,
        // while this method stores the label in newMasterInfo.
        DestroyImmediate(newMaster);
        int index = Managers.I.UserInfo.SelectMasterIndex;

        // .Value requires a master entry to exist for SelectMasterIndex.
        MasterData.MasterInfo mInfo = MasterData.I.GetMasterInfo(index).Value;

        GameObject master = (GameObject)Instantiate(Resources.Load(CFunc.SetString("Player/" + mInfo.Resources), typeof(GameObject)));
        // The model is placed under the P_master child of the character point.
        master.transform.parent = CharacterPoint.FindChild("P_master");
        master.GetComponent<Player>().UIInit(mInfo.Resources, 0, mInfo.Texture, string.Empty );

        //ui 레이어에 캐릭터를 붙인다.
        Transform parent = MainMenu.FindChild("Heros");
        GameObject hero = (GameObject)Instantiate(Resources.Load("UI/UIHeroInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity);
        hero.transform.parent = parent;
        hero.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        hero.gameObject.transform.localScale = Vector3.one;

        // The label shows the user's nickname and level and follows the master model.
        hero.GetComponent<UIHeroInfo>().Init(master, 6.0f, Managers.I.UserInfo.NickName, Managers.I.UserInfo.UserLevel);
        newMasterInfo = hero;
        return master;
    }
    //====================================================================
    void CreateSlotUIHero(int team, int level, int iMobIndex, int slotIndex, bool isHeight = true)
    {
        //ui 레이어에 캐릭터를 붙인다.
        Transform parent = MainMenu.FindChild("Heros");
        // An unknown mob index returns early and leaves the slot empty.
        MobData.MobInfo? mInfo = MobData.I.GetMobInfo(iMobIndex);
        if (!mInfo.HasValue)
        {
            return;
        }
        // Flat slot index; for example, team 2 slot 3 gives 2 * 4 + 3 = 11, the last of the 12
        // entries.
        int index = team *4 + slotIndex;
        {
            string str1 = string.Format("deck_{0}",team + 1);
            string str2 = string.Format("deck_{0}_M{1}", team + 1, slotIndex);

            // The mount point path for team 0 slot 2 is deck_ani/deck_1/deck_1_M2.
            Transform t = CharacterPoint.FindChild("deck_ani").FindChild(str1).FindChild(str2);

            GameObject hero = (GameObject)Instantiate(Resources.Load(CFunc.SetString("Mob/", mInfo.Value.imageName), typeof(GameObject)));
            hero.name = mInfo.Value.Name;
            // Sets the MyMob tag on the model and the MyMob layer on it and its children.
            hero.tag = "MyMob";
            CFunc.SetChildLayer(hero, LayerMask.NameToLayer("MyMob"));
            hero.transform.parent = t;
            hero.transform.localPosition = Vector3.zero;
            hero.transform.localScale = Vector3.one;

            // MobSlot is one-based here, so slot 0 is passed as (MobSlot)1. The model then starts
            // in its Stand animation.
            hero.GetComponent<Body>().UISetup(false, (EUtil.MobSlot)(slotIndex + 1), mInfo.Value, level, isHeight);
            hero.GetComponent<Body>().AnimCtrl.PlayOrder(EUtil.EOrderType.Stand);
            newHeros[index] = hero;

            GameObject info = (GameObject)Instantiate(Resources.Load("UI/UIHeroInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            info.transform.parent = parent;
            info.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            info.gameObject.transform.localScale = Vector3.one;
            // Slots 0 and 1 pass -2.0f as the label's y value to Init, and slots 2 and 3 pass
            // 7.0f.
            float y = slotIndex < 2 ? -2.0f : 7.0f;
            info.GetComponent<UIHeroInfo>().Init(hero, y, LangData.Get(mInfo.Value.Name), mInfo.Value.Rating, level, false, false);
            newHeroInfo[index] = info;
        }
    }
    //====================================================================
    public void SetCaric()
    {
        // Order matters: old models are removed immediately, then new ones are read from the
        // options and spawned.
        ResetCharacter();
        UICharacterLoading();
    }
    //====================================================================
    void Update()
    {
    }
    //====================================================================
    public void OnBtnClick()
    {
        // Dispatches on UIButton.current.name, so it must run from an NGUI button callback where
        // current is set. A name that matches no branch does nothing.
        if (UIButton.current.name.Equals("Home"))
        {
            // On the lobby map, Home only closes open menus. Elsewhere, it sets the UI mode to
            // Main and loads the lobby map behind a black background.
            if (Managers.I.Map.CurrentMapType == EUtil.MapType.LobbyMain)
            {
                CFunc.GetUICM().AllClose(UIManager.CloseMenuType.None);
            }
            else
            {
                CFunc.eUIMode = EUtil.UIMode.Main;
                Managers.I.Stage.Next(EUtil.MapType.LobbyMain, "LobbyMain", EUtil.BGType.Black);
            }
        }
        else if (UIButton.current.name.Equals("Option"))
        {
            UIOption.SetActive(true);
        }
        else if (UIButton.current.name.Equals("Myherobtn"))
        {
            // The hero book opens with both sort filters reset to All.
            CFunc.GetUICM().SelectRating = UIHeroBook.SortFirstMode.All;
            CFunc.GetUICM().SelectProperty = UIHeroBook.SortSecondMode.All;
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.HeroBook, EUtil.MainUIMode.TopMenu);
        }else if (UIButton.current.name.Equals("Allherobtn"))
        {
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.DeckSetting, EUtil.MainUIMode.TopMenu);
        }
        else if (UIButton.current.name.Equals("Achievebtn"))
        {
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.Assignment, EUtil.MainUIMode.TopMenu);
        }
        else if (UIButton.current.name.Equals("Shopbtn"))
        {
            CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Package;
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
        }else if (UIButton.current.name.Equals("Friendbtn"))
        {
            // The friend and mail buttons only send a web request; nothing is opened directly
            // here.
            Managers.I.Web.SendFriendList();
        }else if (UIButton.current.name.Equals("Mailbtn") || UIButton.current.name.Equals("mailbtn"))
        {
            Managers.I.Web.SendPostList();
        }else if (UIButton.current.name.Equals("EventBtn"))
        {
            UIEventPopup.SetActive(true, UIEventPopup.NoticeEventType.Main);
        } else if (UIButton.current.name.Equals("LeftSlotBtn"))
        {
            // Worked example: from team 1, oldTeam is 2, the team becomes 0 and newTeam is 1. The
            // new team is saved and the clip "lobby_main_deck_2_to_1" is chosen.
            if (_selectTeam == 0)
                return;
            int oldTeam = _selectTeam + 1;
            _selectTeam--;
            int newTeam = _selectTeam + 1;
            CFunc.GetOption().SaveBattleDeckTeam(_selectDeck, _selectTeam);

            string aniClip = string.Format("lobby_main_deck_{0}_to_{1}", oldTeam, newTeam);

            // Searches the character point's animation states for that clip name. If none matches,
            // the clip that was already assigned plays unchanged.
            foreach (AnimationState ani in CharacterPoint.animation)
            {
                if (aniClip.Equals(ani.clip.name))
                {
                    CharacterPoint.animation.clip = ani.clip;
                    break;
                }
            }
            CharacterPoint.animation.Play();
        }
        else if (UIButton.current.name.Equals("RightSlotBtn"))
        {
            // Mirrors the left case; for example, from team 0 the clip is
            // "lobby_main_deck_1_to_2".
            if (_selectTeam == 2)
                return;
            int oldTeam = _selectTeam + 1;
            _selectTeam++;
            int newTeam = _selectTeam + 1;
            CFunc.GetOption().SaveBattleDeckTeam(_selectDeck, _selectTeam);

            string aniClip = string.Format("lobby_main_deck_{0}_to_{1}", oldTeam, newTeam);

            foreach(AnimationState ani in CharacterPoint.animation)
            {
                if(aniClip.Equals(ani.clip.name))
                {
                    CharacterPoint.animation.clip = ani.clip;
                    break;
                }
            }
            CharacterPoint.animation.Play();
        }
        else if (UIButton.current.name.Equals("MyInfoBtn"))
        {
        }
        else if (UIButton.current.name.Equals("TownBtn")) {
            Managers.I.Stage.Next(EUtil.MapType.Village, "Village", EUtil.BGType.Black);
        } else if (UIButton.current.name.Equals("1Deck")) {
            
            // Choosing a deck always resets to team 0 and saves it. It then refreshes the button
            // states (Left hidden, Right shown) and rebuilds the models through SetCaric.
            _selectDeck = 0;
            _selectTeam = 0;
            CFunc.GetOption().SaveBattleDeckTeam(_selectDeck, _selectTeam);
            Deck1Btn.isEnabled = (_selectDeck == 0) ? false : true;
            Deck2Btn.isEnabled = (_selectDeck == 1) ? false : true;
            Deck3Btn.isEnabled = (_selectDeck == 2) ? false : true;

            RightSlotBtn.gameObject.SetActive((_selectTeam == 2) ? false : true);
            LeftSlotBtn.gameObject.SetActive((_selectTeam == 0) ? false : true);

            SetCaric();
        } else if (UIButton.current.name.Equals("2Deck")) {
            _selectDeck = 1;
            _selectTeam = 0;
            CFunc.GetOption().SaveBattleDeckTeam(_selectDeck, _selectTeam);
            Deck1Btn.isEnabled = (_selectDeck == 0) ? false : true;
            Deck2Btn.isEnabled = (_selectDeck == 1) ? false : true;
            Deck3Btn.isEnabled = (_selectDeck == 2) ? false : true;

            RightSlotBtn.gameObject.SetActive((_selectTeam == 2) ? false : true);
            LeftSlotBtn.gameObject.SetActive((_selectTeam == 0) ? false : true);

            SetCaric();
        } else if (UIButton.current.name.Equals("3Deck")) {
            _selectDeck = 2;
            _selectTeam = 0;
            CFunc.GetOption().SaveBattleDeckTeam(_selectDeck, _selectTeam);
            Deck1Btn.isEnabled = (_selectDeck == 0) ? false : true;
            Deck2Btn.isEnabled = (_selectDeck == 1) ? false : true;
            Deck3Btn.isEnabled = (_selectDeck == 2) ? false : true;

            RightSlotBtn.gameObject.SetActive((_selectTeam == 2) ? false : true);
            LeftSlotBtn.gameObject.SetActive((_selectTeam == 0) ? false : true);

            SetCaric();
        } else if (UIButton.current.name.Equals("Profile")) {
        } else if (UIButton.current.name.Equals("Nation")) {
            // Text keys are built from the zero-based nation plus one, so Nation 0 gives
            // "Nation_Name_001" and "Nation_Desc_001". The Decide popup's callback does nothing.
            string title = string.Format("Nation_Name_00{0}", Managers.I.UserInfo.Nation + 1);
            string message = string.Format("Nation_Desc_00{0}", Managers.I.UserInfo.Nation + 1);
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get(title), LangData.Get(message),
                (result) => {
                }, string.Empty, string.Empty, string.Empty);
        } else if (UIButton.current.name.Equals("Mark")) {
            // Opens the guild info screen for the user's own guild.
            CFunc.GetUICM().SelectGuild = Managers.I.UserInfo.GuildIndex;
            CFunc.GetUICM().gType = EUtil.GetGuildType.My;
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildInfo, EUtil.MainUIMode.TopMenu);
        } else if (UIButton.current.name.Equals("DoCount")) {
            // The currency counters ask with a yes/no popup and open the shop only on yes. Do and
            // Gold open the Charge tab, and Ohoo opens the Ohoo tab.
            PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_825"), (result) => {
                if (result) {
                    CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                }
            }, string.Empty, string.Empty, string.Empty);
        } else if (UIButton.current.name.Equals("GoldCount")) {
            PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_825"), (result) => {
                if (result) {
                    CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                }
            }, string.Empty, string.Empty, string.Empty);
        } else if (UIButton.current.name.Equals("OhooCount")) {
            PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_825"), (result) => {
                if (result) {
                    CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Ohoo;
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                }
            }, string.Empty, string.Empty, string.Empty);
        }
    }
    //====================================================================
    public bool ChangeMainUI(EUtil.MainUIMode eMode)
    {
        // Returns false without any work when the mode is unchanged, so asking again for the
        // current mode does not rebuild the models.
        if(eMode == eCurrnetMode) { //이전 UI와 같으면 return false
            return false;
        }
        eCurrnetMode = eMode;

        switch (eMode)
        {
            // Lobby mode rebuilds the models, shows every HUD part, starts the title BGM and
            // applies the level-based button visibility.
            case EUtil.MainUIMode.Lobby:
                SetCaric();
                TopHUD.gameObject.SetActive(true);
                TopHUD.FindChild("Infos").gameObject.SetActive(true);
                TopLeft.gameObject.SetActive(true);
                TopRight.gameObject.SetActive(true);
                BottomHUD.gameObject.SetActive(true);
                CenterHUD.gameObject.SetActive(true);

                Managers.I.Sound.BgmSoundPlay(CM_SOUND.BGM_01_TITLE_THEME);

                SetMainUIButton();
                break;
            default:
                // Every other mode removes the models and hides the bottom and center HUDs. None
                // also hides the top HUD, while other modes keep it but hide its info, left and
                // right parts.
                ResetCharacter();

                // eCurrnetMode was just set to eMode, so this tests the requested mode.
                if (EUtil.MainUIMode.None == eCurrnetMode)
                {
                    if (TopHUD)
                        TopHUD.gameObject.SetActive(false);
                }
                else
                {
                    if (TopHUD)
                        TopHUD.gameObject.SetActive(true);
                    TopHUD.FindChild("Infos").gameObject.SetActive(false);
                    if (TopLeft != null) {
                        TopLeft.gameObject.SetActive(false);
                    }
                    if (TopRight != null) {
                        TopRight.gameObject.SetActive(false);
                    }
                }
                if (BottomHUD)
                    BottomHUD.gameObject.SetActive(false);
                if (CenterHUD)
                    CenterHUD.gameObject.SetActive(false);

                break;
        }
        return true;
    }
    //====================================================================
    void OpenAni()
    {
        // Shows the HUDs and slides in two parts: TopRight moves from x 282 to 66 after 0.20 s,
        // and BottomBtns moves from y -90 to 0 after 0.15 s. Each slide lasts 0.05 s.
        TopHUD.gameObject.SetActive(true);
        BottomHUD.gameObject.SetActive(true);
        CenterHUD.gameObject.SetActive(true);

        TopRight.localPosition = new Vector3(282.0f, 290.0f, 0.0f);

        Vector3 start = new Vector3(282.0f, 290.0f, 0.0f);
        Vector3 end = new Vector3(66.0f, 290.0f, 0.0f);
        // The 0.1 duration given to Begin is replaced by the explicit from, to, duration and delay
        // values set before PlayForward.
        TweenPosition tween = TweenPosition.Begin(TopRight.gameObject, 0.1f, end);
        tween.from = start;
        tween.to = end;
        tween.duration = 0.05f;
        tween.delay = 0.20f;
        tween.PlayForward();

        BottomBtns.localPosition = new Vector3(0.0f, -90.0f, 0.0f);
        start = new Vector3(0.0f, -90.0f, 0.0f);
        end = new Vector3(0.0f, 0.0f, 0.0f);
        tween = TweenPosition.Begin(BottomBtns.gameObject, 0.1f, end);
        tween.from = start;
        tween.to = end;
        tween.duration = 0.05f;
        tween.delay = 0.15f;
        tween.PlayForward();
    }
    //====================================================================
    public void StartMove()
    {
        // Hides both team arrows and switches every spawned hero to its Move animation. Empty
        // slots are skipped.
        RightSlotBtn.gameObject.SetActive(false);
        LeftSlotBtn.gameObject.SetActive(false);
        for (int i = 0; i < newHeros.Length; i++)
        {
            if (newHeros[i] != null)
            {
                Body body = newHeros[i].GetComponent<Body>();
                body.AnimCtrl.PlayOrder(EUtil.EOrderType.Move);
            }
        }
    }
    //====================================================================
    public void EndMove()
    {
        // Restores the arrows for the current team, following the same rule as UICharacterLoading,
        // and returns the heroes to Stand.
        RightSlotBtn.gameObject.SetActive((_selectTeam == 2) ? false : true);
        LeftSlotBtn.gameObject.SetActive((_selectTeam == 0) ? false : true);
        for (int i = 0; i < newHeros.Length; i++)
        {
            if (newHeros[i] != null)
            {
                Body body = newHeros[i].GetComponent<Body>();
                body.AnimCtrl.PlayOrder(EUtil.EOrderType.Stand);
            }
        }
    }
    //====================================================================
    public void SetMainUIButton() {
        // Unlocks bottom buttons by user level. Level 1 gets none, 2 gets mail, 3 gets mail and
        // all-heroes, and 4 and any other value, including 0, get all six buttons.
        bool bHero = false, bAllHero = false, bShop = false, bFriend = false, bPost = false, bAchieve = false;
        switch (Managers.I.UserInfo.UserLevel) {
            case 1:
                break;
            case 2:
                bPost = true;
                break;
            case 3:
                bPost = true;
                bAllHero = true;
                break;
            case 4:
                bPost = true;
                bAllHero = true;
                bHero = true;
                bFriend = true;
                bShop = true;
                bAchieve = true;
                break;
            default:
                bHero = true;
                bAllHero = true;
                bShop = true;
                bFriend = true;
                bPost = true;
                bAchieve = true;
                break;
        }
        // SetActive is called only when the desired state differs from the current one.
        if(Myherobtn.gameObject.activeSelf != bHero)
            Myherobtn.gameObject.SetActive(bHero);
        if(Allherobtn.gameObject.activeSelf != bAllHero)
            Allherobtn.gameObject.SetActive(bAllHero);
        if(Shopbtn.gameObject.activeSelf != bShop)
            Shopbtn.gameObject.SetActive(bShop);
        if(Friendbtn.gameObject.activeSelf != bFriend)
            Friendbtn.gameObject.SetActive(bFriend);
        if(Mailbtn.gameObject.activeSelf != bPost)
            Mailbtn.gameObject.SetActive(bPost);
        if(Achievebtn.gameObject.activeSelf != bAchieve)
            Achievebtn.gameObject.SetActive(bAchieve);
    }
}
