using System.Linq;
using Xunit;

public class DungeonBattleTest
{
	// A known player (level 12, 5000 gold, 50/60 action points, 3 clear tickets, heroes 1..4 in deck 0 team 0,
	// dungeon 1-0 cleared with 3 stars) logs in as a guest and reaches the Village.
	static void LoginToVillage()
	{
		string ints = string.Join(",", ("UserLevel:12 Gold:5000 Exp:300 Ohoo:100 AccountID:77 QuestNum:1 Difficult:0 LeagueIndex:0 LeagueRank:10 Nation:0 IsGuild:0 GuildIndex:-1 "
			+ "ManufactureStone:0 AllDungeonClearCount:0 IsAllDungeonClear:0 Tier:0 TeamCost:30 SelectMasterIndex:1 ClearChapterIndex:0 ClearDungeonIndex:1 EvolutionStoneBlue:0 "
			+ "EvolutionStoneRed:0 EvolutionStoneOrange:0 EvolutionStoneGreen:0 EvolutionStoneGray:0 FriendShipPoint:0 ReputationPoint:0 ClearTicket:3 RaidCoin:0 DuelCoin:0 "
			+ "DuelScore:0 LikeCount:0 CurrentMasterSkillPoint:2 MaxMasterSkillPoint:5 FirstMasterIndex:1 HeroInvenCount:50").Split(' ').Select(p => "\"" + p.Replace(":", "\":")));
		string tutorial = string.Join(",", Enumerable.Range(1, 13).Select(i => "\"Index_" + i + "\":1"));
		string heroes = string.Join(",", Enumerable.Range(0, 4).Select(k => "{\"MobAccountID\":" + (1000 + k) + ",\"AccountID\":77,\"MobLevel\":" + (5 + k) + ",\"MaxLevel\":30,\"MobExp\":0,\"MobIndex\":" + (k + 1)
			+ ",\"IsLock\":0,\"EquipItem0\":-1,\"EquipItem1\":-1,\"EquipItem2\":-1,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}"));
		Game.Start();
		Game.Run("click UITitleLogin/touch OnSubmit", "frames 5", "click GuestBtn", "frames 5",
			"server userlogin {\"e\":0,\"Info\":[{\"AccountID\":77,\"IsNickName\":1,\"BlockState\":0,\"IsOpenServer\":1,\"ServerDate\":\"2026-12-10 12:00:00\"}]}", "frames 2",
			"server userinfo {\"e\":0,\"userinfo\":{\"UserID\":\"guest77\",\"NickName\":\"Hero77\",\"FConnect\":\"\",\"LConnect\":\"\",\"LastField\":\"Village\"," + ints
				+ "},\"ActionPoint\":[{\"CurrentActionPoint\":50,\"MaxActionPoint\":60,\"RemainTime\":100}],\"masterinfo\":[{\"MasterIndex\":1}],\"Tutorial\":[{" + tutorial + "}],"
				+ "\"dungeoninfo\":[{\"ChapterIndex\":0,\"DungeonIndex\":0,\"ClearLevel\":3,\"IsChapterClear\":0,\"IsChapterGetReward\":0,\"DungeonRotateClearCount\":0,\"DungeonRotateClearIndex\":0}]}", "frames 2",
			"server herolist {\"d\":[" + heroes + "],\"dd\":[{\"DeckIdx\":0,\"TeamIdx\":0,\"Slot0\":1000,\"Slot1\":1001,\"Slot2\":1002,\"Slot3\":1003,\"LeaderSlot\":1000}]}", "frames 120");
	}

	// From the Village to the battle ready screen of dungeon 1-<dungeon>.
	static void OpenDungeon(int dungeon)
	{
		Game.Run("click DungeonBtn VillageBtnClick", "frames 30", "click UIDungeon/pPanel/0", "frames 30", "click UIDungeonDetail/pPanel/" + dungeon, "frames 30");
	}

	[Fact]
	public void Dbg()
	{
		Game.Start();
		System.IO.File.WriteAllText("/tmp/j20/dbg.log", (Managers.I == null) + "\n" + string.Join("\n", UnityEngine.Engine.Exceptions) + "\n" + string.Join(",", UnityEngine.Engine.Roots().Select(g => g.name)));
	}

	[Fact]
	public void Scratch()
	{
		LoginToVillage();
		OpenDungeon(1);
		Game.Run("click StartBtn", "frames 5", "server startcontent {\"e\":0,\"ActionPoint\":45,\"ContentType\":1,\"CurrentMasterSkillPoint\":2,\"HelpItem\":0,\"CurrentGold\":5000,\"CurrentOhoo\":100}", "frames 60");
		var log = new System.IO.StreamWriter("/tmp/j20/scratch.log");
		log.WriteLine("mode " + CFunc.eGameMode + " heroes " + Managers.I.Mob.HeroList.Count + " enemies " + Managers.I.Mob.NowBattleEnemyList.Count + " all " + Managers.I.Mob.AllEnemyList.Count);
		foreach (var ex in UnityEngine.Engine.Exceptions) log.WriteLine(ex);
		UnityEngine.Engine.Exceptions.Clear();
		Game.Run("click BattleBottomHUD/autobtn OnBattleBtnClick");
		int emits = SocketIO.SocketIOComponent.Emitted.Count;
		for (int f = 0; f < 60; f++)
		{
			Game.Run("frames 10");
			foreach (string l in SocketIO.SocketIOComponent.Emitted.Skip(emits).Select(x => x.data.ToString())) log.WriteLine(l); emits = SocketIO.SocketIOComponent.Emitted.Count;
			log.WriteLine("t" + f + " mode " + CFunc.eGameMode + " heroturn " + Managers.I.Battle.IsHeroTurnCheck + " heroes " + string.Join(",", Managers.I.Mob.HeroList.Select(b => b ? b.name + ":" + b.Stat.HP + ":" + b.AnimCtrl.eOrder : "-"))
				+ " round " + Managers.I.Battle.CurrnetRound + " zone " + Managers.I.Map.NowFightZoneIndx + " enemies " + string.Join(",", Managers.I.Mob.NowBattleEnemyList.Select(b => b ? b.name + ":" + b.Stat.HP + ":" + b.AnimCtrl.eOrder : "-")));
			foreach (var ex in UnityEngine.Engine.Exceptions) log.WriteLine(ex);
			UnityEngine.Engine.Exceptions.Clear();
		}
		log.Close();
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}
}
