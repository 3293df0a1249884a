/*
 * Shows a popup that ranks boss raid participants by damage and draws how the boss's HP fell
 * across them. SetActive(true, hp) loads the prefab through Inst and stores the boss's total HP.
 * Start then runs InitData, which sets the labels, finds the grid and scroll view, and starts the
 * SetList coroutine that builds one row per entry. The single live instance is kept in s_inst,
 * which OnEnable sets and OnDisable clears. Closing by button or by SetActive(false) destroys the
 * popup, so the next open builds a new one.
 */
using UnityEngine;
using System.Collections;

public class UIPopupBossRaidUserList : MonoBehaviour
{
    /// <summary>
    /// Holds the live instance, or null while no popup is enabled; GetInst, GetActive and Inst all
    /// read it.
    /// </summary>
    static UIPopupBossRaidUserList s_inst = null;
    public UIPanel pPanel;    
    UIScrollView pView;
    UIGrid _listGrid;
    Transform Top;
    Transform Center;
    /// <summary>
    /// The boss's total HP; it divides every hit total in SetList, so it must be set before Start
    /// runs.
    /// </summary>
    float MobTotalHP;

    static UIPopupBossRaidUserList Inst
    {
        get
        {
            // Instantiate runs OnEnable on an active prefab before it returns, which fills s_inst.
            // That is why the getter can return s_inst without assigning it itself.
            if (s_inst == null)
            {
                GameObject prefab = Instantiate(Resources.Load("UI/UIPopupBossRaidUserList", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                prefab.name = "UIPopupBossRaidUserList";
                CFunc.UIChildAttach(prefab);
                // Position and scale are reset after attaching, so the popup sits at its parent's
                // origin at unit scale.
                prefab.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                prefab.gameObject.transform.localScale = Vector3.one;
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

    public static UIPopupBossRaidUserList GetInst()
    {
        return s_inst;
    }

    public static bool GetActive()
    {
        if (s_inst == null) return false;
        return s_inst.gameObject.activeSelf;
    }
    private void AllDelete()
    {
        if (_listGrid)
        {
            // Destroy only marks the objects and removes them after the frame's update, so this
            // loop still visits every child.
            foreach (Transform child in _listGrid.transform)
            {
                Destroy(child.gameObject);
            }
        }   
    }

	// Use this for initialization
	void Start () {
        // Start runs after SetActive has assigned MobTotalHP on the new instance, so SetList reads
        // the HP that was passed in.
        InitData();
	}

    private void InitData()
    {
        transform.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_1037");
        transform.FindChild("closeBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_48");

        _listGrid = pPanel.GetComponentInChildren<UIGrid>();
        pView = pPanel.GetComponent<UIScrollView>();

        StartCoroutine(SetList());
    }

    IEnumerator SetList()
    {
        AllDelete();

        // TempBossHp is the boss HP left before the current row's hits; beforePercent is the share
        // of HP already taken by earlier rows.
        float TempBossHp = MobTotalHP;
        float beforePercent = 0;

        // With more than 10 entries there is one row per entry. With 10 or fewer, the else branch
        // always builds exactly 10 rows and pads the missing ones with placeholders.
        if (SingletonMono<Managers>.I.UserInfo.BossRaidUserInfos.Count>10 )
        {
            for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.BossRaidUserInfos.Count; ++i)
            {
                UserManager.BossRaidUserInfo bossUserInfo = SingletonMono<Managers>.I.UserInfo.BossRaidUserInfos[i];
                GameObject _itemInfo = Instantiate(Resources.Load("UI/UIBossRaidUserListItem")) as GameObject;
             
                _itemInfo.name = bossUserInfo.MasterIndex.ToString();

                // Setting parent keeps the world transform, which changes the local scale, so the
                // scale is reset to one afterwards.
                _itemInfo.transform.parent = _listGrid.transform;
                _itemInfo.transform.localScale = Vector3.one;
                // Without this link, dragging a row would not scroll the list.
                _itemInfo.GetComponent<UIDragScrollView>().scrollView = pView;

                _itemInfo.transform.FindChild("name").GetComponent<UILabel>().text = "Lv."+ bossUserInfo.Level.ToString() + " " + bossUserInfo.NickName;
                _itemInfo.transform.FindChild("num").GetComponent<UILabel>().text = (i+1).ToString();
                // For example, TotalHit 400 against MobTotalHP 1000 gives 40, shown as
                // "400(40.00%)".
                float percent = (bossUserInfo.TotalHit * 100f / MobTotalHP);
                string strPer = string.Format("{0:f2}", percent);
                _itemInfo.transform.FindChild("point").GetComponent<UILabel>().text = bossUserInfo.TotalHit.ToString() + "(" + strPer + "%)";
                _itemInfo.transform.FindChild("none").gameObject.SetActive(false);
               
                MasterData.MasterInfo nInfo = MasterData.I.GetMasterInfo(bossUserInfo.MasterIndex).Value;
                Texture t = (Resources.Load("Image/Player/" + nInfo.Texture, typeof(Texture))) as Texture;
                _itemInfo.transform.FindChild("photo").GetComponent<UITexture>().mainTexture = t;
                // For example, with HP 1000 and hits of 400 and then 300: row 1 gets bosshp 1 and
                // hithp 0.6, and row 2 gets bosshp 0.6 and hithp 1-(0.3+0.4)=0.3. So bosshp shows
                // the HP before this player's hits and hithp shows the HP after them.
                _itemInfo.transform.FindChild("bosshp").GetComponent<UIProgressBar>().value = TempBossHp / MobTotalHP;
                _itemInfo.transform.FindChild("hithp").GetComponent<UIProgressBar>().value = 1 - ((bossUserInfo.TotalHit / MobTotalHP) + beforePercent);
                beforePercent += bossUserInfo.TotalHit / MobTotalHP;
                TempBossHp -= bossUserInfo.TotalHit;
            }
        }
        else
        {
            for (int i = 0; i < 10; ++i)
            { 
                GameObject _itemInfo = Instantiate(Resources.Load("UI/UIBossRaidUserListItem")) as GameObject;

                _itemInfo.transform.parent = _listGrid.transform;
                _itemInfo.transform.localScale = Vector3.one;
                _itemInfo.GetComponent<UIDragScrollView>().scrollView = pView;

                // Every padded slot gets the empty-slot text first; filled slots hide this label
                // again below.
                _itemInfo.transform.FindChild("none").GetComponent<UILabel>().text = LangData.Get("Text_805");
                if (SingletonMono<Managers>.I.UserInfo.BossRaidUserInfos.Count >= i + 1)
                {
                    UserManager.BossRaidUserInfo bossUserInfo = SingletonMono<Managers>.I.UserInfo.BossRaidUserInfos[i];
                    _itemInfo.name = bossUserInfo.MasterIndex.ToString();
                    
                    _itemInfo.transform.FindChild("name").GetComponent<UILabel>().text = "Lv." + bossUserInfo.Level.ToString() + " " + bossUserInfo.NickName;
                    _itemInfo.transform.FindChild("num").GetComponent<UILabel>().text = (i+1).ToString();
                    float percent = (bossUserInfo.TotalHit * 100f / MobTotalHP);
                    string strPer = string.Format("{0:f2}", percent);
                    _itemInfo.transform.FindChild("point").GetComponent<UILabel>().text = bossUserInfo.TotalHit.ToString() + "(" +strPer + "%)";
                    _itemInfo.transform.FindChild("none").gameObject.SetActive(false);
                    MasterData.MasterInfo nInfo = MasterData.I.GetMasterInfo(bossUserInfo.MasterIndex).Value;
                    Texture t = (Resources.Load("Image/Player/" + nInfo.Texture, typeof(Texture))) as Texture;
                    _itemInfo.transform.FindChild("photo").GetComponent<UITexture>().mainTexture = t;
                    _itemInfo.transform.FindChild("bosshp").GetComponent<UIProgressBar>().value = TempBossHp / MobTotalHP;
                    _itemInfo.transform.FindChild("hithp").GetComponent<UIProgressBar>().value = 1 - ((bossUserInfo.TotalHit / MobTotalHP) + beforePercent);
                    beforePercent += bossUserInfo.TotalHit / MobTotalHP;
                    TempBossHp -= bossUserInfo.TotalHit;
                }
                else
                {
                    // Empty slots are named by their index, and filled rows are named by
                    // MasterIndex.
                    _itemInfo.name = i.ToString();
                    
                    _itemInfo.transform.FindChild("name").GetComponent<UILabel>().text = string.Empty;
                    _itemInfo.transform.FindChild("num").GetComponent<UILabel>().text = (i+1).ToString();
                    _itemInfo.transform.FindChild("point").GetComponent<UILabel>().text = string.Empty;
                    _itemInfo.transform.FindChild("photo").gameObject.SetActive(false);
                    _itemInfo.transform.FindChild("bosshp").gameObject.SetActive(false);
                    _itemInfo.transform.FindChild("hithp").gameObject.SetActive(false);
                    _itemInfo.transform.FindChild("none").gameObject.SetActive(true);
                }
            }
        }

        // Waiting to the end of the frame lets the destroyed old rows leave the grid before it
        // lays out the new ones.
        yield return new WaitForEndOfFrame();

        _listGrid.Reposition();
        pView.ResetPosition();
        pPanel.Refresh();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// MobTotalHP defaults to 0, so callers that open the popup pass the boss's total HP here. The
    /// false path hides the popup, which runs OnDisable and clears s_inst, and then destroys it.
    /// </summary>
    public static void SetActive(bool bActive, int MobTotalHP = 0)
    {
        UIPopupBossRaidUserList tUI = null;
        if (bActive == true)
        {
            tUI = UIPopupBossRaidUserList.Inst;
            tUI.MobTotalHP = MobTotalHP;
        }
        else
        {
            tUI = UIPopupBossRaidUserList.GetInst();
            if (tUI)
            {
                if (tUI.gameObject.activeSelf) tUI.gameObject.SetActive(false);
                Destroy(tUI.gameObject);
            }
        }
    }

    public void OnBtnClick()
    {      
        // Only the close button acts; UIButton.current identifies the button that sent the click.
        if (UIButton.current.name.Equals("closeBtn")) //closeBtn
        {
            AllDelete();
            Destroy(this.gameObject);
        }
    }
}
