/*
 * Shows a player-profile panel for either the local user or another user, selected by isMyInfo:
 * name, nation, guild marks, duel stats, the master's skills, and one team of up to four heroes
 * with a five-value attribute mesh and a rank sprite. The static SetActive loads the prefab
 * through Inst, and OnEnable publishes the instance in s_inst. Start reads the chosen team, fills
 * every label in InitString and builds the deck in SetDeckData. Team buttons, hero buttons and the
 * master button call back into the same instance. OnDisable and OnDestroy tear down the mesh
 * object and the models this panel spawned.
 */
using UnityEngine;

public class UIUserInfo : MonoBehaviour
{
    /// <summary>
    /// The single live panel. Only OnEnable assigns it and only OnDisable clears it, so it is null
    /// whenever the panel is inactive or destroyed.
    /// </summary>
    private static UIUserInfo s_inst;

    public static UIUserInfo GetInst() { return s_inst; }

    /// <summary>
    /// Serialized references into the panel's own hierarchy. InitString, SetDeckData and
    /// MasterInfoShow look up named children under these, so renaming a child in the prefab breaks
    /// those lookups.
    /// </summary>
    public Transform Top;
    public Transform Center;
    public Transform Bottom;
    /// <summary>
    /// Team tab buttons, indexed by team. SetBtnImage disables the entry whose index equals
    /// iSelectTeam.
    /// </summary>
    public Transform[] Btns;
    public Transform MasterBtn;
    /// <summary>
    /// One button per hero slot. SetDeckData shows entry i only when slot i holds a hero.
    /// </summary>
    public Transform[] HeroBtn;

    /// <summary>
    /// Selected team index (0 to 2, set by the One/Two/Three buttons). For the local user Start
    /// reads it from the saved options. For another user it stays at its default of 0 until a tab
    /// is clicked.
    /// </summary>
    private int iSelectTeam;
    /// <summary>
    /// Master model. It is created once and kept across team switches, and only OnDestroy removes
    /// it.
    /// </summary>
    private GameObject newMaster;
    /// <summary>
    /// Hero models by slot (four entries, allocated in Start). A null entry means that slot is
    /// empty.
    /// </summary>
    private GameObject[] newHeros;
    /// <summary>
    /// The "point" child of Center. Its children "0" to "3" hold the hero models and their info
    /// bars, and its "Master" child holds the master model.
    /// </summary>
    private Transform Point;
    /// <summary>
    /// Runtime object carrying the attribute mesh. SetValueInfo rebuilds it on every deck refresh,
    /// and OnDisable destroys it.
    /// </summary>
    private GameObject myObject;
    /// <summary>
    /// Cached play_info2 object that lives outside this panel. MasterInfoShow finds it once by path
    /// and then reuses it.
    /// </summary>
    private GameObject play_info2;

    /// <summary>
    /// True while the master skill view replaces the normal info. OnClick ignores hero clicks in
    /// this state, and Back closes this view instead of the panel.
    /// </summary>
    private bool isShowMasterInfo;
    /// <summary>
    /// Chooses the data source for every lookup: the local user's decks and options when true, or
    /// OtherUserInfoData when false.
    /// </summary>
    private bool isMyInfo;

    /// <summary>
    /// Lazily creates the panel. Instantiating the active prefab runs OnEnable, which assigns
    /// s_inst, and that is why the getter can return s_inst right after instantiating.
    /// CFunc.UIChildAttach places the new object, and it is then reset to zero position and unit
    /// scale.
    /// </summary>
    static UIUserInfo Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("UI/UIUserInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                obj.name = "UIUserInfo";
                CFunc.UIChildAttach(obj);
                obj.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                obj.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Opens or closes the panel. Opening goes through Inst, so a second call reuses the existing
    /// instance and only updates isMyInfo. Start has not run yet at that point, so the flag is in
    /// place before the first fill. Closing does nothing when no instance exists.
    /// </summary>
    public static void SetActive(bool bActive, bool isMyInfo = false)
    {
        UIUserInfo inst = null;

        if (bActive)
        {
            inst = Inst;
            inst.isMyInfo = isMyInfo;
        }
        else
        {
            inst = s_inst;
            if (inst)
            {
                // Deactivating first triggers OnDisable right away, which clears s_inst and
                // destroys the mesh object. Destroy itself takes effect later and then runs
                // OnDestroy for the models.
                if (inst.gameObject.activeSelf)
                    inst.gameObject.SetActive(false);

                GameObject.Destroy(inst.gameObject);
            }
        }

        return;
    }

    /// <summary>
    /// Publishes this instance and switches CFunc into user-info UI mode, which OnDisable turns off
    /// again.
    /// </summary>
    void OnEnable()
    {
        s_inst = this;
        CFunc.UserInfoUIMode(true);
    }

    /// <summary>
    /// DestroyImmediate removes the mesh object now instead of at frame end. s_inst is cleared
    /// last, so GetActive and Inst treat the panel as gone from here on.
    /// </summary>
    void OnDisable()
    {
        if (myObject != null)
        {
            DestroyImmediate(myObject);
        }

        // User-info UI mode is switched off only when the UI manager reports a stacked menu.
        if (CFunc.GetUICM().IsInStackMenu)
        {
            CFunc.UserInfoUIMode(false);
        }

        s_inst = null;
    }

    /// <summary>
    /// Releases the master and hero models. newHeros is nulled so a later pass cannot touch
    /// destroyed entries.
    /// </summary>
    void OnDestroy()
    {
        if (newMaster)
        {
            Destroy(newMaster);
        }

        if (null != newHeros)
        {
            for (int i = 0; i < newHeros.Length; ++i)
            {
                Destroy(newHeros[i]);
            }
            newHeros = null;
        }
    }

    /// <summary>
    /// Clears the previous team before a rebuild. It destroys the hero models and the "UIHeroInfo"
    /// bars under point children "0" to "3". DestroyImmediate matters here: CreateSlotUIHero
    /// parents new children under the same points in the same call, and OnClick reads GetChild(0),
    /// so a deferred destroy would leave the old children in front.
    /// </summary>
    void ResetCharacter()
    {
        if (null != newHeros)
        {
            for (int i = 0; i < newHeros.Length; ++i)
            {
                DestroyImmediate(newHeros[i]);
            }
        }

        for (int i = 0; i < 4; ++i)
        {
            if (Center.FindChild("point").FindChild(i.ToString()).FindChild("UIHeroInfo"))
                DestroyImmediate(Center.FindChild("point").FindChild(i.ToString()).FindChild("UIHeroInfo").gameObject);
        }
    }

    /// <summary>
    /// Returns false when no panel exists. Otherwise it returns the panel object's own active flag.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null) return false;
        return s_inst.gameObject.activeSelf;
    }

    // Use this for initialization
    void Start()
    {
        // Point and newHeros must be set before SetDeckData, which writes into both. SetDeckData
        // also creates myObject, which MasterInfoShow then toggles, so this order of calls has to
        // stay.
        Point = Center.FindChild("point");
        newHeros = new GameObject[4];

        if (isMyInfo)
        {
            iSelectTeam = CFunc.GetOption().BattleTeam;
        }

        InitString();
        SetDeckData();
        SetBtnImage();

        // isShowMasterInfo starts false, so the first show displays the info, class and bottom
        // sections and hides the master skill view.
        MasterInfoShow(isShowMasterInfo);
    }

    /// <summary>
    /// Fills every static text and the header for whichever user is shown. It also loads the
    /// master's active-skill icons and texts and the four passive buff descriptions. A value of -1
    /// marks an empty skill or buff slot.
    /// </summary>
    void InitString()
    {
        Top.FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_1200");

        Transform TopName = Top.FindChild("TopName");
        Texture spTex = null;

        Transform Infos = Top.FindChild("Infos");

        MasterData.MasterInfo mInfo;


        if (isMyInfo)
        {
            // The nation number is appended after a literal "0". For example, nation 3 gives
            // sprite "select_Country_icon03".
            TopName.FindChild("Nation").GetComponent<UISprite>().spriteName = string.Format("select_Country_icon0{0}", SingletonMono<Managers>.I.UserInfo.Nation);

            if (SingletonMono<Managers>.I.UserInfo.IsGuild)
            {
                // Each guild mark is a texture loaded by mark number under Image/Guild. MarkB is
                // drawn at depth 30, and both marks are scaled to 0.8 after MakePixelPerfect so
                // they keep their native aspect.
                spTex = Resources.Load("Image/Guild/MarkB" + SingletonMono<Managers>.I.Guild.MyGuild.MarkB, typeof(Texture)) as Texture;
                TopName.FindChild("MarkB").GetComponent<UITexture>().mainTexture = spTex;
                TopName.FindChild("MarkB").GetComponent<UITexture>().MakePixelPerfect();
                TopName.FindChild("MarkB").GetComponent<UITexture>().depth = 30;
                TopName.FindChild("MarkB").transform.localScale = new Vector3(0.8f, 0.8f, 1);

                spTex = Resources.Load("Image/Guild/MarkA" + SingletonMono<Managers>.I.Guild.MyGuild.MarkA, typeof(Texture)) as Texture;
                TopName.FindChild("MarkA").GetComponent<UITexture>().mainTexture = spTex;
                TopName.FindChild("MarkA").GetComponent<UITexture>().MakePixelPerfect();
                TopName.FindChild("MarkA").transform.localScale = new Vector3(0.8f, 0.8f, 1);
            }
            else
            {
                // Without a guild both mark objects are hidden, not just left without a texture.
                TopName.FindChild("MarkB").gameObject.SetActive(false);
                TopName.FindChild("MarkA").gameObject.SetActive(false);
            }

            // Produces text like "Lv.25" followed by a space and the nickname.
            TopName.FindChild("name").GetComponent<UILabel>().text = string.Format("Lv.{0} {1}", SingletonMono<Managers>.I.UserInfo.UserLevel, SingletonMono<Managers>.I.UserInfo.NickName);


            // Infos


            Infos.FindChild("Fame").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.ReputationPoint.ToString();
            Infos.FindChild("BP").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.DuelScore.ToString();
            Infos.FindChild("Like").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.LikeCount.ToString();


            // Rank and percent come from the previous duel standing. A user who did not take part
            // sees "--" in both fields.
            if (SingletonMono<Managers>.I.UserInfo.IsDuelJoin)
            {
                Infos.FindChild("DualRank").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.BeforeDuelRanking.ToString();

                // Only the Korean language gets the Text_1089 suffix after the rank number.
                if (LangData.lType == EUtil.Language.Korean)
                {
                    Infos.FindChild("DualRank").GetComponent<UILabel>().text += LangData.Get("Text_1089");
                }

                // Text_905 is a format string, and the duel percent fills its first placeholder.
                Infos.FindChild("DualPercent").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_905"), SingletonMono<Managers>.I.UserInfo.BeforeDuelPercent);
            }
            else
            {
                Infos.FindChild("DualRank").GetComponent<UILabel>().text = "--";
                Infos.FindChild("DualPercent").GetComponent<UILabel>().text = "--";
            }

            // GetMasterInfo returns a nullable value, and .Value is taken directly, so the
            // selected master index must exist in MasterData.
            mInfo = MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex).Value;
        }
        else
        {
            // This mirrors the local-user branch but reads every field from OtherUserInfoData. The
            // guild marks also come from that data, not from the local guild manager.
            TopName.FindChild("Nation").GetComponent<UISprite>().spriteName = string.Format("select_Country_icon0{0}", SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.Nation);

            if (SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.IsGuild)
            {
                spTex = Resources.Load("Image/Guild/MarkB" + SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.MarkB, typeof(Texture)) as Texture;
                TopName.FindChild("MarkB").GetComponent<UITexture>().mainTexture = spTex;
                TopName.FindChild("MarkB").GetComponent<UITexture>().MakePixelPerfect();
                TopName.FindChild("MarkB").GetComponent<UITexture>().depth = 30;
                TopName.FindChild("MarkB").transform.localScale = new Vector3(0.8f, 0.8f, 1);

                spTex = Resources.Load("Image/Guild/MarkA" + SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.MarkA, typeof(Texture)) as Texture;
                TopName.FindChild("MarkA").GetComponent<UITexture>().mainTexture = spTex;
                TopName.FindChild("MarkA").GetComponent<UITexture>().MakePixelPerfect();
                TopName.FindChild("MarkA").transform.localScale = new Vector3(0.8f, 0.8f, 1);
            }
            else
            {
                TopName.FindChild("MarkB").gameObject.SetActive(false);
                TopName.FindChild("MarkA").gameObject.SetActive(false);
            }


            TopName.FindChild("name").GetComponent<UILabel>().text = string.Format("Lv.{0} {1}", SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.level, SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.nickname);

            Infos.FindChild("Fame").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.ReputationPoint.ToString();
            Infos.FindChild("BP").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.DuelScore.ToString();
            Infos.FindChild("Like").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.LikeCount.ToString();

            // Here the flag for a previous duel is IsBoforeDuelJoin, and the rank and percent are
            // DuelRank and DuelPercent of the other user's data.
            if (SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.IsBoforeDuelJoin)
            {
                Infos.FindChild("DualRank").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.DuelRank.ToString();

                if (LangData.lType == EUtil.Language.Korean)
                {
                    Infos.FindChild("DualRank").GetComponent<UILabel>().text += LangData.Get("Text_1089");
                }

                Infos.FindChild("DualPercent").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_905"), SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.DuelPercent);
            }
            else
            {
                Infos.FindChild("DualRank").GetComponent<UILabel>().text = "--";
                Infos.FindChild("DualPercent").GetComponent<UILabel>().text = "--";
            }


            mInfo = MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.masterIndex).Value;
        }


        TopName.FindChild("NationText").GetComponent<UILabel>().text = LangData.Get("Text_904");
        TopName.FindChild("GuildText").GetComponent<UILabel>().text = LangData.Get("Text_28");
        Infos.FindChild("LikeText").GetComponent<UILabel>().text = LangData.Get("Text_910");
        Infos.FindChild("BPText").GetComponent<UILabel>().text = LangData.Get("Text_567");
        Infos.FindChild("FameText").GetComponent<UILabel>().text = LangData.Get("Text_564");
        Infos.FindChild("DualText").GetComponent<UILabel>().text = LangData.Get("Text_629");


        Transform MasterInfo = Top.FindChild("MasterInfo");

        Transform PassiveLabel = MasterInfo.FindChild("Passive");
        Transform ActiveLabel = MasterInfo.FindChild("Active");

        PassiveLabel.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_109");
        ActiveLabel.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_106");

        // Active skill slot 1 shows its icon and shows name and text only when SkillData knows the
        // index. When the index is -1, the icon and frame sprite are hidden and both texts are
        // emptied.
        if (mInfo.ActiveSkillIndex1 != -1)
        {
            UITexture tex = ActiveLabel.FindChild("SkillBox1").FindChild("Texture").GetComponent<UITexture>();
            tex.gameObject.SetActive(true);
            spTex = Resources.Load("Image/MasterSkill/" + mInfo.ActiveSkillIcon1, typeof(Texture)) as Texture;
            tex.mainTexture = spTex;

            SkillData.SkillInfo? skill = SkillData.I.GetSkill(mInfo.ActiveSkillIndex1);
            if (skill.HasValue)
            {
                ActiveLabel.FindChild("SkillName1").GetComponent<UILabel>().text = LangData.Get(skill.Value.SkillName);
                ActiveLabel.FindChild("SkillText1").GetComponent<UILabel>().text = LangData.Get(skill.Value.SkillContent);
            }
        }
        else
        {
            ActiveLabel.FindChild("SkillBox1").FindChild("Texture").gameObject.SetActive(false);
            ActiveLabel.FindChild("SkillSprite1").gameObject.SetActive(false);
            ActiveLabel.FindChild("SkillName1").GetComponent<UILabel>().text = string.Empty;
            ActiveLabel.FindChild("SkillText1").GetComponent<UILabel>().text = string.Empty;
        }

        // Same handling as slot 1 for the second active skill, using the objects suffixed with 2.
        if (mInfo.ActiveSkillIndex2 != -1)
        {
            UITexture tex = ActiveLabel.FindChild("SkillBox2").FindChild("Texture").GetComponent<UITexture>();
            tex.gameObject.SetActive(true);
            spTex = Resources.Load("Image/MasterSkill/" + mInfo.ActiveSkillIcon2, typeof(Texture)) as Texture;
            tex.mainTexture = spTex;

            SkillData.SkillInfo? skill = SkillData.I.GetSkill(mInfo.ActiveSkillIndex2);
            if (skill.HasValue)
            {
                ActiveLabel.FindChild("SkillName2").GetComponent<UILabel>().text = LangData.Get(skill.Value.SkillName);
                ActiveLabel.FindChild("SkillText2").GetComponent<UILabel>().text = LangData.Get(skill.Value.SkillContent);
            }
        }
        else
        {
            ActiveLabel.FindChild("SkillBox2").FindChild("Texture").gameObject.SetActive(false);
            ActiveLabel.FindChild("SkillSprite2").gameObject.SetActive(false);
            ActiveLabel.FindChild("SkillName2").GetComponent<UILabel>().text = string.Empty;
            ActiveLabel.FindChild("SkillText2").GetComponent<UILabel>().text = string.Empty;
        }


        // Passive labels are named Skill1 to Skill4, so buff i maps to label i+1. For example,
        // Buffs[0] fills "Skill1". A buff index of -1 leaves its label empty.
        for (int i = 0; i < 4; ++i)
        {
            UILabel label = PassiveLabel.FindChild(string.Format("Skill{0}", i + 1)).GetComponent<UILabel>();

            if (mInfo.Buffs[i] != -1)
            {
                BuffData.BuffInfo? buff = BuffData.I.GetBuffInfo(mInfo.Buffs[i]);
                label.text = LangData.GetBuff(buff.Value.Desc);
            }
            else
            {
                label.text = string.Empty;
            }
        }

        // Labels 0 to 4 of the Class block name the five attributes that are later drawn in the
        // mesh.
        Transform ClassInfo = Center.FindChild("Class");

        ClassInfo.FindChild("Label0").GetComponent<UILabel>().text = LangData.Get("Text_99");
        ClassInfo.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_100");
        ClassInfo.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_101");
        ClassInfo.FindChild("Label3").GetComponent<UILabel>().text = LangData.Get("Text_102");
        ClassInfo.FindChild("Label4").GetComponent<UILabel>().text = LangData.Get("Text_1179");

        MasterInfo.FindChild("MasterInfoCloseBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_490");

        Bottom.FindChild("OneBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1193");
        Bottom.FindChild("TwoBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1194");
        Bottom.FindChild("ThreeBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1195");
    }
    /// <summary>
    /// Rebuilds everything that depends on the selected team. It redraws the attribute mesh, clears
    /// and respawns up to four hero models, counts them, shows the rank sprite and the leader
    /// skill, and creates the master model on the first call only. It runs from Start and from each
    /// team tab click.
    /// </summary>
    void SetDeckData()
    {
        SetValueInfo();

        ResetCharacter();

        for (int i = 0; i < HeroBtn.Length; ++i)
        {
            HeroBtn[i].gameObject.SetActive(false);
        }

        int iCnt = 0;
        UserManager.HeroInfo leaderMob = null;

        for (int i = 0; i < newHeros.Length; ++i)
        {
            newHeros[i] = null;
        }

        if (isMyInfo)
        {
            // Local decks are read slot by slot for the current SelectDeck and team. Each model is
            // named after its MobAccountID, and OnClick later parses that name to find the hero
            // again.
            for (int i = 0; i < 4; ++i)
            {
                UserManager.HeroInfo hero = SingletonMono<Managers>.I.UserInfo.GetHero(CFunc.GetUICM().SelectDeck, iSelectTeam, i);

                if (hero != null)
                {
                    bool leader = SingletonMono<Managers>.I.UserInfo.CheckSlotLeaderMob(CFunc.GetUICM().SelectDeck, iSelectTeam, hero.MobAccountID);

                    if (leader)
                    {
                        leaderMob = hero;
                        leader = true;
                    }

                    MobData.MobInfo mobInfo = MobData.I.GetMobInfo(hero.MobIndex).Value;
                    // Slot numbers are passed one-based, because CreateSlotUIHero subtracts 1 to
                    // pick the point child. For example, i = 2 gives MobSlot 3 and point "2".
                    newHeros[i] = CreateSlotUIHero(hero.MobLevel, mobInfo.Index, (EUtil.MobSlot)(i + 1), leader);
                    newHeros[i].name = hero.MobAccountID.ToString();

                    HeroBtn[i].gameObject.SetActive(true);

                    ++iCnt;
                }
            }
        }
        else
        {
            // For another user the team's heros array is walked directly, and the leader is found
            // by comparing each hero with the team's leaderMobAccountID.
            for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.deckInfos[iSelectTeam].heros.Length; ++i)
            {
                UserManager.HeroInfo hero = SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.deckInfos[iSelectTeam].heros[i];

                if (hero != null)
                {
                    bool leader = false;

                    if (SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.deckInfos[iSelectTeam].leaderMobAccountID == hero.MobAccountID)
                    {
                        leaderMob = hero;
                        leader = true;
                    }

                    MobData.MobInfo mobInfo = MobData.I.GetMobInfo(hero.MobIndex).Value;
                    newHeros[i] = CreateSlotUIHero(hero.MobLevel, mobInfo.Index, (EUtil.MobSlot)(i + 1), leader);
                    newHeros[i].name = hero.MobAccountID.ToString();

                    HeroBtn[i].gameObject.SetActive(true);

                    ++iCnt;
                }
            }
        }

        // With no heroes, the leader skill line, class label, rating sprite and attribute mesh are
        // all hidden.
        if (iCnt <= 0)
        {
            Bottom.FindChild("LeaderSkillDesc").gameObject.SetActive(false);
            Center.FindChild("Class").FindChild("class").gameObject.SetActive(false);
            Center.FindChild("Class").FindChild("rating").gameObject.SetActive(false);
            myObject.SetActive(false);
        }
        else
        {
            Bottom.FindChild("LeaderSkillDesc").gameObject.SetActive(true);
            Center.FindChild("Class").gameObject.SetActive(true);

            float fAttPower = 0;
            float fSpeedPower = 0;
            float fDefeatPower = 0;
            float fHpPower = 0;
            float fBreakPower = 0;

            myObject.SetActive(true);

            if (isMyInfo)
            {
                // The five attribute totals are fetched again here because SetValueInfo keeps its
                // own copies local. The rank sprite name comes from CFunc.GetRank applied to those
                // five values.
                SingletonMono<Managers>.I.UserInfo.GetAttributeTeamValue(CFunc.GetUICM().SelectDeck, iSelectTeam, out fAttPower, out fSpeedPower,
                                                                         out fDefeatPower, out fHpPower, out fBreakPower);
            }
            else
            {
                SingletonMono<Managers>.I.UserInfo.GetAttributeTeamValue(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData, iSelectTeam, out fAttPower, out fSpeedPower,
                                                                         out fDefeatPower, out fHpPower, out fBreakPower);
            }

            string sRank = CFunc.GetRank(fAttPower, fSpeedPower, fDefeatPower, fHpPower, fBreakPower);

            Center.FindChild("Class").FindChild("rating").gameObject.SetActive(true);
            Center.FindChild("Class").FindChild("rating").GetComponent<UISprite>().spriteName = sRank;
            Center.FindChild("Class").FindChild("rating").GetComponent<UISprite>().MakePixelPerfect();

            Center.FindChild("Class").FindChild("class").gameObject.SetActive(true);
            Center.FindChild("Class").FindChild("class").GetComponent<UILabel>().text = "CLASS";

            // The leader's LeaderSkillIndex is looked up as a buff. When a description exists it
            // is shown after the Text_117 prefix. When no buff exists, Text_118 is shown instead.
            MobData.MobInfo? mobInfo = MobData.I.GetMobInfo(leaderMob.MobIndex);
            BuffData.BuffInfo? buff = BuffData.I.GetBuffInfo(mobInfo.Value.LeaderSkillIndex);

            if (buff.HasValue)
            {
                Bottom.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>()
                      .Set(string.Format("{0} {1}", LangData.Get("Text_117"), LangData.GetBuff(buff.Value.Desc)));
            }
            else
            {
                Bottom.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(LangData.Get("Text_118"));
            }
        }

        // The master model is built only once. Team switches do not change the master, so it is
        // kept.
        if (newMaster == null)
        {
            MasterData.MasterInfo mInfo;
            if (isMyInfo)
            {
                mInfo = MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex).Value;
            }
            else
            {
                mInfo = MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.masterIndex).Value;
            }

            newMaster = (GameObject)GameObject.Instantiate(Resources.Load(CFunc.SetString("Player/" + mInfo.Resources), typeof(GameObject)));

            // Children already under the Master point are cleared before the new model is parented
            // there.
            foreach (Transform child in Point.FindChild("Master"))
            {
                DestroyImmediate(child);
            }

            newMaster.transform.parent = Point.FindChild("Master");

            // The model is set up for UI display, moved to the UI layer and scaled to 50. Its
            // collider is turned off.
            newMaster.GetComponent<Player>().UIInit(mInfo.Resources, 0, mInfo.Texture, string.Empty);
            CFunc.SetChildLayer(newMaster, LayerMask.NameToLayer("UI"));
            newMaster.transform.localScale = new Vector3(50, 50, 50);
            newMaster.GetComponent<CapsuleCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Spawns one hero model and its info bar under the point child for the given slot and returns
    /// the model. It returns null when MobData has no entry for the index. The model is parented
    /// before the bar, so it is child 0 of that point, which OnClick relies on.
    /// </summary>
    public GameObject CreateSlotUIHero(int level, int iMobIndex, EUtil.MobSlot eSlotNum, bool leader)
    {
        MobData.MobInfo? mInfo = MobData.I.GetMobInfo(iMobIndex);

        if (mInfo == null)
            return null;

        GameObject newHeroUI = (GameObject)GameObject.Instantiate(Resources.Load(CFunc.SetString("Mob/", mInfo.Value.imageName), typeof(GameObject)));
        newHeroUI.tag = "MyMob";
        CFunc.SetChildLayer(newHeroUI, LayerMask.NameToLayer("UI"));
        // Every particle system under the model is switched off for the UI view.
        ParticleSystem[] comp = newHeroUI.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < comp.Length; ++i)
        {
            comp[i].gameObject.SetActive(false);
        }

        GameObject newHPBar = (GameObject)GameObject.Instantiate(Resources.Load("UI/UIHeroInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity);
        int num = (int)(eSlotNum - 1);
        newHeroUI.transform.parent = Point.FindChild(num.ToString());
        // The bar is named "UIHeroInfo" so that ResetCharacter can find and remove it later.
        newHPBar.name = "UIHeroInfo";
        newHPBar.transform.parent = Point.FindChild(num.ToString());
        newHPBar.gameObject.transform.localPosition = Vector3.zero;
        newHPBar.gameObject.transform.localScale = Vector3.one;
        newHPBar.GetComponent<UIHeroInfo>().Init(newHeroUI, 210.0f, LangData.Get(mInfo.Value.Name), mInfo.Value.Rating, level, true, leader);
        // The bar is tilted 25 degrees on X, and the model is scaled to 40 in the idle stand
        // animation with its collider disabled.
        newHPBar.transform.localRotation = Quaternion.Euler(new Vector3(25, 0, 0));

        newHeroUI.transform.localPosition = Vector3.zero;
        newHeroUI.GetComponent<Body>().UISetup(false, eSlotNum, mInfo.Value, level, true);
        newHeroUI.GetComponent<Body>().AnimCtrl.PlayOrder(EUtil.EOrderType.Stand);
        newHeroUI.transform.localScale = new Vector3(40, 40, 40);
        newHeroUI.GetComponent<CapsuleCollider>().enabled = false;

        return newHeroUI;
    }

    /// <summary>
    /// Returns the master to "BattleStand" and every existing hero to the stand order. newMaster
    /// must already exist when this is called.
    /// </summary>
    void ResetAni()
    {
        newMaster.GetComponent<Player>().SetAni("BattleStand");
        for (int i = 0; i < newHeros.Length; ++i)
        {
            if (newHeros[i] != null)
            {
                newHeros[i].GetComponent<Body>().AnimCtrl.PlayOrder(EUtil.EOrderType.Stand);
            }
        }
    }

    /// <summary>
    /// Disables the tab of the current team and enables the others. For example, with team 1
    /// selected, Btns[1] is disabled and Btns[0] and Btns[2] are enabled.
    /// </summary>
    void SetBtnImage()
    {
        for (int i = 0; i < Btns.Length; ++i)
        {
            Btns[i].GetComponent<UIButton>().isEnabled = (iSelectTeam != i);
        }
    }

    /// <summary>
    /// Dispatches on the name of the button that fired. Each team tab stores the new team and, for
    /// the local user only, saves it with the current BattleDeck. It then refreshes the tabs and
    /// the deck. The close button leaves the master skill view.
    /// </summary>
    public void OnBtnClick()
    {
        if (UIButton.current.name.Equals("OneBtn"))
        {
            iSelectTeam = 0;

            if (isMyInfo)
            {
                CFunc.GetOption().SaveBattleDeckTeam(CFunc.GetOption().BattleDeck, 0);
            }
            SetBtnImage();
            SetDeckData();
        }
        else if (UIButton.current.name.Equals("TwoBtn"))
        {
            iSelectTeam = 1;

            if (isMyInfo)
            {
                CFunc.GetOption().SaveBattleDeckTeam(CFunc.GetOption().BattleDeck, 1);
            }

            SetBtnImage();
            SetDeckData();
        }
        else if (UIButton.current.name.Equals("ThreeBtn"))
        {
            iSelectTeam = 2;

            if (isMyInfo)
            {
                CFunc.GetOption().SaveBattleDeckTeam(CFunc.GetOption().BattleDeck, 2);
            }

            SetBtnImage();
            SetDeckData();
        }
        else if (UIButton.current.name.Equals("MasterInfoCloseBtn"))
        {
            MasterInfoShow(false);
        }
    }

    /// <summary>
    /// Switches between the normal info layout and the master skill view by toggling each section
    /// to the opposite of the master view. It also toggles the attribute mesh and the external
    /// play_info2 object, so myObject must exist before the first call.
    /// </summary>
    void MasterInfoShow(bool isShow)
    {
        isShowMasterInfo = isShow;

        Top.FindChild("Infos").gameObject.SetActive(!isShow);
        Bottom.gameObject.SetActive(!isShow);
        Center.FindChild("Class").gameObject.SetActive(!isShow);
        Top.FindChild("MasterInfo").gameObject.SetActive(isShow);

        myObject.SetActive(!isShow);

        if (play_info2 == null)
            play_info2 = GameObject.Find("3DUI").transform.FindChild("player_info").FindChild("play_info2").gameObject;

        play_info2.SetActive(!isShow);

    }

    /// <summary>
    /// Opens the hero detail popup for a clicked slot, or the master skill view. Hero clicks are
    /// ignored while the master view is open.
    /// </summary>
    public void OnClick()
    {
        if (isShowMasterInfo)
            return;

        if (UIButton.current.name.Equals("Btn0"))
        {
            // Child 0 of the slot point is the hero model, whose name is the MobAccountID set in
            // SetDeckData. For the local user the hero is looked up by that ID; otherwise it is
            // found in the other user's selected team.
            int mobID = int.Parse(Point.FindChild("0").GetChild(0).transform.gameObject.name);

            if (isMyInfo)
            {
                UserManager.HeroInfo hero = SingletonMono<Managers>.I.UserInfo.GetHero(mobID);
                UIPopupInfo.SetActive(true, UIPopupInfo.InfoState.My, UICardList.SlotState.UserInfo, 0, iSelectTeam, hero);
            }
            else
            {
                UserManager.HeroInfo hero = GetHero(mobID);
                UIPopupInfo.SetActive(true, UIPopupInfo.InfoState.Other, UICardList.SlotState.UserInfo, 0, iSelectTeam, hero);
            }
        }
        else if (UIButton.current.name.Equals("Btn1"))
        {
            int mobID = int.Parse(Point.FindChild("1").GetChild(0).transform.gameObject.name);

            if (isMyInfo)
            {
                UserManager.HeroInfo hero = SingletonMono<Managers>.I.UserInfo.GetHero(mobID);
                UIPopupInfo.SetActive(true, UIPopupInfo.InfoState.My, UICardList.SlotState.UserInfo, 0, iSelectTeam, hero);
            }
            else
            {
                UserManager.HeroInfo hero = GetHero(mobID);
                UIPopupInfo.SetActive(true, UIPopupInfo.InfoState.Other, UICardList.SlotState.UserInfo, 0, iSelectTeam, hero);
            }
        }
        else if (UIButton.current.name.Equals("Btn2"))
        {
            int mobID = int.Parse(Point.FindChild("2").GetChild(0).transform.gameObject.name);

            if (isMyInfo)
            {
                UserManager.HeroInfo hero = SingletonMono<Managers>.I.UserInfo.GetHero(mobID);
                UIPopupInfo.SetActive(true, UIPopupInfo.InfoState.My, UICardList.SlotState.UserInfo, 0, iSelectTeam, hero);
            }
            else
            {
                UserManager.HeroInfo hero = GetHero(mobID);
                UIPopupInfo.SetActive(true, UIPopupInfo.InfoState.Other, UICardList.SlotState.UserInfo, 0, iSelectTeam, hero);
            }
        }
        else if (UIButton.current.name.Equals("Btn3"))
        {
            int mobID = int.Parse(Point.FindChild("3").GetChild(0).transform.gameObject.name);

            if (isMyInfo)
            {
                UserManager.HeroInfo hero = SingletonMono<Managers>.I.UserInfo.GetHero(mobID);
                UIPopupInfo.SetActive(true, UIPopupInfo.InfoState.My, UICardList.SlotState.UserInfo, 0, iSelectTeam, hero);
            }
            else
            {
                UserManager.HeroInfo hero = GetHero(mobID);
                UIPopupInfo.SetActive(true, UIPopupInfo.InfoState.Other, UICardList.SlotState.UserInfo, 0, iSelectTeam, hero);
            }
        }
        else if (UIButton.current.name.Equals("MasterBtn"))
        {
            MasterInfoShow(true);
        }
    }

    /// <summary>
    /// Linear search of the other user's currently selected team for a hero with the given account
    /// ID. It skips empty slots and returns null when nothing matches.
    /// </summary>
    UserManager.HeroInfo GetHero(int MobAccountID)
    {
        for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.deckInfos[iSelectTeam].heros.Length; ++i)
        {
            UserManager.HeroInfo hero = SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.deckInfos[iSelectTeam].heros[i];

            if (hero != null && MobAccountID == hero.MobAccountID)
            {
                return hero;
            }
        }

        return null;
    }

    /// <summary>
    /// Replaces the attribute mesh. The old object is destroyed at once, the team's five attribute
    /// values are fetched, and CFunc.CreateMesh builds a mesh from them, which gets the uivalue
    /// material. The result is parented under the scene object "InfoValue" at a fixed offset and
    /// turned 180 degrees on Y.
    /// </summary>
    void SetValueInfo()
    {
        if (myObject != null)
        {
            DestroyImmediate(myObject);
        }

        float fAttPower = 0;
        float fSpeedPower = 0;
        float fDefeatPower = 0;
        float fHpPower = 0;
        float fBreakPower = 0;

        if (isMyInfo)
        {
            SingletonMono<Managers>.I.UserInfo.GetAttributeTeamValue(CFunc.GetUICM().SelectDeck, iSelectTeam, out fAttPower, out fSpeedPower,
                                                                          out fDefeatPower, out fHpPower, out fBreakPower);
        }
        else
        {
            SingletonMono<Managers>.I.UserInfo.GetAttributeTeamValue(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData, iSelectTeam, out fAttPower, out fSpeedPower,
                                                                     out fDefeatPower, out fHpPower, out fBreakPower);
        }

        myObject = new GameObject();
        myObject.name = "PolygonTeamSetting";

        Mesh newMesh = new Mesh();
        MeshFilter meshFilter = myObject.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = myObject.AddComponent<MeshRenderer>();
        newMesh = CFunc.CreateMesh(0, fAttPower, fSpeedPower, fDefeatPower, fHpPower, fBreakPower);
        Material mat2 = Resources.Load(CFunc.SetString("Material/uivalue")) as Material;
        meshRenderer.material = mat2;
        meshFilter.mesh = newMesh;
        myObject.transform.parent = GameObject.Find("InfoValue").transform;
        myObject.transform.localPosition = new Vector3(29.75f, -3.1f, -2);
        myObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
    }

    /// <summary>
    /// Back handling. When the master skill view is open it closes only that view and returns
    /// false. Otherwise it returns true.
    /// </summary>
    public bool Back()
    {
        if (isShowMasterInfo)
        {
            MasterInfoShow(false);

            return false;
        }

        return true;
    }
}
