/*
 * Shows the player's own guild summary and a scrollable list of guild battle records, read from
 * Managers.I.Guild and Managers.I.UserInfo. One enabled instance is tracked in s_inst, which
 * OnEnable sets and OnDisable clears. SetActive(true) instantiates the prefab through Inst, and
 * Start then fills the header and calls InitData, which binds pView and builds the list. Each row
 * is filled by a callback handed to pView.Init, and that callback names the row after the opposing
 * guild index so OnGuildBtnClick can parse it back. ResetGuildUserInfo rebuilds the list after a
 * member result.
 */
using UnityEngine;

public class UIGuildRecord : MonoBehaviour
{
    /// <summary>
    /// Points only at the enabled instance, so it is null while the object is inactive or
    /// destroyed.
    /// </summary>
    private static UIGuildRecord s_inst = null;

    public UIPanel pPanel = null;
    private UIScrollView2 pView = null;
    private Transform Top;
    private Transform Center;
    /// <summary>
    /// Guild index parsed from the clicked row's name in OnGuildBtnClick, with -1 meaning nothing
    /// is selected; ResetGuildUserInfo also compares it with member AccountID values.
    /// </summary>
    private int SelectNum = -1;

    /// <summary>
    /// Creates the prefab when no enabled instance exists but does not assign s_inst itself, so the
    /// returned value is non-null only if the new object's OnEnable ran during Instantiate.
    /// </summary>
    private static UIGuildRecord Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject pObj = GameObject.Instantiate(Resources.Load("UI/UIGuildRecord", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                pObj.name = "UIGuildRecord";
                CFunc.UIChildAttach(pObj);

                // After CFunc.UIChildAttach, position and scale are reset so the panel sits at its
                // parent's origin at unit scale.
                pObj.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                pObj.gameObject.transform.localScale = Vector3.one;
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
    /// Returns false when no instance is enabled; otherwise it reports the object's own active
    /// flag, not whether its parents are active.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null)
            return false;

        return s_inst.gameObject.activeSelf;
    }

    /// <summary>
    /// Fills the header once from MyGuild and UserInfo, which must already be loaded. Child names
    /// must match the prefab, or FindChild returns null and the following call throws.
    /// </summary>
    void Start()
    {
        Top = transform.FindChild("Top");
        Center = transform.FindChild("Center");
        Transform info = Top.FindChild("Info");
        Top.FindChild("title").GetComponent<UILabel>().text = LangData.Get("Text_279");
        Center.FindChild("title").GetComponent<UILabel>().text = LangData.Get("Text_387");
        Texture tex = null;
        // The mark number is appended to the resource path, so MarkA 3 loads Image/Guild/MarkA3; a
        // missing asset gives a null texture. MakePixelPerfect then sizes the widget to that
        // texture.
        tex = Resources.Load("Image/Guild/MarkA" + Managers.I.Guild.MyGuild.MarkA, typeof(Texture)) as Texture;
        info.FindChild("MarkA").GetComponent<UITexture>().mainTexture = tex;
        info.FindChild("MarkA").GetComponent<UITexture>().MakePixelPerfect();

        tex = Resources.Load("Image/Guild/MarkB" + Managers.I.Guild.MyGuild.MarkB, typeof(Texture)) as Texture;
        info.FindChild("MarkB").GetComponent<UITexture>().mainTexture = tex;
        info.FindChild("MarkB").GetComponent<UITexture>().MakePixelPerfect();
        info.FindChild("MarkC").GetComponent<UITexture>().mainTexture = Managers.I.Guild.GetGuildLegueMark(Managers.I.Guild.MyGuild.BeforeSeasonLeague);
        info.FindChild("RankImg").GetComponent<UISprite>().spriteName = Managers.I.Guild.GetGuildBigRankMark(Managers.I.Guild.MyGuild.League);
        info.FindChild("RankImg").GetComponent<UISprite>().MakePixelPerfect();
        info.FindChild("name").GetComponent<UILabel>().text = Managers.I.Guild.MyGuild.Name;
        info.FindChild("userCnt").GetComponent<UILabel>().text = Managers.I.Guild.MyGuild.CurrentUser.ToString() + " / " + Managers.I.Guild.MyGuild.MaxUser.ToString();
        info.FindChild("Rank0").GetComponent<UILabel>().text = Managers.I.Guild.MyGuild.CurrentRank.ToString();
        info.FindChild("Rank1").GetComponent<UILabel>().text = LangData.Get("Text_275");

        // Remaining rounds are TotalRound minus CurrentRound; for example, 10 total with 7 played
        // shows 3.
        info.FindChild("Label0").GetComponent<UILabel>().text = LangData.Get("Text_259") + " " + (Managers.I.UserInfo.TotalRound - Managers.I.UserInfo.CurrentRound).ToString() + LangData.Get("Text_260");
        info.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_261") + " :" + Managers.I.UserInfo.CurrentRound.ToString() + LangData.Get("Text_260");
        info.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_283");
        // Draws are derived, not stored: rounds played minus wins and losses. For example, 7
        // rounds with 4 wins and 2 losses gives 1 draw.
        int iDraw = Managers.I.UserInfo.CurrentRound - (Managers.I.Guild.MyGuild.WarWinCount + Managers.I.Guild.MyGuild.WarLoseCount);
        info.FindChild("Label3").GetComponent<UILabel>().text = Managers.I.UserInfo.CurrentRound.ToString() + LangData.Get("Text_302") + Managers.I.Guild.MyGuild.WarWinCount.ToString() + LangData.Get("Text_263") + Managers.I.Guild.MyGuild.WarLoseCount.ToString() + LangData.Get("Text_304") + iDraw.ToString() + LangData.Get("Text_306");

        Top.FindChild("sGInfoViewBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_390");
        InitData();
    }

    /// <summary>
    /// Finds Top again and rebinds pView from pPanel on every call, so ResetGuildUserInfo can call
    /// this directly to rebuild.
    /// </summary>
    private void InitData()
    {
        Top = transform.FindChild("Top");
        pView = pPanel.GetComponent<UIScrollView2>();
        SetGuildUserList();
    }

    public void SetGuildUserList()
    {
        // Existing rows are cleared before Init so that a rebuild does not stack new rows on old
        // ones.
        pView.RemoveAll();
        GameObject pfObj = Resources.Load("UI/UIGuildRecordItem") as GameObject;
        // pView receives the record count, a fill callback and the row prefab. The callback gets a
        // row item and an index into GuildRecord, and it reads the record at call time.
        pView.Init(Managers.I.Guild.GuildRecord.Count, (UIListItem item, int index) =>
        {
            Debug.Log("Max Count : " + Managers.I.Guild.GuildRecord.Count + " current : " + index);
            bool isMyGuild = true;
            GuildManager.GuildRecordInfo info = Managers.I.Guild.GuildRecord[index];


            // When GuildIndexA matches the player's guild, side A is treated as the player's side;
            // otherwise the record is shown mirrored. Either way the row is named after the
            // opponent's index, which OnGuildBtnClick parses with int.Parse, so a row name that is
            // not a number would throw there.
            if (Managers.I.UserInfo.GuildIndex == info.GuildIndexA)
            {
                isMyGuild = true;
                item.Target.name = info.GuildIndexB.ToString();
            }
            else
            {
                isMyGuild = false;
                item.Target.name = info.GuildIndexA.ToString();
            }

            item.Target.transform.FindChild("title").GetComponent<UILabel>().text = info.RecordTime;


            Transform my = item.Target.transform.FindChild("my");
            Transform other = item.Target.transform.FindChild("other");

            Texture tex = null;

            // The "my" column gets side A when isMyGuild is true and side B otherwise, and "other"
            // gets the remaining side. Marks, score, name and user count are swapped together so
            // that each column stays consistent.
            if (isMyGuild)
            {
                //my
                tex = Resources.Load("Image/Guild/MarkA" + info.MarkAA, typeof(Texture)) as Texture;
                my.FindChild("g1").GetComponent<UITexture>().mainTexture = tex;
                tex = Resources.Load("Image/Guild/MarkB" + info.MarkAB, typeof(Texture)) as Texture;
                my.FindChild("g2").GetComponent<UITexture>().mainTexture = tex;

                tex = Resources.Load("Image/Guild/MarkA" + info.MarkBA, typeof(Texture)) as Texture;
                other.FindChild("g1").GetComponent<UITexture>().mainTexture = tex;
                tex = Resources.Load("Image/Guild/MarkB" + info.MarkBB, typeof(Texture)) as Texture;
                other.FindChild("g2").GetComponent<UITexture>().mainTexture = tex;

                my.FindChild("label0").GetComponent<UILabel>().text = info.ScoreA.ToString() + " 승";
                other.FindChild("label0").GetComponent<UILabel>().text = info.ScoreB.ToString() + " 승";
                my.FindChild("name").GetComponent<UILabel>().text = info.GuildNameA.ToString();
                other.FindChild("name").GetComponent<UILabel>().text = info.GuildNameB.ToString();

                my.FindChild("label1").GetComponent<UILabel>().text = info.UserCountA.ToString();
                other.FindChild("label1").GetComponent<UILabel>().text = info.UserCountB.ToString();
            }
            else
            {
                //my
                tex = Resources.Load("Image/Guild/MarkA" + info.MarkBA, typeof(Texture)) as Texture;
                my.FindChild("g1").GetComponent<UITexture>().mainTexture = tex;
                tex = Resources.Load("Image/Guild/MarkB" + info.MarkBB, typeof(Texture)) as Texture;
                my.FindChild("g2").GetComponent<UITexture>().mainTexture = tex;
                tex = Resources.Load("Image/Guild/MarkA" + info.MarkAA, typeof(Texture)) as Texture;
                other.FindChild("g1").GetComponent<UITexture>().mainTexture = tex;
                tex = Resources.Load("Image/Guild/MarkB" + info.MarkAB, typeof(Texture)) as Texture;
                other.FindChild("g2").GetComponent<UITexture>().mainTexture = tex;

                my.FindChild("label0").GetComponent<UILabel>().text = info.ScoreB.ToString() + " 승";
                other.FindChild("label0").GetComponent<UILabel>().text = info.ScoreA.ToString() + " 승";
                my.FindChild("name").GetComponent<UILabel>().text = info.GuildNameB.ToString();
                other.FindChild("name").GetComponent<UILabel>().text = info.GuildNameA.ToString();

                my.FindChild("label1").GetComponent<UILabel>().text = info.UserCountB.ToString();
                other.FindChild("label1").GetComponent<UILabel>().text = info.UserCountA.ToString();
            }
            

            // WinGuildIndex picks the result. The player's guild index means a win; 0 and -1 each
            // select their own text with the same yellow win styling; any other index counts as a
            // loss, shown in red with FR_loss. The own-guild test runs first, so a guild index of
            // 0 would show as a win.
            if (Managers.I.UserInfo.GuildIndex == info.WinGuildIndex)
            {
                item.Target.transform.FindChild("isWin").GetComponent<UILabel>().text = LangData.Get("Text_309");
                item.Target.transform.FindChild("isWin").GetComponent<UILabel>().color = Color.yellow;
                item.Target.transform.FindChild("winImg").GetComponent<UISprite>().spriteName = "FR_win";
            }
            else if (info.WinGuildIndex == 0)
            {
                item.Target.transform.FindChild("isWin").GetComponent<UILabel>().text = LangData.Get("Text_515");
                item.Target.transform.FindChild("isWin").GetComponent<UILabel>().color = Color.yellow;
                item.Target.transform.FindChild("winImg").GetComponent<UISprite>().spriteName = "FR_win";                
            }
            else if (info.WinGuildIndex == -1)
            {
                item.Target.transform.FindChild("isWin").GetComponent<UILabel>().text = LangData.Get("Text_516");
                item.Target.transform.FindChild("isWin").GetComponent<UILabel>().color = Color.yellow;
                item.Target.transform.FindChild("winImg").GetComponent<UISprite>().spriteName = "FR_win";
            }
            else
            {
                item.Target.transform.FindChild("isWin").GetComponent<UILabel>().text = LangData.Get("Text_310");
                item.Target.transform.FindChild("isWin").GetComponent<UILabel>().color = Color.red;
                item.Target.transform.FindChild("winImg").GetComponent<UISprite>().spriteName = "FR_loss";

            }

            // Clearing onClick before Add leaves a single OnGuildBtnClick handler even if the same
            // row object is filled more than once.
            EventDelegate EDBtn = new EventDelegate();
            EDBtn.Set(this, "OnGuildBtnClick");
            item.Target.gameObject.transform.FindChild("BattleBtn").GetComponent<UIButton>().onClick.Clear();
            item.Target.gameObject.transform.FindChild("BattleBtn").GetComponent<UIButton>().onClick.Add(EDBtn);

            TimeEventManager.DailyTimeStateType eDailyTimeState = Managers.I.TimeEvent.GetStateEvent(TimeEventManager.DailyEventCategory.GuildBattle);

            // Label Text_517 appears only while the GuildBattle daily event is in a state other
            // than None or DBBreakingTime and the record's WinGuildIndex is -1. OnGuildBtnClick
            // compares against this same label text to pick its request.
            if (eDailyTimeState != TimeEventManager.DailyTimeStateType.None && eDailyTimeState != TimeEventManager.DailyTimeStateType.DBBreakingTime && info.WinGuildIndex == -1)
            {   
                item.Target.gameObject.transform.FindChild("BattleBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_517");
            }
            else
            {
                item.Target.gameObject.transform.FindChild("BattleBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_518");
            }
            


        }, pfObj);
        pView.ResetPosition();
        pPanel.Refresh();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Handles only sGInfoViewBtn, which opens the guild info view for the player's own guild.
    /// SelectGuild and gType are set before SetUICommand so that the command sees them.
    /// </summary>
    public void OnBtnClick()
    {
        string name = UIButton.current.name;
        if (name.Equals("sGInfoViewBtn"))
        {
            CFunc.GetUICM().SelectGuild = Managers.I.UserInfo.GuildIndex;
            CFunc.GetUICM().gType = EUtil.GetGuildType.My;
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildInfo, EUtil.MainUIMode.TopMenu);
       }
    }

    /// <summary>
    /// Reads the opponent's guild index from the parent row's name set in the fill callback. The
    /// event state is read again at click time, so SendGuildWarInfo is sent only if both the
    /// current state and the label agree. Otherwise guild info for SelectNum is requested with
    /// argument 5.
    /// </summary>
    public void OnGuildBtnClick()
    {
        SelectNum = int.Parse(UIButton.current.transform.parent.gameObject.name);
        CFunc.GetUICM().SelectGuild = SelectNum;

        TimeEventManager.DailyTimeStateType eDailyTimeState = Managers.I.TimeEvent.GetStateEvent(TimeEventManager.DailyEventCategory.GuildBattle);
        string pStr = UIButton.current.transform.FindChild("Label").GetComponent<UILabel>().text;

        if (eDailyTimeState != TimeEventManager.DailyTimeStateType.None && eDailyTimeState != TimeEventManager.DailyTimeStateType.DBBreakingTime && pStr.Equals(LangData.Get("Text_517")))
        {
            Managers.I.Web.SendGuildWarInfo();
        }
        else
        {
            Managers.I.Web.SendGetguildinfo(SelectNum, 5);
        }
    }

    public static UIGuildRecord GetInst()
    {
        return s_inst;
    }

    /// <summary>
    /// Passing true creates or reuses the instance through Inst. Passing false deactivates and then
    /// destroys the current one; deactivating first runs OnDisable and clears s_inst at once, while
    /// Destroy itself finishes later in the frame.
    /// </summary>
    public static void SetActive(bool bActive)
    {
        UIGuildRecord pClass = null;
        if (bActive == true)
            pClass = Inst;
        else
        {
            pClass = s_inst;
            if (pClass)
            {
                if (pClass.gameObject.activeSelf == true)
                    pClass.gameObject.SetActive(false);
                Destroy(pClass.gameObject);
            }
        }
    }

    /// <summary>
    /// An iResult of 0 removes the members whose AccountID equals SelectNum, resets SelectNum to -1
    /// and lowers CurrentUser by one. Any other value only rebuilds the list through InitData.
    /// </summary>
    public void ResetGuildUserInfo(int iResult = 1)
    {
        if (iResult == 0)
        {
            for (int i = 0; i < Managers.I.Guild.MyGuild._guildUsers.Count; i++)
            {
                if (Managers.I.Guild.MyGuild._guildUsers[i].AccountID == SelectNum)
                {
                    Managers.I.Guild.MyGuild._guildUsers.Remove(Managers.I.Guild.MyGuild._guildUsers[i]);
                }
            }
            SelectNum = -1;
            Managers.I.Guild.MyGuild.CurrentUser = Managers.I.Guild.MyGuild.CurrentUser - 1;
        }
        InitData();
    }

}
