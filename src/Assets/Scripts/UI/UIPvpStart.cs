/*
 * Runs the pre-match screen for a PvP duel and then launches the battle. Start fills labels from
 * the current PvpMode and both players' data, then starts the PlayAni coroutine. PlayAni reveals
 * the ground, the optional x2 badge, each side's info and the VS mark, shows a quick-chat bubble,
 * counts down from 5 to 0 and calls StartPvp. StartPvp writes the battle setup into the shared
 * Managers state, asks the stage manager to load a pvp map and destroys this screen. Quick-chat
 * buttons put the player's message in the left bubble, and the right bubble holds the opponent's.
 */
using UnityEngine;
using System.Collections;

public class UIPvpStart : MonoBehaviour
{
    static UIPvpStart s_inst;
    /// <summary>
    /// Same single-instance pattern as the popup screens: the prefab is instantiated only when
    /// nothing is registered, and s_inst is filled by OnEnable during Instantiate.
    /// </summary>
    static UIPvpStart Inst
    {
        get
        {
            if (s_inst == null)
            {
                var go = Instantiate(Resources.Load("UI/UIPvpStart", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                go.name = "UIPvpStart";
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
        UIPvpStart _inst = null;

        if (bActive)
        {
            _inst = UIPvpStart.Inst;
        }
        else
        {
            _inst = s_inst;
            if (_inst)
            {
                // Deactivation clears s_inst through OnDisable before the deferred Destroy, so the
                // screen counts as gone at once.
                if (_inst.gameObject.activeSelf)
                {
                    _inst.gameObject.SetActive(false);
                }

                Destroy(_inst.gameObject);
            }
        }
    }

    public static UIPvpStart GetInst()
    {
        return s_inst;
    }

    // Use this for initialization
    void Start ()
    {
        InitString();
        // InitString runs before the coroutine starts, so every label and texture is in place when
        // the animation begins revealing objects.
        StartCoroutine(PlayAni());
    }
	
    // Update is called once per frame
	void Update ()
    {
	}
    
    /// <summary>
    /// Language keys for the four quick-chat messages. The index into this array is the chat type
    /// used by the buttons, by the server call and by the opponent bubble.
    /// </summary>
    string[] quickChat = { "QuickChat01" , "QuickChat02" , "QuickChat03", "QuickChat04" };
    void InitString()
    {
        transform.FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_927");
        transform.FindChild("Text").GetComponent<UILabel>().text = LangData.Get("Text_1100");
        transform.FindChild("Desc").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1101");

        string modeName = string.Empty;
        string Point = string.Empty;
        string texture = string.Empty;

        // Each mode picks a title, a points line and a background sprite name. AI and Real format
        // Text_583 with their own win-score constants, while Friend uses a fixed text. Any other
        // mode leaves all three strings empty.
        switch (SingletonMono<Managers>.I.Battle.PvpMode)
        {
            case EUtil.PvpMode.AI:
                modeName = LangData.Get("Text_582");
                Point = string.Format(LangData.Get("Text_583"), EtcData.WinDS_Normal);
                texture = "battle_mode_ai00";
                transform.FindChild("Text").gameObject.SetActive(false);
                break;
            case EUtil.PvpMode.Friend:
                modeName = LangData.Get("Text_585");
                Point = LangData.Get("Text_586");
                texture = "battle_mode_Fb00";
                transform.FindChild("Text").gameObject.SetActive(false);
                transform.FindChild("Text").gameObject.SetActive(true);
                break;
            case EUtil.PvpMode.Real:
                modeName = LangData.Get("Text_584");
                Point = string.Format(LangData.Get("Text_583"), EtcData.WinDS_RealTime);
                texture = "battle_mode_live00";
                transform.FindChild("Text").gameObject.SetActive(true);
                break;
        }

        Transform modeObj = transform.FindChild("SelectMode");
        // Friend mode hides the sprite next to the points line and moves that line to x = 0, so it
        // is centred on its own.
        if (SingletonMono<Managers>.I.Battle.PvpMode == EUtil.PvpMode.Friend)
        {
            modeObj.FindChild("Sprite").gameObject.SetActive(false);
            Vector3 pos = modeObj.FindChild("Point").localPosition;
            pos.x = 0f;
            modeObj.FindChild("Point").localPosition = pos;
        }
        modeObj.FindChild("Name").GetComponent<UILabel>().text = modeName;
        modeObj.FindChild("Point").GetComponent<UILabel>().text = Point;
        modeObj.FindChild("Background").GetComponent<UISprite>().spriteName = texture;


        Transform myObj = transform.FindChild("Ani").FindChild("MyInfo");
        //내 정보
        MasterData.MasterInfo masterInfo = MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex).Value;
        Texture iconTexture = Resources.Load("Image/Player/" + masterInfo.Texture, typeof(Texture)) as Texture;
        myObj.FindChild("Texture").GetComponent<UITexture>().mainTexture = iconTexture;
        myObj.FindChild("Level").GetComponent<UILabel>().text = string.Format("Lv.{0} {1}", SingletonMono<Managers>.I.UserInfo.UserLevel, SingletonMono<Managers>.I.UserInfo.NickName);
        myObj.FindChild("Point").GetComponent<UILabel>().text = string.Format("{0} : {1}", LangData.Get("Text_1102"), SingletonMono<Managers>.I.UserInfo.DuelScore);
        iconTexture = Resources.Load("Image/Portrait/" + masterInfo.Texture, typeof(Texture)) as Texture;
        myObj.FindChild("Texture2").GetComponent<UITexture>().mainTexture = iconTexture;
        myObj.FindChild("Texture2").GetComponent<UITexture>().MakePixelPerfect();

        //상대 정보
        MasterData.MasterInfo masterInfo2 = MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.masterIndex).Value;
        Transform enemyObj = transform.FindChild("Ani").FindChild("EnemyInfo");
        Texture iconTexture2 = Resources.Load("Image/Player/" + masterInfo2.Texture, typeof(Texture)) as Texture;
        enemyObj.FindChild("Texture").GetComponent<UITexture>().mainTexture = iconTexture2;
        enemyObj.FindChild("Level").GetComponent<UILabel>().text = string.Format("Lv.{0} {1}", SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.level, SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.nickname);
        int enemyScore = SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.DuelScore;
        // In Real mode, the shown opponent score is raised by the magnitude of LoseDS_RealTime;
        // for example, a score of 1000 with a value of -20 or 20 shows 1020. Other modes show the
        // stored score unchanged.
        if (SingletonMono<Managers>.I.Battle.PvpMode == EUtil.PvpMode.Real)
        {
            enemyScore += System.Math.Abs(EtcData.LoseDS_RealTime);
        }
        enemyObj.FindChild("Point").GetComponent<UILabel>().text = string.Format("{0} : {1}", LangData.Get("Text_1102"), enemyScore);
        iconTexture2 = Resources.Load("Image/Portrait/" + masterInfo2.Texture, typeof(Texture)) as Texture;
        enemyObj.FindChild("Texture2").GetComponent<UITexture>().mainTexture = iconTexture2;
        enemyObj.FindChild("Texture2").GetComponent<UITexture>().MakePixelPerfect();

        // The format argument is fixed at 0, so the path is always Image/Stage/pvp_stage_back00.
        string imgPath = string.Format("Image/Stage/pvp_stage_back0{0}", 0);
        Texture groundTexture = Resources.Load(imgPath, typeof(Texture)) as Texture;
        transform.FindChild("Ani").FindChild("Ground").FindChild("Texture").GetComponent<UITexture>().mainTexture = groundTexture;

        // Both bubbles start hidden; OnMyQuickChat and OnOtherQuickChat are what turn them on.
        transform.FindChild("LeftTalk").gameObject.SetActive(false);
        transform.FindChild("RightTalk").gameObject.SetActive(false);

        Transform btnTrans = transform.FindChild("BottomBtn");
        btnTrans.FindChild("Quick1Btn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_604");
        btnTrans.FindChild("Quick2Btn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_605");
        btnTrans.FindChild("Quick3Btn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_606");
        btnTrans.FindChild("Quick4Btn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_607");
    }

    /// <summary>
    /// Maps Quick1Btn to Quick4Btn onto chat types 0 to 3. The whole button bar is hidden after any
    /// click that reaches this handler, matched or not, so the bar takes only one click.
    /// </summary>
    public void OnBtnClick()
    {
        if (UIButton.current.name.Equals("Quick1Btn"))
        {
            OnMyQuickChat(0);
        }
        else if (UIButton.current.name.Equals("Quick2Btn"))
        {
            OnMyQuickChat(1);
        }
        else if (UIButton.current.name.Equals("Quick3Btn"))
        {
            OnMyQuickChat(2);
        }
        else if (UIButton.current.name.Equals("Quick4Btn"))
        {
            OnMyQuickChat(3);
        }
        transform.FindChild("BottomBtn").gameObject.SetActive(false);
    }
    /// <summary>
    /// 채팅 추가.
    /// </summary>
    public void OnMyQuickChat(int type)
    {
        // Out-of-range types return before quickChat is indexed; for example, 4 or -1 does
        // nothing.
        if (type < 0 || type >= quickChat.Length)
            return;

        string text = LangData.Get(quickChat[type]);

        // Only Real mode sends the chat type to the server; the local bubble is shown in every
        // mode.
        if (SingletonMono<Managers>.I.Battle.PvpMode == EUtil.PvpMode.Real)
        {
            SingletonMono<Managers>.I.Web.SendPvpChatting_type(type);
        }
        GameObject chatObj = transform.FindChild("LeftTalk").gameObject;
        chatObj.SetActive(true);
        chatObj.transform.FindChild("Label").GetComponent<UILabel>().text = text;
    }

    public void OnOtherQuickChat(int type)
    {
        // Fills the right-hand bubble for the opponent. It uses the same range check and key
        // lookup as OnMyQuickChat, but makes no network call.
        if (type < 0 || type >= quickChat.Length)
            return;

        string text = LangData.Get(quickChat[type]);
        GameObject chatObj = transform.FindChild("RightTalk").gameObject;
        chatObj.SetActive(true);
        chatObj.transform.FindChild("Label").GetComponent<UILabel>().text = text;
    }

    /// <summary>
    /// Timeline: the ground grows over 0.4 s, then my info slides in over 0.4 s. VS fades in and
    /// shrinks over 0.2 s, then the VS flash fades while the enemy info slides in over 0.4 s. The
    /// chat bubble follows, about 1.4 s after the start, then the 3.6 s countdown runs and StartPvp
    /// is called.
    /// </summary>
    IEnumerator PlayAni()
    {
        Transform Ani = transform.FindChild("Ani");
        GameObject Double = Ani.FindChild("Double").gameObject;
        GameObject ground = Ani.FindChild("Ground").gameObject;
        GameObject MyInfo = Ani.FindChild("MyInfo").gameObject;
        GameObject EnemyInfo = Ani.FindChild("EnemyInfo").gameObject;
        GameObject VS = Ani.FindChild("VS").gameObject;
        GameObject VSEffect = Ani.FindChild("VSEffect").gameObject;
        GameObject CenterCount = Ani.FindChild("CenterCount").gameObject;
        GameObject LeftCount = Ani.FindChild("LeftCount").gameObject;
        GameObject RightCount = Ani.FindChild("RightCount").gameObject;

        // Everything except the ground is hidden first, so each piece appears only at its own
        // step.
        Double.SetActive(false);
        MyInfo.SetActive(false);
        EnemyInfo.SetActive(false);
        VS.SetActive(false);
        VSEffect.SetActive(false);
        LeftCount.SetActive(false);
        RightCount.SetActive(false);
        CenterCount.SetActive(false);

        float fTime = 0.4f;

        // The ground starts with zero height and scales to full size, so it opens vertically.
        ground.transform.localScale = new Vector3(1f, 0f, 1f);
        UITweener t = TweenScale.Begin(ground, fTime, Vector3.one);
        t.method = UITweener.Method.EaseOut;

        #region x2표시
        // In double-score mode, the x2 badge shrinks from 2.8 times its size. A ui_x2 effect is
        // spawned as a child of this screen at the badge's position, so it is destroyed along with
        // the screen.
        if (SingletonMono<Managers>.I.Battle.PvpDoubleScoreMode)
        {
            Double.SetActive(true);
            Double.transform.localScale = new Vector3(2.8f, 2.8f, 1f);
            t = TweenScale.Begin(Double, fTime, Vector3.one);
            t.method = UITweener.Method.EaseInOut;

            GameObject effect = (GameObject)Instantiate(Resources.Load("Effect/ui_x2", typeof(GameObject)));
            effect.name = "ui_x2";
            effect.transform.parent = transform;
            effect.transform.localScale = Vector3.one;
            effect.transform.localPosition = Double.transform.localPosition;
        }
        #endregion

        #region 나오기
        yield return new WaitForSeconds(fTime);
        MyInfo.SetActive(true);
        // My info starts 240 units to the left and tweens to x = 0; the enemy info below mirrors
        // this from +240.
        Vector3 pos = MyInfo.transform.localPosition;
        pos.x = -240f;
        MyInfo.transform.localPosition = pos;
        pos.x = 0;
        t = TweenPosition.Begin(MyInfo, fTime, pos);
        t.method = UITweener.Method.EaseOut;
        #endregion

        #region Vs ani
        yield return new WaitForSeconds(fTime);
        VS.SetActive(true);
        // VS starts fully transparent at 3x scale and reaches opaque white at unit scale over 0.2
        // s.
        VS.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0f);
        VS.transform.localScale = new Vector3(3f, 3f, 3f);
        fTime = 0.2f;
        t = TweenColor.Begin(VS, fTime, Color.white);
        t.method = UITweener.Method.Linear;
        t = TweenScale.Begin(VS, fTime, Vector3.one);
        t.method = UITweener.Method.Linear;

        yield return new WaitForSeconds(fTime);
        fTime = 0.4f;
        // The flash is reset to opaque white before it fades to transparent over 0.4 s.
        VSEffect.GetComponent<UISprite>().color = Color.white;
        VSEffect.SetActive(true);
        t = TweenColor.Begin(VSEffect, fTime, new Color(1f, 1f, 1f, 0f));
        t.method = UITweener.Method.EaseIn;

        EnemyInfo.SetActive(true);
        pos = EnemyInfo.transform.localPosition;
        pos.x = 240f;
        EnemyInfo.transform.localPosition = pos;
        pos.x = 0;
        t = TweenPosition.Begin(EnemyInfo, fTime, pos);
        t.method = UITweener.Method.EaseOut;
        #endregion

        #region 채팅 메시지
        yield return new WaitForSeconds(fTime);
        // Outside Real mode, the opponent bubble gets a random quick chat. Random.Range with int
        // bounds excludes the upper bound, so the type is 0 to 3.
        if (SingletonMono<Managers>.I.Battle.PvpMode != EUtil.PvpMode.Real)
        {
            int ran = Random.Range(0, quickChat.Length);
            OnOtherQuickChat(ran);
        }
        #endregion

        #region Count Down
        // The loop runs for count 5, 4, 3, 2, 1 and 0: six passes of two 0.3 s waits, about 3.6 s
        // in all. Each pass flies a digit in from both sides while fading it in, then swaps them
        // for one centred digit that fades out.
        int count = 5;
        UISprite lSprite = LeftCount.GetComponent<UISprite>();
        UISprite rSprite = RightCount.GetComponent<UISprite>();
        UISprite cSprite = CenterCount.GetComponent<UISprite>();
        fTime = 0.3f;

        while (count >= 0)
        {
            LeftCount.SetActive(true);
            // The side digits use sprite names equal to the number, and the centred one adds _w;
            // for example, count 3 uses "3" and then "3_w".
            lSprite.spriteName = count.ToString();
            lSprite.MakePixelPerfect();
            lSprite.color = new Color(1f, 1f, 1f, 0f);
            LeftCount.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            pos = LeftCount.transform.localPosition;
            pos.x = -280;
            LeftCount.transform.localPosition = pos;
            pos.x = 0;
            t = TweenPosition.Begin(LeftCount, fTime, pos);
            t.method = UITweener.Method.Linear;
            t = TweenColor.Begin(LeftCount, fTime, Color.white);
            t.method = UITweener.Method.Linear;

            RightCount.SetActive(true);
            rSprite.spriteName = count.ToString();
            rSprite.MakePixelPerfect();
            rSprite.color = new Color(1f, 1f, 1f, 0f);
            RightCount.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            pos = RightCount.transform.localPosition;
            pos.x = 280;
            RightCount.transform.localPosition = pos;
            pos.x = 0;
            t = TweenPosition.Begin(RightCount, fTime, pos);
            t.method = UITweener.Method.Linear;
            t = TweenColor.Begin(RightCount, fTime, Color.white);
            t.method = UITweener.Method.Linear;            

            yield return new WaitForSeconds(fTime);
            LeftCount.SetActive(false);
            RightCount.SetActive(false);
            CenterCount.SetActive(true);
            cSprite.color = Color.white;
            cSprite.spriteName = string.Format("{0}_w", count);
            cSprite.MakePixelPerfect();            
            t = TweenColor.Begin(CenterCount, fTime, new Color(1f, 1f, 1f, 0f));
            t.method = UITweener.Method.Linear;
            yield return new WaitForSeconds(fTime);
            CenterCount.SetActive(false);
            --count;
        }
        #endregion

        // The battle starts only after the pass for 0 has finished.
        StartPvp();
        yield break;
    }

    /// <summary>
    /// Turns off auto play, clears the current tournament and marks the battle as PvP against the
    /// opponent's master before the stage change. At the end, this screen destroys itself.
    /// </summary>
    public void StartPvp()
    {
        int mapIndex = 0;
        CFunc.isAuto = false;
        CFunc.GetHUDC().AutoButtonEnabled(false);

        SingletonMono<Managers>.I.Map.CurrentTourment = null;

        if (SingletonMono<Managers>.I.Battle.PvpMode == EUtil.PvpMode.Real)
        {
            mapIndex = SingletonMono<Managers>.I.Battle.PvpMap;
        }
        else
        {
            // Non-real modes pick a map at random, and Random.Range with int bounds gives 0 to 5.
            // Real mode takes the map from Battle.PvpMap.
            mapIndex = Random.Range(0, 6);
        }

        SingletonMono<Managers>.I.Battle.MainBattleType = EUtil.BattleType.Pvp;
        SingletonMono<Managers>.I.Map.CurrentMapNPC = SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.masterIndex;
        CFunc.eGameMode = EUtil.GameMode.BattleReady;
        SingletonMono<Managers>.I.Map.IsBossMap = false;
        SingletonMono<Managers>.I.Battle.IsQuest = false;

        // IsQuest was cleared above. It is set again only when the current quest has type
        // DuelContents and CheckProcessExtraQuest passes, and that branch also sets the
        // extra-quest state to End.
        var cq = QuestData.I.GetQuest(SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex);
        if(cq != null)
        {
            if(cq.Value.type.Equals("DuelContents") && SingletonMono<Managers>.I.QuestMgr.CheckProcessExtraQuest())
            {
                SingletonMono<Managers>.I.QuestMgr.IsProcessQuest = EUtil.ExtraQuestType.End;
                SingletonMono<Managers>.I.Battle.IsQuest = true;
            }
        }
        // The stage name is pvp_0 followed by the map index, with BGType.Black; for example, map 3
        // loads pvp_03.
        SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.BattleZone, string.Format("pvp_0{0}", mapIndex), EUtil.BGType.Black);

        // Destroying the screen also ends PlayAni, because coroutines stop when their
        // MonoBehaviour's object is destroyed.
        UIPvpStart.SetActive(false);
    }
}
