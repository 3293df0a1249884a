using System.Linq;
using Xunit;

public class ShopTest
{
	// A known player (level 10, 5000 gold, 300 Ohoo, 400 duel coins, 3 raid coins) logs in as a guest and reaches the Village.
	static void LoginToVillage()
	{
		// The figures that later checks start from: 5000 gold, 300 Ohoo and 400 duel coins.
		Game.ToVillage(7, 10, 5000, 300, "UserID:\"guest1\",NickName:\"Tester\",TeamCost:0,FriendShipPoint:20,RaidCoin:3,DuelCoin:400,MaxMasterSkillPoint:10,"
			+ "ActionPoint:[{\"CurrentActionPoint\":50,\"MaxActionPoint\":60,\"RemainTime\":0}]");
	}

	static void OpenShop(string tab)
	{
		// The shop waits for the limited product list; an empty one lists all of the table's
		// products.
		Game.Run("click StoreBtn VillageBtnClick", "frames 5", "server limitproductlist {\"e\":0,\"Product_LimitList\":[]}", "frames 30", "click UIShop/" + tab, "frames 30");
	}

	// The shop lists the table's products of a tab with their prices; buying one asks the server, whose answer sets the HUD's money.
	[Fact]
	public void BuyingInTheShopUpdatesTheMoney()
	{
		LoginToVillage();
		Game.Run("click StoreBtn VillageBtnClick", "frames 5");
		// Opening the shop first asks for the limited product list.
		Assert.Equal("{\"pN\":\"limitproductlist\",\"arg\":[7]}", Game.LastEmit());
		Game.Run("server limitproductlist {\"e\":0,\"Product_LimitList\":[]}", "frames 30");
		Assert.Equal(LangData.Get("Text_1153"), Game.Label("UIShop/tTop/Label"));
		Assert.Equal("패키지", Game.Label("UIShop/Tab2/Label"));
		Game.Run("click UIShop/Tab3", "frames 30");
		Assert.Equal("영웅 뽑기", Game.Label("Grid/4/Right/Name"));
		Assert.Equal("100", Game.Label("Grid/4/Right/BuyBtn/Price"));
		// Product 5 shows Text_846 in place of a number as its price.
		Assert.Equal(LangData.Get("Text_846"), Game.Label("Grid/5/Right/BuyBtn/Price"));
		Game.Run("click UIShop/Tab5", "frames 30", "click Grid/3/Right/BuyBtn", "frames 5");
		Assert.Equal("[33FF99]골드 10000\n[FFFFFF]구매하시겠습니까?", Game.Label("UIPopup/Label2"));
		// The count shown is the price of product 3, 50 Ohoo.
		Assert.Equal("50", Game.Label("UIPopup/gPurchase/Count"));
		Game.Run("click UIPopup/purchase", "frames 5");
		// The third argument is 0 here and 1 for the random box, product 4.
		Assert.Equal("{\"pN\":\"buyproduct\",\"arg\":[7,3,0]}", Game.LastEmit());
		Game.Run("server buyproduct {\"e\":0,\"IsRandomBox\":0,\"ProductIndex\":3,\"BuyInfo\":{\"MoneyType\":1,\"SellPrice\":50,\"MoneyValue\":250},"
			+ "\"RewardList\":[{\"Type\":0,\"SubIndex\":0,\"Value\":10000,\"ReceiveType\":0}],\"ChangeList\":[{\"Type\":0,\"Gold\":15000}]}", "frames 5");
		// MoneyValue is the balance after paying: 300 - 50 = 250.
		Assert.Equal(250, Managers.I.UserInfo.Ohoo);
		Assert.Equal("250", Game.Label("TopInfos/OhooCount/Label"));
		Assert.Equal("15,000", Game.Label("TopInfos/GoldCount/Label"));
		Assert.Equal(LangData.Get("Text_744"), Game.Label("UIPopup/Label2"));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// A random box bought with Ohoo closes the shop for the box's opening, holding the five heroes the server drew.
	[Fact]
	public void RandomBoxOpensWithTheDrawnHeroes()
	{
		LoginToVillage();
		OpenShop("Tab3");
		Game.Run("click Grid/4/Right/BuyBtn", "frames 5", "click UIPopup/purchase", "frames 5");
		Assert.Equal("{\"pN\":\"buyproduct\",\"arg\":[7,4,1]}", Game.LastEmit());
		// Five heroes with MobAccountID 101 to 105. The MobIndex values repeat, and their order is
		// kept.
		string heroes = string.Join(",", new[] { 1, 2, 3, 1, 2 }.Select((m, i) => "{\"Type\":2,\"MobIndex\":" + m + ",\"MobAccountID\":" + (101 + i) + ",\"AccountID\":7,\"MobLevel\":1,\"MaxLevel\":20,"
			+ "\"MobExp\":0,\"IsLock\":0,\"EquipItem0\":-1,\"EquipItem1\":-1,\"EquipItem2\":-1,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}"));
		Game.Run("server buyproduct {\"e\":0,\"IsRandomBox\":1,\"ProductIndex\":4,\"RandomBoxCount\":5,\"BuyInfo\":{\"MoneyType\":1,\"SellPrice\":100,\"MoneyValue\":200},"
			+ "\"RewardList\":[],\"ChangeList\":[" + heroes + "]}", "frames 100");
		Assert.False(UIShop.GetActive());
		Assert.Equal(new[] { 1, 2, 3, 1, 2 }, Managers.I.EffectMgr.RandomBoxInfos.Select(r => r.MobIndex));
		Assert.True(UIItemEffect.GetActive());
		// 300 - 100 = 200 Ohoo.
		Assert.Equal("200", Game.Label("TopInfos/OhooCount/Label"));
	}

	// The store never pays by itself: a paid product asks the server nothing until the market reports it paid.
	[Fact]
	public void InAppPurchaseIsSentOnlyOncePaid()
	{
		LoginToVillage();
		OpenShop("Tab4");
		Assert.Equal("오후 1000개", Game.Label("Grid/2/Right/Name"));
		Assert.Equal("오후 20000개", Game.Label("Grid/12/Right/Name"));
		Game.Run("click Grid/2/Right/BuyBtn", "frames 30");
		Assert.False(Game.Emitted("buyproduct_inapp"));
		Assert.False(Game.Emitted("buyproduct"));
		// This stands in for the market's callback. The receipt and the signature are passed on to
		// the server unchanged.
		Soomla.Store.StoreInventory.CompletePurchase("2", "{\"orderId\":\"GPA.1\"}", "sig");
		Assert.Equal("{\"pN\":\"buyproduct_inapp\",\"arg\":[7,2,1,{\"orderId\":\"GPA.1\"},\"sig\"]}", Game.LastEmit());
		Game.Run("server buyproduct_inapp {\"e\":0,\"IsRandomBox\":0,\"ProductIndex\":2,\"BuyInfo\":{\"MoneyType\":5,\"SellPrice\":0,\"MoneyValue\":0},"
			+ "\"RewardList\":[{\"Type\":1,\"SubIndex\":0,\"Value\":600,\"ReceiveType\":0}],\"ChangeList\":[{\"Type\":1,\"Ohoo\":900}]}", "frames 5");
		// 300 + 600 = 900 Ohoo.
		Assert.Equal("900", Game.Label("TopInfos/OhooCount/Label"));
		Assert.Equal(LangData.Get("Text_744"), Game.Label("UIPopup/Label2"));
	}

	// The nickname product asks for a new name first: a name under 4 bytes keeps the button off; the server's answer renames the player.
	[Fact]
	public void NicknameProductRenamesThePlayer()
	{
		LoginToVillage();
		OpenShop("Tab6");
		// "ab" is 2 bytes, under the 4 needed, so decide sends nothing.
		Game.Run("click Grid/6/Right/BuyBtn", "frames 5", "type UINickPopup/Input@OnChange ab", "click UINickPopup/decide", "frames 3");
		Assert.False(Game.Emitted("buyproduct_nickname"));
		Game.Run("type UINickPopup/Input@OnChange NewHero", "click UINickPopup/decide", "frames 3");
		Assert.Equal("{\"pN\":\"buyproduct_nickname\",\"arg\":[7,6,\"NewHero\"]}", Game.LastEmit());
		// MoneyValue 280 is the balance left after paying 20 of the 300 Ohoo.
		Game.Run("server buyproduct_nickname {\"e\":0,\"BuyInfo\":{\"MoneyType\":1,\"MoneyValue\":280},\"NewNickName\":\"NewHero\"}", "frames 3");
		Assert.Equal("Lv.10 NewHero", Game.Label("TopInfos/Left/Profile/Name"));
		Assert.Equal("280", Game.Label("TopInfos/OhooCount/Label"));
		Assert.False(UINickPopup.GetActive());
	}

	// The special shop sells for duel coins, whose new count the server gives; without enough raid coins it says so and asks nothing.
	[Fact]
	public void SpecialShopSellsForCoins()
	{
		LoginToVillage();
		Game.Run("click SpecialShopBtn VillageBtnClick", "frames 5", "server limitproductlist {\"e\":0,\"Product_LimitList\":[]}", "frames 30");
		Assert.Equal("대전 주화", Game.Label("UISpecialShop/Tab1/Label"));
		Assert.Equal("대전 상자", Game.Label("Grid/7/Right/Name"));
		Assert.Equal("300", Game.Label("Grid/7/Right/BuyBtn/Price"));
		// The DuelCoin value from the login.
		Assert.Equal("400", Game.Label("TopInfos/DuelCount/Label"));
		Game.Run("click Grid/7/Right/BuyBtn", "frames 5", "click UIPopup/purchase", "frames 5");
		Assert.Equal("{\"pN\":\"buyproduct\",\"arg\":[7,7,0]}", Game.LastEmit());
		// MoneyType 2 pays in duel coins: 400 - 300 = 100. Gold is 5000 + 1000 = 6000.
		Game.Run("server buyproduct {\"e\":0,\"IsRandomBox\":0,\"ProductIndex\":7,\"BuyInfo\":{\"MoneyType\":2,\"SellPrice\":300,\"MoneyValue\":100},"
			+ "\"RewardList\":[{\"Type\":0,\"SubIndex\":0,\"Value\":1000,\"ReceiveType\":0}],\"ChangeList\":[{\"Type\":0,\"Gold\":6000}]}", "frames 5");
		Assert.Equal("100", Game.Label("TopInfos/DuelCount/Label"));
		Assert.Equal("6,000", Game.Label("TopInfos/GoldCount/Label"));
		// Product 8 costs raid coins, and the login's 3 are not enough.
		Game.Run("click UIPopup/decide", "frames 2", "click UISpecialShop/Tab2", "frames 30", "click Grid/8/Right/BuyBtn", "frames 5");
		Assert.Equal(LangData.Get("Text_745"), Game.Label("UIPopup/Label2"));
		// The last message is still the purchase of product 7, so nothing new was asked.
		Assert.Equal("{\"pN\":\"buyproduct\",\"arg\":[7,7,0]}", Game.LastEmit());
	}

	// A coupon code typed in the option's coupon popup goes to the server, whose result code picks the message.
	[Theory]
	[InlineData("OK", "쿠폰 보상이 우편함으로 지급되었습니다.")]
	[InlineData("ERR03", "없는 쿠폰입니다.")]
	public void CouponResultShowsItsMessage(string result, string message)
	{
		LoginToVillage();
		Game.Run("click TopInfos/Option", "frames 3", "click UIOption/CouponBtn", "frames 3", "type UIInputPopup/Input ABCD1234", "click UIInputPopup/decide", "frames 3");
		Assert.Equal("{\"pN\":\"coupon\",\"arg\":[7,\"ABCD1234\",1]}", Game.LastEmit());
		// The key is spelled CoupomResult, the way the answer carries it.
		Game.Run("server coupon {\"e\":0,\"CoupomResult\":\"" + result + "\"}", "frames 3");
		Assert.Equal(message, Game.Label("UIPopup/Label2"));
	}

	// A server answer with e not 0 shows the game's error popup and changes nothing.
	[Theory]
	[InlineData("limitproductlist")]
	[InlineData("buyproduct")]
	[InlineData("buyproduct_inapp")]
	[InlineData("buyproduct_nickname")]
	[InlineData("coupon")]
	public void ServerErrorShowsTheErrorPopup(string ev)
	{
		LoginToVillage();
		OpenShop("Tab5");
		// Code 105001 gives the shop's not-enough-money message under the Text_38 title.
		Game.Run("server " + ev + " {\"e\":105001}", "frames 5");
		Assert.Equal(LangData.Get("Text_38"), Game.Label("UIPopup/Label1"));
		Assert.Equal("재화가 부족합니다.", Game.Label("UIPopup/Label2"));
		// Ohoo stays at the login's 300.
		Assert.Equal(300, Managers.I.UserInfo.Ohoo);
	}
}
