/*
 * Shows the duel weekly reward popup as a single instance: the Inst getter spawns the prefab under
 * the UI root, OnEnable and OnDisable keep the static s_inst pointing at the live copy, and
 * SetActive(false) tears it down. On Start it fills the previous-season panel from UserInfo and
 * builds one scroll row for each rankData entry, then each percentRankData entry, of
 * DuelWeeklyRewardData. Each amount shown is found through RewardData by a RewardIndex: the first
 * prize fills the Ohoo label and the second fills the Fame label.
 */
using UnityEngine;

public class UIPvpRewardPopup : MonoBehaviour
{
    static UIPvpRewardPopup s_inst;
    /// <summary>
    /// Lazily creates the popup: when nothing is registered it instantiates the prefab and parents
    /// it with CFunc.UIChildAttach. It then returns s_inst, which OnEnable fills during
    /// Instantiate, rather than anything read from the local go.
    /// </summary>
    static UIPvpRewardPopup Inst
    {
        get
        {
            if (s_inst == null)
            {
                var go = Instantiate(Resources.Load("UI/UIPvpRewardPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                go.name = "UIPvpRewardPopup";
                CFunc.UIChildAttach(go);
                go.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                go.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }

    void OnEnable()
    {
        // Registration follows the enabled state, so s_inst is non-null only while this object is
        // enabled; GetActive and GetInst rely on that.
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

    /// <summary>
    /// Passing true reuses an instance that is already registered and creates one only when none
    /// is. Passing false with nothing registered does nothing.
    /// </summary>
    public static void SetActive(bool bActive)
    {
        UIPvpRewardPopup _inst = null;

        if (bActive)
        {
            _inst = UIPvpRewardPopup.Inst;
        }
        else
        {
            _inst = s_inst;
            if (_inst)
            {
                if (_inst.gameObject.activeSelf)
                {
                    // Deactivating first runs OnDisable at once and clears s_inst, while Destroy
                    // only takes effect at the end of the frame. As a result GetActive reports
                    // false right away, and a following SetActive(true) builds a fresh popup.
                    _inst.gameObject.SetActive(false);
                }

                Destroy(_inst.gameObject);
            }
        }
    }

    public static UIPvpRewardPopup GetInst()
    {
        return s_inst;
    }

    // Use this for initialization
    void Start ()
    {
        // Order of setup: play the popup sound, then set the labels and the previous-season panel,
        // then build the reward rows.
        SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);
        InitString();
        SetScrollView();
    }
	
    // Update is called once per frame
	void Update ()
    {
	}
    
    void InitString()
    {
        transform.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_628");
        transform.FindChild("MyRankTitle").GetComponent<UILabel>().text = LangData.Get("Text_629");
        transform.FindChild("CloseBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_48");

        Transform pvpInfo = transform.FindChild("BeforeSeason");
        // With a previous-season entry, the BeforeSeason panel is filled and EmptyBefore is
        // hidden; otherwise the reverse, and EmptyBefore shows a placeholder text.
        if (SingletonMono<Managers>.I.UserInfo.IsBeforeDuelJoin)
        {
            transform.FindChild("EmptyBefore").gameObject.SetActive(false);
            pvpInfo.gameObject.SetActive(true);
            pvpInfo.FindChild("Ranking").FindChild("Text").GetComponent<UILabel>().text = LangData.Get("Text_382");
            pvpInfo.FindChild("Ranking").FindChild("Value").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.BeforeDuelRanking.ToString();

            pvpInfo.FindChild("Point").FindChild("Value").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.BeforeDuelScore.ToString();
            // Reward chain: BeforeDuelGrade selects a weekly reward entry, its RewardIndex selects
            // a RewardInfo, and PrizeDatas entries 0 and 1 give the two amounts shown.
            DuelWeeklyRewardData.DuelWeeklyRewardInfo? weeklyInfo = DuelWeeklyRewardData.I.GetDuelWeeklyRewardInfo(SingletonMono<Managers>.I.UserInfo.BeforeDuelGrade);
            RewardData.RewardInfo? info = RewardData.I.GetRewardInfo(weeklyInfo.Value.RewardIndex);
            pvpInfo.FindChild("MyRank").FindChild("Ohoo").FindChild("Label").GetComponent<UILabel>().text = info.Value.PrizeDatas[0].Value.ToString();
            pvpInfo.FindChild("MyRank").FindChild("Fame").FindChild("Label").GetComponent<UILabel>().text = info.Value.PrizeDatas[1].Value.ToString();
            // The rank label is the ranking number followed by the Text_1089 string; for example,
            // ranking 12 becomes "12" plus that text.
            pvpInfo.FindChild("MyRank").FindChild("Label").GetComponent<UILabel>().text = string.Format("{0}{1}", SingletonMono<Managers>.I.UserInfo.BeforeDuelRanking, LangData.Get("Text_1089"));
        }
        else
        {
            pvpInfo.gameObject.SetActive(false);
            transform.FindChild("EmptyBefore").gameObject.SetActive(true);
            transform.FindChild("EmptyBefore").GetComponent<UILabel>().text = LangData.Get("Text_630");
        }
    }

    void SetScrollView()
    {
        UIPanel panel = transform.FindChild("ScrollViewPanel").GetComponent<UIPanel>();
        UIScrollView scrollVie = panel.GetComponent<UIScrollView>();
        UIGrid grid = panel.transform.FindChild("Grid").GetComponent<UIGrid>();

        // index keeps counting across both loops. With 3 rankData rows and 2 percentRankData rows,
        // the slots are named "0" to "4" in display order.
        int index = 0;
        for (int i = 0; i < DuelWeeklyRewardData.I.rankData.Count; ++i)
        {
            GameObject slot = Instantiate(Resources.Load("UI/UIPvpRewardItem")) as GameObject;
            slot.name = index.ToString();
            slot.transform.parent = grid.transform;
            slot.transform.localPosition = Vector3.zero;
            slot.transform.localScale = Vector3.one;

            DuelWeeklyRewardData.DuelWeeklyRewardInfo info = DuelWeeklyRewardData.I.rankData[i];
            string rankStr = string.Empty;
            // A positive Range2 marks a span. Range1 3 and Range2 10 show as 3 and 10, each
            // followed by Text_1089 and joined by " ~ ". Otherwise only Range1 is shown.
            if (info.Range2 > 0)
            {
                rankStr = string.Format("{0}{2} ~ {1}{2}", info.Range1, info.Range2, LangData.Get("Text_1089"));
            }
            else
            {
                rankStr = string.Format("{0}{1}", info.Range1, LangData.Get("Text_1089"));
            }
            slot.transform.FindChild("Label").GetComponent<UILabel>().text = rankStr;

            RewardData.RewardInfo rewardInfo = (RewardData.I.GetRewardInfo(info.RewardIndex)).Value;
            slot.transform.FindChild("Ohoo").FindChild("Label").GetComponent<UILabel>().text = rewardInfo.PrizeDatas[0].Value.ToString();
            slot.transform.FindChild("Fame").FindChild("Label").GetComponent<UILabel>().text = rewardInfo.PrizeDatas[1].Value.ToString();
            ++index;
        }

        for (int i = 0; i < DuelWeeklyRewardData.I.percentRankData.Count; ++i)
        {
            GameObject slot = Instantiate(Resources.Load("UI/UIPvpRewardItem")) as GameObject;
            slot.name = index.ToString();
            slot.transform.parent = grid.transform;
            slot.transform.localPosition = Vector3.zero;
            slot.transform.localScale = Vector3.one;

            DuelWeeklyRewardData.DuelWeeklyRewardInfo info = DuelWeeklyRewardData.I.percentRankData[i];
            // Percentile rows show only Range1 as a percentage; for example, 10 becomes "10%".
            string rankStr = string.Format("{0}%", info.Range1);
            slot.transform.FindChild("Label").GetComponent<UILabel>().text = rankStr;

            RewardData.RewardInfo rewardInfo = (RewardData.I.GetRewardInfo(info.RewardIndex)).Value;
            slot.transform.FindChild("Ohoo").FindChild("Label").GetComponent<UILabel>().text = rewardInfo.PrizeDatas[0].Value.ToString();
            slot.transform.FindChild("Fame").FindChild("Label").GetComponent<UILabel>().text = rewardInfo.PrizeDatas[1].Value.ToString();
            ++index;
        }
        // The grid is repositioned only after every row is parented. The scroll view is then reset
        // to its start and the panel refreshed, so the new rows are laid out and drawn.
        grid.Reposition();
        scrollVie.ResetPosition();
        panel.Refresh();
    }

    public void OnBtnClick()
    {
        // Only the button named CloseBtn is handled, and closing destroys the popup through the
        // static SetActive.
        if (UIButton.current.name.Equals("CloseBtn"))
        {
            UIPvpRewardPopup.SetActive(false);
        }
    }
}
