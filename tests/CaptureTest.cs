using System.Linq;
using Xunit;

public class CaptureTest
{
	// A known player (level 12, heroes 1..4 of levels 5..8 in deck 0 team 0, dungeon 1-0 cleared and 1-1 open) logs in as a guest,
	// enters the battle of dungeon 1-1 (with captures bought on its ready screen, or none).
	static void EnterBattle(bool captures)
	{
		Game.ToVillage(77, 12, 5000, 100, Game.Fighter + "dungeoninfo:[" + Game.Dungeon(0, 3) + "," + Game.Dungeon(1, 0) + "]", Game.Heroes());
		Game.Run("click DungeonBtn VillageBtnClick", "frames 30", "click UIDungeon/pPanel/0", "frames 30", "click UIDungeonDetail/pPanel/1", "frames 30");
		if (captures) Game.Run("click item0", "frames 5");
		Game.Run("click StartBtn", "frames 5",
			"server startcontent {\"e\":0,\"ActionPoint\":45,\"ContentType\":1,\"CurrentMasterSkillPoint\":2,\"HelpItem\":0,\"CurrentGold\":4990,\"CurrentOhoo\":100}", "frames 60");
	}

	/// <summary>
	/// Each throw is followed by a tap on its target, spawn_06's Mob_Name_6_2.
	/// </summary>
	const string Throw = "click HeroBtns/capturebtn CaptureClick";

	// The weakened dragon (rating 4, 202 of 1550 HP: 18% + (1 - 202/1550)^3 * 32% -> 39%) escapes the draw 65 and is caught by the
	// second throw (23): it becomes the battle's drop hero, the cleared dungeon reports it to the server, and the result shows its card.
	// The gold that the fallen enemies dropped and the caught dragon's card rise to the top HUD's counters.
	[Fact]
	public void TheSecondThrowCatchesTheDragon()
	{
		EnterBattle(true);
		// Auto battle for 1270 frames, then off, so the dragon is left as the last enemy for the
		// throws.
		Game.Run("click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 1270", "click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 100");
		Body dragon = Managers.I.Mob.NowBattleEnemyList.Single();
		// Gold from the fallen enemies, sent again as dungeonclear's last value and as GetMobGold.
		Assert.Equal("40", Game.Label("TopHUD/goldbtn/Label"));
		Game.Run(Throw, "frames 2", "click spawn_06/Mob_Name_6_2", "frames 90");
		// The first throw misses: one fail counted.
		Assert.Equal(1, Managers.I.UserInfo.HuntFailCount);
		Game.Run(Throw, "frames 2", "click spawn_06/Mob_Name_6_2", "frames 65");
		// A catch resets the fail count.
		Assert.Equal(0, Managers.I.UserInfo.HuntFailCount);
		Assert.Equal(dragon, Managers.I.Mob.NowBattleDropHero.Single());
		Assert.True(dragon.IsDie);
		Game.Run("frames 200");
		Assert.Equal("1", CFunc.GetHUDC().GetTopHUD("mobbtn").transform.FindChild("Label").GetComponent<UILabel>().text);
		// The final 40 matches the gold the fallen enemies dropped.
		Assert.Equal("{\"pN\":\"dungeonclear\",\"arg\":[77,0,1,6,1,0,6,-1,-1,-1,-1,40]}", Game.LastEmit());
		Game.Run("server dungeonclear {\"e\":0,\"ClearInfo\":[{\"ChapterIndex\":0,\"DungeonIndex\":1,\"CurrentGold\":5250,\"ClearGold\":200,\"ClearLevel\":3,\"ClearChapterIndex\":0,"
			+ "\"ClearDungeonIndex\":1,\"DungeonRotateClearIndex\":0,\"DungeonRotateClearCount\":0,\"CurrentMasterSkillPoint\":3,\"IsAllDungeonClear\":0,\"IsOpenBoss\":0,\"IsOpenNextChapter\":0,"
			+ "\"GetMobGold\":40,\"IsEventGold\":0,\"IsEventExp\":0}],\"ChangeExp\":[{\"UserLevel\":12,\"Exp\":360,\"IsLevelUp\":0,\"AddExp\":60}],"
			+ "\"RewardList\":[{\"Type\":0,\"SubIndex\":0,\"Value\":200,\"ReceiveType\":0}],\"ChangeList\":[{\"Type\":0,\"Gold\":5250}]}", "frames 120");
		Assert.True(UIResult.GetActive());
		Assert.Equal("icon_05", Host.Find("UIResult/Detail/cards/0/그림자 드래곤/p").GetComponent<UISprite>().spriteName);
		// 240 = the 40 gold the enemies dropped plus the 200 ClearGold.
		Assert.Equal("240", Game.Label("UIResult/Detail/Labelgold/gold"));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// A tapped enemy is the heroes' target: the first strikes (hero 4's, which untapped falls on the salamander, then hero 1's) kill the
	// tapped slime while the salamander stands untouched, and the mark is cleared when it falls.
	[Fact]
	public void TheTappedEnemyTakesTheFirstStrike()
	{
		EnterBattle(false);
		// Tapping the slime marks it before the auto battle starts.
		Game.Run("click Mob_Name_1_0", "frames 3");
		Body slime = Managers.I.Mob.NowBattleEnemyList[0], salamander = Managers.I.Mob.NowBattleEnemyList[1];
		// The mark holds the tapped enemy's slot.
		Assert.Equal(slime.eSlotNum, Managers.I.Mob.SelectEnemyMob);
		Game.Run("click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 95");
		Assert.True(slime.IsDie);
		// No strike reached the salamander before the slime fell.
		Assert.Equal(550f, salamander.Stat.HP);
		Assert.Equal(EUtil.MobSlot.None, Managers.I.Mob.SelectEnemyMob);
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// After a won dungeon (its end camera sets the camera flag) and the result's village button, a capture thrown at the weakened dragon of the next dungeon plays its camera.
	[Fact]
	public void CaptureThrowsInADungeonAfterAWonDungeon()
	{
		EnterBattle(false);
		Game.AutoBattle("dungeonclear");
		// Back to the Village with no boss found, then the same dungeon again with captures
		// bought, fought down to the dragon, and one throw at it.
		Game.Run("server dungeonclear {\"e\":0,\"ClearInfo\":[{\"ChapterIndex\":0,\"DungeonIndex\":1,\"CurrentGold\":5200,\"ClearGold\":200,\"ClearLevel\":3,\"ClearChapterIndex\":0,"
			+ "\"ClearDungeonIndex\":1,\"DungeonRotateClearIndex\":0,\"DungeonRotateClearCount\":0,\"CurrentMasterSkillPoint\":3,\"IsAllDungeonClear\":0,\"IsOpenBoss\":0,\"IsOpenNextChapter\":0,"
			+ "\"GetMobGold\":50,\"IsEventGold\":0,\"IsEventExp\":0}],\"ChangeExp\":[{\"UserLevel\":12,\"Exp\":360,\"IsLevelUp\":0,\"AddExp\":60}],\"RewardList\":[],\"ChangeList\":[]}", "frames 120",
			"click UIResult/Bottom/villageBtn", "frames 5", "server findbossraid {\"e\":0,\"BossMobIndex\":-1,\"BossLevel\":0}", "frames 200",
			"click DungeonBtn VillageBtnClick", "frames 30", "click UIDungeon/pPanel/0", "frames 30", "click UIDungeonDetail/pPanel/1", "frames 30", "click item0", "frames 5", "click StartBtn", "frames 5",
			"server startcontent {\"e\":0,\"ActionPoint\":40,\"ContentType\":1,\"CurrentMasterSkillPoint\":3,\"HelpItem\":0,\"CurrentGold\":5190,\"CurrentOhoo\":100}", "frames 1270",
			"click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 100", Throw, "frames 2", "click spawn_06/Mob_Name_6_2", "frames 2");
		Assert.Equal(2, Managers.I.UserInfo.HuntCount);
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}
}
