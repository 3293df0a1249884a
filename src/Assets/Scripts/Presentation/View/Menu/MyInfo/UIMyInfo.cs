/*
 * Shows the player's profile screen: top stats, nation and guild marks, the master model, and the
 * heroes of the three teams in the selected battle deck, each with a floating info label. It is
 * opened and closed through the static SetActive, which instantiates the prefab or tears it down.
 * Start fills the HUD, then UICharacterLoading spawns models and labels, then SetDeckData fills
 * the leader skill and class rating. The left and right slot buttons change _selectTeam, save it,
 * and play a camera clip. StartMove and EndMove switch the heroes between move and stand poses,
 * and EndMove refreshes the HUD for the new team. OnDisable destroys everything that was spawned.
 */
using UnityEngine;

public class UIMyInfo : MonoBehaviour
{

    /// <summary>
    /// Set only by OnEnable and cleared by OnDisable, so it is non-null only while an instance is
    /// enabled.
    /// </summary>
    private static UIMyInfo s_inst = null;

    /// <summary>
    /// Spawned models and labels are kept here so Delete can destroy them; the models are parented
    /// under the scene's character point, not under this UI.
    /// </summary>
    GameObject newMaster = null;
    GameObject newMasterInfo = null;
    GameObject[] emptyTexts = null;
    /// <summary>
    /// Indexed as team * 4 + slot, so the 12 entries created in Start cover 3 teams of 4 slots.
    /// </summary>
    GameObject[] newHeros = null;
    GameObject[] newHeroInfo = null;
    UIButton LeftSlotBtn;
    UIButton RightSlotBtn;

    Transform CharacterPoint;
    /// <summary>
    /// Team index ranges from 0 to 2; the slot buttons and camera offset depend on it.
    /// </summary>
    int _selectDeck = 0;
    int _selectTeam = 0;


    #region Instance func

    /// <summary>
    /// Instantiating an active prefab runs OnEnable at once, which assigns s_inst, so the getter
    /// can return s_inst right after creating the object.
    /// </summary>
    private static UIMyInfo Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject inst = Instantiate(Resources.Load("UI/UIMyInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                inst.name = "UIMyInfo";
                CFunc.UIChildAttach(inst);

                inst.gameObject.transform.localPosition = new Vector3(0, 0, -20);
                inst.gameObject.transform.localScale = Vector3.one;
            }

            return s_inst;
        }
    }

    public static UIMyInfo GetInst()
    {
        return s_inst;
    }

    private void OnEnable()
    {
        s_inst = this;
    }

    /// <summary>
    /// Deactivating before Destroy makes OnDisable run immediately, which clears s_inst and removes
    /// the spawned models, because Destroy itself only takes effect at the end of the frame.
    /// </summary>
    public static void SetActive(bool bActive)
    {
        UIMyInfo _inst = null;

        if (bActive)
        {
            _inst = Inst;
        }

        else
        {
            _inst = s_inst;

            if (_inst)
            {
                if (_inst.gameObject.activeSelf)
                    _inst.gameObject.SetActive(false);

                Destroy(_inst.gameObject);
            }
        }
    }

    /// <summary>
    /// Both slot buttons are hidden while heroes play the move order, so the team cannot change
    /// again mid-transition.
    /// </summary>
    public void StartMove()
    {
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

    public void EndMove()
    {
        // These restore the same button rules UICharacterLoading applies: no right button on team
        // 2 and no left button on team 0.
        RightSlotBtn.gameObject.SetActive(_selectTeam != 2);
        LeftSlotBtn.gameObject.SetActive(_selectTeam != 0);

        for (int i = 0; i < newHeros.Length; i++)
        {
            if (newHeros[i] != null)
            {
                Body body = newHeros[i].GetComponent<Body>();

                body.AnimCtrl.PlayOrder(EUtil.EOrderType.Stand);
            }
        }

        // Refreshes the leader skill and class rating for the team that is now selected.
        SetDeckData();
    }

    public void SetDeckData()
    {
        Transform BottomHud = transform.FindChild("Bottom");
        Transform CenterHUD = transform.FindChild("CenterHUD");

        // The leader hero decides the whole HUD branch; with no leader, the leader skill and class
        // widgets are hidden.
        UserManager.HeroInfo leaderHero = SingletonMono<Managers>.I.UserInfo.GetLeaderHero(CFunc.GetUICM().SelectDeck, _selectTeam);

        if (leaderHero != null)
        {
            BottomHud.FindChild("LeaderSkillDesc").gameObject.SetActive(true);
            CenterHUD.FindChild("Class").gameObject.SetActive(true);

            float AttostackPoint = 0;
            float DefstackPoint = 0;
            float HelpstackPoint = 0;
            float RecstackPoint = 0;
            float SecstackPoint = 0;

            // Team totals for the five attributes are combined by CFunc.GetRank into a rank
            // string, which is used directly as the rating sprite name.
            SingletonMono<Managers>.I.UserInfo.GetAttributeTeamValue(

            CFunc.GetUICM().SelectDeck,
            _selectTeam,
            out AttostackPoint,
            out DefstackPoint,
            out HelpstackPoint,
            out RecstackPoint,
            out SecstackPoint);

            string classRank = CFunc.GetRank(AttostackPoint, DefstackPoint, HelpstackPoint, RecstackPoint, SecstackPoint);

            CenterHUD.FindChild("Class").FindChild("rating").gameObject.SetActive(true);
            CenterHUD.FindChild("Class").FindChild("rating").GetComponent<UISprite>().spriteName = classRank;
            CenterHUD.FindChild("Class").FindChild("rating").GetComponent<UISprite>().MakePixelPerfect();
            CenterHUD.FindChild("Class").FindChild("class").gameObject.SetActive(true);
            CenterHUD.FindChild("Class").FindChild("class").GetComponent<UILabel>().text = "CLASS";

            MobData.MobInfo? leaderMobInfo = MobData.I.GetMobInfo(leaderHero.MobIndex);
            // The leader mob's LeaderSkillIndex selects the buff whose description is shown; with
            // no buff, the Text_118 string is shown.
            BuffData.BuffInfo? leaderBuffData = BuffData.I.GetBuffInfo(leaderMobInfo.Value.LeaderSkillIndex);

            if (leaderBuffData != null)
            {
                string partyStr = string.Format("{0} {1}", LangData.Get("Text_117"), LangData.GetBuff(leaderBuffData.Value.Desc));

                BottomHud.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(partyStr);
            }
            else
            {
                BottomHud.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(LangData.Get("Text_118"));
            }
        }
        else
        {
            transform.FindChild("Bottom").FindChild("LeaderSkillDesc").gameObject.SetActive(false);
            transform.FindChild("CenterHUD").FindChild("Class").FindChild("class").gameObject.SetActive(false);
            transform.FindChild("CenterHUD").FindChild("Class").FindChild("rating").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns false when no instance exists, and otherwise the active state of the live instance.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null)
        {
            return false;
        }
        else
        {
            return s_inst.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Clearing s_inst first means a later SetActive(true) builds a fresh instance instead of
    /// reusing this one.
    /// </summary>
    private void OnDisable()
    {

        s_inst = null;

        Delete();
    }

    /// <summary>
    /// Each array is checked for null, so running this before Start has created the arrays, or
    /// twice in a row, is harmless.
    /// </summary>
    void Delete()
    {
        if (newMaster)
            Destroy(newMaster);

        if (newMasterInfo)
            Destroy(newMasterInfo);

        if (newHeros != null)
        {
            for (int i = 0; i < newHeros.Length; i++)
            {
                if (newHeros[i] != null)
                    Destroy(newHeros[i]);
            }

            newHeros = null;
        }

        if (newHeroInfo != null)
        {
            for (int i = 0; i < newHeroInfo.Length; i++)
            {
                if (newHeroInfo[i] != null)
                    Destroy(newHeroInfo[i]);
            }

            newHeros = null;
        }

        if (emptyTexts != null)
        {
            for (int i = 0; i < emptyTexts.Length; i++)
            {
                if (emptyTexts[i] != null)
                    Destroy(emptyTexts[i]);
            }

            emptyTexts = null;
        }
    }

    #endregion

    // Use this for initialization
    void Start()
    {
        // The arrays must exist before UICharacterLoading fills them, which is why they are
        // created first in Start.
        newHeros = new GameObject[12];
        newHeroInfo = new GameObject[12];
        emptyTexts = new GameObject[3];

        SingletonMono<Managers>.I.Sound.BgmSoundPlay(CM_SOUND.BGM_01_TITLE_THEME);

        LeftSlotBtn = transform.FindChild("CenterHUD").FindChild("LeftSlotBtn").GetComponent<UIButton>();
        RightSlotBtn = transform.FindChild("CenterHUD").FindChild("RightSlotBtn").GetComponent<UIButton>();

        Transform infos = transform.FindChild("TopHUD").FindChild("Infos");

        infos.FindChild("LikeText").GetComponent<UILabel>().text = LangData.Get("Text_910");
        infos.FindChild("BPText").GetComponent<UILabel>().text = LangData.Get("Text_567");
        infos.FindChild("FameText").GetComponent<UILabel>().text = LangData.Get("Text_564");

        infos.FindChild("Fame").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.ReputationPoint.ToString();
        infos.FindChild("BP").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.DuelScore.ToString();
        infos.FindChild("Like").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.LikeCount.ToString();

        infos.FindChild("DualText").GetComponent<UILabel>().text = LangData.Get("Text_931");
        
        // The duel rank shows only if the user joined duels; Korean text gets an extra suffix
        // string, and otherwise "--" is shown.
        if(SingletonMono<Managers>.I.UserInfo.IsDuelJoin)
        {
            infos.FindChild("DualRank").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.DuelRanking.ToString();
            if (LangData.lType == EUtil.Language.Korean)
                infos.FindChild("DualRank").GetComponent<UILabel>().text += LangData.Get("Text_1089");
        }
        else
        {
            infos.FindChild("DualRank").GetComponent<UILabel>().text = "--";
        }

        transform.FindChild("TopHUD").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_1200");

        Transform TopName = transform.FindChild("TopHUD").FindChild("TopName");

        // The sprite name uses the raw Nation value; for example, Nation 2 gives
        // "select_Country_icon02".
        TopName.FindChild("Nation").GetComponent<UISprite>().spriteName = string.Format("select_Country_icon0{0}", SingletonMono<Managers>.I.UserInfo.Nation);

        if (!SingletonMono<Managers>.I.UserInfo.IsGuild)
        {
            TopName.FindChild("MarkB").gameObject.SetActive(false);
            TopName.FindChild("MarkA").gameObject.SetActive(false);
        }
        else
        {
            // Guild marks are loaded by appending the MarkB and MarkA values to the resource path,
            // then scaled to 0.8.
            Texture MarkTexture = Resources.Load("Image/Guild/MarkB" + SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.MarkB, typeof(Texture)) as Texture;

            TopName.FindChild("MarkB").GetComponent<UITexture>().mainTexture = MarkTexture;
            TopName.FindChild("MarkB").GetComponent<UITexture>().MakePixelPerfect();
            TopName.FindChild("MarkB").GetComponent<UITexture>().depth = 30;

            TopName.FindChild("MarkB").transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);

            MarkTexture = Resources.Load("Image/Guild/MarkA" + SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.MarkA, typeof(Texture)) as Texture;

            TopName.FindChild("MarkA").GetComponent<UITexture>().mainTexture = MarkTexture;
            TopName.FindChild("MarkA").GetComponent<UITexture>().MakePixelPerfect();
            TopName.FindChild("MarkA").transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        }

        // Models must exist before SetDeckData runs, and both need the deck and team read in
        // UICharacterLoading.
        UICharacterLoading();
        SetDeckData();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Every button routes here, and the action is chosen by the name of the clicked button's
    /// GameObject.
    /// </summary>
    public void OnBtnClick()
    {
        if (UIButton.current.name.Equals("Mark"))
        {
            CFunc.GetUICM().SelectGuild = SingletonMono<Managers>.I.UserInfo.GuildIndex;
            CFunc.GetUICM().gType = EUtil.GetGuildType.My;
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildInfo, EUtil.MainUIMode.TopMenu);
        }
        else if (UIButton.current.name.Equals("Nation"))
        {
            // The text key uses Nation + 1; for example, Nation 0 reads "Nation_Name_001" and
            // "Nation_Desc_001".
            string mName = string.Format("Nation_Name_00{0}", SingletonMono<Managers>.I.UserInfo.Nation + 1);
            string mDesc = string.Format("Nation_Desc_00{0}", SingletonMono<Managers>.I.UserInfo.Nation + 1);

            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None,
                LangData.Get(mName), LangData.Get(mDesc), (bool result) =>
                {
                    return;
                });
        }
        else if (UIButton.current.name.Equals("BackBtn"))
        {
            SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.Village, "Village", EUtil.BGType.Black);
        }
        else if (UIButton.current.name.Equals("LeftSlotBtn"))
        {
            // current and change are 1-based team numbers for the clip name; for example, going
            // left from team 1 saves team 0 and looks for "lobby_main_deck_2_to_1".
            if (_selectTeam == 0) return;
            int current = _selectTeam + 1;
            _selectTeam --;
            int change = _selectTeam + 1;
            CFunc.GetOption().SaveBattleDeckTeam(_selectDeck, _selectTeam);

            string animationName = string.Format("lobby_main_deck_{0}_to_{1}", current, change);
            // If no clip matches the name, Play runs whichever clip was assigned before.
            foreach (AnimationState anim in CharacterPoint.animation)
            {
                if (animationName.Equals(anim.clip.name))
                {
                    CharacterPoint.animation.clip = anim.clip;
                    break;
                }
            }
            CharacterPoint.animation.Play();
        }
        else if (UIButton.current.name.Equals("RightSlotBtn"))
        {
            // Team 2 is the last team; going right from team 0 saves team 1 and plays
            // "lobby_main_deck_1_to_2".
            if (_selectTeam == 2) return;
            int current = _selectTeam + 1;
            _selectTeam ++;
            int change = _selectTeam + 1;
            CFunc.GetOption().SaveBattleDeckTeam(_selectDeck, _selectTeam);

            string animationName = string.Format("lobby_main_deck_{0}_to_{1}", current, change);
            foreach (AnimationState anim in CharacterPoint.animation)
            {
                if (animationName.Equals(anim.clip.name))
                {
                    CharacterPoint.animation.clip = anim.clip;
                    break;
                }
            }
            CharacterPoint.animation.Play();
        }
    }

    /// <summary>
    /// Load Character
    /// </summary>
    void UICharacterLoading()
    {
        // The scene object is looked up by name only once and then cached.
        if (CharacterPoint == null)
        {
            CharacterPoint = GameObject.Find("lobby_main_character_point").transform;
        }

        _selectDeck = CFunc.GetOption().BattleDeck;
        _selectTeam = CFunc.GetOption().BattleTeam;

        if (_selectTeam == 0)
        {
            LeftSlotBtn.gameObject.SetActive(false);
            RightSlotBtn.gameObject.SetActive(true);
        }
        else if (_selectTeam == 2)
        {
            LeftSlotBtn.gameObject.SetActive(true);
            RightSlotBtn.gameObject.SetActive(false);
        }
        else
        {
            LeftSlotBtn.gameObject.SetActive(true);
            RightSlotBtn.gameObject.SetActive(true);
        }


        Transform cameras = CharacterPoint.FindChild("deck_ani");
        Vector3 position = cameras.transform.localPosition;
        // Each team is 35 units apart along x; for example, team 2 moves the camera rig to x =
        // -70.
        position.x = -35 * _selectTeam;
        cameras.transform.localPosition = position;


        newMaster = MyPlayerUISetting();

        // For each of the 3 teams, a team with no heroes gets one placeholder label if it has none
        // yet; otherwise each of the 4 slots with a hero gets a model.
        for (int i = 0; i < 3; ++i)
        {
            UserManager.teamInfo team = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(_selectDeck, i);

            if (team.IsAllEmpty() && emptyTexts[i] == null)
            {
                GameObject inst2 = EmptyTextSetting(i);

                emptyTexts[i] = inst2;
            }

            else
            {
                for (int k = 0; k < 4; k++)
                {
                    UserManager.HeroInfo hero = SingletonMono<Managers>.I.UserInfo.GetHero(_selectDeck, i, k);

                    if (hero != null)
                    {
                        CreateSlotUIHero(i, hero.MobLevel, hero.MobIndex, k, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the master model under the P_master anchor and its name and level label, storing the
    /// label in newMasterInfo and returning the model for newMaster.
    /// </summary>
    GameObject MyPlayerUISetting()
    {
        // Removes any existing master model at once, so the next one does not overlap it.
        DestroyImmediate(newMaster);

        MasterData.MasterInfo master = MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex).Value;
        GameObject player = Instantiate(Resources.Load(CFunc.SetString(new string[] { "Player/" + master.Resources }), typeof(GameObject))) as GameObject;
        player.transform.parent = CharacterPoint.FindChild("P_master");
        player.GetComponent<Player>().UIInit(master.Resources, 0, master.Texture);

        Transform Heros = transform.FindChild("Heros");

        GameObject newMobInfo = Instantiate(Resources.Load("UI/UIHeroInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
        newMobInfo.transform.parent = Heros;
        newMobInfo.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        newMobInfo.gameObject.transform.localScale = Vector3.one;

        // The label follows the player object; 6 goes in the same argument that CreateSlotUIHero
        // calls height.
        newMobInfo.GetComponent<UIHeroInfo>().Init(player, 6f, SingletonMono<Managers>.I.UserInfo.NickName, SingletonMono<Managers>.I.UserInfo.UserLevel);
        newMasterInfo = newMobInfo;

        return player;
    }

    //슬롯에 몹 만들기
    void CreateSlotUIHero(int team, int level, int iMobIndex, int slotIndex, bool isHeight = true)
    {
        Transform Heros = transform.FindChild("Heros");

        MobData.MobInfo? mobData = MobData.I.GetMobInfo(iMobIndex);

        if (mobData == null)
        {
            return;
        }

        // For example, team 2 slot 3 gives index 11, which is the last entry in newHeros.
        int toIndex = team * 4 + slotIndex;
        string deckIndex = string.Format("deck_{0}", team + 1);
        // The deck name is 1-based, but the slot suffix is 0-based; team 0 slot 2 resolves to
        // "deck_1/deck_1_M2".
        string deckMobName = string.Format("deck_{0}_M{1}", team + 1, slotIndex);
        Transform InstTr = CharacterPoint.FindChild("deck_ani").FindChild(deckIndex).FindChild(deckMobName);

        GameObject obj = Instantiate(Resources.Load(CFunc.SetString(new string[] { "Mob/", mobData.Value.imageName }), typeof(GameObject))) as GameObject;
        obj.name = mobData.Value.Name;
        obj.tag = "MyMob";
        // The tag and layer are both set to "MyMob" on the whole hierarchy.
        CFunc.SetChildLayer(obj, LayerMask.NameToLayer("MyMob"));

        obj.transform.parent = InstTr;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        // MobSlot is passed as slotIndex + 1, so slot 0 maps to enum value 1.
        obj.GetComponent<Body>().UISetup(false, (EUtil.MobSlot)(slotIndex + 1), mobData.Value, level, isHeight);
        obj.GetComponent<Body>().AnimCtrl.PlayOrder(EUtil.EOrderType.Stand);

        newHeros[toIndex] = obj;

        GameObject newMobInfo = Instantiate(Resources.Load("UI/UIHeroInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
        newMobInfo.transform.parent = Heros;
        newMobInfo.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        newMobInfo.gameObject.transform.localScale = Vector3.one;

        // Slots 0 and 1 put the label at -2, and slots 2 and 3 put it at 7.
        float height = (slotIndex < 2) ? -2f : 7f;

        newMobInfo.GetComponent<UIHeroInfo>().Init(obj, height, LangData.Get(mobData.Value.Name), mobData.Value.Rating, level, false, false);

        newHeroInfo[toIndex] = newMobInfo;
    }

    /// <summary>
    /// Builds the placeholder label that sits over an empty team's deck group, showing Text_1010.
    /// </summary>
    GameObject EmptyTextSetting(int team)
    {
        string deckIndex = string.Format("deck_{0}", team + 1);
        // This local variable hides the component's transform, so the Heros lookup below must use
        // this.transform.
        Transform transform = CharacterPoint.FindChild("deck_ani").FindChild(deckIndex);

        Transform Heros = this.transform.FindChild("Heros");

        GameObject newMobInfo = Instantiate(Resources.Load("UI/UIHeroInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
        newMobInfo.transform.parent = Heros;
        newMobInfo.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        newMobInfo.gameObject.transform.localScale = Vector3.one;

        newMobInfo.GetComponent<UIHeroInfo>().Init(transform.gameObject, -4f, LangData.Get("Text_1010"));

        return newMobInfo;
    }
}
