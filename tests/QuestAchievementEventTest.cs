using System.Linq;
using Xunit;

// Quests, achievements, events and attendance, notices and being kicked.
public class QuestAchievementEventTest
{
	// A known player of level 14 on quest 4 (make a friend), with two heroes in team 0, logs in on the third day of attendance (rollbook).
	static void ToVillage(string rollBook = "RollBookInfo:{\"ConnectionCount\":2,\"IsGetGift\":0}", bool banner = false)
	{
		// Start comes first and Banner is set before the login, because the banner test finds the
		// banner already open once the Village has loaded.
		Game.Start();
		// The banner of the shipped Event_Banner row (the package shop, selling product 1) stays open when asked for.
		Game.Banner = banner;
		// The 5000 gold is the base the other numbers build on: 5500 after the achievement reward
		// of 500, then 6500 after the quest's 1000. The error tests expect QuestNum 4 and this
		// gold unchanged.
		Game.Login(77, 14, 5000, 100, "Exp:300,QuestNum:4,LeagueRank:10,Nation:0,CurrentMasterSkillPoint:2," + Game.Pieces(3, 1) + rollBook,
			Game.HeroList(new[] { Game.Hero(501, 1, 5), Game.Hero(502, 5, 3) }, Game.Team(0, 501, 501, 502)), Game.TownState(), "frames 30");
		Assert.Equal("Village", UnityEngine.Application.loadedLevelName);
	}

	/// <summary>
	/// One RecommendList entry for the friendlist answer; only the account id and nickname vary
	/// between entries.
	/// </summary>
	static string Recommend(int id, string nick) => "{\"SelectMasterIndex\":1,\"AccountID\":" + id + ",\"UserLevel\":10,\"NickName\":\"" + nick
		+ "\",\"LastConnectTime\":10005,\"RemainTime\":0,\"Nation\":1,\"DuelScore\":1000,\"ReputationPoint\":10,\"IsGuild\":0}";

	[Fact]
	public void AttendanceAchievementsAndAFriendQuestRunThroughTheVillage()
	{
		ToVillage();
		// The attendance opens first: 28 days of Event_OrdinaryAttendanceReward, the two days before today checked, today checked after its effect.
		Assert.Equal(string.Format(LangData.Get("Text_946"), 4), Game.Label("UIEventPopup/tDaily/Week3/Label"));
		Assert.Equal("10", Game.Label("UIEventPopup/tDaily/Week0/Reward1/Value"));
		Assert.Equal("x10", Game.Label("UIEventPopup/tDaily/Week0/Reward3/Value"));
		Assert.Equal("28000", Game.Label("UIEventPopup/tDaily/Week3/Reward6/Value"));
		// With ConnectionCount 2, Reward1 and Reward2 of the first week are checked. Reward3 is
		// today and stays unchecked within these frames because it is checked only after its
		// effect.
		Assert.True(Host.Find("UIEventPopup/tDaily/Week0/Reward2/Check").activeSelf);
		Assert.False(Host.Find("UIEventPopup/tDaily/Week0/Reward3/Check").activeSelf);
		// The notices of Event_NoticeData, timed from the server's date.
		Game.Run("click UIEventPopup/NoticeTab", "click UIEventPopup/pPanel/2", "frames 2");
		Assert.Equal(LangData.Get("Notice_Title_2"), Game.Label("UIEventPopup/tNotice/title"));
		// The date label puts two numbers with Text_808 and Text_809 into the Text_1306 format.
		// The numbers come from the notice row and the server's date.
		Assert.Equal(string.Format(LangData.Get("Text_1306"), "20" + LangData.Get("Text_808") + " 11" + LangData.Get("Text_809")), Game.Label("UIEventPopup/tNotice/date"));
		Assert.Equal(LangData.Get("Text_944"), Game.Label("UIEventPopup/pPanel/2/Label2"));
		Game.Run("click UIEventPopup/CloseBtn", "frames 2");
		// IsGetGift 0 in the rollbook; viewing and closing the popup does not mark the gift as
		// received.
		Assert.False(Managers.I.UserInfo.RecvDailyEventGift);

		// An achievement done pops up; its list shows the server's counts, and the reward is asked for.
		Game.Run("server changeachievement {\"e\":0,\"ChangeAchievement\":[{\"AchievementIndex\":3,\"Count\":2,\"IsReward\":0},{\"AchievementIndex\":1,\"Count\":3,\"IsReward\":0}]}", "frames 20");
		Assert.Equal(LangData.Get("Achieve_Name_1"), Game.Label("UIAssignmentPopup/main/UIAssignmentItem/Title"));
		Game.Run("click UIAssignmentPopup/main/yes", "frames 5");
		Assert.Equal("(3 / 3)", Game.Label("UIAssignment/Top/ScrollView/Grid/1/ProgressBar/Label"));
		Assert.Equal(string.Format(LangData.Get("Achieve_Desc_3"), 5), Game.Label("UIAssignment/Top/ScrollView/Grid/3/Desc"));
		Assert.Equal("(2 / 5)", Game.Label("UIAssignment/Top/ScrollView/Grid/3/ProgressBar/Label"));
		// The all-clear count is still 0 because no reward has been taken yet.
		Assert.Equal("(0 / 1)", Game.Label("UIAssignment/Top/AllClear/RewardCount"));
		// Google Play is not signed in: its achievements button stays hidden.
		Assert.False(Host.Find("UIAssignment/Bottom").activeSelf);
		Game.Run("click UIAssignment/Top/ScrollView/Grid/1/RewradBtn");
		// The arguments are the account and the achievement index.
		Assert.Equal("{\"pN\":\"rewardachievement\",\"arg\":[77,1]}", Game.LastEmit());
		// The new total of 5500 in ChangeList equals the login's 5000 plus the reward's 500.
		Game.Run("server rewardachievement {\"e\":0,\"AchievementIndex\":1,\"RewardList\":[{\"Type\":0,\"SubIndex\":0,\"Value\":500,\"ReceiveType\":0}],\"ChangeList\":[{\"Type\":0,\"Gold\":5500}]}", "frames 20");
		// Once rewarded, the row is covered with Text_532.
		Assert.Equal(LangData.Get("Text_532"), Game.Label("UIAssignment/Top/ScrollView/Grid/1/Cover/Label"));
		Assert.Equal(5500, Managers.I.UserInfo.Gold);
		Game.Run("click UIRewardPopup/ConfirmBtn", "click UIAssignment/Top/TabWeek", "frames 2");
		Assert.Equal(LangData.Get("Achieve_Name_4"), Game.Label("UIAssignment/Top/ScrollView/Grid/4/Title"));
		Assert.Equal("(0 / 10)", Game.Label("UIAssignment/Top/ScrollView/Grid/4/ProgressBar/Label"));

		// Quest 4 asks for a friend: the friend request ends it, back in the Village the NPC reports it to the server.
		Game.Run("click BackBtn", "frames 5", "click Village/Quests/4", "frames 30");
		Assert.Equal(LangData.Get("1031"), Game.Label("UITalk/Subject"));
		Assert.Equal("1000", Game.Label("UITalk/gold/Result"));
		Game.Run("click UITalk/NextBtn", "click UITalk/YesBtn", "frames 30");
		Assert.Equal("{\"pN\":\"friendlist\",\"arg\":[77]}", Game.LastEmit());
		// Sending a request to the first recommendation and going back to the Village is enough
		// for the quest to be reported.
		Game.Run("server friendlist {\"e\":0,\"IsDelFriend\":1,\"FriendList\":[],\"RequestList\":[],\"RecommendList\":[" + Recommend(31, "Frank") + "," + Recommend(32, "Grace") + "]}",
			"frames 5", "click RecommendScrollView/Grid/0/RecommendBtns/RequestBtn", "frames 5", "click BackBtn", "frames 60");
		// The arguments are the account, the quest and false.
		Assert.Equal("{\"pN\":\"endquest\",\"arg\":[77,4,false]}", Game.LastEmit());
		// Info sets QuestNum to 3 as given, even though it is below the previous 4; the Village
		// then offers quest 3.
		Game.Run("server endquest {\"e\":0,\"ChangeExp\":[{\"UserLevel\":15,\"Exp\":10,\"IsLevelUp\":1,\"AddExp\":900}],"
			+ "\"RewardList\":[{\"Type\":1,\"SubIndex\":0,\"Value\":10,\"ReceiveType\":0},{\"Type\":0,\"SubIndex\":0,\"Value\":1000,\"ReceiveType\":0}],"
			+ "\"ChangeList\":[{\"Type\":1,\"Ohoo\":110},{\"Type\":0,\"Gold\":6500}],\"Info\":[{\"QuestNum\":3,\"CurrentMasterSkillPoint\":3,\"IsAllClear\":0}]}", "frames 5");
		Assert.Equal(LangData.Get("1033"), Game.Label("UITalk/Subject"));
		Game.Run("click UITalk/ConfirmBtn", "frames 10");
		Assert.Equal("10", Game.Label("UIQuestResult/ohoo/Result"));
		Assert.Equal("1000", Game.Label("UIQuestResult/gold/Result"));
		Assert.Equal(3, Managers.I.UserInfo.QuestNum);
		Assert.Equal(6500, Managers.I.UserInfo.Gold);
		// Reaching level 15 (a fifth level) asks for a review once the result closes.
		Game.Run("click UIQuestResult/btn", "frames 60");
		Assert.True(UIReviewPopup.GetActive());
		Assert.NotNull(Host.Find("Village/Quests/3"));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// The server's notices go to the chat line; a kick shows its popup only to the kicked account; goldapply sets the gold.
	[Fact]
	public void NoticesGoToTheChatAndAKickShowsItsPopup()
	{
		// No RollBookInfo is given in the login string.
		ToVillage("");
		Game.Run("server notice {\"e\":0,\"Note\":\"Maintenance at six\"}", "frames 2");
		Assert.Equal(LangData.Get("Text_977") + " Maintenance at six", Game.Label("Village/topChat/LastChatbg/Label"));
		Game.Run("server notice {\"e\":1,\"Note\":\"ignored\"}", "server notice_hero {\"e\":0,\"NickName\":\"Alice\",\"MobIndex\":5}", "frames 2");
		MobData.MobInfo mob = MobData.I.GetMobInfo(5).Value;
		// The hero notice is built from the nickname and from the MobData rating and name of
		// MobIndex 5.
		Assert.Equal(LangData.Get("Text_977") + " " + string.Format(LangData.Get("Text_853"), "Alice", mob.Rating, LangData.Get(mob.Name)), Game.Label("Village/topChat/LastChatbg/Label"));
		Game.Run("server goldapply {\"e\":0,\"d\":{\"gold\":7000}}", "frames 2");
		// The gold in the HUD is shown with a thousands separator.
		Assert.Equal("7,000", Game.Label("TopInfos/GoldCount/Label"));
		// This kick names account 78, not the logged-in 77, so no popup opens.
		Game.Run("server kick {\"AccountID\":78,\"Reason\":2}", "frames 2");
		Assert.False(UIKickPopup.GetActive());
		Game.Run("server kick {\"AccountID\":77,\"Reason\":2}", "frames 2");
		Assert.Equal(LangData.Get("Text_1237"), Game.Label("UIKickPopup/Label2"));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// A banner comes before the attendance: it asks the limited products, "hide for today" keeps its index for the day, closing it opens the attendance.
	[Fact]
	public void BannerComesBeforeTheAttendance()
	{
		ToVillage(banner: true);
		Assert.True(UIBanner.GetActive());
		Assert.False(UIEventPopup.GetActive());
		// The banner's first request is the limited product list.
		Assert.Equal("{\"pN\":\"limitproductlist\",\"arg\":[77]}", Game.LastEmit());
		Game.Run("server limitproductlist {\"e\":0,\"Product_LimitList\":[]}", "frames 10");
		Assert.Equal(LangData.Get("Text_826"), Game.Label("UIBanner/main/CheckBox/Label"));
		Assert.Equal("BUY", Game.Label("UIBanner/main/BuyNow/Currency"));
		// Ticking the box before closing stores the banner's index for the day. Closing the banner
		// is what opens the attendance.
		Game.Run("click UIBanner/main/CheckBox", "click UIBanner/CloseBtn", "frames 5");
		Assert.False(UIBanner.GetActive());
		Assert.True(UIEventPopup.GetActive());
		// BannerTimes holds a date object keyed by the banner index, here "1".
		Assert.Contains("\"1\":{\"year\":", UnityEngine.PlayerPrefs.GetString("BannerTimes"));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// The enchant menu's help button opens the question popup (prefab UIQustionPopup) that explains the four menus.
	[Fact]
	public void EnchantHelpOpensTheQuestionPopup()
	{
		ToVillage("");
		Game.Run("click TraningBtn VillageBtnClick", "frames 10", "click DeckChangeBtn OnButtonClick", "click DeckChangeBtn OnButtonClick", "click Team1Btn OnButtonClick",
			"frames 10", "click 501", "frames 5", "click UICardInfos/EnchantBtn", "frames 5", "click UICardEnchantMenu/HelpBtn OnButtonClick", "frames 2");
		// The labels are found under the prefab name UIQustionPopup, while the popup class checked
		// below is UIQuestionPopup.
		Assert.Equal(LangData.Get("Text_89"), Game.Label("UIQustionPopup/Label0"));
		Assert.Equal(LangData.Get("Text_954"), Game.Label("UIQustionPopup/Label04"));
		Game.Run("click UIQustionPopup/yes", "frames 2");
		Assert.False(UIQuestionPopup.GetActive());
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// A server answer with e not 0 shows the game's error popup and changes nothing.
	[Theory]
	[InlineData("endquest")]
	[InlineData("questclear")]
	[InlineData("goldapply")]
	[InlineData("changeachievement")]
	[InlineData("rewardachievement")]
	[InlineData("eventinfo")]
	public void ServerErrorShowsTheErrorPopup(string ev)
	{
		ToVillage("");
		// Code 100003 is shown through LangData.GetError.
		Game.Run("server " + ev + " {\"e\":100003}", "frames 5");
		Assert.True(UIPopup.GetActive());
		Assert.Equal(LangData.GetError("100003"), Game.Label("UIPopup/Label2"));
		// The quest and gold from the login are unchanged by the failed answer.
		Assert.Equal(4, Managers.I.UserInfo.QuestNum);
		Assert.Equal(5000, Managers.I.UserInfo.Gold);
		Assert.False(UIAssignmentPopup.GetActive());
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}
}
