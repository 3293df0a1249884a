using UnityEngine;
using Xunit;

// Issue 26, the rest: the NPC quest's battle fought through its three zones to questclear, its result and endquest; the Valkyrie's quest event (UIQuestEvent).
public class QuestBattleTest
{
	const string Hero = "\"AccountID\":77,\"MaxLevel\":30,\"IsLock\":0,\"EquipItem0\":-1,\"EquipItem1\":-1,\"EquipItem2\":-1,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1";

	const string Townstate = "server townstate {\"e\":0,\"BossRaid\":{\"BossIndex\":-1,\"RemainSec\":0,\"IsFriendNew\":0},\"GameState\":{\"IsNewPost\":0,\"IsRequestFriend\":0,\"IsPvPCount\":0,\"IsFreeProduct\":0,\"IsEvent\":0}}";

	// A known player of level 5 on the given quest (heroes 1 and 5 of level 20 or the given level in team 0) signs in as a guest and reaches the Village.
	static void ToVillage(int quest = 1, int level = 20)
	{
		string tutorials = "";
		for (int i = 1; i <= 13; i++) tutorials += (i > 1 ? "," : "") + "\"Index_" + i + "\":1";
		Game.Start();
		Game.Run("click UITitleLogin/touch OnSubmit", "frames 5",
			"server userlogin {\"e\":0,\"Info\":[{\"AccountID\":77,\"IsNickName\":1,\"BlockState\":0,\"IsOpenServer\":1,\"ServerDate\":\"2026-12-10 12:00:00\"}]}",
			"server userinfo {\"e\":0,\"userinfo\":{\"UserID\":\"guest77\",\"NickName\":\"Hana\",\"FConnect\":\"2026-01-01\",\"LConnect\":\"2026-12-10\",\"UserLevel\":5," +
			"\"Gold\":12345,\"Exp\":340,\"Ohoo\":678,\"LastField\":\"Village\",\"AccountID\":77,\"QuestNum\":" + quest + ",\"Difficult\":0,\"LeagueIndex\":0,\"LeagueRank\":2,\"Nation\":1,\"IsGuild\":0,\"GuildIndex\":-1," +
			"\"ManufactureStone\":3,\"AllDungeonClearCount\":0,\"IsAllDungeonClear\":0,\"Tier\":1,\"TeamCost\":30,\"SelectMasterIndex\":1,\"ClearChapterIndex\":0,\"ClearDungeonIndex\":0,\"EvolutionStoneBlue\":0," +
			"\"EvolutionStoneRed\":0,\"EvolutionStoneOrange\":0,\"EvolutionStoneGreen\":0,\"EvolutionStoneGray\":0,\"FriendShipPoint\":5,\"ReputationPoint\":40,\"ClearTicket\":2,\"RaidCoin\":0,\"DuelCoin\":0," +
			"\"DuelScore\":1200,\"LikeCount\":4,\"CurrentMasterSkillPoint\":0,\"MaxMasterSkillPoint\":0,\"FirstMasterIndex\":1,\"HeroInvenCount\":50},\"masterinfo\":[{\"MasterIndex\":1}]," +
			"\"ActionPoint\":[{\"CurrentActionPoint\":25,\"MaxActionPoint\":60,\"RemainTime\":300}],\"Tutorial\":[{" + tutorials + "}]}",
			"server herolist {\"d\":[{\"MobAccountID\":501,\"MobLevel\":" + level + ",\"MobExp\":0,\"MobIndex\":1," + Hero + "},{\"MobAccountID\":502,\"MobLevel\":" + level + ",\"MobExp\":0,\"MobIndex\":5," + Hero + "}]," +
			"\"dd\":[{\"DeckIdx\":0,\"TeamIdx\":0,\"Slot0\":501,\"Slot1\":502,\"Slot2\":-1,\"Slot3\":-1,\"LeaderSlot\":501}]}",
			"frames 60", Townstate, "frames 30");
	}

	// The village chief's quest (QuestData 1: map 11, three zones, the boss in the last) is fought by itself through all three zones, which the
	// battle spawns ground by ground; its end asks the server to clear the quest with the gold the foes dropped, the answer shows the won result,
	// back in the Village the chief reports the quest (endquest) and its answer shows the quest's reward.
	[Fact]
	public void QuestBattleRunsThroughItsThreeZonesToItsReward()
	{
		ToVillage();
		Game.Run("click Village/Quests/1", "frames 30", "click UITalk/NextBtn", "click UITalk/YesBtn", "frames 120", "click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 1500");
		Assert.Equal(MapData.I.GetMapZoneCount(11), Managers.I.Map.NowFightZoneIndx);
		Assert.Empty(Managers.I.Mob.NowBattleEnemyList);
		Assert.Equal("{\"pN\":\"questclear\",\"arg\":[77,1," + Managers.I.Battle.PlayGold + "]}", Game.LastEmit());
		Assert.True(Managers.I.Battle.PlayGold > 0);
		Game.Run("server questclear {\"e\":0,\"CurrentGold\":12425,\"GetMobGold\":80}", "frames 300");
		Assert.Equal("gameover_text_win", Host.Find("UIResult/rImg").GetComponent<UISprite>().spriteName);
		Assert.Equal("80", Game.Label("UIResult/Detail/Labelgold/gold"));
		Assert.Equal(12425, Managers.I.UserInfo.Gold);
		Game.Run("click UIResult/Bottom/exitBtn", "frames 60", Townstate, "frames 120");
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
		Game.Run("click UIQuestEvent/conformBtn", "frames 60", Townstate, "frames 120");
		Assert.Equal("Village", Application.loadedLevelName);
		Assert.Equal("{\"pN\":\"endquest\",\"arg\":[77," + quest + ",false]}", Game.LastEmit());
		Assert.Empty(Engine.Exceptions);
	}

	// A lost quest battle shows the lost result at once; leaving it goes back to the Village, where the chief tells the failure and nothing is reported.
	[Fact]
	public void LostQuestBattleIsNotReported()
	{
		ToVillage(1, 1);
		Game.Run("click Village/Quests/1", "frames 30", "click UITalk/NextBtn", "click UITalk/YesBtn", "frames 120", "click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 1500");
		Assert.All(Managers.I.Mob.HeroList, b => Assert.True(b.IsDie));
		Assert.Equal("gameover_text_Lose", Host.Find("UIResult/rImg").GetComponent<UISprite>().spriteName);
		Game.Run("click UIResult/Bottom/exitBtn", "frames 60", Townstate, "frames 120");
		Assert.Equal("Village", Application.loadedLevelName);
		Assert.Equal(LangData.Get("1005"), Game.Label("UITalk/Subject"));
		Assert.Equal("{\"pN\":\"townstate\",\"arg\":[77]}", Game.LastEmit());
		Assert.Equal(1, Managers.I.UserInfo.QuestNum);
		Assert.Empty(Engine.Exceptions);
	}
}
