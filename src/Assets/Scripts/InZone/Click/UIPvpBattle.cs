/*
 * Drives the PvP battle screen. It lets the player pick AI, real-time or friendship mode, switch
 * battle decks, view their duel stats and start a match or open a related popup. The screen is
 * created lazily from a Resources prefab through Inst and SetActive, and it tracks its live
 * instance through OnEnable and OnDisable. Start fills in the labels, deck and master portrait,
 * then corrects the mode tab stored on the UI manager before drawing the mode and start buttons
 * from it. Update watches the remaining duel time and, when it reaches zero, forces friendship
 * mode. OnBtnClick routes every button by its GameObject name.
 */
using System;
using UnityEngine;


/// <summary>
/// The static accessors work through whichever instance was enabled most recently, because OnEnable
/// overwrites s_inst and OnDisable sets it back to null.
/// </summary>
public class UIPvpBattle : MonoBehaviour 
{
    /// <summary>
    /// The chosen value is kept in CFunc.GetUICM().SelectPvpModeTab, not on this component, so it
    /// persists after the screen is destroyed. AI and Real go through the remaining-count and
    /// empty-team checks on start, and FriendShip skips them.
    /// </summary>
    public enum SelectMode
    {
        AI = 0,
        Real = 1,
        FriendShip = 2,
    }

    /// <summary>
    /// Non-null only while an instance is enabled; GetActive and GetInst read it without ever
    /// creating the screen.
    /// </summary>
    static UIPvpBattle s_inst;

    /// <summary>
    /// Last DuelTime seen by Update, so the timer label and buttons are rebuilt only when the value
    /// changes, not every frame.
    /// </summary>
    private double beforeTime;

    /// <summary>
    /// Cached by InitString during Start and rewritten by Update whenever DuelTime changes.
    /// </summary>
    private UILabel timer;

    private static System.Action<bool> bbe;

    private static System.Action<bool> bbf;

    private static System.Action<bool> bbg;

    /// <summary>
    /// Creates the screen when none is live, but returns s_inst rather than the new object, so it
    /// yields an instance only if the prefab root is active on instantiation and its OnEnable has
    /// filled s_inst.
    /// </summary>
    private static UIPvpBattle Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject obj = (GameObject)GameObject.Instantiate(
                    Resources.Load("UI/UIPvpBattle", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                obj.name = "UIPvpBattle";
                CFunc.UIChildAttach(obj);
                // Position and scale are reset after the attach call so the panel ends at the
                // local origin at unit scale, whatever that call left.
                obj.gameObject.transform.localPosition = new Vector3(0, 0, 0);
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

    /// <summary>
    /// False when no instance is enabled; activeSelf reports the object's own flag and ignores
    /// inactive parents.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null)
        {
            return false;
        }


        return s_inst.gameObject.activeSelf;
    }

    /// <summary>
    /// True only goes through Inst, which creates the screen if needed. False deactivates first so
    /// OnDisable clears s_inst at once, then destroys the object; with no live instance it does
    /// nothing.
    /// </summary>
    public static void SetActive(bool bActive)
    {
        UIPvpBattle kObj = null;

        if (bActive)
        {
            kObj = Inst;
        }
        else
        {
            kObj = s_inst;
            // Unity's overloaded bool check, so a destroyed object still referenced here also
            // counts as absent.
            if (kObj)
            {
                if (kObj.gameObject.activeSelf)
                {
                    kObj.gameObject.SetActive(false);
                }

                GameObject.Destroy(kObj.gameObject);
            }
        }
    }

    public static UIPvpBattle GetInst()
    {
        return s_inst;
    }

    // Use this for initialization
    void Start()
    {
        // Step order matters. beforeTime is taken before anything draws, so Update does not redraw
        // on the first frame. The mode tab is corrected before SetStartButton, which reads it.
        CFunc.GetHUDC().TopInfos.gameObject.SetActive(true);

        beforeTime = SingletonMono<Managers>.I.UserInfo.DuelTime;

        InitString();
        SetDeckInfos();
        SetMasterInfos();

        // No season time left forces friendship. Otherwise a saved Real tab falls back to
        // friendship while real-time PvP is closed. For example, tab Real with IsOpenRealPvp false
        // becomes FriendShip, while tab AI is kept.
        if (SingletonMono<Managers>.I.UserInfo.DuelTime <= 0)
        {
            CFunc.GetUICM().SelectPvpModeTab = SelectMode.FriendShip;
        }
        else
        {

            if (CFunc.GetUICM().SelectPvpModeTab == SelectMode.Real)
            {
                if (!SingletonMono<Managers>.I.UserInfo.IsOpenRealPvp)
                    CFunc.GetUICM().SelectPvpModeTab = SelectMode.FriendShip;
            }
        }

        SetStartButton();

        if (SingletonMono<Managers>.I.UserInfo.IsBeforeRewardShow)
        {
            // Cleared before the popup opens so the end-of-season result shows only once.
            SingletonMono<Managers>.I.UserInfo.IsBeforeRewardShow = false;
            UIPvpEndPopup.SetActive(true);
        }
    }

    /// <summary>
    /// Fills static text and the player's info panel: portrait, level and name, win/loss record,
    /// nation icon, guild mark, season timer, score and ranking.
    /// </summary>
    void InitString()
    {
        // The PvP tutorial popup opens on every entry to this screen until that tutorial is marked
        // clear.
        if (!SingletonMono<Managers>.I.Tutorial.GetTutorialClear((int)EUtil.TutorialIndex.PVP))
        {
            UITutorialPopup.SetActive(true, EUtil.TutorialIndex.PVP, LangData.Get("Text_1080"));
        }

        Transform TopTransform = transform.FindChild("Top");

        TopTransform.FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_707");
        TopTransform.FindChild("DetailCenter").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_580");
        TopTransform.FindChild("DetailBottom").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_581");


        Transform SelectMode = TopTransform.FindChild("Menu");

        SelectMode.FindChild("AIRanking").FindChild("Name").GetComponent<UILabel>().text = LangData.Get("Text_582");
        // The win reward shown in each ranked mode comes from EtcData: WinDS_Normal for AI,
        // WinDS_RealTime for real-time.
        SelectMode.FindChild("AIRanking").FindChild("Point").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_583"), EtcData.WinDS_Normal);

        SelectMode.FindChild("RealRanking").FindChild("Name").GetComponent<UILabel>().text = LangData.Get("Text_584");
        SelectMode.FindChild("RealRanking").FindChild("Point").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_583"), EtcData.WinDS_RealTime);

        SelectMode.FindChild("NormalBattle").FindChild("Name").GetComponent<UILabel>().text = LangData.Get("Text_585");
        SelectMode.FindChild("NormalBattle").FindChild("Point").GetComponent<UILabel>().text = LangData.Get("Text_586");


        Transform MyInfo = TopTransform.FindChild("MyInfo");

        Transform EndSeason = TopTransform.FindChild("EndSeason");
        EndSeason.FindChild("Back").FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_984");
        EndSeason.FindChild("Back").FindChild("Desc").GetComponent<UILabel>().text = LangData.Get("Text_985");




        MasterData.MasterInfo CurrentMaster = (MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex)).Value;
        // The master's Texture name is used under Image/Player here; SetMasterInfos loads the same
        // name from Image/Portrait for the deck panel.
        Texture kImg = Resources.Load("Image/Player/" + CurrentMaster.Texture, typeof(Texture)) as Texture;
        MyInfo.FindChild("Texture").GetComponent<UITexture>().mainTexture = kImg;


        MyInfo.FindChild("Level").GetComponent<UILabel>().text = string.Format(@"Lv.{0} {1}", SingletonMono<Managers>.I.UserInfo.UserLevel, SingletonMono<Managers>.I.UserInfo.NickName);
        MyInfo.FindChild("Score").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_587"), SingletonMono<Managers>.I.UserInfo.DuelWin, SingletonMono<Managers>.I.UserInfo.DuelLose, SingletonMono<Managers>.I.UserInfo.DuelWinningStreak);


        MyInfo.FindChild("RankingInfoBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_382");


        MyInfo.FindChild("RewardInfo").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_49");
        // Sprite name is the prefix plus the nation number, so Nation 3 gives
        // select_Country_icon03.
        MyInfo.FindChild("Nation").GetComponent<UISprite>().spriteName = string.Format(@"select_Country_icon0{0}", SingletonMono<Managers>.I.UserInfo.Nation);


        MyInfo.FindChild("PointText").GetComponent<UILabel>().text = LangData.Get("Text_567");



        Transform kBack = MyInfo.FindChild("Mark");

        // Players without a guild have the mark hidden. Guild members get a composite mark from
        // three textures.
        if (!SingletonMono<Managers>.I.UserInfo.IsGuild)
        {
            MyInfo.FindChild("Mark").gameObject.SetActive(false);
        }
        else
        {
            Texture imageMarkA = Resources.Load("Image/Guild/MarkA" + SingletonMono<Managers>.I.Guild.MyGuild.MarkA, typeof(Texture)) as Texture;                                   //이 줄에서 Unity.Resources.Load를 사용해서 리소스폴더에서 원하는 경로에 있는 이미지파일 불러옴
            // A missing MarkA or MarkB file leaves that layer's existing texture in place instead
            // of clearing it.
            if (imageMarkA)
                kBack.transform.FindChild("g1").GetComponent<UITexture>().mainTexture = imageMarkA;         //만약 파일이 있으면 실행(탈출방지)

            Texture imageMarkB = Resources.Load("Image/Guild/MarkB" + SingletonMono<Managers>.I.Guild.MyGuild.MarkB, typeof(Texture)) as Texture;                                   //이 줄에서 Unity.Resources.Load를 사용해서 리소스폴더에서 원하는 경로에 있는 이미지파일 불러옴
            if (imageMarkB)
                kBack.transform.FindChild("g2").GetComponent<UITexture>().mainTexture = imageMarkB;         //만약 파일이 있으면 실행(탈출방지)

            // Layer g0 shows the league mark for the guild's previous season, not the current one.
            kBack.transform.FindChild("g0").GetComponent<UITexture>().mainTexture = SingletonMono<Managers>.I.Guild.GetGuildLegueMark(SingletonMono<Managers>.I.Guild.MyGuild.BeforeSeasonLeague);



        }



        // The label is kept in timer so Update can rewrite it. The time is cast to int, dropping
        // any fraction of a second before formatting.
        timer = MyInfo.FindChild("Time").GetComponent<UILabel>();
        timer.text = string.Format("[FFFFFF]{0} : [2272BC]{1}", LangData.Get("Text_29"), CFunc.SecToFullTime3((int)SingletonMono<Managers>.I.UserInfo.DuelTime));

        MyInfo.FindChild("Point").GetComponent<UILabel>().text = string.Format(@"{0}{1}", SingletonMono<Managers>.I.UserInfo.DuelScore, LangData.Get("Text_1090"));
        // Players who have not joined duels see "--" instead of a ranking number.
        if (SingletonMono<Managers>.I.UserInfo.IsDuelJoin)
        {
            MyInfo.FindChild("Ranking").GetComponent<UILabel>().text = string.Format(@"{0} : {1}{2}", LangData.Get("Text_382"), (SingletonMono<Managers>.I.UserInfo.DuelRanking), LangData.Get("Text_1089"));
        }
        else
        {
            MyInfo.FindChild("Ranking").GetComponent<UILabel>().text = string.Format(@"{0} : --", LangData.Get("Text_382"));
        }



        Transform DeckTransform = TopTransform.FindChild("Deck");

        DeckTransform.FindChild("MasterText").GetComponent<UILabel>().text = LangData.Get("Text_572");
        DeckTransform.FindChild("DeckText").GetComponent<UILabel>().text = LangData.Get("Text_590");
    }

    /// <summary>
    /// Draws the three mode buttons in one of two states and then refreshes the start button. In
    /// every state the selected mode's button is disabled and its scale tween enabled, so disabled
    /// marks the current tab.
    /// </summary>
    void SetStartButton()
    {
        Transform BottomBtn = transform.FindChild("BottomBtn");

        Transform tSelectMode = transform.FindChild("Top").FindChild("Menu");
        UIButton AIRankigButton = tSelectMode.FindChild("AIRanking").GetComponent<UIButton>();
        UIButton RealRankigButton = tSelectMode.FindChild("RealRanking").GetComponent<UIButton>();
        UIButton NormalBattleButton = tSelectMode.FindChild("NormalBattle").GetComponent<UIButton>();

        Transform MyInfo = transform.FindChild("Top").FindChild("MyInfo");
        Transform EndSeason = transform.FindChild("Top").FindChild("EndSeason");



        // Season over. The info panel is swapped for the end-season panel, both ranked buttons are
        // locked with the ended sprite and End label, and the friendship button is shown as the
        // selected tab.
        if (SingletonMono<Managers>.I.UserInfo.DuelTime == 0)
        {
            MyInfo.gameObject.SetActive(false);
            EndSeason.gameObject.SetActive(true);
            AIRankigButton.disabledSprite = "battle_mode_ai01";
            AIRankigButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "battle_mode_ai01";
            AIRankigButton.isEnabled = false;
            AIRankigButton.GetComponent<TweenScale>().enabled = false;
            AIRankigButton.transform.localScale = Vector3.one;
            AIRankigButton.transform.FindChild("End").GetComponent<UILabel>().text = LangData.Get("Text_984");
            AIRankigButton.transform.FindChild("End").gameObject.SetActive(true);

            RealRankigButton.disabledSprite = "battle_mode_live01";
            RealRankigButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "battle_mode_live01";
            RealRankigButton.isEnabled = false;
            RealRankigButton.GetComponent<TweenScale>().enabled = false;
            RealRankigButton.transform.localScale = Vector3.one;
            RealRankigButton.transform.FindChild("End").GetComponent<UILabel>().text = LangData.Get("Text_984");
            RealRankigButton.transform.FindChild("End").gameObject.SetActive(true);


            NormalBattleButton.isEnabled = false;
            NormalBattleButton.GetComponent<TweenScale>().enabled = true;
        }
        else
        {
            MyInfo.gameObject.SetActive(true);
            EndSeason.gameObject.SetActive(false);

            AIRankigButton.transform.FindChild("End").gameObject.SetActive(false);
            RealRankigButton.transform.FindChild("End").gameObject.SetActive(false);

            AIRankigButton.disabledSprite = "battle_mode_ai02";
            // A closed real-time mode keeps the live01 sprite, the same one used when the season
            // has ended.
            RealRankigButton.disabledSprite = (SingletonMono<Managers>.I.UserInfo.IsOpenRealPvp) ? "battle_mode_live02" : "battle_mode_live01";


            // Scales are reset before the tweens are toggled, so a button whose tween is switched
            // off does not stay frozen mid-pulse.
            AIRankigButton.transform.localScale = Vector3.one;
            RealRankigButton.transform.localScale = Vector3.one;
            NormalBattleButton.transform.localScale = Vector3.one;



            AIRankigButton.GetComponent<TweenScale>().enabled = (CFunc.GetUICM().SelectPvpModeTab == SelectMode.AI);
            RealRankigButton.GetComponent<TweenScale>().enabled = (CFunc.GetUICM().SelectPvpModeTab == SelectMode.Real);

            NormalBattleButton.GetComponent<TweenScale>().enabled = (CFunc.GetUICM().SelectPvpModeTab == SelectMode.FriendShip);

            AIRankigButton.isEnabled = (CFunc.GetUICM().SelectPvpModeTab == SelectMode.AI ? false : true);
            // Real is clickable only when it is not the current tab and real-time PvP is open. For
            // example, tab AI with real-time closed leaves AI disabled and tweening, Real
            // disabled, and Normal enabled.
            RealRankigButton.isEnabled = (CFunc.GetUICM().SelectPvpModeTab == SelectMode.Real ? false : (SingletonMono<Managers>.I.UserInfo.IsOpenRealPvp ? true : false));
            NormalBattleButton.isEnabled = (CFunc.GetUICM().SelectPvpModeTab == SelectMode.FriendShip ? false : true);
        }

        RefreshDuelUseCount();



    }
    /// <summary>
    /// Public so other code can refresh the start button label after the remaining duel count
    /// changes. Ranked modes show that count, and friendship shows fixed text. The button is
    /// enabled in all three modes.
    /// </summary>
    public void RefreshDuelUseCount()
    {
        UIButton kBtn = transform.FindChild("BottomBtn").FindChild("StartBtn").GetComponent<UIButton>();
        UILabel kTxt = kBtn.transform.FindChild("Label").GetComponent<UILabel>();

        switch (CFunc.GetUICM().SelectPvpModeTab)
        {
            case SelectMode.AI:
                kBtn.isEnabled = true;
                kTxt.text = string.Format(LangData.Get("Text_591"), SingletonMono<Managers>.I.UserInfo.DuelUseCount);
                break;
            case SelectMode.Real:
                kBtn.isEnabled = true;
                kTxt.text = string.Format(LangData.Get("Text_592"), SingletonMono<Managers>.I.UserInfo.DuelUseCount);
                break;
            case SelectMode.FriendShip:
                kBtn.isEnabled = true;
                kTxt.text = LangData.Get("Text_594");


                break;
        }
    }

    /// <summary>
    /// Loads the selected master's portrait, sizes it to its native pixels, then shrinks it. The
    /// 0.8 scale is set after MakePixelPerfect so it applies to the native size.
    /// </summary>
    void SetMasterInfos()
    {
        Transform DeckTransform = transform.FindChild("Top").FindChild("Deck");
        Transform Master = DeckTransform.FindChild("Master");
        MasterData.MasterInfo CurrentMaster = (MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex)).Value;

        Texture MasterImage = Resources.Load("Image/Portrait/" + CurrentMaster.Texture, typeof(Texture)) as Texture;
        Master.FindChild("Texture").GetComponent<UITexture>().mainTexture = MasterImage;
        Master.FindChild("Texture").GetComponent<UITexture>().MakePixelPerfect();
        Master.FindChild("Texture").GetComponent<UITexture>().transform.localScale = new Vector3(0.8f, 0.8f, 1);
    }

    /// <summary>
    /// Draws the three deck buttons and the up to three teams of the current battle deck, each with
    /// a rank badge and up to four hero cards.
    /// </summary>
    void SetDeckInfos()
    {
        Transform DeckTransform = transform.FindChild("Top").FindChild("Deck");

        // BattleDeck is 0-based while button and team names are 1-based, so index 0 maps to
        // 1DeckBtn and 1Team. The current deck's button is disabled to mark it selected.
        int CurDeckIndex = CFunc.GetOption().BattleDeck;
        Transform DeckBackTransform = DeckTransform.FindChild("Deck");
        for (int i = 0; i < 3; i++)
        {
            string Temp_String = string.Format(@"{0}DeckBtn", (i + 1));

            DeckTransform.FindChild(Temp_String).GetComponent<UIButton>().isEnabled = (CurDeckIndex != i) ? true : false;
            DeckTransform.FindChild(Temp_String).FindChild("Label").GetComponent<UILabel>().text = (i + 1) + " " + LangData.Get("Text_Deck");



            // The same i picks both a deck button and team i inside the current deck, so this loop
            // assumes three teams per deck.
            UserManager.teamInfo Temp_Team = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(CurDeckIndex, i);
            Transform Temp_TeamTransform = DeckBackTransform.FindChild((i + 1) + "Team");



            // Korean keeps the number and team word on one line; other languages break them onto
            // two.
            if (LangData.lType == EUtil.Language.Korean)
            {
                Temp_String = (i + 1) + " " + LangData.Get("Text_Team");
            }
            else
            {
                Temp_String = (i + 1) + "\n" + LangData.Get("Text_Team");
            }
            Temp_TeamTransform.FindChild("Name").GetComponent<UILabel>().text = Temp_String;



            // A team with no members is hidden whole, and its rank and cards are skipped.
            if (Temp_Team.IsAllEmpty())
            {
                Temp_TeamTransform.gameObject.SetActive(false);
                continue;
            }




            Temp_TeamTransform.gameObject.SetActive(true);

            float hp;
            float atk;
            float def;
            float mat;
            float mde;

            SingletonMono<Managers>.I.UserInfo.GetAttributeTeamValue(CurDeckIndex, i, out hp, out atk, out def, out mat, out mde);

            // CFunc.GetRank turns the five summed team stats into a sprite name for the class
            // badge.
            string rank = CFunc.GetRank(hp, atk, def, mat, mde);
            UISprite Temp_Text = Temp_TeamTransform.FindChild("Class").GetComponent<UISprite>();
            Temp_Text.spriteName = rank;
            Temp_Text.MakePixelPerfect();
            Temp_Text.transform.localScale = new Vector3(0.7f, 0.7f, 1);

            // Four card slots map to mobAccountIndex0 through mobAccountIndex3. A value of -1
            // marks an empty slot.
            for (int count = 0; count < 4; count++)
            {
                var shortIndex = -1;
                switch (count)
                {
                    case 0:
                        shortIndex = Temp_Team.mobAccountIndex0;
                        break;
                    case 1:
                        shortIndex = Temp_Team.mobAccountIndex1;
                        break;
                    case 2:
                        shortIndex = Temp_Team.mobAccountIndex2;
                        break;
                    case 3:
                        shortIndex = Temp_Team.mobAccountIndex3;
                        break;
                }

                GameObject gameObject = Temp_TeamTransform.FindChild(string.Format("Card{0}", count)).gameObject;

                // An empty index, a hero missing from the user's list, or a mob with no data entry
                // each hide that card instead of failing.
                if (shortIndex == -1)
                {
                    gameObject.SetActive(false);
                    continue;
                }

                UserManager.HeroInfo hero = SingletonMono<Managers>.I.UserInfo.GetHero(shortIndex);
                if (hero == null)
                {
                    gameObject.SetActive(false);
                    continue;
                }

                // The card is shown before the mob lookup and hidden again if the lookup fails.
                gameObject.SetActive(true);

                var tmobInfo = MobData.I.GetMobInfo(hero.MobIndex);
                if (tmobInfo == null)
                {
                    gameObject.SetActive(false);
                    continue;
                }

                Transform Temp_MyHero = gameObject.transform.FindChild("main");



                // The icon path is Image/Mon/Mon followed by the mob's Icon value.
                Texture Temp_Texture = Resources.Load(CFunc.SetString(@"Image/Mon/Mon" + tmobInfo.Value.Icon), typeof(Texture)) as Texture;
                ((UITexture)Temp_MyHero.FindChild("Image").GetComponent<UITexture>()).mainTexture = Temp_Texture;



                Temp_MyHero.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(tmobInfo.Value.eProperty);

                Transform StaresTransform = Temp_MyHero.FindChild("Stars");

                // Seven star objects named 0 to 6. The first Rating of them are shown, so Rating 4
                // shows 0 to 3 and hides 4 to 6, and any rating of 7 or more shows all seven.
                for (int Star_Count = 0; Star_Count < (7); Star_Count++)
                {
                    if (Star_Count < tmobInfo.Value.Rating)
                    {
                        StaresTransform.FindChild(Star_Count.ToString()).gameObject.SetActive(true);
                    }
                    else
                    {
                        StaresTransform.FindChild(Star_Count.ToString()).gameObject.SetActive(false);
                    }

                }
            }
        }
    }

    void Update()
    {
        // Exact comparison with the last seen value; any change, up or down, redraws the timer.
        if (beforeTime != SingletonMono<Managers>.I.UserInfo.DuelTime)
        {
            beforeTime = SingletonMono<Managers>.I.UserInfo.DuelTime;

            string TimerString = string.Format("[FFFFFF]{0} : [2272BC]{1}", LangData.Get("Text_29"), CFunc.SecToFullTime3((int)SingletonMono<Managers>.I.UserInfo.DuelTime));
            timer.text = TimerString;



            // Runs once when the countdown lands on zero, because beforeTime then equals zero and
            // later frames skip this block. It forces friendship mode and redraws the buttons in
            // the season-over state.
            if (SingletonMono<Managers>.I.UserInfo.DuelTime == 0)
            {
                //타이머가 다 돌았니라~

                CancelInvoke();
                CFunc.GetUICM().SelectPvpModeTab = SelectMode.FriendShip;

                SetStartButton();
            }

        }
    }


    /// <summary>
    /// A single handler shared by every button on this screen; UIButton.current identifies the
    /// pressed one by its GameObject name, so renaming a prefab object breaks its branch.
    /// </summary>
    public void OnBtnClick()
    {
        if (UIButton.current.gameObject.name.Equals("RewardInfo"))
        {
            UIPvpRewardPopup.SetActive(true);
        }
        else if (UIButton.current.gameObject.name.Equals("tipBtn0"))
        {
            //AI                        
            UITutorialDescPopup.SetActive(true, 1, UIButton.current.gameObject);
        }
        else if (UIButton.current.gameObject.name.Equals("tipBtn1"))
        {
            //real
            UITutorialDescPopup.SetActive(true, 2, UIButton.current.gameObject);
        }
        else if (UIButton.current.gameObject.name.Equals("tipBtn2"))
        {
            //friendship
            UITutorialDescPopup.SetActive(true, 8, UIButton.current.gameObject);
        }
        else if (UIButton.current.gameObject.name.Equals("StartBtn"))
        {
            // Friendship matches skip the remaining-count and empty-team checks and only request
            // the friend list.
            if (CFunc.GetUICM().SelectPvpModeTab == SelectMode.FriendShip)
            {
                SingletonMono<Managers>.I.Web.SendFriendShipPvpList();

                return;
            }




            // With no duels left, the player is offered extra uses for Ohoo while the daily max is
            // under the limit, and is otherwise told there are none. No match starts on this click
            // either way.
            if (SingletonMono<Managers>.I.UserInfo.DuelUseCount == 0)
            {

                if (SingletonMono<Managers>.I.UserInfo.DuelMaxUseCount < EtcData.LimitBattleCountDuel)
                {

                    // Confirming goes to CheckAddPvpCount, which checks the balance before asking
                    // the server.
                    PopupManager.P.ShowPopup(EUtil.MoneyType.Ohoo, EtcData.DuelBattleCountPrice, EUtil.PopupID.None, LangData.Get("Text_1091"), LangData.Get("Text_737"), (bool result) =>
                    {
                        if (result)
                        {
                            CheckAddPvpCount();
                        }
                    });
                }
                else
                {
                    PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_1091"), LangData.Get("Text_738"), (bool result) => {
                        return;
                    }, "", "", "");
                }

                return;
            }





            // Any empty team in the current battle deck blocks the match before a request is sent.
            if (SingletonMono<Managers>.I.UserInfo.IsEmptyTeamInDeck(CFunc.GetOption().BattleDeck))
            {
                PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.BattleSlotCheck, LangData.Get("Text_1093"), LangData.Get("Text_593"), (bool result) => {
                    return;
                }, "", "", "");
                return;
            }





            if (CFunc.GetUICM().SelectPvpModeTab == SelectMode.AI)
            {
                // A non-empty duelSelectInfo list means there are opponent choices to make, so the
                // menus close and the AI selection screen opens instead of requesting a new AI
                // match.
                if (Managers.I.UserInfo.duelSelectInfo.Count == 0)
                {
                    Managers.I.Web.SendStartAIPvpMatch();
                }
                else
                {
                    //선택하라는 팝업뜸
                    CFunc.GetUICM().AllClose(UIManager.CloseMenuType.PvpBattle);
                    UIPvpAISelect.SetActive(true);
                }
            }
            else
            {
                // Real-time matches send the current battle deck index with the request.
                Managers.I.Web.SendStartPvpMatch(CFunc.GetOption().BattleDeck);
            }
        }
        else if (UIButton.current.gameObject.name.Equals("AIRanking"))
        {
            // The mode tabs only store the new mode and redraw; SetStartButton then disables the
            // pressed tab so it cannot be pressed again.
            CFunc.GetUICM().SelectPvpModeTab = SelectMode.AI;
            SetStartButton();
        }
        else if (UIButton.current.gameObject.name.Equals("RealRanking"))
        {
            CFunc.GetUICM().SelectPvpModeTab = SelectMode.Real;
            SetStartButton();
        }
        else if (UIButton.current.gameObject.name.Equals("NormalBattle"))
        {
            CFunc.GetUICM().SelectPvpModeTab = SelectMode.FriendShip;
            SetStartButton();
        }
        else if (UIButton.current.gameObject.name.Equals("1DeckBtn"))
        {
            // Saves the deck with the current team index and redraws. SetDeckInfos rereads
            // BattleDeck, so the redraw shows whatever SaveBattleDeckTeam stored.
            CFunc.GetOption().SaveBattleDeckTeam(0, CFunc.GetOption().BattleTeam);
            SetDeckInfos();
        }
        else if (UIButton.current.gameObject.name.Equals("2DeckBtn"))
        {
            CFunc.GetOption().SaveBattleDeckTeam(1, CFunc.GetOption().BattleTeam);
            SetDeckInfos();
        }
        else if (UIButton.current.gameObject.name.Equals("3DeckBtn"))
        {
            CFunc.GetOption().SaveBattleDeckTeam(2, CFunc.GetOption().BattleTeam);
            SetDeckInfos();
        }
        else if (UIButton.current.gameObject.name.Equals("RankingInfoBtn"))
        {

            // A zero CanRefreshRankingTime sends a fresh ranking request; otherwise the ranking
            // screen opens directly without one.
            if (SingletonMono<Managers>.I.UserInfo.CanRefreshRankingTime == 0)
            {
                SingletonMono<Managers>.I.Web.SendPvpRanking();
            }
            else
            {
                CFunc.GetUICM().SetUICommand(UIManager.UICommand.PvpRanking, EUtil.MainUIMode.TopMenu);
            }
        }
        else if (UIButton.current.gameObject.name.Equals("DuelShopBtn"))
        {
            // The shop tab is set before the command so the special shop opens on the duel coin
            // tab.
            CFunc.GetUICM().SelectSpecialShopTab = EUtil.ShopTab.DuelCoin;
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.SpecialShop, EUtil.MainUIMode.TopMenu);
        }
    }

    /// <summary>
    /// Checks the Ohoo balance against the price locally. Too little offers a jump to the Ohoo shop
    /// tab; enough sends the add-count request, and the result is handled outside this method.
    /// </summary>
    void CheckAddPvpCount()
    {
        if (SingletonMono<Managers>.I.UserInfo.Ohoo < EtcData.DuelBattleCountPrice)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.PvpEnterRoom, LangData.Get("Text_48"), LangData.Get("Text_474"), (bool result) =>
            {
                if (result)
                {
                    CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Ohoo;
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                }
            }, "", "", "");
        }
        else {
            SingletonMono<Managers>.I.Web.SendAddPvpCount();
        }


    }

}
