using System.Linq;
using UnityEngine;
using Xunit;

// More of the dungeons (the results' buttons, the day change), the guild battle fought from its lobby and the mail (its random box, its texts).
public class MoreJobsTest
{
	// Four heroes 1000..1003 (mobs 1..4) of the account; deck 0 holds them in its teams (the first team only, or all three teams).
	static string Heroes(int account, bool threeTeams)
	{
		// The three-team list fills teams 0, 1 and 2, so each round of a three-round battle has a
		// team to send. Team 0 also names hero 1003.
		return threeTeams ? Game.HeroList(Enumerable.Range(0, 4).Select(k => Game.Hero(1000 + k, k + 1, 5 + k, account)), Game.Team(0, 1000, 1000, 1003), Game.Team(1, 1001, 1001), Game.Team(2, 1002, 1002))
			: Game.Heroes(account);
	}

	// A known player who has fought, with evolution stones 4 blue 1 red 2 orange 3 green 5 gray, logs in as a guest and reaches the Village.
	static void LoginToVillage(int account, int level, int gold, int ohoo, string fields, string herolist)
	{
		Game.ToVillage(account, level, gold, ohoo, Game.Fighter + Game.Stones + fields, herolist);
		Assert.Equal("Village", Application.loadedLevelName);
	}

	/// <summary>
	/// Every emitted payload as text, oldest first. Unlike Game.LastEmit, it lets a test check the
	/// order of the last few emits.
	/// </summary>
	static string[] Emits() { return SocketIO.SocketIOComponent.Emitted.Select(e => e.data.ToString()).ToArray(); }

	// A daily clear on a new day gives the piece dungeons their entries anew; the daily result goes to the Village.
	[Fact]
	public void ResultButtonsLeadOnAndANewDayGivesTheEntriesAnew()
	{
		// Account 77 starts with 5000 gold, the base of the gold that the clear's answer reports
		// below.
		LoginToVillage(77, 12, 5000, 100, Game.Dungeons(), Heroes(77, false));
		// The start answer still says IsChangeDay 0. The day changes only in the clear's answer,
		// so that answer alone has to reopen the piece dungeons.
		Game.Run("click DayBtn VillageBtnClick", "server getdailydungeonindex {\"e\":0,\"DailyDungeonIndex\":4}", "frames 5", "click UIDailyDungeonBattleReady/tBottom/StartBtn",
			"server startcontent {\"e\":0,\"ActionPoint\":44,\"ContentType\":2,\"CurrentMasterSkillPoint\":2,\"IsChangeDay\":0,\"DungonIndex\":4,\"JoinCount\":3,\"MaxJoinCount\":5}");
		Game.AutoBattle("dailydungeonclear");
		// IsChangeDay 1 here is what resets the piece dungeons' counts. CurrentGold is the start
		// plus both gains: 5000 + 200 + 20 = 5220.
		Game.Run("server dailydungeonclear {\"e\":0,\"Info\":{\"DungeonIndex\":4,\"JoinLevel\":0,\"MaxJoinCount\":5,\"JoinCount\":1,\"CurrentGold\":5220,\"ClearGold\":200,\"CurrentMasterSkillPoint\":2,"
			+ "\"IsChangeDay\":1,\"GetMobGold\":20,\"IsEventGold\":0,\"IsEventExp\":0},\"EvolutionStoneInfo\":{\"EvolutionStoneBlue\":4,\"EvolutionStoneOrange\":2,\"EvolutionStoneRed\":1,\"EvolutionStoneGreen\":5,"
			+ "\"EvolutionStoneGray\":5},\"RewardList\":[{\"EvolutionStoneType\":204,\"Count\":2}],\"ChangeExp\":[{\"UserLevel\":12,\"Exp\":340,\"IsLevelUp\":0,\"AddExp\":40}]}", "frames 5");
		Assert.Equal(LangData.Get("Text_480"), Game.Label("UIResultDaily/Bottom/exitBtn/Label"));
		// The reset is in place while the result still shows, before any click: dungeons 1 and 2
		// both read 0 of EtcData.MAXBattleCountPieceDungeon.
		Assert.Equal(new[] { (0, EtcData.MAXBattleCountPieceDungeon), (0, EtcData.MAXBattleCountPieceDungeon) },
			new[] { 1, 2 }.Select(d => (Managers.I.UserInfo.GetPieceDungeon(d).JoinCount, Managers.I.UserInfo.GetPieceDungeon(d).MaxJoinCount)));
		Game.Run("click UIResultDaily/Bottom/exitBtn", "frames 5");
		// Leaving the daily result first asks about the boss raid for the account. The Village
		// comes only after this answer.
		Assert.Equal("{\"pN\":\"findbossraid\",\"arg\":[77]}", Game.LastEmit());
		// BossMobIndex -1 leaves no raid to show, so the Village opens plainly. The 200 frames
		// give the scene time to load.
		Game.Run("server findbossraid {\"e\":0,\"BossMobIndex\":-1,\"BossLevel\":0}", "frames 200");
		Assert.Equal("Village", Application.loadedLevelName);
		Assert.False(UIResultDaily.GetActive());
		// The new day shows on the piece dungeons' list: both dungeons open again.
		Game.Run("click PieceDungeonBtn VillageBtnClick", "frames 5");
		// The list shows each dungeon as "joined/max", so a fresh day reads "0/<max>" on both
		// points.
		string full = "0/" + EtcData.MAXBattleCountPieceDungeon;
		Assert.Equal((full, full), (Game.Label("UIPieceDungeon/Points/0/Label"), Game.Label("UIPieceDungeon/Points/1/Label")));
		Assert.Empty(Engine.Exceptions);
	}

	static string Guild(int index, string name, int users, int master) =>
		"{\"Index\":" + index + ",\"Name\":\"" + name + "\",\"MarkA\":1,\"MarkB\":2,\"Nation\":1,\"Level\":3,\"CurrentUser\":" + users + ",\"MaxUser\":20,\"JoinConditionType\":1"
		+ ",\"JoinCondition\":100,\"BeforeSeasonLeague\":1,\"BeforeSeasonRank\":4,\"BeforeSeasonScore\":100,\"NationWarScore\":50,\"Note\":\"Welcome\",\"CreateTime\":\"2026-11-01\",\"MasterAccountID\":" + master
		+ ",\"League\":1,\"CurrentRank\":3,\"BeforeRank\":4,\"WarWinCount\":2,\"WarLoseCount\":1,\"WarWinScore\":30,\"GuildPower\":900}";

	static string User(int id, int guild, int grade, int level, string nick) =>
		"{\"AccountID\":" + id + ",\"GuildIndex\":" + guild + ",\"Nation\":1,\"Grade\":" + grade + ",\"Level\":" + level + ",\"TotalWin\":3,\"TotalLose\":1,\"Contribution\":10,\"NickName\":\""
		+ nick + "\",\"JoinTime\":\"2026-11-02\",\"IsNew\":0,\"Tier\":1,\"PrivateScore\":100}";

	/// <summary>
	/// BlindIndex is the lobby point the user stands on, and TargetAccountID is the user he
	/// attacks. attacking 1 marks an attack of his that is still running.
	/// </summary>
	static string War(int id, int blind, int target, int attacks, int attacking = 0) =>
		"{\"AccountID\":" + id + ",\"IsJoinWar\":1,\"IsWarOfAttack\":" + attacking + ",\"IsWarOfDefense\":0,\"AttackCount\":" + attacks + ",\"WinOfAttack\":0,\"LoseOfAttack\":0,\"WinOfDefense\":0,\"LoseOfDefense\":0,"
		+ "\"BlindIndex\":" + blind + ",\"TargetAccountID\":" + target + ",\"SelectMasterIndex\":1,\"AttackResultID1\":0,\"AttackResultID2\":0,\"Result1\":0,\"Result2\":0}";

	// Hero7 of Dragons (5) reaches the guild battle lobby in its play time, against Tigers (8): Ivan (31) stands second, Judy (32) first.
	static void GuildBattleLobby(bool threeTeams = true, int attacking = 0)
	{
		// Without three teams the hero list is empty, so the deck holds no hero at all.
		LoginToVillage(7, 15, 1000, 0, "", threeTeams ? Heroes(7, true) : "{\"d\":[],\"dd\":[]}");
		// The event's daily window runs from the first to the last second of the day, so the hour
		// never shuts the guild battle. attacking reaches only the player's own war entry.
		Game.Run("server eventinfo {\"e\":0,\"dateinfo\":[{\"Index\":1,\"EventType\":1,\"Weekly\":1,\"StartDate\":\"2026-12-01 00:00:00\",\"EndDate\":\"2026-12-31 23:59:59\"}],"
			+ "\"timeinfo\":[{\"EventType\":1,\"Type\":2,\"StartTime\":\"00:00:00\",\"EndTime\":\"23:59:59\"}]}", "click GuildBtn VillageBtnClick", "frames 3",
			"server guildstate {\"e\":0,\"d\":[{\"IsGuild\":1,\"GuildIndex\":5,\"SeasonIndex\":3,\"TotalRound\":10,\"CurrentRound\":4}]}",
			"server getguildinfo {\"e\":0,\"type\":4,\"dd\":[" + Guild(5, "Dragons", 2, 7) + "],\"ddd\":[" + User(7, 5, 3, 15, "Hero7") + "," + User(11, 5, 2, 12, "Alice") + "]}", "frames 3",
			"click UIGuild/Bottom/Btn",
			"server guildwarinfo {\"e\":0,\"enemyguild\":[" + Guild(8, "Tigers", 2, 31) + "],\"enemyguilduser\":[" + User(31, 8, 3, 14, "Ivan") + "," + User(32, 8, 0, 10, "Judy") + "],"
			+ "\"mywaruserinfo\":[" + War(7, 0, 31, 2, attacking) + "," + War(11, 1, 32, 2) + "],\"enemywaruserinfo\":[" + War(31, 1, 7, 2) + "," + War(32, 0, 11, 2) + "],"
			+ "\"score\":[{\"MyScore\":3,\"EnemyScore\":1}],\"guildgold\":[{\"MyGuildGold\":5000,\"EnemyGuildGold\":2000}]}", "frames 60");
		Assert.Equal("LobbyGuildBattle", Application.loadedLevelName);
	}

	// The enemy's master that stands on a point of the lobby (HNode/Point<blind index>): a tap on it is the camera's touch.
	static string EnemyAt(int blind)
	{
		// The master is the point's last child, whatever else the point holds.
		Transform point = GameObject.Find("HNode").transform.Find("Point" + blind);
		return "HNode/Point" + blind + "/" + point.GetChild(point.childCount - 1).name;
	}

	// A tap on an enemy in the lobby picks him; the attack asks the server, the battle of three rounds reports each round
	// and its end; the server's answer shows the won battle's rewards.
	[Fact]
	public void GuildBattlePickedFromTheLobbyIsFoughtAndReported()
	{
		GuildBattleLobby();
		Game.Run("click " + EnemyAt(1), "frames 3");
		// Blind index 1 shows as No.2: the lobby counts its points from one.
		Assert.Equal("No.2 " + LangData.Get("Text_307"), Game.Label("UIGuildBattle/playerInfo/NickName"));
		// Ivan's tier is one above the player's: the reward is high.
		Assert.Equal(LangData.Get("Text_499") + " " + LangData.Get("Text_501"), Game.Label("UIGuildBattle/playerInfo/Gold"));
		Assert.Equal(LangData.Get("Text_0"), Game.Label("UIGuildBattle/playerInfo/StartGameBtn/Label"));
		Game.Run("click UIGuildBattle/playerInfo/StartGameBtn");
		Assert.Equal((LangData.Get("1158"), LangData.Get("492")), (Game.Label("UIPopup/Label1"), Game.Label("UIPopup/Label2")));
		Game.Run("click UIPopup/yes");
		// The attack names the player (7), his guild (5), the target (31) and the enemy guild (8).
		Assert.Equal("{\"pN\":\"startattackguild\",\"arg\":[7,5,31,8]}", Game.LastEmit());
		Game.Run("server startattackguild {\"e\":0,\"result\":[{\"TargetAccountID\":31}]}");
		// The deck ask carries 5 for the guild battle, where the PvP tests send 2, 3 and 4 for the
		// AI, live and friendly duels. The last argument is the rival's deck, 0 here.
		Assert.Equal("{\"pN\":\"otherdeckinfo\",\"arg\":[7,31,5,0]}", Game.LastEmit());
		// Ivan's heroes carry no item and no passive skill (-1 each).
		string hero(int id, int mob) => "{\"MobAccountID\":" + id + ",\"AccountID\":31,\"MobLevel\":3,\"MobExp\":0,\"MobIndex\":" + mob + ",\"MaxLevel\":30,\"EquipItem0\":-1,\"EquipItem1\":-1,\"EquipItem2\":-1,"
			+ "\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}";
		// Each of the three teams holds one hero, 901 to 903, as its only slot and its leader, so
		// each round meets a single enemy.
		Game.Run("server otherdeckinfo {\"e\":0,\"type\":5,\"userinfo\":[{\"AccountID\":31,\"NickName\":\"Ivan\",\"Nation\":1,\"DuelScore\":1300,\"Tier\":1,\"SelectMasterIndex\":2,\"UserLevel\":14,"
			+ "\"ReputationPoint\":30,\"LikeCount\":3}],\"guildinfo\":[{\"IsGuild\":0}],\"herolist\":[" + string.Join(",", hero(901, 2), hero(902, 3), hero(903, 4)) + "],\"deckinfo\":["
			+ string.Join(",", Enumerable.Range(0, 3).Select(t => "{\"TeamIdx\":" + t + ",\"Slot0\":" + (901 + t) + ",\"Slot1\":-1,\"Slot2\":-1,\"Slot3\":-1,\"LeaderSlot\":" + (901 + t) + "}")) + "],\"itemlist\":[]}");
		// The battle type is set as soon as the rival's deck arrives, before the map loads.
		Assert.Equal(EUtil.BattleType.GuildBattle, Managers.I.Battle.MainBattleType);
		Game.Run("frames 300");
		Game.AutoBattle("endattackguild");
		// Two rounds won of three: the first is reported, the second ends the attack as won.
		Assert.Equal(new[] { "{\"pN\":\"reportguildround\",\"arg\":[7,5,1,0]}", "{\"pN\":\"endattackguild\",\"arg\":[7,5,31,8,1]}" }, Emits().TakeLast(2));
		// RewardType 0 gives no item, so the result shows the empty-reward text beside the fixed
		// EtcData.GuildBattleBonus gold.
		Game.Run("server endattackguild {\"e\":0,\"result\":[{\"WinGuildIndex\":5,\"RewardType\":0}]}", "frames 5");
		Assert.Equal("win", Host.Find("UIBattleResult/resultSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal(EtcData.GuildBattleBonus.ToString(), Game.Label("UIBattleResult/result/Gold"));
		Assert.Equal(LangData.Get("Text_52"), Game.Label("UIBattleResult/result/RewardEmpty"));
		Game.Run("click UIBattleResult/OkBtn", "frames 200");
		Assert.Equal("Village", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	// With an empty deck the start is off; an attack left unfinished offers the reconnect: its time over ends it as lost,
	// giving up asks first and ends it as lost; the server's errors show the error popup.
	[Fact]
	public void GuildBattleStartAndReconnectRules()
	{
		// With no heroes the start button carries another label and stays disabled.
		GuildBattleLobby(false);
		Game.Run("click " + EnemyAt(0), "frames 3");
		Assert.Equal(LangData.Get("Text_507"), Game.Label("UIGuildBattle/playerInfo/StartGameBtn/Label"));
		Assert.False(Host.Find("UIGuildBattle/playerInfo/StartGameBtn").GetComponent<UIButton>().isEnabled);

		// A fresh lobby with the player's attack marked as running opens straight in the reconnect
		// state.
		GuildBattleLobby(true, 1);
		Assert.Equal(UIGuildBattle.BattleUIState.Reconnect, UIGuildBattle.GetInst().CurrentUIState);
		Assert.Equal(LangData.Get("Text_485"), Game.Label("UIGuildBattle/reconnect/ReBattleBtn/Label"));
		Game.Run("click UIGuildBattle/reconnect/ReBattleBtn");
		Assert.Equal("{\"pN\":\"reconnectguildwar\",\"arg\":[7,5]}", Game.LastEmit());
		// RemainTime -1 leaves no time, so the game itself ends the attack as lost (last argument
		// 0), with no click.
		Game.Run("server reconnectguildwar {\"e\":0,\"info\":[{\"RoundWin\":1,\"RoundLose\":0,\"TargetAccountID\":31,\"RemainTime\":-1}]}");
		Assert.Equal("{\"pN\":\"endattackguild\",\"arg\":[7,5,31,8,0]}", Game.LastEmit());
		Assert.Equal((LangData.Get("Text_310"), LangData.Get("Text_512")), (Game.Label("UIPopup/Label1"), Game.Label("UIPopup/Label2")));
		Game.Run("click UIPopup/decide");
		Assert.Equal(UIGuildBattle.BattleUIState.Default, UIGuildBattle.GetInst().CurrentUIState);

		// The first reconnect is over, so a new lobby brings the reconnect state back for the
		// giving up.
		GuildBattleLobby(true, 1);
		Game.Run("click UIGuildBattle/reconnect/EndBattleBtn");
		Assert.Equal((LangData.Get("310"), LangData.Get("489")), (Game.Label("UIPopup/Label1"), Game.Label("UIPopup/Label2")));
		Game.Run("click UIPopup/yes");
		Assert.Equal("{\"pN\":\"endattackguild\",\"arg\":[7,5,31,8,0]}", Game.LastEmit());
		Assert.Equal(UIGuildBattle.BattleUIState.Default, UIGuildBattle.GetInst().CurrentUIState);
		// Each error popup is closed before the next one, so the labels read are always the newest
		// popup's.
		foreach (string ev in new[] { "endattackguild", "reportguildround", "reconnectguildwar" })
		{
			Game.ServerError(ev, "105001");
			Game.Run("click UIPopup/decide", "frames 2");
		}
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// A post's gift is its type and value. RemainTime 7200 s shows as 02:00:00.
	/// </summary>
	static string RandomPost(int index, int type, int value) => "{\"Index\":" + index + ",\"PostType\":1,\"TitleType\":4,\"Title\":\"\",\"RemainTime\":7200,\"GiftType1\":" + type
		+ ",\"GiftSubIndex1\":0,\"GiftValue1\":" + value + ",\"IsUnLimitPost\":0}";

	// A hero box in the mail's random tab opens as five cards that the player turns over; the heroes join him; a gold post
	// says what was received.
	[Fact]
	public void MailRandomBoxOpensItsFiveCards()
	{
		LoginToVillage(7, 5, 1000, 0, "", "{\"d\":[],\"dd\":[]}");
		// The random tab holds the hero box (21) and the gold post (22). RandomMailLastIndex
		// matches the higher one.
		Game.Run("click MailBtn VillageBtnClick", "server postlist {\"e\":0,\"FriendShipMailLastIndex\":0,\"RandomMailLastIndex\":22,\"GiftMailLastIndex\":0,\"NoticeMailLastIndex\":0,"
			+ "\"GetFriendshipPointOfTotay\":0,\"FriendShipPostList\":[],\"RandomBoxPostList\":[" + RandomPost(21, 6, 1) + "," + RandomPost(22, 0, 300) + "],\"GiftPostList\":[],\"NoticePostList\":[]}",
			"frames 3", "click UIMailBox/Top/1", "frames 3");
		Assert.Equal(LangData.Get("Text_29") + ": 02:00:00", Game.Label("UIMailBox/pPanel/21/time"));
		Game.Run("click UIMailBox/pPanel/21/cbtn");
		Assert.Equal("{\"pN\":\"getpostgift\",\"arg\":[7,21,1,1]}", Game.LastEmit());
		// IsRandomBox 1 sends the answer to the card effect instead of the mail popup. The five
		// heroes 601 to 605 carry mobs 1 to 5.
		Game.Run("server getpostgift {\"e\":0,\"DelPostIndex\":21,\"IsRandomBox\":1,\"PostType\":1,\"RewardList\":[],\"ChangeList\":[" + string.Join(",", Enumerable.Range(1, 5).Select(i =>
			"{\"Type\":2,\"MobAccountID\":" + (600 + i) + ",\"MobLevel\":1,\"MaxLevel\":30,\"MobExp\":0,\"MobIndex\":" + i + ",\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}")) + "]}",
			"frames 90");
		// The mail box closes while the cards show.
		Assert.False(UIMailBox.GetActive());
		Assert.Equal(LangData.Get("Text_981"), Game.Label("UIItemEffect/openBtn/Label"));
		// The heroes join on the answer itself, before any card is turned.
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Enumerable.Range(601, 5).Select(id => Managers.I.UserInfo.GetHero(id).MobIndex));
		Game.Run("click UIItemEffect/openBtn", "frames 30");
		Assert.Equal(Enumerable.Range(1, 5).Select(i => LangData.Get(MobData.I.GetMobInfo(i).Value.Name)),
			Host.Find("UIItemEffect").transform.Cast<Transform>().Where(t => t.name.StartsWith("UIRandomInfo")).Select(t => t.Find("Label").GetComponent<UILabel>().text));
		Assert.False(Host.Find("UIItemEffect/openBtn").activeSelf);
		Game.Run("click UIItemEffect/conformBtn", "frames 10");
		Assert.False(UIItemEffect.GetActive() || GameObject.Find("scap_st5") || GameObject.Find("StickerEffect"));
		// DelPostIndex 21 took the box off the list, so only the gold post is left.
		Assert.Equal(new[] { 22 }, Managers.I.MailMgr.randomBoxPost.Select(p => p.Index));
		Game.Run("click UIMailBox/pPanel/22/cbtn", "server getpostgift {\"e\":0,\"DelPostIndex\":22,\"IsRandomBox\":0,\"PostType\":1,\"RewardList\":[{\"Type\":0,\"SubIndex\":0,\"Value\":300,\"ReceiveType\":0}],"
			+ "\"ChangeList\":[{\"Type\":0,\"Gold\":1300}]}", "frames 3");
		Assert.Equal(CFunc.GetRewardText(EUtil.RewardType.Gold) + " 300" + LangData.Get("Text_790"), Game.Label("UIMailPopup/main/Label2"));
		Assert.Empty(Engine.Exceptions);
	}
}
