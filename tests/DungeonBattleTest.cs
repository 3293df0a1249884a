using System.Linq;
using Xunit;

/// <summary>
/// The story dungeons: screens, battle, quick clear, chapter rewards, a lost battle and server
/// errors.
/// </summary>
public class DungeonBattleTest
{
	// A known player (level 12, 5000 gold, 100 Ohoo, 50/60 action points, 3 clear tickets, by default heroes 1..4 of levels 5..8 in deck 0 team 0,
	// dungeon 1-0 cleared with 3 stars and 1-1 open) logs in as a guest and reaches the Village.
	static void LoginToVillage(string dungeons = null, int allClear = 0, int heroCount = 4, int level = 0)
	{
		// Level 0 and heroCount 4 are the defaults passed to Game.Heroes. allClear sets
		// IsAllDungeonClear.
		Game.ToVillage(77, 12, 5000, 100, Game.Fighter + "IsAllDungeonClear:" + allClear + ",dungeoninfo:[" + (dungeons ?? Game.Dungeon(0, 3) + "," + Game.Dungeon(1, 0)) + "]", Game.Heroes(77, heroCount, level));
	}

	// From the Village to the battle ready screen of dungeon 1-<dungeon>.
	static void OpenDungeon(int dungeon)
	{
		Game.Run("click DungeonBtn VillageBtnClick", "frames 30", "click UIDungeon/pPanel/0", "frames 30", "click UIDungeonDetail/pPanel/" + dungeon, "frames 30");
	}

	/// <summary>
	/// The same clear answer serves the success and the error case. Only "e" changes.
	/// </summary>
	static string Dungeonclear(string e)
	{
		// CurrentGold 5250 = 5000 + 200 ClearGold + 50 GetMobGold.
		return "server dungeonclear {\"e\":" + e + ",\"ClearInfo\":[{\"ChapterIndex\":0,\"DungeonIndex\":1,\"CurrentGold\":5250,\"ClearGold\":200,\"ClearLevel\":3,\"ClearChapterIndex\":0,"
			+ "\"ClearDungeonIndex\":1,\"DungeonRotateClearIndex\":0,\"DungeonRotateClearCount\":0,\"CurrentMasterSkillPoint\":3,\"IsAllDungeonClear\":0,\"IsOpenBoss\":0,\"IsOpenNextChapter\":0,"
			+ "\"GetMobGold\":50,\"IsEventGold\":0,\"IsEventExp\":0}],\"ChangeExp\":[{\"UserLevel\":12,\"Exp\":360,\"IsLevelUp\":0,\"AddExp\":60}],"
			+ "\"RewardList\":[{\"Type\":0,\"SubIndex\":0,\"Value\":200,\"ReceiveType\":0}],\"ChangeList\":[{\"Type\":0,\"Gold\":5250}]}";
	}

	/// <summary>
	/// CurrentGold stays 5000 since no support is bought. 45 action points remain of 50.
	/// </summary>
	const string Startcontent = "server startcontent {\"e\":0,\"ActionPoint\":45,\"ContentType\":1,\"CurrentMasterSkillPoint\":2,\"HelpItem\":0,\"CurrentGold\":5000,\"CurrentOhoo\":100}";

	// The dungeon screens show the tables' chapter and dungeons; the battle, started from there, runs by itself (auto) through both zones of
	// the map with the game's own damage, asks the server to clear the dungeon, and its answer opens the result.
	[Fact]
	public void DungeonBattleRunsToItsResult()
	{
		LoginToVillage();
		Game.Run("click DungeonBtn VillageBtnClick", "frames 30");
		Assert.Equal("1장 시작의 숲", Game.Label("UIDungeon/pPanel/0/title"));
		// 3 stars of 9: three dungeons with 3 stars each, and only 1-0 cleared.
		Assert.Equal("3 / 9", Game.Label("UIDungeon/pPanel/0/Reward/starBar/Label"));
		Game.Run("click UIDungeon/pPanel/0", "frames 30");
		Assert.Equal("숲의 입구", Game.Label("UIDungeonDetail/pPanel/0/title"));
		Assert.Equal("용의 둥지", Game.Label("UIDungeonDetail/pPanel/2/title"));
		Assert.Equal("trop01", Host.Find("UIDungeonDetail/pPanel/0/common/t2").GetComponent<UISprite>().spriteName);
		Assert.Equal("미클리어", Game.Label("UIDungeonDetail/pPanel/1/NoClear"));
		Game.Run("click UIDungeonDetail/pPanel/1", "frames 30");
		Assert.Equal("1-1 깊은 숲", Game.Label("UIDungeonBattleReady/tMid/mLabel0"));
		Assert.Equal("200 골드", Game.Label("UIDungeonBattleReady/tMid/reward/Gold"));
		Assert.Equal("2/5", Game.Label("UIDungeonBattleReady/tMid/masterpoint/Label"));
		Game.Run("click StartBtn", "frames 5");
		// All support arguments are 0, since nothing was picked on the ready screen.
		Assert.Equal("{\"pN\":\"startcontent\",\"arg\":[77,1,0,0,0,0,0,0]}", Game.LastEmit());
		Game.Run(Startcontent, "frames 60");
		Assert.Equal("BattleZone_01", UnityEngine.Application.loadedLevelName);
		Assert.Equal(45, Managers.I.UserInfo.CurrentActionPoint);
		Assert.Equal(4, Managers.I.Mob.HeroList.Count);
		Assert.Equal("700/700", Game.Label("HeroBtns/hero1/Label"));
		Game.Run("click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 1500");
		// Every enemy of both zones fell; the enemies hit back.
		Assert.All(Managers.I.Mob.AllEnemyList, b => Assert.True(b.IsDie));
		Assert.Contains(Managers.I.Mob.HeroList, b => b.Stat.HP < b.Stat.MaxHP);
		// The turn and death counts come from the battle just fought. 50 is its mobs' gold.
		Assert.Equal("{\"pN\":\"dungeonclear\",\"arg\":[77,0,1," + Managers.I.Battle.CountMyTurn + "," + Managers.I.Battle.MyPlayerDieCnt + ",0,-1,-1,-1,-1,-1,50]}", Game.LastEmit());
		Game.Run(Dungeonclear("0"), "frames 120");
		Assert.True(UIResult.GetActive());
		// 250 = 200 ClearGold + 50 GetMobGold.
		Assert.Equal("250", Game.Label("UIResult/Detail/Labelgold/gold"));
		Assert.Equal("60", Game.Label("UIResult/Detail/Labelexp/exp"));
		Assert.Equal("1-1 깊은 숲", Game.Label("UIResult/tRanking/Name"));
		Assert.Equal(5250, Managers.I.UserInfo.Gold);
		Assert.Equal(3, Managers.I.UserInfo.GetDungeonInfo(0, 1).ClearLevel);
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// A weaker deck (mobs 3, 4 and 6 at levels 7, 7 and 9): the hero turn ends once the hero dragon's skill, repeated four times, has played,
	// so no pass of it cuts off an enemy's skill, every enemy turn ends, and the battle goes on to its end and asks the server to clear the dungeon.
	[Fact]
	public void ARepeatedSkillLetsTheEnemyTurnEnd()
	{
		// User level 9 and a deck of mobs 3, 4 and 6 replace the default heroes.
		Game.ToVillage(77, 9, 5000, 100, Game.Fighter + "dungeoninfo:[" + Game.Dungeon(0, 3) + "," + Game.Dungeon(1, 0) + "]",
			Game.HeroList(new[] { Game.Hero(1000, 3, 7), Game.Hero(1001, 4, 7), Game.Hero(1002, 6, 9) }, Game.Team(0, 1000, 1000, 1001, 1002)));
		OpenDungeon(1);
		Game.Run("click StartBtn", "frames 5", Startcontent);
		Game.AutoBattle("dungeonclear");
		Assert.Contains("\"pN\":\"dungeonclear\"", Game.LastEmit());
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// A dungeon cleared with three stars can be cleared at once with a ticket: the server's answer shows the reward.
	[Fact]
	public void QuickBattleShowsTheReward()
	{
		LoginToVillage();
		OpenDungeon(0);
		Game.Run("click QuickBtn", "frames 10");
		Assert.Equal("숲의 입구", Game.Label("UIQuickBattlePopup/Title"));
		// The second number is the tickets held: 3 at login, 2 after the answer.
		Assert.Equal("1 / 3", Game.Label("UIQuickBattlePopup/Ticket"));
		Game.Run("click UIQuickBattlePopup/QuickBtn", "frames 2");
		// Chapter 0, dungeon 0, the one cleared with three stars.
		Assert.Equal("{\"pN\":\"quickdungeonclear\",\"arg\":[77,0,0]}", Game.LastEmit());
		Game.Run("server quickdungeonclear {\"e\":0,\"ClearInfo\":[{\"ChapterIndex\":0,\"DungeonIndex\":0,\"CurrentGold\":5150,\"ClearGold\":150,\"IsEventGold\":0,\"IsEventExp\":0,"
			+ "\"CurrentClearTicket\":2,\"CurrentActionPoint\":45}],\"ChangeExp\":[{\"UserLevel\":12,\"Exp\":340,\"IsLevelUp\":0,\"AddExp\":40}],"
			+ "\"RewardList\":[{\"Type\":0,\"SubIndex\":0,\"Value\":150,\"ReceiveType\":0}],\"ChangeList\":[{\"Type\":0,\"Gold\":5150}]}", "frames 5");
		Assert.Equal("150", Game.Label("UIQuickBattlePopup/Result/Gold"));
		Assert.Equal("골드 x 150", Game.Label("UIQuickBattlePopup/Result/Reward/0"));
		Assert.Equal("1 / 2", Game.Label("UIQuickBattlePopup/Ticket"));
		// The top bar shows the gold with a thousands separator.
		Assert.Equal("5,150", Game.Label("TopInfos/GoldCount/Label"));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// With every star of the chapter and ten rotation clears the chapter's rewards are the server's to give; with every dungeon
	// cleared the next round starts anew from the server's count.
	[Fact]
	public void ChapterRewardsAndTheNextRound()
	{
		// All three dungeons have 3 stars and 10 rotation clears. allClear 1 opens the next round.
		LoginToVillage(Game.Dungeon(0, 3, 10) + "," + Game.Dungeon(1, 3, 10) + "," + Game.Dungeon(2, 3, 10), 1);
		Game.Run("click DungeonBtn VillageBtnClick", "frames 30");
		Assert.Equal("9 / 9", Game.Label("UIDungeon/pPanel/0/Reward/starBar/Label"));
		Game.Run("click UIDungeon/pPanel/0/Reward/rewardBtn", "frames 5");
		Assert.Equal("{\"pN\":\"rewarddungeonchapter\",\"arg\":[77,0]}", Game.LastEmit());
		Game.Run("server rewarddungeonchapter {\"e\":0,\"ChapterIndex\":0,\"RewardList\":[{\"Type\":1,\"SubIndex\":0,\"Value\":10,\"ReceiveType\":0}],"
			+ "\"ChangeList\":[{\"Type\":1,\"Ohoo\":110}]}", "frames 10");
		Assert.Equal(LangData.Get("Text_532"), Game.Label("UIDungeon/pPanel/0/Reward/rewardBtn/Label"));
		// 110 Ohoo = 100 + the 10 of the chapter reward.
		Assert.Equal((1, 110), (Managers.I.UserInfo.GetRewardChapter(0), Managers.I.UserInfo.Ohoo));
		Game.Run("click UIRewardPopup/ConfirmBtn", "frames 5", "click UIDungeon/pPanel/0", "frames 30");
		Assert.Equal("1장 순환 클리어 10회", Game.Label("UIDungeonDetail/tTop/Reward/Desc"));
		Game.Run("click UIDungeonDetail/tTop/Reward/RewardBtn", "frames 5");
		Assert.Equal("{\"pN\":\"rewardchapterrotation\",\"arg\":[77,0]}", Game.LastEmit());
		Game.Run("server rewardchapterrotation {\"e\":0,\"ChapterInfo\":{\"ChapterIndex\":0,\"DungeonRotateClearIndex\":0,\"DungeonRotateClearCount\":0},"
			+ "\"RewardList\":[{\"Type\":0,\"SubIndex\":0,\"Value\":500,\"ReceiveType\":0}],\"ChangeList\":[{\"Type\":0,\"Gold\":5500}]}", "frames 10");
		Assert.Equal("골드 x 500", Game.Label("UIRewardPopup/RewardList/0"));
		// The answer's ChapterInfo resets the rotation count to 0, which turns the button off.
		Assert.Equal("1장 순환 클리어 0회", Game.Label("UIDungeonDetail/tTop/Reward/Desc"));
		Assert.False(Host.Find("UIDungeonDetail/tTop/Reward/RewardBtn").GetComponent<UIButton>().isEnabled);
		Assert.Equal("5,500", Game.Label("TopInfos/GoldCount/Label"));
		// The next round: asked after the game's question, it clears every dungeon's stars.
		Game.Run("click UIRewardPopup/ConfirmBtn", "frames 5", "click Panel/BackBtn", "frames 30", "click UIDungeonNextEpisode/NextEpisodeBtn", "frames 5");
		Assert.Equal(LangData.Get("Text_785"), Game.Label("UIPopup/Label2"));
		Game.Run("click UIPopup/yes", "frames 5");
		Assert.Equal("{\"pN\":\"addalldungeonclearcount\",\"arg\":[77]}", Game.LastEmit());
		Game.Run("server addalldungeonclearcount {\"e\":0,\"AllDungeonClearCount\":1,\"ClearChapterIndex\":0,\"ClearDungeonIndex\":0}", "frames 30");
		Assert.Equal("2회차 던전", Game.Label("UIDungeon/tTop/Title/Label"));
		// The new round starts every chapter at 0 of its 9 stars.
		Assert.Equal("0 / 9", Game.Label("UIDungeon/pPanel/0/Reward/starBar/Label"));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// A lost battle (one hero of level 1) offers to go on for Ohoo, which the server grants or refuses, or to give up and leave.
	[Fact]
	public void ALostBattleGoesOnOrIsGivenUp()
	{
		// A single level-1 hero loses the battle.
		LoginToVillage(heroCount: 1, level: 1);
		OpenDungeon(1);
		Game.Run("click StartBtn", "frames 5", Startcontent, "frames 60", "click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 900");
		Assert.True(Managers.I.Mob.HeroList[0].IsDie);
		Assert.Equal("1-1 깊은 숲", Game.Label("BattleReset/Detail/Name"));
		// The price of going on matches the SpendOhoo 25 of the granted answer.
		Assert.Equal("25", Game.Label("BattleReset/Bottom/Play/OhooCount/Count"));
		Game.Run("click BattleReset/Bottom/Play", "frames 5");
		Assert.Equal("{\"pN\":\"continuedungeon\",\"arg\":[77]}", Game.LastEmit());
		// Error 105001 refuses it. The popup shows and Ohoo stays 100.
		Game.Run("server continuedungeon {\"e\":105001}", "frames 5");
		Assert.Equal("재화가 부족합니다.", Game.Label("UIPopup/Label2"));
		Assert.Equal(100, Managers.I.UserInfo.Ohoo);
		Game.Run("click UIPopup/decide", "frames 5", "click BattleReset/Bottom/Play", "frames 5", "server continuedungeon {\"e\":0,\"Info\":{\"CurrentOhoo\":75,\"SpendOhoo\":25}}", "frames 5");
		// 75 = 100 - 25. The hero is revived and the reset panel hides.
		Assert.Equal(75, Managers.I.UserInfo.Ohoo);
		Assert.False(Managers.I.Mob.HeroList[0].IsDie);
		Assert.False(Host.Find("HUD/BattleReset").activeSelf);
		// The battle is lost again, and this time it is given up.
		Game.Run("frames 2000", "click BattleReset/Bottom/Giveup", "frames 5");
		Assert.Equal("전투 포기", Game.Label("UIGiveupPopup/Title"));
		Game.Run("click UIGiveupPopup/GoVillageBtn", "frames 5");
		// Leaving for the Village asks findbossraid first.
		Assert.Equal("{\"pN\":\"findbossraid\",\"arg\":[77]}", Game.LastEmit());
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// The server refusing the entry or the clear shows its error in the game's popup; the entry stays on the ready screen.
	[Fact]
	public void ServerErrorsShowTheErrorPopup()
	{
		LoginToVillage();
		OpenDungeon(1);
		// Error 104001 keeps the ready screen open. No scene change follows.
		Game.Run("click StartBtn", "frames 5", "server startcontent {\"e\":104001}", "frames 5");
		Assert.Equal("던전에 입장할 수 없습니다.", Game.Label("UIPopup/Label2"));
		Assert.True(UIDungeonBattleReady.GetActive());
		Assert.Equal("Village", UnityEngine.Application.loadedLevelName);
		Game.Run("click UIPopup/decide", "frames 5", Dungeonclear("104001"), "frames 5");
		Assert.Equal("던전에 입장할 수 없습니다.", Game.Label("UIPopup/Label2"));
		Assert.False(UIResult.GetActive());
		// The refused clear leaves the gold at 5000.
		Assert.Equal(5000, Managers.I.UserInfo.Gold);
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}
}
