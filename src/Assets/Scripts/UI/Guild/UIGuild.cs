/*
 * Builds and runs the guild screen, shown as a single instance that the static SetActive creates
 * from the "UI/UIGuild" prefab and destroys when closed. On Start it caches child transforms under
 * Top, Middle and Bottom, then fills the labels once from the shared Managers data: one set of
 * labels and rank rows if the user is in a guild, and blanks plus a join prompt if not. While the
 * user is in a guild, Update rewrites the main button's state and caption every frame from the
 * guild battle time state. Button clicks arrive in OnBtnClick and are dispatched by GameObject
 * name to web requests or UI commands. The chat window is opened for guild members by SetData and
 * closed again in OnDisable.
 */
using UnityEngine;

public class UIGuild : MonoBehaviour
{
	public Transform Top;

	public Transform Middle;

	public Transform Bottom;

	private Transform info0;

	private Transform info1;

	private Transform Notice;

	private Transform guildinfo;

	private Transform gInfo;

	private UIButton guildBtn;

	private UILabel guildBtnText;

	/// <summary>
	/// Label color for the guild-member heading; the non-member branch of SetData uses red instead,
	/// so each branch sets the color explicitly.
	/// </summary>
	private Color defaultColor = new Color(254f / 255f, 215f / 255f, 0f, 1f);

	/// <summary>
	/// Set by OnEnable and cleared by OnDisable, so it is non-null only while an instance is
	/// enabled.
	/// </summary>
	private static UIGuild s_inst = null;

	/// <summary>
	/// Creates the screen from the prefab when none is enabled and parents it under the UI root
	/// through CFunc.UIChildAttach. The getter never assigns s_inst itself; the value it returns is
	/// whatever OnEnable stored while Instantiate ran, which happens only if the prefab is saved
	/// active. When an instance already exists, it is returned as it is, without any change to its
	/// active state.
	/// </summary>
	private static UIGuild Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject gameObject = Object.Instantiate(Resources.Load("UI/UIGuild", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				gameObject.name = "UIGuild";
				CFunc.UIChildAttach(gameObject);
				gameObject.gameObject.transform.localPosition = Vector3.zero;
				gameObject.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}

	/// <summary>
	/// Unlike Inst, this never creates the screen and returns null when none is enabled.
	/// </summary>
	public static UIGuild GetInst()
	{
		return s_inst;
	}

	private void OnEnable()
	{
		s_inst = this;
	}

	/// <summary>
	/// Closes the chat window that SetData opens for guild members, so chat does not outlive this
	/// screen. Clearing s_inst here makes GetActive and GetInst report no screen once the object is
	/// disabled or destroyed.
	/// </summary>
	private void OnDisable()
	{
		if (UIChatting.GetActive())
		{
			UIChatting.SetActive(false);
		}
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
	/// true creates the screen through Inst if needed. false deactivates and then destroys the
	/// current instance. Deactivating first makes OnDisable run right away, so chat closes and
	/// s_inst is cleared before Destroy finishes at the end of the frame. If no instance exists,
	/// false does nothing.
	/// </summary>
	public static void SetActive(bool bActive)
	{
		UIGuild uIGuild = null;
		if (bActive)
		{
			uIGuild = UIGuild.Inst;
		}
		else
		{
			uIGuild = s_inst;
			if ((bool)uIGuild)
			{
				if (uIGuild.gameObject.activeSelf)
				{
					uIGuild.gameObject.SetActive(false);
				}
				Object.Destroy(uIGuild.gameObject);
			}
		}
	}

	private void Start()
	{
		Init();
	}

	/// <summary>
	/// Must run before Update uses guildBtn and guildBtnText. Unity calls Start before the first
	/// Update, so calling this from Start is enough. The transforms it caches are then read by
	/// SetData, NoticeData and SetLeagueAndRank.
	/// </summary>
	private void Init()
	{
		info0 = Top.FindChild("info0");
		info1 = Top.FindChild("info1");
		Notice = Top.FindChild("Notice");
		guildinfo = Top.FindChild("guildinfo");
		gInfo = Middle.FindChild("ginfo");
		guildBtn = Bottom.FindChild("Btn").GetComponent<UIButton>();
		guildBtnText = guildBtn.transform.FindChild("Label").GetComponent<UILabel>();
		InitString();
		SetData();
	}

	private void InitString()
	{
		Top.FindChild("leagueInfoBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_251");
	}

	/// <summary>
	/// Runs every frame, but only for guild members, and it overrides the button state and caption
	/// that SetData set. The button is enabled in every state except None and DBBreakingTime. Most
	/// states show a state text followed by a Text_29 line with the current time from TimeEvent.
	/// PlayTime shows a fixed text when the isAllTimeGuildBattle option is on. None shows a fixed
	/// text with no time.
	/// </summary>
	private void Update()
	{
		if (SingletonMono<Managers>.I.UserInfo.IsGuild)
		{
			TimeEventManager.DailyTimeStateType stateEvent = SingletonMono<Managers>.I.TimeEvent.GetStateEvent(TimeEventManager.DailyEventCategory.GuildBattle);
			guildBtn.isEnabled = stateEvent != TimeEventManager.DailyTimeStateType.None && stateEvent != TimeEventManager.DailyTimeStateType.DBBreakingTime;
			switch (stateEvent)
			{
			case TimeEventManager.DailyTimeStateType.EndWaitPlayTime:
				guildBtnText.text = string.Format("{0} \n{1} {2}", LangData.Get("Text_252"), LangData.Get("Text_29"), SingletonMono<Managers>.I.TimeEvent.GetCurrentTime(TimeEventManager.DailyEventCategory.GuildBattle));
				break;
			case TimeEventManager.DailyTimeStateType.PlayTime:
				if (CFunc.GetOption().isAllTimeGuildBattle)
				{
					guildBtnText.text = string.Format(LangData.Get("Text_254"));
				}
				else
				{
					guildBtnText.text = string.Format("{0} \n{1} {2}", LangData.Get("Text_252"), LangData.Get("Text_29"), SingletonMono<Managers>.I.TimeEvent.GetCurrentTime(TimeEventManager.DailyEventCategory.GuildBattle));
				}
				break;
			case TimeEventManager.DailyTimeStateType.StartWaitPlayTime:
				guildBtnText.text = string.Format("{0} \n{1} {2}", LangData.Get("Text_255"), LangData.Get("Text_29"), SingletonMono<Managers>.I.TimeEvent.GetCurrentTime(TimeEventManager.DailyEventCategory.GuildBattle));
				break;
			case TimeEventManager.DailyTimeStateType.RewardTime:
				guildBtnText.text = string.Format("{0} \n{1} {2}", LangData.Get("Text_256"), LangData.Get("Text_29"), SingletonMono<Managers>.I.TimeEvent.GetCurrentTime(TimeEventManager.DailyEventCategory.GuildBattle));
				break;
			case TimeEventManager.DailyTimeStateType.DBBreakingTime:
				guildBtnText.text = string.Format("{0} \n{1} {2}", LangData.Get("Text_257"), LangData.Get("Text_29"), SingletonMono<Managers>.I.TimeEvent.GetCurrentTime(TimeEventManager.DailyEventCategory.GuildBattle));
				break;
			case TimeEventManager.DailyTimeStateType.None:
				guildBtnText.text = string.Format(LangData.Get("Text_258"));
				break;
			}
		}
	}

	/// <summary>
	/// Fills the screen once from UserInfo and Guild data. The four rows under info1 are fetched
	/// first because the non-member branch blanks them here. It also starts the BGM_OPENING
	/// background music each time the screen is built.
	/// </summary>
	private void SetData()
	{
		Transform row0 = info1.FindChild("0");
		Transform row1 = info1.FindChild("1");
		Transform row2 = info1.FindChild("2");
		Transform row3 = info1.FindChild("3");
		SingletonMono<Managers>.I.Sound.BgmSoundPlay(CM_SOUND.BGM_OPENING);
		if (SingletonMono<Managers>.I.UserInfo.IsGuild)
		{
			info0.FindChild("myguild").GetComponent<UILabel>().color = defaultColor;
			// Rounds still to play. For example, TotalRound 10 and CurrentRound 3 gives 7, and
			// Label0 below then reads 3, Text_264, 10, Text_265.
			int roundsLeft = SingletonMono<Managers>.I.UserInfo.TotalRound - SingletonMono<Managers>.I.UserInfo.CurrentRound;
			info0.FindChild("myguild").GetComponent<UILabel>().text = LangData.Get("Text_259") + roundsLeft + LangData.Get("Text_260");
			info0.FindChild("myguild").localPosition = new Vector3(9f, 37f, 0f);
			info0.FindChild("0").GetComponent<UILabel>().text = LangData.Get("Text_261") + " :";
			info0.FindChild("1").GetComponent<UILabel>().text = LangData.Get("Text_262") + " :";
			info0.FindChild("Label0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.CurrentRound + LangData.Get("Text_264") + SingletonMono<Managers>.I.UserInfo.TotalRound + LangData.Get("Text_265");
			info0.FindChild("Label1").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.MyGuild.WarWinCount + LangData.Get("Text_263");
			Top.FindChild("leagueInfoBtn").GetComponent<UIButton>().isEnabled = true;
			guildBtnText.text = LangData.Get("Text_266");
			// This enables the button for every state except None, including DBBreakingTime.
			// Update recomputes the state on every frame, so this value only lasts until then.
			TimeEventManager.DailyTimeStateType stateEvent = SingletonMono<Managers>.I.TimeEvent.GetStateEvent(TimeEventManager.DailyEventCategory.GuildBattle);
			if (stateEvent != TimeEventManager.DailyTimeStateType.None)
			{
				guildBtn.isEnabled = true;
			}
			else
			{
				guildBtn.isEnabled = false;
			}
			Top.FindChild("guildMgrBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_267");
			guildinfo.gameObject.SetActive(true);
			guildinfo.FindChild("name").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.MyGuild.Name;
			guildinfo.FindChild("num").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.MyGuild.CurrentUser + "/" + SingletonMono<Managers>.I.Guild.MyGuild.MaxUser;
			// Shows the guild's current rank on the row that matches its league; the non-member
			// branch below does its own blanking of the rows.
			SetLeagueAndRank();
			info1.FindChild("RankNotice").GetComponent<UILabel>().text = LangData.Get("Text_268");
			Texture texture = null;
			// The texture path is built from the mark value. For example, MarkA 4 loads
			// "Image/Guild/MarkA4". When no such resource exists, the load returns null, the check
			// below skips it, and the widget keeps whatever texture it already had.
			// MakePixelPerfect resizes the widget to the loaded texture.
			texture = Resources.Load("Image/Guild/MarkA" + SingletonMono<Managers>.I.Guild.MyGuild.MarkA, typeof(Texture)) as Texture;
			if ((bool)texture)
			{
				guildinfo.transform.FindChild("markA").GetComponent<UITexture>().mainTexture = texture;
				guildinfo.transform.FindChild("markA").GetComponent<UITexture>().MakePixelPerfect();
			}
			texture = Resources.Load("Image/Guild/MarkB" + SingletonMono<Managers>.I.Guild.MyGuild.MarkB, typeof(Texture)) as Texture;
			if ((bool)texture)
			{
				guildinfo.transform.FindChild("markB").GetComponent<UITexture>().mainTexture = texture;
				guildinfo.transform.FindChild("markB").GetComponent<UITexture>().MakePixelPerfect();
			}
			texture = Resources.Load("Image/Guild/before_mark_3", typeof(Texture)) as Texture;
			if ((bool)texture)
			{
				guildinfo.transform.FindChild("markC").GetComponent<UITexture>().mainTexture = texture;
				guildinfo.transform.FindChild("markC").GetComponent<UITexture>().MakePixelPerfect();
			}
			// Opened only for members. OnDisable closes it again when this screen goes away.
			UIChatting.SetActive(true);
		}
		else
		{
			// Non-member layout: a red prompt is moved to a different y position, and the league
			// button is disabled. The main button stays enabled, because for non-members
			// OnBtnClick uses it to open or fetch the guild list. Update does not touch it in this
			// case.
			info0.FindChild("myguild").GetComponent<UILabel>().color = Color.red;
			info0.FindChild("myguild").GetComponent<UILabel>().text = LangData.Get("Text_269");
			info0.FindChild("myguild").localPosition = new Vector3(9f, 11f, 0f);
			info0.FindChild("0").GetComponent<UILabel>().text = string.Empty;
			info0.FindChild("1").GetComponent<UILabel>().text = string.Empty;
			info0.FindChild("Label0").GetComponent<UILabel>().text = string.Empty;
			info0.FindChild("Label1").GetComponent<UILabel>().text = string.Empty;
			Top.FindChild("leagueInfoBtn").GetComponent<UIButton>().isEnabled = false;
			guildBtnText.text = LangData.Get("Text_270");
			guildBtn.isEnabled = true;
			Top.FindChild("guildMgrBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_267");
			guildinfo.gameObject.SetActive(false);
			info1.FindChild("RankNotice").GetComponent<UILabel>().text = string.Empty;
			// For all four rows, s0 is shown, s1 is hidden and the rank labels are cleared, which
			// differs from the member layout where only the league's row uses s0.
			row0.FindChild("s0").gameObject.SetActive(true);
			row0.FindChild("s1").gameObject.SetActive(false);
			row0.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row0.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row1.FindChild("s0").gameObject.SetActive(true);
			row1.FindChild("s1").gameObject.SetActive(false);
			row1.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row1.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row2.FindChild("s0").gameObject.SetActive(true);
			row2.FindChild("s1").gameObject.SetActive(false);
			row2.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row2.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row3.FindChild("s0").gameObject.SetActive(true);
			row3.FindChild("s1").gameObject.SetActive(false);
			row3.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row3.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
		}
		// Season and event date lines are filled for members and non-members alike.
		gInfo.FindChild("0").GetComponent<UILabel>().text = LangData.Get("Text_271") + SingletonMono<Managers>.I.UserInfo.SeasonIndex + LangData.Get("Text_272");
		TimeEventManager.DailyEventDate eventDate = SingletonMono<Managers>.I.TimeEvent.GetEventDate(TimeEventManager.DailyEventCategory.GuildBattle);
		gInfo.FindChild("1").GetComponent<UILabel>().text = eventDate.ToString();
		NoticeData();
	}

	/// <summary>
	/// When the battle reward popup is open, this closes only the popup and returns false.
	/// Otherwise it returns true without changing anything.
	/// </summary>
	public bool Back()
	{
		if (UIGuildBattleReward.GetActive())
		{
			UIGuildBattleReward.SetActive(false, null);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Public, so the notice text can be refreshed without rebuilding the screen. Members get
	/// Text_273 in both L0 and L00 and an empty notguild label. Non-members get only the notguild
	/// text. L1 and L11 are cleared in both cases.
	/// </summary>
	public void NoticeData()
	{
		if (SingletonMono<Managers>.I.UserInfo.IsGuild)
		{
			Notice.FindChild("L0").GetComponent<UILabel>().text = LangData.Get("Text_273");
			Notice.FindChild("L00").GetComponent<UILabel>().text = LangData.Get("Text_273");
			Notice.FindChild("L1").GetComponent<UILabel>().text = string.Empty;
			Notice.FindChild("L11").GetComponent<UILabel>().text = string.Empty;
			Notice.FindChild("notguild").GetComponent<UILabel>().text = string.Empty;
		}
		else
		{
			Notice.FindChild("L0").GetComponent<UILabel>().text = string.Empty;
			Notice.FindChild("L00").GetComponent<UILabel>().text = string.Empty;
			Notice.FindChild("L1").GetComponent<UILabel>().text = string.Empty;
			Notice.FindChild("L11").GetComponent<UILabel>().text = string.Empty;
			Notice.FindChild("notguild").GetComponent<UILabel>().text = LangData.Get("Text_274");
		}
	}

	/// <summary>
	/// The sender is matched by its GameObject name, so renaming "info1", "leagueInfoBtn", "Btn" or
	/// "guildMgrBtn" in the prefab stops its branch from running.
	/// </summary>
	public void OnBtnClick(GameObject obj)
	{
		if (obj.name.Equals("info1"))
		{
			Debug.Log("info1 Click!!!!");
			// Sets this flag on the UI manager before requesting the guild ranking for league One
			// with argument 1.
			CFunc.GetUICM().IsDefaultRankingList = true;
			SingletonMono<Managers>.I.Web.SendRankguild(GuildManager.LeagueType.One, 1);
		}
		else if (obj.name.Equals("leagueInfoBtn"))
		{
			SingletonMono<Managers>.I.Web.SendRecordseasonguildwar();
		}
		else if (obj.name.Equals("Btn"))
		{
			// For non-members, the main button shows the guild list. It switches to the GuildList
			// UI when CheckGetGuildList returns true, and otherwise sends a request for the
			// recommended list. It then returns so that the battle logic below is skipped.
			if (!SingletonMono<Managers>.I.UserInfo.IsGuild)
			{
				if (SingletonMono<Managers>.I.Guild.CheckGetGuildList())
				{
					CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildList, EUtil.MainUIMode.TopMenu);
				}
				else
				{
					SingletonMono<Managers>.I.Web.SendGuildList(EUtil.GetGuildListType.Recommend);
				}
				return;
			}
			// Members: RewardTime requests the war reward. Any other state except None asks for
			// war info while EnemyGuild is null, and for war user info once it is set. None sends
			// nothing.
			TimeEventManager.DailyTimeStateType stateEvent = SingletonMono<Managers>.I.TimeEvent.GetStateEvent(TimeEventManager.DailyEventCategory.GuildBattle);
			if (stateEvent == TimeEventManager.DailyTimeStateType.RewardTime)
			{
				SingletonMono<Managers>.I.Web.SendRewardGuildWar();
			}
			else if (stateEvent != TimeEventManager.DailyTimeStateType.None)
			{
				if (SingletonMono<Managers>.I.Guild.EnemyGuild == null)
				{
					SingletonMono<Managers>.I.Web.SendGuildWarInfo();
				}
				else
				{
					SingletonMono<Managers>.I.Web.SendGuildWarUserInfo();
				}
			}
		}
		else if (obj.name.Equals("guildMgrBtn"))
		{
			// Non-members get the same guild list path as the main button. Members open the
			// GuildInfo UI for their own guild, with SelectGuild and gType set first.
			if (!SingletonMono<Managers>.I.UserInfo.IsGuild)
			{
				if (SingletonMono<Managers>.I.Guild.CheckGetGuildList())
				{
					CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildList, EUtil.MainUIMode.TopMenu);
				}
				else
				{
					SingletonMono<Managers>.I.Web.SendGuildList(EUtil.GetGuildListType.Recommend);
				}
			}
			else
			{
				CFunc.GetUICM().SelectGuild = SingletonMono<Managers>.I.UserInfo.GuildIndex;
				CFunc.GetUICM().gType = EUtil.GetGuildType.My;
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildInfo, EUtil.MainUIMode.TopMenu);
			}
		}
	}

	/// <summary>
	/// Chooses which of the four rows under info1 shows the rank from MyGuild.League: Zero uses row
	/// 0, One uses row 1, Two uses row 2, and Three uses row 3. Any other league value also uses
	/// row 3. On the chosen row, s0 is shown, s1 is hidden, and CurrentRank and Text_275 are
	/// written to its rank labels. Every other row has s1 shown and its labels cleared.
	/// </summary>
	private void SetLeagueAndRank()
	{
		Transform row0 = info1.FindChild("0");
		Transform row1 = info1.FindChild("1");
		Transform row2 = info1.FindChild("2");
		Transform row3 = info1.FindChild("3");
		if (SingletonMono<Managers>.I.Guild.MyGuild.League == GuildManager.LeagueType.Zero)
		{
			row0.FindChild("s0").gameObject.SetActive(true);
			row0.FindChild("s1").gameObject.SetActive(false);
			row0.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.MyGuild.CurrentRank.ToString();
			row0.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = LangData.Get("Text_275");
			row1.FindChild("s0").gameObject.SetActive(false);
			row1.FindChild("s1").gameObject.SetActive(true);
			row1.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row1.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row2.FindChild("s0").gameObject.SetActive(false);
			row2.FindChild("s1").gameObject.SetActive(true);
			row2.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row2.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row3.FindChild("s0").gameObject.SetActive(false);
			row3.FindChild("s1").gameObject.SetActive(true);
			row3.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row3.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
		}
		else if (SingletonMono<Managers>.I.Guild.MyGuild.League == GuildManager.LeagueType.One)
		{
			row0.FindChild("s0").gameObject.SetActive(false);
			row0.FindChild("s1").gameObject.SetActive(true);
			row0.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row0.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row1.FindChild("s0").gameObject.SetActive(true);
			row1.FindChild("s1").gameObject.SetActive(false);
			row1.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.MyGuild.CurrentRank.ToString();
			row1.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = LangData.Get("Text_275");
			row2.FindChild("s0").gameObject.SetActive(false);
			row2.FindChild("s1").gameObject.SetActive(true);
			row2.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row2.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row3.FindChild("s0").gameObject.SetActive(false);
			row3.FindChild("s1").gameObject.SetActive(true);
			row3.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row3.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
		}
		else if (SingletonMono<Managers>.I.Guild.MyGuild.League == GuildManager.LeagueType.Two)
		{
			row0.FindChild("s0").gameObject.SetActive(false);
			row0.FindChild("s1").gameObject.SetActive(true);
			row0.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row0.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row1.FindChild("s0").gameObject.SetActive(false);
			row1.FindChild("s1").gameObject.SetActive(true);
			row1.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row1.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row2.FindChild("s0").gameObject.SetActive(true);
			row2.FindChild("s1").gameObject.SetActive(false);
			row2.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.MyGuild.CurrentRank.ToString();
			row2.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = LangData.Get("Text_275");
			row3.FindChild("s0").gameObject.SetActive(false);
			row3.FindChild("s1").gameObject.SetActive(true);
			row3.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row3.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
		}
		else if (SingletonMono<Managers>.I.Guild.MyGuild.League == GuildManager.LeagueType.Three)
		{
			row0.FindChild("s0").gameObject.SetActive(false);
			row0.FindChild("s1").gameObject.SetActive(true);
			row0.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row0.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row1.FindChild("s0").gameObject.SetActive(false);
			row1.FindChild("s1").gameObject.SetActive(true);
			row1.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row1.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row2.FindChild("s0").gameObject.SetActive(false);
			row2.FindChild("s1").gameObject.SetActive(true);
			row2.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row2.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row3.FindChild("s0").gameObject.SetActive(true);
			row3.FindChild("s1").gameObject.SetActive(false);
			row3.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.MyGuild.CurrentRank.ToString();
			row3.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = LangData.Get("Text_275");
		}
		else
		{
			row0.FindChild("s0").gameObject.SetActive(false);
			row0.FindChild("s1").gameObject.SetActive(true);
			row0.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row0.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row1.FindChild("s0").gameObject.SetActive(false);
			row1.FindChild("s1").gameObject.SetActive(true);
			row1.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row1.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row2.FindChild("s0").gameObject.SetActive(false);
			row2.FindChild("s1").gameObject.SetActive(true);
			row2.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = string.Empty;
			row2.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = string.Empty;
			row3.FindChild("s0").gameObject.SetActive(true);
			row3.FindChild("s1").gameObject.SetActive(false);
			row3.FindChild("rank").FindChild("0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.MyGuild.CurrentRank.ToString();
			row3.FindChild("rank").FindChild("1").GetComponent<UILabel>().text = LangData.Get("Text_275");
		}
	}
}
