using System.Linq;
using Xunit;

public class HeroCardTest
{
	/// <summary>
	/// The fourth value is always 7, exp comes last, and the top level is 10 unless given.
	/// </summary>
	static string Hero(int id, int index, int level, int exp, int maxLevel = 10) { return Game.Hero(id, index, level, 7, maxLevel, exp); }

	// A known player (50,000 gold, 300 Ohoo, 10 blue stones, 30 hero slots) with nine heroes, 101..103 in team 1 (101 its leader),
	// reaches the Village and opens the hero list: training, then team 1 of the deck.
	static void ToCardList()
	{
		Game.ToVillage(7, 5, 50000, 300, "LastField:\"\",Exp:10,QuestNum:0,GuildIndex:0,TeamCost:20,EvolutionStoneBlue:10,MaxMasterSkillPoint:0,HeroInvenCount:30",
			Game.HeroList(new[] { Hero(101, 1, 5, 450), Hero(102, 2, 3, 200), Hero(103, 3, 1, 0), Hero(104, 4, 10, 900), Hero(105, 5, 2, 250), Hero(106, 1, 1, 0), Hero(107, 2, 20, 1900, 20),
			Hero(108, 3, 20, 1900, 20), Hero(109, 1, 10, 900) }, Game.Team(0, 101, 101, 102, 103)),
			"click TraningBtn VillageBtnClick", "frames 10", "click DeckChangeBtn OnButtonClick", "click DeckChangeBtn OnButtonClick", "click Team1Btn OnButtonClick", "frames 10");
	}

	/// <summary>
	/// Names of the nine first-row cards; empty slots read -9999.
	/// </summary>
	static string[] Cards()
	{
		return Enumerable.Range(0, 9).Select(i => Host.Find("UICardList/CardPanel/UIScrollView2ItemIndex:0/Slot" + i).transform.GetChild(0).name).ToArray();
	}

	/// <summary>
	/// Opens the hero's details, then its enchant menu, then the given menu.
	/// </summary>
	static void Enchant(int hero, string menuButton)
	{
		Game.Run("click " + hero, "frames 5", "click UICardInfos/EnchantBtn", "frames 5", "click " + menuButton + " OnButtonClick", "frames 5");
	}

	// The list sorts the heroes by rating and marks the team; a hero's details show its stats from MobData at its level and its EXP
	// from the Training tables; the level-up offers the heroes out of the teams, foresees the level the materials give, asks the server
	// and takes its answer.
	[Fact]
	public void ListDetailsAndLevelUp()
	{
		ToCardList();
		Assert.Equal("105", Cards()[0]);
		// Nine heroes in 30 hero slots.
		Assert.Equal("9 / 30", Game.Label("UICardList/CardNum/Label"));
		Assert.Equal("1" + LangData.Get("Text_Team"), Game.Label("Slot1/101/main/EquipBg/Label"));

		Game.Run("click 101", "frames 5");
		Assert.Equal(LangData.Get("Mob_Name_1"), Game.Label("UICardInfos/CardInfo/Name"));
		Assert.Equal("Lv. 5/10 (50%)", Game.Label("UICardInfos/Exp/Value"));
		Assert.Equal("700", Game.Label("UICardInfos/Stat/Value0"));
		Assert.Equal("140", Game.Label("UICardInfos/Stat/Value1"));

		Game.Run("click UICardInfos/EnchantBtn", "frames 5", "click LevelupBtn OnButtonClick", "frames 5");
		// The level-up offers only the heroes outside team 1, which holds 101, 102 and 103.
		Assert.Equal(new[] { "104", "105", "106", "107", "108", "109" }, Cards().Where(c => c != "-9999").OrderBy(c => c));
		// The same hero as material asks first; 106 (Lv.1, 50 EXP) and 105 (2 stars Lv.2, 200 EXP) bring 450 EXP to 700: Lv.8.
		Game.Run("click 106", "frames 3");
		Assert.Equal(LangData.Get("Text_917"), Game.Label("UIPopup/Label2"));
		Game.Run("click UIPopup/yes", "frames 3", "click 105", "frames 3");
		Assert.Equal("Lv.8", Game.Label("UICardLevelup/DetailTop/bg2/Level2"));
		// The level-up costs 200 gold, and the answer takes the gold from 50,000 to 49,800.
		Assert.Equal("200", Game.Label("UICardLevelup/DetailTop/bg4/Label2"));
		Game.Run("click EnChantBtn OnBtnEnchant", "frames 3", "click UIPopup/purchase", "frames 60");
		// Account, main hero, then six material slots with -1 for the unused ones.
		Assert.Equal("{\"pN\":\"herolevelup\",\"arg\":[7,101,106,105,-1,-1,-1,-1]}", Game.LastEmit());

		Game.Run("server herolevelup {\"e\":0,\"Info\":[{\"MainHero\":101,\"Level\":8,\"exp\":700,\"gold\":49800}]}", "frames 10");
		Assert.Equal(8, Managers.I.UserInfo.GetHero(101).MobLevel);
		// The answer removes material 105 from the player's heroes.
		Assert.Null(Managers.I.UserInfo.GetHero(105));
		Assert.Equal("Lv.8 " + LangData.Get("Mob_Name_1"), Game.Label("UICardLevelup/DetailTop/bg1/name"));
		// Gold shows with a thousands separator.
		Assert.Equal("49,800", Game.Label("TopInfos/GoldCount/Label"));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}
	// Compose takes only unlocked heroes of the same rating at level 20 and costs the next rating's ComposeConfig; evolution costs the
	// next rating's EvolutionConfig in gold and stones of the hero's property; transcendence takes the same hero. Each asks the server,
	// and its answer replaces, adds or raises the heroes.
	[Fact]
	public void ComposeEvolveAndTranscend()
	{
		ToCardList();
		Enchant(104, "Combine");
		// Only 107 and 108 are at level 20, and 104 is the main hero.
		Assert.Equal(new[] { "107", "108" }, Cards().Where(c => c != "-9999").OrderBy(c => c));
		// The compose costs 1000 gold, and the answer takes the gold from 50,000 to 49,000.
		Assert.Equal("1000", Game.Label("UICardCompose/DetailTop/Label2"));
		Game.Run("click 107", "frames 5", "click UIPopupInfo/EquipBtn", "frames 5", "click ComposeBtn OnBtnCompose", "frames 5", "click UIPopupInfo2/Before/EquipBtn");
		Assert.Equal("{\"pN\":\"composehero\",\"arg\":[7,104,107]}", Game.LastEmit());
		Game.Run("server composehero {\"e\":0,\"DelMobAccountID1\":104,\"DelMobAccountID2\":107,\"AddHero\":[{\"MobAccountID\":110,\"MobIndex\":5,\"Gold\":49000,"
			+ "\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}]}", "frames 120");
		Assert.Null(Managers.I.UserInfo.GetHero(104));
		Assert.Equal(2, Managers.I.UserInfo.GetHero(110).Rating);
		Assert.Equal(LangData.Get("Text_1077"), Game.Label("UIPopupInfo2/After/L1"));

		// A new login starts each part from the same nine heroes and 50,000 gold.
		ToCardList();
		Enchant(109, "EvolutionBtn");
		// The evolution costs 2000 gold (50,000 to 48,000) and needs 10 stones, and the player has
		// 10.
		Assert.Equal("2000", Game.Label("UICardEvolution/DetailTop/Label2"));
		Assert.Equal("10/10", Game.Label("UICardEvolution/DetailTop/Labelj"));
		Game.Run("click UICardEvolution/EvolutionBtn OnBtnEvolution", "frames 5", "click UIPopupInfo2/Before/EquipBtn");
		Assert.Equal("{\"pN\":\"evolutionhero\",\"arg\":[7,109]}", Game.LastEmit());
		Game.Run("server evolutionhero {\"e\":0,\"Info\":[{\"DelMobAccountID\":109,\"Gold\":48000,\"EvolutionStoneType\":201,\"EvolutionStone\":0}],"
			+ "\"AddHero\":[{\"MobAccountID\":111,\"MobIndex\":5,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}]}", "frames 120");
		// Stone type 201 stands for the blue stones, so the answer's 0 replaces the 10.
		Assert.Equal(0, Managers.I.UserInfo.EvolutionStoneBlue);
		Assert.Equal(5, Managers.I.UserInfo.GetHero(111).MobIndex);
		Assert.Null(Managers.I.UserInfo.GetHero(109));

		ToCardList();
		Enchant(101, "TranscendenceBtn");
		// Only 106 and 109 share index 1 with 101.
		Assert.Equal(new[] { "106", "109" }, Cards().Where(c => c != "-9999").OrderBy(c => c));
		Game.Run("click 106", "frames 5", "click UIPopupInfo/EquipBtn", "frames 5", "click UICardTranscendence/TranscendenceBtn OnBtnTranscendence", "frames 3",
			"click UIPopup/purchase", "frames 60");
		Assert.Equal("{\"pN\":\"transcendencehero\",\"arg\":[7,101,106]}", Game.LastEmit());
		// The answer raises 101's top level from 10 to 12.
		Game.Run("server transcendencehero {\"e\":0,\"Info\":[{\"MobAccountID\":101,\"MaxLevel\":12,\"Gold\":48000}]}", "frames 5");
		Assert.Equal(12, Managers.I.UserInfo.GetHero(101).MaxLevel);
		Assert.Equal(" / 12", Game.Label("UICardTranscendence/DetailTop/info/Label2"));
		Assert.Equal("48,000", Game.Label("TopInfos/GoldCount/Label"));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// A locked hero can't be sold nor used up: the sell button goes off, the sale of all by rating counts only unlocked heroes out of
	// the teams; the server's answers take the sold heroes away, give more hero slots for Ohoo and add new heroes.
	[Fact]
	public void LockSellAllAndMoreSlots()
	{
		ToCardList();
		Game.Run("click 106", "frames 5", "click UICardInfos/LockBtn", "frames 2");
		Assert.Equal("{\"pN\":\"lockhero\",\"arg\":[7,106,1]}", Game.LastEmit());
		Game.Run("server lockhero {\"e\":0,\"MobAccountID\":106,\"IsLock\":1}", "frames 5");
		Assert.False(Host.Find("UICardInfos/SellBtn").GetComponent<UIButton>().isEnabled);

		Game.Run("click AllSellBtn AllSellBtnClick", "frames 5");
		// Locked 106 stays out of the count: of the heroes outside team 1, four count at the first
		// rating and 105 at the second.
		Assert.Equal("4", Game.Label("UISellPopup/t0/cnt"));
		Assert.Equal("1", Game.Label("UISellPopup/t1/cnt"));
		Game.Run("click UISellPopup/t0/Toggle", "click UISellPopup/checklevel", "click UISellPopup/yes", "frames 3", "click UISellCheckPopup/yes");
		Assert.Equal("{\"pN\":\"selltotalheros\",\"arg\":[7,1,0,0,0,1]}", Game.LastEmit());
		Game.Run("server selltotalheros {\"e\":0,\"SellInfo\":[{\"DelCount_Rate1\":4,\"DelCount_Rate2\":0,\"DelCount_Rate3\":0,\"DelCount_Rate4\":0,\"SellGold\":400,"
			+ "\"TotalGold\":50400}],\"DelHero\":[{\"DelMobAccountID\":104},{\"DelMobAccountID\":107},{\"DelMobAccountID\":108},{\"DelMobAccountID\":109}]}", "frames 5");
		// Four of nine heroes are sold, so five are left.
		Assert.Equal(5, Managers.I.UserInfo.Heros.Count);
		Assert.Equal("400", Game.Label("UISellCheckPopup/Value"));
		Assert.Equal("50,400", Game.Label("TopInfos/GoldCount/Label"));

		Game.Run("click UISellCheckPopup/yes", "click CardNum AddInvenBtnClick", "frames 3");
		// The offer adds 10 slots to the 30 from the login.
		Assert.Equal(string.Format(LangData.Get("Text_1327"), 40), Game.Label("UIPopup/Label2"));
		Game.Run("click UIPopup/purchase");
		Assert.Equal("{\"pN\":\"addheroinven\",\"arg\":[7]}", Game.LastEmit());
		// The answer sets Ohoo to 200, down from the 300 at login.
		Game.Run("server addheroinven {\"e\":0,\"CurrentOhoo\":200,\"HeroInvenCount\":40}", "frames 3");
		Assert.Equal("5 / 40", Game.Label("UICardList/CardNum/Label"));
		Assert.Equal("200", Game.Label("TopInfos/OhooCount/Label"));
		// A new hero from the server takes its rating and cost from MobData and comes as new.
		Game.Run("server addmob {\"e\":0,\"AddHero\":[{\"MobAccountID\":120,\"MobIndex\":6,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}]}");
		// Hero index 6 gives rating 4 and cost 6.
		Assert.Equal(new[] { 4, 6 }, new[] { Managers.I.UserInfo.GetHero(120).Rating, Managers.I.UserInfo.GetHero(120).Cost });
		Assert.True(Managers.I.UserInfo.GetHero(120).IsNew);
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// A server answer with an error shows the game's error popup and changes nothing: the level-up gives its materials back.
	[Fact]
	public void ServerErrorsShowTheErrorPopup()
	{
		ToCardList();
		Enchant(101, "LevelupBtn");
		Game.Run("click 104", "frames 3", "click EnChantBtn OnBtnEnchant", "frames 3", "click UIPopup/purchase", "frames 60", "server herolevelup {\"e\":100201}");
		Assert.Equal(CFunc.SetError("100201"), Game.Label("UIPopup/Label2"));
		// After the error, the level-up cards are cleared, 101 keeps level 5 and material 104
		// stays.
		Assert.Equal(0, Host.Find("UICardLevelup/DetailTop/Cards/0").transform.childCount);
		Assert.Equal(5, Managers.I.UserInfo.GetHero(101).MobLevel);
		Assert.NotNull(Managers.I.UserInfo.GetHero(104));

		// A sell error shows the popup without a sale.
		Game.Run("click UIPopup/decide", "server sellhero {\"e\":100301}");
		Assert.Equal(CFunc.SetError("100301"), Game.Label("UIPopup/Label2"));
		Game.Run("click UIPopup/decide", "server addheroinven {\"e\":1}");
		// Code 1 for more hero slots shows Text_1328 and not the CFunc.SetError text.
		Assert.Equal(LangData.Get("Text_1328"), Game.Label("UIPopup/Label2"));
		// None of the errors removed a hero: all nine remain.
		Assert.Equal(9, Managers.I.UserInfo.Heros.Count);
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}
}
