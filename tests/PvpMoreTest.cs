using System.Linq;
using Xunit;

public class PvpMoreTest
{
	static string Hero(int id, int account, int index, int level)
	{
		return "{\"MobAccountID\":" + id + ",\"AccountID\":" + account + ",\"MobLevel\":" + level + ",\"MaxLevel\":30,\"MobExp\":0,\"MobIndex\":" + index
			+ ",\"IsLock\":0,\"EquipItem0\":-1,\"EquipItem1\":-1,\"EquipItem2\":-1,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}";
	}

	static string Team(int team, int a, int b) { return "{\"DeckIdx\":0,\"TeamIdx\":" + team + ",\"Slot0\":" + a + ",\"Slot1\":" + b + ",\"Slot2\":-1,\"Slot3\":-1,\"LeaderSlot\":" + a + "}"; }

	static void OpenPvp()
	{
		string ints = string.Join(",", ("UserLevel:15 Gold:5000 Exp:10 Ohoo:300 AccountID:7 QuestNum:1 Difficult:0 LeagueIndex:1 LeagueRank:2 Nation:1 IsGuild:0 GuildIndex:-1 "
			+ "ManufactureStone:0 AllDungeonClearCount:0 IsAllDungeonClear:0 Tier:1 TeamCost:20 SelectMasterIndex:1 ClearChapterIndex:0 ClearDungeonIndex:0 EvolutionStoneBlue:0 "
			+ "EvolutionStoneRed:0 EvolutionStoneOrange:0 EvolutionStoneGreen:0 EvolutionStoneGray:0 FriendShipPoint:0 ReputationPoint:0 ClearTicket:0 RaidCoin:0 DuelCoin:0 "
			+ "DuelScore:0 LikeCount:0 CurrentMasterSkillPoint:3 MaxMasterSkillPoint:5 FirstMasterIndex:1 HeroInvenCount:50").Split(' ').Select(p => "\"" + p.Replace(":", "\":")));
		string tutorial = string.Join(",", Enumerable.Range(1, 13).Select(i => "\"Index_" + i + "\":1"));
		Game.Start();
		Game.Run("click UITitleLogin/touch OnSubmit", "frames 5",
			"server userlogin {\"e\":0,\"Info\":[{\"AccountID\":7,\"IsNickName\":1,\"BlockState\":0,\"IsOpenServer\":1,\"ServerDate\":\"2026-12-10 12:00:00\"}]}",
			"server userinfo {\"e\":0,\"userinfo\":{\"UserID\":\"guest1\",\"NickName\":\"Hero\",\"FConnect\":\"\",\"LConnect\":\"\",\"LastField\":\"\"," + ints
				+ "},\"masterinfo\":[{\"MasterIndex\":1},{\"MasterIndex\":2}],\"HeroBook\":[],\"Tutorial\":[{" + tutorial + "}]}",
			"server herolist {\"e\":0,\"d\":[" + string.Join(",", Enumerable.Range(0, 6).Select(k => Hero(101 + k, 7, k + 1, 3 + k))) + "],\"dd\":["
				+ string.Join(",", Team(0, 101, 102), Team(1, 103, 104), Team(2, 105, 106)) + "]}", "frames 60");
		Game.Run("click PvpBtn VillageBtnClick", "frames 5",
			"server getpvpinfo {\"e\":0,\"PvPInfo\":[{\"IsPvPJoin\":1,\"DuelScore\":1250,\"PvPCount\":3,\"MaxPvpCount\":3,\"Rank\":42,\"TotalDuel\":10,\"WinDuel\":7,"
				+ "\"WinningStreak\":2,\"RemainTime\":90000,\"SeasonIndex\":3,\"IsBeforeSeason\":0,\"IsOpenRealPvp\":1}]}", "frames 5");
	}

	static string RivalDeck(int type)
	{
		return "{\"e\":0,\"type\":" + type + ",\"userinfo\":[{\"AccountID\":22,\"NickName\":\"Bob\",\"Nation\":1,\"DuelScore\":1300,\"Tier\":2,\"SelectMasterIndex\":2,"
			+ "\"UserLevel\":16,\"ReputationPoint\":30,\"LikeCount\":3}],\"guildinfo\":[{\"IsGuild\":0}],\"herolist\":[" + string.Join(",", Hero(901, 22, 2, 3), Hero(902, 22, 3, 3), Hero(903, 22, 4, 3))
			+ "],\"deckinfo\":[" + string.Join(",", Enumerable.Range(0, 3).Select(t => "{\"TeamIdx\":" + t + ",\"Slot0\":" + (901 + t) + ",\"Slot1\":-1,\"Slot2\":-1,\"Slot3\":-1,\"LeaderSlot\":" + (901 + t) + "}"))
			+ "],\"itemlist\":[]}";
	}

	// The live duel, the rival first, opens on the duel map.
	static void LiveDuel()
	{
		OpenPvp();
		Game.Run("click RealRanking", "click StartBtn", "server startpvpmatch {\"e\":0}", "frames 5",
			"server startpvp {\"PvPInfo\":{\"First\":22,\"MapNumber\":2,\"AccountIDA\":7,\"AccountIDB\":22,\"IsDoubleGameA\":0,\"IsDoubleGameB\":0,\"SelectDeckA\":0,\"SelectDeckB\":0}}",
			"server otherdeckinfo " + RivalDeck(3), "frames 300");
	}

	[Fact]
	public void Explore()
	{
		LiveDuel();
		System.IO.StringWriter w = new System.IO.StringWriter();
		w.WriteLine(CFunc.eGameMode + " turn " + Managers.I.Battle.IsHeroTurnCheck + " mode " + Managers.I.Battle.PvpMode + " map " + Managers.I.Map.CurrentMapType);
		foreach (var b in Managers.I.Mob.HeroList) w.WriteLine("hero " + b.Stat.MyData.MobAccountID + " " + b.eSlotNum + " hp " + b.Stat.HP);
		foreach (var b in Managers.I.Mob.NowBattleEnemyList) w.WriteLine("enemy " + b.Stat.MyData.Index + " " + b.eSlotNum + " hp " + b.Stat.HP);
		foreach (var e in SocketIO.SocketIOComponent.Emitted.Skip(3)) w.WriteLine(e.data.ToString());
		foreach (var x in UnityEngine.Engine.Exceptions) w.WriteLine(x);
		System.IO.File.WriteAllText("/tmp/j23b/out.txt", w.ToString());
	}
}
