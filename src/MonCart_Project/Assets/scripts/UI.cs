/*
 * Runs the game's one persistent HUD. Start looks up its widgets by child name once. After that
 * the code shows, hides and refills them as the map type, battle type and player state change.
 * Update refreshes the hero HP and skill gauges, the rival total-HP bars, and the village
 * boss-raid and time-bonus timers. LateUpdate hides the village quest marks while certain popups
 * are open. Click handlers for hero cards, the skill panel, master skills, capture, auto and fast
 * turn input into orders queued on Managers.I.Battle, and CFunc.eBtnMode with TargetCnt tracks a
 * separate buff-target picking mode. SetQuit sends the Escape key to the first open popup in a
 * fixed priority order, then to the current map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds cached Transform and GameObject references into its own child hierarchy. Nearly every
/// public method assumes Start has already filled them, so calling into the class before Start runs
/// meets null fields.
/// </summary>
public class UI : MonoBehaviour
{
	public UIManager UManager;

	//UIs
	private GameObject _UICamera;

	//Menu_cm
	protected GameObject pUI = null;
	/// <summary>
	/// Root of the "HUD" child, found in Start. Most battle panels (Battle, BattleReset,
	/// BattleBottomHUD, TopHUD, BattleSkill) are looked up beneath it, so it must be assigned
	/// first.
	/// </summary>
	public GameObject MyUI
	{
		get { return pUI; }
	}

	//Village_cm
	protected Transform _Village = null;
	public Transform Village
	{
		get { return _Village; }
	}

	//BattleSkill_cm
	protected Transform _BattleSkill = null;
	public Transform BattleSkill
	{
		get { return _BattleSkill; }
	}

	/// <summary>
	/// Top information bar component. Start hides it, and UIActiveSetting shows it again only for
	/// the Village map type.
	/// </summary>
	protected UITopInfos _topInfos = null;
	public UITopInfos TopInfos
	{
		get { return _topInfos; }
	}

	//battle
	GameObject gMoney = null;
	/// <summary>
	/// Holds the most recent UIMoney object made by SetMoney. EndGame destroys it if it is still
	/// set, so each SetMoney call replaces the previous reference.
	/// </summary>
	public GameObject gMoneyObject
	{
		get { return gMoney; }
		set { gMoney = value; }
	}

	/// <summary>
	/// Battle-only panel references, found under pUI or Battle in Start and switched on and off by
	/// UIActiveSetting, BattleUIVisible and TrueButtonAllHeroRevival.
	/// </summary>
	Transform HeroBtns = null;
	Transform Battle = null;
	Transform BattleReset = null;
	Transform TopHUD = null;
	Transform TopTorivalHUD = null;
	Transform TopRightHUD = null;
	Transform BattleBottomHUD = null;

	GameObject blackBg = null;
	/// <summary>
	/// The four hero card roots. The UI index does not follow the slot order: hero0 shows
	/// MobSlot.THREE, hero1 shows ONE, hero2 shows TWO and hero3 shows FOUR. UIHeroSetting,
	/// UIGaugeApply, CardBuffUpdate and SelectBtnEnable all use this pairing.
	/// </summary>
	Transform Hero0 = null;
	Transform Hero1 = null;
	Transform Hero2 = null;
	Transform Hero3 = null;

	/// <summary>
	/// Buff and debuff counters, one per hero card. They use the same UI index as Hero0..Hero3 and
	/// are filled by SetbuffIcon.
	/// </summary>
	Transform HeroBuffIcons0 = null;
	Transform HeroBuffIcons1 = null;
	Transform HeroBuffIcons2 = null;
	Transform HeroBuffIcons3 = null;

	/// <summary>
	/// Skill gauges, one per hero card, with the same UI index as Hero0..Hero3.
	/// SettingDieBtnNotEnable picks one by that index to mark it dead.
	/// </summary>
	UISkillGauge skillGauge0;
	UISkillGauge skillGauge1;
	UISkillGauge skillGauge2;
	UISkillGauge skillGauge3;

	Transform HeroBtn0 = null;
	Transform HeroBtn1 = null;
	Transform HeroBtn2 = null;
	Transform HeroBtn3 = null;
	Transform BattleTalk = null;
	/// <summary>
	/// Battle message box. Its x position is 78 or -158 when open, depending on which method set
	/// it, and -600 when closed. The position follows isBattleMsgOpen.
	/// </summary>
	Transform _msgBox = null;
	public Transform MsgBox
	{
		get { return _msgBox; }
		set { _msgBox = value; }
	}

	UIButton _msgBoxBtn = null;
	UILabel _FirstLabel = null;
	public UILabel FirstLabel
	{
		get { return _FirstLabel; }
	}

	/// <summary>
	/// Transform that carries the UITextList. Start reads the component from it into _TextList, and
	/// the TextList property exposes it.
	/// </summary>
	Transform _textList = null;
	public UITextList TextList
	{
		get { return _TextList; }
		set { _TextList = value; }
	}

	//BattleHUD_cm
	GameObject TitleAction = null;

	public Transform Quests
	{
		get { return _Quests; }
	}

	Transform _Quests = null;

	/// <summary>
	/// Set at the end of the Start lookups from _textList. TextList.Clear in UIActiveSetting
	/// depends on this assignment.
	/// </summary>
	UITextList _TextList = null;
	Transform GoldEffect = null;
	Transform CardEffect = null;
	Transform Cancelbtn = null;
	Transform Capturebtn = null;
	Transform AutoBtn = null;
	Transform FastBtn = null;
	Transform SkipBtn = null;
	Transform MasterSkills = null;
	Transform MasterSkillEmpty = null;

	Transform battleinfobtn = null;
	public Transform Battleinfobtn
	{
		get { return battleinfobtn; }
	}
	Transform LastChatbg = null;
	Transform MobGauge = null;
	Transform BossBtn = null;
	Transform MyBossRaidBtn = null;
	MiniZone miniZone = null;
	
	Vector3 vBtnPos = Vector3.zero;
	/// <summary>
	/// Number of friendly targets the current buff skill still needs in Buff mode. OnSkillClick
	/// sets it, and SetBuffTarget compares the caster's TargetList count against it.
	/// </summary>
	int TargetCnt = 0;
	/// <summary>
	/// 0 for the first hero skill and 1 for the second. OnSkillClick records it, and SetBuffTarget
	/// uses it to queue Skill00 or Skill01 once every target is picked.
	/// </summary>
	int SelectSkillNum = 0;
	float fCurTime = 0f;
	float fCutVisibleTime = 1f;
	/// <summary>
	/// Seconds of unscaled time gathered since the last boss-raid countdown tick. BossRaidTime
	/// resets it to zero each time more than fBossVisibelTime has passed.
	/// </summary>
	float fBossCurrTime = 0f;
	float fBossVisibelTime = 1f;
	/// <summary>
	/// Shared open/closed flag. MsgBoxBtnClick toggles it for the battle message box, and the
	/// village HideBtn toggles it for the hide menu, so both panels read the same value.
	/// </summary>
	bool isBattleMsgOpen = false;
	bool isOpenHideMenu = false;

	GameObject VillageHideMenu;
	UIButton VillageHideMenuBtn;

	GameObject MonthBtn;
	GameObject _MonthBtnData;
	GameObject _TimeEventBtn;
	GameObject _TimeEventBtnData;
	GameObject _BonusBtn;
	GameObject _BonusAniBox;

	/// <summary>
	/// Returns the instance registered in Awake. It is null before any instance wakes and after
	/// that instance is destroyed.
	/// </summary>
	public static UI GetInst()
	{
		return s_inst;
	}
	protected static UI s_inst = null;

	/// <summary>
	/// Keeps one instance alive. A later copy destroys its own GameObject right away and returns
	/// before it can register.
	/// </summary>
	void Awake()
	{
		if (s_inst != null)
		{
			DestroyImmediate(gameObject);
			return;
		}
		s_inst = this;
		
		// The instance survives scene loads, which is why UIActiveSetting rebuilds the visible
		// panel set for each map type instead of relying on scene content.
		DontDestroyOnLoad(this);
	}
	/// <summary>
	/// Clears the static only when it points at this object. A duplicate destroyed in Awake
	/// therefore does not wipe the real instance.
	/// </summary>
	void OnDestroy()
	{
		if (s_inst == this)
			s_inst = null;
	}

	/// <summary>
	/// Caches every widget by hierarchy path, hides the panels that must start hidden, then sets up
	/// for the current scene. Each FindChild path must exist in the prefab; a missing one makes the
	/// following dereference throw and stops the rest of Start.
	/// </summary>
	void Start()
	{
		_UICamera = CFunc.GetChild(gameObject, "UICamera");
		pUI = CFunc.GetChild(gameObject, "HUD");
		TitleAction = CFunc.GetChild(gameObject, "TitleAction");
		blackBg = CFunc.GetChild(gameObject, "blackBg");
		// Battle is found under pUI, so pUI must be assigned on the line before. Later lookups
		// such as miniZone, HeroBtns and _msgBox all go through Battle.
		Battle = pUI.transform.FindChild("Battle");

		BattleReset = pUI.transform.FindChild("BattleReset");
		_topInfos = transform.FindChild("TopInfos").GetComponent<UITopInfos>();
		// Hidden here and shown again only by UIActiveSetting for the Village map.
		_topInfos.gameObject.SetActive(false);
		_Village = transform.FindChild("Village");
		Transform btns = _Village.FindChild("btns");
		LastChatbg = _Village.FindChild("topChat").FindChild("LastChatbg");

		MyBossRaidBtn = btns.FindChild("MyBossBtn");
		MyBossRaidBtn.gameObject.SetActive(false);
		BossBtn = btns.FindChild("BossBtn");
		BossBtn.gameObject.SetActive(false);

		// The hide menu and its toggle button share one parent path. The menu's x position is set
		// from isBattleMsgOpen at the end of Start.
		VillageHideMenu = _Village.FindChild("Bottom").FindChild("Left").FindChild("HideMenu").FindChild("Menu").gameObject;
		VillageHideMenuBtn = _Village.FindChild("Bottom").FindChild("Left").FindChild("HideMenu").FindChild("HideBtn").GetComponent<UIButton>();

		
		MonthBtn = _Village.FindChild("top").FindChild("Month").gameObject;
		_MonthBtnData = MonthBtn.transform.FindChild("MonthData").gameObject;
		// The month detail starts hidden. ResetMonthRemainTime controls only the outer MonthBtn.
		_MonthBtnData.SetActive(false);

		_TimeEventBtn = _Village.FindChild("top").FindChild("TimeEvent").gameObject;
		_TimeEventBtnData = _TimeEventBtn.transform.FindChild("TimeEventData").gameObject;
		// The time event button starts hidden. CheckEventTime shows it each village frame when
		// TimeEvents reports IsShow.
		_TimeEventBtn.SetActive(false);
		_TimeEventBtnData.SetActive(false);

		_BonusBtn = _Village.FindChild("Bottom").FindChild("Right").FindChild("BonusBtn").gameObject;
		_BonusAniBox = _BonusBtn.transform.FindChild("AnimBox").FindChild("event_box").gameObject;

		MobGauge = transform.FindChild("MonsterGauge");
		_Quests = _Village.FindChild("Quests");

		miniZone = Battle.FindChild("MiniZone").GetComponent<MiniZone>();

		HeroBtns = Battle.FindChild("HeroBtns");
		Hero0 = HeroBtns.FindChild("hero0");
		Hero1 = HeroBtns.FindChild("hero1");
		Hero2 = HeroBtns.FindChild("hero2");
		Hero3 = HeroBtns.FindChild("hero3");
		HeroBuffIcons0 = Hero0.FindChild("BuffIcons");
		HeroBuffIcons1 = Hero1.FindChild("BuffIcons");
		HeroBuffIcons2 = Hero2.FindChild("BuffIcons");
		HeroBuffIcons3 = Hero3.FindChild("BuffIcons");

		_msgBox = Battle.FindChild("Msg").FindChild("MsgBox");
		_textList = _msgBox.FindChild("UITextList");
		_FirstLabel = _msgBox.FindChild("Label").GetComponent<UILabel>();

		//2014 03 31 battle_msg 숨김버튼
		Vector3 vTemp = _msgBox.localPosition;
		// Places the message box from the current flag: x = -158 when open, -600 when closed.
		// MsgBoxBtnClick later tweens between 78 and -600.
		vTemp.x = isBattleMsgOpen ? -158 : -600;
		_msgBox.localPosition = vTemp;

		_msgBoxBtn = Battle.FindChild("Msg").FindChild("MsgBoxBtn").GetComponent<UIButton>();
		// All three button states get the same sprite, so the toggle icon does not change on hover
		// or press.
		_msgBoxBtn.normalSprite = isBattleMsgOpen ? "text_info01" : "text_info00";
		_msgBoxBtn.hoverSprite = isBattleMsgOpen ? "text_info01" : "text_info00";
		_msgBoxBtn.pressedSprite = isBattleMsgOpen ? "text_info01" : "text_info00";

		HeroBtn0 = Hero0.FindChild("rotate").FindChild("hero0btn");
		HeroBtn1 = Hero1.FindChild("rotate").FindChild("hero1btn");
		HeroBtn2 = Hero2.FindChild("rotate").FindChild("hero2btn");
		HeroBtn3 = Hero3.FindChild("rotate").FindChild("hero3btn");
		Cancelbtn = HeroBtns.FindChild("cancelbtn");
		Capturebtn = HeroBtns.FindChild("capturebtn");

		skillGauge0 = Hero0.FindChild("SkillBar").GetComponent<UISkillGauge>();
		skillGauge1 = Hero1.FindChild("SkillBar").GetComponent<UISkillGauge>();
		skillGauge2 = Hero2.FindChild("SkillBar").GetComponent<UISkillGauge>();
		skillGauge3 = Hero3.FindChild("SkillBar").GetComponent<UISkillGauge>();

		BattleBottomHUD = pUI.transform.FindChild("BattleBottomHUD");
		AutoBtn = BattleBottomHUD.FindChild("autobtn");
		battleinfobtn = BattleBottomHUD.FindChild("battleinfobtn");
		FastBtn = BattleBottomHUD.FindChild("fastbtn");
		SkipBtn = BattleBottomHUD.FindChild("skipbtn");



		MasterSkills = BattleBottomHUD.FindChild("MasterSkills");
		MasterSkillEmpty = BattleBottomHUD.FindChild("MasterSkillEmpty");
		BattleTalk = transform.FindChild("BattleTalk");

		_BattleSkill = pUI.transform.FindChild("BattleSkill");
		TopHUD = pUI.transform.FindChild("TopHUD");
		TopTorivalHUD = pUI.transform.FindChild("TopTorivalHUD");
		TopRightHUD = pUI.transform.FindChild("TopRightHUD");

		// Needs _textList, which was assigned when the message box was looked up above.
		_TextList = _textList.GetComponent<UITextList>();

		GoldEffect = TopHUD.FindChild("GoldEffect");
		CardEffect = TopHUD.FindChild("CardEffect");
		GoldEffect.gameObject.SetActive(false);
		CardEffect.gameObject.SetActive(false);
		TopHUD.FindChild("SkillTest").gameObject.SetActive(false);
		TopHUD.FindChild("DebugBtn").gameObject.SetActive(false);
		Cancelbtn.gameObject.SetActive(false);
		TitleAction.SetActive(false);


		// Must run before UIActiveSetting. In the "LobbyLogin" scene it sets the map type that
		// UIActiveSetting switches on.
		SetDefaultScene();

		// Localized labels are filled later by a polling coroutine, because the UI text table may
		// not be loaded yet.
		StartCoroutine(SetAUIString());


		VisibleCaptureButton(false);

		// Applies the per-map panel visibility now that every reference is cached.
		UIActiveSetting();

		// The village hide menu starts at x = -240 when the shared flag is true and -720 when it
		// is false, the same positions VillageBtnClick tweens to.
		vTemp = VillageHideMenu.transform.localPosition;
		vTemp.x = isBattleMsgOpen ? -240 : -720;
		VillageHideMenu.transform.localPosition = vTemp;
	}

	//전투
	public void SetBattleVisible(bool bBtns)
	{
		// Shows or hides all four hero cards and the master skill slots together. When showing
		// during the hero's turn, Managers.I.Mob.ReSettingHeroBattle(true) re-evaluates the cards.
		// Otherwise each slot's button goes through SelectBtnEnable, turned on only if it is the
		// hero's turn.
		SetSkillSlotEnable(bBtns);
		Hero0.gameObject.SetActive(bBtns);
		Hero1.gameObject.SetActive(bBtns);
		Hero2.gameObject.SetActive(bBtns);
		Hero3.gameObject.SetActive(bBtns);

		// Read once so the branch and the per-slot calls both use the same turn state.
		bool bHero = Managers.I.Battle.IsHeroTurnCheck;

		if (bHero && bBtns)
		{
			Managers.I.Mob.ReSettingHeroBattle(true);
		}
		else
		{
			SelectBtnEnable(EUtil.MobSlot.ONE, bHero);
			SelectBtnEnable(EUtil.MobSlot.TWO, bHero);
			SelectBtnEnable(EUtil.MobSlot.THREE, bHero);
			SelectBtnEnable(EUtil.MobSlot.FOUR, bHero);
		}
	}

	/// <summary>
	/// Escape and back handler. bEscape is true for the on-screen escape button and is passed on
	/// only to the final title decision. Each early return below blocks the key while a loading
	/// screen, an early quest, a login flag, a tutorial overlay or the PvP start screen is active.
	/// </summary>
	public void SetQuit(bool bEscape)
	{
		if (UILoading.GetActive())	return;
		// While a quest battle is active and the player is below level 2, the key is ignored
		// entirely.
		if (Managers.I.Battle.IsQuest && Managers.I.UserInfo.UserLevel < 2)
			return;
		if (Managers.I.FaceBookMgr.isFaceBookLogin) { return; }
		if (UITutorialTalk.GetActive()) return;
		if (UITutorialTarget.GetActive()) return;
		if (UIPvpStart.GetActive()) return;

		// While a "StickerEffect" object exists the key is always consumed. It is forwarded only
		// when UIItemEffect is active.
		GameObject eff = GameObject.Find("StickerEffect");
		if(eff != null)
		{
			if (UIItemEffect.GetActive()) UIItemEffect.GetInst().OnEscapeKey();
			return;
		}

		// From here the checks form a priority list. Only the first active popup in list order is
		// closed or sent its escape, and the method returns, so one key press closes one popup.
		// When reordering, keep popups that can sit on top of others earlier in the list.
		if (UIKickPopup.GetActive())
		{
			UIKickPopup.GetInst().OnEscapeKey();
			return;
		}

		if (UIFocusPopup.GetActive())
		{
			UIFocusPopup.GetInst().OnEscapeKey();
			return;
		}

		//2014-03-14 이스케입 처리
		if (UIPopup.GetActive())
		{
			UIPopup.GetInst().OnEscapekey();
			return;
		}
		else if (UIMaxLevelPopup.GetActive())
		{
			UIMaxLevelPopup.GetInst().OnEscapeKey();
			return;
		}
		else if (UIPopupPiece.GetActive())
		{
			UIPopupPiece.GetInst().OnEscapekey();
			return;
		}
		else if (UIGetOhooPopup.GetActive())
		{
			UIGetOhooPopup.GetInst().OnEscapekey();
			return;
		}
		else if (UIBuyZemPopup.GetActive())
		{
			UIBuyZemPopup.SetActive(false);
			return;
		}
		else if (UIPopupBossRaidUserList.GetActive())
		{
			UIPopupBossRaidUserList.SetActive(false);
			return;
		}
		else if (UIAgree.GetActive() && UIAgree.GetInst().OnEscapeKey())
		{
			return;
		}
		else if (UIInputPopup.GetActive())
		{
			UIInputPopup.SetActive(false, UIInputPopup.InputType.Coupon);
			return;
		}
		else if (UIExitPopup.GetActive())
		{
			UIExitPopup.SetActive(false);
			return;
		}
		else if (UIMailNoticePopup.GetActive())
		{
			UIMailNoticePopup.SetActive(false, EUtil.MailPostType.Notice);
			return;
		}

		else if (UIMailPopup.GetActive())
		{
			UIMailPopup.SetActive(false, false, EUtil.MailPostType.Notice);
			return;
		}
		else if (UIChat.GetActive())
		{
			UIChat.SetActive(false);
			return;
		}
		else if (UIDeckPopup.GetActive())
		{
			UIDeckPopup.GetInst().OnEscapeKey();
			return;
		}
		else if (UISellCheckPopup.GetActive())
		{
			UISellCheckPopup.SetActive(false, UISellCheckPopup.PType.Check1, 0, 0, 0, 0, 0);
			return;
		}
		else if (UISellPopup.GetActive())
		{
			UISellPopup.SetActive(false);
			return;
		}

		else if (UIStickerOptionPopup.GetActive())
		{
			UIStickerOptionPopup.SetActive(false);
			return;

		}
		else if (UIStickerPopup.GetActive())
		{
			UIStickerPopup.SetActive(false);
			return;
		}

		else if (UINickPopup.GetActive())
		{
			UINickPopup.SetActive(false);
			return;
		}
		else if (UIRewardPopup.GetActive())
		{
			UIRewardPopup.SetActive(false, UIRewardPopup.RewardRecvType.None, -1, null);
			return;
		}
		else if (UIPvpEndPopup.GetActive())
		{
			UIPvpEndPopup.SetActive(false);
			return;
		}
		else if (UIEventPopup.GetActive())
		{
			UIEventPopup.GetInst().OnEscapeKey();
			return;
		}
		else if (UIPvpRewardPopup.GetActive())
		{
			UIPvpRewardPopup.SetActive(false);
			return;
		}
		else if (UITutorialTalk.GetActive())
		{
			UITutorialTalk.GetInst().OnEscapeKey();
			return;
		}
		else if (UIAssignmentPopup.GetActive())
		{
			UIAssignmentPopup.SetActive(false);
			return;
		}
		else if (UITutorialPopup.GetActive())
		{
			UITutorialPopup.GetInst().OnEscapeKey();
			return;
		}
		else if (UIDungeonRotateHelpPopup.GetActive())
		{
			UIDungeonRotateHelpPopup.SetActive(false);
			return;
		}
		else if (UIQuestionPopup.GetActive())
		{
			UIQuestionPopup.SetActive(false);
			return;
		}
		else if (UICrossShock.GetActive())
		{
			UICrossShock.SetActive(false);
			return;
		}
		else if (UITutorialDescPopup.GetActive())
		{
			UITutorialDescPopup.SetActive(false);
			return;
		}
		else if (UIBanner.GetActive())
		{
			UIBanner.GetInst().OnEscapeKey();
			return;
		}
		else if (UIReviewPopup.GetActive())
		{
			UIReviewPopup.SetActive(false);
			return;
		}
		else if (UIOption.GetActive())
		{
			UIOption.GetInst().OnEscapekey();
			return;
		}
		else if (UIPopupInfo.GetActive())
		{
			UIPopupInfo.SetActive(false, UIPopupInfo.InfoState.My, UICardList.SlotState.None, -1, -1, null);
			return;
		}
		else if (UIPopupInfo2.GetActive())
		{
			UIPopupInfo2.GetInst().OnEscapekey();
			return;
		}
		else if (UIQuickBattlePopup.GetActive())
		{
			UIQuickBattlePopup.SetActive(false);
			return;
		}
		else if (UIGuildBattleReward.GetActive())
		{
			UIGuildBattleReward.SetActive(false, null);
			return;
		}
		else if (UICardMoreInfoPopup.GetActive())
		{
			UICardMoreInfoPopup.SetActive(false);
			return;
		}
		else if (UIPvpWait.GetActive())
		{
			UIPvpWait.GetInst().OnEscapekey();
			return;
		}
		else if (UIPvpAISelect.GetActive())
		{
			UIPvpAISelect.GetInst().OnEscapekey();
			return;
		}
		else if (UIFriendFind.GetActive())
		{
			UIFriendFind.SetActive(false);
			return;
		}
		else if (UIShopBuyPopup.GetActive())
		{
			UIShopBuyPopup.SetActive(false, -1);
			return;
		}
		else if (UIHeroBookTeamEffectView.GetActive())
		{
			UIHeroBookTeamEffectView.SetActive(false, UIHeroBookTeamEffectView.TeamEffectOpenType.CanUseEffect);
			return;
		}
		else if (UIPopupDataList.GetActive())
		{
            UIPopupDataList.SetActive(false, UIPopupDataList.PopupType.MasterEntrust, EUtil.PopType.Decide);
			return;
		}
        else if (UITimeBonus.GetActive())
        {
            UITimeBonus.SetActive(false);
            return;
        }

		// Set to true by a map branch below when the press should end at the title or exit level
		// rather than in a menu.
		bool isTitle = false;
		// With no popup open, the current map decides. Lobby screens ask their own screen, menus
		// with a stack pop one level, and battle maps prefer result screens, then menus, then the
		// pause menu.
		switch (Managers.I.Map.CurrentMapType)
		{
			case EUtil.MapType.LobbyLoading:
				if (UITitleLoading.GetActive())
				{
					isTitle = UITitleLoading.GetInst().OnEscapekey();
				}
				break;
			case EUtil.MapType.LobbyLogin:
				isTitle = true;
				break;
			case EUtil.MapType.LobbyNickName:
				if (UIStartSetting.GetActive())
				{
					isTitle = UIStartSetting.GetInst().OnEscapekey();
				}
				break;
			case EUtil.MapType.LobbyGuildBattle:
				if (CFunc.GetUICM() != null)
				{
					CFunc.GetUICM().BackMenu();
				}
				break;
			case EUtil.MapType.LobbyMain:
				// On the main lobby the stacked menu is popped first. Only an empty stack counts
				// as the title level.
				if (CFunc.GetUICM().IsInStackMenu)
				{
					CFunc.GetUICM().BackMenu();
				}
				else
				{
					isTitle = true;
				}
				break;
			case EUtil.MapType.BossRaid:
				if (UIBossRaidResult.GetActive())
				{
					UIBossRaidResult.GetInst().OnEscapekey();
				}
				else
				{
					GameMenu();
				}
				break;
			case EUtil.MapType.BattleZone:
				// After a zone clear, a playing main-camera animation is stopped and its result
				// event fired. The break skips every other battle-zone branch for this press.
				if (CFunc.CheckZoneClear()) 
				{
					GameObject cam = Camera.main.gameObject;
					if (cam.animation.isPlaying)
					{
						cam.animation.Stop();
						cam.GetComponent<CameraEvent>().ResultEvent();
						break;
					}
				}

				
				// Battle-zone priority: give-up popup, battle info detail, battle info, the four
				// result screens, stacked menu, then the retry screen (which leaves with a loss)
				// and finally the pause menu.
				if (UIGiveupPopup.GetActive())
				{
					UIGiveupPopup.SetActive(false);
				}
				else if (UIBattleInfoDetail.GetActive())
				{
					UIBattleInfoDetail.SetActive(false);
				}
				else if (UIBattleInfo.GetActive())
				{
					UIBattleInfo.GetInst().OnEscapekey();
				}
				else if (UIBattleResult.GetActive())
				{
					UIBattleResult.GetInst().OnEscapekey();
				}
				else if (UIResult.GetActive())
				{
					UIResult.GetInst().OnEscapekey();
				}
				else if (UIResultPiece.GetActive())
				{
					UIResultPiece.GetInst().OnEscapekey();
				}
				else if (UIPvpResult.GetActive())
				{
					UIPvpResult.GetInst().OnEscapeKey();
				}
				else if (CFunc.GetUICM().IsInStackMenu)
				{
					CFunc.GetUICM().BackMenu();
				}
				else if (BattleReset.gameObject.activeSelf)
				{
					// BattleReset is the all-heroes-down retry screen, so Escape there leaves the
					// battle as a loss.
					ExitGame(false);
				}
				else
				{
					GameMenu();
				}
				break;
			case EUtil.MapType.Village:
				if (UITalk.GetActive())
				{
					UITalk.GetInst().OnEscapekey();
				}
				else if(UIQuestResult.GetActive())
				{
					UIQuestResult.GetInst().OnEscapekey();
				}
				else if (CFunc.GetUICM().IsInStackMenu)
				{
					CFunc.GetUICM().BackMenu();
				}
				else
				{
					isTitle = true;
				}
				break;
		}

		// At the title level, the escape button opens the exit confirmation. Other callers exit
		// directly: with a non-empty user ID the method sends the exit save request and does not
		// call Application.Quit here; without an ID it quits at once.
		if (isTitle)
		{
			if (bEscape)
				UIExitPopup.SetActive(true);
			else
			{
				if(!Managers.I.UserInfo.UserID.Equals(string.Empty))
                    Managers.I.Web.SendExitUserInfoSave(Managers.I.UserInfo.UserID);
				else
				{
					Application.Quit();
				}
			}
			
			
		}
	}

	/// <summary>
	/// Reports whether battle focus may be shown. It returns false while the retry screen or any
	/// battle, dungeon-piece, PvP or boss-raid result screen is up, and true otherwise.
	/// </summary>
	public bool IsCanBattleFocusAtive()
	{
		if (BattleReset.gameObject.activeSelf
			|| UIBattleResult.GetActive()
			|| UIResult.GetActive()
			|| UIResultPiece.GetActive()
			|| UIPvpResult.GetActive()
			|| UIBossRaidResult.GetActive())
		return false;
		return true;
	}

	void SetDefaultScene()
	{
		// Only the "LobbyLogin" scene name is mapped. Every other scene leaves CurrentMapType as
		// it was.
		string szScene = Application.loadedLevelName;
		if (szScene.Equals("LobbyLogin"))
		{
			Managers.I.Map.CurrentMapType = EUtil.MapType.LobbyLogin;
		}
	}

	// UI 스트링 처리
	IEnumerator SetAUIString()
	{
		// Waits 0.5 s, then fills the labels once Managers.I.ReadData.Text_UI is true. Because the
		// wait uses scaled time, a timeScale of 0 delays it.
		yield return new WaitForSeconds(0.5f);

		if (Managers.I.ReadData.Text_UI)
		{
			SetUIString();
			yield break;
		}

		// Each retry starts a new coroutine and this one ends, so only one waiter is alive at a
		// time and polling continues every 0.5 s until the text table is ready.
		StartCoroutine(SetAUIString());
	}

	//스트링 세팅
	public void SetUIString()
	{
		//-Retry
		Transform tBottom = BattleReset.FindChild("Bottom");
		// Fills the fixed battle labels (retry screen, skip button, skill panel, battle info
		// button, PvP wait text) from LangData. It depends on the references Start cached.
		Transform tPlay = tBottom.FindChild("Play");
		tPlay.FindChild("Label0").GetComponent<UILabel>().text = LangData.Get("Text_4");
		// Shows the replay cost, the same EtcData.DungeonReplayOhoo value the Play button compares
		// against in OnBtnClick.
		tPlay.FindChild("OhooCount").FindChild("Count").GetComponent<UILabel>().text = EtcData.DungeonReplayOhoo.ToString();

		//Giveup
		tBottom.FindChild("Giveup").FindChild("Label0").GetComponent<UILabel>().text = LangData.Get("Text_6");

		//-notice
		tBottom.FindChild("notice").GetComponent<UILabel>().text = LangData.Get("Text_7");

		Transform tDetail = BattleReset.FindChild("Detail");
		tDetail.FindChild("Labelgold").GetComponent<UILabel>().text = LangData.Get("Text_1116");
		tDetail.FindChild("Labelexp").GetComponent<UILabel>().text = LangData.Get("Text_9");
		tDetail.FindChild("Labelcard").GetComponent<UILabel>().text = LangData.Get("Text_1118");
		tDetail.FindChild("Labelitem").GetComponent<UILabel>().text = LangData.Get("Text_1119");

		//-일반
		tDetail.FindChild("not").GetComponent<UILabel>().text = LangData.Get("Text_12");
		SkipBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_15");

		//스킬 셋팅
		Transform t = _BattleSkill.FindChild("skills");
		t.FindChild("Attackbtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_0");
		t.FindChild("defencebtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1");
		t.FindChild("skill0btn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_2");
		t.FindChild("skill1btn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_3");
		t.FindChild("Attackbtn").FindChild("TextCanUse").GetComponent<UILabel>().text = LangData.Get("Text_735");
		t.FindChild("skill0btn").FindChild("TextCanUse").GetComponent<UILabel>().text = LangData.Get("Text_735");
		t.FindChild("skill1btn").FindChild("TextCanUse").GetComponent<UILabel>().text = LangData.Get("Text_735");

		battleinfobtn.FindChild("label").GetComponent<UILabel>().text = LangData.Get("Text_664");

		TopTorivalHUD.FindChild("WaitTurn").GetComponent<UILabel>().text = LangData.Get("Text_1246");
	}

	//	UI 세팅
	public void ActiveFalse(GameObject Temp)
	{
		// Turns the object off only if it is on, so an already inactive object is left untouched.
		// ActiveTrue below mirrors this.
		if (Temp.activeSelf)
			Temp.SetActive(false);
	}

	public void ActiveTrue(GameObject Temp)
	{
		if(!Temp.activeSelf)
			Temp.SetActive(true);
	}

	/// <summary>
	/// Toggles the full-screen black background, which UIActiveSetting also controls for the battle
	/// tutorial.
	/// </summary>
	public void SetBlackBg(bool isVisible)
	{
		blackBg.SetActive(isVisible);
	}

	/// <summary>
	/// Rebuilds the panel set for the current map type. Everything is hidden first, then the branch
	/// for CurrentMapType turns its own panels back on, so a map type with no case ends with all of
	/// them hidden.
	/// </summary>
	public void UIActiveSetting()
	{
		ActiveFalse(Battle.gameObject);
		ActiveFalse(_BattleSkill.gameObject);
		ActiveFalse(TopHUD.gameObject);
		ActiveFalse(TopRightHUD.gameObject);
		ActiveFalse(_Village.gameObject);
		ActiveFalse(BattleReset.gameObject);
		ActiveFalse(BattleTalk.gameObject);
		ActiveFalse(TopTorivalHUD.gameObject);
		ActiveFalse(BattleBottomHUD.gameObject);
		ActiveFalse(blackBg);
		ActiveFalse(_topInfos.gameObject);
		switch (Managers.I.Map.CurrentMapType)
		{
			case EUtil.MapType.Scene:
				break;
			case EUtil.MapType.LobbyLogin:
				SetActiveNpcQuest(false);
				break;
			case EUtil.MapType.LobbyNickName:
				SetActiveNpcQuest(false);
				break;
			case EUtil.MapType.LobbyMain:
				break;
			case EUtil.MapType.BattleZone:
				//2014-10-15 튜토리얼에서는 블랙 되도록 처리.
				if (!Managers.I.Tutorial.GetTutorialClear(1))
				{
					ActiveTrue(blackBg);
				}

				// Clears the battle log label, the text list buffer and the message box label so a
				// new battle starts with an empty log.
				_textList.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
				TextList.Clear();
				_msgBox.FindChild("Label").GetComponent<UILabel>().text = string.Empty;

				ActiveTrue(Battle.gameObject);
				ActiveTrue(TopHUD.gameObject);
				ActiveTrue(TopRightHUD.gameObject);
				ActiveTrue(HeroBtns.gameObject);
				ActiveTrue(BattleBottomHUD.gameObject);

				// Writes the gold and dropped-hero counts into the top HUD before it is shown.
				SettingBattleZoneUI();

				ActiveTrue(AutoBtn.gameObject);
				ActiveTrue(FastBtn.gameObject);
				ActiveTrue(MobGauge.gameObject);
				ActiveTrue(battleinfobtn.gameObject);

				ActiveFalse(SkipBtn.gameObject);
				ActiveFalse(Capturebtn.gameObject);

				ActiveFalse(MasterSkillEmpty.gameObject);
				
				SetVisibleTop(true);

				// The mini zone map exists only in dungeons. The element overlay appears there
				// only when the ShowPropertyEffect option is 1.
				if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Dungeon)
				{
					ActiveTrue(miniZone.gameObject);
					TopHUD.FindChild("Element").gameObject.SetActive(CFunc.GetOption().gameOption.ShowPropertyEffect == 1);
				}
				else
				{
					ActiveFalse(miniZone.gameObject);
					TopHUD.FindChild("Element").gameObject.SetActive(false);
				}
				

				// PvP and guild battles show the empty master-skill cover instead of master skills
				// and hide TopHUD. Capture is never available there.
				if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Pvp || Managers.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)
				{
					//for review bug
					if (Managers.I.Battle.PvpMode == EUtil.PvpMode.Real)
					{
						// Real-mode PvP forces auto off and fast on, then locks both buttons so
						// the player cannot change them.
						CFunc.isAuto = false;
						CFunc.isfast = true;
						AutoButtonEnabled(false);
						FastButtonEnabled(false);
					}
					else
					{
						// Other PvP modes restore the saved global auto and fast choices and leave
						// the buttons usable.
						CFunc.isAuto = CFunc.isGlobalAuto;
						CFunc.isfast = CFunc.isGlobalFast;
						AutoButtonEnabled(true);
						FastButtonEnabled(true);
					}

					ActiveTrue(MasterSkillEmpty.gameObject);
                    ActiveFalse(Capturebtn.gameObject);
                    ActiveFalse(MasterSkills.gameObject);
                    ActiveFalse(TopHUD.gameObject);
				}
				else if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Dungeon && Managers.I.Battle.DungeonType == EUtil.DungeonType.Normal)
				{

					// Capture is offered only in normal dungeons and only while UserInfo.isCapture
					// is set.
					if (Managers.I.UserInfo.isCapture)
						ActiveTrue(Capturebtn.gameObject);
					ActiveTrue(MasterSkills.gameObject);
					
					// Before tutorial 1 is cleared, auto and fast are forced off for this battle.
					// The saved global values stay as they are.
					if (!Managers.I.Tutorial.GetTutorialClear(1))
					{
						CFunc.isAuto = false;
						CFunc.isfast = false;
					}
					else
					{
						CFunc.isAuto = CFunc.isGlobalAuto;
						CFunc.isfast = CFunc.isGlobalFast;
					}

					AutoButtonEnabled(true);
					FastButtonEnabled(true);
					ActiveTrue(MasterSkills.gameObject);

				}
				else
				{
					CFunc.isAuto = CFunc.isGlobalAuto;
					CFunc.isfast = CFunc.isGlobalFast;

					AutoButtonEnabled(true);
					FastButtonEnabled(true);
					ActiveTrue(MasterSkills.gameObject);
				}

				// Runs after the flags above are set, so the button sprites and Time.timeScale
				// match this battle's auto and fast values.
				SettingFast();
				SettingAutoButton();

				break;
			// Boss raids drop master skills, the mini zone and the element overlay, and only
			// restore the fast setting, which SettingFast turns into Time.timeScale.
			case EUtil.MapType.BossRaid:
				ActiveTrue(TopRightHUD.gameObject);

				ActiveFalse(MasterSkills.gameObject);
				ActiveFalse(miniZone.gameObject);
				TopHUD.FindChild("Element").gameObject.SetActive(false);

				CFunc.isfast = CFunc.isGlobalFast;
				SettingFast();
				break;
			case EUtil.MapType.Village:
				ActiveTrue(_topInfos.gameObject);
				ActiveTrue(_Village.gameObject);
				ActiveTrue(LastChatbg.gameObject);

				// Shows the first three top-bar values and hides the last three, as passed to
				// SetVisibleTopValue.
				CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true, true, true, false, false, false);
				break;
		}
	}

	/// <summary>
	/// Updates the village chat strip from the chat queue only when the queue has entries.
	/// </summary>
	public void SetLastChat()
	{
		if (CFunc.ChatQueueCount() > 0)
		{
			CFunc.LastChatQueue(LastChatbg);
		}
	}
	
	/// <summary>
	/// Localizes the village buttons, then refreshes level gating, the top bar and the month
	/// button. The CallHomeBtn is shown only when the device language is Korean.
	/// </summary>
	public void SetVillageString()
	{
		_Village.FindChild("Bottom").FindChild("DungeonBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_18");
		_Village.FindChild("Bottom").FindChild("PieceDungeonBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_448");

		if (CFunc.GetDeviceLanguage() == EUtil.Language.Korean)
		{
			_Village.FindChild("Bottom").FindChild("Right").FindChild("CallHomeBtn").gameObject.SetActive(true);
		}
		else
		{
			_Village.FindChild("Bottom").FindChild("Right").FindChild("CallHomeBtn").gameObject.SetActive(false);
		}


		Transform btns = _Village.FindChild("btns");
		btns.FindChild("InvenBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_419");
		btns.FindChild("StoreBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_20");
		btns.FindChild("PvpBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_21");
		btns.FindChild("TraningBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_22");
		btns.FindChild("SpecialShopBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_588");
		btns.FindChild("DayBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_24");
		btns.FindChild("MailBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_25");
		btns.FindChild("BossListBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_26");
		btns.FindChild("MyBossBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_27");
		btns.FindChild("GuildBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_572");
		
		VillageHideMenu.transform.FindChild("EventBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_178");
		VillageHideMenu.transform.FindChild("Achievebtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1006");
		VillageHideMenu.transform.FindChild("Friendbtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1003");
		VillageHideMenu.transform.FindChild("Myherobtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_19");
		VillageHideMenu.transform.FindChild("StickerBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Sticker");

		// Re-applies the level gate for the hide menu entries after their labels are written.
		LevelCheckVillageHideMenuBtns();

		_topInfos.SetValueUpdate();
		_topInfos.SetProfileUpdate();
		ResetMonthRemainTime();
	}

	/// <summary>
	/// The hero book, friend and achievement entries of the hide menu appear only from user level
	/// 4. Below that they are hidden.
	/// </summary>
	public void LevelCheckVillageHideMenuBtns()
	{
		VillageHideMenu.transform.FindChild("Myherobtn").gameObject.SetActive(Managers.I.UserInfo.UserLevel >= 4);
		VillageHideMenu.transform.FindChild("Friendbtn").gameObject.SetActive(Managers.I.UserInfo.UserLevel >= 4);
		VillageHideMenu.transform.FindChild("Achievebtn").gameObject.SetActive(Managers.I.UserInfo.UserLevel >= 4);
	}

	/// <summary>
	/// Shows or hides the village boss button. Labels are written only when showing, so a hidden
	/// button keeps its old text.
	/// </summary>
	public void BossBtnVisible(bool visible, string szName)
	{
		BossBtn.gameObject.SetActive(visible);

		if (visible)
		{
			BossBtn.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_29");
			BossBtn.FindChild("LabeName").GetComponent<UILabel>().text = szName;
		}
	}

	/// <summary>
	/// Writes the countdown text that BossRaidTime formats with SecToFullTime.
	/// </summary>
	public void SetBossTime(string sz)
	{
		Transform btns = _Village.FindChild("btns");
		BossBtn.FindChild("Label").GetComponent<UILabel>().text = sz;
	}

	/// <summary>
	/// Does nothing before Start has found the village root. Each time the village is shown, the
	/// "New" badges are recomputed.
	/// </summary>
	public void SetVillageVisible(bool visible)
	{

		if (_Village != null)
		{
			_Village.gameObject.SetActive(visible);

			if (visible)
			{
				//2014-06-02 우편물 뉴체크 로직 추가
				SetNewVillageMenuCheck();
			}
		}
	}

	/// <summary>
	/// Recomputes every "New" badge in the village. Each badge is updated only from the level at
	/// which its button unlocks in VillageBtnClick (store 4, daily 6, inventory and piece dungeon
	/// 8, boss 10, PvP 12); below that level the badge keeps whatever state it had.
	/// </summary>
	public void SetNewVillageMenuCheck()
	{
		Transform btns = _Village.FindChild("btns");


		// The dungeon button is flagged new for levels 2 through 8 inclusive, for example level 8
		// shows it and level 9 hides it.
		if (Managers.I.UserInfo.UserLevel >= 2 
			&& Managers.I.UserInfo.UserLevel <= 8)
		{
			_Village.FindChild("Bottom").FindChild("DungeonBtn").FindChild("New").gameObject.SetActive(true);
		}
		else
		{
			_Village.FindChild("Bottom").FindChild("DungeonBtn").FindChild("New").gameObject.SetActive(false);
		}

		//우편물
		if (Managers.I.UserInfo.UserLevel >= 2)
		{
			// Mail counts as new when the new-post flag is set, when any friendship, random box or
			// gift list is non-empty, or when any notice post has not had its gift collected. A
			// null list is treated as empty.
			bool bNew = false;

			if (Managers.I.UserInfo.IsNewPost)
			{
				bNew = true;
			}
			else if (Managers.I.MailMgr.friendShipPost != null && Managers.I.MailMgr.friendShipPost.Count > 0)
			{
				bNew = true;
			}
			else if (Managers.I.MailMgr.randomBoxPost != null && Managers.I.MailMgr.randomBoxPost.Count > 0)
			{
				bNew = true;
			}
			else if (Managers.I.MailMgr.giftPost != null && Managers.I.MailMgr.giftPost.Count > 0)
			{
				bNew = true;
			}
			else if (Managers.I.MailMgr.noticePost != null)
			{
				for (int i = 0; i < Managers.I.MailMgr.noticePost.Count; i++)
				{
					if (Managers.I.MailMgr.noticePost[i].IsGetGift == false)
					{
						bNew = true;
						break;
					}
				}
			}

			btns.FindChild("MailBtn").FindChild("New").gameObject.SetActive(bNew);
		}

		//상점
		if (Managers.I.UserInfo.UserLevel >= 4)
		{
			// Store badge mirrors UserInfo.IsFreeProduct.
			btns.FindChild("StoreBtn").FindChild("New").gameObject.SetActive(Managers.I.UserInfo.IsFreeProduct);
		}

		//틀리어
		if (Managers.I.UserInfo.UserLevel >= 6)
		{
			// Daily badge stays on while joins remain, for example 2 joins out of a maximum of 3
			// shows it.
			btns.FindChild("DayBtn").FindChild("New").gameObject
				.SetActive(Managers.I.UserInfo.DailyJoinCount < Managers.I.UserInfo.DailyMaxJoinCount);
		}

		//인벤
		if (Managers.I.UserInfo.UserLevel >= 8)
		{
			bool bIsHerobook = false;
			// Keys are read as 0 to Count-1. A missing key is skipped, so the check assumes the
			// training table uses 0-based contiguous keys.
			for (int i = 0; i < TrainingProductionData.I.TrainingProductionInfos.Count; i++)
			{
				TrainingProductionData.TrainingProductionInfo tTrain;
				if (TrainingProductionData.I.TrainingProductionInfos.TryGetValue(i, out tTrain))
				{
					// The badge turns on as soon as any training entry's mob has at least
					// RequirValues book pieces, and the loop stops there.
					MobData.MobInfo tMob = (MobData.I.GetMobInfo(tTrain.MobIndex)).Value;

					int iNum = Managers.I.UserInfo.GetBookHeroPieceCnt(tMob.Index);
					if (iNum >= tTrain.RequirValues)
					{
						bIsHerobook = true;
						break;
					}
				}

			}

			btns.FindChild("InvenBtn").FindChild("New").gameObject.SetActive(bIsHerobook);
		}

		//프 던전
		if (Managers.I.UserInfo.UserLevel >= 8)
		{
			// The piece dungeon stays new until three dungeons have a JoinCount of 3 or more. For
			// example counts 3, 5, 0, 3 reach three at the fourth entry and clear the badge.
			// PDungeonInfo must hold at least as many entries as the dungeon table.
			bool isNew = true;
			int nCount = 0;

			for (int i = 0; i < PieceDungeonData.I.DungeonInfos.Count; i++)
			{
				int jCnt = Managers.I.UserInfo.PDungeonInfo[i].JoinCount;
				int max = Managers.I.UserInfo.PDungeonInfo[i].MaxJoinCount;

				if (jCnt >= 3)
				{
					nCount++;

					if (nCount == 3)
					{
						isNew = false;
						break;
					}
				}
			}

			_Village.FindChild("Bottom").FindChild("PieceDungeonBtn").FindChild("New").gameObject.SetActive(isNew);
		}

		//보스
		if (Managers.I.UserInfo.UserLevel >= 10)
		{
			// Boss list badge is on for a new friend raid or while the raid waits for its reward.
			btns.FindChild("BossListBtn").FindChild("New").gameObject.SetActive(Managers.I.UserInfo.IsNewFriendRaid 
				|| CFunc.eBossRaidState == EUtil.BossRaidState.Reward);
		}

		//pvp
		if (Managers.I.UserInfo.UserLevel >= 12)
		{
			btns.FindChild("PvpBtn").FindChild("New").gameObject.SetActive(Managers.I.UserInfo.IsPvPCount);
		}

		//트레이닝
		btns.FindChild("TraningBtn").FindChild("New").gameObject.SetActive(Managers.I.UserInfo.IsNewHero());

		//친구 요청
		VillageHideMenuBtn.transform.FindChild("New").gameObject.SetActive
			( Managers.I.UserInfo.IsRequestFriend || AchievementData.I.IsHaveAchievementReward());        
		// The hide menu toggle shows a badge when either of its two children (friend requests,
		// achievement rewards) has one.
		VillageHideMenu.transform.FindChild("Friendbtn").FindChild("New").gameObject.SetActive(Managers.I.UserInfo.IsRequestFriend);
		VillageHideMenu.transform.FindChild("Achievebtn").FindChild("New").gameObject.SetActive(AchievementData.I.IsHaveAchievementReward());
	}


	/// <summary>
	/// Shows or hides the gold and mob counters in the top HUD through the CFunc.GetHUDC instance.
	/// </summary>
	public void SetVisibleTop(bool isVisible)
	{
		CFunc.GetHUDC().GetTopHUD("goldbtn").gameObject.SetActive(isVisible);
		CFunc.GetHUDC().GetTopHUD("mobbtn").gameObject.SetActive(isVisible);
	}

	/// <summary>
	/// Gold comes from Managers.I.Battle.PlayGold formatted by CFunc.T. The mob counter is the
	/// number of heroes dropped so far in this battle.
	/// </summary>
	public void SettingBattleZoneUI()
	{
		CFunc.GetHUDC().GetTopHUD("goldbtn").transform.FindChild("Label").GetComponent<UILabel>().text = CFunc.T(Managers.I.Battle.PlayGold);
		CFunc.GetHUDC().GetTopHUD("mobbtn").transform.FindChild("Label").GetComponent<UILabel>().text = Managers.I.Mob.NowBattleDropHero.Count.ToString();

	}

	/// <summary>
	/// Fills the rival HUD for a tournament: player name and picture on the left, NPC master on the
	/// right. The timer and limit children are hidden.
	/// </summary>
	public void SettingTournamentUI()
	{
		TopTorivalHUD.gameObject.SetActive(true);
		TopTorivalHUD.FindChild("Timer").gameObject.SetActive(false);
		TopTorivalHUD.FindChild("Limit").gameObject.SetActive(false);

		//플레이어
		Transform trHero = TopTorivalHUD.FindChild("PlayerInfo");
		trHero.FindChild("Name").GetComponent<UILabel>().text = "LV" + Managers.I.UserInfo.UserLevel + " " + Managers.I.UserInfo.NickName;
		MasterData.MasterInfo tMaster =  (MasterData.I.GetMasterInfo(Managers.I.UserInfo.SelectMasterIndex)).Value;
		// The texture is applied only when it loads, so a missing image leaves the previous
		// picture.
		UnityEngine.Object obj = Resources.Load("Image/Player/" + tMaster.Texture, typeof(Texture)) as Texture;

		if (obj)
		{
			trHero.FindChild("picture").GetComponent<UITexture>().mainTexture = obj as Texture;
		}

		// Shows one unmarked win slot per entry in CurrentTourment.Value, up to four. For example
		// 2 entries show Win1 and Win2 and hide Win3 and Win4. WinSetting later marks the won
		// ones.
		for (int i = 0; i < 4; i++)
		{
			Transform Win = trHero.FindChild(string.Format("Win{0}", i + 1));

			if (i < Managers.I.Map.CurrentTourment.Value.Count)
			{
				Win.gameObject.SetActive(true);
				Win.GetComponent<UISprite>().spriteName = "chack_win_00";
			}
			else
			{
				Win.gameObject.SetActive(false);
			}

		}
		//적

		Transform trEnemyHero = TopTorivalHUD.FindChild("EnemyInfo");
		MasterData.MasterInfo tNPCMaster = (MasterData.I.GetMasterInfo(Managers.I.Map.CurrentMapNPC)).Value;
		trEnemyHero.FindChild("Name").GetComponent<UILabel>().text = LangData.Get(tNPCMaster.Name);
		obj = Resources.Load("Image/Player/" + tNPCMaster.Texture, typeof(Texture)) as Texture;

		if (obj)
		{
			trEnemyHero.FindChild("picture").GetComponent<UITexture>().mainTexture = obj as Texture;
		}

		for (int i = 0; i < 4; i++)
		{
			Transform Win = trEnemyHero.FindChild(string.Format("Win{0}", i + 1));
			if (i < Managers.I.Map.CurrentTourment.Value.Count)
			{
				Win.gameObject.SetActive(true);
				Win.GetComponent<UISprite>().spriteName = "chack_win_00";
			}
			else
			{
				Win.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// When showing, it does nothing if there is no enemy; otherwise it opens the boss panels for
	/// the first enemy and sets the bottom HUD for a raid with skip shown, battle info hidden and
	/// auto disabled. Hiding closes the raid info and the mob info.
	/// </summary>
	public void SettingBossRaidUI(bool visible)
	{
		if (visible)
		{
			if (Managers.I.Mob.NowBattleEnemyList.Count == 0)
				return;
			
			Body body = Managers.I.Mob.NowBattleEnemyList[0];

			UIBossMobInfo.SetActive(true, body);
			UIBossRaidInfo.SetActive(true);

			ActiveTrue(BattleBottomHUD.gameObject);
			ActiveTrue(SkipBtn.gameObject);
			ActiveFalse(battleinfobtn.gameObject);
			ActiveTrue(MasterSkillEmpty.gameObject);
			AutoButtonEnabled(false);
		}
		else
		{
			UIBossRaidInfo.SetActive(false);
			UIMobInfo.AtiveFalse();
		}
	}

	/// <summary>
	/// Same layout as SettingTournamentUI, except each side always gets two win slots and the enemy
	/// name comes from the other user's level and nickname. The win marks are applied at the end.
	/// </summary>
	public void SettingPvpUI()
	{
		TopTorivalHUD.gameObject.SetActive(true);
		TopTorivalHUD.FindChild("Timer").gameObject.SetActive(false);
		TopTorivalHUD.FindChild("Limit").gameObject.SetActive(false);

		//플레이어
		Transform trHero = TopTorivalHUD.FindChild("PlayerInfo");
		trHero.FindChild("Name").GetComponent<UILabel>().text = "LV" + Managers.I.UserInfo.UserLevel + " " + Managers.I.UserInfo.NickName;
		MasterData.MasterInfo tMaster = (MasterData.I.GetMasterInfo(Managers.I.UserInfo.SelectMasterIndex)).Value;
		UnityEngine.Object obj = Resources.Load("Image/Player/" + tMaster.Texture, typeof(Texture)) as Texture;

		if (obj)
		{
			trHero.FindChild("picture").GetComponent<UITexture>().mainTexture = obj as Texture;
		}

		for (int i = 0; i < 4; i++)
		{
			Transform Win = trHero.FindChild(string.Format("Win{0}", i + 1));
			// PvP always shows exactly Win1 and Win2. Win3 and Win4 are hidden.
			if (i < 2)
			{
				Win.gameObject.SetActive(true);
				Win.GetComponent<UISprite>().spriteName = "chack_win_00";
			}
			else
			{
				Win.gameObject.SetActive(false);
			}
		}
		//적
		Transform trEnemyHero = TopTorivalHUD.FindChild("EnemyInfo");

		// Only the enemy name comes from OtherUserInfoData. The picture still comes from the
		// master entry for CurrentMapNPC.
		trEnemyHero.FindChild("Name").GetComponent<UILabel>().text =
			"Lv." + Managers.I.UserInfo.OtherUserInfoData.level + " "
			+ Managers.I.UserInfo.OtherUserInfoData.nickname;
		MasterData.MasterInfo tNPCMaster = (MasterData.I.GetMasterInfo(Managers.I.Map.CurrentMapNPC)).Value;

		obj = Resources.Load("Image/Player/" + tNPCMaster.Texture, typeof(Texture)) as Texture;

		if (obj)
		{
			trEnemyHero.FindChild("picture").GetComponent<UITexture>().mainTexture = obj as Texture;
		}

		for (int i = 0; i < 4; i++)
		{
			Transform Win = trEnemyHero.FindChild(string.Format("Win{0}", i + 1));
			if (i < 2)
			{
				Win.gameObject.SetActive(true);
				Win.GetComponent<UISprite>().spriteName = "chack_win_00";
			}
			else
			{
				Win.gameObject.SetActive(false);
			}
		}

		// Goes through the HUD instance from CFunc.GetHUDC to mark the rounds already won by each
		// side.
		CFunc.GetHUDC().WinSetting(true, Managers.I.Battle.TournamentWinHero);
		CFunc.GetHUDC().WinSetting(false, Managers.I.Battle.TournamentWinEnemy);
	}

	/// <summary>
	/// Marks Win1..WiniNum with the won sprite. iNum 0 changes nothing, and iNum above 4 would look
	/// up a WinN child that was not found above.
	/// </summary>
	public void WinSetting(bool isPlayer, int iNum)
	{
		Transform Temp ;
		if(isPlayer)
			Temp = TopTorivalHUD.FindChild("PlayerInfo");
		else
			Temp = TopTorivalHUD.FindChild("EnemyInfo");

		for (int i = 1; i <= iNum; i++)
		{
			Temp.FindChild(string.Format("Win{0}", i)).GetComponent<UISprite>().spriteName = "chack_win_01";
		}
	}


	/// <summary>
	/// Runs only after the UI camera child was found. Battle gauges refresh every frame in battle
	/// UI mode, and the village boss-raid countdown and time-event button refresh every village
	/// frame.
	/// </summary>
	void Update()
	{

		if (_UICamera)
		{
			if (CFunc.eUIMode == EUtil.UIMode.Battle)
			{
				UIGaugeApply();
				UITotalGaugeApply();
			}
            
			// Outside an active raid state, the personal boss button is hidden again if it was
			// left on.
			if (Managers.I.Map.CurrentMapType == EUtil.MapType.Village)
			{
				if (CFunc.eBossRaidState != EUtil.BossRaidState.None)
				{
					BossRaidTime();
				}
				else if (MyBossRaidBtn.gameObject.activeSelf)
				{
					MyBossRaidBtn.gameObject.SetActive(false);
				}

				CheckEventTime();
			}
		}
	}

	/// <summary>
	/// Updates the time event button and the bonus button. The three bonus cases are: targetIndex 4
	/// shows the reset countdown, a remaining time of exactly 0 plays the ready animation, and a
	/// positive time shows the countdown.
	/// </summary>
	void CheckEventTime()
	{
		// Hidden when the event list is null.
		_TimeEventBtn.SetActive(Managers.I.TimeEvent.TimeEvents != null ? Managers.I.TimeEvent.TimeEvents.IsShow() : false);

		if (Managers.I.UserInfo.timeBonus != null)
		{
			// targetIndex 4 counts down initRemainTime instead of targetRemainTime.
			if (Managers.I.UserInfo.timeBonus.targetIndex == 4)
			{
				if (_BonusAniBox.activeSelf)
				{
					_BonusAniBox.SetActive(false);
				}

				if (!_BonusBtn.transform.FindChild("Background").gameObject.activeSelf)
				{
					_BonusBtn.transform.FindChild("Background").gameObject.SetActive(true);
				}

				_BonusBtn.transform.FindChild("Label").GetComponent<UILabel>().text
							= string.Format("{0}\n{1}", LangData.Get("Text_29"), CFunc.SecToFullTime((int)Managers.I.UserInfo.timeBonus.initRemainTime, 1));
			}
			else if (Managers.I.UserInfo.timeBonus.targetRemainTime == 0f)
			{
				// When the bonus is ready the animated box replaces the background and the label
				// switches to the ready text.
				if (!_BonusAniBox.activeSelf)
				{
					_BonusAniBox.SetActive(true);
				}

				if (_BonusBtn.transform.FindChild("Background").gameObject.activeSelf)
				{
					_BonusBtn.transform.FindChild("Background").gameObject.SetActive(false);
				}

				// The clip is looked up by name among the box's animation states before playing.
				// If none matches, the component's current clip plays.
				if (!_BonusAniBox.animation.isPlaying)
				{
					string animName = "event_icon_ani";

					foreach (AnimationState ani in _BonusAniBox.animation)
					{
						if (animName.Equals(ani.clip.name))
						{
							_BonusAniBox.animation.clip = ani.clip;
							break;
						}
					}

					_BonusAniBox.animation.Play();
				}

				_BonusBtn.transform.FindChild("Label").GetComponent<UILabel>().text 
							= LangData.Get("Text_539");
			}
			else if (Managers.I.UserInfo.timeBonus.targetRemainTime > 0f)
			{
				// While time remains, the animation is hidden and the label shows the countdown
				// built by SecToFullTime from whole seconds.
				if (_BonusAniBox.activeSelf)
				{
					_BonusAniBox.SetActive(false);
				}

				if (!_BonusBtn.transform.FindChild("Background").gameObject.activeSelf)
				{
					_BonusBtn.transform.FindChild("Background").gameObject.SetActive(true);
				}
				
				_BonusBtn.transform.FindChild("Label").GetComponent<UILabel>().text 
							= string.Format("{0}\n{1}", LangData.Get("Text_29"), CFunc.SecToFullTime((int)Managers.I.UserInfo.timeBonus.targetRemainTime, 1));
			}
		}
	}

	/// <summary>
	/// Counts the raid down by one second each time more than fBossVisibelTime of unscaled time has
	/// passed, so pausing or fast mode does not change the rate. Any time beyond the threshold is
	/// dropped when the counter resets.
	/// </summary>
	void BossRaidTime()
	{
		//그림때문에. 보스레이드 시간이 다 되었을 때의 상태.
		if (CFunc.eBossRaidState == EUtil.BossRaidState.Reward)
		{
			// In the reward state the countdown stops and the personal boss button stays hidden.
			// Time does not build up while this state lasts.
			if (MyBossRaidBtn.gameObject.activeSelf)
			{
				MyBossRaidBtn.gameObject.SetActive(false);
			}
			return;
		}
		else
		{
			if (fBossCurrTime > fBossVisibelTime)
			{
				if (CFunc.BossRemainTime > 0)
				{
					CFunc.BossRemainTime--;

					// Below RaidBossTimeStep2 seconds the raid enters the player's own phase and
					// the personal button appears. Above it, the raid is in the friend phase.
					if (CFunc.BossRemainTime < EtcData.RaidBossTimeStep2)
					{
						CFunc.eBossRaidState = EUtil.BossRaidState.MyBattle;

						if (!MyBossRaidBtn.gameObject.activeSelf)
						{
							MyBossRaidBtn.gameObject.SetActive(true);
						}
					}
					else
					{
						CFunc.eBossRaidState = EUtil.BossRaidState.FriendBattle;

						if (MyBossRaidBtn.gameObject.activeSelf)
						{
							MyBossRaidBtn.gameObject.SetActive(false);
						}
					}

					int time = 0;

					// In the friend phase the label shows time until the own phase. For example,
					// with 90 s more than RaidBossTimeStep2 remaining it shows 90 s. In the own
					// phase it shows the full remainder.
					if (CFunc.eBossRaidState == EUtil.BossRaidState.FriendBattle)
						time = CFunc.BossRemainTime - EtcData.RaidBossTimeStep2;
					else
						time = CFunc.BossRemainTime;

					// Each tick also refreshes the light map and resets an open raid window.
					CFunc.GetHUDC().SetBossTime(CFunc.SecToFullTime(time, 0));

					//2014-8-25 라이트 처리
					Managers.I.Stage.LightMapChange();
					//2014-9-6 보스레이드 리시트 처리
					if (UIBossRaid.GetActive())
						UIBossRaid.GetInst().Reset();

				}
				else if (CFunc.BossRemainTime <= 0)
				{
					// At zero the own phase asks the server for the raid list. Any other phase
					// just returns the state to None.
					if (MyBossRaidBtn.gameObject.activeSelf)
					{
						MyBossRaidBtn.gameObject.SetActive(false);
					}

					if (CFunc.eBossRaidState == EUtil.BossRaidState.MyBattle)
					{
						Managers.I.Web.SendBossraidlist(0);
					}
					else
					{
						CFunc.eBossRaidState = EUtil.BossRaidState.None;
					}

					if (UIBossRaid.GetActive())
						UIBossRaid.GetInst().Reset();

					//2014-8-25 라이트 처리
					Managers.I.Stage.LightMapChange();
				}
				// Reset to zero rather than reduced by the threshold.
				fBossCurrTime = 0f;
			}
		}
		// Runs after the tick check, so the first tick comes once more than one second has built
		// up.
		fBossCurrTime += Time.unscaledDeltaTime;
	}

	/// <summary>
	/// True when every quest is cleared or any of the listed popups is open. LateUpdate then hides
	/// the village quest marks.
	/// </summary>
	private bool UIVisibleCheck()
	{
		if (	Managers.I.UserInfo.IsAllQuestClear == 1 || UIChat.GetActive() || UIInputPopup.GetActive() || UIOption.GetActive()
			|| UIEventPopup.GetActive() || UIPopup.GetActive() || UIAssignmentPopup.GetActive()
			|| UIBanner.GetActive() || UIChat.GetActive() || UIExitPopup.GetActive()
			|| UIReviewPopup.GetActive() || UIMailNoticePopup.GetActive() || UIMailPopup.GetActive()
			|| UIQuestResult.GetActive() || UIKickPopup.GetActive() ||UITimeBonus.GetActive() ||UICrossShock.GetActive())
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Decides the quest mark visibility every frame after Update. SetActiveNpcQuest ignores the
	/// call outside the Village map and only changes the object when the value differs.
	/// </summary>
	void LateUpdate()
	{
		if (UIVisibleCheck())
		{
			if (CFunc.GetHUDC())
			{
				CFunc.GetHUDC().SetActiveNpcQuest(false);
			}
		}
		else
		{
			if (CFunc.GetHUDC())
			{
				CFunc.GetHUDC().SetActiveNpcQuest(true);	
			}
		}
	}

	/// <summary>
	/// Flips all four hero cards the same way. Only real PvP also updates the master skill slots.
	/// </summary>
	public void ReSettingHeroBattle(bool b)
	{
		SelectBtnEnable(EUtil.MobSlot.ONE, b);
		SelectBtnEnable(EUtil.MobSlot.TWO, b);
		SelectBtnEnable(EUtil.MobSlot.THREE, b);
		SelectBtnEnable(EUtil.MobSlot.FOUR, b);

		if (Managers.I.Battle.PvpMode == EUtil.PvpMode.Real)
		{
			SetSkillSlotEnable(b);
		}
	}

	/// <summary>
	/// Enables the master skill buttons only when allowed. Real PvP and a point total below the
	/// maximum both force them off. The background is drawn behind the button (depth -2) when
	/// enabled and over it (depth 10) when disabled.
	/// </summary>
	public void SetSkillSlotEnable(bool b)
	{
		if (Managers.I.Battle.PvpMode == EUtil.PvpMode.Real) b = false;

		if (Managers.I.UserInfo.CurrentMasterSkillPoint < Managers.I.UserInfo.MaxMasterSkillPoint)
		{
			b = false;
		}

		Transform Btn0 = MasterSkills.FindChild("skillbtn0");
		Transform Btn1 = MasterSkills.FindChild("skillbtn1");
		Btn0.GetComponent<UIButton>().isEnabled = b;
		Btn1.GetComponent<UIButton>().isEnabled = b;

		if (b)
		{
			Btn0.FindChild("Bg0").GetComponent<UISprite>().depth = -2;
			Btn1.FindChild("Bg1").GetComponent<UISprite>().depth = -2;
		}
		else
		{
			Btn0.FindChild("Bg0").GetComponent<UISprite>().depth = 10;
			Btn1.FindChild("Bg1").GetComponent<UISprite>().depth = 10;
		}

		// UpdateSkillCnt runs last and sets each configured skill button's enabled state again
		// from the point totals, so while MyPlayer exists its result is the final state for those
		// buttons.
		UpdateSkillCnt();
	}

	/// <summary>
	/// Loads each master skill's icon and use count from the selected master's data. A skill index
	/// of -1 means no skill and leaves that slot blank. Real PvP blanks both slots.
	/// </summary>
	void InitskillBtns()
	{
		Transform Btn0 = MasterSkills.FindChild("skillbtn0");
		Transform Btn1 = MasterSkills.FindChild("skillbtn1");

		if (Managers.I.Battle.PvpMode == EUtil.PvpMode.Real)
		{
			Btn0.FindChild("Texture").gameObject.SetActive(false);
			Btn0.FindChild("Cnt").GetComponent<UILabel>().text = string.Empty;

			Btn1.FindChild("Texture").gameObject.SetActive(false);
			Btn1.FindChild("Cnt").GetComponent<UILabel>().text = string.Empty;
			return;
		}

		MasterData.MasterInfo tMaster = (MasterData.I.GetMasterInfo(Managers.I.UserInfo.SelectMasterIndex)).Value;

		//스킬 1
		if (tMaster.ActiveSkillIndex1 != -1)
		{
			// Texture paths are "Image/MasterSkill/" plus the icon name. A failed load leaves a
			// null texture on the slot.
			UITexture tSkillT0 = Btn0.FindChild("Texture").GetComponent<UITexture>();
			tSkillT0.gameObject.SetActive(true);
			Texture tSkillT_0 = Resources.Load("Image/MasterSkill/" + tMaster.ActiveSkillIcon1, typeof(Texture)) as Texture;
			tSkillT0.mainTexture = tSkillT_0;
			Btn0.FindChild("Cnt").GetComponent<UILabel>().text = tMaster.ActiveSkillCount1.ToString();
		}
		else
		{
			Btn0.FindChild("Texture").gameObject.SetActive(false);
			Btn0.FindChild("Cnt").GetComponent<UILabel>().text = string.Empty;
		}



		//스킬2
		if (tMaster.ActiveSkillIndex2 != -1)
		{
			UITexture tSkillT1 = Btn1.FindChild("Texture").GetComponent<UITexture>();
			tSkillT1.gameObject.SetActive(true);
			Texture tSkillT_1 = Resources.Load("Image/MasterSkill/" + tMaster.ActiveSkillIcon2, typeof(Texture)) as Texture;
			tSkillT1.mainTexture = tSkillT_1;
			Btn1.FindChild("Cnt").GetComponent<UILabel>().text = tMaster.ActiveSkillCount2.ToString();
		}
		else
		{
			Btn1.FindChild("Texture").gameObject.SetActive(false);
			Btn1.FindChild("Cnt").GetComponent<UILabel>().text = string.Empty;
		}
	}

	/// <summary>
	/// Resets the hero cards and master slots at the start of selection: all four cards flip face
	/// down, the skill panel closes, the master icons reload and the master slots are disabled.
	/// </summary>
	public void SelectFirstBtnEnable()
	{
		SettingSelectBtnEnable(1, false);
		SettingSelectBtnEnable(2, false);
		SettingSelectBtnEnable(0, false);
		SettingSelectBtnEnable(3, false);

		ActiveFalse(_BattleSkill.gameObject);

		InitskillBtns();
		SetSkillSlotEnable(false);	
	}

	/// <summary>
	/// Sets one card's state from the deck data and the live body. With no hero in the deck slot it
	/// becomes a change button. A living body flips according to b. A dead or missing body gets the
	/// dead state.
	/// </summary>
	public void SelectBtnEnable(EUtil.MobSlot slotNum, bool b)
	{
		Body tBody = Managers.I.Mob.GetHero(slotNum);

		int iDeckNum = CFunc.GetOption().BattleDeck;
		int iBattleTeam = 0;

		// Tournament, PvP and guild battles pick the team by the current round. Other battles use
		// the player's chosen team option.
		if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Tournament
			|| Managers.I.Battle.MainBattleType == EUtil.BattleType.Pvp
			|| Managers.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)
		{
			iBattleTeam = Managers.I.Battle.CurrnetRound;
		}
		else
		{
			iBattleTeam = CFunc.GetOption().BattleTeam;
		}

		int iSlotIndex = 0;
		// Converts the slot to the card's UI index (ONE→1, TWO→2, THREE→0, FOUR→3), the reverse of
		// the pairing noted at Hero0.
		switch (slotNum)
		{
			case EUtil.MobSlot.ONE: iSlotIndex = 1; break;
			case EUtil.MobSlot.TWO: iSlotIndex = 2; break;
			case EUtil.MobSlot.THREE: iSlotIndex = 0; break;
			case EUtil.MobSlot.FOUR: iSlotIndex = 3; break;
		}


		// The deck lookup takes the slot enum minus one as its position.
		UserManager.HeroInfo info = Managers.I.UserInfo.GetHero(iDeckNum, iBattleTeam, (int)slotNum - 1);

		if (info == null) //없을 때 영웅이 존재 하지 않을 때 변경 버튼 처리.
		{
			SettingHeroChangeBtnEnable(iSlotIndex);
		}
		else
		{
			if (tBody != null && !tBody.IsDie) //영웅이 있고 .다른 슬롯의 영웅이 공격 대상일 때
			{
				SettingSelectBtnEnable(iSlotIndex, b);
			}
			else
			{
				SettingDieBtnNotEnable(iSlotIndex);
			}
		}


	}

	/// <summary>
	/// Brings the chosen card forward: its shadow goes behind (depth -2), and every other enabled
	/// card gets its shadow on top (depth 5). Disabled cards are left alone. With isAll every
	/// shadow goes behind, which is how the callers clear a selection.
	/// </summary>
	void SelectBtnDepthChange(int nIndex, bool isAll = false)
	{
		UIButton btn0 = HeroBtn0.GetComponent<UIButton>();
		UIButton btn1 = HeroBtn1.GetComponent<UIButton>();
		UIButton btn2 = HeroBtn2.GetComponent<UIButton>();
		UIButton btn3 = HeroBtn3.GetComponent<UIButton>();

		if (!isAll)
		{
			//HeroBtns
			if (nIndex == 0)
			{
				HeroBtns.FindChild("hero0").FindChild("shadow").GetComponent<UISprite>().depth = -2;
				if (btn1.isEnabled) HeroBtns.FindChild("hero1").FindChild("shadow").GetComponent<UISprite>().depth = 5;
				if (btn2.isEnabled) HeroBtns.FindChild("hero2").FindChild("shadow").GetComponent<UISprite>().depth = 5;
				if (btn3.isEnabled) HeroBtns.FindChild("hero3").FindChild("shadow").GetComponent<UISprite>().depth = 5;
			}
			if (nIndex == 1)
			{
				HeroBtns.FindChild("hero1").FindChild("shadow").GetComponent<UISprite>().depth = -2;
				if (btn0.isEnabled) HeroBtns.FindChild("hero0").FindChild("shadow").GetComponent<UISprite>().depth = 5;
				if (btn2.isEnabled) HeroBtns.FindChild("hero2").FindChild("shadow").GetComponent<UISprite>().depth = 5;
				if (btn3.isEnabled) HeroBtns.FindChild("hero3").FindChild("shadow").GetComponent<UISprite>().depth = 5;
			}
			if (nIndex == 2)
			{
				HeroBtns.FindChild("hero2").FindChild("shadow").GetComponent<UISprite>().depth = -2;
				if (btn0.isEnabled) HeroBtns.FindChild("hero0").FindChild("shadow").GetComponent<UISprite>().depth = 5;
				if (btn1.isEnabled) HeroBtns.FindChild("hero1").FindChild("shadow").GetComponent<UISprite>().depth = 5;
				if (btn3.isEnabled) HeroBtns.FindChild("hero3").FindChild("shadow").GetComponent<UISprite>().depth = 5;
			}
			if (nIndex == 3)
			{
				HeroBtns.FindChild("hero3").FindChild("shadow").GetComponent<UISprite>().depth = -2;
				if (btn0.isEnabled) HeroBtns.FindChild("hero0").FindChild("shadow").GetComponent<UISprite>().depth = 5;
				if (btn1.isEnabled) HeroBtns.FindChild("hero1").FindChild("shadow").GetComponent<UISprite>().depth = 5;
				if (btn2.isEnabled) HeroBtns.FindChild("hero2").FindChild("shadow").GetComponent<UISprite>().depth = 5;
			}
		}
		else
		{
			HeroBtns.FindChild("hero0").FindChild("shadow").GetComponent<UISprite>().depth = -2;
			HeroBtns.FindChild("hero1").FindChild("shadow").GetComponent<UISprite>().depth = -2;
			HeroBtns.FindChild("hero2").FindChild("shadow").GetComponent<UISprite>().depth = -2;
			HeroBtns.FindChild("hero3").FindChild("shadow").GetComponent<UISprite>().depth = -2;
		}
	}

	/// <summary>
	/// Sets an empty deck slot as a usable change button: shadow behind, button enabled, normal HP
	/// background, and blank dead and HP labels.
	/// </summary>
	public void SettingHeroChangeBtnEnable(int nindex)
	{
		string name = CFunc.SetString("hero", nindex.ToString());
		//depth 변화
		HeroBtns.FindChild(name).FindChild("shadow").GetComponent<UISprite>().depth = -2;
		//버튼 아바
		UIButton tBtn = HeroBtns.FindChild(name).FindChild("rotate").FindChild(CFunc.SetString(name, "btn")).GetComponent<UIButton>();
		tBtn.isEnabled = true;
		tBtn.transform.FindChild("lastbg").GetComponent<UISprite>().spriteName = "card_backpage00";
		//체력바
		HeroBtns.FindChild(name).FindChild("hpbar").FindChild("Background").GetComponent<UISprite>().spriteName = "HPbar_back";
		//die
		HeroBtns.FindChild(name).FindChild("die").GetComponent<UILabel>().text = string.Empty;
		HeroBtns.FindChild(name).FindChild("Label").GetComponent<UILabel>().text = string.Empty;
	}

	/// <summary>
	/// Sets a dead hero's card: shadow in front, button disabled, the second HP background, the
	/// dead text, and the matching skill gauge set to its dead state.
	/// </summary>
	public void SettingDieBtnNotEnable(int nindex)
	{
		string name = CFunc.SetString("hero", nindex.ToString());
		//depth 변화
		HeroBtns.FindChild(name).FindChild("shadow").GetComponent<UISprite>().depth = 5;
		//버튼 아바
		UIButton tBtn = HeroBtns.FindChild(name).FindChild("rotate").FindChild(CFunc.SetString(name, "btn")).GetComponent<UIButton>();
		tBtn.isEnabled = false;
		tBtn.transform.FindChild("lastbg").GetComponent<UISprite>().spriteName = "card_backpage00";
		//체력바
		HeroBtns.FindChild(name).FindChild("hpbar").FindChild("Background").GetComponent<UISprite>().spriteName = "HPbar_back2";
		//die
		HeroBtns.FindChild(name).FindChild("die").GetComponent<UILabel>().text = LangData.Get("Text_30");
		switch (nindex)
		{
			case 0:
				skillGauge0.Dead();
				break;
			case 1:
				skillGauge1.Dead();
				break;
			case 2:
				skillGauge2.Dead();
				break;
			case 3:
				skillGauge3.Dead();
				break;
		}

	}
	/// <summary>
	/// Flips a card face up (enable) or face down (disable) with a 180-degree Y rotation tween. The
	/// property icon turns white or black to match.
	/// </summary>
	public void SettingSelectBtnEnable(int nindex, bool b)
	{
		string strBtn = CFunc.SetString("hero", nindex.ToString());
		Transform tRotateBtn = HeroBtns.FindChild(strBtn).FindChild("rotate");
		tRotateBtn.FindChild("property").GetComponent<UISprite>().color = b ? Color.white : Color.black;
		UIButton tBtn = tRotateBtn.FindChild(CFunc.SetString(strBtn, "btn")).GetComponent<UIButton>();
		// Cards without a button or rotation tween are treated as empty slots and left unchanged.
		if (tBtn == null) return;//빈슬롯

		TweenRotation twRot = tRotateBtn.GetComponent<TweenRotation>();
		if (twRot == null) return;// 빈슬롯

		if (b)
		{
			tBtn.isEnabled = true;

			twRot.enabled = true;
			twRot.from = new Vector3(0, 180, 0);
			twRot.to = new Vector3(0, 0, 0);
			twRot.ResetToBeginning();
		}
		else
		{
			// A disabled card is already face down, so the flip is skipped instead of replaying
			// it.
			if (!tBtn.isEnabled) return;//이미 뒤집혀 있음
			tBtn.isEnabled = false;
			twRot.enabled = true;
			twRot.from = new Vector3(0, 0, 0);
			twRot.to = new Vector3(0, 180, 0);
			twRot.ResetToBeginning();
		}

		if(CFunc.eBtnMode == EUtil.BattleBtnMode.Buff)
		{
			tBtn.isEnabled = b;
		}
	}

	/// <summary>
	/// Opens the skill panel for slot 0 to 3 only while in battle mode, with enemies present and
	/// the buttons in Battle mode. It records the slot in Managers.I.Mob.SelectSlotNum, which the
	/// later skill clicks read. Other slot numbers do nothing.
	/// </summary>
	public void SetSkillVisibleDetail(int iSlotNum)
	{
		if (CFunc.eGameMode != EUtil.GameMode.Battle) return;
		if (Managers.I.Mob.NowBattleEnemyList.Count == 0) return;
		if (CFunc.eBtnMode != EUtil.BattleBtnMode.Battle) return;

		if (iSlotNum == 2) //hero0
		{
			Managers.I.Mob.SelectSlotNum = iSlotNum;
			Body tBody = Managers.I.Mob.GetHero(CFunc.GetHeroSlot(Managers.I.Mob.SelectSlotNum));
			if (tBody != null) StartCoroutine(SettingSkillVisible(tBody));
		}
		else if (iSlotNum == 0) //hero1
		{
			Managers.I.Mob.SelectSlotNum = iSlotNum;
			Body tBody = Managers.I.Mob.GetHero(CFunc.GetHeroSlot(Managers.I.Mob.SelectSlotNum));
			if (tBody != null) StartCoroutine(SettingSkillVisible(tBody));
		}
		else if (iSlotNum == 1)	//hero2
		{
			Managers.I.Mob.SelectSlotNum = iSlotNum;
			Body tBody = Managers.I.Mob.GetHero(CFunc.GetHeroSlot(Managers.I.Mob.SelectSlotNum));
			if (tBody != null)	StartCoroutine(SettingSkillVisible(tBody));
		}
		else if (iSlotNum == 3)	//hero3
		{
			Managers.I.Mob.SelectSlotNum = iSlotNum;
			Body tBody = Managers.I.Mob.GetHero(CFunc.GetHeroSlot(Managers.I.Mob.SelectSlotNum));
			if (tBody != null)	StartCoroutine(SettingSkillVisible(tBody));
		}
	}

	//스킬 셋팅
	IEnumerator SettingSkillVisible(Body nB)
	{
		// Builds the skill panel for the chosen hero and shows it with a small scale-up. The body
		// has no yield before yield break, so the whole setup runs inside the StartCoroutine call.
		// Auto is switched off first because the player is now choosing by hand.
		OffAutoButton();

		Transform skills = _BattleSkill.FindChild("skills");
		Transform attackBtn = skills.FindChild("Attackbtn");
		Transform skill0Btn = skills.FindChild("skill0btn");
		Transform skill1Btn = skills.FindChild("skill1btn");
		// Both skill buttons start hidden. The branches below turn back on only the buttons this
		// hero has.
		ActiveFalse(skill0Btn.gameObject);
		ActiveFalse(skill1Btn.gameObject);
		Texture tSkillT = null;

		#region 침묵 / 제한
		//핸드 커프
		if (Managers.I.Mob.IsHaveBuff(nB, EUtil.BuffEffect.Handcuffs)
			||
			//제한 - 근거리 제한
			( Managers.I.Mob.IsHaveBuff(nB, EUtil.BuffEffect.RestrictNear) &&
			(nB.Stat.AttackData.attackSubType1 == EUtil.AttackSubType.Near ||
			 nB.Stat.AttackData.attackSubType2 == EUtil.AttackSubType.Near)))
		{
			// A blocked button gets its cover at depth 18 and the "can use" text at 19, both above
			// the art, and is disabled. The unblocked state pushes both to -5, behind the art.
			attackBtn.FindChild("cover").GetComponent<UISprite>().depth = 18;
            attackBtn.FindChild("TextCanUse").GetComponent<UILabel>().depth = 19;
			attackBtn.GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			attackBtn.FindChild("cover").GetComponent<UISprite>().depth = -5;
            attackBtn.FindChild("TextCanUse").GetComponent<UILabel>().depth = -5;
			attackBtn.GetComponent<UIButton>().isEnabled = true;
		}

		#endregion

		#region 스킬모드 설정

		#region 스킬개수 1
		// Heroes with one skill (or a count of 0) show only skill0. It is blocked by Silence, or
		// by RestrictNear when that skill has a near sub-type. Otherwise it becomes usable only at
		// the OneFull charge level.
		if (nB.Stat.MyData.SkillTotalCnt <= 1)
		{
			tSkillT = Resources.Load("Image/Skill/" + nB.Stat.MyData.SkillIcon1, typeof(Texture)) as Texture;
			if (tSkillT) skill0Btn.FindChild("img").GetComponent<UITexture>().mainTexture = tSkillT;

			ActiveTrue(skill0Btn.gameObject);
			ActiveFalse(skill1Btn.gameObject);

			//침묵 || 제한
			//skillData에 따라서 조건 - attackSubType1 || attackSubType2 - near 이면 제한됨.
			if (Managers.I.Mob.IsHaveBuff(nB, EUtil.BuffEffect.Silence)
				||
				(Managers.I.Mob.IsHaveBuff(nB, EUtil.BuffEffect.RestrictNear) &&
				(nB.Stat.SkillData0.attackSubType1 == EUtil.AttackSubType.Near ||
				nB.Stat.SkillData0.attackSubType2 == EUtil.AttackSubType.Near)))
			{
				skill0Btn.FindChild("cover").GetComponent<UISprite>().depth = 18;
				skill0Btn.FindChild("TextCanUse").GetComponent<UILabel>().depth = 19;
				skill0Btn.GetComponent<UIButton>().isEnabled = false;
			}
			else
			{
				// Without enough charge the cover stays on top but the "can use" text goes behind,
				// so that text appears only for buff blocks.
				if (nB.GetSkillFire() == EUtil.SkillFireLevel.OneFull)
				{
					skill0Btn.FindChild("cover").GetComponent<UISprite>().depth = -5;
                    skill0Btn.FindChild("TextCanUse").GetComponent<UILabel>().depth = -5;
					skill0Btn.GetComponent<UIButton>().isEnabled = true;
				}
				else
				{
					skill0Btn.FindChild("cover").GetComponent<UISprite>().depth = 18;
                    skill0Btn.FindChild("TextCanUse").GetComponent<UILabel>().depth = -5;
					skill0Btn.GetComponent<UIButton>().isEnabled = false;
				}
			}
		}
		#endregion

		#region 스킬개수 2
		else if (nB.Stat.MyData.SkillTotalCnt == 2)
		{
			// Heroes with two skills show both. The checks below handle full silence, a near
			// restriction on one skill, and plain charge levels.
			ActiveTrue(skill0Btn.gameObject);
			ActiveTrue(skill1Btn.gameObject);
			//침묵 || 제한
			//skillData에 따라서 조건 - attackSubType1 || attackSubType2 - near 이면 제한됨.
			tSkillT = Resources.Load("Image/Skill/" + nB.Stat.MyData.SkillIcon1, typeof(Texture)) as Texture;
			if (tSkillT) skill0Btn.FindChild("img").GetComponent<UITexture>().mainTexture = tSkillT;
			tSkillT = Resources.Load("Image/Skill/" + nB.Stat.MyData.SkillIcon2, typeof(Texture)) as Texture;
			if (tSkillT) skill1Btn.FindChild("img").GetComponent<UITexture>().mainTexture = tSkillT;

			// Both buttons are blocked under Silence, or under RestrictNear when both skills have
			// a near sub-type.
			if (Managers.I.Mob.IsHaveBuff(nB, EUtil.BuffEffect.Silence)
				||
				(Managers.I.Mob.IsHaveBuff(nB, EUtil.BuffEffect.RestrictNear) &&
				(nB.Stat.SkillData0.attackSubType1 == EUtil.AttackSubType.Near ||
				nB.Stat.SkillData0.attackSubType2 == EUtil.AttackSubType.Near)
				&& (nB.Stat.SkillData1.attackSubType1 == EUtil.AttackSubType.Near ||
				nB.Stat.SkillData1.attackSubType2 == EUtil.AttackSubType.Near)))
			{
				skill0Btn.FindChild("cover").GetComponent<UISprite>().depth = 18;
                skill0Btn.FindChild("TextCanUse").GetComponent<UILabel>().depth = 19;
				skill0Btn.GetComponent<UIButton>().isEnabled = false;
				skill1Btn.FindChild("cover").GetComponent<UISprite>().depth = 18;
                skill1Btn.FindChild("TextCanUse").GetComponent<UILabel>().depth = 19;
				skill1Btn.GetComponent<UIButton>().isEnabled = false;
			}
			else
			{
				// Tracks whether a single-skill restriction already set both buttons, so at most
				// one of the branches below applies.
				bool isRestricted = false;

				//한개만
				if (Managers.I.Mob.IsHaveBuff(nB, EUtil.BuffEffect.RestrictNear))
				{
					if (nB.Stat.SkillData0.attackSubType1 == EUtil.AttackSubType.Near ||
						nB.Stat.SkillData0.attackSubType2 == EUtil.AttackSubType.Near)
					{
						skill0Btn.FindChild("cover").GetComponent<UISprite>().depth = 18;
                        skill0Btn.FindChild("TextCanUse").GetComponent<UILabel>().depth = 19;
						skill0Btn.GetComponent<UIButton>().isEnabled = false;

                        skill1Btn.FindChild("TextCanUse").GetComponent<UILabel>().depth = -5;
						// With skill0 restricted, skill1 still opens at TwoFull.
						if (nB.GetSkillFire() == EUtil.SkillFireLevel.TwoFull)
						{
							skill1Btn.FindChild("cover").GetComponent<UISprite>().depth = -5;
							skill1Btn.GetComponent<UIButton>().isEnabled = true;
						}
						else
						{
							skill1Btn.FindChild("cover").GetComponent<UISprite>().depth = 18;
							skill1Btn.GetComponent<UIButton>().isEnabled = false;
						}

						isRestricted = true;
					}
				}
				// Checked only when skill0 was not restricted. With skill1 restricted, skill0
				// opens at OneFull.
				if (!isRestricted && Managers.I.Mob.IsHaveBuff(nB, EUtil.BuffEffect.RestrictNear))
				{
					if (nB.Stat.SkillData1.attackSubType1 == EUtil.AttackSubType.Near ||
						nB.Stat.SkillData1.attackSubType2 == EUtil.AttackSubType.Near)
					{
						skill1Btn.FindChild("cover").GetComponent<UISprite>().depth = 18;
                        skill1Btn.FindChild("TextCanUse").GetComponent<UILabel>().depth = 19;
						skill1Btn.GetComponent<UIButton>().isEnabled = false;

                        skill0Btn.FindChild("TextCanUse").GetComponent<UILabel>().depth = -5;
						if (nB.GetSkillFire() == EUtil.SkillFireLevel.OneFull)
						{
							skill0Btn.FindChild("cover").GetComponent<UISprite>().depth = -5;
							skill0Btn.GetComponent<UIButton>().isEnabled = true;
						}
						else
						{
							skill0Btn.FindChild("cover").GetComponent<UISprite>().depth = 18;
							skill0Btn.GetComponent<UIButton>().isEnabled = false;
						}

						isRestricted = true;
					}
				}

				if (!isRestricted)
				{
	                //전부 가능 일때 둘다 처리			
	                skill0Btn.FindChild("TextCanUse").GetComponent<UILabel>().depth = -5;
	                skill1Btn.FindChild("TextCanUse").GetComponent<UILabel>().depth = -5;
					// Skill0 opens at OneFull. TwoFull then opens both, so skill0 is also usable
					// at TwoFull.
					if (nB.GetSkillFire() == EUtil.SkillFireLevel.OneFull)
					{
						skill0Btn.FindChild("cover").GetComponent<UISprite>().depth = -5;
						skill0Btn.GetComponent<UIButton>().isEnabled = true;
					}
					else
					{
						skill0Btn.FindChild("cover").GetComponent<UISprite>().depth = 18;
						skill0Btn.GetComponent<UIButton>().isEnabled = false;
					}

					if (nB.GetSkillFire() == EUtil.SkillFireLevel.TwoFull)
					{
						skill0Btn.FindChild("cover").GetComponent<UISprite>().depth = -5;
						skill1Btn.FindChild("cover").GetComponent<UISprite>().depth = -5;
						skill0Btn.GetComponent<UIButton>().isEnabled = true;
						skill1Btn.GetComponent<UIButton>().isEnabled = true;
					}
					else
					{
						skill1Btn.FindChild("cover").GetComponent<UISprite>().depth = 18;
						skill1Btn.GetComponent<UIButton>().isEnabled = false;
					}
				}
			}
		}
		#endregion
		#endregion

		// Defense has no restriction check and is always shown.
		ActiveTrue(skills.FindChild("defencebtn").gameObject);
		ActiveTrue(_BattleSkill.gameObject);

		// Starts at 0.7 scale and tweens to full size over 0.1 s.
		_BattleSkill.localScale = new Vector3(0.7f, 0.7f, 1f);
		TweenScale.Begin(_BattleSkill.gameObject, 0.1f, Vector3.one);
		yield break;
	}

	/// <summary>
	/// Handles presses on the skill panel. skill0btn and skill1btn queue a skill or start buff
	/// targeting, Attackbtn and defencebtn queue those orders for the selected slot, and closebtn
	/// only closes the panel. Any open skill popup is closed first.
	/// </summary>
	public void OnSkillClick(GameObject obj)
	{
		if (UISkillPopup.GetActive()) 
		{
			UISkillPopup.SetActive(false, null);
		}

        if (UISkillPopup.GetActive())
        {
            Debug.Log("@@@ OnSkillClick!!!!!!!");
            UISkillPopup.SetActive(false, null);
            return;
        }

		if (obj.name.Equals("skill0btn") || obj.name.Equals("skill1btn"))
		{
			EUtil.SkillModeType tFire = obj.name.Equals("skill0btn") ? EUtil.SkillModeType.Skill00 : EUtil.SkillModeType.Skill01;

			//오토버튼 끄기
			OffAutoButton();
			ActiveFalse(_BattleSkill.gameObject);
			SelectBtnDepthChange(-1, true);

			SkillData.SkillInfo pSkill;
			// Disables the selected hero's card and returns its slot number, which the queued
			// order and the body lookup both use.
			int nslot = SettingSelectSlot();
			Body pBody = Managers.I.Mob.GetHero(CFunc.GetHeroSlot(nslot));
			
			if (tFire == EUtil.SkillModeType.Skill00)
            {
                SelectSkillNum = 0;

				pSkill = pBody.Stat.SkillData0;
			}
			else
            {
                SelectSkillNum = 1;

				pSkill = pBody.Stat.SkillData1;
			}

			// A friendly random buff aimed at fewer than 4 targets lets the player pick them. Any
			// other skill is queued at once.
			if (pSkill.attackType == EUtil.AttackType.BuffAttack
				&& pSkill.AttackTargetType == EUtil.TargetType.FriendRandom)
			{
				pBody.TargetList.Clear();
				int iSatCnt = pSkill.AttackTargetCnt;
				if (iSatCnt < 4)
				{
					CFunc.eBtnMode = EUtil.BattleBtnMode.Buff;
					AutoButtonEnabled(false);
					VisibleCancelButton(true);

					// The number of picks is capped by the heroes still alive. For example a
					// 2-target buff with 3 live heroes needs 2 picks, and with 1 live hero needs
					// 1.
					TargetCnt = Mathf.Min(pSkill.AttackTargetCnt, Managers.I.Mob.GetLiveHeroCount(true));

					// Every live hero, the caster included, gets a buff marker, and its card is
					// enabled as a target.
					for (int i = 0; i < Managers.I.Mob.HeroList.Count; i++)
					{
						Body tBody = Managers.I.Mob.HeroList[i];
						if (tBody != null && !tBody.IsDie)
						{
							// The UIBuffTarget prefab is instantiated and placed under the HUD's
							// "Targets" child.
							GameObject obj1 = (GameObject)Instantiate(Resources.Load("UI/UIBuffTarget", typeof(GameObject)), Vector3.zero, Quaternion.identity);
							obj1.transform.parent = CFunc.GetHUDC().transform.FindChild("Targets");
							switch (tBody.eSlotNum)
							{
								case EUtil.MobSlot.ONE:
									SelectBtnEnable(EUtil.MobSlot.ONE, true);
									SetBuffTargetVisible(1, true);
									break;
								case EUtil.MobSlot.TWO:
									SelectBtnEnable(EUtil.MobSlot.TWO, true);
									SetBuffTargetVisible(2, true);
									break;
								case EUtil.MobSlot.THREE:
									SelectBtnEnable(EUtil.MobSlot.THREE, true);
									SetBuffTargetVisible(0, true);
									break;
								case EUtil.MobSlot.FOUR:
									SelectBtnEnable(EUtil.MobSlot.FOUR, true);
									SetBuffTargetVisible(3, true);
									break;
							}
						}
					}
				}
				else
				{
					// Four or more targets are not picked by hand and go straight into the order
					// queue.
					Managers.I.Battle.AddButtonOrderHero(nslot, tFire, EUtil.EMobState.Skill);
				}
			}
			else
			{
				Managers.I.Battle.AddButtonOrderHero(nslot, tFire, EUtil.EMobState.Skill);
			}
		}
		else if (obj.name.Equals("Attackbtn"))
		{
			// Attack queues on Managers.I.Mob.SelectSlotNum, then locks that card through the slot
			// enum at SelectSlotNum + 1, the same hero as the selection.
			CFunc.MCamera().SlotEndMove();

			Managers.I.Battle.AddButtonOrderHero(
				Managers.I.Mob.SelectSlotNum, 
				EUtil.SkillModeType.None, 
				EUtil.EMobState.Attack);

			//오토버튼 끄기
			OffAutoButton();
			SelectBtnDepthChange(-1, true);
			//버튼 잠그기
			SelectBtnEnable((EUtil.MobSlot)Managers.I.Mob.SelectSlotNum + 1, false);

			ActiveFalse(_BattleSkill.gameObject);
		}
		else if (obj.name.Equals("defencebtn"))
		{
			CFunc.MCamera().SlotEndMove();

			//오토버튼 끄기
			OffAutoButton();
			ActiveFalse(_BattleSkill.gameObject);
			SelectBtnDepthChange(-1, true);
			// Defense clears the hero's targets before queuing. A missing body queues nothing.
			int nslot = SettingSelectSlot();
			Body pBody = Managers.I.Mob.GetHero(CFunc.GetHeroSlot(nslot));

			if (pBody != null)
			{

				pBody.TargetList.Clear();

				Managers.I.Battle.AddButtonOrderHero(
						nslot,
						EUtil.SkillModeType.None,
						EUtil.EMobState.Defense);
			}
		}
		else if (obj.name.Equals("closebtn"))
		{

			// Closing only hides the panel, clears card focus and ends the camera effect. No order
			// is queued.
			ActiveFalse(_BattleSkill.gameObject);
			SelectBtnDepthChange(-1, true);
			CFunc.MCamera().EndCameraEffectBattleReady();
		}

	}

    /// <summary>
    /// Fires a master skill. It is ignored in capture mode, and acts only while MyPlayer exists.
    /// Using a skill spends all master points, so both slots are disabled until the points refill.
    /// </summary>
    public void OnMasterSkillBtn(GameObject obj)
    {
        if (CFunc.isCaptureMode) { return; }

        if (UISkillPopup.GetActive()) 
        {
            UISkillPopup.SetActive(false, null);
        }

        // The capture button is disabled whenever a master skill button is pressed.
        VisibleCaptureButton(false);


        if (obj.name.Equals("skillbtn0"))
        {
            if (Managers.I.Mob.MyPlayer != null)
            {
                // 마스터 스킬 포인트 초기화 
                Managers.I.UserInfo.CurrentMasterSkillPoint = 0;

                OffAutoButton();
                Managers.I.Battle.FireMasterSkillType = EUtil.SkillModeType.Skill00;
                SetSkillSlotEnable(false);
                MasterSkillEtcSetting();
            }
        }
        else if (obj.name.Equals("skillbtn1"))
        {
            if (Managers.I.Mob.MyPlayer != null)
            {
                // 마스터 스킬 포인트 초기화
                Managers.I.UserInfo.CurrentMasterSkillPoint = 0;

                OffAutoButton();
                Managers.I.Battle.FireMasterSkillType = EUtil.SkillModeType.Skill01;
                SetSkillSlotEnable(false);
                MasterSkillEtcSetting();
            }
        }
    }

	/// <summary>
	/// Shows "1" and enables a configured master skill when points reach the maximum, and "0" and
	/// disables it otherwise. Slots with skill index -1, or no MyPlayer, are left as they were.
	/// Real PvP blanks both.
	/// </summary>
	void UpdateSkillCnt()
	{
		Transform Btn0 = MasterSkills.FindChild("skillbtn0");
		Transform Btn1 = MasterSkills.FindChild("skillbtn1");

		if (Managers.I.Battle.PvpMode == EUtil.PvpMode.Real)
		{
			Btn0.FindChild("Texture").gameObject.SetActive(false);
			Btn0.FindChild("Cnt").GetComponent<UILabel>().text = string.Empty;

			Btn1.FindChild("Texture").gameObject.SetActive(false);
			Btn1.FindChild("Cnt").GetComponent<UILabel>().text = string.Empty;
			return;
		}

		MasterData.MasterInfo tMaster = (MasterData.I.GetMasterInfo(Managers.I.UserInfo.SelectMasterIndex)).Value;
		//스킬 1
		if (tMaster.ActiveSkillIndex1 != -1 && Managers.I.Mob.MyPlayer != null)
		{
			if (Managers.I.UserInfo.CurrentMasterSkillPoint >= Managers.I.UserInfo.MaxMasterSkillPoint)
			{
				Btn0.FindChild("Cnt").GetComponent<UILabel>().text = "1";
				Btn0.GetComponent<UIButton>().isEnabled = true;
			}
			else
			{
				Btn0.FindChild("Cnt").GetComponent<UILabel>().text = "0";
				Btn0.GetComponent<UIButton>().isEnabled = false;
			}
		}

		//스킬2
		if (tMaster.ActiveSkillIndex2 != -1 && Managers.I.Mob.MyPlayer != null)
		{
			if (Managers.I.UserInfo.CurrentMasterSkillPoint >= Managers.I.UserInfo.MaxMasterSkillPoint)
			{
				Btn1.FindChild("Cnt").GetComponent<UILabel>().text = "1";
				Btn1.GetComponent<UIButton>().isEnabled = true;
			}
			else
			{
				Btn1.FindChild("Cnt").GetComponent<UILabel>().text = "0";
				Btn1.GetComponent<UIButton>().isEnabled = false;
			}
		}

	}

	/// <summary>
	/// Shows or hides the buff marker on card 0 to 3 and restarts its position tween when shown.
	/// Any other index leaves tTr null and the FindChild call throws.
	/// </summary>
	void SetBuffTargetVisible(int i, bool isVisible)
	{
		Transform tTr = null;
		if(i == 0) tTr = Hero0;
		if(i == 1) tTr = Hero1;
		if(i == 2) tTr = Hero2;
		if(i == 3) tTr = Hero3;

		tTr.transform.FindChild("UIBuffTarget").gameObject.SetActive(isVisible);

		if(isVisible)
			tTr.transform.FindChild("UIBuffTarget").gameObject.GetComponent<TweenPosition>().ResetToBeginning();
	}

	/// <summary>
	/// Values 0 to 3 of SelectSlotNum are returned unchanged after that hero's card is disabled.
	/// Any other value returns 0 and disables nothing.
	/// </summary>
	int SettingSelectSlot()
	{
		int iSelectHeroSlot = 0;

		if (Managers.I.Mob.SelectSlotNum == 0)
		{
			SelectBtnEnable(EUtil.MobSlot.ONE, false);
			iSelectHeroSlot = 0;
		}
		else if (Managers.I.Mob.SelectSlotNum == 1)
		{
			SelectBtnEnable(EUtil.MobSlot.TWO, false);
			iSelectHeroSlot = 1;
		}

		if (Managers.I.Mob.SelectSlotNum == 2)
		{
			SelectBtnEnable(EUtil.MobSlot.THREE, false);
			iSelectHeroSlot = 2;
		}
		else if (Managers.I.Mob.SelectSlotNum == 3)
		{
			SelectBtnEnable(EUtil.MobSlot.FOUR, false);
			iSelectHeroSlot = 3;
		}

		return iSelectHeroSlot;
	}

	/// <summary>
	/// Sets up the four cards from the current heroes: skill gauge thresholds from each skill's MP
	/// cost, the property icon and the portrait. Empty slots get gauges with -1 costs and a front
	/// shadow. Nothing changes when there are no heroes.
	/// </summary>
	public void UIHeroSetting()
	{

		if (Managers.I.Mob.GetHeroCount() > 0) //있을 때!
		{
			Texture texture = null;
			// Card 0 shows MobSlot.THREE, following the card pairing.
			Body hero = Managers.I.Mob.GetHero( EUtil.MobSlot.THREE);
			if(hero)
			{
				skillGauge0.InitSkillGauge(hero.Stat.SkillData0.MPConsume, hero.Stat.SkillData1.MPConsume);
				Hero0.FindChild("rotate").FindChild("property").GetComponent<UISprite>().spriteName = CFunc.GetMobPropertyTexture(hero.Stat.MyData.eProperty);

				texture = Resources.Load("Image/Mon/Mon" + hero.Stat.MyData.Icon, typeof(Texture)) as Texture;
				if(texture) Hero0.FindChild("rotate").FindChild("img").GetComponent<UITexture>().mainTexture = texture;
			}
			else
			{
				skillGauge0.InitSkillGauge(-1, -1);
				Hero0.FindChild("shadow").GetComponent<UISprite>().depth = 5;
			}

			hero = Managers.I.Mob.GetHero( EUtil.MobSlot.ONE);
			if(hero)
			{
				skillGauge1.InitSkillGauge(hero.Stat.SkillData0.MPConsume, hero.Stat.SkillData1.MPConsume);

				Hero1.FindChild("rotate").FindChild("property").GetComponent<UISprite>().spriteName = CFunc.GetMobPropertyTexture(hero.Stat.MyData.eProperty);

				texture = Resources.Load("Image/Mon/Mon" + hero.Stat.MyData.Icon, typeof(Texture)) as Texture;
				if(texture) Hero1.FindChild("rotate").FindChild("img").GetComponent<UITexture>().mainTexture = texture;
			}
			else
			{
				skillGauge1.InitSkillGauge(-1, -1);
				Hero1.FindChild("shadow").GetComponent<UISprite>().depth = 5;
			}
			
			hero = Managers.I.Mob.GetHero( EUtil.MobSlot.TWO);
			if (hero)
			{
				skillGauge2.InitSkillGauge(hero.Stat.SkillData0.MPConsume, hero.Stat.SkillData1.MPConsume);

				Hero2.FindChild("rotate").FindChild("property").GetComponent<UISprite>().spriteName = CFunc.GetMobPropertyTexture(hero.Stat.MyData.eProperty);

				texture = Resources.Load("Image/Mon/Mon" + hero.Stat.MyData.Icon, typeof(Texture)) as Texture;
				if(texture) Hero2.FindChild("rotate").FindChild("img").GetComponent<UITexture>().mainTexture = texture;
			}
			else
			{
				skillGauge2.InitSkillGauge(-1, -1);
				Hero2.FindChild("shadow").GetComponent<UISprite>().depth = 5;
			}

			hero = Managers.I.Mob.GetHero( EUtil.MobSlot.FOUR);
			if (hero)
			{
				skillGauge3.InitSkillGauge(hero.Stat.SkillData0.MPConsume, hero.Stat.SkillData1.MPConsume);

				Hero3.FindChild("rotate").FindChild("property").GetComponent<UISprite>().spriteName = CFunc.GetMobPropertyTexture(hero.Stat.MyData.eProperty);

				 texture = Resources.Load("Image/Mon/Mon" + hero.Stat.MyData.Icon, typeof(Texture)) as Texture;
				 if(texture) Hero3.FindChild("rotate").FindChild("img").GetComponent<UITexture>().mainTexture = texture;
			}
			else
			{
				skillGauge3.InitSkillGauge(-1, -1);
				Hero3.FindChild("shadow").GetComponent<UISprite>().depth = 5;
			}

			// Buff counters are refreshed once the cards are set.
			CardBuffUpdate();
		}
	}

	/// <summary>
	/// Only for guild, PvP and tournament battles. It hides the rival HUD while either side's total
	/// HP is 0, and otherwise updates both total-HP bars and the real-PvP turn timer.
	/// </summary>
	void UITotalGaugeApply()
	{

		if (Managers.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle
			|| Managers.I.Battle.MainBattleType == EUtil.BattleType.Pvp
			|| Managers.I.Battle.MainBattleType == EUtil.BattleType.Tournament)
		{
			GameObject ObjName = TopTorivalHUD.FindChild("PlayerInfo").gameObject;
			GameObject EnemyObjName = TopTorivalHUD.FindChild("EnemyInfo").gameObject;
			GameObject LimitObjName = TopTorivalHUD.FindChild("Limit").gameObject;
			GameObject TimerObjName = TopTorivalHUD.FindChild("Timer").gameObject;
			GameObject WaitTurnObjName = TopTorivalHUD.FindChild("WaitTurn").gameObject;
			// A total HP of 0 would make the ratio below divide by zero, so the whole rival HUD is
			// hidden in that case.
			if (Managers.I.Mob.TotalHeroHp == 0 || Managers.I.Mob.TotalEnemyHp == 0)
			{
				if (ObjName.activeSelf)
				{
					ObjName.SetActive(false);
				}
				if (EnemyObjName.activeSelf)
				{
					EnemyObjName.SetActive(false);
				}
				if (LimitObjName.activeSelf)
				{
					LimitObjName.SetActive(false);
				}
				if (TimerObjName.activeSelf)
				{
					TimerObjName.SetActive(false);
				}
				if (WaitTurnObjName.activeSelf)
				{
					WaitTurnObjName.SetActive(false);
				}
			}
			else
			{
				if (!ObjName.activeSelf)
				{
					ObjName.SetActive(true);
				}
				if (!EnemyObjName.activeSelf)
				{
					EnemyObjName.SetActive(true);
				}

				UISlider hp = ObjName.transform.FindChild("TotalHp").GetComponent<UISlider>();
				float fCurrentHp = Managers.I.Mob.CurrentMobTotalHp(true);
				float fTotalHp = Managers.I.Mob.TotalHeroHp;
				// The ratio is current over total. For example 1200 of 3000 gives 0.4 and the
				// label "1200 / 3000".
				hp.value = (float)fCurrentHp / fTotalHp;
				hp.transform.FindChild("Text").GetComponent<UILabel>().text = string.Format("{0} / {1}", fCurrentHp, fTotalHp);


				UISlider hpE = TopTorivalHUD.FindChild("EnemyInfo").FindChild("TotalHp").GetComponent<UISlider>();
				fCurrentHp = Managers.I.Mob.CurrentMobTotalHp(false);
				fTotalHp = Managers.I.Mob.TotalEnemyHp;
				hpE.value = (float)fCurrentHp / fTotalHp;
				hpE.transform.FindChild("Text").GetComponent<UILabel>().text = string.Format("{0} / {1}", fCurrentHp, fTotalHp);

				if (Managers.I.Battle.PvpMode == EUtil.PvpMode.Real)
				{
					// The wait text is shown while the turn timer runs and hidden when it stops.
					// The object is changed only when it differs from the target state.
					if (WaitTurnObjName.activeSelf == Managers.I.Battle.stopPvpTurnWaitTimer)
					{
						WaitTurnObjName.SetActive(!Managers.I.Battle.stopPvpTurnWaitTimer);
					}
					if (LimitObjName.activeSelf)
					{
						LimitObjName.SetActive(false);
					}
					TimerObjName.gameObject.SetActive(true);

					// Truncated to whole seconds and shown with two digits, for example 7.8 shows
					// "07".
					int timer = (int)Managers.I.Battle.PvpTimer;
					// Yellow on the player's turn and a blue tone on the opponent's, used for both
					// the text and the number.
					Color c = Managers.I.Battle.IsHeroTurnCheck ? Color.yellow : new Color(0, 0.49f, 0.94f, 1);
					string sz = Managers.I.Battle.IsHeroTurnCheck ? LangData.Get("Text_31") : LangData.Get("Text_32");

					UILabel label = TimerObjName.transform.FindChild("Text").GetComponent<UILabel>();
					label.text = sz;
					label.color = c;

					Transform TimerNum = TimerObjName.transform.FindChild("Time");
					UILabel TimerLabel = TimerNum.GetComponent<UILabel>();
					TimerLabel.text = string.Format("{0:D2}", timer);
					TimerLabel.color = c;

					TweenColor tw = TimerNum.GetComponent<TweenColor>();
					// Above 10 s any colour tween stops. At 10 or less a tween to red starts once
					// and is not restarted while it runs.
					if (timer > 10)
					{
						if (tw.enabled)
						{
							tw.enabled = false;
						}
					}
					else
					{
						Color endC = Color.red;
						if (!tw.enabled)
						{
							tw.from = c;
							tw.to = endC;

							tw.enabled = true;
							tw.PlayForward();
						}
					}
				}
				else
				{
					// Non-real modes show the limit child instead of the timer and wait text.
					if (!LimitObjName.activeSelf)
					{
						LimitObjName.SetActive(true);
					}
					if (TimerObjName.activeSelf)
					{
						TimerObjName.SetActive(false);
					}
					if (WaitTurnObjName.activeSelf)
					{
						WaitTurnObjName.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Updates each card's HP label, bar and skill gauge while the Battle panel is active. Labels
	/// appear only when the show-HP option is on, and empty slots drop to 0.
	/// </summary>
	void UIGaugeApply()
	{


		if (!Battle.gameObject.activeSelf)
			return;

		if (Managers.I.Mob.GetHeroCount() > 0) //있을 때!
		{
			Body hero = Managers.I.Mob.GetHero(EUtil.MobSlot.THREE);
			if(hero)
			{
				UILabel Label = Hero0.FindChild("Label").GetComponent<UILabel>();

				if (Label.gameObject.activeSelf != CFunc.GetOption().isShowMobHp)
				{
					Label.gameObject.SetActive(CFunc.GetOption().isShowMobHp);
				}

				if (CFunc.GetOption().isShowMobHp)
				{
					Label.text = string.Format("{0}/{1}", hero.Stat.HP, hero.Stat.MaxHP);
				}

				// HP over max gives the bar fraction used for both the slider and the sprite
				// choice.
				float curr = hero.Stat.HP / hero.Stat.MaxHP;
				UISprite sp = Hero0.FindChild("hpbar").FindChild("Foreground").GetComponent<UISprite>();

				SetHPTextureChange(sp, curr);

				Hero0.FindChild("hpbar").GetComponent<UISlider>().value = curr;
				
				skillGauge0.SetValue(hero.Stat.SkillPoint);

			}
			else
			{
				Hero0.FindChild("hpbar").GetComponent<UISlider>().value = 0;
				skillGauge0.SetValue(0);

			}

			hero = Managers.I.Mob.GetHero(EUtil.MobSlot.ONE);
			if(hero)
			{
				

				UILabel Label = Hero1.FindChild("Label").GetComponent<UILabel>();

				if (Label.gameObject.activeSelf != CFunc.GetOption().isShowMobHp)
				{
					Label.gameObject.SetActive(CFunc.GetOption().isShowMobHp);
				}

				if (CFunc.GetOption().isShowMobHp)
				{
					Label.text = string.Format("{0}/{1}", hero.Stat.HP, hero.Stat.MaxHP);
				}

				float curr = hero.Stat.HP / hero.Stat.MaxHP;
				UISprite sp = Hero1.FindChild("hpbar").FindChild("Foreground").GetComponent<UISprite>();

				SetHPTextureChange(sp, curr);

				Hero1.FindChild("hpbar").GetComponent<UISlider>().value = curr;

				skillGauge1.SetValue(hero.Stat.SkillPoint);
			}
			else
			{
				Hero1.FindChild("hpbar").GetComponent<UISlider>().value = 0;
				skillGauge1.SetValue(0);

			}

			hero = Managers.I.Mob.GetHero(EUtil.MobSlot.TWO);
			if (hero)
			{
				
				UILabel Label = Hero2.FindChild("Label").GetComponent<UILabel>();

				if (Label.gameObject.activeSelf != CFunc.GetOption().isShowMobHp)
				{
					Label.gameObject.SetActive(CFunc.GetOption().isShowMobHp);
				}

				if (CFunc.GetOption().isShowMobHp)
				{
					Label.text = string.Format("{0}/{1}", hero.Stat.HP, hero.Stat.MaxHP);
				}

				float curr = hero.Stat.HP / hero.Stat.MaxHP;
				UISprite sp = Hero2.FindChild("hpbar").FindChild("Foreground").GetComponent<UISprite>();

				SetHPTextureChange(sp, curr);

				Hero2.FindChild("hpbar").GetComponent<UISlider>().value = curr;
				skillGauge2.SetValue(hero.Stat.SkillPoint);
			}
			else
			{
				Hero2.FindChild("hpbar").GetComponent<UISlider>().value = 0;
				skillGauge2.SetValue(0);

			}

			hero = Managers.I.Mob.GetHero(EUtil.MobSlot.FOUR);
			if (hero)
			{
				
				UILabel Label = Hero3.FindChild("Label").GetComponent<UILabel>();

				if (Label.gameObject.activeSelf != CFunc.GetOption().isShowMobHp)
				{
					Label.gameObject.SetActive(CFunc.GetOption().isShowMobHp);
				}

				if (CFunc.GetOption().isShowMobHp)
				{
					Label.text = string.Format("{0}/{1}", hero.Stat.HP, hero.Stat.MaxHP);
				}

				float curr = hero.Stat.HP / hero.Stat.MaxHP;
				UISprite sp = Hero3.FindChild("hpbar").FindChild("Foreground").GetComponent<UISprite>();
				
				SetHPTextureChange(sp, curr);

				Hero3.FindChild("hpbar").GetComponent<UISlider>().value = curr;
				skillGauge3.SetValue(hero.Stat.SkillPoint);
			}
			else
			{
				Hero3.FindChild("hpbar").GetComponent<UISlider>().value = 0;
				skillGauge3.SetValue(0);

			}
		}

	}

	/// <summary>
	/// Chooses the bar sprite by fraction: 1.0 or more is the full sprite, 0.3 up to 1.0 the middle
	/// one, and below 0.3 the low one. For example 0.5 picks "HPbar_02". NaN matches no branch and
	/// keeps the current sprite.
	/// </summary>
	void SetHPTextureChange(UISprite sp, float hp)
	{
		if(hp >= 1f)
		{
			sp.spriteName = "HPbar_00";
		}
		else if(hp < 1f && hp >= 0.3f)
		{
			sp.spriteName = "HPbar_02";
		}
		else if(hp < 0.3f)
		{
			sp.spriteName = "HPbar_01";
		}
	}

	/// <summary>
	/// Shows or hides the battle HUD as a group. The top HUD follows the battle type: tournaments
	/// show both top panels, PvP and guild battles show only the rival panel, and others show only
	/// TopHUD. Hiding also closes the skill panel and mob info.
	/// </summary>
	public void BattleUIVisible(bool b)
	{
		Battle.gameObject.SetActive(b);
		TopRightHUD.gameObject.SetActive(b);
		BattleBottomHUD.gameObject.SetActive(b);

		if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Tournament)
		{
			TopTorivalHUD.gameObject.SetActive(b);
			TopHUD.gameObject.SetActive(b);
		}
		else if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Pvp
			|| Managers.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)
		{
			TopTorivalHUD.gameObject.SetActive(b);
			TopHUD.gameObject.SetActive(false);
		}
		else
		{
			TopHUD.gameObject.SetActive(b);
		}

		if (!b)
		{
			_BattleSkill.gameObject.SetActive(false);

			UIMobInfo.AtiveFalse();		
		}
	}

	/// <summary>
	/// true replaces the battle HUD with the retry screen once every hero is down, filling in the
	/// dungeon name, gold, zero experience, the player's Ohoo and the card drop. false restores the
	/// HUD and hides the retry screen.
	/// </summary>
	public void TrueButtonAllHeroRevival(bool b)
	{
		if (UISkillPopup.GetActive()) 
		{
			UISkillPopup.SetActive(false, null);
		}

		if (b)
		{
			// Target markers are turned off while the retry screen is up and back on when it
			// closes.
			UITarget.SetVisibleCheck(false);

			if (Battle.gameObject.activeSelf)
				Battle.gameObject.SetActive(false);
			if (TopRightHUD.gameObject.activeSelf)
				TopRightHUD.gameObject.SetActive(false);
			if (BattleBottomHUD.gameObject.activeSelf)
				BattleBottomHUD.gameObject.SetActive(false);

			SetVisibleTop(false);
			MobGauge.gameObject.SetActive(false);

			// Piece dungeons have no name line. Gold comes from PlayGold.
			if (Managers.I.Battle.DungeonType == EUtil.DungeonType.Piece)
			{
				BattleReset.FindChild("Detail").FindChild("Name").GetComponent<UILabel>().text = string.Empty;
				BattleReset.FindChild("Detail").FindChild("gold").GetComponent<UILabel>().text = CFunc.T(Managers.I.Battle.PlayGold);
				BattleReset.FindChild("Detail").FindChild("exp").GetComponent<UILabel>().text = CFunc.T(0);
			}
			else
			{
				DungeonData.DungeonInfo tInfo = (DungeonData.I.GetDungeonInfo(
							CFunc.GetUICM().SelectChapter,
							CFunc.GetUICM().SelectDungeon)).Value;

				// Hidden dungeons show a prefix text and the name. Others show chapter+1, dash,
				// dungeon number and name. For example chapter index 2 and dungeon 5 give "3-5"
				// followed by the name.
				if (tInfo.Hidden)
				{
					BattleReset.FindChild("Detail").FindChild("Name").GetComponent<UILabel>().text = string.Format("{0} {1}", LangData.Get("Text_204"), LangData.Get(tInfo.DungeonName));
				}
				else
				{
					BattleReset.FindChild("Detail").FindChild("Name").GetComponent<UILabel>().text = string.Format("{0}-{1} {2}", CFunc.GetUICM().SelectChapter + 1, CFunc.GetUICM().SelectDungeon, LangData.Get(tInfo.DungeonName));
				}
				BattleReset.FindChild("Detail").FindChild("gold").GetComponent<UILabel>().text = CFunc.T(Managers.I.Battle.PlayGold);
				BattleReset.FindChild("Detail").FindChild("exp").GetComponent<UILabel>().text = CFunc.T(0);
			}

			Transform Ohoo = BattleReset.FindChild("Bottom").FindChild("Ohoo");
			Ohoo.FindChild("Text").GetComponent<UILabel>().text = LangData.Get("Text_739");
			Ohoo.FindChild("Count").GetComponent<UILabel>().text = CFunc.T(Managers.I.UserInfo.Ohoo);
			
			// Fills the card drop panel for the first enemy.
			GetCardInfo(true);

			if (Managers.I.Battle.DungeonType == EUtil.DungeonType.Daily)
			{
				UIMobInfo.AtiveFalse();
			}
			
			ActiveTrue(BattleReset.gameObject);
		}
		else
		{
			UITarget.SetVisibleCheck(true);

			if (!Battle.gameObject.activeSelf)
				Battle.gameObject.SetActive(true);
			if (!TopRightHUD.gameObject.activeSelf)
				TopRightHUD.gameObject.SetActive(true);
			if (!BattleBottomHUD.gameObject.activeSelf)
				BattleBottomHUD.gameObject.SetActive(true);

			if (Managers.I.Battle.DungeonType == EUtil.DungeonType.Daily)
			{
				// Daily dungeons show the mob info again for the first enemy, so the enemy list
				// must not be empty here.
				UIMobInfo.Visible(Managers.I.Mob.NowBattleEnemyList[0], 0);
			}

			SetVisibleTop(true);
			MobGauge.gameObject.SetActive(true);
			
			ActiveFalse(BattleReset.gameObject);
		}
	}

	/// <summary>
	/// Refreshes only the Ohoo count on the retry screen, for example after buying more.
	/// </summary>
	public void RefreshBattleResetOhoo()
	{
		BattleReset.FindChild("Bottom").FindChild("Ohoo").FindChild("Count").GetComponent<UILabel>().text
			= CFunc.T(Managers.I.UserInfo.Ohoo);
	}

	/// <summary>
	/// Fills the drop panel on the retry screen from the drop recorded for the first enemy's slot.
	/// It returns early when there is no enemy or the slot number falls outside 0 to 4. Only a Win
	/// card-drop check shows the panel, and isVisible does not affect the result.
	/// </summary>
	void GetCardInfo(bool isVisible)
	{
		int ui = 0, up = 0, uv = 0, uaa = 0, uab = 0, uac = 0, uad = 0, uae = 0;
		Body body;

		int nSlotIndex = -1;
		if (Managers.I.Mob.NowBattleEnemyList.Count == 0) return;
		
		body = Managers.I.Mob.NowBattleEnemyList[0];
		if(body == null) return;
		
		// The enemy's slot number is also the index into NowBattleDropHero, which must hold an
		// entry there.
		nSlotIndex = (int)body.eSlotNum;

		if (nSlotIndex < 0 || nSlotIndex > 4)
		{
			Debug.Log("### call card bug");
			return;
		}

		Transform property = BattleReset.FindChild("Detail").FindChild("HeroData");

		if (SingletonMono<Managers>.I.Battle.CardDropCheck == EUtil.BattleResult.Win)
		{
			MobData.MobInfo? tDropHero = MobData.I.GetMobInfo(Managers.I.Mob.NowBattleDropHero[nSlotIndex].Stat.MyData.Index);
			property.gameObject.SetActive(true);
			
			// An enemy with order 0 when no master-skill pool is active shows the None grade and a
			// fixed name, with no stats.
			if (body.MyOrder == 0 && Managers.I.Battle.IsMasterSkillPool == false)
			{
				string st = EUtil.DropGrade.None.ToString();
				property.FindChild("Texture").gameObject.SetActive(false);
				property.FindChild("Grade").GetComponent<UILabel>().text = st;
                property.FindChild("HeroName").GetComponent<UILabel>().text = LangData.Get("some_text_id");

				return;
			}

			// Rotate bonus and fountain time each replace the stat total with their own text and
			// skip the rest.
			if (Managers.I.Battle.IsDungeonRotateBonus)
			{
                property.FindChild("param").FindChild("Total").GetComponent<UILabel>().text = LangData.Get("Text_590");
                return;
			}

			if (Managers.I.Battle.IsFountainTime)
			{
				property.FindChild("param").FindChild("Total").GetComponent<UILabel>().text = LangData.Get("Text_589");
				return;
			}

            ui = tDropHero.Value.M_IndividualUp;
            up = tDropHero.Value.Power;
            uv = tDropHero.Value.Intelligence;
            uaa = (int)tDropHero.Value.Accuracy;
            uab = tDropHero.Value.Focus;
            uac = (int)tDropHero.Value.Avoid;
            uad = tDropHero.Value.ComboEvasionRate;
            uae = tDropHero.Value.Durabiliy;

			// The total is the sum of the eight stats. Accuracy and avoid are cast to int first,
			// so their fractions are dropped.
			int total = ui + up + uv + uaa + uab + uac + uad + uae;

			property.FindChild("param").FindChild("Total").GetComponent<UILabel>().text = total.ToString();

            string sz = EUtil.DropGrade.None.ToString();
            // Grades other than the four listed keep the None text.
            switch (tDropHero.Value.BookReyty)
            {
                case EUtil.DropGrade.Normal:
                    sz = LangData.Get("Text_217");
                    break;
                case EUtil.DropGrade.Rare:
                    sz = LangData.Get("Text_218");
                    break;
                case EUtil.DropGrade.HighRare:
                    sz = LangData.Get("Text_219");
                    break;
                case EUtil.DropGrade.EpicRare:
                    sz = LangData.Get("Text_844");
                    break;
            }

			property.FindChild("Grade").GetComponent<UILabel>().text = sz;
            property.FindChild("HeroName").GetComponent<UILabel>().text = LangData.Get(tDropHero.Value.Name);

			property.FindChild("Texture").gameObject.SetActive(true);

            UITexture uT = property.FindChild("Texture").GetComponent<UITexture>();
            // The portrait stays hidden until the reveal prefab's tween finishes. The callback
            // then shows it with the loaded texture.
            uT.gameObject.SetActive(false);

            UnityEngine.Object obj = null;

            // EpicRare drops use the prefab from the PrefabEpic folder. Other grades use the
            // Prefab folder.
            Texture T_Item = Resources.Load("Image/Heros/" + tDropHero.Value.Texture, typeof(Texture)) as Texture;
            //자신에게 맞는 프리팹을 찾아라! 
            if (tDropHero.Value.BookReyty == EUtil.DropGrade.EpicRare)
                obj = Resources.Load("UI/PrefabEpic/pop_item_life", typeof(GameObject));
            else
                obj = Resources.Load("UI/Prefab/pop_item_life", typeof(GameObject));

            GameObject boxS = null;
            if (obj != null)
            {
                boxS = GameObject.Instantiate(obj) as GameObject;
                EventDelegate.Add(boxS.GetComponent<UIPlayTween>().onFinished, delegate()
                {
                    uT.gameObject.SetActive(true);
                    uT.mainTexture = T_Item as Texture;
                });
            }

            if (boxS != null)
            {
                boxS.transform.parent = uT.transform;
                boxS.name = "DungeonDropHeroAni";

                boxS.transform.localPosition = new Vector3(0, -8, 0);
                boxS.transform.localScale = new Vector3(1, 1, 1);

                // Puts the reveal on the HUD layer so the UI camera draws it.
                boxS.layer = Common.LAYER_HUD;
            }
		}
		else
		{
			// A draw or loss hides the whole drop panel.
			property.gameObject.SetActive(false);
		}
	}

	//2014 03 21 카드 선택모드 일 때 처리
	void VisibleCancelButton(bool isEn)
	{
		// Shows or hides the cancel button used to leave buff targeting, after closing any skill
		// popup.
		if (UISkillPopup.GetActive()) 
		{
			UISkillPopup.SetActive(false, null);
		}

		Cancelbtn.gameObject.SetActive(isEn);
	}

	/// <summary>
	/// Enables or disables the auto button. Like most button setters here it first closes an open
	/// skill popup.
	/// </summary>
	public void AutoButtonEnabled(bool isEn)
	{
		if (UISkillPopup.GetActive()) 
		{
			UISkillPopup.SetActive(false, null);
		}

		AutoBtn.GetComponent<UIButton>().isEnabled = isEn;
	}

	public void FastButtonEnabled(bool isEn)
	{
		if (UISkillPopup.GetActive()) 
		{
			UISkillPopup.SetActive(false, null);
		}

		FastBtn.GetComponent<UIButton>().isEnabled = isEn;
	}

	/// <summary>
	/// Shows the on or off auto sprite from CFunc.isAuto.
	/// </summary>
	void SettingAutoButton()
	{
		if (CFunc.isAuto)
		{
			AutoBtn.GetComponent<UIButton>().normalSprite = "button_auto01";
		}
		else
		{
			AutoBtn.GetComponent<UIButton>().normalSprite = "button_auto00";
		}
	}

	/// <summary>
	/// Turns auto off and saves it as the global choice, but only if it is on. Any manual action
	/// that calls this therefore also clears the saved auto preference.
	/// </summary>
	public void OffAutoButton()
	{
		if (UISkillPopup.GetActive()) 
		{
			UISkillPopup.SetActive(false, null);
		}

		if (CFunc.isAuto)
		{
			CFunc.isGlobalAuto = false;
			CFunc.isAuto = false;
			CFunc.GetOption().SaveGlobalOption();
			SettingAutoButton();
		}
	}

	/// <summary>
	/// Local position of the TopHUD panel.
	/// </summary>
	public Vector3 GetTopHUDPos()
	{
		return TopHUD.localPosition;

	}

	/// <summary>
	/// Returns a named TopHUD child. A name that does not exist makes this throw.
	/// </summary>
	public GameObject GetTopHUD(string strName)
	{
		Transform tTr;
		tTr = TopHUD.FindChild(strName);

		return tTr.gameObject;
	}

	/// <summary>
	/// Creates a money popup placed from the target's "effect_dummy_top" child. Without that child
	/// the popup is still created and stored in gMoney, but is not set up or parented.
	/// </summary>
	public void SetMoney(GameObject target)
	{
		gMoney = (GameObject)GameObject.Instantiate(Resources.Load("UI/UIMoney", typeof(GameObject)));
		GameObject Dummy_topTr = CFunc.GetChild(target, "effect_dummy_top");
		if (Dummy_topTr)
		{
			gMoney.GetComponent<UIMoney>().Setup(target.transform.position, Dummy_topTr.transform.localPosition, Dummy_topTr.transform.parent.localScale.y, target.layer);
			gMoney.transform.parent = CFunc.GetHUDChild("MonsterMoney").transform;
			gMoney.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			gMoney.name = "UIMoney";
		}
	}

	/// <summary>
	/// Same as SetMoney for the card popup, at scale 1, and the instance is not stored.
	/// </summary>
	public void SetCard(GameObject target)
	{
        GameObject gCard = null;
        gCard = (GameObject)GameObject.Instantiate(Resources.Load("UI/UICard", typeof(GameObject)));

		GameObject Dummy_topTr = CFunc.GetChild(target, "effect_dummy_top");
		if (Dummy_topTr)
		{
			gCard.GetComponent<UICard>().Setup(target.transform.position, Dummy_topTr.transform.localPosition, Dummy_topTr.transform.parent.localScale.y, target.layer);
			gCard.transform.parent = CFunc.GetHUDChild("MonsterMoney").transform;
			gCard.transform.localScale = new Vector3(1f, 1f, 1f);
			gCard.name = "UICard";
		}
	}

	public void GoldEffectEnd()
	{
		GoldEffect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the gold flash and toggles its alpha tween. GoldEffectEnd only hides the object. The
	/// card effect pair below follows the same pattern.
	/// </summary>
	public void GoldEffectStart()
	{
		GoldEffect.gameObject.SetActive(true);
		GoldEffect.gameObject.GetComponent<TweenAlpha>().Toggle();
	}

	public void CardEffectEnd()
	{
		CardEffect.gameObject.SetActive(false);
	}

	public void CardEffectStart()
	{
		CardEffect.gameObject.SetActive(true);
		CardEffect.gameObject.GetComponent<TweenAlpha>().Toggle();
	}

	//2014 스킬 펑션 추가
	public void CancelClick()
	{
		// Leaves buff targeting: auto is re-enabled outside real PvP, every marker is hidden, and
		// each hero card is set again from its order state. Outside Buff mode it only closes the
		// skill popup.
		if (UISkillPopup.GetActive()) 
		{
			UISkillPopup.SetActive(false, null);
		}

		if (CFunc.eBtnMode == EUtil.BattleBtnMode.Buff)
		{
			if(Managers.I.Battle.PvpMode != EUtil.PvpMode.Real)
				AutoButtonEnabled(true);

			for (int i = 0; i < 4; i++)
				SetBuffTargetVisible(i, false);

			for (int i = 0; i < Managers.I.Mob.HeroList.Count; i++)
			{
				Body body = Managers.I.Mob.HeroList[i];
				if (body != null)
				{
					Debug.Log("Name : " + body.name + " " + body.MyOneOrder + " " + body.MyTurn);
					// A hero that already has a one-off order or is mid-turn keeps its card
					// disabled.
					if (body.MyOneOrder || body.MyTurn)
					{
						SelectBtnEnable(body.eSlotNum, false);
					}
					else
					{
						bool b = true;
						// A hero already in the queued order list also stays disabled. Only heroes
						// with no order get their card back.
						for (int j = 0; j < Managers.I.Battle.ButtonOrderHeroIndex.Count; j++)
						{
							ButtonOrderHero sO = Managers.I.Battle.ButtonOrderHeroIndex[j];
							if (body.eSlotNum == CFunc.GetHeroSlot(sO.Index))
							{
								b = false;
								break;
							}
						}

						SelectBtnEnable(body.eSlotNum, b);
					}
				}
			}



			// Hides the cancel button and, in real PvP, keeps auto disabled. Then the button mode
			// returns to Battle.
			SetCancelBtnAndutoBtn();
			CFunc.eBtnMode = EUtil.BattleBtnMode.Battle;
		}
		
	}

	/// <summary>
	/// In real PvP auto stays disabled. The cancel button is hidden in every mode.
	/// </summary>
	public void SetCancelBtnAndutoBtn()
	{
		if(Managers.I.Battle.PvpMode == EUtil.PvpMode.Real)
			AutoButtonEnabled(false);

		Cancelbtn.gameObject.SetActive(false);
	}


	/// <summary>
	/// Adds the clicked hero as a target of the selected caster. When the list reaches TargetCnt
	/// the skill is marked as hand-picked and queued, targeting closes, and the caster's card is
	/// disabled. For example with TargetCnt 2 the second pick queues the skill.
	/// </summary>
	void SetBuffTarget(int nHeroIndex)
	{
		//자신 슬롯으로 바꾸기.
		Body body = Managers.I.Mob.GetHero(CFunc.GetHeroSlot(Managers.I.Mob.SelectSlotNum));
		Body body2 = Managers.I.Mob.GetHero(CFunc.GetHeroSlot(nHeroIndex));
		body.TargetList.Add(body2);

		if (TargetCnt <= body.TargetList.Count)
		{
			body.IsManualSelectTarget = true;
			if (SelectSkillNum == 0)
			{
				Managers.I.Battle.AddButtonOrderHero(
					Managers.I.Mob.SelectSlotNum,
					EUtil.SkillModeType.Skill00,
					EUtil.EMobState.Skill);
			}
			else
			{
				Managers.I.Battle.AddButtonOrderHero(
					Managers.I.Mob.SelectSlotNum,
					EUtil.SkillModeType.Skill01,
					EUtil.EMobState.Skill);
			}

			// CancelClick re-enables cards that have no order. The caster is queued just before
			// that, so it stays disabled, and it is then disabled explicitly on the next line.
			CancelClick();

			SelectBtnEnable(CFunc.GetHeroSlot(Managers.I.Mob.SelectSlotNum), false);
		}
	}

	/// <summary>
	/// Handles the retry screen and battle HUD buttons by the pressed object's name. Names that are
	/// not listed do nothing beyond closing the skill popup.
	/// </summary>
	public void OnBtnClick()
	{
		if (UISkillPopup.GetActive()) 
		{
			UISkillPopup.SetActive(false, null);
		}

		GameObject g = UIButton.current.gameObject;

		if (g.name.Equals("Play"))
		{
			// Replaying costs EtcData.DungeonReplayOhoo. With fewer Ohoo the buy popup opens
			// instead, for example 4 against a cost of 5.
			if (Managers.I.UserInfo.Ohoo < EtcData.DungeonReplayOhoo)
			{
				UIBuyZemPopup.SetActive(true);
			}
			else
			{
				Managers.I.Web.SendContinueDungeon();
			}
		}
		else if (g.name.Equals("Giveup"))
		{
			// Quest battles leave at once as a loss. Others ask for confirmation first.
			if(Managers.I.Battle.IsQuest)
			{
				ExitGame(false);
			}
			else
			{
				UIGiveupPopup.SetActive(true);
			}
		}
		else if (g.name.Equals("fastbtn"))
		{
			// Toggles fast mode, saves it as the global choice, then SettingFast applies the time
			// scale.
			CFunc.isfast = !CFunc.isfast;
			CFunc.isGlobalFast = CFunc.isfast;
			CFunc.GetOption().SaveGlobalOption();
			SettingFast();
		}
		else if (g.name.Equals("menubtn"))
		{
			// Refreshes the Ohoo count before opening the pause menu.
			RefreshBattleResetOhoo();
			GameMenu();
		}
		else if (g.name.Equals("SkillTest"))
		{
			Managers.I.Mob.AllFillSkillPoint();
		}
		else if (g.name.Equals("DebugBtn"))
		{
			CFunc.isTotalDebug = !CFunc.isTotalDebug;
		}
		else if (g.name.Equals("ChatBtn"))
		{
			if (!UIChat.GetActive())
				UIChat.SetActive(true, true);
		}
		else if (g.name.Equals("escape"))
		{
			SetQuit(true);
		}
	}

	/// <summary>
	/// Opens the exit confirmation. In the battle zone, except real PvP, the battle is paused with
	/// timeScale 0. Boss raids always set timeScale 0. Closing the popup restores the fast or
	/// normal speed.
	/// </summary>
	public void GameMenu()
	{
		if (Managers.I.Map.CurrentMapType == EUtil.MapType.BattleZone)
		{
			// Real PvP is neither paused nor has its time scale changed.
			if (Managers.I.Battle.PvpMode != EUtil.PvpMode.Real)
			{
				Managers.I.Battle.IsPauseBattle = true;
				Time.timeScale = 0;
			}

			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.Exit, LangData.Get("Text_38"), LangData.Get("Text_34"), result =>
				{
					// Yes ends the game. No unpauses the battle, and the time scale is restored in
					// both cases.
					if (Managers.I.Battle.PvpMode != EUtil.PvpMode.Real)
					{
						if (CFunc.isfast)
							Time.timeScale = EtcData.GameSpeed;
						else
							Time.timeScale = 1;
					}

					if (result)
						EndGame();
					else
						Managers.I.Battle.IsPauseBattle = false;
				}, string.Empty);
		}
		else if (Managers.I.Map.CurrentMapType == EUtil.MapType.BossRaid)
		{
			// Yes ends the boss raid early. No only restores the speed.
			Time.timeScale = 0;
			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.Exit, LangData.Get("Text_38"), LangData.Get("Text_34"), result =>
			{
				if (CFunc.isfast)
					Time.timeScale = EtcData.GameSpeed;
				else
					Time.timeScale = 1;

				if (result)
					Managers.I.BossRaid.EndPlayBossRaid();
			}, string.Empty);
		}
	}

	/// <summary>
	/// Closes battle overlays, then leaves the battle by type. PvP reports a give-up or a loss
	/// depending on its mode, and every other type goes through ExitGame(false).
	/// </summary>
	public void EndGame()
	{
		if (UIBossInfo.GetActive())
		{
			UIBossInfo.SetActive(false);
		}
		UIMobInfo.AtiveFalse();

		if(gMoney != null)
			DestroyImmediate(gMoney);

		// If the zone is cleared and the camera animation is still running, it is skipped to the
		// result and nothing else happens, so capture state is not reset.
		if (CFunc.CheckZoneClear())
		{
			GameObject cam = Camera.main.gameObject;
			if (cam.animation.isPlaying)
			{
				cam.animation.Stop();
				cam.GetComponent<CameraEvent>().ResultEvent();
				return;
			}
		}

		// Clears capture state before reporting the result.
		Managers.I.UserInfo.isCapture = false;
		Managers.I.UserInfo.HuntCount = 0;

		if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Pvp)
		{
			Managers.I.Battle.FinishPvp();
			if(Managers.I.Battle.PvpMode == EUtil.PvpMode.Real)
			{
				if(UIPvpResult.GetActive())
				{
					UIPvpResult.GetInst().OnEscapeKey();
				}
				else
				{
					Managers.I.Web.SendPvpGiveup();
				}
			}
			else if(Managers.I.Battle.PvpMode == EUtil.PvpMode.AI)
			{
				Managers.I.Web.SendEndPvp(Managers.I.UserInfo.OtherUserInfoData.accountID, EUtil.PvpMode.AI, false);
			}
			else
			{
                // Modes other than real and AI show a local loss result that carries the current
                // duel score and ranking.
                CFunc.BattleResultUIMode();
                UIPvpResult.ResultInfo tInfo = new UIPvpResult.ResultInfo();
                tInfo.isWin = false;
                tInfo.beforeDuelScore = Managers.I.UserInfo.DuelScore;
                tInfo.beforeRank = Managers.I.UserInfo.DuelRanking;
                UIPvpResult.SetActive(true, tInfo);
			}
		}
		else
		{
			// Goes through the HUD instance from CFunc.GetHUDC for the shared exit path.
			CFunc.GetHUDC().ExitGame(false);
		}
	}

	/// <summary>
	/// Leaves a battle and returns to the village. On a loss while a master skill was firing, a
	/// give-up is sent first. Capture, selection, drops and battle state are cleared before the
	/// route is chosen.
	/// </summary>
	public void ExitGame(bool isWin = true)
	{
		if (!isWin)
        {
            //마스터 스킬 사용 중 종료
			if (Managers.I.Battle.MasterSkillFire)
				Managers.I.Web.SendGiveupDungeon(1);
        }

		Managers.I.UserInfo.HunterBtnClick = false;
		Managers.I.UserInfo.isCapture = false;
		Managers.I.UserInfo.HuntCount = 0;

		Managers.I.Mob.SelectEnemyMob = EUtil.MobSlot.None;
		Managers.I.Mob.NowBattleDropHero.Clear();
		Managers.I.Battle.ClearInit();

		// Quest battles always return to the village.
		if (Managers.I.Battle.IsQuest)
		{
			Managers.I.Stage.Next(EUtil.MapType.Village,
			"Village", EUtil.BGType.Black);
		}
		else if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Dungeon ||
			Managers.I.Battle.MainBattleType == EUtil.BattleType.None)

		{
			// Dungeon battles with no raid state ask the server to find a boss raid instead of
			// loading the village here.
			if (CFunc.eBossRaidState == EUtil.BossRaidState.None)
			{
				Managers.I.Web.SendFindbossraid();
			}
			else
			{
				Managers.I.Stage.Next(EUtil.MapType.Village,
				"Village", EUtil.BGType.Black);
			}
		}
		else if (Managers.I.Battle.MainBattleType == EUtil.BattleType.BossRaid)
		{
			Managers.I.BossRaid.ClearInit();
			Managers.I.Stage.Next(EUtil.MapType.Village,
			"Village", EUtil.BGType.Black);
		}
		else if (Managers.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)
		{ 
			// Guild battles report a loss against the enemy guild, then return to the village.
			Managers.I.Web.SendEndAttackGuild(Managers.I.UserInfo.OtherUserInfoData.accountID,
				Managers.I.Guild.EnemyGuild.Index, EUtil.BattleResult.Lose);

			Managers.I.Stage.Next(EUtil.MapType.Village,
				"Village", EUtil.BGType.Black);
		}
		else
		{
			Managers.I.Stage.Next(EUtil.MapType.Village,
			"Village", EUtil.BGType.Black);
		}
	}

	/// <summary>
	/// Sets the fast sprite and Time.timeScale from CFunc.isfast: EtcData.GameSpeed when fast, 1
	/// otherwise.
	/// </summary>
	void SettingFast()
	{
		if (CFunc.isfast)
		{
			FastBtn.GetComponent<UIButton>().normalSprite = "button_X201";
		}
		else
		{
			FastBtn.GetComponent<UIButton>().normalSprite = "button_X200";
		}
		//2014-7-11 진짜 빠른 배속 처리
		Time.timeScale = (CFunc.isfast) ? EtcData.GameSpeed : 1;
	}

	/// <summary>
	/// Handles the bottom HUD buttons and the hero cards, and is ignored in capture mode. Skip and
	/// auto work in any game mode. Hero cards act only in battle mode: in Battle mode they open the
	/// skill panel, and in Buff mode they pick a target.
	/// </summary>
	public void OnBattleBtnClick(GameObject obj)
	{
        if (CFunc.isCaptureMode) { return; }

		if (UISkillPopup.GetActive()) 
		{
			UISkillPopup.SetActive(false, null);
		}

		// Skip ends the boss raid at once.
		if (obj.name.Equals("skipbtn"))
		{
			Managers.I.BossRaid.EndPlayBossRaid();

		}
		else if (obj.name.Equals("autobtn"))
		{
			CFunc.isAuto = !CFunc.isAuto;
			CFunc.isGlobalAuto = CFunc.isAuto;
			CFunc.GetOption().SaveGlobalOption();
			SettingAutoButton();
		}

		// Hero card clicks are ignored unless the game mode is Battle.
		if (CFunc.eGameMode != EUtil.GameMode.Battle) return;

		int nSlot = 0;
		// hero0btn stands for slot 2, and so in the branches below hero1btn for 0, hero2btn for 1
		// and hero3btn for 3. Each value is used as the selected slot, the camera target and the
		// card index for the depth change.
		if (obj.name.Equals("hero0btn"))
		{
			if (CFunc.eBtnMode == EUtil.BattleBtnMode.Battle)
			{
				OffAutoButton();

				// Only a living hero opens the panel. A dead one does nothing beyond turning auto
				// off.
				if (Managers.I.Mob.GetHero(CFunc.GetHeroSlot(2)) != null && !Managers.I.Mob.GetHero(CFunc.GetHeroSlot(2)).IsDie)
				{
					// The camera moves only when Managers.I.Mob.isSkillHero is true, outside boss
					// maps and daily dungeons, and not in fast mode.
					if (Managers.I.Mob.isSkillHero() && !Managers.I.Map.IsBossMap &&
						Managers.I.Battle.DungeonType != EUtil.DungeonType.Daily && !CFunc.isfast)
					{
						CFunc.MCamera().SlotTwoMove();
					}

					nSlot = 2;
					SetSkillVisibleDetail(nSlot);
					SelectBtnDepthChange(0);
				}
			}
			else if (CFunc.eBtnMode == EUtil.BattleBtnMode.Buff)
			{
				// In Buff mode the picked card is disabled and its marker hidden before it is
				// added, so the same hero cannot be picked twice through its card.
				SelectBtnEnable(EUtil.MobSlot.THREE, false);
				SetBuffTargetVisible(0, false);
				SetBuffTarget(2);
			}
		}
		else if (obj.name.Equals("hero1btn"))
		{
			if (CFunc.eBtnMode == EUtil.BattleBtnMode.Battle)
			{
				OffAutoButton();

				if (Managers.I.Mob.GetHero(CFunc.GetHeroSlot(0)) != null && !Managers.I.Mob.GetHero(CFunc.GetHeroSlot(0)).IsDie)
				{
					if (Managers.I.Mob.isSkillHero() && !Managers.I.Map.IsBossMap &&
						Managers.I.Battle.DungeonType != EUtil.DungeonType.Daily && !CFunc.isfast)
					{
						CFunc.MCamera().SlotZeroMove();
					}

					nSlot = 0;
					SetSkillVisibleDetail(nSlot);
					SelectBtnDepthChange(1);
				}
			}
			else if (CFunc.eBtnMode == EUtil.BattleBtnMode.Buff)
			{
				SelectBtnEnable(EUtil.MobSlot.ONE, false);
				SetBuffTargetVisible(1, false);
				SetBuffTarget(0);
			}
		}
		else if (obj.name.Equals("hero2btn"))
		{
			if (CFunc.eBtnMode == EUtil.BattleBtnMode.Battle)
			{
				OffAutoButton();

				if (Managers.I.Mob.GetHero(CFunc.GetHeroSlot(1)) != null && !Managers.I.Mob.GetHero(CFunc.GetHeroSlot(1)).IsDie)
				{
					if (Managers.I.Mob.isSkillHero() && !Managers.I.Map.IsBossMap &&
						Managers.I.Battle.DungeonType != EUtil.DungeonType.Daily && !CFunc.isfast)
					{
						CFunc.MCamera().SlotOneMove();
					}

					nSlot = 1;
					SetSkillVisibleDetail(nSlot);
					SelectBtnDepthChange(2);
				}
			}
			else if (CFunc.eBtnMode == EUtil.BattleBtnMode.Buff)
			{
				SelectBtnEnable(EUtil.MobSlot.TWO, false);
				SetBuffTargetVisible(2, false);
				SetBuffTarget(1);
			}
		}
		else if (obj.name.Equals("hero3btn"))
		{
			if (CFunc.eBtnMode == EUtil.BattleBtnMode.Battle)
			{
				OffAutoButton();

				if (Managers.I.Mob.GetHero(CFunc.GetHeroSlot(3)) != null && !Managers.I.Mob.GetHero(CFunc.GetHeroSlot(3)).IsDie)
				{
					if (Managers.I.Mob.isSkillHero() && !Managers.I.Map.IsBossMap &&
						Managers.I.Battle.DungeonType != EUtil.DungeonType.Daily && !CFunc.isfast)
					{
						CFunc.MCamera().SlotThreeMove();
					}

					nSlot = 3;
					SetSkillVisibleDetail(nSlot);
					SelectBtnDepthChange(3);
				}
			}
			else if (CFunc.eBtnMode == EUtil.BattleBtnMode.Buff)
			{
				SelectBtnEnable(EUtil.MobSlot.FOUR, false);
				SetBuffTargetVisible(3, false);
				SetBuffTarget(3);
			}
		}
	}

	/// <summary>
	/// Destroys every child of the monster gauge panel, last to first.
	/// </summary>
	public void MobGaugeAllDelete()
	{
		for (int i = MobGauge.childCount - 1; i >= 0; --i)
		{
			Destroy(MobGauge.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Returns the village quest slider, or null if it is missing.
	/// </summary>
	public GameObject GetVillageGauge()
	{
		Transform tr = _Village.FindChild("NpcQuests").FindChild("Slider");
		if (tr) return tr.gameObject;
		else return null;
	}

	/// <summary>
	/// Returns the named child under the NPC root, or null.
	/// </summary>
	public GameObject GetNpc(string szName)
	{
		Transform tr = CFunc.GetNpcs().transform;
		Transform child = tr.FindChild(szName);

		if (child) return child.gameObject;
		else return null;
	}

	/// <summary>
	/// Searches all descendants, inactive ones included, and returns the first object with that
	/// name, the quest root itself included. It returns null when nothing matches.
	/// </summary>
	public GameObject GetNpcQuest(string szName)
	{
		Transform[] trs = _Quests.GetComponentsInChildren<Transform>(true);
		foreach (Transform tr in trs)
		{
			if (tr.gameObject.name.Equals(szName))
			{
				return tr.gameObject;
			}
		}

		return null;
	}

	/// <summary>
	/// Destroys every quest object named with the index's string form, for example "12". Inactive
	/// matches are included.
	/// </summary>
	public void DeleteQuestMark(int index)
	{
		Transform[] trs = _Quests.GetComponentsInChildren<Transform>(true);

		foreach (Transform tr in trs)
		{
			if (tr.gameObject.name.Equals(index.ToString()))
			{
				Destroy(tr.gameObject);
			}
		}
	}

	/// <summary>
	/// Shows or hides the village quest marks, only on the Village map. Showing is refused while an
	/// extra quest is running or when the current quest number has no data. The object is changed
	/// only when its state differs.
	/// </summary>
	public void SetActiveNpcQuest(bool isActive)
	{
		//2014-06-31 인연 독촉과 확장 퀘스트 처리 위해
		if (Managers.I.Map.CurrentMapType != EUtil.MapType.Village) return;

		if (_Quests)
		{
			if (isActive)
			{
				if (Managers.I.QuestMgr.CheckProcessExtraQuest())
				{
					return;
				}
				if (!QuestData.I.GetQuest(Managers.I.UserInfo.QuestNum).HasValue)
				{
					return;
				}
			}

			if (_Quests.gameObject.activeSelf != isActive)
			{
				_Quests.gameObject.SetActive(isActive);
			}
		}
	}

	public void EndTitleAction()
	{
		TitleAction.gameObject.SetActive(false);
	}

	public Transform GetBattleTalk()
	{
		return BattleTalk;
	}

	public GameObject GetCaptureButton()
	{
		return Capturebtn.gameObject;
	}

	/// <summary>
	/// Refreshes the count image, then enables capture only when asked and at least one hunt
	/// remains. For example isEn true with HuntCount 0 still leaves it disabled.
	/// </summary>
	public void VisibleCaptureButton(bool isEn)
	{
		CheckCountImage();

		if (isEn)
		{
			if (Managers.I.UserInfo.HuntCount <= 0)
			{
				Capturebtn.GetComponent<UIButton>().isEnabled = false;
			}
			else
			{
				Capturebtn.GetComponent<UIButton>().isEnabled = true;
			}
		}
		else
		{
			Capturebtn.GetComponent<UIButton>().isEnabled = false;
		}
	}

	/// <summary>
	/// Cleanup after a master skill: leaves buff targeting, closes the skill panel, clears card
	/// focus and ends the battle-ready camera effect.
	/// </summary>
	public void MasterSkillEtcSetting()
	{
		CancelClick();

		ActiveFalse(_BattleSkill.gameObject);
		SelectBtnDepthChange(-1, true);
		CFunc.MCamera().EndCameraEffectBattleReady();
	}

	/// <summary>
	/// Picks the sprite by the current hunt count formatted into "Capture_{0}".
	/// </summary>
	public void CheckCountImage()
	{
		Capturebtn.FindChild("num").GetComponent<UISprite>().spriteName = string.Format("Capture_{0}", Managers.I.UserInfo.HuntCount);
	}

	/// <summary>
	/// Enters capture mode if the mob manager allows it. It closes the skill panel, turns auto off,
	/// flags the hunter click and disables the capture button until it is enabled again.
	/// </summary>
	public void CaptureClick()
	{
		if (!Managers.I.Mob.IsCanCapture())
		{
			return;
		}

		if (UISkillPopup.GetActive()) 
		{
			UISkillPopup.SetActive(false, null);
		}

		CFunc.isCaptureMode = true;
		ActiveFalse(_BattleSkill.gameObject);
		OffAutoButton();

		Managers.I.Mob.IsHPDown();

		Managers.I.UserInfo.HunterBtnClick = true;
		VisibleCaptureButton(false);
	}

	/// <summary>
	/// Spends one capture. The count never goes below 0.
	/// </summary>
	public void UseCapture()
	{
		if (Managers.I.UserInfo.HuntCount > 0) Managers.I.UserInfo.HuntCount--;
		CheckCountImage();
	}

	/// <summary>
	/// Routes a village button press by name. Most features are level-gated, and an early press
	/// shows a notice popup and stops. The gates are: dungeon and mail 2, training 3, store 4,
	/// daily 6, piece dungeon and inventory 8, special shop and boss buttons 10, PvP 12.
	/// </summary>
	public void VillageBtnClick()
	{
		// Resets the pressed button's visual state first.
		UIButton.current.SetState(UIButtonColor.State.Normal, true);

		if (UIButton.current.name.Equals("DungeonBtn"))
		{
			// The notice text receives the required level through string.Format. The popup
			// callback does nothing.
			if (Managers.I.UserInfo.UserLevel < 2)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Common, LangData.Get("Text_38"),
					string.Format(LangData.Get("Text_1281"), 2), result =>
					{
						return;
					}, string.Empty);
				return;
			}

			CFunc.GetUICM().SetUICommand(UIManager.UICommand.DungeonMain, EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.name.Equals("PieceDungeonBtn"))
		{
			if (Managers.I.UserInfo.UserLevel < 8)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Common, LangData.Get("Text_38"),
					string.Format(LangData.Get("Text_1283"), 8), result =>
					{
						return;
					}, string.Empty);
				return;
			}

			CFunc.GetUICM().SetUICommand(UIManager.UICommand.PieceDungeon, EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.name.Equals("MailBtn"))
		{
			if (Managers.I.UserInfo.UserLevel < 2)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Common, LangData.Get("Text_38"),
					string.Format(LangData.Get("Text_1284"), 2), result =>
					{
						return;
					}, string.Empty);
				return;
			}

			Managers.I.Web.SendPostList();
		}
		else if (UIButton.current.name.Equals("TraningBtn"))
		{
			if (Managers.I.UserInfo.UserLevel < 3)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Common, LangData.Get("Text_38"),
					LangData.Get("Text_1291"), result =>
					{
						return;
					}, string.Empty);
				return;
			}

			CFunc.GetUICM().SetUICommand(UIManager.UICommand.DeckSetting, EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.name.Equals("PvpBtn"))
		{
			if (Managers.I.UserInfo.UserLevel < 12)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Common, LangData.Get("Text_38"),
					string.Format(LangData.Get("Text_1286"), 12), result =>
					{
						return;
					}, string.Empty);
				return;
			}

			Managers.I.Web.SendGetPvpInfo();
		}
		else if (UIButton.current.name.Equals("SpecialShopBtn"))
		{
			if (Managers.I.UserInfo.UserLevel < 10)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Common, LangData.Get("Text_38"),
					string.Format(LangData.Get("Text_1287"), 10), result =>
					{
						return;
					}, string.Empty);
				return;
			}

			CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.RaidCoin;
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.SpecialShop, EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.name.Equals("BossBtn"))
		{
			if (Managers.I.UserInfo.UserLevel < 10)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Common, LangData.Get("Text_38"),
					string.Format(LangData.Get("Text_1288"), 10), result =>
					{
						return;
					}, string.Empty);
				return;
			}
			// 레이드 보스 list
			Managers.I.Web.SendBossraidlist(1);
		}
		else if (UIButton.current.name.Equals("StoreBtn"))
		{
			if (Managers.I.UserInfo.UserLevel < 4)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Common, LangData.Get("Text_38"),
					string.Format(LangData.Get("Text_1289"), 4), result =>
					{
						return;
					}, string.Empty);
				return;
			}
			//패키지 121 상점
			CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Package;
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.name.Equals("DayBtn"))
		{
			if (Managers.I.UserInfo.UserLevel < 6)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Common, LangData.Get("Text_38"),
					string.Format(LangData.Get("Text_1290"), 6), result =>
					{
						return;
					}, string.Empty);
				return;
			}

			//일퀘 인덱스
			Managers.I.Web.SendGetdailydungeonindex();
		}
		else if (UIButton.current.name.Equals("InvenBtn"))
		{
			if (Managers.I.UserInfo.UserLevel < 8)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Common, LangData.Get("Text_38"),
					LangData.Get("Text_1285"), result =>
					{
						return;
					}, string.Empty);
				return;
			}

			CFunc.GetUICM().SelectMIndex = 0;
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.ManufactureList, EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.name.Equals("MyBossBtn") || UIButton.current.name.Equals("BossListBtn"))
		{
			if (Managers.I.UserInfo.UserLevel < 10)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Common, LangData.Get("Text_38"),
					LangData.Get("Text_1288"), result =>
					{
						return;
					}, string.Empty);
				return;
			}
			// 레이드 보스 list
			Managers.I.Web.SendBossraidlist(1);
		}
		else if (UIButton.current.name.Equals("GuildBtn"))
		{
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildMain, 
				EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.name.Equals("BossVisibleBtn"))
		{
			Debug.Log("BossVisibleBtn =>" + CFunc.eBossRaidState);
			if (CFunc.eBossRaidState == EUtil.BossRaidState.None)
			{
				Managers.I.Web.SendFindbossraid();
			}
		}
		else if (UIButton.current.name.Equals("HideBtn"))
		{
			// Toggles the same flag the battle message box uses and tweens the hide menu to x =
			// -240 when open or -720 when closed over 0.2 s.
			isBattleMsgOpen = !isBattleMsgOpen;

			string spriteName = isBattleMsgOpen ? "icon_slot_open_01" : "icon_slot_open_00";

			VillageHideMenuBtn.normalSprite = spriteName;
			VillageHideMenuBtn.hoverSprite = spriteName;
			VillageHideMenuBtn.pressedSprite = spriteName;

			Vector3 vTemp = VillageHideMenu.transform.localPosition;
			vTemp.x = isBattleMsgOpen ? -240 : -720;
            TweenPosition.Begin(VillageHideMenu, 0.2f, vTemp);
		}
		else if (UIButton.current.name.Equals("EventBtn"))
		{
			UIEventPopup.SetActive(true, UIEventPopup.NoticeEventType.Main);
		}
		else if (UIButton.current.name.Equals("Achievebtn"))
		{
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.Assignment, EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.name.Equals("Friendbtn"))
		{
			Managers.I.Web.SendFriendList();
		}
		else if (UIButton.current.name.Equals("Myherobtn"))
		{
			CFunc.GetUICM().SelectRating = UIHeroBook.SortFirstMode.All;
			CFunc.GetUICM().SelectProperty = UIHeroBook.SortSecondMode.All;
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.HeroBook, EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.name.Equals("Event"))
		{
			UIBanner.SetActive(true);
		}
		else if(UIButton.current.name.Equals("StickerBtn"))
		{
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.StickerList, EUtil.MainUIMode.TopMenu);
		}
        else if (UIButton.current.name.Equals("BonusBtn"))
        {
            Managers.I.Web.SendTimeBonusInfo();
        }
		else if (UIButton.current.name.Equals("CallHomeBtn"))
		{
			UICrossShock.SetActive(true);
		}
	}

	/// <summary>
	/// Refreshes the buff and debuff counters on all four cards, using the card pairing from
	/// UIHeroSetting. Nothing changes when there are no heroes.
	/// </summary>
	public void CardBuffUpdate()
	{
		if (Managers.I.Mob.GetHeroCount() > 0) //있을 때!
		{
			Body body = Managers.I.Mob.GetHero(EUtil.MobSlot.THREE);
			SetbuffIcon(body, HeroBuffIcons0);

			body = Managers.I.Mob.GetHero(EUtil.MobSlot.ONE);
			SetbuffIcon(body, HeroBuffIcons1);

			body = Managers.I.Mob.GetHero(EUtil.MobSlot.TWO);
			SetbuffIcon(body, HeroBuffIcons2);

			body = Managers.I.Mob.GetHero(EUtil.MobSlot.FOUR);
			SetbuffIcon(body, HeroBuffIcons3);
		}
	}

	/// <summary>
	/// Counts the active buffs and debuffs whose turn check is not None. A count above zero shows
	/// that badge with the number, and zero hides it. A null body hides both.
	/// </summary>
	void SetbuffIcon(Body body, Transform icons)
	{
		Transform buff = icons.FindChild("buff");
		Transform debuff = icons.FindChild("debuff");

		if (body)
		{
			int countBuffEffect = 0;
			int countDebuffEffect = 0;

			for (int i = 0; i < body.Stat.BuffStates.Count; i++)
			{
				State.BuffState BState = body.Stat.BuffStates[i];
				if (BState.buffData.TurnCheck != EUtil.BuffTurnCheck.None)
				{
					if (BState.buffData.BuffType == EUtil.BuffType.ActiveBuff)
					{
						if (BState.buffData.BuffEffectKind == EUtil.BuffEffectKind.Buff)
						{
							countBuffEffect++;
						}
						else if (BState.buffData.BuffEffectKind == EUtil.BuffEffectKind.Debuff)
						{
							countDebuffEffect++;
						}
					}
				}
			}

			if (countBuffEffect > 0)
			{
				buff.gameObject.SetActive(true);
				buff.FindChild("Label").GetComponent<UILabel>().text = countBuffEffect.ToString();
			}
			else
			{
				buff.gameObject.SetActive(false);
			}

			if (countDebuffEffect > 0)
			{
				debuff.gameObject.SetActive(true);
				debuff.FindChild("Label").GetComponent<UILabel>().text = countDebuffEffect.ToString();
			}
			else
			{
				debuff.gameObject.SetActive(false);
			}
		}
		else
		{
			buff.gameObject.SetActive(false);
			debuff.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the turn banner sprite for whose turn it is and plays it.
	/// </summary>
	public void ShowNextTurn(bool isMyTurn)
	{
		Battle.FindChild("NextTurn").FindChild("Turn").GetComponent<UISprite>().spriteName = isMyTurn ? "my_turn" : "enemy_turn";
		StartCoroutine(ShowNextTurn());
	}


	/// <summary>
	/// The banner grows from double size to normal over 0.2 s, holds, slides to x = 500, then
	/// hides, about 0.7 s in all. WaitForSeconds uses scaled time, so fast mode shortens it.
	/// </summary>
	IEnumerator ShowNextTurn()
	{
		GameObject nextTurn = Battle.FindChild("NextTurn").gameObject;
		nextTurn.SetActive(true);
		nextTurn.transform.localPosition = Vector3.zero;
		nextTurn.transform.localScale = new Vector3(2, 2, 0);

		UITweener tween = TweenScale.Begin(nextTurn, 0.2f, Vector3.one);
		tween.method = UITweener.Method.EaseOut;
		yield return new WaitForSeconds(0.5f);

		tween = TweenPosition.Begin(nextTurn, 0.2f, new Vector3( 500f, 0f, 0f));
		tween.method = UITweener.Method.EaseIn;
		yield return new WaitForSeconds(0.2f);

		nextTurn.SetActive(false);
	}
	/// <summary>
	/// Passes the zone count to the mini zone map, except in a quest of type "DungeonMaster".
	/// MiniZoneMove and MiniZoneEnd below follow the same rule.
	/// </summary>
	public void SettingMiniZone(int zoneCount)
	{
		if(Managers.I.Battle.IsQuest)
		{
			//2015-03-19 던전 마스터 줄의 경우 미니줄을 재검색 하지 않음.
			QuestData.QuestInfo tQuest = (QuestData.I.GetQuest(Managers.I.QuestMgr.CurrentQuestIndex)).Value;
			if(tQuest.type.Equals("DungeonMaster"))
				return;
		}

		miniZone.ZoneSetting(zoneCount);
	}

	public void MiniZoneMove( int index)
	{
		if(Managers.I.Battle.IsQuest)
		{
			//2015-03-19 던전 마스터 줄의 경우 미니줄을 재검색 하지 않음.
			QuestData.QuestInfo tQuest = (QuestData.I.GetQuest(Managers.I.QuestMgr.CurrentQuestIndex)).Value;
			if(tQuest.type.Equals("DungeonMaster"))
				return;
		}

		miniZone.ZoneMove(index);
	}

	public void MiniZoneEnd(int index)
	{
		if(Managers.I.Battle.IsQuest)
		{
			//2015-03-19 던전 마스터 줄의 경우 미니줄을 종료시키지 않음.
			QuestData.QuestInfo tQuest = (QuestData.I.GetQuest(Managers.I.QuestMgr.CurrentQuestIndex)).Value;
			if(tQuest.type.Equals("DungeonMaster"))
				return;
		}

		miniZone.ZoneEnd(index);
	}

	/// <summary>
	/// Scroll position for the debug text area in OnGUI.
	/// </summary>
	private Vector2 scrollViewVector = Vector2.zero;
	protected string _innerText = string.Empty;
	public string InnerText
	{
		get { return _innerText; }
		set { _innerText = value; }
	}

	/// <summary>
	/// While CFunc.isTotalDebug is set, draws an editable 470 × 200 scroll view at y = 265 over the
	/// 1550-high InnerText area. The DebugBtn toggles that flag.
	/// </summary>
	void OnGUI()
	{
		if (CFunc.isTotalDebug)
		{
			scrollViewVector = GUI.BeginScrollView(new Rect(0, 265, 470, 200), scrollViewVector, new Rect(0, 0, 470, 1550));
			_innerText = GUI.TextArea(new Rect(0, 0, 470, 1550), _innerText);
			GUI.EndScrollView();
		}
	}

	/// <summary>
	/// Plays a hit effect over the struck hero's card. It runs only in daily dungeons, not in boss
	/// raids, and not while battle info is open.
	/// </summary>
	public void SetEffectUIHit(EUtil.MobSlot eSlot)
	{
		if (Managers.I.Battle.DungeonType != EUtil.DungeonType.Daily) return;
		if (Managers.I.Battle.MainBattleType == EUtil.BattleType.BossRaid) return;
		if (UIBattleInfo.GetActive()) return;

		string name = string.Empty;
		// The hero slot maps to the card name by the class's pairing. An unlisted slot leaves the
		// name empty and the lookup below throws.
		switch (eSlot)
		{
			case EUtil.MobSlot.ONE:
				name = CFunc.SetString("hero1");
				break;
			case EUtil.MobSlot.TWO:
				name = CFunc.SetString("hero2");
				break;
			case EUtil.MobSlot.THREE:
				name = CFunc.SetString("hero0");
				break;
			case EUtil.MobSlot.FOUR:
				name = CFunc.SetString("hero3");
				break;
		}

		UIButton btn = HeroBtns.FindChild(name).FindChild("rotate").FindChild(CFunc.SetString(name, "btn")).GetComponent<UIButton>();

		GameObject goprefab = Instantiate(Resources.Load(CFunc.SetString("Effect/ui_hit"))) as GameObject;
		goprefab.name = "ui_hit";
		CFunc.UIChildAttach(goprefab);
		goprefab.transform.position = btn.transform.position;
		goprefab.transform.localScale = Vector3.one;
	}

	//로그 UI 세팅
	public void battleInfoBtnClick()
	{
		// Hides the four skill bars and opens the battle info window if it is closed.
		// HeroBtnsVislble shows the bars again.
		HeroBtns.FindChild("hero0").FindChild("SkillBar").gameObject.SetActive(false);
		HeroBtns.FindChild("hero1").FindChild("SkillBar").gameObject.SetActive(false);
		HeroBtns.FindChild("hero2").FindChild("SkillBar").gameObject.SetActive(false);
		HeroBtns.FindChild("hero3").FindChild("SkillBar").gameObject.SetActive(false);

		
		if (UISkillPopup.GetActive()) 
		{
			UISkillPopup.SetActive(false, null);
		}

		if (!UIBattleInfo.GetActive())
		{
			UIBattleInfo.SetActive(true);
		}
	}

	public void HeroBtnsVislble()
	{
		HeroBtns.FindChild("hero0").FindChild("SkillBar").gameObject.SetActive(true);
		HeroBtns.FindChild("hero1").FindChild("SkillBar").gameObject.SetActive(true);
		HeroBtns.FindChild("hero2").FindChild("SkillBar").gameObject.SetActive(true);
		HeroBtns.FindChild("hero3").FindChild("SkillBar").gameObject.SetActive(true);
	}

	/// <summary>
	/// Toggles the skill popup for the selected hero. A SelectSlotNum outside 0 to 3 falls back to
	/// slot 0.
	/// </summary>
	public void SkillBtnPress()
	{
		if (!UISkillPopup.GetActive())
		{
			int nslot = 0;
			if (Managers.I.Mob.SelectSlotNum == 0)
				nslot = 0;
			else if (Managers.I.Mob.SelectSlotNum == 1)
				nslot = 1;

			if (Managers.I.Mob.SelectSlotNum == 2)
				nslot = 2;
			else if (Managers.I.Mob.SelectSlotNum == 3)
				nslot = 3;

			Body body = Managers.I.Mob.GetHero(CFunc.GetHeroSlot(nslot));

			UISkillPopup.SetActive(true, body);
		}
		else
		{
			UISkillPopup.SetActive(false, null);
		}
	}

	//2014-3-28 배틀 메세지 숨김버튼
	public void MsgBoxBtnClick()
	{
		// Toggles the shared flag and slides the message box to x = 78 when open or -600 when
		// closed over 0.2 s, with the icon matching the new state.
		isBattleMsgOpen = !isBattleMsgOpen;
		Vector3 prev = _msgBox.transform.localPosition;
		prev.x = isBattleMsgOpen ? 78 : -600;
		TweenPosition.Begin(_msgBox.gameObject, 0.2f, prev);

		_msgBoxBtn.normalSprite = isBattleMsgOpen ? "text_info01" : "text_info00";
		_msgBoxBtn.hoverSprite = isBattleMsgOpen ? "text_info01" : "text_info00";
		_msgBoxBtn.pressedSprite = isBattleMsgOpen ? "text_info01" : "text_info00";
	}

	/// <summary>
	/// Resumes after a retry: clears the all-dead check, resets the player's pose, restores the
	/// battle HUD, revives the heroes, removes the grey effect, hides the drop panel and unpauses.
	/// </summary>
	public void OnRePlay()
	{
		Managers.I.Battle.AllDieCheck = false;
		Managers.I.Mob.MyPlayer.SetAni("CommonStand");
		TrueButtonAllHeroRevival(false);
		Managers.I.Mob.AllHeroRevival();
		CFunc.MCamera().SetGrayScaleEffect(false);
		GetCardInfo(false);
		
		CFunc.isPause = false;
	}

	/// <summary>
	/// The month button is shown only while UserInfo.MonthRemainTime is above 0.
	/// </summary>
	public void ResetMonthRemainTime()
	{
		if (Managers.I.UserInfo.MonthRemainTime > 0)
		{
			MonthBtn.gameObject.SetActive(true);
		}
		else
		{
			MonthBtn.gameObject.SetActive(false);
		}
	}
}
