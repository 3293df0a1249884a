using System.Linq;
using Xunit;

public class HeroBookDeckMasterTest
{
	// A known player (level 10, 300 Ohoo, masters 1 and 2, three heroes in the book) with four heroes, two of them in team 1 of deck 1, reaches the Village.
	static void LoginToVillage()
	{
		Game.ToVillage(7, 10, 5000, 300, "UserID:\"guest1\",NickName:\"Hero\",LastField:\"\",Exp:10,LeagueRank:10,Tier:1,TeamCost:20,CurrentMasterSkillPoint:3,"
			+ "masterinfo:[{\"MasterIndex\":1},{\"MasterIndex\":2}],HeroBook:[{\"MobIndex\":1,\"IsReword\":0,\"Is20Lv\":0},{\"MobIndex\":2,\"IsReword\":1,\"Is20Lv\":0},"
			+ "{\"MobIndex\":5,\"IsReword\":0,\"Is20Lv\":1}]", Game.HeroList(new[] { Game.Hero(101, 1, 5, 7, 20), Game.Hero(102, 2, 3, 7, 20), Game.Hero(103, 5, 7, 7, 20), Game.Hero(104, 3, 1, 7, 20) },
			Game.Team(0, 0, 101, 102)));
	}

	/// <summary>
	/// Names of the cards in the nine slots of the first row; past the end of the list a slot holds
	/// a card named -9999.
	/// </summary>
	static string[] Cards(string panel)
	{
		return Enumerable.Range(0, 9).Select(i => Host.Find(panel + "/UIScrollView2ItemIndex:0/Slot" + i).transform.GetChild(0).name).ToArray();
	}

	static string Sprite(string path) { return Host.Find(path).GetComponent<UISprite>().spriteName; }

	// The book counts the player's book from the server against the heroes of the table and sorts them by rating;
	// a hero's page shows its stats at level 1 and at the top level, and the team bonuses of the table that it can join.
	[Fact]
	public void HeroBookCountsSortsAndShowsAHero()
	{
		LoginToVillage();
		Game.Run("click Myherobtn VillageBtnClick", "frames 5");
		// The three book entries from the login count against every hero the table puts in the
		// book.
		Assert.Equal(LangData.Get("Text_399") + " : 3 / " + MobData.I.GetHeroBookMobCount(), Game.Label("UIHeroBook/Dic/info/tex2"));
		Assert.Equal(LangData.Get("Text_665") + " : 1 / " + MobData.I.GetHeroBookMobCount(), Game.Label("UIHeroBook/Dic/info/tex3"));
		Assert.Equal(new[] { "1", "2", "3", "4", "5", "100", "500", "507", "510" }, Cards("UIHeroBook/Dic/CardView"));
		Game.Run("click PopupList", "click SortItem2", "frames 2");
		Assert.Equal(LangData.Get("Text_401"), Game.Label("UIHeroBook/PopupList/Label"));
		// The sort keeps four heroes, and the rest of the row fills with -9999 cards.
		Assert.Equal(new[] { "1", "2", "3", "4", "-9999", "-9999", "-9999", "-9999", "-9999" }, Cards("UIHeroBook/Dic/CardView"));
		// Both sorts together: the 1-star water heroes.
		Game.Run("click UIHeroBook/waterB", "frames 2");
		Assert.Equal(new[] { "1", "-9999", "-9999", "-9999", "-9999", "-9999", "-9999", "-9999", "-9999" }, Cards("UIHeroBook/Dic/CardView"));
		// Going back to all properties gives the later clicks the whole book again.
		Game.Run("click UIHeroBook/allB", "frames 2");

		// Slot 1 holds hero 2 in the rating order above.
		Game.Run("click Slot1/2", "frames 5");
		Assert.Equal(LangData.Get("Mob_Name_2"), Game.Label("UIHeroBookInfo/CardInfo/Name"));
		Assert.Equal("500", Game.Label("UIHeroBookInfo/Stat/Value00"));
		Assert.Equal("1450", Game.Label("UIHeroBookInfo/Stat/Value0"));
		Assert.Equal(LangData.Get("Text_124"), Game.Label("UIHeroBookInfo/TopAttribute/Attribute/Label"));
		Game.Run("click skill0");
		Assert.Equal(SkillData.I.GetSkill(103).Value.GetName(1), Game.Label("UIDescPopup/Right/Title"));
		Game.Run("click BottomBtn/TeamBtn", "frames 5");
		// Only the team bonuses 1 and 3 include hero 2; the second one's first passive is read
		// below.
		Assert.Equal(new[] { LangData.Get("Party_Name_1"), LangData.Get("Party_Name_3") },
			Enumerable.Range(0, 2).Select(i => Game.Label("UIHeroBookTeamEffectView/CardView/UIScrollView2ItemIndex:" + i + "/Name")).ToArray());
		Assert.Equal(LangData.GetBuff("Buff_Desc_2"), Game.Label("UIHeroBookTeamEffectView/CardView/UIScrollView2ItemIndex:1/Passive/0/Label"));
	}

	// The deck shows team 1 with its cost; the auto deck asks the server for the teams that the game picks, the auto team for the heroes left.
	[Fact]
	public void DeckAndTeamAutoSettingAskTheServer()
	{
		LoginToVillage();
		Game.Run("click TraningBtn VillageBtnClick", "frames 5");
		// Team 1 holds 101 and 102 from the login, for a cost of 6 of 20; team 2 is empty.
		Assert.Equal("6 / 20", Game.Label("UIDeckSetting/Team1/Cost/Cost"));
		Assert.Equal("0 / 20", Game.Label("UIDeckSetting/Team2/Cost/Cost"));
		Assert.Equal(LangData.Get("Master_Name_1"), Game.Label("UIMasterInfo/Middle/MasterBack/Name"));
		Game.Run("click UIDeckSetting/Team2/Team2Btn OnButtonClick", "frames 5", "click BottomButton/1");
		// Account 7, deck 0, team index 1, leader 103, then four slots: 103 and 104 are the only
		// heroes outside team 1.
		Assert.Equal("{\"pN\":\"teamslotchange\",\"arg\":[7,0,1,103,103,104,-1,-1]}", Game.LastEmit());
		Assert.Equal("6/20", Game.Label("UITeamSetting/lbCost"));
		// After the answer, the deck screen shows team 2 at the same cost as the team screen.
		Game.Run("server teamslotchange {\"e\":0}", "click BackBtn BackMenu", "frames 2");
		Assert.Equal("6 / 20", Game.Label("UIDeckSetting/Team2/Cost/Cost"));
		Game.Run("click DeckAutoBtn OnButtonClick");
		// The deck request sends every team at once, with -1 for each empty slot.
		Assert.Equal("{\"pN\":\"deckslotchange\",\"arg\":[7,0,0,103,103,101,102,104,1,-1,-1,-1,-1,-1,2,-1,-1,-1,-1,-1]}", Game.LastEmit());
		Assert.Equal("12 / 20", Game.Label("UIDeckSetting/Team1/Cost/Cost"));
		// The loading screen stays up until the deck answer comes.
		Assert.True(UILoading.GetActive());
		Game.Run("server deckslotchange {\"e\":0}");
		Assert.False(UILoading.GetActive());
	}

	// A hero picked in the hero list goes into the slot touched: the game asks the server and counts the team's cost again.
	[Fact]
	public void TeamSettingPutsAHeroInASlot()
	{
		LoginToVillage();
		Game.Run("click TraningBtn VillageBtnClick", "frames 5", "click UIDeckSetting/Team1/Team1Btn OnButtonClick", "frames 5",
			"click UICardList/CardPanel/UIScrollView2ItemIndex:0/Slot0/103", "frames 5", "click EquipBtn", "frames 5", "click slots/2Slot");
		// Hero 103 goes to slot 2 of team 1 in deck 0.
		Assert.Equal("{\"pN\":\"slotchange\",\"arg\":[7,103,0,0,0,2]}", Game.LastEmit());
		Assert.Equal("LV.7", Game.Label("UITeamSetting/slots/2Slot/103/main/Level/Label"));
		// 103 adds 3 to the team's cost of 6.
		Assert.Equal("9/20", Game.Label("UITeamSetting/lbCost"));
		Assert.Equal(103, Managers.I.UserInfo.GetTeamInfo(0, 0).mobAccountIndex2);
	}

	// A slot answer with an error shows the game's error popup with the error's text.
	[Theory]
	[InlineData("slotchange")]
	[InlineData("teamslotchange")]
	[InlineData("deckslotchange")]
	[InlineData("leaderslot")]
	public void SlotAnswerWithAnErrorShowsThePopup(string ev)
	{
		LoginToVillage();
		// Each of the four slot events comes back with code 103001.
		Game.ServerError(ev, "103001");
	}

	// The master screen shows the masters of the table; choosing one asks the server, buying one asks at its price and the answer sets the money.
	[Fact]
	public void MasterSelectAndBuy()
	{
		LoginToVillage();
		Game.Run("click TraningBtn VillageBtnClick", "frames 5", "click ChangeMasterBtn OnButtonClick", "frames 5");
		// Owned masters show their picture, the others a dark one.
		Assert.Equal(new[] { "Master_01", "Master_02", "Master_03b", "Master_04b", "Master_05b" },
			Enumerable.Range(0, 5).Select(i => Sprite("UIMasterSelect/MasterSelect/Master" + i + "/Back")).ToArray());
		// Master1 is the second card, so the request asks for master index 2.
		Game.Run("click Master1 OnMasterSelect", "click SelectBtn");
		Assert.Equal("{\"pN\":\"selectmaster\",\"arg\":[7,2]}", Game.LastEmit());
		Game.Run("server selectmaster {\"e\":0,\"info\":[{\"AccountID\":7,\"SelectMasterIndex\":2}]}");
		Assert.Equal(2, Managers.I.UserInfo.SelectMasterIndex);

		// master 5's second skill shows again after master 2, who has none
		Game.Run("click Master4 OnMasterSelect");
		Assert.True(Host.Find("UIMasterSelect/Active/SkillSprite2").activeSelf);
		Game.Run("click BuyBtn");
		// The price equals the player's 300 Ohoo, which is why the answer leaves 0.
		Assert.Equal("300", Game.Label("UIPopup/gPurchase/Count"));
		Game.Run("click UIPopup/purchase");
		Assert.Equal("{\"pN\":\"buymaster\",\"arg\":[7,5]}", Game.LastEmit());
		Game.Run("server buymaster {\"e\":0,\"MoneyType\":1,\"CurrentValue\":0,\"SelectMaster\":5}", "click UIPopup/decide");
		Assert.Equal(0, Managers.I.UserInfo.Ohoo);
		Assert.Contains(5, Managers.I.UserInfo.MasterIndexs);
		Assert.Equal("Master_05", Sprite("UIMasterSelect/MasterSelect/Master4/Back"));
		// An error answer after a purchase still shows the text from CFunc.SetError.
		Game.Run("server buymaster {\"e\":103001}");
		Assert.Equal(CFunc.SetError("103001"), Game.Label("UIPopup/Label2"));
	}
}
