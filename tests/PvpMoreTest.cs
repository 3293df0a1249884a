using System.Linq;
using Xunit;

public class PvpMoreTest
{
	// The live duel that the server matched, the rival first, up to its map.
	static void LiveDuel(params string[] before)
	{
		PvpTest.OpenPvp(more: Game.Pieces(3));
		// First 22 gives the opening turn to the rival, so the map opens on his turn.
		Game.Run("click RealRanking", "click StartBtn", "server startpvpmatch {\"e\":0}", "frames 5",
			"server startpvp {\"PvPInfo\":{\"First\":22,\"MapNumber\":2,\"AccountIDA\":7,\"AccountIDB\":22,\"IsDoubleGameA\":0,\"IsDoubleGameB\":0,\"SelectDeckA\":0,\"SelectDeckB\":0}}",
			"server otherdeckinfo " + Game.RivalDeck(3));
		Game.Run(before);
		// Waits up to 400 frames for the map. It stops early once endpvp has gone out, which a
		// turn sync before the map causes.
		for (int f = 0; f < 400 && CFunc.eGameMode != EUtil.GameMode.Battle && !Game.LastEmit().Contains("endpvp"); f++) Game.Run("frames 1");
	}

	// The rival's action as the server passes it on: the rival's hero in <attacker> attacks the targets.
	static string Action(int attacker, string targets)
	{
		// syncHP 600 is the rival's HP as the server passes it on. The test takes my heroes'
		// damage off this same 600.
		return "{\"e\":0,\"actiondata\":{\"attackerSlot\":" + attacker + ",\"actionType\":" + (int)EUtil.PvpActionType.Attack + ",\"targetEnemy\":true,\"attackBuffApply\":false,"
			+ "\"addBuffApply\":false,\"addBuffTargetEnemy\":false,\"syncHP\":600,\"syncMP\":0,\"targetSlotList\":[" + targets + "],\"addBuffTargetSlotList\":[]}}";
	}

	/// <summary>
	/// One hit with no critical and no miss, so the damage lands exactly as given.
	/// </summary>
	static string Target(int slot, int damage) { return "{\"targetSlot\":" + slot + ",\"Damage\":[" + damage + "],\"Cri\":[false],\"Miss\":[false]}"; }

	static string[] Chat() { return Host.Find("UIPvpResult/chatTextList").GetComponent<UITextList>().paragraphs.ToArray(); }

	// The live duel fought to its end: the rival's action comes from the server and hits my first hero; my heroes' attacks go to the server
	// with the damage the game computed; the rival's blows that kill my team in two rounds lose the duel. On the result the rival's chat,
	// quick talk, rematch request and leaving show in the chat, and my own line goes to the server.
	[Fact]
	public void LiveDuelFoughtAndLost()
	{
		LiveDuel();
		Assert.Equal((EUtil.GameMode.Battle, false), (CFunc.eGameMode, Managers.I.Battle.IsHeroTurnCheck));
		Game.Run("server pvpaction " + Action(1, Target(1, 100)), "frames 60");
		// The rival's 100 damage lands on the first hero only, and the second keeps 650.
		Assert.Equal(new[] { 500f, 650f }, Managers.I.Mob.HeroList.Select(b => b.Stat.HP));
		Assert.True(Managers.I.Battle.IsHeroTurnCheck);
		// The rival's team of this round has a single hero.
		Body rival = Managers.I.Mob.NowBattleEnemyList.Single();
		Game.Run("click hero1btn OnBattleBtnClick", "click Attackbtn OnSkillClick", "click hero2btn OnBattleBtnClick", "click Attackbtn OnSkillClick", "frames 10");
		// Only the pvpaction emits, in order: the first from hero 1, the second from hero 2.
		string[] mine = SocketIO.SocketIOComponent.Emitted.Select(e => e.data.ToString()).Where(e => e.Contains("pvpaction")).ToArray();
		Assert.Equal(2, mine.Length);
		Assert.Contains("\"attackerSlot\":1,\"actionType\":" + (int)EUtil.PvpActionType.Attack, mine[0]);
		Assert.Contains("\"attackerSlot\":2,", mine[1]);
		// Each emit carries one damage value, read between "Damage":[ and the next ].
		int[] damage = mine.Select(e => int.Parse(e.Split("\"Damage\":[")[1].Split(']')[0])).ToArray();
		// The rival's HP is 600 less both heroes' damage, so the game applied what it sent.
		Assert.Equal(600 - damage.Sum(), (int)rival.Stat.HP);
		bool sent = false;
		// Each rival turn gets one action only: sent stays true until the turn passes back to the
		// heroes. 9999 on every living hero wipes the team each round.
		for (int k = 0; k < 200 && !Game.LastEmit().Contains("endpvp"); k++)
		{
			if (CFunc.eGameMode == EUtil.GameMode.Battle && !Managers.I.Battle.IsHeroTurnCheck && !sent)
				Game.Run("server pvpaction " + Action((int)Managers.I.Mob.NowBattleEnemyList.First(b => b && !b.IsDie).eSlotNum,
					string.Join(",", Managers.I.Mob.HeroList.Where(b => b && !b.IsDie).Select(b => Target((int)b.eSlotNum, 9999)))));
			sent = CFunc.eGameMode == EUtil.GameMode.Battle && !Managers.I.Battle.IsHeroTurnCheck;
			Game.Run("frames 10");
		}
		// Two rounds lost of three end the duel, with no round won.
		Assert.Equal((0, 2), (Managers.I.Battle.TournamentWinHero, Managers.I.Battle.TournamentWinEnemy));
		// The third argument, 0, reports the loss.
		Assert.Equal("{\"pN\":\"endpvp\",\"arg\":[7,22,0," + (int)EUtil.PvpMode.Real + "]}", Game.LastEmit());
		Game.Run("server endpvp {\"e\":0,\"EndInfo\":{\"WinAccountID\":22,\"IsSeasonEnd\":0,\"DuelCoin\":40,\"WinningStreak\":0,\"DuelScore\":1230,\"Ranking\":44,"
			+ "\"GetDuelScore\":-20,\"BonusDuelScore\":0,\"WinningStreakBonus\":0,\"GetDuelCoin\":3,\"IsDoubleGame\":0,\"MyPvPCount\":2,\"OtherPvPCount\":3,\"CreateTime\":\"10001\"}}", "frames 120");
		Assert.Equal(LangData.Get("Text_310"), Game.Label("UIPvpResult/Result/ResultText/LoseText"));
		Game.Run("server pvpchatting {\"Msg\":\"gg\"}", "server pvpchatting_type {\"Type\":1}", "server reqchallenge {\"e\":0,\"AccountID\":22}",
			"type UIPvpResult/chatInput@OnSubmitChat well played", "server leavepvproom {\"e\":0,\"AccountID\":22}");
		Assert.Equal("{\"pN\":\"pvpchatting\",\"arg\":[7,\"Hero\",\"well played\"]}", SocketIO.SocketIOComponent.Emitted.Last(e => e.data.ToString().Contains("pvpchatting")).data.ToString());
		// The rival's lines come in green under his name and mine in gray. The rematch request and
		// his leaving show as plain texts naming him.
		Assert.Equal(new[] { "[00FF00][Bob] : gg", "[00FF00][Bob] : " + LangData.Get("QuickChat06"), string.Format(LangData.Get("Text_622"), "Bob"),
			"[B4B4B4][Hero] : [FFFFFF]well played", string.Format(LangData.Get("Text_621"), "Bob") }, Chat());
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// A running live duel ends as the server tells: the rival giving up wins it, my giving up loses it; a turn timed out (the server's turn
	// sync) loses it for the side whose turn it is, the rival's here; a turn sync before the map opened loses it for me when the map opens.
	[Theory]
	[InlineData("pvpgiveup {\"e\":0,\"AccountID\":22}", false, 1)]
	[InlineData("pvpgiveup {\"e\":0,\"AccountID\":7}", false, 0)]
	[InlineData("pvpturnsync {\"e\":0}", false, 1)]
	[InlineData("pvpturnsync {\"e\":0}", true, 0)]
	public void GivingUpAndTurnSyncEndTheDuel(string ev, bool beforeMap, int win)
	{
		// Before the map opens, the event runs inside LiveDuel, ahead of its wait for the map.
		if (beforeMap)
			LiveDuel("server " + ev);
		else
		{
			LiveDuel();
			Assert.Equal(EUtil.GameMode.Battle, CFunc.eGameMode);
			Game.Run("server " + ev);
		}
		Assert.Equal("{\"pN\":\"endpvp\",\"arg\":[7,22," + win + "," + (int)EUtil.PvpMode.Real + "]}", Game.LastEmit());
		// The game's side ends too: out of battle, with the duel marked as ended.
		Assert.Equal((EUtil.GameMode.OutGame, true), (CFunc.eGameMode, Managers.I.Battle.EndPvp));
	}

	// A live duel's answer with an error shows the game's error popup with the error's text.
	[Theory]
	[InlineData("pvpaction")]
	[InlineData("pvpturnsync")]
	[InlineData("reqchallenge")]
	[InlineData("ackchallenge")]
	public void LiveAnswerWithAnErrorShowsThePopup(string ev)
	{
		LiveDuel();
		Game.ServerError(ev, "103001");
	}

	// The tournament battle: the league's ranking offers the place above mine; the battle's start shows me and that master; on the tournament map
	// the master's monsters of each round's zone of the table's map stand against my deck's team of the round; the three rounds lost (my heroes attacking each turn), the
	// result shows the loss and my place that falls, and the server is told; its answer sets the league and place.
	[Fact]
	public void TournamentBattleFoughtToItsEnd()
	{
		PvpTest.ToVillage(Game.Pieces(3));
		Game.Run("click Myherobtn VillageBtnClick", "frames 5", "click Slot0/1", "frames 5", "click GetBtn", "frames 5", "click UIHeroBookDungeon/BackBtn", "frames 5",
			"click UITournament/pPanel/1", "frames 5", "click UIRankingList/pPanel/1/startbtn", "frames 5");
		// The player's rank is 2, so the place above is rank 1 of the table.
		TournamentData.TournamentInfo above = TournamentData.I.GetTournament("Tournament_League1", 1).Value;
		Assert.Equal(new[] { "Hero", LangData.Get(MasterData.I.GetMasterInfo(above.NpcIndex).Value.Name) }, new[] { "name1", "name2" }.Select(l => Game.Label("UIBattleReady/tMid/" + l)));
		// The sprites count places from one: the player's 3rd and the master's 2nd.
		Assert.Equal(new[] { "3", "2" }, new[] { "num11", "num21" }.Select(l => Host.Find("UIBattleReady/tMid/" + l).GetComponent<UISprite>().spriteName));
		Game.Run("click UIBattleReady/StartBtn", "frames 5");
		System.Collections.Generic.List<int[]> heroes = new System.Collections.Generic.List<int[]>(), rivals = new System.Collections.Generic.List<int[]>();
		bool fighting = false;
		for (int k = 0; k < 6000 && !Game.LastEmit().Contains("tournamentclear"); k++)
		{
			// Teams are noted once per round, on the frame the battle mode begins.
			if (CFunc.eGameMode == EUtil.GameMode.Battle && !fighting)
			{
				heroes.Add(Managers.I.Mob.HeroList.Select(b => b.Stat.MyData.MobAccountID).ToArray());
				rivals.Add(Managers.I.Mob.NowBattleEnemyList.Select(b => b.Stat.MyData.Index).ToArray());
			}
			// On every tenth frame of the player's turn with no order running, each living hero
			// without an order attacks.
			if (k % 10 == 0 && CFunc.eGameMode == EUtil.GameMode.Battle && Managers.I.Battle.IsHeroTurnCheck && !Managers.I.Order.IsOrder())
				foreach (Body b in Managers.I.Mob.HeroList.Where(b => b && !b.IsDie && !b.MyOneOrder).ToList())
					Game.Run("click hero" + (int)b.eSlotNum + "btn OnBattleBtnClick", "click Attackbtn OnSkillClick");
			fighting = CFunc.eGameMode == EUtil.GameMode.Battle;
			Game.Run("frames 1");
		}
		Assert.Equal((EUtil.BattleType.Tournament, above.MapImage), (Managers.I.Battle.MainBattleType, UnityEngine.Application.loadedLevelName));
		// The rounds use the deck's teams in order.
		Assert.Equal(new[] { new[] { 101, 102 }, new[] { 103, 104 }, new[] { 105, 106 } }, heroes);
		// Each round faces the monsters of its zone of the tournament map, and -1 marks an empty
		// spawn.
		Assert.Equal(Enumerable.Range(0, 3).Select(z => MapData.I.GetZoneSetting(above.MapIndex, z).Value.Monster.Select(m => m.Spawn_MonsterIndex).Where(m => m != -1).ToArray()), rivals);
		Assert.Equal((0, 3), (Managers.I.Battle.TournamentWinHero, Managers.I.Battle.TournamentWinEnemy));
		// The loss goes out before the result shows.
		Assert.Equal("{\"pN\":\"tournamentclear\",\"arg\":[7," + WebManager.TournamentResult.Lose + ",0,1,2]}", Game.LastEmit());
		Game.Run("frames 200");
		Assert.Equal("gameover_text_Lose", Host.Find("UIResult/rImg").GetComponent<UISprite>().spriteName);
		// The player's place falls from 3 to 4.
		Assert.Equal(new[] { "4", "change_rank_down" }, new[] { "num2", "updown" }.Select(l => Host.Find("UIResult/tRanking/1/" + l).GetComponent<UISprite>().spriteName));
		Game.Run("server tournamentclear {\"e\":0,\"d\":{\"Difficult\":0,\"LeagueIndex\":1,\"LeagueRanking\":3}}");
		Assert.Equal(3, Managers.I.UserInfo.LeagueRanking);
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// Two duels in a row: after a live duel (the rival gave up) the tournament battle's map opens and its first round starts, with no error.
	[Fact]
	public void ATournamentAfterALiveDuel()
	{
		LiveDuel();
		// The rival gives up, so the live duel is won before the tournament starts.
		Game.Run("server pvpgiveup {\"e\":0,\"AccountID\":22}", "server endpvp {\"e\":0,\"EndInfo\":{\"WinAccountID\":7,\"IsSeasonEnd\":0,\"DuelCoin\":40,\"WinningStreak\":3,\"DuelScore\":1270,"
			+ "\"Ranking\":40,\"GetDuelScore\":20,\"BonusDuelScore\":0,\"WinningStreakBonus\":0,\"GetDuelCoin\":3,\"IsDoubleGame\":0,\"MyPvPCount\":2,\"OtherPvPCount\":3,\"CreateTime\":\"10001\"}}",
			"frames 120", "click UIPvpResult/ExitBtn", "frames 200");
		Game.Run("click Myherobtn VillageBtnClick", "frames 5", "click Slot0/1", "frames 5", "click GetBtn", "frames 5", "click UIHeroBookDungeon/BackBtn", "frames 5",
			"click UITournament/pPanel/1", "frames 5", "click UIRankingList/pPanel/1/startbtn", "frames 5", "click UIBattleReady/StartBtn", "frames 300");
		// After the live duel, the tournament's map still loads and its battle mode starts.
		Assert.Equal(("BattleZone_01", EUtil.GameMode.Battle), (UnityEngine.Application.loadedLevelName, CFunc.eGameMode));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}
}
