/*
 * Shows the guild ranking window, which has a header, an optional block for the player's own
 * guild, four league tabs and a scrolling list built from the guild manager's ranking entries. One
 * live instance is tracked in a static field that OnEnable sets and OnDisable clears, and the
 * static SetActive either creates the window from a Resources prefab or hides and destroys it.
 * Start fills the header and the own-guild block, highlights a tab and then starts the coroutine
 * that rebuilds the list rows. Pressing a league tab highlights it and sends a ranking request,
 * and a click flag blocks further tab requests until other code clears it through ClickCheck.
 * Pressing a row or the own-guild block stores that guild's index and requests its details.
 */
using UnityEngine;
using System.Collections;

public class UIGuildRankingList : MonoBehaviour {
 
    /// <summary>
    /// The live instance; it is non-null only while the window's object is enabled, so it also
    /// serves as the open or closed state.
    /// </summary>
    static UIGuildRankingList s_inst = null;

    /// <summary>
    /// Header sections found under "Top" in Start: Top1 holds the title and reward button, Top2 the
    /// player's own guild, and Top3 the league tabs.
    /// </summary>
    Transform Top1, Top2, Top3;
    public UIPanel pPanel;
    UIScrollView pView = null;
    UIGrid _listGrid = null;
    /// <summary>
    /// Never assigned in this class, so Start highlights the tab for its default value of 0.
    /// </summary>
    private int SelectLeague;
    private int SelectNum = -1;
    /// <summary>
    /// Set after a tab sends a ranking request, and it blocks every later tab request until it is
    /// cleared through ClickCheck.
    /// </summary>
    bool _ClickCheck = false;

    /// <summary>
    /// Local positions for the ones-digit sprite. List rows use vOne when the rank is a single
    /// digit and vTwo when a tens digit sits beside it, and vMyOne and vMyTwo do the same for the
    /// own-guild row.
    /// </summary>
    Vector3 vTwo    = new Vector3(-185, 7, 0);
    Vector3 vOne    = new Vector3(-197, 7, 0);        
    Vector3 vMyTwo  = new Vector3(-179, 7, 0);
    Vector3 vMyOne  = new Vector3(-186, 7, 0);

    /// <summary>
    /// Where Top3 sits: TopPos1 when the own-guild block is shown, TopPos2, 90 units higher, when
    /// the player has no guild.
    /// </summary>
    Vector3 TopPos1 = new Vector3(0, 0, 0);
    Vector3 TopPos2 = new Vector3(0, 90, 0);
    /// <summary>
    /// Name of the last tab that sent a request, so pressing the same tab again sends nothing. It
    /// starts empty, so the first press of any tab goes through.
    /// </summary>
    string szBtn = string.Empty;
    /// <summary>
    /// Lets other code clear the click flag, which enables the league tabs again.
    /// </summary>
    public bool ClickCheck
    {
        get { return _ClickCheck;}
        set { _ClickCheck = value; }
    }
	
    /// <summary>
    /// Creates the window on first use. Instantiating an active prefab runs OnEnable on the new
    /// component, which sets s_inst, so the getter returns that new instance; the local go is only
    /// used for naming, attaching through CFunc.UIChildAttach and resetting position and scale.
    /// </summary>
    static UIGuildRankingList Inst
    {
        get
        {          
            if (s_inst == null)
            {
                GameObject go = (GameObject)GameObject.Instantiate (Resources.Load ("UI/UIGuildRankingList", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                go.name = "UIGuildRankingList";
                CFunc.UIChildAttach (go);
                go.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                go.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;            
        }
    }

    void OnEnable()
    {
        // Registering here and clearing in OnDisable ties s_inst to the enabled state rather than
        // to the object's lifetime.
        s_inst = this;    
    }

    void OnDisable()
    {
        s_inst = null;
    }

    /// <summary>
    /// Returns the current instance without creating one, unlike Inst, and gives null when the
    /// window is closed.
    /// </summary>
    public static UIGuildRankingList GetInst()
    {
        return s_inst;
    }

    /// <summary>
    /// False when no instance exists; otherwise reports the object's own active flag.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null)
            return false;

		return s_inst.gameObject.activeSelf;
	}

    /// <summary>
    /// Destroys every row under the grid. Unity carries out Destroy later in the frame, so the old
    /// children still sit under the grid until then.
    /// </summary>
    void AllDelete()
    {
        if(_listGrid)
        {
            foreach (Transform child in _listGrid.transform)
            {
                GameObject.Destroy(child.gameObject);
            }            
        }                        
    }

    /// <summary>
    /// Runs once after the window is created and reads the guild data from Managers at that moment;
    /// nothing in this class refills the header or the own-guild block afterwards.
    /// </summary>
    void Start()
    {
        Top1 = transform.FindChild("Top").FindChild("Top1");
        Top1.FindChild("title").GetComponent<UILabel>().text = LangData.Get("Text_378");
        Top1.FindChild("text1").GetComponent<UILabel>().text = LangData.Get("Text_379") + " 12" + LangData.Get("Text_272");
        Top1.FindChild("text2").GetComponent<UILabel>().text = "2015.6.18 ~ 2015.7.13";
        Top1.FindChild("text3").GetComponent<UILabel>().text = LangData.Get("Text_380");
        Top1.FindChild("rewardBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_67");

        Top2 = transform.FindChild("Top").FindChild("Top2");
        Top3 = transform.FindChild("Top").FindChild("Top3");

        // 길드가 가입이 되어있으면
        if (SingletonMono<Managers>.I.UserInfo.IsGuild == true)
        {            
            Top2.gameObject.SetActive(true);
            Top2.FindChild("title").GetComponent<UILabel>().text = LangData.Get("Text_381");            
            Top3.localPosition = TopPos1;

            var MyGuild = SingletonMono<Managers>.I.Guild.MyGuild;
            Transform child = Top2.FindChild("RankInfo");

			child.FindChild("name").GetComponent<UILabel>().text = MyGuild.Name;
            child.FindChild("countLabel").GetComponent<UILabel>().text = LangData.Get("Text_364");
            // Shown as current/max members, e.g. "18/30".
            child.FindChild("count").GetComponent<UILabel>().text = MyGuild.CurrentUser.ToString() + "/" + MyGuild.MaxUser.ToString();         
            child.FindChild("score").gameObject.SetActive(true);
            child.FindChild("t").gameObject.SetActive(true);
            child.FindChild("score").GetComponent<UILabel>().text = MyGuild.GuildPower.ToString();


            Texture flagTexture = null;
            // Each mark index picks a texture by name. When no asset matches, Load returns null
            // and the prefab's texture stays.
            flagTexture = Resources.Load("Image/Guild/MarkA" + MyGuild.MarkA, typeof(Texture)) as Texture;
            if(flagTexture)
            {
                child.FindChild("g1").GetComponent<UITexture>().mainTexture = flagTexture;
            }

            flagTexture = Resources.Load("Image/Guild/MarkB" + MyGuild.MarkB, typeof(Texture)) as Texture;
            if(flagTexture)
            {
                child.FindChild("g2").GetComponent<UITexture>().mainTexture = flagTexture;
            }
            

            // Clicking the own-guild block calls OnMyGuildBtnClick by name through the
            // EventDelegate.
            EventDelegate buttonEvent = new EventDelegate();
            buttonEvent.Set(this, "OnMyGuildBtnClick");
            child.GetComponent<UIButton>().onClick.Add(buttonEvent);            
            child.FindChild("g0").GetComponent<UITexture>().mainTexture = SingletonMono<Managers>.I.Guild.GetGuildLegueMark(MyGuild.BeforeSeasonLeague);
                        
            // Ranks 0 to 9 use one digit sprite in num2 and hide num1. Larger ranks read only
            // szR[0] and szR[1]: the tens digit always gets the _w variant, and the ones digit
            // gets it only when it is 1, 2 or 3. For rank 12, num1 is 1_w and num2 is 2_w; for
            // rank 15, num2 is plain 5.
            if(MyGuild.CurrentRank >= 0 && MyGuild.CurrentRank <= 9)
            {
                child.FindChild("num1").gameObject.SetActive(false);
                child.FindChild("num2").GetComponent<UISprite>().spriteName = MyGuild.CurrentRank.ToString();
                child.FindChild("num2").localPosition = vMyOne;
            }
            else
            {
                string szR = MyGuild.CurrentRank.ToString();
                child.FindChild("num1").GetComponent<UISprite>().spriteName = szR[0].ToString() + "_w";
                if(szR[1].ToString() == "1" || szR[1].ToString() == "2" || szR[1].ToString() == "3")
                {
                    child.FindChild("num2").GetComponent<UISprite>().spriteName = szR[1].ToString() + "_w";
                }
                else
                {
                    child.FindChild("num2").GetComponent<UISprite>().spriteName = szR[1].ToString();
                }
                                
                child.FindChild("num2").localPosition = vMyTwo;
            }            
            
            // Ranks 1 to 3 get gold, silver and bronze sprites; any other rank, including 0, gets
            // rank_00.
            if(MyGuild.CurrentRank == 1)
            {
                child.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_gold";
            }
            else if(MyGuild.CurrentRank == 2)
            {
                child.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_Silver";
            }
            else if(MyGuild.CurrentRank == 3)
            {
                child.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_bronze";
            }
            else
            {
                child.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_00";
            }
			// This mark follows the current League, while g0 above uses BeforeSeasonLeague.
			child.FindChild("mark").GetComponent<UISprite>().spriteName = SingletonMono<Managers>.I.Guild.GetGuildListCurrentRankMark(MyGuild.League);
            
            pPanel.SetRect(0,-93.52f, 484, 414);
        }
        // 길드가 가입이 안되어있으면
        else
        {
            Top2.gameObject.SetActive(false);
            Top3.localPosition = TopPos2;
            pPanel.SetRect(0, -135, 484, 496);
        }        
        
        // 길드 리그
        Top3.FindChild("title").GetComponent<UILabel>().text = LangData.Get("Text_382");
        Top3.FindChild("0Btn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_383");
        Top3.FindChild("1Btn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_384");
        Top3.FindChild("2Btn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Gold");
        Top3.FindChild("3Btn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_386");

        // The tab highlight is set before the list is built, and SetSelectLeague looks Top3 up
        // again by itself.
        SetSelectLeague(SelectLeague);
        SetInitData();
    }

    /// <summary>
    /// Public, so it can be called again to rebuild the rows from whatever RankingGuilds holds at
    /// that time. The grid and scroll view are looked up first because AllDelete and the coroutine
    /// both use them.
    /// </summary>
    public void SetInitData()
    {
        _listGrid = pPanel.GetComponentInChildren<UIGrid>();
        pView = pPanel.GetComponent<UIScrollView>();
        StartCoroutine(SetGuildRankingList());
    }

    /// <summary>
    /// Clears the old rows, then builds one row for each entry of RankingGuilds in list order.
    /// </summary>
    IEnumerator SetGuildRankingList()
    {
        AllDelete();

        if(SingletonMono<Managers>.I.Guild.RankingGuilds.Count < 0)
        {            
            yield break;
        }
                
        for(int i=0; i < SingletonMono<Managers>.I.Guild.RankingGuilds.Count; i++)
        {
            GuildManager.GuildInfo gInfo = SingletonMono<Managers>.I.Guild.RankingGuilds[i];
            
            GameObject _itemInfo = Instantiate (Resources.Load ("UI/UIGuildRankListItem")) as GameObject;
            // The row's name is the guild index, which OnGuildBtnClick parses back to learn which
            // guild was pressed.
            _itemInfo.name = gInfo.Index.ToString();
            _itemInfo.transform.parent = _listGrid.transform;
            _itemInfo.transform.localScale = Vector3.one;
            
            // Marks the player's own guild in the list with the list_2 background.
            if(SingletonMono<Managers>.I.UserInfo.IsGuild && SingletonMono<Managers>.I.UserInfo.GuildIndex == gInfo.Index)
            {
                _itemInfo.transform.FindChild("bg").GetComponent<UISprite>().spriteName = "list_2";
            }            

            // Lets a drag that starts on a row scroll the list.
            _itemInfo.GetComponent<UIDragScrollView>().scrollView = pView;
            _itemInfo.transform.FindChild("name").GetComponent<UILabel>().text = gInfo.Name;
            _itemInfo.transform.FindChild("countLabel").GetComponent<UILabel>().text = LangData.Get("Text_364");
            _itemInfo.transform.FindChild("count").GetComponent<UILabel>().text = gInfo.CurrentUser.ToString() + "/" + gInfo.MaxUser.ToString();         
            _itemInfo.transform.FindChild("score").gameObject.SetActive(true);
            _itemInfo.transform.FindChild("t").gameObject.SetActive(true);
            _itemInfo.transform.FindChild("score").GetComponent<UILabel>().text = gInfo.GuildPower.ToString();

            Texture flagTexture = null;
            flagTexture = Resources.Load("Image/Guild/MarkA" + gInfo.MarkA, typeof(Texture)) as Texture;
            if(flagTexture)
            {
                _itemInfo.transform.FindChild("g1").GetComponent<UITexture>().mainTexture = flagTexture;
            }

            flagTexture = Resources.Load("Image/Guild/MarkB" + gInfo.MarkB, typeof(Texture)) as Texture;
            if(flagTexture)
            {
                _itemInfo.transform.FindChild("g2").GetComponent<UITexture>().mainTexture = flagTexture;
            }
            

            // Every row shares OnGuildBtnClick, which tells rows apart by the object name.
            EventDelegate buttonEvent = new EventDelegate();
            buttonEvent.Set(this, "OnGuildBtnClick");
            _itemInfo.GetComponent<UIButton>().onClick.Add(buttonEvent);            
            _itemInfo.transform.FindChild("g0").GetComponent<UITexture>().mainTexture = SingletonMono<Managers>.I.Guild.GetGuildLegueMark(gInfo.BeforeSeasonLeague);
                        
            // Same digit and medal rules as the own-guild row, but with the vOne and vTwo
            // positions.
            if(gInfo.CurrentRank >= 0 && gInfo.CurrentRank <= 9)
            {
                _itemInfo.transform.FindChild("num1").gameObject.SetActive(false);
                _itemInfo.transform.FindChild("num2").GetComponent<UISprite>().spriteName = gInfo.CurrentRank.ToString();
                _itemInfo.transform.FindChild("num2").localPosition = vOne;
            }
            else
            {
                string szR = gInfo.CurrentRank.ToString();
                _itemInfo.transform.FindChild("num1").GetComponent<UISprite>().spriteName = szR[0].ToString() + "_w";
                if(szR[1].ToString() == "1" || szR[1].ToString() == "2" || szR[1].ToString() == "3")
                {
                    _itemInfo.transform.FindChild("num2").GetComponent<UISprite>().spriteName = szR[1].ToString() + "_w";
                }
                else
                {
                    _itemInfo.transform.FindChild("num2").GetComponent<UISprite>().spriteName = szR[1].ToString();
                }
                                
                _itemInfo.transform.FindChild("num2").localPosition = vTwo;
            }            
            
            if(gInfo.CurrentRank == 1)
            {
                _itemInfo.transform.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_gold";
            }
            else if(gInfo.CurrentRank == 2)
            {
                _itemInfo.transform.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_Silver";
            }
            else if(gInfo.CurrentRank == 3)
            {
                _itemInfo.transform.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_bronze";
            }
            else
            {
                _itemInfo.transform.FindChild("rank").GetComponent<UISprite>().spriteName = "rank_00";
            }
        }
        
        // Waits until the end of the frame so the rows destroyed in AllDelete are gone before the
        // grid lays out the new ones. After that, the scroll view moves back to its start and the
        // panel redraws.
        yield return new WaitForEndOfFrame();        
        _listGrid.Reposition ();
        pView.ResetPosition();
        pPanel.Refresh();
        yield return new WaitForEndOfFrame();
    }
	
	void Update () {
	
	}
    
    /// <summary>
    /// Shared click handler for the header buttons, chosen by the pressed object's name; rewardBtn
    /// has no action.
    /// </summary>
    public void OnBtnClick()
    {
        if(UIButton.current.gameObject.name.Equals("rewardBtn") == true)
        {
        }
        else if(UIButton.current.gameObject.name.Equals("0Btn") == true)
        {
            // A tab sends only when no request is pending and it is not the last tab that sent
            // one. It then highlights itself, clears IsDefaultRankingList on the UI manager and
            // requests that league's ranking.
            if(_ClickCheck == false)
            {
                if(szBtn.Equals(UIButton.current.gameObject.name) == false)
                {
                    SetSelectLeague((int)GuildManager.LeagueType.Zero);
                    CFunc.GetUICM().IsDefaultRankingList = false;
                    SingletonMono<Managers>.I.Web.SendRankguild(GuildManager.LeagueType.Zero, 1);
                    // Set only after the request is sent, and it stays true until cleared through
                    // ClickCheck.
                    _ClickCheck = true;
                    szBtn = UIButton.current.gameObject.name;
                }
            }
        }
        else if(UIButton.current.gameObject.name.Equals("1Btn") == true)
        {
            if(_ClickCheck == false)
            {
                if(szBtn.Equals(UIButton.current.gameObject.name) == false)
                {
                    SetSelectLeague((int)GuildManager.LeagueType.One);
                    CFunc.GetUICM().IsDefaultRankingList = false;
                    SingletonMono<Managers>.I.Web.SendRankguild(GuildManager.LeagueType.One, 1);
                    _ClickCheck = true;
                    szBtn = UIButton.current.gameObject.name;
                }
            }
        }
        else if(UIButton.current.gameObject.name.Equals("2Btn") == true)
        {
            if(_ClickCheck == false)
            {
                if(szBtn.Equals(UIButton.current.gameObject.name) == false)
                {
                    SetSelectLeague((int)GuildManager.LeagueType.Two);
                    CFunc.GetUICM().IsDefaultRankingList = false;
                    SingletonMono<Managers>.I.Web.SendRankguild(GuildManager.LeagueType.Two, 1);
                    _ClickCheck = true;
                    szBtn = UIButton.current.gameObject.name;
                }
            }
        }
        else if(UIButton.current.gameObject.name.Equals("3Btn") == true)
        {
            if(_ClickCheck == false)
            {
                if(szBtn.Equals(UIButton.current.gameObject.name) == false)
                {
                    SetSelectLeague((int)GuildManager.LeagueType.Three);
                    CFunc.GetUICM().IsDefaultRankingList = false;
                    SingletonMono<Managers>.I.Web.SendRankguild(GuildManager.LeagueType.Three, 1);
                    _ClickCheck = true;
                    szBtn = UIButton.current.gameObject.name;
                }
            }
        }
    }

    /// <summary>
    /// Stores the own guild's index as the selected guild, then asks for its info with the join
    /// enter state, whereas list rows use the Ranking state.
    /// </summary>
    public void OnMyGuildBtnClick()
    {
        int guildIndex =  SingletonMono<Managers>.I.Guild.MyGuild.Index;
        CFunc.GetUICM().SelectGuild = guildIndex;
        SingletonMono<Managers>.I.Web.SendGetguildinfo(guildIndex, (int)GuildManager.EnterState.join);
    }

    public void OnGuildBtnClick()
    {
        // Reads the index from the row name set in SetGuildRankingList; int.Parse throws if the
        // name is not a number.
        int guildIndex = int.Parse(UIButton.current.gameObject.name);
        CFunc.GetUICM().SelectGuild = guildIndex;
        SingletonMono<Managers>.I.Web.SendGetguildinfo(guildIndex, (int)GuildManager.EnterState.Ranking);        
    }

    /// <summary>
    /// Opening goes through Inst, which creates the window only when none is open. Closing first
    /// deactivates the object so OnDisable clears s_inst at once, because Destroy takes effect
    /// later in the frame; when no instance is open, closing does nothing.
    /// </summary>
    public static void SetActive(bool bActive)
    {		
        UIGuildRankingList inst = null;
		if (bActive) {
			inst = Inst;	
        }
        else
        {
            inst = s_inst;
            if (inst)
            {
                if (inst.gameObject.activeSelf)
                {
                    inst.gameObject.SetActive(false);
                }

                GameObject.Destroy(inst.gameObject);
            }
        }
		
    }

    /// <summary>
    /// Resets all four tabs to their _00 sprites, then gives the chosen league's tab its _01
    /// sprite. Both the button's normal sprite and its Background sprite are set so the two agree.
    /// A value that matches no league leaves every tab unselected.
    /// </summary>
    void SetSelectLeague(int selectL)
    {
        Top3 = transform.FindChild("Top").FindChild("Top3");
        UIButton btn0 = Top3.FindChild("0Btn").GetComponent<UIButton>();
        UIButton btn1 = Top3.FindChild("1Btn").GetComponent<UIButton>();
        UIButton btn2 = Top3.FindChild("2Btn").GetComponent<UIButton>();
        UIButton btn3 = Top3.FindChild("3Btn").GetComponent<UIButton>();

        btn0.normalSprite = "button_rank_tap1_00";   //normal
        btn0.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_rank_tap1_00";
        btn1.normalSprite = "button_rank_tap2_00";   //normal
        btn1.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_rank_tap2_00";
        btn2.normalSprite = "button_rank_tap3_00";
        btn2.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_rank_tap3_00";
        btn3.normalSprite = "button_rank_tap4_00";
        btn3.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_rank_tap4_00";

        if(selectL == (int)GuildManager.LeagueType.Zero)
        {
            btn0.normalSprite = "button_rank_tap1_01";
            btn0.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_rank_tap1_01";
        }        
        else if(selectL == (int)GuildManager.LeagueType.One)
        {
            btn1.normalSprite = "button_rank_tap2_01";
            btn1.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_rank_tap2_01";
        }
        else if(selectL == (int)GuildManager.LeagueType.Two)
        {
            btn2.normalSprite = "button_rank_tap3_01";
            btn2.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_rank_tap3_01";
        }
        else if(selectL == (int)GuildManager.LeagueType.Three)
        {
            btn3.normalSprite = "button_rank_tap4_01";
            btn3.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "button_rank_tap4_01";
        }
    }

}
