using System.Linq;
using UnityEngine;
using Xunit;

// The village, the HUD, my info, options, exit, NPC quests and the tutorial (UI, UITopInfos, UIUserInfo, UIOption, UIExitPopup, UINpcQuest, TutorialManager).
public class VillageTest
{
	// A known player signs in as a guest and the server answers userlogin, userinfo, herolist and townstate.
	static void ToVillage(int level, int tutorialsDone, int questNum = 1)
	{
		// Index_1 to Index_tutorialsDone are cleared and the rest are not. For example, 13 clears
		// all, 0 clears none, and 1 clears only Index_1.
		Game.ToVillage(77, level, 12345, 678, Game.Villager + "QuestNum:" + questNum + "," + Game.Pieces(3, 1) + "Tutorial:[{" + string.Join(",", Enumerable.Range(1, 13).Select(i => "\"Index_" + i + "\":" + (i <= tutorialsDone ? 1 : 0))) + "}]",
			Game.HeroList(new[] { Game.Hero(501, 1, 5), Game.Hero(502, 5, 3) }, Game.Team(0, 501, 501, 502)), Game.TownState(), "frames 30");
	}

	[Fact]
	public void KnownPlayerSeesTheHudOpensMyInfoSetsOptionsAndExits()
	{
		ToVillage(12, 13);
		Assert.Equal("Village", Application.loadedLevelName);
		// The gold 12345 is shown with a thousands separator.
		Assert.Equal("12,345", Game.Label("UI/TopInfos/GoldCount/Label"));
		Assert.Equal("678", Game.Label("UI/TopInfos/OhooCount/Label"));
		Assert.Equal("25/60", Game.Label("UI/TopInfos/DoCount/Label"));
		Assert.Equal("Lv.12 Hana", Game.Label("UI/TopInfos/Left/Profile/Name"));
		// 340 of the 1200 experience that level 12 needs (User_LevelUpEXPData).
		Assert.Equal("28%", Game.Label("UI/TopInfos/Left/Profile/Exp/Label"));
		Assert.True(Managers.I.Sound.Play_MusicIsPlaying(CM_SOUND.BGM_VILLAGE_THEME));
		// My info asks the server for the likes, then shows the team of deck 0 with its leader.
		Game.Run("click TopInfos/Left/MyInfo");
		// The window opens only after the likecount answer below, not on the click.
		Assert.Equal("{\"pN\":\"likecount\",\"arg\":[77]}", Game.LastEmit());
		Game.Run("server likecount {\"e\":0,\"likecount\":9}", "frames 5");
		Assert.True(UIUserInfo.GetActive());
		Assert.Equal("9", Game.Label("UIUserInfo/Top/Infos/Like"));
		Assert.Equal("40", Game.Label("UIUserInfo/Top/Infos/Fame"));
		Assert.Equal("1200", Game.Label("UIUserInfo/Top/Infos/BP"));
		// Slot 0 shows MobData 1 at Lv.5 and slot 1 MobData 5 at Lv.3, as the hero list gives 501
		// and 502.
		Assert.Equal("Lv.5 " + LangData.Get(MobData.I.GetMobInfo(1).Value.Name), Game.Label("UIUserInfo/Center/point/0/UIHeroInfo/Label"));
		Assert.Equal("Lv.3 " + LangData.Get(MobData.I.GetMobInfo(5).Value.Name), Game.Label("UIUserInfo/Center/point/1/UIHeroInfo/Label"));
		// Options: the music toggles off and the language turns to English, kept in PlayerPrefs when the window closes.
		Game.Run("click TopInfos/Home", "frames 5", "click TopInfos/Option", "click UIOption/BgmSound");
		Assert.Equal("OFF", Game.Label("UIOption/BgmSound/Label"));
		Assert.Equal("guest77", Game.Label("UIOption/UserID"));
		Assert.Equal("Korean", Game.Label("UIOption/Language/Label"));
		Game.Run("click UIOption/Language");
		Assert.Equal("English", Game.Label("UIOption/Language/Label"));
		Game.Run("click UIOption/CloseBtn", "frames 5");
		Assert.False(UIOption.GetActive());
		// The default passed here is 1, so reading 0 shows the closed window wrote the value.
		Assert.Equal(0f, PlayerPrefs.GetFloat("BgmSound", 1));
		Assert.Equal((int)EUtil.Language.English, PlayerPrefs.GetInt("Language", 0));
		Assert.False(Managers.I.Sound.IsMusic);
		// The back key opens the exit popup; yes saves the user on the server.
		Game.Run("click UI/escape", "frames 5");
		Assert.Equal(LangData.Get("Text_17"), Game.Label("UIExitPopup/Label2"));
		Game.Run("click UIExitPopup/yes");
		// The exit request carries 0 and the user ID shown in the options, "guest77".
		Assert.Equal("{\"pN\":\"exituserinfo\",\"arg\":[0,\"guest77\"]}", Game.LastEmit());
		Assert.Empty(Engine.Exceptions);
	}

	// The quest of the user's QuestNum marks its NPC; the mark opens the NPC's talk with the reward of the quest.
	[Fact]
	public void NpcQuestMarkOpensTheTalkOrTellsTheLevel()
	{
		ToVillage(12, 13);
		Game.Run("click Village/Quests/1", "frames 30");
		Assert.Equal(LangData.Get("Npc_01"), Game.Label("UITalk/Title"));
		Assert.Equal(LangData.Get("1001"), Game.Label("UITalk/Subject"));
		// Below the quest's LimitLevel (quest 3: level 3) the mark only tells the level.
		ToVillage(2, 13, 3);
		Game.Run("click Village/Quests/3", "frames 5");
		Assert.False(UITalk.GetActive());
		// Text_903 is filled with the LimitLevel, 3.
		Assert.Equal(string.Format(LangData.Get("Text_903"), 3), Game.Label("UIPopup/Label2"));
		Assert.Empty(Engine.Exceptions);
	}

	// A new player meets the welcome talk; at level 2 the dungeon offers its tutorial, which leads through the chapter's dungeons to the battle: the server is told its end and the start.
	[Fact]
	public void NewPlayerGoesThroughTheTutorial()
	{
		ToVillage(1, 0);
		Assert.Equal(LangData.Get("Welcome_0"), Game.Label("UITutorialTalk/Subject"));
		Game.Run("click UITutorialTalk/NextBtn");
		Assert.Equal(LangData.Get("Welcome_1"), Game.Label("UITutorialTalk/Subject"));
		Game.Run("click UITutorialTalk/NextBtn", "click UITutorialTalk/NextBtn", "frames 5");
		Assert.False(UITutorialTalk.GetActive());
		// The second sign-in is at level 2 with only Index_1 cleared, so the welcome talk stays
		// done and the dungeon tutorial is offered.
		ToVillage(2, 1);
		Game.Run("click Village/Bottom/DungeonBtn VillageBtnClick", "frames 30");
		Assert.Equal(LangData.Get("Text_188"), Game.Label("UITutorialPopup/Label2"));
		Game.Run("click UITutorialPopup/yes", "frames 5");
		Assert.Equal(LangData.Get("2020"), Game.Label("UITutorialTalk/Subject"));
		Game.Run("click UITutorialTalk/NextBtn");
		Assert.Equal(LangData.Get("2021"), Game.Label("UITutorialTalk/Subject"));
		Game.Run("click UITutorialTalk/NextBtn", "frames 10");
		Assert.True(UIDungeonDetail.GetActive());
		Game.Run("click UITutorialTarget", "frames 10");
		Assert.Equal(LangData.Get("2023"), Game.Label("UITutorialTalk/Subject"));
		Game.Run("click UITutorialTalk/NextBtn", "frames 10", "click UITutorialTarget", "frames 5");
		// Contains is used here because startcontent is sent after the clear, and so it is the
		// last emit.
		Assert.Contains(SocketIO.SocketIOComponent.Emitted, m => m.data.ToString() == "{\"pN\":\"cleartutorial\",\"arg\":[77,2]}");
		Assert.Equal("{\"pN\":\"startcontent\",\"arg\":[77,1,1,0,0,0,0,0]}", Game.LastEmit());
		Assert.True(Managers.I.Tutorial.GetTutorialClear((int)EUtil.TutorialIndex.Exploration));
		Assert.Empty(Engine.Exceptions);
	}

	// Another player's info (otherdeckinfo of type UserInfo, as the friend list and rankings ask it) opens on that player's team.
	[Fact]
	public void OtherPlayersInfoOpensOnTheirTeam()
	{
		ToVillage(12, 13);
		Game.Run("server otherdeckinfo {\"e\":0,\"type\":" + (int)EUtil.ReqUserInfoType.UserInfo + ",\"userinfo\":[{\"AccountID\":88,\"NickName\":\"Rival\",\"Nation\":2,\"DuelScore\":1500,\"Tier\":2,\"SelectMasterIndex\":2," +
			"\"UserLevel\":15,\"ReputationPoint\":30,\"LikeCount\":12}],\"guildinfo\":[{\"IsGuild\":0}],\"BeforePvPInfo\":[{\"IsJoin\":1,\"Rank\":7,\"Percent\":3.5}]," +
			"\"herolist\":[" + Game.Hero(901, 6, 9) + "],\"deckinfo\":[{\"TeamIdx\":0,\"Slot0\":901,\"Slot1\":-1,\"Slot2\":-1,\"Slot3\":-1,\"LeaderSlot\":901}],\"itemlist\":[]}", "frames 5");
		Assert.True(UIUserInfo.GetActive());
		Assert.Equal("Lv.15 Rival", Game.Label("UIUserInfo/Top/TopName/name"));
		Assert.Equal("12", Game.Label("UIUserInfo/Top/Infos/Like"));
		// The Percent 3.5 from BeforePvPInfo is placed into Text_905.
		Assert.Equal(string.Format(LangData.Get("Text_905"), 3.5f), Game.Label("UIUserInfo/Top/Infos/DualPercent"));
		Assert.Equal("Lv.9 " + LangData.Get(MobData.I.GetMobInfo(6).Value.Name), Game.Label("UIUserInfo/Center/point/0/UIHeroInfo/Label"));
		// the top's gold opens the shop over his info; back closes the shop and shows his info again
		Game.Run("click UI/TopInfos/GoldCount", "frames 5");
		Assert.True(UIShop.GetActive());
		Game.Run("click Panel/BackBtn", "frames 5");
		// Both windows are checked at once: the shop is closed and the other player's info is
		// shown again.
		Assert.Equal((false, true), (UIShop.GetActive(), UIUserInfo.GetActive()));
		Assert.Empty(Engine.Exceptions);
	}

	// A server answer with e not 0 shows the game's error popup with the error's text.
	[Theory]
	[InlineData("likecount")]
	[InlineData("townstate")]
	[InlineData("otherdeckinfo")]
	[InlineData("tutorial_herolevelup")]
	public void ServerErrorShowsTheErrorPopup(string ev)
	{
		ToVillage(12, 13);
		// Any e other than 0 counts as an error; 100003 is one example code.
		Game.Run("server " + ev + " {\"e\":100003}", "frames 5");
		Assert.True(UIPopup.GetActive());
		// The popup text comes from the error table under the code the server sent.
		Assert.Equal(LangData.GetError("100003"), Game.Label("UIPopup/Label2"));
		// A failed likecount or otherdeckinfo answer leaves the user info shut.
		Assert.False(UIUserInfo.GetActive());
	}
}
