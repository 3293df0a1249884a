using UnityEngine;
using Xunit;

// The NPC quest's battle fought through its three zones to questclear, its result and endquest; the Valkyrie's quest event (UIQuestEvent).
public class QuestBattleTest
{
	// A known player of level 5 on the given quest (heroes 1 and 5 of level 20 or the given level in team 0) signs in as a guest and reaches the Village.
	static void ToVillage(int quest = 1, int level = 20)
	{
		Game.ToVillage(77, 5, 12345, 678, Game.Villager + "QuestNum:" + quest, Game.HeroList(new[] { Game.Hero(501, 1, level), Game.Hero(502, 5, level) }, Game.Team(0, 501, 501, 502)),
			Game.TownState(), "frames 30");
	}

	// The village chief's quest (QuestData 1: map 11, three zones, the boss in the last) is fought by itself through all three zones, which the
	// battle spawns ground by ground; its end asks the server to clear the quest with the gold the foes dropped, the answer shows the won result,
	// back in the Village the chief reports the quest (endquest) and its answer shows the quest's reward.
	[Fact]
	public void QuestBattleRunsThroughItsThreeZonesToItsReward()
	{
		ToVillage();
		Game.Run("click Village/Quests/1", "frames 30", "click UITalk/NextBtn", "click UITalk/YesBtn", "frames 120", "click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 2400");
		Assert.Equal(MapData.I.GetMapZoneCount(11), Managers.I.Map.NowFightZoneIndx);
		Assert.Empty(Managers.I.Mob.NowBattleEnemyList);
		Assert.Equal("{\"pN\":\"questclear\",\"arg\":[77,1," + Managers.I.Battle.PlayGold + "]}", Game.LastEmit());
		Assert.True(Managers.I.Battle.PlayGold > 0);
		Game.Run("server questclear {\"e\":0,\"CurrentGold\":12425,\"GetMobGold\":80}", "frames 300");
		Assert.Equal("gameover_text_win", Host.Find("UIResult/rImg").GetComponent<UISprite>().spriteName);
		Assert.Equal("80", Game.Label("UIResult/Detail/Labelgold/gold"));
		Assert.Equal(12425, Managers.I.UserInfo.Gold);
		Game.Run("click UIResult/Bottom/exitBtn", "frames 60", Game.TownState(), "frames 120");
		Assert.Equal("Village", Application.loadedLevelName);
		Assert.Equal("{\"pN\":\"endquest\",\"arg\":[77,1,false]}", Game.LastEmit());
		Game.Run("server endquest {\"e\":0,\"ChangeExp\":[{\"UserLevel\":5,\"Exp\":440,\"IsLevelUp\":0,\"AddExp\":100}],"
			+ "\"RewardList\":[{\"Type\":1,\"SubIndex\":0,\"Value\":10,\"ReceiveType\":0},{\"Type\":0,\"SubIndex\":0,\"Value\":1000,\"ReceiveType\":0}],"
			+ "\"ChangeList\":[{\"Type\":1,\"Ohoo\":688},{\"Type\":0,\"Gold\":13425}],\"Info\":[{\"QuestNum\":2,\"CurrentMasterSkillPoint\":1,\"IsAllClear\":0}]}", "frames 5");
		Assert.Equal(LangData.Get("1003"), Game.Label("UITalk/Subject"));
		Game.Run("click UITalk/ConfirmBtn", "frames 10");
		Assert.Equal("10", Game.Label("UIQuestResult/ohoo/Result"));
		Assert.Equal("1000", Game.Label("UIQuestResult/gold/Result"));
		Assert.Equal(2, Managers.I.UserInfo.QuestNum);
		Assert.Equal(13425, Managers.I.UserInfo.Gold);
		Assert.Empty(Engine.Exceptions);
	}

	// Quests 52 and 55 fight the Valkyrie (mob 601): hit low (52) or down (55) she is not killed but the quest camera shows her escape or capture,
	// then the quest event tells it; its button counts the quest won, and back in the Village the chief reports it to the server.
	[Theory]
	[InlineData(52, "304")]
	[InlineData(55, "305")]
	public void ValkyrieQuestEventEndsTheQuest(int quest, string notice)
	{
		ToVillage(quest);
		Game.Run("click Village/Quests/" + quest, "frames 30", "click UITalk/NextBtn", "click UITalk/YesBtn", "frames 120", "click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 400");
		Assert.Equal(14, Managers.I.Map.CurrentMapID);
		Assert.Equal(LangData.Get(notice), Game.Label("UIQuestEvent/notice"));
		Assert.Equal(LangData.Get("837"), Game.Label("UIQuestEvent/conBtn/Label"));
		Assert.Null(GameObject.Find("Valkyrie_4"));
		Assert.DoesNotContain("questclear", Game.LastEmit());
		Game.Run("click UIQuestEvent/conformBtn", "frames 60", Game.TownState(), "frames 120");
		Assert.Equal("Village", Application.loadedLevelName);
		Assert.Equal("{\"pN\":\"endquest\",\"arg\":[77," + quest + ",false]}", Game.LastEmit());
		Assert.Empty(Engine.Exceptions);
	}

	// A lost quest battle shows the lost result at once, without the master's model; leaving it goes back to the Village, where the chief tells the failure and nothing is reported.
	[Fact]
	public void LostQuestBattleIsNotReported()
	{
		ToVillage(1, 1);
		Game.Run("click Village/Quests/1", "frames 30", "click UITalk/NextBtn", "click UITalk/YesBtn", "frames 120");
		GameObject master = Managers.I.Mob.MyPlayer.gameObject;
		Game.Run("click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 2400");
		Assert.All(Managers.I.Mob.HeroList, b => Assert.True(b.IsDie));
		Assert.Equal("gameover_text_Lose", Host.Find("UIResult/rImg").GetComponent<UISprite>().spriteName);
		Assert.False(master); // the battle's end took the master's model away, not only its Player script
		Game.Run("click UIResult/Bottom/exitBtn", "frames 60", Game.TownState(), "frames 120");
		Assert.Equal("Village", Application.loadedLevelName);
		Assert.Equal(LangData.Get("1005"), Game.Label("UITalk/Subject"));
		Assert.Equal("{\"pN\":\"townstate\",\"arg\":[77]}", Game.LastEmit());
		Assert.Equal(1, Managers.I.UserInfo.QuestNum);
		Assert.Empty(Engine.Exceptions);
	}

	// Quest 2 (DungeonMaster: an AI battle on map 11) runs to the map's first zone as a dungeon does and is fought there by itself, the team's two heroes against
	// the zone's foes; outside a dungeon that zone is the whole battle, so its end asks the server to clear the quest and the answer shows the won result.
	// A quest's result offers only its exit: its main button (to LobbyMain, where UIMyInfo opens) stays hidden after a quest battle.
	[Fact]
	public void MasterQuestBattleIsFoughtToItsResult()
	{
		ToVillage(2);
		Game.Run("click Village/Quests/2", "frames 30", "click UITalk/NextBtn", "click UITalk/YesBtn", "frames 120", "click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 600");
		Assert.Equal(2, Managers.I.Mob.HeroList.Count);
		Assert.Equal(1, Managers.I.Map.NowFightZoneIndx);
		Assert.Empty(Managers.I.Mob.NowBattleEnemyList);
		Assert.Equal("{\"pN\":\"questclear\",\"arg\":[77,2," + Managers.I.Battle.PlayGold + "]}", Game.LastEmit());
		Game.Run("server questclear {\"e\":0,\"CurrentGold\":12365,\"GetMobGold\":20}", "frames 300");
		Assert.Equal("gameover_text_win", Host.Find("UIResult/rImg").GetComponent<UISprite>().spriteName);
		Assert.Equal("20", Game.Label("UIResult/Detail/Labelgold/gold"));
		Assert.True(Host.Find("UIResult/Bottom/exitBtn").activeSelf);
		Assert.False(Host.Find("UIResult/Bottom").transform.Find("mainBtn").gameObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}
}
