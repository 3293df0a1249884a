/*
 * Drives the game through its guild screens by feeding scripted clicks, typed text, frame steps
 * and canned server answers into Game.Run, then checks the requests the game emits, the label
 * texts and the managers' state. Guild, User and War build JSON records by string concatenation,
 * and Events builds the battle schedule. GuildButton brings account 7 into the Village and taps
 * the guild button. MyGuild then adds GuildState's answers, so a test starts with Hero7 leading
 * guild 5. Each server answer must follow the request it answers, and each test checks that
 * request with LastEmit before sending the answer.
 */
using System.Linq;
using Xunit;

public class GuildTest
{
	/// <summary>
	/// Builds one guild record in which only the arguments vary. MaxUser is fixed at 20, so users
	/// 12 shows as "12/20". MarkA 1, MarkB 2, JoinCondition 100 and Note "Welcome" come back
	/// unchanged in the changeguildinfo request that the leader test checks.
	/// </summary>
	static string Guild(int index, string name, int users, int join, int master, int league, int rank, int power) =>
		"{\"Index\":" + index + ",\"Name\":\"" + name + "\",\"MarkA\":1,\"MarkB\":2,\"Nation\":1,\"Level\":3,\"CurrentUser\":" + users + ",\"MaxUser\":20,\"JoinConditionType\":" + join
		+ ",\"JoinCondition\":100,\"BeforeSeasonLeague\":1,\"BeforeSeasonRank\":4,\"BeforeSeasonScore\":100,\"NationWarScore\":50,\"Note\":\"Welcome\",\"CreateTime\":\"2026-11-01\",\"MasterAccountID\":" + master
		+ ",\"League\":" + league + ",\"CurrentRank\":" + rank + ",\"BeforeRank\":4,\"WarWinCount\":2,\"WarLoseCount\":1,\"WarWinScore\":30,\"GuildPower\":" + power + "}";

	/// <summary>
	/// TotalWin is derived by integer division. For example, score 300 gives 300 / 40 = 7 and score
	/// 50 gives 1. The tests pass grade 3 for a leader, 2 for Alice and 0 for Bob.
	/// </summary>
	static string User(int id, int guild, int grade, int level, string nick, int score) =>
		"{\"AccountID\":" + id + ",\"GuildIndex\":" + guild + ",\"Nation\":1,\"Grade\":" + grade + ",\"Level\":" + level + ",\"TotalWin\":" + (score / 40) + ",\"TotalLose\":1,\"Contribution\":10,\"NickName\":\""
		+ nick + "\",\"JoinTime\":\"2026-11-02\",\"IsNew\":0,\"Tier\":1,\"PrivateScore\":" + score + "}";

	/// <summary>
	/// One member's war record. Blind is that member's BlindIndex, target is the account they face,
	/// and attacks is the AttackCount that the lobby shows.
	/// </summary>
	static string War(int id, int blind, int target, int attacks) =>
		"{\"AccountID\":" + id + ",\"IsJoinWar\":1,\"IsWarOfAttack\":0,\"IsWarOfDefense\":0,\"AttackCount\":" + attacks + ",\"WinOfAttack\":0,\"LoseOfAttack\":0,\"WinOfDefense\":0,\"LoseOfDefense\":0,"
		+ "\"BlindIndex\":" + blind + ",\"TargetAccountID\":" + target + ",\"SelectMasterIndex\":1,\"AttackResultID1\":0,\"AttackResultID2\":0,\"Result1\":0,\"Result2\":0}";

	// The guild battle season of December; state 2 (play time) or 4 (reward time) all day.
	static string Events(int state) => "{\"e\":0,\"dateinfo\":[{\"Index\":1,\"EventType\":1,\"Weekly\":1,\"StartDate\":\"2026-12-01 00:00:00\",\"EndDate\":\"2026-12-31 23:59:59\"}],"
		+ "\"timeinfo\":[{\"EventType\":1,\"Type\":" + state + ",\"StartTime\":\"00:00:00\",\"EndTime\":\"23:59:59\"}]}";

	// A known player (level 15) reaches the Village, the server tells the guild battle's days and the player taps the Village's guild button.
	static void GuildButton(int gold = 1000, int state = 2)
	{
		// Account 7 is the first argument of nearly every request checked later. The leaveguild
		// kick request is the exception, because it starts with the kicked account.
		Game.ToVillage(7, 15, gold, 0, "FConnect:\"2026-12-01\",LConnect:\"2026-12-10\",QuestNum:0,Nation:0,MaxMasterSkillPoint:0", "{\"d\":[],\"dd\":[]}",
			"server eventinfo " + Events(state), "click GuildBtn VillageBtnClick", "frames 3");
		// The guild button only sends guildstate, so every caller must answer that request next.
		Assert.Equal("{\"pN\":\"guildstate\",\"arg\":[7]}", Game.LastEmit());
	}

	// Hero7 leads Dragons (Alice its joint leader, Bob a scout).
	static void MyGuild(int state = 2)
	{
		GuildButton(1000, state);
		// Because Guild's master argument is 7 and Hero7's grade is 3, the player comes out as the
		// guild's master.
		GuildState();
	}

	// The server's answers to guildstate and to the getguildinfo that follows it.
	static void GuildState()
	{
		// The answer's GuildIndex 5 and CurrentRound 4 reappear as getguildinfo's arguments
		// [7,5,4].
		Game.Run("server guildstate {\"e\":0,\"d\":[{\"IsGuild\":1,\"GuildIndex\":5,\"SeasonIndex\":3,\"TotalRound\":10,\"CurrentRound\":4}]}");
		Assert.Equal("{\"pN\":\"getguildinfo\",\"arg\":[7,5,4]}", Game.LastEmit());
		// The three users are the guild's members: Hero7 (grade 3), Alice (grade 2) and Bob (grade
		// 0).
		Game.Run("server getguildinfo {\"e\":0,\"type\":4,\"dd\":[" + Guild(5, "Dragons", 12, 1, 7, 1, 3, 900) + "],\"ddd\":[" + User(7, 5, 3, 15, "Hero7", 300) + ","
			+ User(11, 5, 2, 12, "Alice", 200) + "," + User(12, 5, 0, 8, "Bob", 50) + "]}", "frames 3");
	}

	// A player without a guild opens the guild, the recommended list, searches a guild, looks at it and asks to join it.
	[Fact]
	public void PlayerFindsAGuildAndAsksToJoin()
	{
		GuildButton();
		// The exception count is taken after the login, so only exceptions raised by the guild
		// steps can fail the final check.
		int errors = UnityEngine.Engine.Exceptions.Count;
		// IsGuild 0 makes the guild screen show the no-guild view.
		Game.Run("server guildstate {\"e\":0,\"d\":[{\"IsGuild\":0,\"GuildIndex\":0,\"SeasonIndex\":3,\"TotalRound\":10,\"CurrentRound\":4}]}", "frames 2");
		Assert.Equal(LangData.Get("Text_269"), Game.Label("UIGuild/Top/info0/myguild"));
		// The label is the text Text_271 followed by SeasonIndex 3.
		Assert.Equal(LangData.Get("Text_271") + "3", Game.Label("UIGuild/Middle/ginfo/0"));
		// The dates come from the Events dateinfo range, shown with dots in place of dashes.
		Assert.Equal("2026.12.01 ~ 2026.12.31", Game.Label("UIGuild/Middle/ginfo/1"));
		Game.Run("click UIGuild/Bottom/Btn");
		Assert.Equal("{\"pN\":\"getguildlist\",\"arg\":[7,0]}", Game.LastEmit());
		// Dragons and Wolves arrive in this order, and the rows are named after their guild index.
		Game.Run("server getguildlist {\"e\":0,\"type\":0,\"d\":[" + Guild(5, "Dragons", 12, 1, 11, 1, 3, 900) + "," + Guild(6, "Wolves", 7, 2, 12, 2, 1, 700) + "]}", "frames 3");
		Assert.Equal(new[] { "Dragons", "Wolves" }, Managers.I.Guild.Guilds.Select(g => g.Name));
		Assert.Equal("12/20", Game.Label("UIGuildlist/pPanel/5/count"));
		// Wolves has JoinConditionType 2, and its row shows the Accept join string.
		Assert.Equal(Managers.I.Guild.GetGuildJoinString(GuildManager.JoinType.Accept), Game.Label("UIGuildlist/pPanel/6/isAccept"));
		// The sprite name ends in 2, matching Wolves' League value of 2 rather than its
		// CurrentRank of 1.
		Assert.Equal("new_guild_rank2", Host.Find("UIGuildlist/pPanel/6/rMark").GetComponent<UISprite>().spriteName);

		Game.Run("type NickInput@OnInputChange Wol", "click sBtn OnsBtnClick");
		// The typed text "Wol" is the second argument. The values after it are fixed ones the test
		// does not vary.
		Assert.Equal("{\"pN\":\"searchguild\",\"arg\":[7,\"Wol\",0,0,0,0,0,3]}", Game.LastEmit());
		Game.Run("server searchguild {\"e\":0,\"type\":3,\"d\":[" + Guild(6, "Wolves", 7, 2, 12, 2, 1, 700) + "],\"dd\":[" + User(12, 6, 3, 20, "Carol", 400) + "]}", "frames 3");
		// After the search the grid holds only guild 6's row, so the earlier list rows are gone.
		Assert.Equal(new[] { "6" }, Host.Find("UIGuildlist/pPanel").GetComponentInChildren<UIGrid>().transform.Cast<UnityEngine.Transform>().Select(t => t.name));
		Game.Run("click UIGuildlist/pPanel/6", "frames 3");
		Assert.Equal("Wolves", Game.Label("UIGuildInfo/Top/Info/name"));
		// The counts in this line all come from Guild's fixed JSON fields, joined with their text
		// labels.
		Assert.Equal("4" + LangData.Get("Text_302") + "2" + LangData.Get("Text_263") + "1" + LangData.Get("Text_304") + "1" + LangData.Get("Text_306"), Game.Label("UIGuildInfo/Top/Info/cPoint1"));
		Assert.Equal(LangData.Get("Text_321"), Game.Label("UIGuildInfo/Top/gBtn/Label"));
		Game.Run("click gBtn");
		// Tapping the join button first asks for confirmation; joinguild is only sent after the
		// yes button.
		Assert.Equal(LangData.Get("Text_333"), Game.Popup());
		Game.Run("click UIPopup/yes");
		Assert.Equal("{\"pN\":\"joinguild\",\"arg\":[7,6]}", Game.LastEmit());
		Game.Run("server joinguild {\"e\":0,\"d\":[{\"result\":1,\"guildindex\":6,\"joinconditiontype\":2}]}");
		// The answer sets GuildIndex to 6 while IsGuild stays false.
		Assert.Equal(6, Managers.I.UserInfo.GuildIndex);
		Assert.False(Managers.I.UserInfo.IsGuild);
		// Equal counts mean the guild steps raised no new engine exceptions.
		Assert.Equal(errors, UnityEngine.Engine.Exceptions.Count);
	}

	// The leader sees the guild and its members, promotes and kicks a member and accepts a join request.
	[Fact]
	public void LeaderManagesTheMembers()
	{
		MyGuild();
		int errors = UnityEngine.Engine.Exceptions.Count;
		Assert.Equal(LangData.Get("Text_259") + "6" + LangData.Get("Text_260"), Game.Label("UIGuild/Top/info0/myguild"));
		// CurrentRound 4 and TotalRound 10 come from the guildstate answer.
		Assert.Equal("4" + LangData.Get("Text_264") + "10" + LangData.Get("Text_265"), Game.Label("UIGuild/Top/info0/Label0"));
		Assert.Equal("12/20", Game.Label("UIGuild/Top/guildinfo/num"));
		// "3" is Dragons' CurrentRank.
		Assert.Equal("3", Game.Label("UIGuild/Top/info1/1/rank/0"));
		Game.Run("click UIGuild/Top/guildMgrBtn", "frames 3");
		// Bob has grade 0, and his row shows the Recon position string.
		Assert.Equal(Managers.I.Guild.GetGuildMyPositionString(GuildManager.GuildMyPosition.Recon), Game.Label("UIGuildInfo/pPanel/12/position"));
		Assert.Equal("Lv.12 Alice", Game.Label("UIGuildInfo/pPanel/11/name"));

		// Selecting Bob's row, tapping UpBtn and confirming asks for target 12 in guild 5 to get
		// grade 1.
		Game.Run("click pPanel/12", "click pPanel/12/UpBtn", "click UIPopup/yes");
		Assert.Equal("{\"pN\":\"appointguildgrade\",\"arg\":[7,12,5,1,1]}", Game.LastEmit());
		// The answer's targetgrade 1 for account 12 turns Bob's row into Elite. The key
		// "tagetaccountid" is spelled as the game reads it.
		Game.Run("server appointguildgrade {\"e\":0,\"type\":1,\"d\":[{\"guildindex\":5,\"accountid\":7,\"grade\":3,\"tagetaccountid\":12,\"targetgrade\":1}]}", "frames 3");
		Assert.Equal(Managers.I.Guild.GetGuildMyPositionString(GuildManager.GuildMyPosition.Elite), Game.Label("UIGuildInfo/pPanel/12/position"));
		Game.Run("click pPanel/12", "click pPanel/12/KickBtn");
		// The kick popup joins the member's nick, Text_336, a line break and Text_339.
		Assert.Equal("Bob " + LangData.Get("Text_336") + "\n" + LangData.Get("Text_339"), Game.Popup());
		Game.Run("click UIPopup/yes");
		// The kick request starts with the kicked account, 12, instead of the player's own
		// account.
		Assert.Equal("{\"pN\":\"leaveguild\",\"arg\":[12,5,1]}", Game.LastEmit());
		Game.Run("server leaveguild {\"e\":0,\"type\":1}", "frames 3");
		// Bob is removed from the member list, while Hero7 and Alice stay in their order.
		Assert.Equal(new[] { 7, 11 }, Managers.I.Guild.MyGuild._guildUsers.Select(u => u.AccountID));
		// The member count drops from 12 to 11.
		Assert.Equal("11/20", Game.Label("UIGuildInfo/Top/Info/userCnt"));

		Game.Run("click MgrBtn", "frames 3", "click newJoinBtn");
		Assert.Equal("{\"pN\":\"waitjoinlist\",\"arg\":[7,5]}", Game.LastEmit());
		Game.Run("server waitjoinlist {\"e\":0,\"dd\":[{\"GuildIndex\":5,\"AccountID\":21,\"NickName\":\"Dave\",\"Level\":6,\"PrivateScore\":40,\"RequestTime\":\"2026-12-09\"},"
			+ "{\"GuildIndex\":5,\"AccountID\":22,\"NickName\":\"Erin\",\"Level\":9,\"PrivateScore\":70,\"RequestTime\":\"2026-12-10\"}]}", "frames 3");
		// The waiting list's rows are named after each requester's AccountID.
		Assert.Equal("Lv.9 Erin", Game.Label("UIPopupDataList/pPanel/22/name"));
		Game.Run("click UIPopupDataList/yes");
		// Pressing yes with no row selected shows the Text_1041 popup and sends nothing.
		Assert.Equal(LangData.Get("Text_1041"), Game.Popup());
		Game.Run("click UIPopup/decide", "click UIPopupDataList/pPanel/21", "click UIPopupDataList/yes", "click UIPopup/decide");
		// Accepting Dave asks for account 21 in guild 5.
		Assert.Equal("{\"pN\":\"confirmguilduser\",\"arg\":[7,21,1,5]}", Game.LastEmit());
		Game.Run("server confirmguilduser {\"e\":0,\"d\":[{\"isjoin\":1}],\"dd\":[" + User(21, 5, 0, 6, "Dave", 40) + "]}", "frames 3");
		// Dave leaves the waiting list and Erin stays in it.
		Assert.Equal(new[] { 22 }, Managers.I.Guild.TempUsers.Select(u => u.AccountID));
		// Adding Dave brings the count back from 11 to 12.
		Assert.Equal(12, Managers.I.Guild.MyGuild.CurrentUser);
		Game.Run("click UIPopup/decide", "click UIPopupDataList/closeBtn", "frames 2", "click SaveBtn");
		Assert.Equal("{\"pN\":\"changeguildinfo\",\"arg\":[7,5,1,2,1,100,\"Welcome\"]}", Game.LastEmit());
		Game.Run("server changeguildinfo {\"e\":0}");
		Assert.Equal(LangData.Get("Text_377"), Game.Popup());
		// The leader hands the guild over to Alice.
		Game.Run("click UIPopup/decide", "click entrustBtn", "frames 2", "click UIPopupDataList/pPanel/11", "click UIPopupDataList/decide");
		// Handing over asks for account 11 to get grade 3 and the player to get grade 0.
		Assert.Equal("{\"pN\":\"appointguildgrade\",\"arg\":[7,11,5,3,0]}", Game.LastEmit());
		// The answer's own grades win over the request: the player gets grade 2 and Alice gets
		// grade 3.
		Game.Run("server appointguildgrade {\"e\":0,\"type\":0,\"d\":[{\"guildindex\":5,\"accountid\":7,\"grade\":2,\"tagetaccountid\":11,\"targetgrade\":3}]}");
		// With grade 2 the player's position becomes JointLeader.
		Assert.Equal(GuildManager.GuildMyPosition.JointLeader, Managers.I.Guild.GetGuildMyPosition());
		// Once the player no longer leads, the entrust button is hidden.
		Assert.False(Host.Find("UIGuildMgr/Top/CreateTop/entrustBtn").activeSelf);
		Assert.Equal(errors, UnityEngine.Engine.Exceptions.Count);
	}

	// In the battle time the guild button asks for the war; the battle lobby shows both guilds' scores and the battle log, the info tabs both guilds.
	[Fact]
	public void GuildBattleLobbyShowsTheWar()
	{
		MyGuild();
		int errors = UnityEngine.Engine.Exceptions.Count;
		// Because the event state is 2, the bottom button shows Text_254 and requests the war.
		Assert.Equal(LangData.Get("Text_254"), Game.Label("UIGuild/Bottom/Btn/Label"));
		Game.Run("click UIGuild/Bottom/Btn");
		Assert.Equal("{\"pN\":\"guildwarinfo\",\"arg\":[7,5]}", Game.LastEmit());
		// Sixty frames give the game time to load the battle lobby scene.
		Game.Run("server guildwarinfo {\"e\":0,\"enemyguild\":[" + Guild(8, "Tigers", 3, 1, 31, 1, 5, 800) + "],\"enemyguilduser\":[" + User(31, 8, 3, 14, "Ivan", 280) + ","
			+ User(32, 8, 0, 10, "Judy", 120) + "],\"mywaruserinfo\":[" + War(7, 0, 31, 2) + "," + War(11, 1, 32, 1) + "," + War(12, 2, 0, 2) + "],\"enemywaruserinfo\":["
			+ War(31, 1, 7, 2) + "," + War(32, 0, 11, 2) + "],\"score\":[{\"MyScore\":3,\"EnemyScore\":1}],\"guildgold\":[{\"MyGuildGold\":5000,\"EnemyGuildGold\":2000}]}", "frames 60");
		Assert.Equal("LobbyGuildBattle", UnityEngine.Application.loadedLevelName);
		// On entering the lobby, the game asks for the war's state log by itself.
		Assert.Equal("{\"pN\":\"stateguildwar\",\"arg\":[7,5,0]}", Game.LastEmit());
		// The enemy members come out in the reverse of the order the server sent them.
		Assert.Equal(new[] { "Judy", "Ivan" }, Managers.I.Guild.EnemyGuild._guildUsers.Select(u => u.NickName));
		Assert.Equal("3" + LangData.Get("Text_263"), Game.Label("UIGuildBattle/scoreBoard/MyGuild/Progress/Value"));
		Assert.Equal("Tigers", Game.Label("UIGuildBattle/scoreBoard/EnemyGuild/Name"));
		Assert.Equal("2000", Game.Label("UIGuildBattle/scoreBoard/EnemyGuild/Gold"));
		// "2" is Hero7's AttackCount from his War record.
		Assert.Equal("[FFFFFF] " + LangData.Get("Text_496") + " : 2", Game.Label("UIGuildBattle/myInfoBoard/State"));
		// Row 1 of the battle log shows StateIndex 2.
		Game.Run("server stateguildwar {\"e\":0,\"stateinfo\":[{\"StateIndex\":1,\"AttackGuildIndex\":5,\"AttackNickName\":\"Hero7\",\"DefenseGuildIndex\":8,\"DefenseNickName\":\"Ivan\",\"WinGuildIndex\":5,\"EndTime\":\"12:10\"},"
			+ "{\"StateIndex\":2,\"AttackGuildIndex\":8,\"AttackNickName\":\"Judy\",\"DefenseGuildIndex\":5,\"DefenseNickName\":\"Bob\",\"WinGuildIndex\":8,\"EndTime\":\"12:20\"}]}",
			"click scoreBoard/MyGuild", "frames 3");
		Assert.Equal(2, Managers.I.Guild.GetLastBattleStateIndex());
		// The row reads EndTime 12:20, defender Bob and attacker Judy. Because WinGuildIndex 8 is
		// not the player's guild 5, the result is in red as Text_310.
		Assert.Equal(string.Format(LangData.Get("Text_1207"), "12:20", "Bob", "Judy", LangData.Get("Text_1"), "[FF0000]" + LangData.Get("Text_310") + "[FFFFFF]"),
			Game.Label("UIGuildBattleInfo/List/1"));
		Game.Run("click UIGuildBattleInfo/EnemyGuildInfo", "frames 2");
		// The title is built from Tigers' Level 3, its name, and CurrentUser 3 over MaxUser 20.
		Assert.Equal("Lv.3 Tigers (3/20)", Game.Label("UIGuildBattleInfo/Title"));
		Assert.Equal("No.2 " + LangData.Get("Text_307"), Game.Label("UIGuildBattleInfo/List/1")); // Ivan, hidden (no defence lost) as in the lobby
		// The server starts the attack on Ivan: the game asks for his deck; a login elsewhere kicks the player out.
		Game.Run("server startattackguild {\"e\":0,\"result\":[{\"TargetAccountID\":31}]}");
		// The TargetAccountID 31 in the answer becomes the second argument of otherdeckinfo.
		Assert.Equal("{\"pN\":\"otherdeckinfo\",\"arg\":[7,31,5,0]}", Game.LastEmit());
		Game.Run("server kick {\"AccountID\":7,\"Reason\":2}", "frames 2");
		// A kick with Reason 2 shows Text_1237.
		Assert.Equal(LangData.Get("Text_1237"), Game.Label("UIKickPopup/Label2"));
		Assert.Equal(errors, UnityEngine.Engine.Exceptions.Count);
	}

	// The war's detail lists the members in the war (Alice is not); the server's refresh of the war's members updates their rows (Bob's attacks left).
	[Fact]
	public void WarDetailRefreshesTheMembersInTheWar()
	{
		MyGuild();
		// The string opens with "]", which closes the mywaruserinfo array, so both answers can
		// share the enemy part.
		string enemies = "],\"enemywaruserinfo\":[" + War(31, 1, 7, 2) + "," + War(32, 0, 11, 2) + "]";
		// Alice (11) has no War record, so she is not in the war. The refresh lowers Bob's
		// AttackCount from 2 to 1.
		Game.Run("click UIGuild/Bottom/Btn", "server guildwarinfo {\"e\":0,\"enemyguild\":[" + Guild(8, "Tigers", 3, 1, 31, 1, 5, 800) + "],\"enemyguilduser\":[" + User(31, 8, 3, 14, "Ivan", 280) + ","
			+ User(32, 8, 0, 10, "Judy", 120) + "],\"mywaruserinfo\":[" + War(7, 0, 31, 2) + "," + War(12, 2, 0, 2) + enemies + ",\"score\":[{\"MyScore\":3,\"EnemyScore\":1}],"
			+ "\"guildgold\":[{\"MyGuildGold\":5000,\"EnemyGuildGold\":2000}]}", "frames 60", "click UIGuildBattle/scoreBoard/MoreInfoBtn", "frames 30",
			"server guildwaruserinfo {\"e\":0,\"mywaruserinfo\":[" + War(7, 0, 31, 2) + "," + War(12, 2, 0, 1) + enemies + "}", "frames 3");
		// Bob's War record has BlindIndex 2, and the row named 2 shows his refreshed AttackCount
		// of 1.
		Assert.Equal("1", Game.Label("UIGuildBattle/moreInfoBoard/MyInfoScrollView/Grid/2/Count"));
		// This check is stricter than the other tests: no engine exception at all since the run
		// began.
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// In the reward time the guild button asks for the rewards and shows them with the rank's move; the season record and the league ranking open from the guild screen.
	[Fact]
	public void RewardRecordAndRanking()
	{
		// State 4 is the reward time, so the guild button requests the rewards.
		MyGuild(4);
		int errors = UnityEngine.Engine.Exceptions.Count;
		Game.Run("click UIGuild/Bottom/Btn");
		Assert.Equal("{\"pN\":\"rewardguildwar\",\"arg\":[7,5]}", Game.LastEmit());
		Game.Run("server rewardguildwar {\"e\":0,\"info\":[{\"RewardPrivateGold\":300,\"RewardGuildWarGold\":5000,\"GetItemCount\":2,\"BeforeRank\":5,\"CurrentRound\":4,\"CurrentRank\":3,"
			+ "\"TotalRound\":10,\"WarWinCount\":2,\"WarLoseCount\":0,\"WinGuildIndex\":5}]}", "frames 30");
		// The move is BeforeRank 5 minus CurrentRank 3, which is +2.
		Assert.Equal("+2", Game.Label("UIGuildBattleReward/Rank/RankUp/Plus"));
		// 5000 is RewardGuildWarGold.
		Assert.Equal("5000", Game.Label("UIGuildBattleReward/TotalReward/Right2"));
		// The rank count shows BeforeRank 5 between the texts Text_259 and Text_260.
		Assert.Equal(string.Format("{0} : {1}{2}", LangData.Get("Text_259"), 5, LangData.Get("Text_260")), Game.Label("UIGuildBattleReward/Rank/Count"));
		Game.Run("click UIGuildBattleReward/OkBtn", "frames 2", "click UIGuild/Top/leagueInfoBtn");
		Assert.Equal("{\"pN\":\"recordseasonguildwar\",\"arg\":[7,5,0]}", Game.LastEmit());
		// Each comma-separated row gives GuildIndexA, GuildIndexB, both names, both scores, both
		// user counts and WinGuildIndex. Position i sets RecordIndex and Round to i + 1 and the
		// record day to 3 + 2i.
		Game.Run("server recordseasonguildwar {\"e\":0,\"d\":[" + string.Join(",", new[] { "5,8,\"Dragons\",\"Tigers\",5,2,12,3,5", "6,5,\"Wolves\",\"Dragons\",4,1,7,12,6" }.Select((r, i) =>
		{
			// Splitting on commas works because the quoted names contain no commas.
			string[] v = r.Split(',');
			return "{\"RecordIndex\":" + (i + 1) + ",\"SeasonIndex\":3,\"Round\":" + (i + 1) + ",\"GuildIndexA\":" + v[0] + ",\"GuildIndexB\":" + v[1] + ",\"GuildNameA\":" + v[2] + ",\"GuildNameB\":" + v[3]
				+ ",\"MarkAA\":1,\"MarkAB\":2,\"MarkBA\":3,\"MarkBB\":4,\"ScoreA\":" + v[4] + ",\"ScoreB\":" + v[5] + ",\"UserCountA\":" + v[6] + ",\"UserCountB\":" + v[7] + ",\"WinGuildIndex\":" + v[8]
				+ ",\"RecordTime\":\"2026-12-0" + (3 + 2 * i) + "\"}";
		})) + "]}", "frames 5");
		Assert.Equal("Tigers", Game.Label("UIGuildRecord/pPanel/8/other/name"));
		// In the first record Dragons is guild A and winner 5 is Dragons, so the row for opponent
		// 8 shows Text_309.
		Assert.Equal(LangData.Get("Text_309"), Game.Label("UIGuildRecord/pPanel/8/isWin"));
		Assert.Equal("Wolves", Game.Label("UIGuildRecord/pPanel/6/other/name"));
		// In the second record Dragons is guild B and winner 6 is Wolves, so the row for opponent
		// 6 shows Text_310.
		Assert.Equal(LangData.Get("Text_310"), Game.Label("UIGuildRecord/pPanel/6/isWin"));
		Game.Run("click BackBtn", "frames 3");
		// Going back to the guild screen sends guildstate again, and GuildState answers it.
		GuildState();
		Game.Run("click UIGuild/Top/info1");
		// The first 1 after account 7 matches Dragons' League.
		Assert.Equal("{\"pN\":\"leaguerank\",\"arg\":[7,1,1]}", Game.LastEmit());
		Game.Run("server leaguerank {\"e\":0,\"d\":[" + Guild(6, "Wolves", 9, 1, 41, 1, 1, 1200) + "," + Guild(5, "Dragons", 12, 1, 7, 1, 2, 900) + "]}", "frames 5");
		// Wolves, whose CurrentRank is 1, gets the rank_gold sprite.
		Assert.Equal("rank_gold", Host.Find("UIGuildRankingList/pPanel/6/rank").GetComponent<UISprite>().spriteName);
		// The score label shows Dragons' GuildPower, 900.
		Assert.Equal("900", Game.Label("UIGuildRankingList/pPanel/5/score"));
		Assert.Equal(errors, UnityEngine.Engine.Exceptions.Count);
	}

	// Creating a guild: the name must be given and checked free by the server, and the gold must suffice; then the server's new guild is the player's.
	[Fact]
	public void CreatingAGuildChecksTheNameAndTheGold()
	{
		GuildButton(1000);
		Game.Run("server guildstate {\"e\":0,\"d\":[{\"IsGuild\":0,\"GuildIndex\":0,\"SeasonIndex\":3,\"TotalRound\":10,\"CurrentRound\":4}]}", "click UIGuild/Bottom/Btn",
			"server getguildlist {\"e\":0,\"type\":0,\"d\":[]}", "frames 3", "click Top/CreateBtn", "click CreateTop/CheckBtn OnBtnCreateCheck");
		// Checking with an empty name shows Text_369 without any request.
		Assert.Equal(LangData.Get("Text_369"), Game.Popup());
		Game.Run("click UIPopup/decide", "type CreateTop/NameInput@OnCreateInputChange Phoenix", "click CreateBottom/CreateBtn OnBtnCreate");
		// Creating before the name has been checked shows Text_370.
		Assert.Equal(LangData.Get("Text_370"), Game.Popup());
		Game.Run("click UIPopup/decide", "click CreateTop/CheckBtn OnBtnCreateCheck");
		Assert.Equal("{\"pN\":\"checkoverlapguild\",\"arg\":[7,\"Phoenix\"]}", Game.LastEmit());
		Game.Run("server checkoverlapguild {\"e\":0,\"d\":[{\"result\":1}]}");
		Assert.Equal(LangData.Get("Text_367"), Game.Popup());
		Game.Run("click UIPopup/decide", "click CreateTop/CheckBtn OnBtnCreateCheck", "server checkoverlapguild {\"e\":0,\"d\":[{\"result\":0}]}");
		Assert.Equal(LangData.Get("Text_366"), Game.Popup());
		Game.Run("click UIPopup/decide", "click CreateBottom/CreateBtn OnBtnCreate");
		Assert.Equal(LangData.Get("Text_1173"), Game.Popup());
		// With 1000 gold the game shows Text_1173, and the last request is still
		// checkoverlapguild, so createguild was not sent.
		Assert.Equal("{\"pN\":\"checkoverlapguild\",\"arg\":[7,\"Phoenix\"]}", Game.LastEmit());

		Game.Run("click UIPopup/no");
		// Gold is set directly on the user info so that the next attempt has enough.
		Managers.I.UserInfo.Gold = 20000;
		Game.Run("click CreateTop/joinRightBtn OnCreateBtnClick", "click CreateBottom/CreateBtn OnBtnCreate");
		// The pattern leaves the two numbers after the name open.
		Assert.Matches("^\\{\"pN\":\"createguild\",\"arg\":\\[7,\"Phoenix\",\\d+,\\d+,0,1,0,\"\"\\]\\}$", Game.LastEmit());
		// The answer makes guild 9 the player's, with Hero7 as its only member.
		Game.Run("server createguild {\"e\":0,\"d\":[{\"result\":1,\"guildindex\":9}],\"dd\":[" + Guild(9, "Phoenix", 1, 1, 7, 0, 0, 100) + "],\"ddd\":[" + User(7, 9, 3, 15, "Hero7", 0) + "]}");
		Assert.True(Managers.I.UserInfo.IsGuild);
		Assert.Equal(9, Managers.I.UserInfo.GuildIndex);
		Assert.Equal("Phoenix", Managers.I.Guild.MyGuild.Name);
		Assert.Equal(LangData.Get("Text_368"), Game.Popup());
		Game.Run("click UIPopup/decide");
		// Closing the success popup requests guildstate again.
		Assert.Equal("{\"pN\":\"guildstate\",\"arg\":[7]}", Game.LastEmit());
	}

	// A guild or guild battle answer with e not 0 shows the game's error popup with that code's text.
	[Fact]
	public void ServerErrorsShowTheErrorPopup()
	{
		MyGuild();
		int errors = UnityEngine.Engine.Exceptions.Count;
		foreach (string ev in new[] { "getguildlist", "searchguild", "joinguild", "leaveguild", "getguildinfo", "confirmguilduser", "waitjoinlist", "requestmaster", "appointguildgrade",
			"checkoverlapguild", "createguild", "leaguerank", "guildwarinfo", "guildwaruserinfo", "changeguildinfo", "guildstate", "recordseasonguildwar", "startattackguild",
			"endattackguild", "stateguildwar", "reconnectguildwar", "reportguildround", "rewardguildwar" })
		{
			// Events whose name contains "create" or "overlap" get error code 110002, and all
			// other events get 110001.
			Game.ServerError(ev, ev.Contains("create") || ev.Contains("overlap") ? "110002" : "110001");
			// Each error popup is closed before the next event is sent.
			Game.Run("click UIPopup/decide", "frames 1");
		}
		Assert.Equal(errors, UnityEngine.Engine.Exceptions.Count);
	}
}
