using System.Linq;
using UnityEngine;
using Xunit;

// The rest of issues 21 (daily and piece dungeon results), 24 (guild battle) and 25 (mail random box, texts).
public class MoreJobsTest
{
	// A known player (level 12, 5000 gold, 100 Ohoo, 50/60 action points unless told, evolution stones 4 blue 3 green 2 orange 1 red 5 gray, daily 2/5 entries unless told,
	// piece dungeon 1 at 1/3 (easy cleared) and 2 at 3/3, 7 pieces of mob 5, heroes 1..4 in deck 0 team 0) logs in as a guest and reaches the Village.
	static void LoginToVillage(int dailyJoins = 2, int actionPoint = 50)
	{
		string ints = string.Join(",", ("UserLevel:12 Gold:5000 Exp:300 Ohoo:100 AccountID:77 QuestNum:1 Difficult:0 LeagueIndex:0 LeagueRank:10 Nation:0 IsGuild:0 GuildIndex:-1 "
			+ "ManufactureStone:0 AllDungeonClearCount:0 IsAllDungeonClear:0 Tier:0 TeamCost:30 SelectMasterIndex:1 ClearChapterIndex:0 ClearDungeonIndex:1 EvolutionStoneBlue:4 "
			+ "EvolutionStoneRed:1 EvolutionStoneOrange:2 EvolutionStoneGreen:3 EvolutionStoneGray:5 FriendShipPoint:0 ReputationPoint:0 ClearTicket:3 RaidCoin:0 DuelCoin:0 "
			+ "DuelScore:0 LikeCount:0 CurrentMasterSkillPoint:2 MaxMasterSkillPoint:5 FirstMasterIndex:1 HeroInvenCount:50").Split(' ').Select(p => "\"" + p.Replace(":", "\":")));
		string tutorial = string.Join(",", Enumerable.Range(1, 13).Select(i => "\"Index_" + i + "\":1"));
		string heroes = string.Join(",", Enumerable.Range(0, 4).Select(k => "{\"MobAccountID\":" + (1000 + k) + ",\"AccountID\":77,\"MobLevel\":" + (5 + k) + ",\"MaxLevel\":30,\"MobExp\":0,\"MobIndex\":" + (k + 1)
			+ ",\"IsLock\":0,\"EquipItem0\":-1,\"EquipItem1\":-1,\"EquipItem2\":-1,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}"));
		Game.Start();
		Game.Run("click UITitleLogin/touch OnSubmit", "frames 5", "click GuestBtn", "frames 5",
			"server userlogin {\"e\":0,\"Info\":[{\"AccountID\":77,\"IsNickName\":1,\"BlockState\":0,\"IsOpenServer\":1,\"ServerDate\":\"2026-12-10 12:00:00\"}]}", "frames 2",
			"server userinfo {\"e\":0,\"userinfo\":{\"UserID\":\"guest77\",\"NickName\":\"Hero77\",\"FConnect\":\"\",\"LConnect\":\"\",\"LastField\":\"Village\"," + ints
				+ "},\"ActionPoint\":[{\"CurrentActionPoint\":" + actionPoint + ",\"MaxActionPoint\":60,\"RemainTime\":100}],\"masterinfo\":[{\"MasterIndex\":1}],\"Tutorial\":[{" + tutorial + "}],"
				+ "\"DailyDungeonInfo\":{\"MaxJoinCount\":5,\"JoinCount\":" + dailyJoins + ",\"VideoCount\":1},\"HeroPiece\":[{\"MobIndex\":5,\"Count\":7}],"
				+ "\"PieceDungeonInfo\":[{\"DungeonIndex\":1,\"MaxJoinCount\":3,\"JoinCount\":1,\"IsEasyClear\":1,\"IsNormalClear\":0,\"IsHardClear\":0},"
				+ "{\"DungeonIndex\":2,\"MaxJoinCount\":3,\"JoinCount\":3,\"IsEasyClear\":1,\"IsNormalClear\":1,\"IsHardClear\":0}]}", "frames 2",
			"server herolist {\"d\":[" + heroes + "],\"dd\":[{\"DeckIdx\":0,\"TeamIdx\":0,\"Slot0\":1000,\"Slot1\":1001,\"Slot2\":1002,\"Slot3\":1003,\"LeaderSlot\":1000}]}", "frames 120");
	}

	const string DailyClear = "server dailydungeonclear {\"e\":0,\"Info\":{\"DungeonIndex\":4,\"JoinLevel\":2,\"MaxJoinCount\":5,\"JoinCount\":3,\"CurrentGold\":5420,\"ClearGold\":400,"
		+ "\"CurrentMasterSkillPoint\":2,\"IsChangeDay\":0,\"GetMobGold\":20,\"IsEventGold\":0,\"IsEventExp\":1},\"EvolutionStoneInfo\":{\"EvolutionStoneBlue\":4,\"EvolutionStoneOrange\":2,"
		+ "\"EvolutionStoneRed\":1,\"EvolutionStoneGreen\":6,\"EvolutionStoneGray\":5},\"RewardList\":[{\"EvolutionStoneType\":204,\"Count\":3}],\"ChangeExp\":[{\"UserLevel\":12,\"Exp\":380,\"IsLevelUp\":0,\"AddExp\":80}]}";
	const string PieceClear = "server piecedungeonclear {\"e\":0,\"Info\":{\"DungeonIndex\":1,\"JoinLevel\":1,\"MaxJoinCount\":3,\"JoinCount\":2,\"IsEasyClear\":1,\"IsNormalClear\":1,\"IsHardClear\":0,"
		+ "\"ClearGold\":200,\"CurrentGold\":5230,\"IsEventGold\":1,\"IsEventExp\":0,\"CurrentMasterSkillPoint\":2,\"IsFirstClear\":1,\"IsChangeDay\":0,\"GetMobGold\":30},"
		+ "\"FirstPieceList\":[{\"MobIndex\":5,\"Count\":2}],\"PieceList\":[{\"MobIndex\":5,\"Count\":1}],\"ChangePieceList\":[{\"MobIndex\":5,\"Count\":10}],"
		+ "\"ChangeExp\":[{\"UserLevel\":12,\"Exp\":360,\"IsLevelUp\":0,\"AddExp\":60}]}";

	// The battle runs on auto (the auto button stays on from battle to battle) until the game asks the server for the clear.
	static void AutoBattle(string clear)
	{
		Game.Run("frames 60");
		if (!CFunc.isAuto) Game.Run("click BattleBottomHUD/autobtn OnBattleBtnClick");
		for (int i = 0; i < 60 && !Game.LastEmit().Contains(clear); i++) Game.Run("frames 10");
	}

	static string GInfo(int gold) => "{\"e\":0,\"userinfo\":{\"UserID\":\"guest7\",\"NickName\":\"Hero7\",\"FConnect\":\"2026-12-01\",\"LConnect\":\"2026-12-10\",\"LastField\":\"Village\",\"UserLevel\":15,\"Gold\":" + gold
		+ ",\"Exp\":0,\"Ohoo\":0,\"AccountID\":7,\"QuestNum\":0,\"Difficult\":0,\"LeagueIndex\":0,\"LeagueRank\":1,\"Nation\":0,\"IsGuild\":0,\"GuildIndex\":-1,\"ManufactureStone\":0,\"AllDungeonClearCount\":0,"
		+ "\"IsAllDungeonClear\":0,\"Tier\":0,\"TeamCost\":30,\"SelectMasterIndex\":1,\"ClearChapterIndex\":0,\"ClearDungeonIndex\":0,\"EvolutionStoneBlue\":0,\"EvolutionStoneRed\":0,\"EvolutionStoneOrange\":0,"
		+ "\"EvolutionStoneGreen\":0,\"EvolutionStoneGray\":0,\"FriendShipPoint\":0,\"ReputationPoint\":0,\"ClearTicket\":0,\"RaidCoin\":0,\"DuelCoin\":0,\"DuelScore\":0,\"LikeCount\":0,"
		+ "\"CurrentMasterSkillPoint\":0,\"MaxMasterSkillPoint\":0,\"FirstMasterIndex\":1,\"HeroInvenCount\":50},\"Tutorial\":[{"
		+ string.Join(",", Enumerable.Range(1, 13).Select(i => "\"Index_" + i + "\":1")) + "}]}";

	static string Guild(int index, string name, int users, int join, int master, int league, int rank, int power) =>
		"{\"Index\":" + index + ",\"Name\":\"" + name + "\",\"MarkA\":1,\"MarkB\":2,\"Nation\":1,\"Level\":3,\"CurrentUser\":" + users + ",\"MaxUser\":20,\"JoinConditionType\":" + join
		+ ",\"JoinCondition\":100,\"BeforeSeasonLeague\":1,\"BeforeSeasonRank\":4,\"BeforeSeasonScore\":100,\"NationWarScore\":50,\"Note\":\"Welcome\",\"CreateTime\":\"2026-11-01\",\"MasterAccountID\":" + master
		+ ",\"League\":" + league + ",\"CurrentRank\":" + rank + ",\"BeforeRank\":4,\"WarWinCount\":2,\"WarLoseCount\":1,\"WarWinScore\":30,\"GuildPower\":" + power + "}";

	static string User(int id, int guild, int grade, int level, string nick, int score) =>
		"{\"AccountID\":" + id + ",\"GuildIndex\":" + guild + ",\"Nation\":1,\"Grade\":" + grade + ",\"Level\":" + level + ",\"TotalWin\":" + (score / 40) + ",\"TotalLose\":1,\"Contribution\":10,\"NickName\":\""
		+ nick + "\",\"JoinTime\":\"2026-11-02\",\"IsNew\":0,\"Tier\":1,\"PrivateScore\":" + score + "}";

	static string War(int id, int blind, int target, int attacks) =>
		"{\"AccountID\":" + id + ",\"IsJoinWar\":1,\"IsWarOfAttack\":0,\"IsWarOfDefense\":0,\"AttackCount\":" + attacks + ",\"WinOfAttack\":0,\"LoseOfAttack\":0,\"WinOfDefense\":0,\"LoseOfDefense\":0,"
		+ "\"BlindIndex\":" + blind + ",\"TargetAccountID\":" + target + ",\"SelectMasterIndex\":1,\"AttackResultID1\":0,\"AttackResultID2\":0,\"Result1\":0,\"Result2\":0}";

	// The guild battle season of December; state 2 (play time) or 4 (reward time) all day.
	static string Events(int state) => "{\"e\":0,\"dateinfo\":[{\"Index\":1,\"EventType\":1,\"Weekly\":1,\"StartDate\":\"2026-12-01 00:00:00\",\"EndDate\":\"2026-12-31 23:59:59\"}],"
		+ "\"timeinfo\":[{\"EventType\":1,\"Type\":" + state + ",\"StartTime\":\"00:00:00\",\"EndTime\":\"23:59:59\"}]}";

	// A known player (level 15) reaches the Village, the server tells the guild battle's days and the player taps the Village's guild button.
	static void GuildButton(int gold = 1000, int state = 2, string heroes = "{\"d\":[],\"dd\":[]}")
	{
		Game.Start();
		Game.Run("click UIAgree/InfoAgree/CheckBoxInfo", "click UIAgree/PersonAgree/CheckBoxPerson", "click UIAgree/OkBtn",
			"click UITitleLogin/touch OnSubmit", "frames 5", "click GuestBtn", "frames 5",
			"server userlogin {\"e\":0,\"Info\":[{\"AccountID\":7,\"IsNickName\":1,\"BlockState\":0,\"IsOpenServer\":1,\"ServerDate\":\"2026-12-10 12:00:00\"}]}",
			"server userinfo " + GInfo(gold), "server herolist " + heroes, "frames 120", "server eventinfo " + Events(state), "click GuildBtn VillageBtnClick", "frames 3");
		Assert.Equal("{\"pN\":\"guildstate\",\"arg\":[7]}", Game.LastEmit());
	}

	static void GuildState()
	{
		Game.Run("server guildstate {\"e\":0,\"d\":[{\"IsGuild\":1,\"GuildIndex\":5,\"SeasonIndex\":3,\"TotalRound\":10,\"CurrentRound\":4}]}");
		Assert.Equal("{\"pN\":\"getguildinfo\",\"arg\":[7,5,4]}", Game.LastEmit());
		Game.Run("server getguildinfo {\"e\":0,\"type\":4,\"dd\":[" + Guild(5, "Dragons", 12, 1, 7, 1, 3, 900) + "],\"ddd\":[" + User(7, 5, 3, 15, "Hero7", 300) + ","
			+ User(11, 5, 2, 12, "Alice", 200) + "," + User(12, 5, 0, 8, "Bob", 50) + "]}", "frames 3");
	}

	const string MInfo = "\"e\":0,\"userinfo\":{\"UserID\":\"guest7\",\"NickName\":\"Hero7\",\"FConnect\":\"2026-12-01\",\"LConnect\":\"2026-12-10\",\"LastField\":\"Village\",\"UserLevel\":5,\"Gold\":1000,\"Exp\":0,\"Ohoo\":0,\"AccountID\":7,\"QuestNum\":0,\"Difficult\":0,\"LeagueIndex\":0,\"LeagueRank\":1,\"Nation\":0,\"IsGuild\":0,\"GuildIndex\":-1,\"ManufactureStone\":0,\"AllDungeonClearCount\":0,\"IsAllDungeonClear\":0,\"Tier\":0,\"TeamCost\":30,\"SelectMasterIndex\":1,\"ClearChapterIndex\":0,\"ClearDungeonIndex\":0,\"EvolutionStoneBlue\":0,\"EvolutionStoneRed\":0,\"EvolutionStoneOrange\":0,\"EvolutionStoneGreen\":0,\"EvolutionStoneGray\":0,\"FriendShipPoint\":120,\"ReputationPoint\":0,\"ClearTicket\":0,\"RaidCoin\":0,\"DuelCoin\":0,\"DuelScore\":0,\"LikeCount\":0,\"CurrentMasterSkillPoint\":0,\"MaxMasterSkillPoint\":0,\"FirstMasterIndex\":1,\"HeroInvenCount\":50}";
	const string MTutorial = ",\"Tutorial\":[{\"Index_1\":1,\"Index_2\":1,\"Index_3\":1,\"Index_4\":1,\"Index_5\":1,\"Index_6\":1,\"Index_7\":1,\"Index_8\":1,\"Index_9\":1,\"Index_10\":1,\"Index_11\":1,\"Index_12\":1,\"Index_13\":1}],\"ChannelInfo\":{\"Language\":1,\"ChannelNumber\":3}";

	// A known player: agreement, guest login, the server's userlogin, userinfo and herolist bring the Village scene.
	static void Village()
	{
		Game.Start();
		Game.Run("click UIAgree/InfoAgree/CheckBoxInfo", "click UIAgree/PersonAgree/CheckBoxPerson", "click UIAgree/OkBtn",
			"click UITitleLogin/touch OnSubmit", "frames 5", "click GuestBtn", "frames 5",
			"server userlogin {\"e\":0,\"Info\":[{\"AccountID\":7,\"IsNickName\":1,\"BlockState\":0,\"IsOpenServer\":1,\"ServerDate\":\"2026-12-10 12:00:00\"}]}",
			"server userinfo {" + MInfo + MTutorial + "}", "server herolist {\"d\":[],\"dd\":[]}", "frames 120");
		Assert.Equal("Village", UnityEngine.Application.loadedLevelName);
	}

	[Fact]
	public void Explore25()
	{
		Village();
		var o = new System.IO.StringWriter(); Host.Out = o;
		string box = "{\"Index\":21,\"PostType\":1,\"TitleType\":4,\"Title\":\"\",\"RemainTime\":7200,\"GiftType1\":6,\"GiftSubIndex1\":0,\"GiftValue1\":1,\"IsUnLimitPost\":0}";
		Game.Run("click MailBtn VillageBtnClick", "server postlist {\"e\":0,\"FriendShipMailLastIndex\":0,\"RandomMailLastIndex\":21,\"GiftMailLastIndex\":0,\"NoticeMailLastIndex\":0,\"GetFriendshipPointOfTotay\":0,"
			+ "\"FriendShipPostList\":[],\"RandomBoxPostList\":[" + box + "," + box.Replace("21", "22").Replace("\"GiftType1\":6", "\"GiftType1\":0").Replace("\"GiftValue1\":1", "\"GiftValue1\":300") + "],\"GiftPostList\":[],\"NoticePostList\":[]}", "frames 3",
			"click UIMailBox/Top/1", "frames 3", "screen", "click UIMailBox/pPanel/21/cbtn", "frames 1",
			"server getpostgift {\"e\":0,\"DelPostIndex\":21,\"IsRandomBox\":1,\"PostType\":1,\"RewardList\":[],\"ChangeList\":[" + string.Join(",", Enumerable.Range(1, 5).Select(i => "{\"Type\":2,\"MobAccountID\":" + (600 + i) + ",\"MobLevel\":1,\"MaxLevel\":30,\"MobExp\":0,\"MobIndex\":" + i + ",\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}")) + "]}",
			"frames 90", "screen", "click UIItemEffect/openBtn", "frames 30", "screen", "click UIItemEffect/conformBtn", "frames 10", "screen");
		o.WriteLine(string.Join("\n", Engine.Exceptions));
		System.IO.File.WriteAllText("/tmp/jr/e25.txt", o.ToString());
	}

	[Fact]
	public void Explore24()
	{
		string heroes = "{\"d\":[" + string.Join(",", Enumerable.Range(0, 4).Select(k => "{\"MobAccountID\":" + (1000 + k) + ",\"AccountID\":7,\"MobLevel\":" + (5 + k) + ",\"MaxLevel\":30,\"MobExp\":0,\"MobIndex\":" + (k + 1)
			+ ",\"IsLock\":0,\"EquipItem0\":-1,\"EquipItem1\":-1,\"EquipItem2\":-1,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}"))
			+ "],\"dd\":[" + string.Join(",", Enumerable.Range(0, 3).Select(t => "{\"DeckIdx\":0,\"TeamIdx\":" + t + ",\"Slot0\":" + (1000 + t) + ",\"Slot1\":" + (t == 0 ? 1003 : -1) + ",\"Slot2\":-1,\"Slot3\":-1,\"LeaderSlot\":" + (1000 + t) + "}")) + "]}";
		GuildButton(1000, 2, heroes);
		GuildState();
		var o = new System.IO.StringWriter(); Host.Out = o;
		Game.Run("click UIGuild/Bottom/Btn");
		Game.Run("server guildwarinfo {\"e\":0,\"enemyguild\":[" + Guild(8, "Tigers", 3, 1, 31, 1, 5, 800) + "],\"enemyguilduser\":[" + User(31, 8, 3, 14, "Ivan", 280) + ","
			+ User(32, 8, 0, 10, "Judy", 120) + "],\"mywaruserinfo\":[" + War(7, 0, 31, 2) + "," + War(11, 1, 32, 1) + "," + War(12, 2, 0, 2) + "],\"enemywaruserinfo\":["
			+ War(31, 1, 7, 2) + "," + War(32, 0, 11, 2) + "],\"score\":[{\"MyScore\":3,\"EnemyScore\":1}],\"guildgold\":[{\"MyGuildGold\":5000,\"EnemyGuildGold\":2000}]}", "frames 60", "screen");
		foreach (Transform t in GameObject.Find("HNode").transform.Find("Point1")) o.WriteLine("P1 child " + t.name + " layer " + t.gameObject.layer);
		Transform pc = GameObject.Find("HNode").transform.Find("Point1").GetChild(GameObject.Find("HNode").transform.Find("Point1").childCount - 1);
		var mi = Managers.I.Guild.GetGuildUser(7).BattleInfo;
		o.WriteLine("DBG join " + mi.IsCanJoinBattle + " atk " + mi.CanAttackCount + " empty " + Managers.I.UserInfo.IsEmptyTeamInDeck(0) + " tier " + Managers.I.UserInfo.Tier);
		Game.Run("click HNode/Point1/" + pc.name, "frames 3", "screen", "click StartGameBtn", "frames 2", "screen", "click UIPopup/yes", "frames 2", "server startattackguild {\"e\":0,\"result\":[{\"TargetAccountID\":31}]}", "frames 2");
		string h(int id, int mob) => "{\"MobAccountID\":" + id + ",\"AccountID\":31,\"MobLevel\":3,\"MobExp\":0,\"MobIndex\":" + mob + ",\"MaxLevel\":30,\"EquipItem0\":-1,\"EquipItem1\":-1,\"EquipItem2\":-1,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}";
		Game.Run("server otherdeckinfo {\"e\":0,\"type\":5,\"userinfo\":[{\"AccountID\":31,\"NickName\":\"Ivan\",\"Nation\":1,\"DuelScore\":1300,\"Tier\":2,\"SelectMasterIndex\":2,"
			+ "\"UserLevel\":14,\"ReputationPoint\":30,\"LikeCount\":3}],\"guildinfo\":[{\"IsGuild\":0}],\"herolist\":[" + string.Join(",", h(901, 2), h(902, 3), h(903, 4))
			+ "],\"deckinfo\":[" + string.Join(",", Enumerable.Range(0, 3).Select(t => "{\"TeamIdx\":" + t + ",\"Slot0\":" + (901 + t) + ",\"Slot1\":-1,\"Slot2\":-1,\"Slot3\":-1,\"LeaderSlot\":" + (901 + t) + "}"))
			+ "],\"itemlist\":[]}", "frames 300", "screen");
		o.WriteLine("LEVEL " + Application.loadedLevelName + " mode " + CFunc.eGameMode + " auto " + CFunc.isAuto + " cam " + CFunc.isCameraAni + " rival " + (Managers.I.Mob.Rival != null) + " clip " + Camera.main.animation.clip?.name + " talk " + CFunc.eTalkTarget + " npc " + Managers.I.Map.CurrentMapNPC);
		if (!CFunc.isAuto) Game.Run("click BattleBottomHUD/autobtn OnBattleBtnClick");
		for (int i = 0; i < 200 && !Game.LastEmit().Contains("endattackguild"); i++) Game.Run("frames 10");
		Game.Run("server endattackguild {\"e\":0,\"result\":[{\"WinGuildIndex\":5,\"RewardType\":0}]}", "frames 60", "screen");
		o.WriteLine(string.Join("\n", Engine.Exceptions));
		System.IO.File.WriteAllText("/tmp/jr/e24.txt", o.ToString());
	}

	[Fact]
	public void Explore21b()
	{
		LoginToVillage();
		var o = new System.IO.StringWriter(); Host.Out = o;
		Game.Run("click PieceDungeonBtn VillageBtnClick", "frames 5", "click UIPieceDungeon/Points/0 OnDungeonBtnClick", "frames 5", "click UIPieceDungeonBattleReady/tBottom/StartBtn",
			"server startcontent {\"e\":0,\"ActionPoint\":38,\"ContentType\":3,\"CurrentMasterSkillPoint\":2,\"IsChangeDay\":0,\"DungonIndex\":1,\"JoinCount\":2,\"MaxJoinCount\":3}");
		AutoBattle("piecedungeonclear");
		Game.Run(PieceClear.Replace("\"IsChangeDay\":0", "\"IsChangeDay\":1"), "frames 5", "click UIPopupPiece/decide", "frames 60", "screen");
		o.WriteLine("PD " + Managers.I.UserInfo.GetPieceDungeon(1).JoinCount + "/" + Managers.I.UserInfo.GetPieceDungeon(1).MaxJoinCount + " " + Managers.I.UserInfo.GetPieceDungeon(2).JoinCount + "/" + Managers.I.UserInfo.GetPieceDungeon(2).MaxJoinCount);
		Game.Run("click UIResultPieceCardEffect/MakeBtn", "frames 30", "screen", "click UIManufacture/tYes", "frames 3", "click UIManufacture/tNo", "frames 3", "screen", "click UIResultPiece/info/Bottom/exitBtn", "frames 5", "server findbossraid {\"e\":0,\"BossMobIndex\":-1,\"BossLevel\":0}", "frames 200", "screen");
		o.WriteLine("LEVEL " + Application.loadedLevelName);
		o.WriteLine(string.Join("\n", Engine.Exceptions));
		System.IO.File.WriteAllText("/tmp/jr/e21b.txt", o.ToString());
	}

	[Fact]
	public void Explore21()
	{
		LoginToVillage();
		var o = new System.IO.StringWriter(); Host.Out = o;
		Game.Run("click DayBtn VillageBtnClick", "server getdailydungeonindex {\"e\":0,\"DailyDungeonIndex\":4}", "frames 5",
			"click UIDailyDungeonBattleReady/tBottom/StartBtn",
			"server startcontent {\"e\":0,\"ActionPoint\":44,\"ContentType\":2,\"CurrentMasterSkillPoint\":2,\"IsChangeDay\":0,\"DungonIndex\":4,\"JoinCount\":3,\"MaxJoinCount\":5}");
		AutoBattle("dailydungeonclear");
		Game.Run(DailyClear, "frames 5", "screen", "click UIResultDaily/Bottom/exitBtn", "frames 5", "server findbossraid {\"e\":0,\"BossMobIndex\":-1,\"BossLevel\":0}", "frames 200", "screen");
		o.WriteLine("LEVEL " + Application.loadedLevelName);
		o.WriteLine(string.Join("\n", Engine.Exceptions));
		System.IO.File.WriteAllText("/tmp/jr/e21.txt", o.ToString());
	}
}
