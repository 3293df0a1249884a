/*
 * Runs the results screen shown after a PvP duel: it portraits both players, shows win or lose,
 * rank, duel score breakdown and duel coins, and offers chat, friend, like, rematch and exit
 * actions. A single panel instance is created from a prefab by SetActive(true, info), which stores
 * the ResultInfo that Start later reads, so SetActive must fill it before the first frame. Start
 * fills every label at once, then StartEffectAnimation hides the parts and reveals them one by
 * one; the skip button stops that coroutine and jumps straight to the final layout. Chat, rematch
 * and opponent-exit events arrive from outside through the public methods and write into the same
 * chat list and bottom buttons.
 */
using UnityEngine;
using System.Collections;

public class UIPvpResult : MonoBehaviour 
{
	
	private static UIPvpResult s_inst = null;
	/// <summary>
	/// Lazily builds the panel from the prefab and parents it under the UI root with position zero
	/// and scale one. It returns s_inst rather than the new object, so it depends on OnEnable
	/// having run during Instantiate to store the component; if that did not happen, the result is
	/// null.
	/// </summary>
	private static UIPvpResult Inst { get { if( s_inst == null ) { GameObject _PanelRes = (GameObject)GameObject.Instantiate( Resources.Load( "UI/UIPvpResult", typeof(GameObject) ), Vector3.zero, Quaternion.identity ); _PanelRes.name = "UIPvpResult"; CFunc.UIChildAttach( _PanelRes ); _PanelRes.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f ); _PanelRes.gameObject.transform.localScale = Vector3.one; } return s_inst; } }
	
	/// <summary>
	/// Registers this component as the shared instance whenever it becomes active, which is how
	/// Inst and GetInst find it.
	/// </summary>
	private void OnEnable()
	{
		s_inst = this;
	}
	/// <summary>
	/// Clearing the instance on disable means that, right after SetActive(false) deactivates the
	/// panel, GetActive and GetInst already report no panel, even though Destroy only finishes
	/// later in the frame.
	/// </summary>
	private void OnDisable() { s_inst = null; }
	/// <summary>
	/// Returns false both when no panel exists and when the panel exists but its object is
	/// inactive.
	/// </summary>
	public static bool GetActive() { if( s_inst == null ) { return false; } return s_inst.gameObject.activeSelf; }
	
    /// <summary>
    /// Result data handed in by the caller through SetActive; Start, the animation, the rematch
    /// button and the exit handling all read it, so it must be non-null whenever the panel is
    /// shown.
    /// </summary>
    public class ResultInfo
    {
        /// <summary>
        /// Rank before this duel; Start shows it first, and the animation later replaces it with
        /// the player's current DuelRanking.
        /// </summary>
        public int beforeRank;
        public int beforeDuelScore;
        /// <summary>
        /// Score change from this duel, which may be negative; a plus sign is only added when it is
        /// zero or more.
        /// </summary>
        public int getDuelScore;
        public int winningStreakBonus;
        public int levelsScore;
        public int getDuelcoin;
        /// <summary>
        /// Together with isWin this turns on the doubled-reward markers, the orange score colour
        /// and the x2 effects.
        /// </summary>
        public bool isDubleGame;
        public bool isWin;
        public bool requestPvpRevenge;
        public bool canRevenge;
        public bool isExitOtherPlayer;
        public UserManager.OtherUserInfo EnemyInfo = null;

    }
    public UITextList chatTextList;
    public UIInput chatInput;

    /// <summary>
    /// Localisation keys for the quick chat phrases. The array index is what goes over the network
    /// and what OnOtherChat(int) accepts, so both players must use the same order.
    /// </summary>
    private string[] quickChat = new string[] { "QuickChat05", "QuickChat06", "QuickChat07", "QuickChat08" };

    private ResultInfo resultInfo;
    /// <summary>
    /// Set by SetActive; when true, Start opens an extra popup once the labels are filled.
    /// </summary>
    private bool isEndSeason;
    private UIPopupList quickPopupList;

	// Use this for initialization
	void Start () 
    {
        // Runs after SetActive has stored resultInfo and isEndSeason, because Unity calls Start
        // only after the object has been enabled and control has returned from Instantiate.
        chatInput.defaultText = LangData.Get("Text_969");
        transform.Find("DetailTop").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_608");
        transform.Find("DetailCenter").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_608");
        transform.Find("DetailBottom").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_177");

        Transform tfResult = transform.FindChild("Result");
        // The master index selects a master record whose Texture name builds a Resources path
        // under Image/Portrait; the same lookup is then repeated for the opponent's master index.
        MasterData.MasterInfo myMasterData = MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex).Value;
        UnityEngine.Texture texture = Resources.Load("Image/Portrait/" + myMasterData.Texture, typeof(UnityEngine.Texture)) as UnityEngine.Texture;
        tfResult.FindChild("MyTexture").GetComponent<UITexture>().mainTexture = texture;
        myMasterData = MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.masterIndex).Value;
        texture = Resources.Load("Image/Portrait/" + myMasterData.Texture, typeof(UnityEngine.Texture)) as UnityEngine.Texture;
        tfResult.FindChild("EnemyTexture").GetComponent<UITexture>().mainTexture = texture;

		// Korean adds a trailing suffix text after the rank number; other languages show the bare
		// number.
		if(LangData.lType == EUtil.Language.Korean)
			tfResult.FindChild("Rank").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_382") + " : " + resultInfo.beforeRank + LangData.Get("Text_1089");
		else
	        tfResult.FindChild("Rank").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_382") + " : " + resultInfo.beforeRank;
        tfResult.FindChild("MyLevel").GetComponent<UILabel>().text = "Lv." + SingletonMono<Managers>.I.UserInfo.UserLevel +" "+ SingletonMono<Managers>.I.UserInfo.NickName;
        tfResult.FindChild("EnemyLevel").GetComponent<UILabel>().text = "Lv." + SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.level +" "+ SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.nickname;

        UILabel WinLabel = tfResult.FindChild("ResultText").FindChild("WinText").GetComponent<UILabel>();
        WinLabel.text = LangData.Get("Text_309");
        // Exactly one of the two result texts stays active, chosen by isWin.
        WinLabel.gameObject.SetActive(resultInfo.isWin);
        UILabel LoseLabel = tfResult.FindChild("ResultText").FindChild("LoseText").GetComponent<UILabel>();
        LoseLabel.text = LangData.Get("Text_310");
        LoseLabel.gameObject.SetActive(!resultInfo.isWin);

        Transform tfReward = transform.FindChild("Reward");
        // All reward labels are filled here even though the animation hides them straight away, so
        // skipping later only has to switch them on.
        tfReward.gameObject.SetActive(true);
        tfReward.FindChild("DuelScore").GetComponent<UILabel>().text = LangData.Get("Text_567");
        tfReward.FindChild("DuelScore1").GetComponent<UILabel>().text = LangData.Get("Text_610");
        tfReward.FindChild("DuelScore2").GetComponent<UILabel>().text = LangData.Get("Text_611");
        tfReward.FindChild("DuelScore3").GetComponent<UILabel>().text = LangData.Get("Text_612");

        if (resultInfo.isWin)
        {
            // Only on a win is the streak label formatted with the current winning streak count;
            // on a loss the plain label is used.
            tfReward.FindChild("DuelScore4").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_806"), LangData.Get("Text_613"), SingletonMono<Managers>.I.UserInfo.DuelWinningStreak);
        }
        else
        {
            tfReward.FindChild("DuelScore4").GetComponent<UILabel>().text = LangData.Get("Text_613");
        }
        tfReward.FindChild("DuelScore5").GetComponent<UILabel>().text = LangData.Get("Text_614");
        tfReward.FindChild("DuelScore1Value").GetComponent<UILabel>().text = resultInfo.beforeDuelScore.ToString();
        // Example: getDuelScore 20 gives "+20", 0 gives "+0", and -15 gives "-15", since the minus
        // sign comes from the number itself.
        string addString = resultInfo.getDuelScore >= 0 ? "+" : string.Empty;
        // On a doubled win the value is wrapped in an NGUI colour tag, so 20 shows as orange
        // "+20"; otherwise the same text is shown uncoloured.
        tfReward.FindChild("DuelScore2Value").GetComponent<UILabel>().text = (resultInfo.isDubleGame && resultInfo.isWin) ? string.Format("[FF5000]{0}{1}", addString, resultInfo.getDuelScore) : string.Format("{0}{1}", addString, resultInfo.getDuelScore);
        tfReward.FindChild("DuelScore3Value").GetComponent<UILabel>().text = string.Format("+{0}", resultInfo.levelsScore);
        tfReward.FindChild("DuelScore4Value").GetComponent<UILabel>().text = string.Format("+{0}", resultInfo.winningStreakBonus);
        // The last row shows the player's total DuelScore from user info rather than a sum of the
        // rows above.
        tfReward.FindChild("DuelScore5Value").GetComponent<UILabel>().text = string.Format("{0}", SingletonMono<Managers>.I.UserInfo.DuelScore);

        tfReward.FindChild("DuelCoin").GetComponent<UILabel>().text = LangData.Get("Text_566");
        tfReward.FindChild("DuelCoin1").GetComponent<UILabel>().text = LangData.Get("Text_616");
        tfReward.FindChild("DuelCoin1Value").GetComponent<UILabel>().text = string.Format("+{0}", resultInfo.getDuelcoin);

        // The x2 event markers are only wanted on a doubled win; the animation hides them again
        // and shows them at their own step.
        tfReward.FindChild("DuelScore1Event").gameObject.SetActive(resultInfo.isDubleGame && resultInfo.isWin);
        tfReward.FindChild("DuelCoin1Event").gameObject.SetActive(resultInfo.isDubleGame && resultInfo.isWin);

        Transform tfBottom = transform.FindChild("Bottom");
        Transform tfDeckBtn = tfBottom.FindChild("DeckBtn");
        Transform tfExitBtn = tfBottom.FindChild("ExitBtn");
       
        tfDeckBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_618");
        tfExitBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1029");

        quickPopupList = transform.FindChild("Chatting").FindChild("QuickChatBtn").GetComponent<UIPopupList>();
        // The popup list is rebuilt from the localised quick chat texts, so item i corresponds to
        // quickChat[i], which OnPopupListClick relies on when matching.
        quickPopupList.items.Clear();
        for (int i = 0; i < quickChat.Length; ++i)
        {
            quickPopupList.items.Add(LangData.Get(quickChat[i]));
        }
        quickPopupList.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_620");

        Transform tfReplayBtn = tfBottom.FindChild("ReplayBtn");
        // Deck and rematch buttons start hidden, and the exit button is moved to x = 0 so it sits
        // alone in the centre of the bottom bar.
        tfDeckBtn.gameObject.SetActive(false);
        tfReplayBtn.gameObject.SetActive(false);

        Vector3 pos = tfExitBtn.localPosition;
        pos.x = 0f;
        tfExitBtn.localPosition = pos;

        // Outside real-time PvP there is no live opponent, so a random quick chat line is posted
        // in the opponent's name and the opponent-left handling runs at once.
        if (SingletonMono<Managers>.I.Battle.PvpMode != EUtil.PvpMode.Real)
        {
            // Random.Range with integer bounds excludes the upper bound, so the index is 0 to 3
            // for the four phrases.
            int random = UnityEngine.Random.Range(0, quickChat.Length);
            OnOtherChat(LangData.Get(quickChat[random]));
            ExitOtherPlayer();
        }


        // Started by name so that SkipEffectAnimation can stop it with StopCoroutine using the
        // same string; a name-based stop only affects coroutines started by name.
        StartCoroutine("StartEffectAnimation");

        // The popup callback is empty, so the popup only informs and has no effect on the result
        // screen.
        if (isEndSeason)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_963"), (bool Result) =>
            {
            }, string.Empty, string.Empty,string.Empty);
        }
	}

   


    /// <summary>
    /// Plays the reveal sequence: portraits slide in, the result text shrinks into place, the rank
    /// bar opens, the buttons slide in, and then the reward rows appear one at a time. Every wait
    /// is 0.3 s and there are fourteen, so the full sequence lasts about 4.2 s.
    /// </summary>
    private IEnumerator StartEffectAnimation()
    {
        Transform tfResult = transform.FindChild("Result");
        GameObject myTexture = tfResult.FindChild("MyTexture").gameObject;
        GameObject eTexture = tfResult.FindChild("EnemyTexture").gameObject;
        GameObject friendBtn = tfResult.FindChild("FriendBtn").gameObject;
        GameObject likeBtn = tfResult.FindChild("LikeBtn").gameObject;
        GameObject resultText = tfResult.FindChild("ResultText").gameObject;
        GameObject rank = tfResult.FindChild("Rank").gameObject;
        GameObject rankText = rank.transform.FindChild("Label").gameObject;

        // Everything Start filled in is hidden first, so the reveal can switch each part on at its
        // own time.
        Transform tfReward = transform.FindChild("Reward");
        tfReward.gameObject.SetActive(true);
        tfReward.FindChild("DuelScore").gameObject.SetActive(false);
        tfReward.FindChild("DuelScore1").gameObject.SetActive(false);
        tfReward.FindChild("DuelScore2").gameObject.SetActive(false);
        tfReward.FindChild("DuelScore3").gameObject.SetActive(false);
        tfReward.FindChild("DuelScore4").gameObject.SetActive(false);
        tfReward.FindChild("DuelScore5").gameObject.SetActive(false);
        tfReward.FindChild("DuelScore1Value").gameObject.SetActive(false);
        tfReward.FindChild("DuelScore2Value").gameObject.SetActive(false);
        tfReward.FindChild("DuelScore3Value").gameObject.SetActive(false);
        tfReward.FindChild("DuelScore4Value").gameObject.SetActive(false);
        tfReward.FindChild("DuelScore5Value").gameObject.SetActive(false);
        tfReward.FindChild("DuelCoin").gameObject.SetActive(false);
        tfReward.FindChild("DuelCoin1").gameObject.SetActive(false);
        tfReward.FindChild("DuelCoin1Value").gameObject.SetActive(false);
        tfReward.FindChild("DuelScore1Event").gameObject.SetActive(false);
        tfReward.FindChild("DuelCoin1Event").gameObject.SetActive(false);


        friendBtn.SetActive(false);
        likeBtn.SetActive(false);
        resultText.SetActive(false);
        rank.SetActive(false);
        rankText.SetActive(false);

        // One shared duration for every tween and wait; changing it scales the whole sequence.
        float fTime = 0.3f;

        // Each portrait is placed 225 units further out than its final spot (-352 to -127 on the
        // left, 352 to 127 on the right) and tweened inward with ease-out.
        Vector3 pos = myTexture.transform.localPosition;
        pos.x = -352f;
        myTexture.transform.localPosition = pos;
        pos.x = -127f;
        UITweener tween = TweenPosition.Begin(myTexture, fTime, pos);
        tween.method = UITweener.Method.EaseOut;

        pos = eTexture.transform.localPosition;
        pos.x = 352;
        eTexture.transform.localPosition = pos;
        pos.x = 127f;
        tween = TweenPosition.Begin(eTexture, fTime, pos);
        tween.method = UITweener.Method.EaseOut;

        // Waiting as long as the tween lasts lets the slide finish before the next stage starts.
        yield return new WaitForSeconds(fTime);

        resultText.SetActive(true);
        // The result text starts at four times its size and scales linearly to 1 over 0.3 s, so it
        // seems to drop onto the screen.
        resultText.transform.localScale = new Vector3(4f, 4f, 1f);
        tween = TweenScale.Begin(resultText, fTime, Vector3.one);
        tween.method = UITweener.Method.Linear;

        yield return new WaitForSeconds(fTime);

        // The win or lose effect is parented to the result text at local zero, so it follows that
        // label.
        GameObject effect = Instantiate(Resources.Load(resultInfo.isWin ? "Effect/ui_win" : "Effect/ui_lose")) as GameObject;
        effect.name = "effect";
        effect.transform.parent = resultText.transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
        
        rank.gameObject.SetActive(true);
        // Scaling y from 0 to 1 makes the rank bar unfold vertically; its label is shown one step
        // later.
        rank.transform.localScale = new Vector3(1f, 0f,1f);
        tween = TweenScale.Begin(rank, fTime, Vector3.one);
        tween.method = UITweener.Method.Linear;

        yield return new WaitForSeconds(fTime);
        rankText.SetActive(true);
        yield return new WaitForSeconds(fTime);

        // After the rank effect, the label switches from the rank before the duel to the current
        // DuelRanking, with the same Korean suffix rule as Start.
        effect = Instantiate(Resources.Load("Effect/ui_pvprank")) as GameObject;
        effect.name = "effect";
        effect.transform.parent = rank.transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
		if(LangData.lType == EUtil.Language.Korean)
			rankText.GetComponent<UILabel>().text = LangData.Get("Text_382") + " : " + SingletonMono<Managers>.I.UserInfo.DuelRanking + LangData.Get("Text_1089");
		else
	        rankText.GetComponent<UILabel>().text = LangData.Get("Text_382") + " : " + SingletonMono<Managers>.I.UserInfo.DuelRanking;


        // The friend button starts at x 270 and slides to 208.
        friendBtn.SetActive(true);
        pos = friendBtn.transform.localPosition;
        pos.x = 270f;
        friendBtn.transform.localPosition = pos;
        pos.x = 208f;
        tween = TweenPosition.Begin(friendBtn, fTime, pos);
        tween.method = UITweener.Method.EaseOut;

        // In Friend mode the like button stays hidden; otherwise it slides in the same way, 0.1 s
        // behind the friend button.
        if (SingletonMono<Managers>.I.Battle.PvpMode != EUtil.PvpMode.Friend)
        {
            likeBtn.SetActive(true);

            pos = likeBtn.transform.localPosition;
            pos.x = 270f;
            likeBtn.transform.localPosition = pos;
            pos.x = 208f;
            tween = TweenPosition.Begin(likeBtn, fTime, pos);
            tween.method = UITweener.Method.EaseOut;
            tween.delay = 0.1f;
        }

        yield return new WaitForSeconds(fTime);

        // Each reward row appears 0.3 s after the previous one, so the reward section takes 2.7 s
        // in all.
        fTime = 0.3f;
        tfReward.FindChild("DuelScore").gameObject.SetActive(true);
        yield return new WaitForSeconds(fTime);
        tfReward.FindChild("DuelScore1").gameObject.SetActive(true);
        tfReward.FindChild("DuelScore1Value").gameObject.SetActive(true);
        yield return new WaitForSeconds(fTime);
        // On a doubled win the score x2 marker is shown and an x2 effect is placed on it, parented
        // to the reward group so it moves with it.
        if (resultInfo.isDubleGame && resultInfo.isWin)
        {
            tfReward.FindChild("DuelScore1Event").gameObject.SetActive(true);
            GameObject Effect = (GameObject)Instantiate(Resources.Load("Effect/ui_x2_s", typeof(GameObject)));
            Effect.name = "ui_x2";
            Effect.transform.parent = tfReward;
            Effect.transform.localScale = Vector3.one;
            Effect.transform.localPosition = tfReward.FindChild("DuelScore1Event").localPosition;
        }
        tfReward.FindChild("DuelScore2").gameObject.SetActive(true);
        tfReward.FindChild("DuelScore2Value").gameObject.SetActive(true);
        yield return new WaitForSeconds(fTime);
        tfReward.FindChild("DuelScore3").gameObject.SetActive(true);
        tfReward.FindChild("DuelScore3Value").gameObject.SetActive(true);
        yield return new WaitForSeconds(fTime);
        tfReward.FindChild("DuelScore4").gameObject.SetActive(true);
        tfReward.FindChild("DuelScore4Value").gameObject.SetActive(true);
        yield return new WaitForSeconds(fTime);
        tfReward.FindChild("DuelScore5").gameObject.SetActive(true);
        yield return new WaitForSeconds(fTime);
        tfReward.FindChild("DuelScore5Value").gameObject.SetActive(true);
        yield return new WaitForSeconds(fTime);
        tfReward.FindChild("DuelCoin").gameObject.SetActive(true);
        yield return new WaitForSeconds(fTime);
        // Same doubled-win treatment for the coin row as for the score row.
        if (resultInfo.isDubleGame && resultInfo.isWin)
        {
            tfReward.FindChild("DuelCoin1Event").gameObject.SetActive(true);
            GameObject Effect = (GameObject)Instantiate(Resources.Load("Effect/ui_x2_s", typeof(GameObject)));
            Effect.name = "ui_x2";
            Effect.transform.parent = tfReward;
            Effect.transform.localScale = Vector3.one;
            Effect.transform.localPosition = tfReward.FindChild("DuelCoin1Event").localPosition;
        }
        tfReward.FindChild("DuelCoin1").gameObject.SetActive(true);
        tfReward.FindChild("DuelCoin1Value").gameObject.SetActive(true);
        yield return new WaitForSeconds(fTime);
    }

    /// <summary>
    /// Stops the reveal coroutine and sets every element to where the animation would have left it.
    /// Tweens that are already running are not stopped here, and the effect objects the coroutine
    /// spawns are not created.
    /// </summary>
    private void SkipEffectAnimation()
    {
        StopCoroutine("StartEffectAnimation");

        Transform tfResult = transform.FindChild("Result");
        GameObject myTexture = tfResult.FindChild("MyTexture").gameObject;
        GameObject eTexture = tfResult.FindChild("EnemyTexture").gameObject;
        GameObject friendBtn = tfResult.FindChild("FriendBtn").gameObject;
        GameObject likeBtn = tfResult.FindChild("LikeBtn").gameObject;
        GameObject resultText = tfResult.FindChild("ResultText").gameObject;
        GameObject rank = tfResult.FindChild("Rank").gameObject;
        GameObject rankText = rank.transform.FindChild("Label").gameObject;

        // The like button is switched on here regardless of PvP mode.
        friendBtn.SetActive(true);
        likeBtn.SetActive(true);
        resultText.SetActive(true);
        rank.SetActive(true);
        rankText.SetActive(true);

        // Final x positions match the tween targets: -127 and 127 for the portraits and 208 for
        // both buttons.
        Vector3 pos = myTexture.transform.localPosition;
        pos.x = -127f;
        myTexture.transform.localPosition = pos;
        pos = eTexture.transform.localPosition;
        pos.x = 127f;
        eTexture.transform.localPosition = pos;
        resultText.transform.localScale = Vector3.one;
        rank.transform.localScale = new Vector3(1f,1f,1f);

        pos = friendBtn.transform.localPosition;
        pos.x = 208f;
        friendBtn.transform.localPosition = pos;
        pos = likeBtn.transform.localPosition;
        pos.x = 208f;
        likeBtn.transform.localPosition = pos;

		// Same rank text as the end of the animation, so skipping and waiting give the same label.
		if(LangData.lType == EUtil.Language.Korean)
			rankText.GetComponent<UILabel>().text = LangData.Get("Text_382") + " : " + SingletonMono<Managers>.I.UserInfo.DuelRanking + LangData.Get("Text_1089");
		else
        	rankText.GetComponent<UILabel>().text = LangData.Get("Text_382") + " : " + SingletonMono<Managers>.I.UserInfo.DuelRanking;
        
        Transform tfReward = transform.FindChild("Reward");
        tfReward.FindChild("DuelScore").gameObject.SetActive(true);
        tfReward.FindChild("DuelScore1").gameObject.SetActive(true);
        tfReward.FindChild("DuelScore1Value").gameObject.SetActive(true);
        // Event markers keep the doubled-win condition, while every other reward row is simply
        // shown.
        tfReward.FindChild("DuelScore1Event").gameObject.SetActive(resultInfo.isDubleGame && resultInfo.isWin);
        tfReward.FindChild("DuelScore2").gameObject.SetActive(true);
        tfReward.FindChild("DuelScore2Value").gameObject.SetActive(true);
        tfReward.FindChild("DuelScore3").gameObject.SetActive(true);
        tfReward.FindChild("DuelScore3Value").gameObject.SetActive(true);
        tfReward.FindChild("DuelScore4").gameObject.SetActive(true);
        tfReward.FindChild("DuelScore4Value").gameObject.SetActive(true);
        tfReward.FindChild("DuelScore5").gameObject.SetActive(true);
        tfReward.FindChild("DuelScore5Value").gameObject.SetActive(true);
        tfReward.FindChild("DuelCoin").gameObject.SetActive(true);
        tfReward.FindChild("DuelCoin1Event").gameObject.SetActive(resultInfo.isDubleGame && resultInfo.isWin);
        tfReward.FindChild("DuelCoin1").gameObject.SetActive(true);
        tfReward.FindChild("DuelCoin1Value").gameObject.SetActive(true);
    }

    void Update()
    {
    }

    /// <summary>
    /// One handler shared by all buttons, dispatched on the clicked button's object name, so
    /// renaming a button in the prefab breaks its branch.
    /// </summary>
    public void OnBtnClick()
    {
        if (UIButton.current.name.Equals("DeckBtn"))
        {
            UIDeckPopup.SetActive(true);
        }
        else if (UIButton.current.name.Equals("ReplayBtn"))
        {
            // A rematch is refused with a popup when the selected battle deck has an empty team;
            // only a valid deck reaches the server call.
            if (SingletonMono<Managers>.I.UserInfo.IsEmptyTeamInDeck(CFunc.GetOption().BattleDeck))
            {
                PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.BattleSlotCheck, LangData.Get("Text_593"), LangData.Get("Text_213"), (bool result) =>
                {

                },string.Empty, string.Empty, string.Empty);
            }
            else
            {
                // The winner and the loser send different messages, chosen by isWin.
                if (resultInfo.isWin)
                {
                    //듀얼 승리자가 신청할때 
                    SingletonMono<Managers>.I.Web.SendAckChallenge();
                }
                else
                {
                    //듀얼 패배자가 신청할때
                    SingletonMono<Managers>.I.Web.SendReqChallenge();
                }
            }
        }
        else if (UIButton.current.name.Equals("ExitBtn"))
        {
            OnEscapeKey();
        }
        else if (UIButton.current.name.Equals("FriendBtn"))
        {
            // An opponent who is already a friend only gets an informational popup and the button
            // stays enabled.
            UserManager.FriendInfo friend = SingletonMono<Managers>.I.UserInfo.GameFriends.Find(f => f.AccountID == SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.accountID);
            if (friend != null)
                PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_48"), LangData.Get("Text_926"), (bool result) =>
                {

                }, string.Empty, string.Empty,string.Empty);
            else
            {
                // If the opponent has already sent this player a request, clicking accepts it
                // instead of sending a new one.
                UserManager.FriendInfo request = SingletonMono<Managers>.I.UserInfo.RequestFriends.Find(f => f.AccountID == SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.accountID);
                if (request != null)
                {
                    // In both request branches the button is disabled before sending, so repeated
                    // clicks cannot send the request twice.
                    transform.FindChild("Result").FindChild("FriendBtn").GetComponent<UIButton>().isEnabled = false;
                    SingletonMono<Managers>.I.Web.SendAcceptFriend(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.accountID);
                }
                else
                {
                    transform.FindChild("Result").FindChild("FriendBtn").GetComponent<UIButton>().isEnabled = false;
                    SingletonMono<Managers>.I.Web.SendRequestAddFriend(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.accountID);
                }
            }
        }
        else if (UIButton.current.name.Equals("LikeBtn"))
        {
            // Like can be given once per screen, since the button is disabled before the send.
            transform.FindChild("Result").FindChild("LikeBtn").GetComponent<UIButton>().isEnabled = false;
            SingletonMono<Managers>.I.Web.SendAddLikeCount(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.accountID);
        }
        else if (UIButton.current.name.Equals("SkipBtn"))
        {
            // The skip button hides itself, so skipping can only happen once.
            UIButton.current.gameObject.SetActive(false);
            SkipEffectAnimation();
        }
           
    }

    /// <summary>
    /// Sends the typed chat line. Empty input is ignored; otherwise the field is cleared and the
    /// list is scrolled to the end before the line is processed.
    /// </summary>
    public void OnSubmitChat()
    {
        string text = chatInput.value;
        if (text != string.Empty)
        { 
            chatInput.value = string.Empty;
            chatTextList.scrollValue = 1f;

            // When CheckContain returns an id, the text is replaced by GetEqual's result, and that
            // version is both sent and shown.
            string chattingID = DData.CheckContain(text);
            if (chattingID != null)
            {
                text = DData.GetEqual(text, chattingID);
            }
            // Only real-time PvP sends the line to the server; in other modes it is just added to
            // the local list.
            if (SingletonMono<Managers>.I.Battle.PvpMode == EUtil.PvpMode.Real)
            {
                SingletonMono<Managers>.I.Web.SendPvpChatting(text);
            }
            OnMyChat(text);
        }
    }

    /// <summary>
    /// Adds this player's line in grey name and white text colour tags; empty text adds nothing.
    /// </summary>
    private void OnMyChat(string text)
    {
        if (text != string.Empty)
        {
            // Example: nickname Neo and text hi give "[B4B4B4][Neo] : [FFFFFF]hi".
            text = string.Format("[B4B4B4][{0}] : [FFFFFF]{1}", SingletonMono<Managers>.I.UserInfo.NickName, text);
            chatTextList.Add(text);
        }
    }

    /// <summary>
    /// Shows a free-text line from the opponent with a green name tag; empty text is ignored.
    /// </summary>
    public void OnOtherChat(string text)
    {
        if (text != string.Empty)
        {
            text = string.Format("[00FF00][{0}] : {1}", SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.nickname, text);
            chatTextList.Add(text);
        }
    }

    /// <summary>
    /// Shows an opponent quick chat sent as an index into quickChat.
    /// </summary>
    public void OnOtherChat(int type)
    {
        // Indexes outside 0 to 3 are ignored, so a bad value from the network cannot go past the
        // array.
        if (type >= 0 && type < quickChat.Length)
        {
            string str_text = LangData.Get(quickChat[type]);
            string text = string.Format("[00FF00][{0}] : {1}", SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.nickname, str_text);
            chatTextList.Add(text);
        }
    }

    /// <summary>
    /// 다른 플레이어가 나갔을때 처리
    /// </summary>
    public void ExitOtherPlayer()
    {
        // The exit button is enabled again here, undoing the lock that RecvRevenge sets when this
        // player asked for the rematch.
        Transform tfBottom = transform.FindChild("Bottom");
        tfBottom.FindChild("ExitBtn").GetComponent<UIButton>().isEnabled = true;

        string text = string.Format(LangData.Get("Text_621"), SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.nickname);
        chatTextList.Add(text);
        // Once the opponent is gone the rematch button is disabled and its highlight is hidden.
        tfBottom.FindChild("ReplayBtn").GetComponent<UIButton>().isEnabled = false;
        tfBottom.FindChild("ReplayBtn").FindChild("Highlight").gameObject.SetActive(false);
    }

    /// <summary>
    /// Handles a rematch request identified by the requester's account ID.
    /// </summary>
    public void RecvRevenge(int AccountID)
    {
        Transform tfBottom = transform.FindChild("Bottom");
        // When the request came from this player, exit and rematch are both locked while waiting,
        // and OnEscapeKey then does nothing in real-time mode.
        if (SingletonMono<Managers>.I.UserInfo.AccountID == AccountID)
        {
            tfBottom.FindChild("ExitBtn").GetComponent<UIButton>().isEnabled = false;
            tfBottom.FindChild("ReplayBtn").GetComponent<UIButton>().isEnabled = false;
            tfBottom.FindChild("ReplayBtn").FindChild("Highlight").gameObject.SetActive(false);
        }
        else
        {
            // A request from the opponent posts a notice with their nickname and enables and
            // highlights rematch so this player can answer.
            string text = string.Format(LangData.Get("Text_622"), SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.nickname);
            chatTextList.Add(text);
            tfBottom.FindChild("ReplayBtn").GetComponent<UIButton>().isEnabled = true;
            tfBottom.FindChild("ReplayBtn").FindChild("Highlight").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Leaves the result screen, used by the exit button and presumably by the back key.
    /// </summary>
    public void OnEscapeKey()
    {
        if (SingletonMono<Managers>.I.Battle.PvpMode == EUtil.PvpMode.Real)
        {
            Transform tfBottom = transform.FindChild("Bottom");
            // In real-time mode a disabled exit button also blocks escape; leaving sends the
            // leave-room message first.
            if (!tfBottom.FindChild("ExitBtn").GetComponent<UIButton>().isEnabled)
            {
                return;
            }
            SingletonMono<Managers>.I.Web.SendLeavePvpRoom();
        }

        // In quest battles the quest event state is set to victory or failure from isWin before
        // leaving.
        if (SingletonMono<Managers>.I.Battle.IsQuest)
        {
            if (resultInfo.isWin)
                SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.Victory;
            else
                SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.Failed;
        }

        // The final step always hands control to the HUD's ExitGame, in every mode.
        CFunc.GetHUDC().ExitGame(true);
    }

    /// <summary>
    /// Sends the quick chat chosen in the popup list.
    /// </summary>
    public void OnPopupListClick()
    {
        if (UIPopupList.current == null)
        {
            return;
        }

        for (int i = 0; i < quickChat.Length; ++i)
        {
            // Matching uses Contains on the localised text and stops at the first hit, so the
            // index sent is the first phrase that appears in the chosen value.
            if (UIPopupList.current.value.Contains(LangData.Get(quickChat[i])))
            {
                if (SingletonMono<Managers>.I.Battle.PvpMode == EUtil.PvpMode.Real)
                {
                    // Real-time mode sends only the index, which the other side turns back into
                    // text with OnOtherChat(int).
                    SingletonMono<Managers>.I.Web.SendPvpChatting_type(i);
                }
                OnMyChat(LangData.Get(quickChat[i]));
                break;
            }
        }
    }

    /// <summary>
    /// Returns the current instance without creating it, so it is null when no panel is active.
    /// </summary>
    public static UIPvpResult GetInst() { return s_inst; }
    /// <summary>
    /// Shows or removes the panel. Showing goes through Inst, which creates the panel only when
    /// none is registered, and it always overwrites resultInfo and isEndSeason.
    /// </summary>
    public static void SetActive(bool bActive, ResultInfo rInfo = null, bool isEndSeason = false)
    {
        UIPvpResult _Panel = null;
        if (bActive)
        {
            // Those values are stored only after Inst returns, and that still comes before Start,
            // which runs later on the first frame.
            _Panel = UIPvpResult.Inst;
            _Panel.resultInfo = rInfo;
            _Panel.isEndSeason = isEndSeason;
        }
        else
        {
            // Removal uses s_inst directly, so that hiding never creates a panel; with no instance
            // nothing happens.
            _Panel = UIPvpResult.s_inst;
            if (_Panel)
            {
                if (_Panel.gameObject.activeSelf)
                {
                    // Deactivating first runs OnDisable at once, clearing s_inst before Destroy,
                    // which only finishes at the end of the frame.
                    _Panel.gameObject.SetActive(false);
                }
                GameObject.Destroy(_Panel.gameObject);
            }
        }
    }
}
