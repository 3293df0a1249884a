/*
 * Shows the real-time PvP matchmaking wait screen. After the labels are set, Start resets a
 * seconds counter and calls OnWaitTime once per second. OnWaitTime prints the elapsed time, and
 * once five minutes have passed it asks the server to cancel the match and shows a decide popup.
 * The cancel button goes through OnEscapekey, which sends the same cancel request.
 */
using UnityEngine;

public class UIPvpWait : MonoBehaviour
{
    static UIPvpWait s_inst;
    private int nWaitTime;
    private UILabel time;
    private static System.Action<bool> bcg; 

    static UIPvpWait Inst
    {
        get
        {
            if (s_inst == null)
            {
                var go = Instantiate(Resources.Load("UI/UIPvpWait", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                go.name = "UIPvpReady";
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

    public static bool GetActive()
    {
        if (s_inst == null)
        {
            return false;
        }
        return s_inst.gameObject.activeSelf;
    }

    public static void SetActive(bool bActive)
    {
        UIPvpWait _inst = null;

        if (bActive)
        {
            _inst = UIPvpWait.Inst;
        }
        else
        {
            _inst = s_inst;
            if (_inst)
            {
                if (_inst.gameObject.activeSelf)
                {
                    _inst.gameObject.SetActive(false);
                }

                Destroy(_inst.gameObject);
            }
        }
    }

    public static UIPvpWait GetInst()
    {
        return s_inst;
    }

    // Use this for initialization
    void Start ()
    {
        InitString();
        nWaitTime = 0;
        // InitString must run first because it caches the time label that OnWaitTime writes to.
        // The first call fires immediately and then every second after.
        InvokeRepeating("OnWaitTime", 0, 1f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void InitString()
    {
        transform.FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_596");
        time = transform.FindChild("Time").GetComponent<UILabel>();
        transform.FindChild("Text").GetComponent<UILabel>().text = LangData.Get("Text_1105");
        transform.FindChild("RealRanking").FindChild("Name").GetComponent<UILabel>().text = LangData.Get("Text_584");
        transform.FindChild("RealRanking").FindChild("Point").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_583"), EtcData.WinDS_RealTime);
    }

    public void OnBtnClick()
    {
        if (UIButton.current.gameObject.name.Equals("CancelWaitBtn"))
        {
            OnEscapekey();
        }
    }

    public void OnWaitTime()
    {
        // Minutes and seconds come from the count before it is incremented, so the first tick
        // shows 00:00; for example, a count of 75 shows 01:15.
        int nSec = nWaitTime % 60;
        int nMin = nWaitTime / 60;
        time.text = string.Format("{0} : {1:D2}:{2:D2}", LangData.Get("Text_597"), nMin, nSec);
        ++nWaitTime;

        // nMin reaches 5 when the counter is 300, about five minutes after Start; the popup's
        // callback does nothing.
        if (nMin >= 5)
        {
            SingletonMono<Managers>.I.Web.SendCancelPvpMatch();

            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None,
            LangData.Get("Text_1103"),
            LangData.Get("Text_1104"),
            (bool result) =>
            {
                return;
            },
            string.Empty, string.Empty, string.Empty
            );
        }
    }

    /// <summary>
    /// Only sends the cancel request; the screen itself is not closed here.
    /// </summary>
    public void OnEscapekey()
    {
        SingletonMono<Managers>.I.Web.SendCancelPvpMatch();
    }
}
