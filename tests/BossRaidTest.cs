using System.Linq;
using UnityEngine;
using Xunit;

// The boss raid (UIBossRaid, UIPopupBossRaidUserList, BossRaidManager, the BossRaid scene with UIBossMobInfo and UIBossRaidInfo, UIBossRaidResult).
public class BossRaidTest
{
	// A known player (level 12, 100 ohoo, heroes 1..4 at levels 5..8 in deck 0 team 0) logs in as a guest; townstate tells the boss found and its seconds left.
	static void LoginToVillage(int bossIndex, int remainSec)
	{
		Game.ToVillage(77, 12, 5000, 100, Game.Fighter + Game.Pieces(2), Game.Heroes(), Game.TownState(bossIndex, remainSec), "frames 30");
	}

	static string Boss(int index, int account, string nick, int total, int remainHp, int members, int level, int remainTime)
	{
		// The nick is pasted in unescaped, so it must hold no quote or backslash; every boss here
		// is mob 6 and active.
		return "{\"Index\":" + index + ",\"AccountID\":" + account + ",\"NickName\":\"" + nick + "\",\"BossMobIndex\":6,\"BossTotalHP\":" + total + ",\"BossRemainHP\":" + remainHp
			+ ",\"JoinUserCount\":" + members + ",\"Level\":" + level + ",\"IsActive\":1,\"RemainTime\":" + remainTime + "}";
	}

	// The boss list: my boss (index 11, mob 6 at level 10) and the friends' bosses.
	static string List(int joinCount, int isEnd, int remainTime, int remainHp, params string[] friends)
	{
		// My boss always comes first, as index 11 of account 77 with 200000 HP, two members and
		// level 10; remainTime serves both my raid and that entry.
		return "server bossraidlist {\"e\":0,\"MyBossRaid\":{\"BossMobIndex\":6,\"JoinCount\":" + joinCount + ",\"IsEnd\":" + isEnd + ",\"RemainTime\":" + remainTime + ",\"UiVisible\":1},\"BossRaidList\":["
			+ string.Join(",", new[] { Boss(11, 77, "Hero77", 200000, remainHp, 2, 10, remainTime) }.Concat(friends)) + "]}";
	}

	/// <summary>
	/// The title of my list item only; the friends' rows write "LV." and the raid scene and reward
	/// "Lv." instead.
	/// </summary>
	static string BossName(int level) { return LangData.Get("Text_Level") + level + " " + LangData.Get(MobData.I.GetMobInfo(6).Value.Name); }

	/// <summary>
	/// Emitted is static and keeps growing across tests, so callers count it before the action and
	/// read only what came after.
	/// </summary>
	static string[] EmitsSince(int count) { return SocketIO.SocketIOComponent.Emitted.Skip(count).Select(e => e.data.ToString()).ToArray(); }

	[Fact]
	public void KnownPlayerOpensTheBossListSeesTheMembersFightsHerBossAndSeesTheResult()
	{
		// 3000 s left is under RaidBossTimeStep2 (7200): the friends' time is over, my boss can be fought.
		LoginToVillage(6, 3000);
		Game.Run("click BossListBtn VillageBtnClick");
		Assert.Equal("{\"pN\":\"bossraidlist\",\"arg\":[77,1]}", Game.LastEmit());
		Game.Run(List(0, 0, 3000, 150000, Boss(12, 88, "Mina", 30000, 9000, 4, 12, 9000), Boss(13, 99, "Jun", 10000, 10000, 1, 8, 8000)), "frames 30");
		Assert.Equal(BossName(10), Game.Label("UIBossRaid/UIBossRaidListItem/title"));
		// Remaining over total HP of my boss, as sent in the list.
		Assert.Equal("150000 / 200000", Game.Label("UIBossRaid/UIBossRaidListItem/hpbarcnt"));
		Assert.Equal("2 / 10", Game.Label("UIBossRaid/UIBossRaidListItem/member"));
		Assert.Equal(LangData.Get("Text_53"), Game.Label("UIBossRaid/UIBossRaidListItem/notice"));
		// A friend's boss shows its time less the friends' time: 9000 - 7200 s.
		Assert.Equal("LV.12 " + LangData.Get(MobData.I.GetMobInfo(6).Value.Name), Game.Label("UIBossRaid/pPanel/88/name"));
		Assert.Equal("Mina", Game.Label("UIBossRaid/pPanel/88/finder"));
		Assert.Equal("00:30:00", Game.Label("UIBossRaid/pPanel/88/time"));
		// 9000 of Mina's 30000 HP left.
		Assert.Equal("30%", Game.Label("UIBossRaid/pPanel/88/hpbarcnt"));
		// Jun: 8000 - 7200 = 800 s, 13 min 20 s.
		Assert.Equal("00:13:20", Game.Label("UIBossRaid/pPanel/99/time"));
		// The members of my boss with their share of its HP.
		Game.Run("click UIBossRaid/UIBossRaidListItem/fBtn");
		// Account, boss owner and boss index, as in the first three of hitbossraid.
		Assert.Equal("{\"pN\":\"bossraidjoinuser\",\"arg\":[77,77,11]}", Game.LastEmit());
		Game.Run("server bossraidjoinuser {\"e\":0,\"TotalBossHP\":20000,\"OwnerAccountID\":77,\"BossJoinUserList\":[{\"MasterIndex\":1,\"Level\":12,\"NickName\":\"Hero77\",\"TotalHit\":3000},"
			+ "{\"MasterIndex\":101,\"Level\":9,\"NickName\":\"Mina\",\"TotalHit\":2000}]}", "frames 5");
		// 3000 of the answer's TotalBossHP 20000 is 15%; the popup takes its total from this
		// answer, not the list's 200000.
		Assert.Equal("3000(15.00%)", Game.Label("UIPopupBossRaidUserList/pPanel/1/point"));
		// The member's own Level (9), not her boss's 12 from the list.
		Assert.Equal("Lv.9 Mina", Game.Label("UIPopupBossRaidUserList/pPanel/101/name"));
		Assert.Equal(0.75, Host.Find("UIPopupBossRaidUserList/pPanel/101/hithp").GetComponent<UIProgressBar>().value, 3); // the HP left after both hits: 1 - (3000 + 2000) / 20000
		Assert.Equal(LangData.Get("Text_805"), Game.Label("UIPopupBossRaidUserList/pPanel/9/none"));
		Game.Run("click UIPopupBossRaidUserList/closeBtn", "frames 2");
		// The attack sends the damage that the deck deals in the raid by the battle's rules (TheAttackSendsWhatTheDeckDealsByTheBattleRules).
		Game.Run("click UIBossRaid/UIBossRaidListItem/battleBtn");
		int damage = SentDamage();
		// The answer echoes the sent damage and takes it off my boss's 150000 HP left.
		Game.Run("server hitbossraid {\"e\":0,\"Info\":{\"Ohoo\":100,\"SpendOhoo\":0,\"BossRaidIndex\":11,\"RemainHitPoint\":" + (150000 - damage) + ",\"HitPoint\":" + damage + ",\"GetRaidCoin\":3}}", "frames 60");
		Assert.Equal("ground_boss", Application.loadedLevelName);
		Assert.Equal("Lv.10 " + LangData.Get(MobData.I.GetMobInfo(6).Value.Name), Game.Label("UIBossMobInfo/name"));
		Assert.Equal("Lv.5", Game.Label("UIBossRaidInfo/Team0/1Slot/Label"));
		// All four heroes of team 0 take part.
		Assert.Equal(4, Managers.I.Mob.HeroList.Count);
		// The raid time runs out (the boss escapes); the result shows the damage sent and taken, of my boss's 150000 of 200000 HP.
		Game.Run("frames 1000");
		Assert.True(UIBossRaidResult.GetActive());
		// Damage over the 200000 total with two decimals: 3000 would read "3000(1.50%)".
		Assert.Equal("DAMAGE : " + damage + "(" + (damage / 200000f * 100).ToString("F2") + "%)", Game.Label("UIBossRaidResult/ResultMy/Damage/Text"));
		// Integer division by 2000 gives the whole percent of 200000 left, truncated: damage 3000
		// leaves 147000, so 73%.
		Assert.Equal((150000 - damage) / 2000 + "%", Game.Label("UIBossRaidResult/ResultMy/Damage/Hp/Value"));
		// Counted before the click so only the emits it causes are checked.
		int emits = SocketIO.SocketIOComponent.Emitted.Count;
		Game.Run("click UIBossRaidResult/Bottom/BossListBtn", "frames 60");
		Assert.Equal("Village", Application.loadedLevelName);
		// Back in the Village the boss list is asked for again.
		Assert.Contains("{\"pN\":\"bossraidlist\",\"arg\":[77,1]}", EmitsSince(emits));
		Assert.Empty(Engine.Exceptions);
	}

	// When the raid time is over, the battle button takes the reward: the boss killed or escaped, and the raid ends.
	[Fact]
	public void TheRaidOverTakesTheRewardAndEndsTheRaid()
	{
		// No seconds left: the raid is over at login, so the state is Reward.
		LoginToVillage(6, 0);
		Assert.Equal(EUtil.BossRaidState.Reward, CFunc.eBossRaidState);
		// Joined once, ended, with no time and no HP left.
		Game.Run("click BossListBtn VillageBtnClick", List(1, 1, 0, 0), "frames 30");
		Assert.Equal(LangData.Get("Text_728"), Game.Label("UIBossRaid/UIBossRaidListItem/battleNotice"));
		Assert.Equal(LangData.Get("Text_49"), Game.Label("UIBossRaid/UIBossRaidListItem/battleBtn/Label"));
		Assert.Equal("--", Game.Label("UIBossRaid/UIBossRaidListItem/time"));
		Game.Run("click UIBossRaid/UIBossRaidListItem/battleBtn");
		// Account and my boss index 11.
		Assert.Equal("{\"pN\":\"rewardbossraid\",\"arg\":[77,11]}", Game.LastEmit());
		Game.Run("server rewardbossraid {\"e\":0,\"Info\":{\"BossIndex\":6,\"BossLevel\":10,\"IsKill\":1},\"RewardItem\":[{\"ItemType\":1,\"ItemIndex\":0,\"ItemCount\":500}]}", "frames 30");
		// IsKill 1 appends KILL to the title.
		Assert.Equal("Lv.10 " + LangData.Get(MobData.I.GetMobInfo(6).Value.Name) + " KILL", Game.Label("UIRewardPopup/Title"));
		Assert.Equal(EUtil.BossRaidState.None, CFunc.eBossRaidState);
		Assert.Empty(Engine.Exceptions);
	}

	// With no boss, a new one is found; its first hours are the friends' time, and its owner fights a friend's boss meanwhile:
	// the attack takes at most the boss's remaining HP, and the friend's result shows that share of its HP.
	[Fact]
	public void AFoundBossWaitsForFriendsAndAFriendsBossTakesAtMostItsHp()
	{
		// Boss index -1: no boss at login.
		LoginToVillage(-1, 0);
		Game.Run("click Village/btns/BossVisibleBtn VillageBtnClick");
		Assert.Equal("{\"pN\":\"findbossraid\",\"arg\":[77]}", Game.LastEmit());
		Game.Run("server findbossraid {\"e\":0,\"BossMobIndex\":6,\"BossLevel\":10}", "frames 1");
		Assert.Equal(EUtil.BossRaidState.FriendBattle, CFunc.eBossRaidState);
		Game.Run("frames 60");
		// The client refreshes townstate after the find.
		Assert.Equal("{\"pN\":\"townstate\",\"arg\":[77]}", Game.LastEmit());
		Game.Run(Game.TownState(6, 9000), "frames 30");
		Assert.Equal(EUtil.BossRaidState.FriendBattle, CFunc.eBossRaidState);
		// 9000 s less the friends' 7200 is 1800 s (30:00); the label has already ticked down a
		// second.
		Assert.Equal("29:59", Game.Label("Village/btns/BossBtn/Label"));
		Game.Run("click BossListBtn VillageBtnClick", List(0, 0, 9000, 200000, Boss(12, 88, "Mina", 30000, 1000, 4, 12, 9000)), "frames 30");
		Assert.Equal(LangData.Get("Text_64"), Game.Label("UIBossRaid/UIBossRaidListItem/battleBtn/Label"));
		// My boss cannot be fought during the friends' time.
		Assert.False(Host.Find("UIBossRaid/UIBossRaidListItem/battleBtn").GetComponent<UIButton>().isEnabled);
		Game.Run("click UIBossRaid/pPanel/88/attackBtn");
		// Damage 1000 equals Mina's HP left, the cap on one attack.
		Assert.Equal("{\"pN\":\"hitbossraid\",\"arg\":[77,88,12,1000]}", Game.LastEmit());
		Game.Run("server hitbossraid {\"e\":0,\"Info\":{\"Ohoo\":100,\"SpendOhoo\":0,\"BossRaidIndex\":12,\"RemainHitPoint\":0,\"HitPoint\":1000,\"GetRaidCoin\":3}}", "frames 400");
		// 1000 of her boss's 30000 total HP: 3.33%.
		Assert.Equal("DAMAGE : 1000(3.33%)", Game.Label("UIBossRaidResult/ResultFriend/Damage/Text"));
		Assert.Empty(Engine.Exceptions);
	}

	// Attacking my boss again costs RaidBossEnterCost ohoo, asked first.
	[Fact]
	public void AnotherAttackOnMyBossAsksForOhoo()
	{
		LoginToVillage(6, 3000);
		Game.Run("click BossListBtn VillageBtnClick", List(1, 0, 3000, 150000), "frames 30", "click UIBossRaid/UIBossRaidListItem/battleBtn");
		Assert.Equal(LangData.Get("Text_782"), Game.Label("UIPopup/Label2"));
		Assert.Equal("1", Game.Label("UIPopup/purchase/Count"));
		Game.Run("click UIPopup/purchase");
		// At most my boss's 150000 HP left.
		Assert.InRange(SentDamage(), 1, 150000);
	}

	// The damage of the last hitbossraid ([account, owner, boss, damage]) to my boss.
	static int SentDamage()
	{
		// Checks the hit went from account 77 to my boss 11 before reading the damage.
		Assert.StartsWith("{\"pN\":\"hitbossraid\",\"arg\":[77,77,11,", Game.LastEmit());
		// The last comma field with "]}" trimmed: "[77,77,11,4321]}" gives 4321.
		return int.Parse(Game.LastEmit().Split(',').Last().TrimEnd(']', '}'));
	}

	// The attack fights the raid by the battle's rules (defence, element, crit, skills, the boss's pattern), not by Attack alone:
	// four Wind heroes (mob 3) at level 8 have more Attack than four Water heroes (mob 1) at level 5, but the boss (mob 6) is Fire,
	// which Water hits harder and Wind softer (MobPropertyData), so the Water deck sends more damage.
	[Fact]
	public void TheAttackSendsWhatTheDeckDealsByTheBattleRules()
	{
		int wind = RaidDamage(3, 8);
		// The bound below 150000 makes sure the Water deck's damage is not just the cap of my
		// boss's HP left.
		Assert.InRange(RaidDamage(1, 5), wind + 1, 149999);
	}

	// Four heroes of one mob and level in team 0 attack my boss (150000 of 200000 HP left).
	static int RaidDamage(int mob, int level)
	{
		// Hero ids 1000..1003 from Enumerable.Range, all of the one mob and level.
		Game.ToVillage(77, 12, 5000, 100, Game.Fighter + Game.Pieces(2), Game.HeroList(Enumerable.Range(1000, 4).Select(id => Game.Hero(id, mob, level)), Game.Team(0, 1000, 1000, 1001, 1002, 1003)),
			Game.TownState(6, 3000), "frames 30");
		Game.Run("click BossListBtn VillageBtnClick", List(0, 0, 3000, 150000), "frames 30", "click UIBossRaid/UIBossRaidListItem/battleBtn");
		return SentDamage();
	}

	// Every boss raid answer with e not 0 shows the server's error in the game's popup.
	[Theory]
	[InlineData("bossraidlist")]
	[InlineData("bossraidjoinuser")]
	[InlineData("hitbossraid")]
	[InlineData("rewardbossraid")]
	[InlineData("findbossraid")]
	public void AnErrorAnswerShowsThePopup(string e)
	{
		LoginToVillage(6, 3000);
		// The error answer comes with no request before it.
		Game.Run("server " + e + " {\"e\":105001}", "frames 2");
		Assert.Equal(LangData.Get("Text_38"), Game.Label("UIPopup/Label1"));
		Assert.Equal(LangData.GetError("105001"), Game.Label("UIPopup/Label2"));
		// No list opens and the scene stays the Village.
		Assert.False(UIBossRaid.GetActive());
		Assert.Equal("Village", Application.loadedLevelName);
	}
}
