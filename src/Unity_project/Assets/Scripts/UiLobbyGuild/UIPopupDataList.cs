/*
 * Shows one popup that lists the guild manager's TempUsers, either for handing over the leader
 * role or for answering join requests. The static SetActive(true) creates the popup from a
 * Resources prefab through Inst and stores the title, mode and button layout. Start then builds
 * the rows with SetList. Each row is named with the member's AccountID; clicking a row stores that
 * ID in SelectIndex and highlights it, and the decide, yes and no buttons send web requests for
 * that member. s_inst tracks the enabled instance, and DeleteAcceptUser drops a handled member and
 * rebuilds the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIPopupDataList : MonoBehaviour
{
    /// <summary>
    /// The mode chosen by SetActive picks the row prefab in SetList and which buttons act in
    /// OnBtnClick.
    /// </summary>
    public enum PopupType
    {
        None = 0,
        MasterEntrust,
        NewJoinList,
    }

    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so it refers only to an instance whose object is
    /// enabled.
    /// </summary>
    static UIPopupDataList s_inst;

    public UIPanel pPanel = null;
    UIScrollView pView = null;
    UIGrid _listGrid = null;

    private Transform Top;
    private Transform Center;

    /// <summary>
    /// Lazily instantiates the prefab, attaches it under the UI through CFunc.UIChildAttach and
    /// resets its local position and scale. It never assigns s_inst itself. The value comes from
    /// OnEnable, which Unity calls during Instantiate when the prefab is active.
    /// </summary>
    static UIPopupDataList Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("UI/UIPopupDataList", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                go.name = "UIPopupDataList";

                CFunc.UIChildAttach(go);

                go.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                go.gameObject.transform.localScale = Vector3.one;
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

    public static UIPopupDataList GetInst()
    {
        return s_inst;
    }

    /// <summary>
    /// Returns false when no instance is enabled.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null)
            return false;

        return s_inst.gameObject.activeSelf;
    }

    /// <summary>
    /// Unity defers Destroy, so the old rows remain children of the grid until the end of the
    /// frame.
    /// </summary>
    void AllDelete()
    {
        if (_listGrid != null)
        {
            foreach (Transform child in _listGrid.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Assigned by SetActive right after creation and before Start runs, so InitData and SetList
    /// see the requested mode.
    /// </summary>
    PopupType pType = PopupType.None;

    private EUtil.PopType eType = EUtil.PopType.Decide;
    private string szTitle = string.Empty;
    private string szBtnName = string.Empty;
    /// <summary>
    /// Holds the AccountID of the clicked row, parsed from the row name, not a list position; -1
    /// means nothing is selected.
    /// </summary>
    private int SelectIndex = -1;

    public GameObject gDecide = null;
    public GameObject gYes = null;
    public GameObject gNo = null;

    private EUtil.GetGuildType gType;
    private GuildManager.GuildInfo gInfo;

    /// <summary>
    /// Start runs after the SetActive call that created the object has assigned szTitle and pType,
    /// so the label and list use those values.
    /// </summary>
    void Start()
    {
        InitData();
    }

    void InitData()
    {
        base.transform.FindChild("Label1").GetComponent<UILabel>().text = szTitle;
        // pPanel must be set in the prefab. The grid is searched among its children, and the
        // scroll view is taken from the panel itself.
        _listGrid = pPanel.GetComponentInChildren<UIGrid>();
        pView = pPanel.GetComponent<UIScrollView>();

        StartCoroutine(SetList());
    }

    IEnumerator SetList()
    {
        AllDelete();

        if (SingletonMono<Managers>.I.Guild.TempUsers.Count < 0)
        {
            yield break;
        }

        // Rows are built in TempUsers order.
        for (int i = 0; i < SingletonMono<Managers>.I.Guild.TempUsers.Count; i++)
        {
            GuildManager.GuildUserInfo gUserInfo = SingletonMono<Managers>.I.Guild.TempUsers[i];

            GameObject _itemInfo = null;

            // MasterEntrust rows show rank, level and nickname, wins, score, grade, join time and
            // league mark. The per-row action buttons are hidden and each row starts unselected.
            if (pType == PopupType.MasterEntrust)
            {
                _itemInfo = Instantiate(Resources.Load("UI/UIGuildUserListItem")) as GameObject;
                // Naming the row after the AccountID is what lets OnUserBtnClick and SetImageBg
                // find the member again.
                _itemInfo.name = gUserInfo.AccountID.ToString();
                _itemInfo.transform.parent = _listGrid.transform;
                _itemInfo.transform.localScale = Vector3.one;

                // Lets a drag that starts on a row scroll the list.
                _itemInfo.GetComponent<UIDragScrollView>().scrollView = pView;

                _itemInfo.transform.FindChild("num").GetComponent<UILabel>().text = gUserInfo.Ranking.ToString();
                _itemInfo.transform.FindChild("name").GetComponent<UILabel>().text = "Lv." + gUserInfo.Level + " " + gUserInfo.NickName;
                _itemInfo.transform.FindChild("j0").GetComponent<UILabel>().text = LangData.Get("Text_261");
                _itemInfo.transform.FindChild("count").GetComponent<UILabel>().text = gUserInfo.TotalWin.ToString() + "/20";

                _itemInfo.transform.FindChild("score").GetComponent<UILabel>().text = gUserInfo.PrivateScore.ToString();
                _itemInfo.transform.FindChild("position").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildMyPositionString(gUserInfo.Grade);
                _itemInfo.transform.FindChild("Accept").GetComponent<UILabel>().text = LangData.Get("Text_323") + gUserInfo.JoinTime;
                _itemInfo.transform.FindChild("rankimg").GetComponent<UISprite>().spriteName = SingletonMono<Managers>.I.Guild.GetGuildListCurrentRankMark(gUserInfo.CurrentSeasonLeague);

                _itemInfo.transform.FindChild("rankimg").GetComponent<UISprite>().MakePixelPerfect();

                _itemInfo.transform.FindChild("InfoBtn").gameObject.SetActive(false);
                _itemInfo.transform.FindChild("UpBtn").gameObject.SetActive(false);
                _itemInfo.transform.FindChild("DownBtn").gameObject.SetActive(false);
                _itemInfo.transform.FindChild("KickBtn").gameObject.SetActive(false);

                _itemInfo.transform.FindChild("click").gameObject.SetActive(false);
                _itemInfo.transform.FindChild("notclick").gameObject.SetActive(true);
            }
            else if (pType == PopupType.NewJoinList)
            {
                _itemInfo = Instantiate(Resources.Load("UI/UIGuildNewUserItem")) as GameObject;
                _itemInfo.name = gUserInfo.AccountID.ToString();
                _itemInfo.transform.parent = _listGrid.transform;
                _itemInfo.transform.localScale = Vector3.one;

                _itemInfo.transform.FindChild("name").GetComponent<UILabel>().text = "Lv." + gUserInfo.Level + " " + gUserInfo.NickName;
                _itemInfo.transform.FindChild("score").GetComponent<UILabel>().text = gUserInfo.PrivateScore.ToString();
                _itemInfo.transform.FindChild("time").GetComponent<UILabel>().text = gUserInfo.RequestTime;
                _itemInfo.transform.FindChild("num").GetComponent<UILabel>().text = gUserInfo.Ranking.ToString();
                _itemInfo.transform.FindChild("rankimg").GetComponent<UISprite>().spriteName = SingletonMono<Managers>.I.Guild.GetGuildUserRankImg(gUserInfo.CurrentSeasonLeague);

                _itemInfo.transform.FindChild("rankimg").GetComponent<UISprite>().MakePixelPerfect();
            }

            // Rows of either mode call OnUserBtnClick through NGUI's EventDelegate by method name,
            // so renaming that method breaks selection.
            EventDelegate buttonEvent = new EventDelegate();
            buttonEvent.Set(this, "OnUserBtnClick");
            _itemInfo.GetComponent<UIButton>().onClick.Add(buttonEvent);

        }

        // Waiting lets the rows destroyed by AllDelete leave the grid before Reposition lays out
        // the new ones. The scroll view is then reset and the panel refreshed.
        yield return new WaitForEndOfFrame();

        _listGrid.Reposition();
        pView.ResetPosition();
        pPanel.Refresh();

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Opening creates or reuses the instance, stores the values, labels the three buttons and
    /// shows either Decide alone or Yes and No. Other eType values leave button visibility as the
    /// prefab had it. Closing deactivates and destroys the enabled instance.
    /// </summary>
    public static void SetActive(bool bActive, PopupType pType, EUtil.PopType eType, string szTitle = null, string szSubject = null, string szDecide = "OK", string szYes = "YES", string szNo = "NO")
    {
        UIPopupDataList inst = null;

        if (bActive)
        {
            inst = Inst;

            inst.szTitle = szTitle;
            inst.szBtnName = szSubject;
            inst.eType = eType;
            inst.pType = pType;

            inst.gDecide.gameObject.transform.Find("Label").GetComponent<UILabel>().text = szDecide;
            inst.gYes.gameObject.transform.Find("Label").GetComponent<UILabel>().text = szYes;
            inst.gNo.gameObject.transform.Find("Label").GetComponent<UILabel>().text = szNo;

            switch (eType)
            {
                case EUtil.PopType.Decide:
                    inst.gDecide.SetActive(true);
                    inst.gYes.SetActive(false);
                    inst.gNo.SetActive(false);
                    break;

                case EUtil.PopType.YesNo:
                    inst.gDecide.SetActive(false);
                    inst.gYes.SetActive(true);
                    inst.gNo.SetActive(true);
                    break;
            }
        }
        else
        {
            // Reads s_inst rather than Inst so closing never creates a popup. Deactivating first
            // runs OnDisable, which clears s_inst at once instead of when the deferred Destroy
            // completes.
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
    /// Dispatches on the clicked button's GameObject name, so the prefab's buttons must be named
    /// closeBtn, decide, yes and no.
    /// </summary>
    public void OnBtnClick()
    {
        if (UIButton.current.name.Equals("closeBtn"))
        {
            AllDelete();

            Destroy(this.gameObject);
        }

        else if (UIButton.current.name.Equals("decide"))
        {
            //확정
            if (pType == PopupType.MasterEntrust)
            {
                if (SelectIndex > -1)
                {
                    // Asks the server to make the selected member leader of the player's own
                    // guild, passing the selected AccountID as the member argument.
                    SingletonMono<Managers>.I.Web.SendAppointguildgrade(SingletonMono<Managers>.I.Guild.MyGuild.Index, SelectIndex, GuildManager.GuildMyPosition.Leader, 0);
                }
                else
                {
                    // With no row selected, only a notice popup is shown.
                    PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin,
                     LangData.Get("Text_1040"), LangData.Get("Text_1041"),
                     (result) =>
                     {
                         if (result)
                         {

                         }
                     });
                }
            }

            // After decide the popup closes whether or not a member was selected.
            AllDelete();
            Destroy(this.gameObject);
        }

        else if (UIButton.current.name.Equals("yes"))
        {
            //수락
            if (pType == PopupType.NewJoinList)
            {
                if (SelectIndex > -1)
                {
                    // The accept request is sent only after the player confirms in a second popup.
                    PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin,
                   LangData.Get("Text_1040"), LangData.Get("Text_1042"),
                   (result) =>
                   {
                       if (result)
                       {
                           // The lambda reads the SelectIndex field when the player confirms, not
                           // when the popup opened. The second argument 1 accepts, while the no
                           // branch passes 0 to reject.
                           SingletonMono<Managers>.I.Web.SendConfirmguilduser(SelectIndex, 1);
                       }
                   });

                }
                else
                {
                    PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin,
                     LangData.Get("Text_1040"), LangData.Get("Text_1041"),
                     (result) =>
                     {
                         if (result)
                         {

                         }
                     });
                }

            }
        }
        else if (UIButton.current.name.Equals("no"))
        {
            //거절
            if (pType == PopupType.NewJoinList)
            {
                if (SelectIndex > -1)
                {
                    // Same confirmation flow as yes, ending in a reject request.
                    PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin,
                    LangData.Get("Text_1040"), LangData.Get("Text_1043"),
                    (result) =>
                    {
                        if (result)
                        {
                            SingletonMono<Managers>.I.Web.SendConfirmguilduser(SelectIndex, 0);
                        }
                    });
                }
                else
                {
                    PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin,
                     LangData.Get("Text_1040"), LangData.Get("Text_1041"),
                     (result) =>
                     {
                         if (result)
                         {

                         }
                     });
                }
            }
        }
    }

    public void OnUserBtnClick()
    {
        // Row names are AccountIDs, so parsing the name recovers the member. int.Parse throws if a
        // row name is not numeric.
        SelectIndex = int.Parse(UIButton.current.gameObject.name);
        Debug.Log("OnUserBtnClick => " + SelectIndex);
        SetImageBg(SelectIndex.ToString());
    }

    /// <summary>
    /// The parameter shadows the field and is compared as a string against row names. Every child
    /// of the grid must have click and notclick children, or FindChild returns null.
    /// </summary>
    void SetImageBg(string SelectIndex)
    {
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
            }
        }
    }

    /// <summary>
    /// Removes the entry whose AccountID equals SelectIndex from the shared TempUsers list. It then
    /// rebuilds the rows and clears the selection, so the buttons show the notice until another row
    /// is clicked.
    /// </summary>
    public void DeleteAcceptUser()
    {
        for (int i = 0; i < SingletonMono<Managers>.I.Guild.TempUsers.Count; i++)
        {
            if(SingletonMono<Managers>.I.Guild.TempUsers[i].AccountID == SelectIndex)
            {
                // Removal shifts later entries down by one while i still advances.
                SingletonMono<Managers>.I.Guild.TempUsers.Remove(SingletonMono<Managers>.I.Guild.TempUsers[i]);
            }
        }

        StartCoroutine(SetList());

        SelectIndex = -1;
    }
}
