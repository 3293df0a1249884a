/*
 * Shows one guild's details and member list in a single on-screen panel, either the player's own
 * guild or another selected guild, and turns button clicks into popups and web requests.
 * SetActive(true) creates the instance from a prefab, and OnEnable and OnDisable track it in a
 * static field; callers then use Open or ResetInitData to pick the guild type and index. InitData
 * fills the header labels and starts the SetGuildUserList coroutine, which rebuilds one list item
 * per member. Clicking an item stores its account ID in SelectNum and shows the action buttons
 * allowed by both positions, and confirmed actions in OnEventBtnClick go to the web layer.
 */
using UnityEngine;
using System.Collections;

public class UIGuildInfo : MonoBehaviour
{
    //	static property accessor
    static UIGuildInfo		s_inst = null;
    /// <summary>
    /// Lazily builds the panel from the "UI/UIGuildInfo" prefab when no instance is live. The
    /// getter never assigns s_inst itself; it returns the new instance only if OnEnable has already
    /// run on it during instantiation, otherwise it still returns null.
    /// </summary>
    static UIGuildInfo		Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject		objChild;
                objChild = (GameObject)GameObject.Instantiate(Resources.Load("UI/UIGuildInfo",typeof(GameObject)),Vector3.zero,Quaternion.identity);
                objChild.name = "UIGuildInfo";
                CFunc.UIChildAttach(objChild);
                objChild.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                objChild.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }

    /// <summary>
    /// Never assigned in this class, so it must be set before InitData reaches the grid and scroll
    /// view lookups, or those lines throw.
    /// </summary>
    public UIPanel pPanel;
    private UIScrollView pView;
    private UIGrid _listGrid;
    private Transform Top;
    private Transform Center;
    /// <summary>
    /// Chooses between the player's own guild and another guild; InitData, SetGuildUserList,
    /// OnBtnClick, OnGuildBtnClick and OnEventBtnClick all branch on it.
    /// </summary>
    private EUtil.GetGuildType gType;
    private GuildManager.GuildInfo gInfo;

    /// <summary>
    /// Index passed to GetSelectGuildInfo when gType is Other; -1 until Open sets it.
    /// </summary>
    private int SelectGuild = -1;
    /// <summary>
    /// Account ID of the clicked member, parsed from the list item's name; -1 means no member is
    /// selected, and OnEventBtnClick ignores clicks in that state.
    /// </summary>
    private int SelectNum = -1;

    /// <summary>
    /// Local x positions for a row's action buttons, from right (vPosBtn0, largest x) to left
    /// (vPosBtn3). EventBtnSetting always gives the rightmost visible button vPosBtn0, so the
    /// visible buttons pack from the right edge.
    /// </summary>
    private Vector3 vPosBtn0 = new Vector3(208.6961f, 0, 0);
    private Vector3 vPosBtn1 = new Vector3(149.3434f, 0, 0);
    private Vector3 vPosBtn2 = new Vector3(89.42674f, 0, 0);
    private Vector3 vPosBtn3 = new Vector3(30, 0, 0);
     
    void    OnEnable()
    {       
        // The only place s_inst is set, which is what lets the Inst getter return a freshly
        // instantiated panel.
        s_inst = this;
    }

    void    OnDisable()
    {     
        // Clearing here means any deactivation, including the one in SetActive(false), makes
        // GetInst return null at once, without waiting for Destroy to finish.
        s_inst = null;
    }      
     
    public static bool  GetActive()
    {
        if (s_inst == null)
        {
            return false;
        }
        // Reports the object's own active flag; false also whenever no instance is registered.
        return s_inst.gameObject.activeSelf;
    }
                                
    /// <summary>
    /// Finished 리스트 모두 삭제
    /// </summary>
    private void AllDelete()
    {
        // The Unity bool check skips the loop while _listGrid is still null, which it is until
        // InitData has run once.
        if (_listGrid)
        {
            foreach (Transform child in _listGrid.transform)
            {
                // Destroy is deferred by Unity, so these children stay under the grid for the rest
                // of the frame; SetGuildUserList waits a frame before repositioning for this
                // reason.
                Destroy(child.gameObject);
            }
        }
    }

    // Use this for initialization
    private void Start()
    {
        // Caches the two section roots and sets fixed localized captions; the guild-specific
        // values are filled afterwards by InitData.
        Top = transform.FindChild("Top");
        Center = transform.FindChild("Center");
        Top.FindChild("title").GetComponent<UILabel>().text = LangData.Get("Text_279");
        Center.FindChild("title").GetComponent<UILabel>().text = LangData.Get("Text_280");
        Top.FindChild("Info").FindChild("guildpower0").GetComponent<UILabel>().text = LangData.Get("Text_281");
        Top.FindChild("Info").FindChild("nation0").GetComponent<UILabel>().text = LangData.Get("Text_282");
        Top.FindChild("Info").FindChild("cPoint0").GetComponent<UILabel>().text = LangData.Get("Text_283");
        Top.FindChild("Info").FindChild("join0").GetComponent<UILabel>().text = LangData.Get("Text_284");
        Top.FindChild("Info").FindChild("A0").GetComponent<UILabel>().text = LangData.Get("Text_285");
        Top.FindChild("Info").FindChild("m0").GetComponent<UILabel>().text = LangData.Get("Text_286");
        Top.FindChild("sBattleViewBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_251");
        Top.FindChild("MgrBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_320");
        
        
        // Loads the data with whatever gType and SelectGuild hold now, so if Open ran before
        // Start, the panel is filled a second time here.
        InitData();
    }    

    /// <summary>
    /// 자료 초기화
    /// </summary>
    private void InitData()
    {
        // Looked up again because Open or ResetInitData can call this method before Start has
        // cached Top.
        Top = transform.FindChild("Top");
        if (gType == EUtil.GetGuildType.Other)
        {
            // Uses the guild at SelectGuild and falls back to TempGuild when no guild is found at
            // that index.
            gInfo = SingletonMono<Managers>.I.Guild.GetSelectGuildInfo(SelectGuild);         
            
            if (gInfo == null)
            {
                gInfo = SingletonMono<Managers>.I.Guild.TempGuild;
            }

            Top.FindChild("MgrBtn").gameObject.SetActive(false);
        }
        else if (gType == EUtil.GetGuildType.My)
        {
            gInfo = SingletonMono<Managers>.I.Guild.MyGuild;

            // The manage button appears only to the guild master, matched either by account ID or
            // by CheckGuildMaster; other guilds never show it.
            if (SingletonMono<Managers>.I.UserInfo.AccountID == gInfo.MasterAccountID ||
				SingletonMono<Managers>.I.Guild.CheckGuildMaster())
            {
                Top.FindChild("MgrBtn").gameObject.SetActive(true);
            }
            else
            {
                Top.FindChild("MgrBtn").gameObject.SetActive(false);               
            }
        }      

        // With no guild data, the header keeps its old values and the member list is not rebuilt.
        if (gInfo == null)
        {
            return;
        }


        Top = transform.FindChild("Top");        
        Transform obj_Info = Top.FindChild("Info");

        Texture texBtn = null;
        // The texture path ends in the mark number, for example MarkA 3 loads
        // "Image/Guild/MarkA3"; a missing resource makes the cast yield null, so the texture is
        // cleared.
        texBtn = Resources.Load("Image/Guild/MarkA" + gInfo.MarkA, typeof(Texture)) as Texture;
        obj_Info.FindChild("MarkA").GetComponent<UITexture>().mainTexture = texBtn;
        obj_Info.FindChild("MarkA").GetComponent<UITexture>().MakePixelPerfect();

        texBtn = Resources.Load("Image/Guild/MarkB" + gInfo.MarkB, typeof(Texture)) as Texture;
        obj_Info.FindChild("MarkB").GetComponent<UITexture>().mainTexture = texBtn;
        obj_Info.FindChild("MarkB").GetComponent<UITexture>().MakePixelPerfect();

        //GUILD LEAGE LEVEL
        obj_Info.FindChild("MarkC").GetComponent<UITexture>().mainTexture = SingletonMono<Managers>.I.Guild.GetGuildLegueMark(gInfo.BeforeSeasonLeague);        


        obj_Info.FindChild("name").GetComponent<UILabel>().text = gInfo.Name;
        // Shows members against capacity, for example CurrentUser 12 and MaxUser 30 give "12/30".
        obj_Info.FindChild("userCnt").GetComponent<UILabel>().text = gInfo.CurrentUser.ToString() + "/" + gInfo.MaxUser.ToString();
        obj_Info.FindChild("guildpower1").GetComponent<UILabel>().text = gInfo.GuildPower.ToString();
        // Built only from localized texts and fixed digits; nothing from gInfo goes into this
        // label.
        obj_Info.FindChild("nation1").GetComponent<UILabel>().text = LangData.Get("Text_299")  + ":1" + LangData.Get("Text_260") + "/" + LangData.Get("Text_300") + ":3" + LangData.Get("Text_260") + "/" + LangData.Get("Text_301") + ":2" + LangData.Get("Text_260");

        int iEtc;
        // Rounds not yet counted as a win or a loss, for example CurrentRound 10 with 6 wins and 3
        // losses gives 1.
        iEtc = SingletonMono<Managers>.I.UserInfo.CurrentRound - (gInfo.WarWinCount + gInfo.WarLoseCount);
        obj_Info.FindChild("cPoint1").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.CurrentRound.ToString() + LangData.Get("Text_302") + gInfo.WarWinCount.ToString() + LangData.Get("Text_263") + gInfo.WarLoseCount.ToString() + LangData.Get("Text_304") + iEtc.ToString() + LangData.Get("Text_306");

        obj_Info.FindChild("join1").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildJoinString(gInfo.JoinConditionType);
        // Shows the raw JoinCondition number; OnBtnClick compares the same value with the player's
        // DuelScore for free-join guilds.
        obj_Info.FindChild("A1").GetComponent<UILabel>().text = gInfo.JoinCondition.ToString();
        obj_Info.FindChild("m1").GetComponent<UILabel>().text = LangData.Get("Text_305");

        //RANK
        obj_Info.FindChild("RankImg").GetComponent<UISprite>().spriteName = SingletonMono<Managers>.I.Guild.GetGuildBigRankMark(gInfo.League);
        obj_Info.FindChild("RankImg").GetComponent<UISprite>().MakePixelPerfect();

        obj_Info.FindChild("Rank0").GetComponent<UILabel>().text = gInfo.CurrentRank.ToString();
        obj_Info.FindChild("Rank1").GetComponent<UILabel>().text = LangData.Get("Text_275");

        obj_Info.transform.FindChild("notice").GetComponent<UILabel>().text = gInfo.Note;

        // The same gBtn gets a different label for each guild type, and OnBtnClick branches on
        // gType to match it.
        if (gType == EUtil.GetGuildType.My)
        {            
            Top.FindChild("gBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_322");
            Top.FindChild("sBattleViewBtn").GetComponent<UIButton>().isEnabled = true;
        }
        else
        {         
            Top.FindChild("gBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_321");
            // A player who already has a guild cannot press the button on another guild's page.
            if (SingletonMono<Managers>.I.UserInfo.IsGuild)
            {
                Top.FindChild("gBtn").GetComponent<UIButton>().isEnabled = false;
            }
            else
            {
                Top.FindChild("gBtn").GetComponent<UIButton>().isEnabled = true;
            }
            // The season battle record button is live only for the player's own guild.
            Top.FindChild("sBattleViewBtn").GetComponent<UIButton>().isEnabled = false;
        }


        // Taken again on every call so the coroutine below has the grid and scroll view even when
        // this runs before Start.
        _listGrid = pPanel.GetComponentInChildren<UIGrid>();		
		pView = pPanel.GetComponent<UIScrollView> ();
        
        // StartCoroutine needs this object active, so this line depends on the panel being enabled
        // when InitData runs.
        StartCoroutine(SetGuildUserList());
    }

    /// <summary>
    /// 자료 재 초기화
    /// </summary>
    public void ResetInitData(EUtil.GetGuildType _g)
    {
        gType = _g;
        InitData();
    }


    /// <summary>
    /// 길드 유저 리스트 표시
    /// </summary>    
    private IEnumerator SetGuildUserList()
    {
        // Old items are queued for destruction before new ones are added, so for one frame both
        // sets sit under the grid.
        AllDelete();
        // Repeats the lookup from InitData so the list always comes from the same guild as the
        // header.
        if (gType == EUtil.GetGuildType.Other)
        {
            gInfo = SingletonMono<Managers>.I.Guild.GetSelectGuildInfo(SelectGuild);
            if (gInfo == null)
            {
                gInfo = SingletonMono<Managers>.I.Guild.TempGuild;
            }
        }
        else if (gType == EUtil.GetGuildType.My)
        {
            gInfo = SingletonMono<Managers>.I.Guild.MyGuild;
        }
       
        if (gInfo == null)
        {
            yield break;
        }
        
        if (gInfo._guildUsers.Count < 0)
        {
            yield break;
        }

        // Row numbers are 1-based list positions, for example the first member shows "1".
        for (int _i = 0; _i < gInfo._guildUsers.Count; _i++)
        {
			GuildManager.GuildUserInfo gUserInfo = (GuildManager.GuildUserInfo)gInfo._guildUsers [_i];

            GameObject _itemInfo = Instantiate(Resources.Load("UI/UIGuildUserListItem")) as GameObject;
            // The account ID becomes the item's name; OnGuildBtnClick parses it back with
            // int.Parse, and SetImageBg finds the selected row by it.
            _itemInfo.name = gUserInfo.AccountID.ToString();
            _itemInfo.transform.parent = _listGrid.transform;
            _itemInfo.transform.localScale = Vector3.one;
            _itemInfo.GetComponent<UIDragScrollView>().scrollView = pView;

			_itemInfo.transform.FindChild("num").GetComponent<UILabel>().text = (_i + 1).ToString();
			_itemInfo.transform.FindChild("name").GetComponent<UILabel>().text = LangData.Get("Text_Level")+ gUserInfo.Level +" "+ gUserInfo.NickName;
            _itemInfo.transform.FindChild("j0").GetComponent<UILabel>().text = LangData.Get("Text_261");

			// Shows total wins over a fixed 20, for example TotalWin 7 gives "7/20".
			_itemInfo.transform.FindChild("count").GetComponent<UILabel>().text = gUserInfo.TotalWin +"/20";
			_itemInfo.transform.FindChild("score").GetComponent<UILabel>().text = gUserInfo.PrivateScore.ToString();

			_itemInfo.transform.FindChild("position").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildMyPositionString(gUserInfo.Grade);
			_itemInfo.transform.FindChild("Accept").GetComponent<UILabel>().text = LangData.Get("Text_323") + " : " + gUserInfo.JoinTime;

			_itemInfo.transform.FindChild("rankimg").GetComponent<UISprite>().spriteName = SingletonMono<Managers>.I.Guild.GetGuildUserRankImg(gUserInfo.CurrentSeasonLeague);
            _itemInfo.transform.FindChild("rankimg").GetComponent<UISprite>().MakePixelPerfect();

            // Every new row starts unselected with all four action buttons hidden, and a click
            // shows them through EventBtnSetting.
            _itemInfo.transform.FindChild("click").gameObject.SetActive(false);
            _itemInfo.transform.FindChild("notclick").gameObject.SetActive(true);

            // Binds by method name, so renaming OnGuildBtnClick or OnEventBtnClick breaks the
            // click without a compile error.
            EventDelegate buttonEvent = new EventDelegate();
            buttonEvent.Set(this, "OnGuildBtnClick");
            _itemInfo.GetComponent<UIButton>().onClick.Add(buttonEvent);

            // One delegate is shared by the Info, Up, Down and Kick buttons; OnEventBtnClick tells
            // them apart by the clicked button's name.
            EventDelegate buttonEvent1 = new EventDelegate();
            buttonEvent1.Set(this, "OnEventBtnClick");

            _itemInfo.transform.FindChild("InfoBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_221");
            _itemInfo.transform.FindChild("InfoBtn").GetComponent<UIButton>().onClick.Add(buttonEvent1);
            _itemInfo.transform.FindChild("InfoBtn").gameObject.SetActive(false);
            _itemInfo.transform.FindChild("UpBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_324");
            _itemInfo.transform.FindChild("UpBtn").GetComponent<UIButton>().onClick.Add(buttonEvent1);
            _itemInfo.transform.FindChild("UpBtn").gameObject.SetActive(false);
            _itemInfo.transform.FindChild("DownBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_325");
            _itemInfo.transform.FindChild("DownBtn").GetComponent<UIButton>().onClick.Add(buttonEvent1);
            _itemInfo.transform.FindChild("DownBtn").gameObject.SetActive(false);
			_itemInfo.transform.FindChild("KickBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_326");
			_itemInfo.transform.FindChild("KickBtn").GetComponent<UIButton>().onClick.Add(buttonEvent1);
            _itemInfo.transform.FindChild("KickBtn").gameObject.SetActive(false);
        }

        // Waiting until the end of the frame lets the deferred Destroy calls finish, so Reposition
        // lays out only the new items.
        yield return new WaitForEndOfFrame();

        _listGrid.Reposition();
		pView.ResetPosition();
        pPanel.Refresh();        
        yield return new WaitForEndOfFrame();
    }

    // Update is called once per frame
    private void Update()
    {

    }

    public void OnBtnClick()
    {
        // One handler serves gBtn, MgrBtn and sBattleViewBtn and branches on the name of the
        // clicked button's object.
        if (UIButton.current.gameObject.name.Equals("gBtn"))
        {
            if (gType == EUtil.GetGuildType.Other)
            {
                // A join condition type whose integer value is 0 only shows an information popup
                // and sends no request.
                if ((int)gInfo.JoinConditionType == 0)
                {
                    PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_270"), LangData.Get("Text_328"), result => { });
                    return;
                }

                if (gInfo.JoinConditionType == GuildManager.JoinType.Free)
                {
                    // A full guild stops the request first, for example 30 of 30 members shows the
                    // capacity popup.
                    if (gInfo.CurrentUser >= gInfo.MaxUser)
                    {
                        PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_270"), LangData.Get("Text_329"), result => { });
                        return;
                    }

                    // The player's DuelScore must reach JoinCondition, for example a condition of
                    // 1500 with a score of 1200 shows the refusal popup.
                    if (gInfo.JoinCondition > SingletonMono<Managers>.I.UserInfo.DuelScore)
                    {
                        PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_270"), LangData.Get("Text_330"), result => { });
                        return;
                    }

                    // The join request is sent only when the player confirms the YesNo popup.
                    PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.GuildJoin, LangData.Get("Text_270"), LangData.Get("Text_331"), result =>
                    {
                        if (result == true)
                        {
                            SingletonMono<Managers>.I.Web.SendJoinguild(gInfo.Index);
                        }
                    });
                }
                else if (gInfo.JoinConditionType == GuildManager.JoinType.Accept)
                {
                    // Accept-type guilds check only capacity; no score requirement applies here.
                    if (gInfo.CurrentUser >= gInfo.MaxUser)
                    {
                        PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_270"), LangData.Get("Text_332"), result => { });
                        return;
                    }

                    PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.GuildJoin, LangData.Get("Text_270"), LangData.Get("Text_333"), result =>
                    {
                        if (result == true)
                        {
                            SingletonMono<Managers>.I.Web.SendJoinguild(gInfo.Index);
                        }
                    });
                }
            }
            else
            {                
                // A Leader of a guild with other members gets a different prompt and handler
                // (SetMasterAccrpt); everyone else gets the leave prompt, which sends
                // SendLeaveguild.
                if ((SingletonMono<Managers>.I.Guild.GetGuildMyPosition() == GuildManager.GuildMyPosition.Leader) &&
                    (gInfo.CurrentUser > 1))
                {
                    PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.GuildJoin, LangData.Get("Text_327"), LangData.Get("Text_334"), result =>
                    {
                        if (result == true)
                        {
                            SingletonMono<Managers>.I.Guild.SetMasterAccrpt();
                        }
                    });
                }
                else
                {
                    PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.GuildJoin, LangData.Get("Text_327"), LangData.Get("Text_335"), result =>
                    {
                        if (result == true)
                        {
                            SingletonMono<Managers>.I.Web.SendLeaveguild();
                        }                        
                    });
                }
            }
        }
        else if (UIButton.current.gameObject.name.Equals("MgrBtn"))
        {
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildMgr,EUtil.MainUIMode.TopMenu); //=> 길드 관리 페이지로 이동
        }
        else if (UIButton.current.gameObject.name.Equals("sBattleViewBtn"))
        {
            SingletonMono<Managers>.I.Web.SendRecordseasonguildwar();
        }
    }

    /// <summary>
    /// 선택된 목록 배경 변경
    /// </summary>
    private void SetImageBg(string SelectIndex)
    {
        // Matches rows by name, which is the account ID string, so the selected row shows its
        // "click" background and every other row goes back to "notclick".
        foreach (Transform child in _listGrid.transform)
        {
            if (child.gameObject.name.Equals(SelectIndex))
            {
                child.FindChild("click").gameObject.SetActive(true);
                child.FindChild("notclick").gameObject.SetActive(false);
            }
            else
            {
                child.FindChild("click").gameObject.SetActive(false);
                child.FindChild("notclick").gameObject.SetActive(true);
                // Hides the action buttons on every unselected row; buttons on the selected row
                // are left as they are for EventBtnSetting to turn on.
                child.FindChild("InfoBtn").gameObject.SetActive(false);
                child.FindChild("UpBtn").gameObject.SetActive(false);
                child.FindChild("DownBtn").gameObject.SetActive(false);
                child.FindChild("KickBtn").gameObject.SetActive(false);
            }
        }
    }

    public void OnGuildBtnClick()
    {   
        // The item name is the account ID set in SetGuildUserList; any other name would make
        // int.Parse throw.
        SelectNum = int.Parse(UIButton.current.gameObject.name);
        SetImageBg(SelectNum.ToString());
        if (gType == EUtil.GetGuildType.Other)
        {
            OtherEventBtnSetting(UIButton.current.gameObject);
        }
        else if (gType == EUtil.GetGuildType.My)
        {
            EventBtnSetting(UIButton.current.gameObject);
        }
    }

	/// <summary>
	/// 선택된 유저 권한에 맞는 버튼 보임 처리
	/// </summary>
	void OtherEventBtnSetting(GameObject Obj)
	{       
		// For another guild's members, only the Info button is shown, in the rightmost slot.
		Transform InfoBtn = Obj.transform.FindChild ("InfoBtn");
		Transform UpBtn = Obj.transform.FindChild ("UpBtn");
		Transform DownBtn = Obj.transform.FindChild ("DownBtn");
		Transform KickBtn = Obj.transform.FindChild ("KickBtn");
		
		UpBtn.gameObject.SetActive(false);
		DownBtn.gameObject.SetActive(false);
		KickBtn.gameObject.SetActive(false);
		
		InfoBtn.gameObject.SetActive(true);
		InfoBtn.localPosition = vPosBtn0;

	}

    /// <summary>
    /// 선택된 유저 권한에 맞는 버튼 보임 처리
    /// </summary>
    void EventBtnSetting(GameObject Obj)
    {        
		// The buttons shown depend on both the player's own position and the selected member's
		// position.
		GuildManager.GuildMyPosition MyPosition = SingletonMono<Managers>.I.Guild.GetGuildMyPosition ();
		GuildManager.GuildMyPosition SelectPosition = SingletonMono<Managers>.I.Guild.GetGuildPosition (SelectNum);
        
        Transform InfoBtn = Obj.transform.FindChild("InfoBtn");
        Transform UpBtn = Obj.transform.FindChild("UpBtn");
        Transform DownBtn = Obj.transform.FindChild("DownBtn");
        Transform KickBtn = Obj.transform.FindChild("KickBtn");

		// Leader on JointLeader shows Info, Down and Kick; Leader or JointLeader on Elite shows
		// all four; Leader, JointLeader or Elite on Recon shows Info, Up and Kick; the other pairs
		// show Info alone. A Leader selecting a Leader matches no branch and shows nothing.
		switch (MyPosition) 
		{
		case GuildManager.GuildMyPosition.Leader:
			if(SelectPosition == GuildManager.GuildMyPosition.JointLeader)
			{
				//Up 비활성
				InfoBtn.gameObject.SetActive(true);
				InfoBtn.localPosition = vPosBtn2;
				DownBtn.gameObject.SetActive(true);
				DownBtn.localPosition = vPosBtn1;
				KickBtn.gameObject.SetActive(true);
				KickBtn.localPosition = vPosBtn0;
			}
			else if(SelectPosition == GuildManager.GuildMyPosition.Elite)
			{
				InfoBtn.gameObject.SetActive(true);
				InfoBtn.localPosition = vPosBtn3;
				UpBtn.gameObject.SetActive(true);
				UpBtn.localPosition = vPosBtn2;
				DownBtn.gameObject.SetActive(true);
				DownBtn.localPosition = vPosBtn1;
				KickBtn.gameObject.SetActive(true);
				KickBtn.localPosition = vPosBtn0;
			}
			else if(SelectPosition == GuildManager.GuildMyPosition.Recon)
			{
				InfoBtn.gameObject.SetActive(true);
				InfoBtn.localPosition = vPosBtn2;
				UpBtn.gameObject.SetActive(true);
				UpBtn.localPosition = vPosBtn1;
				KickBtn.gameObject.SetActive(true);
				KickBtn.localPosition = vPosBtn0;
			}
			break;
			
		case GuildManager.GuildMyPosition.JointLeader:
			if(SelectPosition == GuildManager.GuildMyPosition.Leader ||
			   SelectPosition == GuildManager.GuildMyPosition.JointLeader)
			{
				InfoBtn.gameObject.SetActive(true);
				InfoBtn.localPosition = vPosBtn0;
			}
			else if(SelectPosition == GuildManager.GuildMyPosition.Elite)
			{
				InfoBtn.gameObject.SetActive(true);
				InfoBtn.localPosition = vPosBtn3;
				UpBtn.gameObject.SetActive(true);
				UpBtn.localPosition = vPosBtn2;
				DownBtn.gameObject.SetActive(true);
				DownBtn.localPosition = vPosBtn1;
				KickBtn.gameObject.SetActive(true);
				KickBtn.localPosition = vPosBtn0;
			}
			else if(SelectPosition == GuildManager.GuildMyPosition.Recon)
			{
				InfoBtn.gameObject.SetActive(true);
				InfoBtn.localPosition = vPosBtn2;
				UpBtn.gameObject.SetActive(true);
				UpBtn.localPosition = vPosBtn1;
				KickBtn.gameObject.SetActive(true);
				KickBtn.localPosition = vPosBtn0;
			}		
			break;
			
		case GuildManager.GuildMyPosition.Elite:
			if(SelectPosition == GuildManager.GuildMyPosition.Leader ||
				SelectPosition == GuildManager.GuildMyPosition.JointLeader ||
				SelectPosition == GuildManager.GuildMyPosition.Elite)
			{
				InfoBtn.gameObject.SetActive(true);
				InfoBtn.localPosition = vPosBtn0;
			}
			else if(SelectPosition == GuildManager.GuildMyPosition.Recon)
			{
				InfoBtn.gameObject.SetActive(true);
				InfoBtn.localPosition = vPosBtn2;
				UpBtn.gameObject.SetActive(true);
				UpBtn.localPosition = vPosBtn1;
				KickBtn.gameObject.SetActive(true);
				KickBtn.localPosition = vPosBtn0;
			}			
			break;
			
		// A Recon player sees only Info for any member.
		case GuildManager.GuildMyPosition.Recon:
			InfoBtn.gameObject.SetActive(true);
			InfoBtn.localPosition = vPosBtn0;			
			break;
		}
    }

    /// <summary>
    /// Sets the guild type and index before InitData reads them; when called before Start, Start
    /// loads the same data again.
    /// </summary>
    public void Open(EUtil.GetGuildType _gType, int _SelectGuildNum)
    {
        gType = _gType;
        SelectGuild = _SelectGuildNum;
        InitData();
    }

    public static UIGuildInfo GetInst()
    {
        return s_inst;
    }

    /// <summary>
    /// active alive
    /// </summary>
    public static void SetActive(bool bActive)
    {
        UIGuildInfo res = null;
        if (bActive)
        {
            // Reading Inst creates the panel if needed; the result is not used further here.
            res = Inst;
        }
        else
        {
            res = s_inst;
            if (res)
            {
                if (res.gameObject.activeSelf)
                {
                    // Deactivating first runs OnDisable, so s_inst is cleared at once instead of
                    // after the deferred Destroy.
                    res.gameObject.SetActive(false);
                }
                Destroy(res.gameObject);
            }
        }
    }

    //길드 유저 정보 변경
    public void ResetGuildUserInfo(int iResult = 1)
    {
        // A result of 0 removes the selected member (matched by account ID) from the player's own
        // guild data, clears the selection and lowers CurrentUser by one before redrawing; any
        // other value only redraws.
        if(iResult == 0)
        {
			for (int i = 0; i < SingletonMono<Managers>.I.Guild.MyGuild._guildUsers.Count; i++)
			{
				if (SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[i].AccountID == SelectNum)
				{
					SingletonMono<Managers>.I.Guild.MyGuild._guildUsers.Remove(SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[i]);
				}
			}
			SelectNum = -1;
			SingletonMono<Managers>.I.Guild.MyGuild.CurrentUser = SingletonMono<Managers>.I.Guild.MyGuild.CurrentUser - 1;
        }
        
        InitData();
    }

    public void OnEventBtnClick()
    {
        // Nothing happens without a selected member, which is the state at startup and after a
        // removal in ResetGuildUserInfo.
        if (SelectNum == -1)
        {
            return;
        }
        GuildManager.GuildUserInfo gUserInfo = null;
        GuildManager.GuildMyPosition pPos = GuildManager.GuildMyPosition.Recon;
        
        if (gType == EUtil.GetGuildType.Other)
        {
            // Uses the same guild lookup and TempGuild fallback as InitData, so the member is
            // searched in the guild on screen.
            gInfo = SingletonMono<Managers>.I.Guild.GetSelectGuildInfo(SelectGuild);
            if (gInfo == null)
            {
                gInfo = SingletonMono<Managers>.I.Guild.TempGuild;
            }
            gUserInfo = SingletonMono<Managers>.I.Guild.GetGuildUser(gInfo, SelectNum);
            pPos = SingletonMono<Managers>.I.Guild.GetGuildPosition(gInfo, SelectNum);
        } 
        else if (gType == EUtil.GetGuildType.My)
        {
            gUserInfo = SingletonMono<Managers>.I.Guild.GetGuildUser(SelectNum);
            pPos = SingletonMono<Managers>.I.Guild.GetGuildPosition(SelectNum);
        }
        
        if (UIButton.current.name.Equals("InfoBtn"))
        {
            SingletonMono<Managers>.I.Web.SendOtherDeckInfo(gUserInfo.AccountID, EUtil.ReqUserInfoType.UserInfo, 0);            
        }
        else if (UIButton.current.name.Equals("UpBtn"))
        {           
			// The target position is the selected member's position value plus one, for example 2
			// becomes 3; the popup text and the request both use this value.
			int Pos = (int)pPos + 1;
			string PositionName = gUserInfo.NickName + " " + LangData.Get("Text_336") + " " + SingletonMono<Managers>.I.Guild.GetGuildMyPositionString((GuildManager.GuildMyPosition)Pos) + LangData.Get("Text_337");
			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.GuildInfo, LangData.Get("Text_320"), PositionName, result =>
			                            {
				if (result == true)
				{    
					// The lambda reads gUserInfo and Pos when the player answers, not when the
					// popup opens.
					SingletonMono<Managers>.I.Web.SendAppointguildgrade(SingletonMono<Managers>.I.UserInfo.GuildIndex, gUserInfo.AccountID, (GuildManager.GuildMyPosition)Pos, 1);
				}
			});
        }
        else if(UIButton.current.name.Equals("DownBtn"))
        {            
			// The target position is the current value minus one, for example 3 becomes 2.
			int Pos = (int)pPos - 1;
			string PositionName = gUserInfo.NickName + " " + LangData.Get("Text_336") + " " + SingletonMono<Managers>.I.Guild.GetGuildMyPositionString((GuildManager.GuildMyPosition)Pos) + LangData.Get("Text_338");
			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.GuildInfo, LangData.Get("Text_320"), PositionName, result =>
			                            {
				if (result == true)
				{    
					SingletonMono<Managers>.I.Web.SendAppointguildgrade(SingletonMono<Managers>.I.UserInfo.GuildIndex, gUserInfo.AccountID, (GuildManager.GuildMyPosition)Pos, 1);
				}
			});
        }        
        else if (UIButton.current.name.Equals("KickBtn"))
        {
			// Kicking sends only the member's account ID once the player confirms; the list is not
			// changed here.
			string TextMessage = gUserInfo.NickName + " " + LangData.Get("Text_336") + "\n" + LangData.Get("Text_339");
			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.GuildInfo, LangData.Get("Text_320"), TextMessage, result =>
			                            {
			    if (result == true)
			    {   
			        SingletonMono<Managers>.I.Web.SendKickLeaveguild(gUserInfo.AccountID);
			    }
			});
        }
    }
}
