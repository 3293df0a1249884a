/*
 * Shows a scrollable list of ad entries with install buttons that report clicks, as a single
 * on-demand instance reached through static methods. Start subscribes LoadComplete to the
 * cross-promotion manager's load event and requests the list, and when the event fires SetList
 * rebuilds the grid with one item per entry in AdList. Each item is named after its AppKey, which
 * OnInstallBtn reads back from the clicked button's parent to report the click to both the web
 * layer and the manager. OnDisable removes the event subscription, and resuming the app asks the
 * manager to check for a reward.
 */
using UnityEngine;
using System.Collections;

public class UICrossShock : MonoBehaviour
{
    static UICrossShock s_inst = null;
    /// <summary>
    /// Loads the prefab when no instance is registered; s_inst is set by the new object's OnEnable.
    /// </summary>
    static UICrossShock Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("UI/UICrossShock", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                go.name = "UICrossShock";
                CFunc.UIChildAttach(go);
                go.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                go.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }
    /// <summary>
    /// False deactivates the window, which unsubscribes and clears s_inst in OnDisable, and then
    /// destroys it.
    /// </summary>
    public static void SetActive(bool bActive)
    {
        UICrossShock inst = null;
        if (bActive)
        {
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
    void OnEnable()
    { 
        s_inst = this; 
    }
    void OnDisable()
    {
        // Unsubscribing here keeps the manager from calling LoadComplete on a disabled or
        // destroyed window.
        SingletonMono<Managers>.I.CrossShockMgr.OnLoadComplite -= LoadComplete;
        s_inst = null;
    }
    public static UICrossShock GetInst()
    {
        return s_inst;
    }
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
    public UIPanel pPanel;
    UIScrollView pView;
    UIGrid _listGrid;

    void AllDelete()
    {
        // Destroy takes effect at the end of the frame, so the old items are still children of the
        // grid while SetList adds the new ones.
        if (_listGrid)
        {
            foreach (Transform i in _listGrid.transform)
            {
                Destroy(i.gameObject);
            }
        }
    }

    void Start()
    {
        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "LoadComplete");
        SingletonMono<Managers>.I.CrossShockMgr.OnLoadComplite += LoadComplete;

        // The grid and scroll view are both taken from pPanel, which must be assigned in the
        // inspector.
        _listGrid = pPanel.GetComponentInChildren<UIGrid>();
        pView = pPanel.GetComponent<UIScrollView>();

        SingletonMono<Managers>.I.CrossShockMgr.Get_GetList();
        transform.FindChild("Label1").GetComponent<UILabel>().text = "무료 젬";
        transform.FindChild("closeBtn").FindChild("Label").GetComponent<UILabel>().text = "닫기";
    }

    void Update()
    {
    }

    public void LoadComplete()
    {
        StartCoroutine(SetList());
    }
    IEnumerator SetList()
    {
        AllDelete();

        GameObject _itemInfo;
        for (int i = 0; i < SingletonMono<Managers>.I.CrossShockMgr.AdList.Count; ++i)
        {
            CrossShockManager.AdItem ad = SingletonMono<Managers>.I.CrossShockMgr.AdList[i];

            _itemInfo = Instantiate(Resources.Load("UI/UICrossShockItem")) as GameObject;
            // The item is named after AppKey so OnInstallBtn can tell which entry was clicked from
            // the button's parent.
            _itemInfo.name = ad.AppKey;
            _itemInfo.transform.parent = _listGrid.transform;
            _itemInfo.transform.localScale = Vector3.one;
            // Lets dragging an item scroll the shared list view.
            _itemInfo.GetComponent<UIDragScrollView>().scrollView = pView;
            _itemInfo.transform.FindChild("Name").GetComponent<UILabel>().text = ad.Name; ;
            _itemInfo.transform.FindChild("Name").GetComponent<UILabel>().color = Color.yellow;
            _itemInfo.transform.FindChild("Desc").GetComponent<UILabel>().text = ad.Introduce;

            _itemInfo.transform.FindChild("InstallBtn").FindChild("Label").GetComponent<UILabel>().text = "설치하기\n(20젬 받기)";
            EventDelegate buttonEvent3 = new EventDelegate();
            buttonEvent3.Set(this, "OnInstallBtn");
            // Every install button calls the same OnInstallBtn; the entry is identified by the
            // item's name, not by the delegate.
            _itemInfo.transform.FindChild("InstallBtn").GetComponent<UIButton>().onClick.Add(buttonEvent3);
            _itemInfo.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = ad.Texture;
        }
        // 아이템이 다 나오기전에 포지션 리셋 시키면 안됨.
        yield return new WaitForEndOfFrame();
        _listGrid.Reposition();
        pView.ResetPosition();
        pPanel.Refresh();
        yield return new WaitForEndOfFrame();
    }

    public void OnBtnClick()
    {
        // Only closeBtn is handled, and closing destroys the window rather than hiding it.
        if (UIButton.current.name.Equals("closeBtn"))
        {
            SetActive(false);
        }
    }

    public void OnInstallBtn()
    {
        // The button sits directly under the item, whose name is the ad's AppKey.
        var szName = UIButton.current.transform.parent.name;
        SingletonMono<Managers>.I.Web.SendClickCrossShock(szName);
        SingletonMono<Managers>.I.CrossShockMgr.Get_Click(szName);
    }

    public void OnApplicationPause(bool pause)
    {
        // Nothing happens on pause; on resume the manager is asked to check the reward with
        // argument 1.
        if (pause)
        {

        }
        else
        {
            Debug.Log("================================= OnApplicationPause ====================");
            SingletonMono<Managers>.I.CrossShockMgr.Get_RewardCheck(1);
        }      
    }
    
}
