/*
 * Shows a PvP ranking window with four tabs (whole ranking, nation ranking, friends and battle
 * record), built from lists held in the shared user info. The static Inst and SetActive pair loads
 * the window prefab on demand and destroys it on close, while OnEnable and OnDisable keep s_inst
 * pointing at the live instance. On Start the friend list is sorted, the header and the player
 * summary are filled, and the tab last saved in the UI manager is shown. Each tab change refills
 * one UIScrollView2 through an item callback, and a row's info button maps that row's index back
 * into the same list to request the player's details.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPvpRanking : MonoBehaviour {

    /// <summary>
    /// Record is the value behind the button named BattleBtn. The chosen value is kept in
    /// CFunc.GetUICM().CurrentPvpRankTab rather than on this component, so it survives the window
    /// being destroyed.
    /// </summary>
    public enum PvpRankTabType {
        All,
        Nation,
        Friend,
        Record,
    };

    /// <summary>
    /// The tab buttons and the list panel are looked up in InitString and stay null until Start has
    /// run, so ChangeTab cannot work before that.
    /// </summary>
    UIButton allTab;
    UIButton nationTab;
    UIButton friendTab;
    UIButton battleTab;
    UIPanel listPanel;

    /// <summary>
    /// Set by OnEnable and cleared by OnDisable, so it is non-null only while an instance is
    /// enabled.
    /// </summary>
    static UIPvpRanking s_inst = null;
    private static UIPvpRanking Inst
    {   
        get
        {
            if (s_inst == null)
            {
                // Instantiating the prefab runs the new instance's OnEnable, which is what assigns
                // s_inst. The getter never writes the field itself, so it returns whatever
                // OnEnable left there.
                GameObject obj = (GameObject)Instantiate(Resources.Load("UI/UIPvpRanking", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                obj.name = "UIPvpRanking";
                CFunc.UIChildAttach(obj);
                obj.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                obj.gameObject.transform.localScale = Vector3.one; // 꼭기본설정 해줘야함. 이거때문에 자꾸 쭈구레지네;;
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
    /// Returns false when no instance is enabled, and otherwise reports the window object's own
    /// active flag.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null)
            return false;
            
        return s_inst.gameObject.activeSelf;
    }
    
    /// <summary>
    /// Opening goes through Inst, which creates the window only when none is live. Closing
    /// deactivates the live window and then destroys it.
    /// </summary>
    public static void SetActive(bool bActive)
    {
        UIPvpRanking inst = null;
        if (bActive)
        {
            inst = Inst;
        }
        else
        {
            inst = s_inst;
            // The double negation uses the UnityEngine.Object bool conversion, so a destroyed but
            // not yet nulled reference counts as absent.
            if (!!inst)
            {
                // Deactivating first fires OnDisable at once, which clears s_inst right away
                // instead of at the end of the frame when Destroy takes effect.
                if( inst.gameObject.activeSelf )
                    inst.gameObject.SetActive(false);
                Destroy(inst.gameObject);
            }
        }
    }
    
    public static UIPvpRanking GetInst()
    {
        return s_inst;
    }
    
	void Start () {
        // GameFriends is sorted in place, highest DuelScore first. The friend tab shows rows in
        // this order and OnRankInfoBtn indexes the same list, so both rely on this sort having
        // run. For example, scores 1200, 1500 and 900 become 1500, 1200 and 900.
        List<UserManager.FriendInfo> list = SingletonMono<Managers>.I.UserInfo.GameFriends;
        list.Sort(delegate(UserManager.FriendInfo f1, UserManager.FriendInfo f2) {
            return (f1.DuelScore>f2.DuelScore) ? -1 : ((f1.DuelScore<f2.DuelScore) ? 1 : 0);
        });

        // InitString must run first because it caches the tab buttons and the list panel that
        // ChangeTab uses.
        InitString();
        ChangeTab(CFunc.GetUICM().CurrentPvpRankTab);
	}

    void InitString()
    {
        listPanel = transform.FindChild("ScrollView").GetComponent<UIPanel>();

        UILabel detailTopLb = transform.FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>();
        detailTopLb.text = LangData.Get("Text_707");
        
        
        // MyInfo.
        Transform myInfo = transform.FindChild("MyInfo");
        // The portrait comes from the master the player has currently selected, using its texture
        // name under the player image folder.
        MasterData.MasterInfo masterInfo = MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex).Value;
        Texture tex = Resources.Load("Image/Player/" + masterInfo.Texture, typeof(Texture)) as Texture;
        myInfo.FindChild("Texture").GetComponent<UITexture>().mainTexture = tex;
        myInfo.FindChild("Level").GetComponent<UILabel>().text = string.Format("Lv.{0} {1}", SingletonMono<Managers>.I.UserInfo.UserLevel, SingletonMono<Managers>.I.UserInfo.NickName);
        // For example, a Nation of 3 gives the sprite name select_Country_icon03.
        myInfo.FindChild("Nation").GetComponent<UISprite>().spriteName = string.Format("select_Country_icon0{0}", SingletonMono<Managers>.I.UserInfo.Nation);
        // Korean text puts the localized suffix after the number, and other languages put the
        // localized label before a colon. In both cases a player with zero wins and zero losses
        // sees -- instead of a rank.
        if(LangData.lType == EUtil.Language.Korean)
        {
            if(SingletonMono<Managers>.I.UserInfo.DuelWin == 0 && SingletonMono<Managers>.I.UserInfo.DuelLose == 0)
            {
                myInfo.FindChild("Point").GetComponent<UILabel>().text = string.Format("{0}{1}", SingletonMono<Managers>.I.UserInfo.DuelScore, LangData.Get("Text_1090"));
                myInfo.FindChild("Rank").GetComponent<UILabel>().text = string.Format("{0} : --", LangData.Get("Text_382"));
            }
            else
            {
                myInfo.FindChild("Point").GetComponent<UILabel>().text = string.Format("{0}{1}", SingletonMono<Managers>.I.UserInfo.DuelScore, LangData.Get("Text_1090"));
                myInfo.FindChild("Rank").GetComponent<UILabel>().text = string.Format("{0} : {1}{2}", LangData.Get("Text_382"), SingletonMono<Managers>.I.UserInfo.DuelRanking, LangData.Get("Text_1089"));
            }
        }
        else
        {
            if(SingletonMono<Managers>.I.UserInfo.DuelWin == 0 && SingletonMono<Managers>.I.UserInfo.DuelLose == 0)
            {
                myInfo.FindChild("Point").GetComponent<UILabel>().text = string.Format("{0}:{1}", LangData.Get("Text_1090"), SingletonMono<Managers>.I.UserInfo.DuelScore);
                myInfo.FindChild("Rank").GetComponent<UILabel>().text = string.Format("{0} : --", LangData.Get("Text_382"));
            }
            else
            {
                myInfo.FindChild("Point").GetComponent<UILabel>().text = string.Format("{0}:{1}", LangData.Get("Text_1090"), SingletonMono<Managers>.I.UserInfo.DuelScore);
                myInfo.FindChild("Rank").GetComponent<UILabel>().text = string.Format("{0} : {1}", LangData.Get("Text_382"), SingletonMono<Managers>.I.UserInfo.DuelRanking);;
            }
        }
        
        // Without a guild the whole Mark object is hidden. With a guild, each of the two layer
        // textures is replaced only when its resource loads, and g0 takes the league mark of the
        // guild's previous season.
        if( SingletonMono<Managers>.I.UserInfo.IsGuild == false )
        {
            Transform markObj = myInfo.FindChild("Mark");
            markObj.gameObject.SetActive(false);
        }
        else
        {
            Transform markObj = myInfo.FindChild("Mark");
            tex = Resources.Load("Image/Guild/MarkA" + SingletonMono<Managers>.I.Guild.MyGuild.MarkA, typeof(Texture)) as Texture;
            if(tex)
                markObj.FindChild("g1").GetComponent<UITexture>().mainTexture = tex;
            tex = Resources.Load("Image/Guild/MarkB" + SingletonMono<Managers>.I.Guild.MyGuild.MarkB, typeof(Texture)) as Texture;
            if(tex)
                markObj.FindChild("g2").GetComponent<UITexture>().mainTexture = tex;
            markObj.FindChild("g0").GetComponent<UITexture>().mainTexture = SingletonMono<Managers>.I.Guild.GetGuildLegueMark(SingletonMono<Managers>.I.Guild.MyGuild.BeforeSeasonLeague);
        }
        
        
        
        // Tab.
        Transform tabObj = transform.FindChild("TabButton");
        // These lookup names, including NationlBtn, must match both the prefab hierarchy and the
        // names compared in OnBtnClick.
        allTab = tabObj.FindChild("AllBtn").GetComponent<UIButton>();
        nationTab = tabObj.FindChild("NationlBtn").GetComponent<UIButton>();
        friendTab = tabObj.FindChild("FriendBtn").GetComponent<UIButton>();
        battleTab = tabObj.FindChild("BattleBtn").GetComponent<UIButton>();
        allTab.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_624"); 
        nationTab.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_625");
        friendTab.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_626");
        battleTab.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_627");
    }
	
	void Update () {
        
	}

    /// <summary>
    /// Called from the tab buttons. UIButton.current is the button that fired, and its object name
    /// picks the tab; a name that matches none of the four leaves the view unchanged.
    /// </summary>
    public void OnBtnClick()
    {
        if(UIButton.current.name.Equals("AllBtn"))
        {
            ChangeTab(PvpRankTabType.All);
        }
        else if(UIButton.current.name.Equals("NationlBtn"))
        {
            ChangeTab(PvpRankTabType.Nation);
        }
        else if(UIButton.current.name.Equals("FriendBtn"))
        {
            ChangeTab(PvpRankTabType.Friend);
        }
        else if(UIButton.current.name.Equals("BattleBtn"))
        {
            ChangeTab(PvpRankTabType.Record);
        }
    }

    void ChangeTab(PvpRankTabType tab)
    {
        // The tab is saved first because ChangeScrollView and OnRankInfoBtn read CurrentPvpRankTab
        // rather than taking it as a parameter.
        CFunc.GetUICM().CurrentPvpRankTab = tab;
        
        // The selected tab's button is disabled so it cannot be pressed again, and the other three
        // are re-enabled.
        allTab.isEnabled = !(tab == PvpRankTabType.All);
        nationTab.isEnabled = !(tab == PvpRankTabType.Nation);
        friendTab.isEnabled = !(tab == PvpRankTabType.Friend);
        battleTab.isEnabled = !(tab == PvpRankTabType.Record);
        
        // ScrollView.
        if(tab == PvpRankTabType.Friend)
        {
            ChangeFriendScrollView();
        }
        else
        {
            ChangeScrollView();
        }
    }
    
    void ChangeFriendScrollView()
    {
        UIScrollView2 scrollView = listPanel.GetComponent<UIScrollView2>();
        // Existing rows are cleared before the cell size and template are set and before Init
        // builds the new rows.
        scrollView.RemoveAll();
        GameObject itemTemplate = null;
        
        scrollView.cellWidth = 490.0f;
        scrollView.cellHeight = 70.0f;
        itemTemplate = Resources.Load("UI/UIPvpRankingItem") as GameObject;
        
        int count = SingletonMono<Managers>.I.UserInfo.GameFriends.Count;
        // Init takes the row count and a callback that fills the item at each index. The callback
        // indexes GameFriends directly rather than a copy, so rows follow the order the list had
        // after the sort in Start.
        scrollView.Init(count, delegate(UIListItem item, int index) {
            UserManager.FriendInfo info = SingletonMono<Managers>.I.UserInfo.GameFriends[index];
            
            GameObject parent = item.Target.transform.FindChild("main").gameObject;
            parent.SetActive(true);
            
            Transform masterObj = parent.transform.FindChild("Master");
            MasterData.MasterInfo masterInfo = MasterData.I.GetMasterInfo(info.MasterIndex).Value;
            Texture tex = Resources.Load("Image/Player/" + masterInfo.Texture, typeof(Texture)) as Texture;
            masterObj.FindChild("Texture").GetComponent<UITexture>().mainTexture = tex;
            masterObj.FindChild("Nation").GetComponent<UISprite>().spriteName = string.Format("select_Country_icon0{0}", info.Nation);
            if( info.IsGuild == false )
            {
                Transform markObj = masterObj.FindChild("Mark");
                markObj.gameObject.SetActive(false);
            }
            else
            {
                Transform markObj = masterObj.FindChild("Mark");
                tex = Resources.Load("Image/Guild/MarkA" + info.MarkA, typeof(Texture)) as Texture;
                if(tex)
                    markObj.FindChild("g1").GetComponent<UITexture>().mainTexture = tex;
                tex = Resources.Load("Image/Guild/MarkB" + info.MarkB, typeof(Texture)) as Texture;
                if(tex)
                    markObj.FindChild("g2").GetComponent<UITexture>().mainTexture = tex;
                markObj.FindChild("g0").GetComponent<UITexture>().mainTexture = SingletonMono<Managers>.I.Guild.GetGuildLegueMark(info.BeforeSeasonLeague);
            }
            
            parent.transform.FindChild("Point").FindChild("Label").GetComponent<UILabel>().text = info.DuelScore.ToString();
            parent.transform.FindChild("Fame").FindChild("Label").GetComponent<UILabel>().text = info.ReputationPoint.ToString();
            parent.transform.FindChild("Name").GetComponent<UILabel>().text = string.Format("Lv.{0} {1}", info.Level, info.NickName);

            UIButton infoBtn = parent.transform.FindChild("InfoBtn").GetComponent<UIButton>();
            EventDelegate evt = new EventDelegate();
            evt.Set(this, "OnRankInfoBtn");
            // Removing an equal delegate before adding one keeps a single OnRankInfoBtn handler,
            // even if the callback fills the same item more than once.
            infoBtn.onClick.Remove(evt);
            infoBtn.onClick.Add(evt);
            
            if(LangData.lType == EUtil.Language.Korean)
            {
                // Row numbers start at 1, so index 0 shows 1; the localized suffix is appended
                // only for Korean.
                parent.transform.FindChild("Num").GetComponent<UILabel>().text = string.Format("{0}{1}", index + 1, LangData.Get("Text_1089"));
            }
            else
            {
                parent.transform.FindChild("Num").GetComponent<UILabel>().text = string.Format("{0}", index + 1);
            }
        }, itemTemplate);
        
        // After the rebuild, the scroll position is reset and the panel is refreshed so the new
        // rows are drawn.
        scrollView.ResetPosition();
        listPanel.Refresh();
    }

    void ChangeScrollView()
    {
        UIScrollView2 scrollView = listPanel.GetComponent<UIScrollView2>();
        scrollView.RemoveAll();
        GameObject itemTemplate = null;
        List<UserManager.PvpRankInfo> list = null;
        // Record rows use their own template and a taller cell, 122 instead of 70. All and Nation
        // share the ranking template and differ only in which list they use.
        if(CFunc.GetUICM().CurrentPvpRankTab == PvpRankTabType.Record)
        {
            itemTemplate = Resources.Load("UI/UIPvpRecordItem") as GameObject;
            
            scrollView.cellWidth = 490.0f;
            scrollView.cellHeight = 122.0f;
            list = SingletonMono<Managers>.I.UserInfo.PvpRecordInfos;
        }
        else
        {
            if(CFunc.GetUICM().CurrentPvpRankTab == PvpRankTabType.All)
            {
                list = SingletonMono<Managers>.I.UserInfo.PvpAllRankUserInfos;
            }
            else
            {
                list = SingletonMono<Managers>.I.UserInfo.PvpNationRankUserInfos;
            }
            scrollView.cellWidth = 490.0f;
            scrollView.cellHeight = 70.0f;
            itemTemplate = Resources.Load("UI/UIPvpRankingItem") as GameObject;
        }
        
        
        // The callback captures the chosen list, so each row reads from the list of the tab that
        // was active when the view was built.
        scrollView.Init(list.Count, delegate(UIListItem item, int index) {
            UserManager.PvpRankInfo info = list[index];
            
            GameObject parent = item.Target.transform.FindChild("main").gameObject;
            parent.SetActive(true);
            
            Transform masterObj = parent.transform.FindChild("Master");
            MasterData.MasterInfo masterInfo = MasterData.I.GetMasterInfo(info.MasterIndex).Value;
            Texture tex = Resources.Load("Image/Player/" + masterInfo.Texture, typeof(Texture)) as Texture;
            masterObj.FindChild("Texture").GetComponent<UITexture>().mainTexture = tex;
            masterObj.FindChild("Nation").GetComponent<UISprite>().spriteName = string.Format("select_Country_icon0{0}", info.Nation);
            if( info.IsGuild == false )
            {
                Transform markObj = masterObj.FindChild("Mark");
                markObj.gameObject.SetActive(false);
            }
            else
            {
                Transform markObj = masterObj.FindChild("Mark");
                tex = Resources.Load("Image/Guild/MarkA" + info.MarkA, typeof(Texture)) as Texture;
                if(tex)
                    markObj.FindChild("g1").GetComponent<UITexture>().mainTexture = tex;
                tex = Resources.Load("Image/Guild/MarkB" + info.MarkB, typeof(Texture)) as Texture;
                if(tex)
                    markObj.FindChild("g2").GetComponent<UITexture>().mainTexture = tex;
                markObj.FindChild("g0").GetComponent<UITexture>().mainTexture = SingletonMono<Managers>.I.Guild.GetGuildLegueMark(info.BeforeSeasonLeague);
            }
            
            parent.transform.FindChild("Point").FindChild("Label").GetComponent<UILabel>().text = info.DuelScore.ToString();
            parent.transform.FindChild("Fame").FindChild("Label").GetComponent<UILabel>().text = info.ReputationPoint.ToString();
            parent.transform.FindChild("Name").GetComponent<UILabel>().text = string.Format("Lv.{0} {1}", info.Level, info.NickName);

            UIButton infoBtn = parent.transform.FindChild("InfoBtn").GetComponent<UIButton>();
            EventDelegate evt = new EventDelegate();
            evt.Set(this, "OnRankInfoBtn");
            infoBtn.onClick.Remove(evt);
            infoBtn.onClick.Add(evt);
            
            // Record rows show the mode, the win or loss and the time, while ranking rows show a
            // position number instead.
            if(CFunc.GetUICM().CurrentPvpRankTab == PvpRankTabType.Record)
            {
                bool isAIBattle = info.IsAIBattle;
                bool isWin = info.IsWin;
                UISprite modeSprite = parent.transform.FindChild("Mode").GetComponent<UISprite>();
                modeSprite.spriteName = isAIBattle ? "icon_mode00" : "icon_mode01";
                // MakePixelPerfect resets the sprite to the chosen icon's own size, and the
                // following scale then enlarges it by half.
                modeSprite.MakePixelPerfect();
                modeSprite.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
                parent.transform.FindChild("Bar").GetComponent<UISprite>().spriteName = isWin ? "Record_list_win" : "Record_list_lose";

                string timeText = string.Empty;
                // info.Time must hold an integer string, or int.Parse throws. The ten-thousands
                // digit picks the unit text and the remainder is the amount: 10035 gives type 1
                // and 35, and 20007 gives type 2 and 7. A value below 10000, or 40000 and above,
                // matches no case and leaves the time text empty.
                int time = int.Parse(info.Time);
                int timeType = time / 10000;
                switch(timeType)
                {
                case 1:
                    timeText = string.Format("{0}{1}", time % 10000, LangData.Get("Text_224"));
                    break;
                case 2:
                    timeText = string.Format("{0}{1}", time % 20000, LangData.Get("Text_225"));
                    break;
                case 3:
                    timeText = string.Format("{0}{1}", time % 30000, LangData.Get("Text_226"));
                    break;
                }

                // The format puts the result text before the time even though the time is argument
                // 0. The bracketed hex codes are NGUI color tags, giving win and loss different
                // result colors.
                string resultText = isWin ? string.Format("[0096FF]{1} [B2B2B2]({0})", timeText, LangData.Get("Text_309")) : string.Format("[FF9600]{1} [B2B2B2]({0})", timeText, LangData.Get("Text_310"));
                parent.transform.FindChild("Time").GetComponent<UILabel>().text = resultText;
            }
            else
            {
                if(LangData.lType == EUtil.Language.Korean)
                {
                    parent.transform.FindChild("Num").GetComponent<UILabel>().text = string.Format("{0}{1}", index + 1, LangData.Get("Text_1089"));
                }
                else
                {
                    parent.transform.FindChild("Num").GetComponent<UILabel>().text = string.Format("{0}", index + 1);
                }
            }
        }, itemTemplate);
        
        scrollView.ResetPosition();
        listPanel.Refresh();
    }
    
    public void OnRankInfoBtn()
    {
        // The button sits under main, which sits under the item object. That item is named
        // UIScrollView2ItemIndex: followed by its index, so stripping the prefix gives the row;
        // for example, UIScrollView2ItemIndex:4 yields 4, the fifth entry of the current tab's
        // list.
        GameObject parent = UIButton.current.transform.parent.parent.gameObject;
        
        string objName = parent.name.Replace("UIScrollView2ItemIndex:", string.Empty);
        int index = int.Parse(objName);
        
        int accountId = -1;
        if(CFunc.GetUICM().CurrentPvpRankTab == PvpRankTabType.Friend)
        {
            if(SingletonMono<Managers>.I.UserInfo.GameFriends.Count > index)
            {
                accountId = SingletonMono<Managers>.I.UserInfo.GameFriends[index].AccountID;
            }
        }
        else
        {
            // This choice of list mirrors ChangeScrollView and must stay in step with it, or the
            // index would point into a different list from the one on screen.
            List<UserManager.PvpRankInfo> list = null;
            if(CFunc.GetUICM().CurrentPvpRankTab == PvpRankTabType.Record)
            {
                list = SingletonMono<Managers>.I.UserInfo.PvpRecordInfos;
            }
            else if(CFunc.GetUICM().CurrentPvpRankTab == PvpRankTabType.All)
            {
                list = SingletonMono<Managers>.I.UserInfo.PvpAllRankUserInfos;
            }
            else
            {
                list = SingletonMono<Managers>.I.UserInfo.PvpNationRankUserInfos;
            }
            
            if(list.Count > index)
            {
                accountId = list[index].AccountID;
            }
        }
        
        // accountId stays -1 when the index is past the end of the list, and only a positive id
        // sends the request for that player's deck information.
        if(accountId > 0)
        {
            SingletonMono<Managers>.I.Web.SendOtherDeckInfo(accountId, EUtil.ReqUserInfoType.UserInfo, 0);
        }
    }
    
    public void Back()
    {
        // Resetting the saved tab makes the next opening start on the whole ranking rather than on
        // the last tab viewed.
        CFunc.GetUICM().CurrentPvpRankTab = PvpRankTabType.All;
    }
}
