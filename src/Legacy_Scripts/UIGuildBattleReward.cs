/*
 * Shows a guild battle reward popup as a single instance built from the "UI/UIGuildBattleReward"
 * prefab. Callers open it with SetActive(true, reward), which creates or reuses the instance and
 * stores the reward data. Start then fills the labels once from that data. The OK button calls
 * SetActive(false, null), which deactivates and destroys the popup. The shared static s_inst is
 * set and cleared only by OnEnable and OnDisable.
 */
using UnityEngine;
using System;
using EUtil;

public class UIGuildBattleReward : MonoBehaviour {

    // 보상 정보
    public class GuildBattleReward {

        //지급된 보상
        public int RewardGold;     //폐하 보상
        public int RewardGuildGold;    //길드 공장 보상
        public int RewardItem;     //재료창고 보상

        public int Rank;       //순위
        public int PlusRank;   //순위 이동

        public int CurrentRound;   //현재 릴레이 차수
        public int RemainderRoundCount; //남은 공격 횟수

        //얻은 전투점수
        public int BattleScoreWin;
        public int BattleScoreDraw;
        public int BattleScoreLose;

        public EUtil.BattleResult Result;
    }


    /////////////////////////////////////////
    // 멤버 변수

    //보상 정보
    public GuildBattleReward guildBattleReward;

    /////////////////////////////////////////
    // static 변수

    static UIGuildBattleReward s_inst;  //인스턴스

    /////////////////////////////////////////
    // static 프로퍼티

    //static 인스턴스
    static UIGuildBattleReward Inst
    {
        // A new prefab copy is attached under the UI root and reset to local origin at unit scale.
        // The getter returns s_inst, which is assigned by this component's OnEnable when the
        // instantiated object is active, not by the getter itself.
        get
        {
            if(s_inst == null)
            {

                GameObject loadManager = null;

                loadManager = (GameObject)Instantiate(
                    Resources.Load("UI/UIGuildBattleReward", typeof(GameObject)), Vector3.zero, Quaternion.identity);

                loadManager.name = "UIGuildBattleReward";

                CFunc.UIChildAttach(loadManager);

                loadManager.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                loadManager.gameObject.transform.localScale = Vector3.one;
            }

            return s_inst;
        }
    }

    /////////////////////////////////////////
    // static 함수

    public static void SetActive(bool bActive,GuildBattleReward reward)
    {
        UIGuildBattleReward inst = null;

        if (bActive)
        {
            // The reward is assigned after Instantiate returns but before Start runs, so SetReward
            // sees it. If the popup already exists, its Start has already run and the labels are
            // not refreshed with the new reward.
            inst = Inst;

            inst.guildBattleReward = reward;
        }
        else
        {
            inst = s_inst;

            if (inst)
            {
                // Deactivating first runs OnDisable, which clears s_inst right away. Destroy is
                // deferred, so the instance would otherwise stay reachable for the rest of the
                // frame. The reward argument is ignored on this path.
                if (inst.gameObject.activeSelf)
                {
                    inst.gameObject.SetActive(false);
                }

                Destroy(inst.gameObject);
            }
        }
    }

    /// <summary>
    /// Returns false when no instance exists, instead of creating one as Inst would.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null)
        {
            return false;
        }

        return s_inst.gameObject.activeSelf;
    }

    public static UIGuildBattleReward GetInst()
    {
        return s_inst;
    }

    /////////////////////////////////////////
    // 이벤트 함수

    void OnEnable()
    {
        s_inst = this;
    }

    // This function is called when the object becomes disabled and inactive.
    void OnDisable()
    {
        s_inst = null;
    }

    /// <summary>
    /// Runs once per instance. It throws if guildBattleReward was not assigned before this point.
    /// </summary>
    void Start()
    {
        SetReward();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /////////////////////////////////////////
    // 멤버 함수

    //보상 세팅
    public void SetReward()
    {
        transform.FindChild("OkBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_48");

        Transform titleBg = transform.FindChild("TotalReward");

        titleBg.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_313");

        titleBg.FindChild("Left1").GetComponent<UILabel>().text = LangData.Get("Text_314");
        titleBg.FindChild("Left2").GetComponent<UILabel>().text = LangData.Get("Text_315");
        titleBg.FindChild("Left3").GetComponent<UILabel>().text = LangData.Get("Text_316");

        // The right column pairs by index with the Left1 to Left3 captions above.
        titleBg.FindChild("Right1").GetComponent<UILabel>().text = guildBattleReward.RewardGold.ToString();
        titleBg.FindChild("Right2").GetComponent<UILabel>().text = guildBattleReward.RewardGuildGold.ToString();
        titleBg.FindChild("Right3").GetComponent<UILabel>().text = guildBattleReward.RewardItem.ToString();
     
        //==================================

        Transform mark = transform.FindChild("Rank");

        mark.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_318");
        mark.FindChild("Mark").GetComponent<UISprite>().spriteName = "rank_icon3_1";

        //획득 : 승X 무X 패X
        mark.FindChild("Score").GetComponent<UILabel>().text =
            string.Format("{0}{1} {2}{3} {4}{5} {6}{7}",
            guildBattleReward.CurrentRound - 1, LangData.Get("Text_302"),
            guildBattleReward.BattleScoreWin, LangData.Get("Text_263"),
            guildBattleReward.BattleScoreDraw, LangData.Get("Text_306"),
            guildBattleReward.BattleScoreLose, LangData.Get("Text_304"));

        //남은 공격횟수
        mark.FindChild("Count").GetComponent<UILabel>().text = string.Format("{0} : {1}{2}", LangData.Get("Text_259"),
            guildBattleReward.RemainderRoundCount, LangData.Get("Text_260"));


        mark.FindChild("Rank").FindChild("0").GetComponent<UILabel>().text = guildBattleReward.Rank.ToString();

        // The sign of PlusRank picks the arrow. For -2 the arrow is "down" and the label reads
        // "-2", since ToString keeps the minus. For 3 it is "up" with "+3" added by the format.
        // For 0 both are blanked.
        if (guildBattleReward.PlusRank < 0)
        {
            mark.FindChild("RankUp").FindChild("Sprite").GetComponent<UISprite>().spriteName = "down";
            mark.FindChild("RankUp").FindChild("Plus").GetComponent<UILabel>().text = guildBattleReward.PlusRank.ToString();
        }
        else if (guildBattleReward.PlusRank > 0)
        {
            mark.FindChild("RankUp").FindChild("Sprite").GetComponent<UISprite>().spriteName = "up";
            mark.FindChild("RankUp").FindChild("Plus").GetComponent<UILabel>().text = string.Format("+{0}", guildBattleReward.PlusRank);
        }
        else
        {
            mark.FindChild("RankUp").FindChild("Sprite").GetComponent<UISprite>().spriteName = string.Empty;
            mark.FindChild("RankUp").FindChild("Plus").GetComponent<UILabel>().text = string.Empty;
        }

        mark.FindChild("RankUp").FindChild("Text").GetComponent<UILabel>().text = LangData.Get("Text_319");
    }


    public void OnBtnClick()
    {
        // Only the button named "OkBtn" closes the popup. Clicks from other buttons wired to this
        // handler do nothing.
        if (UIButton.current.name.Equals("OkBtn"))
        {
            SetActive(false,null);
        }
    }
}
