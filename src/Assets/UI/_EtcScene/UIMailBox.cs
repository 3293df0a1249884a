/*
 * Shows a four-tab mailbox window that lists the friendship, random-box, gift and notice posts
 * held by Managers.I.MailMgr, and lets the player claim them one at a time or, on two tabs, all at
 * once. SetActive opens the window by instantiating its prefab through Inst. Start then caches the
 * grid and scroll view, fills the static labels, marks the selected tab and starts the SetMailList
 * coroutine. SetMailList rebuilds the grid rows from the selected list, uses SetMailReward for
 * each row's reward part and refreshes the New badges. Tab clicks go through OnBtnClick and row
 * clicks through OnMailListBtnClick, which send claim requests through the web manager or open the
 * notice popup. nSelectTab is the shared state that picks both the list shown and the post type
 * sent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIMailBox  : MonoBehaviour {

    /// <summary>
    /// The single live window. OnEnable sets it and OnDisable clears it, so it is non-null only
    /// while an instance is enabled.
    /// </summary>
    static UIMailBox  s_inst = null;

    /// <summary>
    /// Holds the tab children named "0" to "3", each with a "Label" and a "New" badge child.
    /// InitString and SetNewTab look these up by name.
    /// </summary>
    public Transform    Top;
    /// <summary>
    /// Holds the "decide" button, which claims every post on the current tab. SetMailList shows it
    /// only on tabs 0 and 2 when their list is non-empty.
    /// </summary>
    public Transform    Bottom;
    /// <summary>
    /// One button per tab, in tab order. SelectBtnImage disables the entry at the selected index
    /// and enables the rest.
    /// </summary>
    public Transform[]  Btns;
    public UIPanel      pPanel;
    /// <summary>
    /// Found on pPanel in Start. SetMailList resets its scroll position after each rebuild.
    /// </summary>
    UIScrollView      pView;

    /// <summary>
    /// Parent of the generated rows. It is found as the first UIGrid under pPanel in Start, so the
    /// rows are built only after Start has run.
    /// </summary>
    UIGrid  _listGrid; 

    /// <summary>
    /// Current tab, 0 to 3. Casting it to EUtil.MailPostType must give the matching post type,
    /// because the decide and row handlers use the cast value as the type they send to the server.
    /// </summary>
    int	nSelectTab = 0;		//버튼체크

    /// <summary>
    /// Lazily creates the window from the "UI/UIMailBox" prefab when none is live. It attaches the
    /// prefab under the UI root through CFunc.UIChildAttach and resets its position and scale. It
    /// then returns s_inst, which is filled by OnEnable as the new object becomes active during
    /// Instantiate, not by this getter.
    /// </summary>
    static UIMailBox Inst
    {
        get
        {
            if(s_inst == null)
            {
                GameObject obj = (GameObject)Instantiate((GameObject)Resources.Load("UI/UIMailBox", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                obj.name = "UIMailBox";
                CFunc.UIChildAttach(obj);
                obj.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                obj.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }

    /// <summary>
    /// Unlike Inst, this never creates the window. Callers get null when no instance is enabled.
    /// </summary>
    public static UIMailBox GetInst()
    {
        return s_inst; 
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
    /// Returns false when no instance is enabled. Because OnDisable clears s_inst, it already
    /// returns false during the frame a closed window is waiting to be destroyed.
    /// </summary>
    public static bool GetActive()
    {   
        if(s_inst == null)
        {
            return false;
        }
        return s_inst.gameObject.activeSelf; 
    }

    #region 공용함수
    /// <summary>
    /// Opening sets the tab on the instance before its Start runs, so the first build shows that
    /// tab. If the window already exists, only the field changes, and the list is rebuilt only
    /// through InitData or a tab click. Closing does nothing when no instance is live.
    /// </summary>
    public static void SetActive(bool bActive , int nSelectTab = 0)
    {
        UIMailBox tNew = null;
        if (bActive)
        {
            tNew = Inst;
            tNew.nSelectTab = nSelectTab;
        }
        else
        {
            tNew = s_inst;
            if (tNew)
            {
                // Deactivating first runs OnDisable at once and clears s_inst. Destroy itself is
                // deferred, so without this step GetActive and Inst would still see the old window
                // for the rest of the frame.
                if (tNew.gameObject.activeSelf)
                    tNew.gameObject.SetActive(false);
                Destroy(tNew.gameObject);
                
            }
        }
    }

    /// <summary>
    /// Queues every current row for destruction. Destroy is deferred, so the old rows stay under
    /// the grid until the frame's destroy pass.
    /// </summary>
    void AllDelete()
    {
        if (_listGrid)
        {
            // The loop only queues destruction and leaves the hierarchy unchanged, so enumerating
            // the grid's children while destroying them does not skip any.
            foreach (Transform item in _listGrid.transform)
            {
                GameObject.Destroy(item.gameObject);
            }
        }
    }

    #endregion
    #region 유니티 함수
    /// <summary>
    /// The order matters: the grid and scroll view must be cached before InitData builds rows into
    /// them, and SelectBtnImage must set nSelectTab before the list for that tab is chosen.
    /// </summary>
    void Start()
    {
        _listGrid = pPanel.GetComponentInChildren<UIGrid>();
        pView = pPanel.GetComponent<UIScrollView>();
       
        InitString();
        SelectBtnImage(nSelectTab);
        InitData();
    }
    #endregion

    #region 초기화 함수
    /// <summary>
    /// Fills the tab captions and the decide caption from localized text keys. The child lookups
    /// assume the prefab layout described on Top and Bottom.
    /// </summary>
    void InitString()
    {
        Top.FindChild("0").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_442");
        Top.FindChild("1").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_443");
        Top.FindChild("2").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_228");
        Top.FindChild("3").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_445");// 공지사항

        Bottom.FindChild("decide").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_446");  //받기 
    }

    /// <summary>
    /// Recomputes the New badges and the user's new-post flag from the manager's lists. Null lists
    /// count as empty here.
    /// </summary>
    void SetNewTab()
    {
        // Tabs 0 to 2 show a badge whenever their list has any entry. Tab 3 is handled separately
        // because notices stay in the list after being read.
        Top.FindChild("0").FindChild("New").gameObject.SetActive(Managers.I.MailMgr.friendShipPost != null && Managers.I.MailMgr.friendShipPost.Count > 0);
        Top.FindChild("1").FindChild("New").gameObject.SetActive(Managers.I.MailMgr.randomBoxPost != null && Managers.I.MailMgr.randomBoxPost.Count > 0);
        Top.FindChild("2").FindChild("New").gameObject.SetActive(Managers.I.MailMgr.giftPost != null && Managers.I.MailMgr.giftPost.Count > 0);
        bool bCheck = false;
        if(Managers.I.MailMgr.noticePost != null)
        {
            // A notice counts as new only while IsGetGift is false. If every notice has it true,
            // the badge is hidden even though the list is non-empty.
            for(int i = 0; i < Managers.I.MailMgr.noticePost.Count; i++)
            {
                if(Managers.I.MailMgr.noticePost[i].IsGetGift == false)
                {
                    bCheck = true;
                    break;
                }
            }
        }

        Top.FindChild("3").FindChild("New").gameObject.SetActive(bCheck);

        bool bNoticeCheck = false;

        // Repeats the four tests above as an else-if chain, so the first tab that has something
        // new decides the result. Example: an empty friendship list and a one-item gift list give
        // true after the third test.
        if(Managers.I.MailMgr.friendShipPost != null && Managers.I.MailMgr.friendShipPost.Count > 0)
            bNoticeCheck = true;
        else if(Managers.I.MailMgr.randomBoxPost != null && Managers.I.MailMgr.randomBoxPost.Count > 0)
            bNoticeCheck = true;
        else if(Managers.I.MailMgr.giftPost != null && Managers.I.MailMgr.giftPost.Count > 0)
            bNoticeCheck = true;
        else if(Managers.I.MailMgr.noticePost != null)
        {
            for(int i = 0; i < Managers.I.MailMgr.noticePost.Count; i++)
            {
                if(Managers.I.MailMgr.noticePost[i].IsGetGift == false)
                {
                    bNoticeCheck = true;
                    break;
                }
            }
        }

        Managers.I.UserInfo.IsNewPost = bNoticeCheck;
    }
    #endregion

    #region 메일 목록
    /// <summary>
    /// Runs the rebuild as a coroutine, because layout must wait until the end of the frame.
    /// Calling it again before the first run finishes starts a second rebuild.
    /// </summary>
    public void InitData()
    {
        StartCoroutine(SetMailList());
    }
    /// <summary>
    /// Clears the old rows and creates one row per post of the selected tab, then lays them out
    /// after the frame ends. Unlike SetNewTab, the list loops assume the selected list is non-null.
    /// </summary>
    IEnumerator SetMailList()
    {
        SetNewTab();
        AllDelete();
        int iDataType = nSelectTab;
        GameObject decide = Bottom.FindChild("decide").gameObject;
        switch (iDataType)
        {
            case 0:
                // Walks the list from the last entry to the first, so the last post in the
                // manager's list is created first. Example: with three posts, the rows are created
                // for indices 2, 1, 0.
                for (int i = Managers.I.MailMgr.friendShipPost.Count-1; i >= 0 ; i--)
                {
                    MailManager.FriendShipPost currInfo = Managers.I.MailMgr.friendShipPost[i];
                    GameObject _itemInfo = Instantiate(Resources.Load("UI/UIMailBoxListItem")) as GameObject;
                    // The row is named after the post Index. OnMailListBtnClick parses this name
                    // back from the button's parent to know which post was clicked, so the name
                    // must stay a plain integer.
                    _itemInfo.name = currInfo.Index.ToString();
                    _itemInfo.transform.parent = _listGrid.transform;
                    _itemInfo.transform.localScale = Vector3.one;

                    EventDelegate buttonEvent = new EventDelegate();
                    // NGUI resolves the method by name on this component. Renaming
                    // OnMailListBtnClick without updating this string stops the row buttons from
                    // working.
                    buttonEvent.Set(this, "OnMailListBtnClick");
                    _itemInfo.transform.FindChild("cbtn").GetComponent<UIButton>().onClick.Add(buttonEvent);
                    _itemInfo.transform.FindChild("cbtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_773");

                    string szT = string.Empty;
                    // Unknown and RaidReward titles show the text sent with the post. The other
                    // listed types use fixed localized strings. Any type not listed leaves the
                    // title empty.
                    if(currInfo.TitleType == EUtil.MailTitleType.Unknown)
                    {
                        szT = currInfo.Title;
                    }
                    else
                    {
                        if(currInfo.TitleType == EUtil.MailTitleType.AdminReward)
                        {
                            szT = LangData.Get("Text_669");
                        }
                        else if(currInfo.TitleType == EUtil.MailTitleType.AttendEvent)
                        {
                            szT = LangData.Get("Text_901");
                        }
                        else if(currInfo.TitleType == EUtil.MailTitleType.ContactEvent)
                        {
                            szT = LangData.Get("Text_900");
                        }
                        else if(currInfo.TitleType == EUtil.MailTitleType.RaidReward)
                        {
                            szT = currInfo.Title;
                        }
                        else if(currInfo.TitleType == EUtil.MailTitleType.Event)
                        {
                            szT = LangData.Get("Text_670");
                        }
                        else if(currInfo.TitleType == EUtil.MailTitleType.Notice)
                        {
                            szT = LangData.Get("Text_671");
                        }
                        else if(currInfo.TitleType == EUtil.MailTitleType.Monthly)
                        {
                            szT = LangData.Get("Text_929");
                        }
                        else if(currInfo.TitleType == EUtil.MailTitleType.ShopBuy)
                        {
                            szT = LangData.Get("Text_930");
                        }
                    }

                    _itemInfo.transform.FindChild("title").GetComponent<UILabel>().text = szT;

                    // A value of 0 means the post expires: the remaining seconds are formatted by
                    // CFunc.SecToFullTime2. Any other value shows the localized text for a post
                    // with no time limit.
                    if(currInfo.IsUnLimitPost == 0)
                    {
                        _itemInfo.transform.FindChild("time").GetComponent<UILabel>().text = LangData.Get("Text_29") + ": " + CFunc.SecToFullTime2(currInfo.RemainTime, 0);
                    }
                    else
                    {
                        _itemInfo.transform.FindChild("time").GetComponent<UILabel>().text = LangData.Get("Text_29") + ": " + LangData.Get("Text_928");
                    }

                    Texture tPhoto = null;
                    // Only friendship posts show the sender's chosen portrait. The other tabs use
                    // the fixed admin image. GetMasterInfo returns a nullable, and .Value expects
                    // the index to exist.
                    MasterData.MasterInfo currMasterInfo = MasterData.I.GetMasterInfo(currInfo.SelectMasterIndex).Value;
                    tPhoto = Resources.Load("Image/Player/" + currMasterInfo.Texture, typeof(Texture)) as Texture;
                    _itemInfo.transform.FindChild("photo").GetComponent<UITexture>().mainTexture = tPhoto;
                    // The nation number is appended after a literal "0". Example: Nation 3 gives
                    // sprite "select_Country_icon03".
                    _itemInfo.transform.FindChild("nation").GetComponent<UISprite>().spriteName = string.Format("select_Country_icon0{0}",currInfo.Nation);

                    Transform gmark = _itemInfo.transform.FindChild("gmark");
                    Texture t = null;
                    // A value of 1 means the sender belongs to a guild. The emblem is built from
                    // two numbered textures plus a league texture, and MakePixelPerfect resizes
                    // each layer to its texture.
                    if(currInfo.IsGuild == 1)
                    {
                        gmark.gameObject.SetActive(true);
                        t = Resources.Load("Image/Guild/MarkA" + currInfo.MarkA.ToString(), typeof(Texture)) as Texture;
                        gmark.FindChild("MarkA").GetComponent<UITexture>().mainTexture = t;
                        gmark.FindChild("MarkA").GetComponent<UITexture>().MakePixelPerfect();
                        t = Resources.Load("Image/Guild/MarkB" + currInfo.MarkB.ToString(), typeof(Texture)) as Texture;
                        gmark.FindChild("MarkB").GetComponent<UITexture>().mainTexture = t;
                        gmark.FindChild("MarkB").GetComponent<UITexture>().MakePixelPerfect();
                        gmark.FindChild("MarkC").GetComponent<UITexture>().mainTexture = Managers.I.Guild.GetGuildLegueMark((GuildManager.LeagueType)currInfo.League);
                    }
                    else
                    {
                        gmark.gameObject.SetActive(false);
                    }


                    SetMailReward(_itemInfo.transform, currInfo.Gift.rewardType, currInfo.Gift.RewardSubIndex, currInfo.Gift.RewardValue);
                }

                // Claim-all is offered on this tab only when there is at least one post.
                decide.gameObject.SetActive((Managers.I.MailMgr.friendShipPost.Count > 0));
                break;
            case 1:
                for (int i = Managers.I.MailMgr.randomBoxPost.Count-1; i >= 0; i--)
                {
                    MailManager.RandomBoxPost currInfo = Managers.I.MailMgr.randomBoxPost[i];
                    GameObject _itemInfo = Instantiate(Resources.Load("UI/UIMailBoxListItem")) as GameObject;
                    // Random-box rows hide the nation and guild mark, but they still fill the
                    // reward icon through SetMailReward.
                    _itemInfo.name =currInfo.Index.ToString();
                    _itemInfo.transform.parent = _listGrid.transform;
                    _itemInfo.transform.localScale = Vector3.one;
                    EventDelegate buttonEvent = new EventDelegate();
                    buttonEvent.Set(this, "OnMailListBtnClick");
                    _itemInfo.transform.FindChild("cbtn").GetComponent<UIButton>().onClick.Add(buttonEvent);
                    _itemInfo.transform.FindChild("cbtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_773");

                    string szT = string.Empty;
                    if (currInfo.TitleType == EUtil.MailTitleType.Unknown)
                    {
                        szT = currInfo.Title;
                    }
                    else
                    {
                        if (currInfo.TitleType == EUtil.MailTitleType.AdminReward)
                        {
                            szT = LangData.Get("Text_669");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.AttendEvent)
                        {
                            szT = LangData.Get("Text_901");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.ContactEvent)
                        {
                            szT = LangData.Get("Text_900");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.RaidReward)
                        {
                            szT = currInfo.Title;
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.Event)
                        {
                            szT = LangData.Get("Text_670");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.Notice)
                        {
                            szT = LangData.Get("Text_671");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.Monthly)
                        {
                            szT = LangData.Get("Text_929");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.ShopBuy)
                        {
                            szT = LangData.Get("Text_930");
                        }
                    }

                    Texture tPhoto = null;
                    tPhoto = Resources.Load("Image/Player/admin", typeof(Texture)) as Texture;
                    _itemInfo.transform.FindChild("photo").GetComponent<UITexture>().mainTexture = tPhoto;

                    _itemInfo.transform.FindChild("title").GetComponent<UILabel>().text = szT;

                    if (currInfo.IsUnLimitPost == 0)
                    {
                        _itemInfo.transform.FindChild("time").GetComponent<UILabel>().text = LangData.Get("Text_29") + ": " + CFunc.SecToFullTime2(currInfo.RemainTime, 0);
                    }
                    else
                    {
                        _itemInfo.transform.FindChild("time").GetComponent<UILabel>().text = LangData.Get("Text_29") + ": " + LangData.Get("Text_928");
                    }

                    _itemInfo.transform.FindChild("nation").gameObject.SetActive(false);

                    Transform gmark = _itemInfo.transform.FindChild("gmark");
                        gmark.gameObject.SetActive(false);

                    SetMailReward(_itemInfo.transform, currInfo.Gift.rewardType, currInfo.Gift.RewardSubIndex, currInfo.Gift.RewardValue);
                }
                // Random-box posts are never claimed all at once. The decide handler also has no
                // case for this type, so its button is always hidden here.
                decide.gameObject.SetActive(false);
                break;
            case 2:
                for (int i = Managers.I.MailMgr.giftPost.Count-1; i >= 0; i--)
                {
                    MailManager.GiftPost currInfo = Managers.I.MailMgr.giftPost[i];
                    GameObject _itemInfo = Instantiate(Resources.Load("UI/UIMailBoxListItem")) as GameObject;
                    _itemInfo.name = currInfo.Index.ToString();
                    _itemInfo.transform.parent = _listGrid.transform;
                    _itemInfo.transform.localScale = Vector3.one;

                    EventDelegate buttonEvent = new EventDelegate();
                    buttonEvent.Set(this, "OnMailListBtnClick");
                    _itemInfo.transform.FindChild("cbtn").GetComponent<UIButton>().onClick.Add(buttonEvent);

                    _itemInfo.transform.FindChild("cbtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_773");

                    string szT = string.Empty;
                    if (currInfo.TitleType == EUtil.MailTitleType.Unknown)
                    {
                        szT = currInfo.Title;
                    }
                    else
                    {
                        if (currInfo.TitleType == EUtil.MailTitleType.AdminReward)
                        {
                            szT = LangData.Get("Text_669");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.AttendEvent)
                        {
                            szT = LangData.Get("Text_901");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.ContactEvent)
                        {
                            szT = LangData.Get("Text_900");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.RaidReward)
                        {
                            szT = currInfo.Title;
                        }
                        else if(currInfo.TitleType == EUtil.MailTitleType.Event)
                        {
                            szT = LangData.Get("Text_670");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.Notice)
                        {
                            szT = LangData.Get("Text_671");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.Monthly)
                        {
                            szT = LangData.Get("Text_929");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.ShopBuy)
                        {
                            szT = LangData.Get("Text_930");
                        }
                    }

                    Texture tPhoto = null;
                    tPhoto = Resources.Load("Image/Player/admin", typeof(Texture)) as Texture;
                    _itemInfo.transform.FindChild("photo").GetComponent<UITexture>().mainTexture = tPhoto;

                    _itemInfo.transform.FindChild("title").GetComponent<UILabel>().text = szT;
                    if (currInfo.IsUnLimitPost == 0)
                    {
                        _itemInfo.transform.FindChild("time").GetComponent<UILabel>().text = LangData.Get("Text_29") + ": " + CFunc.SecToFullTime2(currInfo.RemainTime, 0);
                    }
                    else
                    {
                        _itemInfo.transform.FindChild("time").GetComponent<UILabel>().text = LangData.Get("Text_29") + ": " + LangData.Get("Text_928");
                    }


                    _itemInfo.transform.FindChild("nation").gameObject.SetActive(false);

                    Transform gmark = _itemInfo.transform.FindChild("gmark");
                        gmark.gameObject.SetActive(false);

                    SetMailReward(_itemInfo.transform, currInfo.Gift.rewardType, currInfo.Gift.RewardSubIndex, currInfo.Gift.RewardValue);
                }

                // As on tab 0, claim-all is shown only for a non-empty gift list.
                decide.gameObject.SetActive((Managers.I.MailMgr.giftPost.Count > 0));
                break;
            case 3:
                for (int i = Managers.I.MailMgr.noticePost.Count-1; i >= 0; i--)
                {
                    MailManager.NoticePost currInfo = Managers.I.MailMgr.noticePost[i];
                    GameObject _itemInfo = Instantiate(Resources.Load("UI/UIMailBoxListItem")) as GameObject;
                    _itemInfo.name = currInfo.Index.ToString();
                    _itemInfo.transform.parent = _listGrid.transform;
                    _itemInfo.transform.localScale = Vector3.one;

                    EventDelegate buttonEvent = new EventDelegate();
                    buttonEvent.Set(this, "OnMailListBtnClick");
                    _itemInfo.transform.FindChild("cbtn").GetComponent<UIButton>().onClick.Add(buttonEvent);

                    // Shows the claim caption only while a notice still has unclaimed gifts.
                    // Already-claimed notices and notices without gifts get the other caption,
                    // since clicking them opens the notice instead.
                    if (currInfo.IsGetGift == false && currInfo.Gifts.Count > 0)
                    {
                        _itemInfo.transform.FindChild("cbtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_773");
                    }
                    else
                    {
                        _itemInfo.transform.FindChild("cbtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_893");
                    }

                    string szT = string.Empty;
                    if (currInfo.TitleType == EUtil.MailTitleType.Unknown)
                    {
                        szT = currInfo.Title;
                    }
                    else
                    {
                        if (currInfo.TitleType == EUtil.MailTitleType.AdminReward)
                        {
                            szT = LangData.Get("Text_669");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.AttendEvent)
                        {
                            szT = LangData.Get("Text_901");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.ContactEvent)
                        {
                            szT = LangData.Get("Text_900");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.RaidReward)
                        {
                            szT = currInfo.Title;
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.Event)
                        {
                            szT = LangData.Get("Text_670");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.Notice)
                        {
                            szT = LangData.Get("Text_671");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.Monthly)
                        {
                            szT = LangData.Get("Text_929");
                        }
                        else if (currInfo.TitleType == EUtil.MailTitleType.ShopBuy)
                        {
                            szT = LangData.Get("Text_930");
                        }
                    }

                    Texture tPhoto = null;
                    tPhoto = Resources.Load("Image/Player/admin", typeof(Texture)) as Texture;
                    _itemInfo.transform.FindChild("photo").GetComponent<UITexture>().mainTexture = tPhoto;

                    _itemInfo.transform.FindChild("title").GetComponent<UILabel>().text = szT;
                    // Notices have no single reward, so the row's description shows the post
                    // title. The reward icon and card are hidden instead of being filled by
                    // SetMailReward.
                    _itemInfo.transform.FindChild("desc").GetComponent<UILabel>().text = currInfo.Title;
                    if (currInfo.IsUnLimitPost == 0)
                    {
                        _itemInfo.transform.FindChild("time").GetComponent<UILabel>().text = LangData.Get("Text_29") + ": " + CFunc.SecToFullTime2(currInfo.RemainTime, 0);
                    }
                    else
                    {
                        _itemInfo.transform.FindChild("time").GetComponent<UILabel>().text = LangData.Get("Text_29") + ": " + LangData.Get("Text_928");
                    }

                    _itemInfo.transform.FindChild("nation").gameObject.SetActive(false);

                    Transform gmark = _itemInfo.transform.FindChild("gmark");
                        gmark.gameObject.SetActive(false);
                    _itemInfo.transform.FindChild("rewardIcon").gameObject.SetActive(false);
                    _itemInfo.transform.FindChild("Card").gameObject.SetActive(false);
                }
                // Notices are handled one at a time through their popup, so claim-all is hidden on
                // this tab.
                decide.gameObject.SetActive(false);
                break;
            
        }

        // By the end of the frame, the rows queued by AllDelete have been destroyed. Repositioning
        // after this wait lays out only the new rows. The scroll view is then reset to its start
        // and the panel redrawn.
        yield return new WaitForEndOfFrame();
        _listGrid.Reposition();
        pView.ResetPosition();
        pPanel.Refresh();

        yield return new WaitForEndOfFrame();
    }
    #endregion

    /// <summary>
    /// Fills one row's reward area: the icon texture or the card preview, plus the "desc" label,
    /// using the Text_673 format with a name and an amount. Exactly one of the icon and the card is
    /// left active for each reward type.
    /// </summary>
    void SetMailReward(Transform maillistItem, EUtil.RewardType type, int subIndex, int value)
    {
        UITexture texture = maillistItem.FindChild("rewardIcon").GetComponent<UITexture>();
        Transform card = maillistItem.FindChild("Card");
        
        UILabel rewardText = maillistItem.FindChild("desc").GetComponent<UILabel>();

        switch (type)
        {
            case EUtil.RewardType.CardPiece:
                {
                    card.gameObject.SetActive(false);
                    texture.gameObject.SetActive(true);
                    Texture tData = null;
                    // Piece ids are stored offset by 1000. Example: subIndex 1005 loads
                    // "Image/Piece/Piece_5" and looks up production info 5 for the piece name.
                    int nResult = (int)subIndex - 1000;
                    tData = Resources.Load(string.Format("Image/Piece/Piece_{0}", nResult), typeof(Texture)) as Texture;
                    texture.mainTexture = tData;
                    texture.MakePixelPerfect();
                    // MakePixelPerfect sets the texture's native size first, and the scale is
                    // applied after it so the piece icon shows at 70% of that size.
                    texture.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                    TrainingProductionData.TrainingProductionInfo msData = TrainingProductionData.I.GetTrainingProductionInfo(nResult).Value;
                    rewardText.text = string.Format(LangData.Get("Text_673"), LangData.Get(msData.szPieceName), value);

                    break;
                }
            case EUtil.RewardType.Sticker:
                {
                    card.gameObject.SetActive(false);
                    texture.gameObject.SetActive(true);

                    // The sticker texture name is the full subIndex plus "_0", but the name key
                    // uses only the last two digits. Example: 2107 loads "Image/Item/2107_0" and
                    // the key "Sticker_7".
                    Texture tData = Resources.Load(CFunc.SetString("Image/Item/" + subIndex + "_0"), typeof(Texture)) as Texture;
                    texture.mainTexture = tData;
                    texture.MakePixelPerfect();
                    int result = (int)subIndex % 100;
                    string texttemp = LangData.Get(string.Format("Sticker_{0}", result));
                    // Line breaks in the sticker name are turned into spaces so it fits the single
                    // description line. No amount is shown for stickers.
                    texttemp = texttemp.Replace("\n", " ");
                    rewardText.text = string.Format(LangData.Get("Text_673"), texttemp, string.Empty);
                }
                break;
            case EUtil.RewardType.Card:
                {
                    card.gameObject.SetActive(true);
                    texture.gameObject.SetActive(false);

                    // The card preview uses the mob's icon, property sprite and rating. .Value
                    // below expects the mob id to exist in MobData.
                    MobData.MobInfo? nInfo = MobData.I.GetMobInfo(subIndex);

                    Transform Main = card.FindChild("main");
                    Texture tData = Resources.Load(CFunc.SetString("Image/Mon/Mon" + nInfo.Value.Icon), typeof(Texture)) as Texture;
                    Main.transform.FindChild("Image").GetComponent<UITexture>().mainTexture = tData;
                    Main.transform.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(nInfo.Value.eProperty);

                    Transform stars = Main.FindChild("Stars");

                    // The prefab has seven star slots named "0" to "6", and the first Rating of
                    // them are shown. Example: Rating 3 shows stars 0, 1 and 2 and hides 3 to 6.
                    for (int i = 0; i < 7; i++)
                    {
                        if (i < nInfo.Value.Rating)
                            stars.FindChild(i.ToString()).gameObject.SetActive(true);
                        else
                            stars.FindChild(i.ToString()).gameObject.SetActive(false);
                    }
                    rewardText.text = string.Format(LangData.Get("Text_673"), LangData.Get(nInfo.Value.Name), string.Empty);
                    break;
                }
            default:
                {
                    card.gameObject.SetActive(false);
                    texture.gameObject.SetActive(true);
                    Texture tData = null;
                    // Other reward types pick their icon by the numeric value of the enum. A value
                    // of 0 is shown with an empty amount instead of "0".
                    tData = Resources.Load(string.Format("Image/RewardIcon/{0}", (int)type), typeof(Texture)) as Texture;
                    texture.mainTexture = tData;
                    texture.MakePixelPerfect();
                    if (value == 0)
                    {
                        rewardText.text = string.Format(LangData.Get("Text_673"), CFunc.GetRewardText(type), string.Empty);
                    }
                    else
                    {
                        rewardText.text = string.Format(LangData.Get("Text_673"), CFunc.GetRewardText(type), value);
                    }



                    break;
                }
        }
    }

    /// <summary>
    /// Shared click handler for the four tab buttons and the decide button, told apart by the
    /// clicked object's name. Selecting a tab updates nSelectTab and the button states before
    /// rebuilding the list.
    /// </summary>
    public void OnBtnClick()
    {
        if(UIButton.current.gameObject.name.Equals("0"))
        {
            SelectBtnImage(0);
            InitData();
        }
        else if(UIButton.current.gameObject.name.Equals("1"))
        {
            SelectBtnImage(1);
            InitData();
        }
        else if(UIButton.current.gameObject.name.Equals("2"))
        {
            SelectBtnImage(2);
            InitData();
        }
        else if(UIButton.current.gameObject.name.Equals("3"))
        {
            SelectBtnImage(3);
            InitData();
        }
        else if(UIButton.current.gameObject.name.Equals("decide"))
        {
            // Relies on the tab index matching the post type. Only the friendship and gift types
            // send a claim-all, and the rest fall to the default case.
            EUtil.MailPostType currType = (EUtil.MailPostType)nSelectTab;
            switch(currType)
            {
                case EUtil.MailPostType.FriendShipPoint:
                    {
                        int nMaxPoint = 0;
                        // Sums the points of every friendship post to check the whole claim
                        // against the limits before sending anything.
                        for(int i = 0; i < Managers.I.MailMgr.friendShipPost.Count; i++)
                        {
                            nMaxPoint = nMaxPoint + Managers.I.MailMgr.friendShipPost[i].Gift.RewardValue;
                        }

                        // If the total alone reaches MAXFriendshipPoint, a notice popup is shown
                        // and nothing is sent. The popup callback ignores the answer.
                        if(nMaxPoint >= EtcData.MAXFriendshipPoint)
                        {
                            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Mail, LangData.Get("Text_38"), LangData.Get("Text_679"), (bool result) => { return; },
                                string.Empty, string.Empty, string.Empty);

                            return;
                        }

                        // Also blocks the claim when it would push today's total over the daily
                        // cap. Example: if the cap were 100 and 80 were already earned today, a
                        // 30-point total gives 110 and is refused, while 20 gives exactly 100 and
                        // is allowed.
                        if(nMaxPoint + Managers.I.UserInfo.FriendshipPointOfTotay > EtcData.DailyMaxFriendshipPoint)
                        {
                            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Mail, LangData.Get("Text_38"), LangData.Get("Text_1234"), (bool result) => { return; },
                                string.Empty, string.Empty, string.Empty);

                            return;
                        }

                        if (Managers.I.MailMgr.friendShipPost.Count > 0)
                        {
                            SingletonMono<Managers>.I.Web.SendGetPostGiftAll((EUtil.MailPostType)nSelectTab);
                        }
                    }
                    break;
                case EUtil.MailPostType.Gift:
                    {
                        if (Managers.I.MailMgr.giftPost.Count > 0)
                        {
                            SingletonMono<Managers>.I.Web.SendGetPostGiftAll((EUtil.MailPostType)nSelectTab);
                        }
                    }
                    break;
                default:
                    break;
            }


            
        }
    }

    /// <summary>
    /// Handles a row's claim button. It finds the post by the Index stored in the row name, applies
    /// the per-type checks and then sends a single claim, or opens the notice popup for notices.
    /// </summary>
    public void OnMailListBtnClick()
    {
        Debug.Log("OnMailListBtnClick =>" + UIButton.current.transform.parent.name);

        // The button's parent is the row object, whose name was set to the post Index in
        // SetMailList.
        int value = int.Parse(UIButton.current.transform.parent.name);
        EUtil.MailPostType currType = (EUtil.MailPostType)nSelectTab;
        int isRandom = 0;

        switch(currType)
        {
            case EUtil.MailPostType.FriendShipPoint:
                // Stays 0 if no friendship post has this Index, in which case both limit checks
                // below pass.
                int nfValue = 0;
                for (int i = 0; i < Managers.I.MailMgr.friendShipPost.Count;i++ )
                {
                    if (value == Managers.I.MailMgr.friendShipPost[i].Index)
                    {
                        nfValue = Managers.I.MailMgr.friendShipPost[i].Gift.RewardValue;
                        break;
                    }
                }

                // Same two limits as the claim-all path, applied to this post's points alone.
                if(nfValue >= EtcData.MAXFriendshipPoint)
                {
                    PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Mail, LangData.Get("Text_38"), LangData.Get("Text_679"), (bool result) => { return; },
                        string.Empty, string.Empty, string.Empty);

                    return;
                }

                if(nfValue + Managers.I.UserInfo.FriendshipPointOfTotay > EtcData.DailyMaxFriendshipPoint)
                {
                    PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Mail, LangData.Get("Text_38"), LangData.Get("Text_1234"), (bool result) => { return; },
                        string.Empty, string.Empty, string.Empty);

                    return;
                }
                break;
            case EUtil.MailPostType.Random:
                for(int i = 0; i < Managers.I.MailMgr.randomBoxPost.Count; i++)
                {
                    if(value == Managers.I.MailMgr.randomBoxPost[i].Index)
                    {
                        // Marks the claim as random when the reward is one of the two card package
                        // types. The flag is passed to SendGetPostGift and is 0 for every other
                        // case.
                        if(Managers.I.MailMgr.randomBoxPost[i].Gift.rewardType == EUtil.RewardType.CardPackageItem1_3 ||
                            Managers.I.MailMgr.randomBoxPost[i].Gift.rewardType == EUtil.RewardType.CardPackageItem2_4)
                        {
                            isRandom = 1;
                        }
                        break;
                    }
                }
                break;
            default:
                break;
        }


        // Notices are not claimed from the row. The popup receives the post looked up by Index and
        // handles it from there.
        if(currType != EUtil.MailPostType.Notice)
        {
            SingletonMono<Managers>.I.Web.SendGetPostGift(value, (EUtil.MailPostType)nSelectTab, isRandom);
        }
        else
        {
            MailManager.NoticePost currInfo = Managers.I.MailMgr.GetNoticePost(value);
            UIMailNoticePopup.SetActive(true, (EUtil.MailPostType)nSelectTab, currInfo);
        }
    }

    #region 탭 버튼 함수

    /// <summary>
    /// Sets the current tab and disables its button so it stays visibly selected and can't be
    /// clicked again, while enabling the other tab buttons. It does not rebuild the list, so
    /// callers run InitData after it.
    /// </summary>
    void SelectBtnImage(int tab)
    {
        nSelectTab = tab;
        for (int k = 0; k < Btns.Length; k++)
        {
            if (k == tab)
                Btns[k].GetComponent<UIButton>().isEnabled = false;
            else
                Btns[k].GetComponent<UIButton>().isEnabled = true;
        }

        // The friendship tab shows a different set of top HUD values from the other three tabs.
        if(tab == 0)
        {
            CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true, true, false, false, false, true);
        }
        else
        {
            CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true, true, true, false, false, false);
        }
    }
    #endregion 

    void Update()
    {
    }
}
