using System.Linq;
using Xunit;

public class PvpTest
{
	// The player opens PvP: season 3 runs for <remain> s more, 7 wins of 10 duels, 2 in a row, score 1250, rank 42, <count> duels left of 3 (5 at most);
	// <before>: the player's last season, when it took part.
	internal static void OpenPvp(int count = 3, int remain = 90000, string before = null, string more = "")
	{
		ToVillage(more);
		// When before is null the answer sends IsBeforeSeason 0 and no last-season block.
		Game.Run("click PvpBtn VillageBtnClick", "frames 5",
			"server getpvpinfo {\"e\":0,\"PvPInfo\":[{\"IsPvPJoin\":1,\"DuelScore\":1250,\"PvPCount\":" + count + ",\"MaxPvpCount\":3,\"Rank\":42,\"TotalDuel\":10,\"WinDuel\":7,"
				+ "\"WinningStreak\":2,\"RemainTime\":" + remain + ",\"SeasonIndex\":3,\"IsBeforeSeason\":" + (before == null ? 0 : 1) + ",\"IsOpenRealPvp\":1}]"
				+ (before == null ? "" : ",\"BeforePvPInfo\":" + before + ",\"RewardList\":[],\"ChangeList\":[]") + "}", "frames 5");
	}

	// A known player (level 15, 300 Ohoo, master 1, 3rd (rank 2 from 0) in league 1 of the tournament) with six heroes in the three teams of deck 1
	// reaches the Village.
	internal static void ToVillage(string more = "")
	{
		// Heroes 101 to 106 take mobs 1 to 6. The teams pair them as 101/102, 103/104 and 105/106,
		// so each round of a duel has two heroes.
		Game.ToVillage(7, 15, 5000, 300, "UserID:\"guest1\",NickName:\"Hero\",LastField:\"\",Exp:10,LeagueIndex:1,LeagueRank:2,Tier:1,TeamCost:20,CurrentMasterSkillPoint:3,"
			+ "masterinfo:[{\"MasterIndex\":1},{\"MasterIndex\":2}],HeroBook:[]," + more, Game.HeroList(Enumerable.Range(0, 6).Select(k => Game.Hero(101 + k, k + 1, 3 + k, 7)),
			Game.Team(0, 101, 101, 102), Game.Team(1, 103, 103, 104), Game.Team(2, 105, 105, 106)));
	}

	// The AI duel: the PvP screen shows the season from the server, the AI mode asks for opponents, the three that the server finds show
	// with their difficulty bonus, the one picked is asked for its deck, and the duel opens on both masters.
	[Fact]
	public void AIDuelFromTheVillage()
	{
		OpenPvp();
		Assert.Equal("{\"pN\":\"getpvpinfo\",\"arg\":[7]}", Game.LastEmit());
		// This reads as 7 wins, 10 - 7 = 3 losses and a streak of 2.
		Assert.Equal(string.Format(LangData.Get("Text_587"), 7, 3, 2), Game.Label("UIPvpBattle/Top/MyInfo/Score"));
		Assert.Equal("1250" + LangData.Get("Text_1090"), Game.Label("UIPvpBattle/Top/MyInfo/Point"));
		Assert.Equal(LangData.Get("Text_382") + " : 42" + LangData.Get("Text_1089"), Game.Label("UIPvpBattle/Top/MyInfo/Ranking"));
		// The season's 90000 s left, in the long time format.
		Assert.Equal(string.Format("[FFFFFF]{0} : [2272BC]{1}", LangData.Get("Text_29"), CFunc.SecToFullTime3(90000)), Game.Label("UIPvpBattle/Top/MyInfo/Time"));
		Assert.Equal(string.Format(LangData.Get("Text_583"), 20), Game.Label("UIPvpBattle/Top/Menu/AIRanking/Point"));
		Game.Run("click AIRanking");
		Assert.Equal(string.Format(LangData.Get("Text_591"), 3), Game.Label("UIPvpBattle/BottomBtn/StartBtn/Label"));
		Game.Run("click StartBtn");
		Assert.Equal("{\"pN\":\"startpvpmatch_ai\",\"arg\":[7]}", Game.LastEmit());

		// Each row is SelectLevel, AccountID, master, name, level, score and nation. The name
		// keeps its quotes, so it goes into the JSON as it is.
		Game.Run("server startpvpmatch_ai {\"e\":0,\"SearchInfo\":[" + string.Join(",", new[] { "0,21,1,\"Ann\",14,1100,2", "1,22,2,\"Bob\",16,1300,1", "2,23,1,\"Cid\",18,1500,3" }
			.Select(s => s.Split(',')).Select(v => "{\"SelectLevel\":" + v[0] + ",\"AccountID\":" + v[1] + ",\"SelectMasterIndex\":" + v[2] + ",\"NickName\":" + v[3]
				+ ",\"UserLevel\":" + v[4] + ",\"DuelScore\":" + v[5] + ",\"Nation\":" + v[6] + ",\"IsGuild\":0}")) + "]}", "frames 5");
		Assert.False(UIPvpBattle.GetActive());
		Assert.Equal(new[] { "Lv.14 Ann", "Lv.16 Bob", "Lv.18 Cid" }, Enumerable.Range(1, 3).Select(i => Game.Label("UIPvpAISelect/Target" + i + "/Level")).ToArray());
		// The bonus grows with the chosen difficulty: 0, 50 and 100 for levels 0 to 2.
		Assert.Equal(new[] { "+0", "+50", "+100" }, Enumerable.Range(1, 3).Select(i => Game.Label("UIPvpAISelect/Target" + i + "/Point")).ToArray());
		Assert.Equal(LangData.Get("Text_602"), Game.Label("UIPvpAISelect/Target2/Title"));
		Game.Run("click Target2");
		Assert.Equal("{\"pN\":\"startpvp_ai\",\"arg\":[7,22]}", Game.LastEmit());
		// IsDoubleGame 1 turns on the double score.
		Game.Run("server startpvp_ai {\"e\":0,\"StartInfo\":{\"SelectAccountID\":22,\"IsDoubleGame\":1}}", "frames 2");
		// The AI duel's deck ask carries 2, and the rival's deck is 0.
		Assert.Equal("{\"pN\":\"otherdeckinfo\",\"arg\":[7,22,2,0]}", Game.LastEmit());
		Assert.True(Managers.I.Battle.PvpDoubleScoreMode);

		Game.Run("server otherdeckinfo " + Game.RivalDeck(2), "frames 3");
		Assert.Equal(EUtil.PvpMode.AI, Managers.I.Battle.PvpMode);
		Assert.Equal(LangData.Get("Text_582"), Game.Label("UIPvpStart/SelectMode/Name"));
		Assert.Equal("Lv.15 Hero", Game.Label("UIPvpStart/Ani/MyInfo/Level"));
		Assert.Equal("Lv.16 Bob", Game.Label("UIPvpStart/Ani/EnemyInfo/Level"));
		Assert.Equal(LangData.Get("Text_1102") + " : 1300", Game.Label("UIPvpStart/Ani/EnemyInfo/Point"));

		// After the count down the duel map opens, the rival calls its first team and team 1 of the deck stands against it. Two won rounds of three
		// win the duel: on each of the player's turns both heroes attack; the second round is team 2 against the rival's second team, the rival first.
		Game.Run("frames 300");
		Assert.Equal(EUtil.GameMode.Battle, CFunc.eGameMode);
		Assert.Equal(new[] { 101, 102 }, Managers.I.Mob.HeroList.Select(b => b.Stat.MyData.MobAccountID).ToArray());
		// The rival's first team is the single mob 2.
		Assert.Equal(2, Managers.I.Mob.NowBattleEnemyList.Single().Stat.MyData.Index);
		System.Collections.Generic.HashSet<int> heroes = new System.Collections.Generic.HashSet<int>(), rivals = new System.Collections.Generic.HashSet<int>();
		bool ordered = false;
		// ordered makes the heroes attack once per turn: it stays true until the turn ends.
		for (int f = 0; f < 300 && !Game.LastEmit().Contains("endpvp"); f++)
		{
			heroes.UnionWith(Managers.I.Mob.HeroList.Where(b => b).Select(b => b.Stat.MyData.MobAccountID));
			rivals.UnionWith(Managers.I.Mob.NowBattleEnemyList.Where(b => b).Select(b => b.Stat.MyData.Index));
			if (CFunc.eGameMode == EUtil.GameMode.Battle && Managers.I.Battle.IsHeroTurnCheck && !ordered)
				Game.Run("click hero1btn OnBattleBtnClick", "click Attackbtn OnSkillClick", "click hero2btn OnBattleBtnClick", "click Attackbtn OnSkillClick");
			ordered = Managers.I.Battle.IsHeroTurnCheck;
			Game.Run("frames 10");
		}
		// Two of the deck's teams were seen, and two of the rival's.
		Assert.Equal(new[] { 101, 102, 103, 104 }, heroes.OrderBy(i => i));
		Assert.Equal(new[] { 2, 3 }, rivals.OrderBy(i => i));
		Assert.Equal((1, 1, 0), (Managers.I.Battle.CurrnetRound, Managers.I.Battle.TournamentWinHero, Managers.I.Battle.TournamentWinEnemy));
		Assert.Equal("{\"pN\":\"endpvp_ai\",\"arg\":[7,22,1," + (int)EUtil.PvpMode.AI + "]}", Game.LastEmit());
		Game.Run("server endpvp {\"e\":0,\"EndInfo\":{\"WinAccountID\":7,\"IsSeasonEnd\":0,\"DuelCoin\":40,\"WinningStreak\":3,\"DuelScore\":1305,\"Ranking\":40,"
			+ "\"GetDuelScore\":40,\"BonusDuelScore\":10,\"WinningStreakBonus\":5,\"GetDuelCoin\":15,\"IsDoubleGame\":1,\"MyPvPCount\":2,\"OtherPvPCount\":3,\"CreateTime\":\"10001\"}}", "frames 120");
		// The server's end answer sets the score, rank, streak and coins.
		Assert.Equal(new[] { 1305, 40, 3, 40 }, new[] { Managers.I.UserInfo.DuelScore, Managers.I.UserInfo.DuelRanking, Managers.I.UserInfo.DuelWinningStreak, Managers.I.UserInfo.DuelCoin });
		Assert.Equal("Lv.16 Bob", Game.Label("UIPvpResult/Result/EnemyLevel"));
		// The score was 1250 before, with +10 bonus and +5 for the streak. With GetDuelScore 40 it
		// reaches 1250 + 40 + 10 + 5 = 1305.
		Assert.Equal(new[] { "1250", "+10", "+5", "1305", "+15" }, new[] { "DuelScore1Value", "DuelScore3Value", "DuelScore4Value", "DuelScore5Value", "DuelCoin1Value" }
			.Select(l => Game.Label("UIPvpResult/Reward/" + l)).ToArray());
		// The streak bonus text names the streak of 3.
		Assert.Equal(string.Format(LangData.Get("Text_806"), LangData.Get("Text_613"), 3), Game.Label("UIPvpResult/Reward/DuelScore4"));
		Assert.True(Managers.I.UserInfo.PvpRecordInfos[0].IsWin);
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	/// <summary>
	/// The object is left open so that a record can add its own fields. Every caller closes it with
	/// "}".
	/// </summary>
	static string Ranker(int id, string name, int level, int score, int nation)
	{
		return "{\"AccountID\":" + id + ",\"NickName\":\"" + name + "\",\"UserLevel\":" + level + ",\"SelectMasterIndex\":1,\"ReputationPoint\":5,\"DuelScore\":" + score
			+ ",\"Nation\":" + nation + ",\"IsGuild\":0";
	}

	// The ranking asks the server for the ranks and then for the player's records; the tabs show the whole list, the nation's and the records
	// (a record's time comes as minutes, hours or days ago); the season rewards come from the weekly reward table and its rewards.
	[Fact]
	public void RankingsRecordsAndSeasonRewards()
	{
		OpenPvp();
		Game.Run("click RankingInfoBtn");
		Assert.Equal("{\"pN\":\"pvpranking\",\"arg\":[7]}", Game.LastEmit());
		// The whole list has three rows. The nation's list holds only the player.
		Game.Run("server pvpranking {\"e\":0,\"RankList\":[" + string.Join(",", Ranker(31, "Ace", 30, 2100, 2) + "}", Ranker(7, "Hero", 15, 1250, 1) + "}", Ranker(33, "Cat", 12, 900, 1) + "}")
			+ "],\"NationRankList\":[" + Ranker(7, "Hero", 15, 1250, 1) + "}]}");
		// The ranks' answer makes the game ask for the records next.
		Assert.Equal("{\"pN\":\"pvprecord\",\"arg\":[7]}", Game.LastEmit());
		Game.Run("server pvprecord {\"e\":0,\"RecordList\":[" + Ranker(22, "Bob", 16, 1300, 1) + ",\"DuelType\":1,\"Result\":1,\"Createtime\":\"20003\",\"TargetAccountID\":22}]}", "frames 5");
		Assert.Equal(new[] { "Lv.30 Ace", "Lv.15 Hero", "Lv.12 Cat" }, Enumerable.Range(0, 3).Select(i => Game.Label("UIPvpRanking/ScrollView/UIScrollView2ItemIndex:" + i + "/main/Name")).ToArray());
		// The player's row, index 1, shows rank 2.
		Assert.Equal("2" + LangData.Get("Text_1089"), Game.Label("UIPvpRanking/ScrollView/UIScrollView2ItemIndex:1/main/Num"));
		Assert.Equal("2100", Game.Label("UIPvpRanking/ScrollView/UIScrollView2ItemIndex:0/main/Point/Label"));
		Game.Run("click NationlBtn", "frames 2");
		Assert.Equal("Lv.15 Hero", Game.Label("UIPvpRanking/ScrollView/UIScrollView2ItemIndex:0/main/Name"));
		// The nation's list has a single row.
		Assert.Null(UnityEngine.GameObject.Find("UIScrollView2ItemIndex:1"));
		Game.Run("click BattleBtn", "frames 2");
		Assert.Equal("Lv.16 Bob", Game.Label("UIPvpRanking/ScrollView/UIScrollView2ItemIndex:0/main/Name"));
		Assert.Equal(string.Format("[0096FF]{1} [B2B2B2]({0})", "3" + LangData.Get("Text_225"), LangData.Get("Text_309")), Game.Label("UIPvpRanking/ScrollView/UIScrollView2ItemIndex:0/main/Time"));
		Assert.Equal("Record_list_win", Host.Find("UIPvpRanking/ScrollView/UIScrollView2ItemIndex:0/main/Bar").GetComponent<UISprite>().spriteName);

		// Within the hour the ranking opens again without asking.
		Game.Run("click BackBtn", "frames 5");
		// This is the emit count before the ranking opens again, and it has to stay the same.
		int emits = SocketIO.SocketIOComponent.Emitted.Count;
		Game.Run("click RankingInfoBtn", "frames 2");
		Assert.Equal(emits, SocketIO.SocketIOComponent.Emitted.Count);
		Assert.True(UIPvpRanking.GetActive());
		Game.Run("click BackBtn", "frames 5", "click RewardInfo", "frames 2");
		// Row 0 of the reward table gives rank 1 to 1, 10 Ohoo and 1000 fame. Row 3 gives its
		// range as a percent.
		Assert.Equal(new[] { "1" + LangData.Get("Text_1089") + " ~ 1" + LangData.Get("Text_1089"), "10", "1000" },
			new[] { "Label", "Ohoo/Label", "Fame/Label" }.Select(l => Game.Label("UIPvpRewardPopup/ScrollViewPanel/Grid/0/" + l)).ToArray());
		Assert.Equal(new[] { "50%", "500", "50" }, new[] { "Label", "Ohoo/Label", "Fame/Label" }.Select(l => Game.Label("UIPvpRewardPopup/ScrollViewPanel/Grid/3/" + l)).ToArray());
		Assert.Equal(LangData.Get("Text_630"), Game.Label("UIPvpRewardPopup/EmptyBefore"));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// With no duels left the start offers more for Ohoo; the server's answer sets the Ohoo and the count.
	[Fact]
	public void NoDuelsLeftBuysMore()
	{
		OpenPvp(0);
		Game.Run("click AIRanking", "click StartBtn", "frames 2");
		Assert.Equal(LangData.Get("Text_737"), Game.Label("UIPopup/Label2"));
		Game.Run("click UIPopup/purchase", "frames 2");
		Assert.Equal("{\"pN\":\"addpvpcount\",\"arg\":[7]}", Game.LastEmit());
		// 300 Ohoo less 20 spent leaves 280, and the count goes to 5.
		Game.Run("server addpvpcount {\"e\":0,\"ChangeInfo\":{\"CurrentOhoo\":280,\"SpendOhoo\":20,\"CurrentPvPCount\":5}}", "frames 2");
		Assert.Equal(280, Managers.I.UserInfo.Ohoo);
		Assert.Equal(string.Format(LangData.Get("Text_591"), 5), Game.Label("UIPvpBattle/BottomBtn/StartBtn/Label"));
	}

	// A PvP answer with an error shows the game's error popup with the error's text.
	[Theory]
	[InlineData("getpvpinfo")]
	[InlineData("startpvpmatch_ai")]
	[InlineData("startpvp_ai")]
	[InlineData("startpvpmatch")]
	[InlineData("cancelpvpmatch")]
	[InlineData("endpvp")]
	[InlineData("addpvpcount")]
	[InlineData("pvpranking")]
	[InlineData("pvprecord")]
	[InlineData("pvpgiveup")]
	[InlineData("leavepvproom")]
	[InlineData("tournamentclear")]
	public void AnswerWithAnErrorShowsThePopup(string ev)
	{
		OpenPvp();
		Game.ServerError(ev, "103001");
	}

	// The live duel waits for the server's match and can be cancelled; the match the server makes asks for the rival's chosen deck.
	// The friendly duel lists the friends the server gives, last seen first, and asks for the one picked.
	[Fact]
	public void LiveAndFriendlyDuelsAskTheServer()
	{
		OpenPvp();
		Game.Run("click RealRanking");
		Assert.Equal(string.Format(LangData.Get("Text_592"), 3), Game.Label("UIPvpBattle/BottomBtn/StartBtn/Label"));
		Game.Run("click StartBtn");
		// The live match sends the player and deck 0.
		Assert.Equal("{\"pN\":\"startpvpmatch\",\"arg\":[7,0]}", Game.LastEmit());
		Game.Run("server startpvpmatch {\"e\":0}", "frames 70");
		Assert.Equal(string.Format(LangData.Get("Text_583"), 25), Game.Label("UIPvpReady/RealRanking/Point"));
		Assert.Equal(LangData.Get("Text_597") + " : 00:02", Game.Label("UIPvpReady/Time"));
		Game.Run("click UIPvpReady/CancelWaitBtn");
		Assert.Equal("{\"pN\":\"cancelpvpmatch\",\"arg\":[7]}", Game.LastEmit());
		Game.Run("server cancelpvpmatch {\"e\":0}");
		// Cancelling asks for the PvP info anew.
		Assert.Equal("{\"pN\":\"getpvpinfo\",\"arg\":[7]}", Game.LastEmit());
		// A match made after the cancel is still taken up. SelectDeckB 1 asks for the rival's deck
		// 1, and IsDoubleGameA 0 leaves the player's double score off.
		Game.Run("server startpvp {\"PvPInfo\":{\"First\":22,\"MapNumber\":2,\"AccountIDA\":7,\"AccountIDB\":22,\"IsDoubleGameA\":0,\"IsDoubleGameB\":1,\"SelectDeckA\":0,\"SelectDeckB\":1}}");
		Assert.Equal("{\"pN\":\"otherdeckinfo\",\"arg\":[7,22,3,1]}", Game.LastEmit());
		// The rival goes first, so the turn is not the player's. Map 2 comes from MapNumber.
		Assert.Equal((false, 2, false), (Managers.I.Battle.IsHeroTurnCheck, Managers.I.Battle.PvpMap, Managers.I.Battle.PvpDoubleScoreMode));
		// The live duel's start: the rival's score shows with the live loss added; quick talks go to the server and come from it.
		Game.Run("server otherdeckinfo " + Game.RivalDeck(3), "frames 3");
		Assert.Equal(LangData.Get("Text_584"), Game.Label("UIPvpStart/SelectMode/Name"));
		// The live loss, taken as a positive value, is added to the rival's 1300.
		Assert.Equal(LangData.Get("Text_1102") + " : " + (1300 + System.Math.Abs(EtcData.LoseDS_RealTime)), Game.Label("UIPvpStart/Ani/EnemyInfo/Point"));
		Game.Run("click UIPvpStart/BottomBtn/Quick1Btn");
		// Quick talk 1 goes out as type 0.
		Assert.Equal("{\"pN\":\"pvpchatting_type\",\"arg\":[7,\"Hero\",0]}", Game.LastEmit());
		Assert.Equal(LangData.Get("QuickChat01"), Game.Label("UIPvpStart/LeftTalk/Label"));
		Game.Run("server pvpchatting_type {\"Type\":2}");
		Assert.Equal(LangData.Get("QuickChat03"), Game.Label("UIPvpStart/RightTalk/Label"));
		// The server ends it as lost: the result shows the score lost; leaving tells the server.
		Game.Run("frames 300", "server endpvp {\"e\":0,\"EndInfo\":{\"WinAccountID\":22,\"IsSeasonEnd\":0,\"DuelCoin\":40,\"WinningStreak\":0,\"DuelScore\":1230,\"Ranking\":44,"
			+ "\"GetDuelScore\":-20,\"BonusDuelScore\":0,\"WinningStreakBonus\":0,\"GetDuelCoin\":3,\"IsDoubleGame\":0,\"MyPvPCount\":2,\"OtherPvPCount\":3,\"CreateTime\":\"10001\"}}", "frames 120");
		// The shown drop is 1250 - 20 = 1230.
		Assert.Equal(new[] { "1250", "-20", "1230" }, new[] { "DuelScore1Value", "DuelScore2Value", "DuelScore5Value" }.Select(l => Game.Label("UIPvpResult/Reward/" + l)));
		Assert.Equal(LangData.Get("Text_382") + " : 44" + LangData.Get("Text_1089"), Game.Label("UIPvpResult/Result/Rank/Label"));
		Assert.False(Managers.I.UserInfo.PvpRecordInfos[0].IsWin);
		Game.Run("click UIPvpResult/Bottom/ExitBtn");
		Assert.Equal("{\"pN\":\"leavepvproom\",\"arg\":[7]}", Game.LastEmit());

		OpenPvp();
		Game.Run("click NormalBattle", "click StartBtn");
		Assert.Equal("{\"pN\":\"friendshippvplist\",\"arg\":[7]}", Game.LastEmit());
		Game.Run("server friendshippvplist {\"e\":0,\"FriendList\":[{\"SelectMasterIndex\":2,\"AccountID\":41,\"UserLevel\":20,\"NickName\":\"Dan\",\"LastConnectTime\":30,"
			+ "\"Nation\":2,\"DuelScore\":1400,\"ReputationPoint\":7,\"IsGuild\":0},{\"SelectMasterIndex\":1,\"AccountID\":42,\"UserLevel\":11,\"NickName\":\"Eve\",\"LastConnectTime\":5,"
			+ "\"Nation\":1,\"DuelScore\":800,\"ReputationPoint\":1,\"IsGuild\":0}]}", "frames 5");
		// The list sorts by LastConnectTime, lowest first: Eve (5) before Dan (30).
		Assert.Equal(new[] { "Lv.11 Eve", "Lv.20 Dan" }, Enumerable.Range(0, 2).Select(i => Game.Label("UIPvpFriendList/Top/ScrollView/Grid/" + i + "/Name")).ToArray());
		Assert.Equal("1400" + LangData.Get("Text_1090"), Game.Label("UIPvpFriendList/Top/ScrollView/Grid/1/Point"));
		Game.Run("click UIPvpFriendList/Top/ScrollView/Grid/1/BattleBtn OnFriendItemBtnClick");
		// The friendly duel's deck ask carries 4.
		Assert.Equal("{\"pN\":\"otherdeckinfo\",\"arg\":[7,41,4,0]}", Game.LastEmit());
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// The tournament (reached back from a hero's dungeon page) lists the leagues of the table: the player's league shows its place, the next is locked;
	// the league's ranking puts the player among the masters of the table; the server's tournament answer sets the league and place.
	[Fact]
	public void TournamentLeaguesAndRanking()
	{
		ToVillage();
		Game.Run("click Myherobtn VillageBtnClick", "frames 5", "click Slot0/1", "frames 5", "click GetBtn", "frames 5", "click UIHeroBookDungeon/BackBtn", "frames 5");
		Assert.Equal(new[] { "Tournament_League1", "Tournament_League2" }.Select(LangData.Get), Enumerable.Range(1, 2).Select(i => Game.Label("UITournament/pPanel/" + i + "/main/title")));
		// LeagueRank 2 counts from 0, so the place shows as 3.
		Assert.Equal("3", Host.Find("UITournament/pPanel/1/main/num2").GetComponent<UISprite>().spriteName);
		Assert.Equal("rank_bronze", Host.Find("UITournament/pPanel/1/main/rank").GetComponent<UISprite>().spriteName);
		Assert.Equal(LangData.Get("Tournament_League2_2"), Game.Label("UITournament/pPanel/2/main/locklabel"));
		Game.Run("click UITournament/pPanel/1", "frames 5");
		string[] npcs = Enumerable.Range(0, 3).Select(k => LangData.Get(MasterData.I.GetMasterInfo(TournamentData.I.GetTournament("Tournament_League1", k).Value.NpcIndex).Value.Name)).ToArray();
		// The player's row comes third, between the table's masters.
		Assert.Equal(new[] { npcs[0], npcs[1], "Hero", npcs[2] }, Enumerable.Range(0, 4).Select(i => Game.Label("UIRankingList/pPanel/" + i + "/name")));
		Assert.Equal(LangData.Get("Text_1115"), Game.Label("UIRankingList/pPanel/3/startbtn/Label"));
		// The answer sets the difficulty, league and place.
		Game.Run("server tournamentclear {\"e\":0,\"d\":{\"Difficult\":1,\"LeagueIndex\":2,\"LeagueRanking\":0}}");
		Assert.Equal((1, 2, 0), (Managers.I.UserInfo.Difficult, Managers.I.UserInfo.LeagueNum, Managers.I.UserInfo.LeagueRanking));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// When the season is over only the friendly duel is open; a last season's result not yet shown pops up with its rank and its reward of the table.
	[Fact]
	public void SeasonOverLeavesTheFriendlyDuelAndShowsTheLastSeason()
	{
		// No time left ends the season. The last season's block has IsShow 0, so it has not been
		// shown yet.
		OpenPvp(3, 0, "{\"IsShow\":0,\"Rank\":5,\"DuelScore\":1500,\"RewardType\":1,\"Percent\":1.5}");
		Game.Run("frames 10");
		Assert.Equal(LangData.Get("Text_984"), Game.Label("UIPvpBattle/Top/EndSeason/Back/Title"));
		Assert.Equal(LangData.Get("Text_984"), Game.Label("UIPvpBattle/Top/Menu/AIRanking/End"));
		Assert.False(Host.Find("UIPvpBattle/Top/Menu/RealRanking").GetComponent<UIButton>().isEnabled);
		Assert.Equal(UIPvpBattle.SelectMode.FriendShip, CFunc.GetUICM().SelectPvpModeTab);
		Assert.Equal(LangData.Get("Text_594"), Game.Label("UIPvpBattle/BottomBtn/StartBtn/Label"));
		// The percent shows as the server gives it, 1.5.
		Assert.Equal("5" + LangData.Get("Text_1089") + "(1.5%)", Game.Label("UIPvpEndPopup/main/Rank/Value"));
		Assert.Equal("1500" + LangData.Get("Text_1090"), Game.Label("UIPvpEndPopup/main/DuelScore/Value"));
		Assert.Equal(new[] { "10", "1000" }, new[] { "Ohoo", "Fame" }.Select(l => Game.Label("UIPvpEndPopup/main/Reward/" + l + "/Label")));
		Game.Run("click UIPvpEndPopup/main/CloseBtn", "frames 2");
		Assert.False(UIPvpEndPopup.GetActive());
		// Closing the popup marks the last season as shown.
		Assert.False(Managers.I.UserInfo.IsBeforeRewardShow);
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}
}
