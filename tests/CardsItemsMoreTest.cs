using System.Linq;
using Xunit;

// More of the heroes and items: a hero's more info, the item list's sticker shop button and the item effect of sticker and random boxes
// (UICardMoreInfoPopup, UIItemList, UISpecialShop's sticker tab, UIItemEffect, PickEvent, UIRandomInfo).
public class CardsItemsMoreTest
{
	/// <summary>
	/// Filled by Replace, not string.Format, whose braces would clash with the JSON's own.
	/// </summary>
	const string Box = "{\"Type\":2,\"MobIndex\":{0},\"MobAccountID\":{1},\"AccountID\":7,\"MobLevel\":1,\"MaxLevel\":20,\"MobExp\":0,\"IsLock\":0,\"EquipItem0\":-1,"
		+ "\"EquipItem1\":-1,\"EquipItem2\":-1,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}";

	/// <summary>
	/// The same five mobs; the second round's order differs, so the shown order is checked, and it
	/// ends on mob 6.
	/// </summary>
	static readonly int[] Five = { 1, 2, 3, 5, 6 }, Five2 = { 2, 3, 1, 5, 6 };

	// Heroes drawn from a box, of these MobIndexes.
	static string Drawn(int firstId, int[] mobs)
	{
		// MobAccountIDs run on from firstId: Drawn(601, Five) gives 601..605.
		return string.Join(",", mobs.Select((m, i) => Box.Replace("{0}", m.ToString()).Replace("{1}", (firstId + i).ToString())));
	}

	static string[] Names(int[] mobs) { return mobs.Select(m => LangData.Get(MobData.I.GetMobInfo(m).Value.Name)).ToArray(); }

	// A known player (1000 Ohoo) with two stickers, 104 (attack +10) on the hero 501 of team 1, logs in as a guest and reaches the Village.
	static void LoginToVillage()
	{
		Game.ToVillage(7, 10, 5000, 1000, "TeamCost:20,MaxMasterSkillPoint:10,ActionPoint:[{\"CurrentActionPoint\":50,\"MaxActionPoint\":60,\"RemainTime\":0}],ItemList:["
			+ Game.Sticker(101, 1, 0, 4, 0, 1, 4, 5) + "," + Game.Sticker(104, 1, 0, 1, 1, 1, -1, -1) + "]", Game.HeroList(new[] { Game.Hero(501, 1, 5, 7, item: 104) }, Game.Team(0, 501, 501)));
	}

	// The hero's more info adds up its stats from MobData at its level and its sticker's from the ability table; the item list's shop button
	// opens the special shop's sticker tab with the table's sticker draw; buying it asks the server, whose sticker shows in the item effect,
	// whose confirm (once the box's animation has ended) goes back to the sticker tab.
	[Fact]
	public void MoreInfoAndAStickerDrawFromTheItemList()
	{
		LoginToVillage();
		Game.Run("click TraningBtn VillageBtnClick", "frames 5", "click UIDeckSetting/Team1/Team1Btn OnButtonClick", "frames 5",
			"click UICardList/CardPanel/UIScrollView2ItemIndex:0/Slot0/501", "frames 5", "click UICardInfos/MoreInfoBtn", "frames 5");
		Assert.Equal("아쿠아 슬라임", Game.Label("UICardMoreInfoPopup/DetailTop/topname"));
		Assert.Equal("700", Game.Label("UICardMoreInfoPopup/Ability/TextBasic/1"));
		Assert.Equal("140", Game.Label("UICardMoreInfoPopup/Ability/TextBasic/2"));
		Assert.Equal("+10", Game.Label("UICardMoreInfoPopup/Ability/TextItem/2"));
		// 150 = the base 140 plus the sticker's +10.
		Assert.Equal("150", Game.Label("UICardInfos/Stat/Value1"));
		// The sticker adds nothing to the first stat.
		Assert.Equal("+0", Game.Label("UICardMoreInfoPopup/Ability/TextItem/1"));
		Assert.False(Host.Find("UICardMoreInfoPopup/Active/Skill1").GetComponent<UIButton>().isEnabled); // the slime has no second skill

		Game.Run("click UICardMoreInfoPopup/BackBtn", "frames 3", "click UICardInfos/Top/Items/Equip1", "frames 5", "click UIItemList/Top/ShopBtn", "frames 5");
		// Opening the shop asks for the limited products first.
		Assert.Equal("{\"pN\":\"limitproductlist\",\"arg\":[7]}", Game.LastEmit());
		Game.Run("server limitproductlist {\"e\":0,\"Product_LimitList\":[]}", "frames 30");
		Assert.False(Host.Find("UISpecialShop/Tab3").GetComponent<UIButton>().isEnabled);
		Assert.Equal("스티커 뽑기", Game.Label("Grid/13/Right/Name"));
		Assert.Equal("30", Game.Label("Grid/13/Right/BuyBtn/Price"));
		Game.Run("click Grid/13/Right/BuyBtn", "frames 5", "click UIPopup/purchase", "frames 5");
		// Account 7 and product 13.
		Assert.Equal("{\"pN\":\"buyproduct\",\"arg\":[7,13,0]}", Game.LastEmit());

		// Replace puts Type 4 after every "{" of Sticker's text, which works while that text is
		// one flat object.
		Game.Run("server buyproduct {\"e\":0,\"IsRandomBox\":0,\"ProductIndex\":13,\"BuyInfo\":{\"MoneyType\":1,\"SellPrice\":30,\"MoneyValue\":970},"
			+ "\"RewardList\":[{\"Type\":4,\"SubIndex\":2,\"Value\":1,\"ReceiveType\":0}],\"ChangeList\":[" + Game.Sticker(105, 2, 3, 4, 0, 4, 5, 7).Replace("{", "{\"Type\":4,") + "]}",
			"frames 50");
		// The shop closes while the item effect plays.
		Assert.False(UISpecialShop.GetActive());
		Assert.Equal("강철 스티커", Game.Label("UIItemEffect/info/Name"));
		Assert.Equal("[FFB400]치명타 피해 +5%", Game.Label("UIItemEffect/info/1"));
		// No confirm until the box's animation has ended, 40 frames on.
		Assert.False(Host.Find("UIItemEffect").GetComponent<UIItemEffect>().conBtn.gameObject.activeSelf);
		Game.Run("frames 40");
		Assert.True(Host.Find("UIItemEffect/conBtn").activeSelf);
		// Confirm reopens the sticker tab, which asks limitproductlist again; answered here.
		Game.Run("click UIItemEffect/conformBtn", "frames 5", "server limitproductlist {\"e\":0,\"Product_LimitList\":[]}", "frames 30");
		Assert.False(UIItemEffect.GetActive());
		Assert.Null(UnityEngine.GameObject.Find("StickerEffect"));
		Assert.False(Host.Find("UISpecialShop/Tab3").GetComponent<UIButton>().isEnabled);
		// 970 = 1000 Ohoo less the price 30, as MoneyValue says.
		Assert.Equal("970", Game.Label("TopInfos/OhooCount/Label"));
		Assert.Equal(EUtil.ItemRating.Legend, Managers.I.UserInfo.GetItem(105).Rating);
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	static string[] RandomInfos()
	{
		// Only direct children of UIItemEffect that carry a UIRandomInfo, in order.
		return Host.Find("UIItemEffect").transform.Cast<UnityEngine.Transform>().Where(t => t.GetComponents<UIRandomInfo>().Length > 0)
			.Select(t => t.Find("Label").GetComponent<UILabel>().text).ToArray();
	}

	// A random box shows its cards unturned and no confirm; opening turns five, each naming its hero from MobData; only then the confirm
	// shows. The table's ten-draw opens in two rounds, its very last card a sure 4 stars; the last confirm goes back where the box came
	// from: the shop's random box tab, or the mail box's random box tab, its post gone.
	[Fact]
	public void RandomBoxesOpenTheirHeroesAndGoBack()
	{
		LoginToVillage();
		Game.Run("click StoreBtn VillageBtnClick", "frames 5", "server limitproductlist {\"e\":0,\"Product_LimitList\":[]}", "frames 30", "click UIShop/Tab3", "frames 30");
		Assert.Equal("900", Game.Label("Grid/14/Right/BuyBtn/Price"));
		Game.Run("click Grid/14/Right/BuyBtn", "frames 5", "click UIPopup/purchase", "frames 5");
		Assert.Equal("{\"pN\":\"buyproduct\",\"arg\":[7,14,1]}", Game.LastEmit());
		// Ten heroes, 601..610, for RandomBoxCount 10; MoneyValue 100 = 1000 - 900.
		Game.Run("server buyproduct {\"e\":0,\"IsRandomBox\":1,\"ProductIndex\":14,\"RandomBoxCount\":10,\"BuyInfo\":{\"MoneyType\":1,\"SellPrice\":900,\"MoneyValue\":100},"
			+ "\"RewardList\":[],\"ChangeList\":[" + Drawn(601, Five) + "," + Drawn(606, Five2) + "]}", "frames 100");
		// Nothing is turned before the open button.
		Assert.Empty(RandomInfos());
		Assert.False(Host.Find("UIItemEffect").GetComponent<UIItemEffect>().conBtn.gameObject.activeSelf);
		Game.Run("click UIItemEffect/openBtn", "frames 3");
		Assert.Equal(Names(Five), RandomInfos());
		Assert.True(Host.Find("UIItemEffect/conBtn").activeSelf);
		// The first confirm keeps the effect for the second five; the shop is already closed.
		Game.Run("click UIItemEffect/conformBtn", "frames 100");
		Assert.False(UIShop.GetActive());
		Assert.Empty(RandomInfos());
		Game.Run("click UIItemEffect/openBtn", "frames 3");
		string[] last = Names(Five2);
		// The last card gets a red Text_1240 line, then white again, before its name.
		last[4] = "[FF0000]" + LangData.Get("Text_1240") + "[FFFFFF]\n" + last[4];
		Assert.Equal(last, RandomInfos());
		Game.Run("click UIItemEffect/conformBtn", "frames 5");
		Assert.False(UIItemEffect.GetActive());
		Assert.True(UIShop.GetActive());
		Assert.Equal(EUtil.ShopTab.RandomBox, CFunc.GetUICM().SelectShopTab);
		// The box count is reset once both rounds are done.
		Assert.Equal(0, Managers.I.EffectMgr.RandomBoxMaxCount);

		// A second login for the mail box path.
		LoginToVillage();
		Game.Run("click MailBtn VillageBtnClick", "server postlist {\"e\":0,\"FriendShipMailLastIndex\":0,\"RandomMailLastIndex\":21,\"GiftMailLastIndex\":0,\"NoticeMailLastIndex\":0,"
			+ "\"GetFriendshipPointOfTotay\":0,\"FriendShipPostList\":[],\"RandomBoxPostList\":[{\"Index\":21,\"PostType\":1,\"TitleType\":6,\"Title\":\"\",\"RemainTime\":3600,"
			+ "\"GiftType1\":6,\"GiftSubIndex1\":1,\"GiftValue1\":1,\"IsUnLimitPost\":0}],\"GiftPostList\":[],\"NoticePostList\":[]}", "frames 3", "click UIMailBox/Top/1", "frames 3");
		Assert.Equal("1~3성 영웅 상자 1", Game.Label("UIMailBox/pPanel/21/desc"));
		Game.Run("click UIMailBox/pPanel/21/cbtn", "frames 3");
		// Account 7 and post 21.
		Assert.Equal("{\"pN\":\"getpostgift\",\"arg\":[7,21,1,1]}", Game.LastEmit());
		Game.Run("server getpostgift {\"e\":0,\"DelPostIndex\":21,\"IsRandomBox\":1,\"PostType\":1,\"RewardList\":[],\"ChangeList\":[" + Drawn(701, Five) + "]}", "frames 100");
		// The mail box closes while the box opens.
		Assert.False(UIMailBox.GetActive());
		Game.Run("click UIItemEffect/openBtn", "frames 3");
		Assert.Equal(Names(Five), RandomInfos());
		Game.Run("click UIItemEffect/conformBtn", "frames 5");
		Assert.True(UIMailBox.GetActive());
		// Tab 1, the one clicked as UIMailBox/Top/1.
		Assert.Equal(1, CFunc.GetUICM().SelectPostBoxTab);
		// DelPostIndex 21 removed the post.
		Assert.Empty(Managers.I.MailMgr.randomBoxPost);
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// A server answer with an error to a box bought or taken shows the game's error popup and opens no box.
	[Theory]
	[InlineData("buyproduct")]
	[InlineData("getpostgift")]
	public void BoxErrorsShowTheErrorPopup(string ev)
	{
		LoginToVillage();
		Game.ServerError(ev, "100301", 100);
		Assert.False(UIItemEffect.GetActive());
		Assert.Null(UnityEngine.GameObject.Find("StickerEffect"));
		// Still 1000: an error spends no Ohoo.
		Assert.Equal(1000, Managers.I.UserInfo.Ohoo);
	}
}
