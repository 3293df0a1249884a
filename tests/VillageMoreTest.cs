using System.Linq;
using UnityEngine;
using Xunit;

// More of the village: the training and deck tutorials (UITutorialTarget, tutorial_herolevelup, cleartutorial), the tip popup (UITutorialDescPopup),
// the NPC quest's battle and the music of each scene (SoundManager).
public class VillageMoreTest
{
	// A known player of level 5 signs in as a guest; the tutorials listed in undone are not cleared yet.
	static void ToVillage(params int[] undone)
	{
		Game.Start();
		// The title music is checked before the login, so the village music checked later shows
		// the switch on entering the village.
		Assert.Equal("title", Managers.I.Sound.audio_music_main.clip.name);
		// The Tutorial entry lists Index_1 to Index_13. Each index is cleared (1) unless it is in
		// undone (0). For example, ToVillage(3) writes "Index_3":0 and 1 for the twelve others.
		Game.Login(77, 5, 12345, 678, Game.Villager + "Tutorial:[{" + string.Join(",", Enumerable.Range(1, 13).Select(i => "\"Index_" + i + "\":" + (System.Array.IndexOf(undone, i) < 0 ? 1 : 0))) + "}]",
			Game.HeroList(new[] { Game.Hero(501, 1, 5, 77, 10, 450), Game.Hero(502, 5, 3, 77, 10, 200) }, Game.Team(0, 501, 501, 502)), Game.TownState(), "frames 30");
	}

	// Training -> the team's first hero -> enchant: the training tutorial talks, points at the level-up, fills the level-up with its own material hero
	// and asks the server; the server's answer raises the hero, and the end of the tutorial is told to the server.
	[Fact]
	public void TrainingTutorialLevelsUpTheFirstHero()
	{
		ToVillage((int)EUtil.TutorialIndex.Traning);
		Assert.Equal("village", Managers.I.Sound.audio_music_main.clip.name);
		// The "frames n" steps let the opened windows set themselves up before the next click.
		// With too few frames, the next path may not be found yet.
		Game.Run("click TraningBtn VillageBtnClick", "frames 10", "click DeckChangeBtn OnButtonClick", "click DeckChangeBtn OnButtonClick", "click Team1Btn OnButtonClick", "frames 10",
			"click 501", "frames 5", "click UICardInfos/EnchantBtn", "frames 5");
		Assert.Equal(LangData.Get("Text_87"), Game.Label("UITutorialPopup/Label2"));
		Game.Run("click UITutorialPopup/yes", "frames 5");
		Assert.Equal(LangData.Get("2035"), Game.Label("UITutorialTalk/Subject"));
		Game.Run("click UITutorialTalk/NextBtn");
		Assert.Equal(LangData.Get("2036"), Game.Label("UITutorialTalk/Subject"));
		Game.Run("click UITutorialTalk/NextBtn", "frames 5");
		Assert.False(UITutorialTalk.GetActive());
		Assert.Equal(37, Managers.I.Tutorial.CurrentTIndex);
		// The target leads to the level-up, then puts in the tutorial's material hero (MobData 100): the Training tables foresee Lv.6 for 100 gold.
		Game.Run("click UITutorialTarget", "frames 10");
		Assert.True(UICardLevelup.GetActive());
		Game.Run("click UITutorialTarget", "frames 10");
		Assert.Equal("-5", Host.Find("UICardLevelup/DetailTop/Cards/0").transform.GetChild(0).name);
		Assert.Equal("Lv.6", Game.Label("UICardLevelup/DetailTop/bg2/Level2"));
		Assert.Equal("100", Game.Label("UICardLevelup/DetailTop/bg4/Label2"));
		Game.Run("click UITutorialTarget", "frames 90");
		// The request carries the account 77 and 501, the team's first hero; nothing is raised
		// until the answer below arrives.
		Assert.Equal("{\"pN\":\"tutorial_herolevelup\",\"arg\":[77,501]}", Game.LastEmit());
		// The level and exp asserted below are the ones in this answer, so the hero takes the
		// server's values rather than the foreseen Lv.6.
		Game.Run("server tutorial_herolevelup {\"e\":0,\"Info\":[{\"MainHero\":501,\"Level\":6,\"Exp\":560}]}", "frames 30");
		Assert.Equal(6, Managers.I.UserInfo.GetHero(501).MobLevel);
		Assert.Equal(560, Managers.I.UserInfo.GetHero(501).MobExp);
		Assert.False(UITutorialTarget.GetActive());
		Assert.Equal(LangData.Get("2041"), Game.Label("UITutorialTalk/Subject"));
		Game.Run("click UITutorialTalk/NextBtn", "frames 10");
		// The clear is sent only after the last talk closes, not on the level-up answer.
		Assert.Equal("{\"pN\":\"cleartutorial\",\"arg\":[77,4]}", Game.LastEmit());
		Assert.True(Managers.I.Tutorial.GetTutorialClear((int)EUtil.TutorialIndex.Traning));
		Assert.True(UICardEnchantMenu.GetActive());
		Assert.Equal(LangData.Get("Text_1199"), Game.Label("UIMsgLabel/Label"));
		Assert.Empty(Engine.Exceptions);
	}

	// Training opens the deck first: its tutorial leads through the team screens with the tutorial's own heroes, fills the team and tells the server its end.
	[Fact]
	public void DeckTutorialFillsATeamWithItsHeroes()
	{
		ToVillage((int)EUtil.TutorialIndex.Deck);
		Game.Run("click TraningBtn VillageBtnClick", "frames 10");
		Assert.Equal(LangData.Get("Text_187"), Game.Label("UITutorialPopup/Label2"));
		Game.Run("click UITutorialPopup/yes", "frames 5");
		Assert.Equal(LangData.Get("2025"), Game.Label("UITutorialTalk/Subject"));
		Game.Run("click UITutorialTalk/NextBtn", "frames 5");
		// Talk 2030 shows only after exactly these four taps on the target.
		for (int i = 0; i < 4; i++) Game.Run("click UITutorialTarget", "frames 10");
		Assert.Equal(LangData.Get("2030"), Game.Label("UITutorialTalk/Subject"));
		// LV.1 in these slots shows they hold the tutorial's own heroes, not the player's 501 and
		// 502.
		Assert.Equal("LV.1", Game.Label("UITeamSetting/slots/2Slot/-1/main/Level/Label"));
		Game.Run("click UITutorialTalk/NextBtn", "frames 5", "click UITutorialTarget", "frames 10");
		Assert.Equal(LangData.Get("2032"), Game.Label("UITutorialTalk/Subject"));
		Assert.Equal("LV.1", Game.Label("UITeamSetting/slots/0Slot/-1/main/Level/Label"));
		Assert.Equal("LV.1", Game.Label("UITeamSetting/slots/3Slot/-4/main/Level/Label"));
		Game.Run("click UITutorialTalk/NextBtn", "frames 10");
		Assert.Equal("{\"pN\":\"cleartutorial\",\"arg\":[77,3]}", Game.LastEmit());
		Assert.True(Managers.I.Tutorial.GetTutorialClear((int)EUtil.TutorialIndex.Deck));
		Assert.Equal(LangData.Get("Text_1199"), Game.Label("UIMsgLabel/Label"));
		Assert.Empty(Engine.Exceptions);
	}

	// Declining the tutorial clears it on the server at once and leaves the enchant menu as it is.
	[Fact]
	public void DecliningTheTrainingTutorialClearsIt()
	{
		ToVillage((int)EUtil.TutorialIndex.Traning);
		Game.Run("click TraningBtn VillageBtnClick", "frames 10", "click DeckChangeBtn OnButtonClick", "click DeckChangeBtn OnButtonClick", "click Team1Btn OnButtonClick", "frames 10",
			"click 501", "frames 5", "click UICardInfos/EnchantBtn", "frames 5", "click UITutorialPopup/no", "frames 5");
		// Declining sends the same cleartutorial as finishing the tutorial, so the training
		// tutorial counts as cleared either way.
		Assert.Equal("{\"pN\":\"cleartutorial\",\"arg\":[77,4]}", Game.LastEmit());
		Assert.True(Managers.I.Tutorial.GetTutorialClear((int)EUtil.TutorialIndex.Traning));
		Assert.False(UITutorialTalk.GetActive());
		Assert.True(UICardEnchantMenu.GetActive());
		Assert.Empty(Engine.Exceptions);
	}

	// The tip button of the dungeon's chapter opens its tip; a tap closes it.
	[Fact]
	public void TipButtonOpensTheTip()
	{
		ToVillage();
		// pPanel/0 is the first chapter. Its detail window needs the 30 frames before the tip
		// button can be clicked.
		Game.Run("click DungeonBtn VillageBtnClick", "frames 30", "click UIDungeon/pPanel/0", "frames 30", "click UIDungeonDetail/tipBtn", "frames 5");
		Assert.Equal(LangData.Get("Text_955"), Game.Label("UITutorialDescPopup/pLabel"));
		Game.Run("click UITutorialDescPopup", "frames 3");
		Assert.False(UITutorialDescPopup.GetActive());
		Assert.Empty(Engine.Exceptions);
	}

	// Accepting the village chief's quest (QuestData 1: a dungeon on map 11) starts its battle with the battle music.
	[Fact]
	public void AcceptedNpcQuestStartsItsBattleWithItsMusic()
	{
		ToVillage();
		// The 120 frames cover loading the battle scene before the scene name is checked.
		Game.Run("click Village/Quests/1", "frames 30", "click UITalk/NextBtn", "click UITalk/YesBtn", "frames 120");
		Assert.Equal("BattleZone_01", Application.loadedLevelName);
		Assert.True(Managers.I.Battle.IsQuest);
		Assert.Equal(11, Managers.I.Map.CurrentMapID);
		Assert.Equal(EUtil.BattleType.Dungeon, Managers.I.Battle.MainBattleType);
		Assert.Equal("BGM_02_Run_Theme", Managers.I.Sound.audio_music_main.clip.name);
		// The team lists only 501 and 502, so the battle holds those two heroes.
		Assert.Equal(2, Managers.I.Mob.HeroList.Count);
		Assert.Empty(Engine.Exceptions);
	}
}
