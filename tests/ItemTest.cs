using System.Linq;
using Xunit;

public class ItemTest
{
	/// <summary>
	/// The first row of the sticker list's scroll view; the trailing slash lets a child name be
	/// appended, and Row3 trims it to find the row itself.
	/// </summary>
	const string Row = "UIStickerList/Top/CardView/UIScrollView2ItemIndex:0/";

	// The names of the first row's three places: a sticker's serial number, -1 for an empty place.
	static string[] Row3(string row = Row) { return Host.Find(row.TrimEnd('/')).GetComponent<UIItem3>().ChildTrans.Select(t => t.name).ToArray(); }

	// A known player (level 12, 100 Ohoo) with four stickers, one of them on the hero 501, logs in as a guest and reaches the Village.
	static void LoginToVillage(int gold = 5000)
	{
		// Sticker 104 is worn by hero 501, so the lists of unworn stickers start with only 101,
		// 102 and 103.
		Game.ToVillage(77, 12, gold, 100, "MaxMasterSkillPoint:10,ActionPoint:[{\"CurrentActionPoint\":50,\"MaxActionPoint\":60,\"RemainTime\":0}],ItemList:["
			+ string.Join(",", Game.Sticker(101, 1, 0, 4, 0, 1, 4, 5), Game.Sticker(102, 2, 1, 1, 0, 2, -1, -1), Game.Sticker(103, 3, 2, 1, 0, 3, -1, 8), Game.Sticker(104, 1, 0, 1, 1, 1, -1, -1)) + "]",
			Game.HeroList(new[] { Game.Hero(501, 1, 5, 77, item: 104) }));
	}

	// From the hero's card the empty sticker slot opens the item list with the hero's stats; equipping a sticker in a slot and
	// taking one off (for the table's Ohoo) ask the server, and its answers move the stickers and the stats that the game adds up.
	[Fact]
	public void EquippingAndUnequippingStickers()
	{
		// The first row of the item list opened from the hero's empty slot.
		const string list = "UIItemList/Top/CardView/UIScrollView2ItemIndex:0/";
		LoginToVillage();
		Game.Run("click TraningBtn VillageBtnClick", "frames 5", "click UIDeckSetting/Team1/Team1Btn OnButtonClick", "frames 5",
			"click UICardList/CardPanel/UIScrollView2ItemIndex:0/Slot0/501", "frames 5", "click UICardInfos/Top/Items/Equip1", "frames 5");
		// The level shown is the 5 given to Game.Hero for 501.
		Assert.Equal("Lv.5 아쿠아 슬라임", Game.Label("UIItemList/Top/name"));
		// 104 is missing because it is already on the hero.
		Assert.Equal(new[] { "101", "102", "103" }, Row3(list));
		// The stats are read before any change, so later checks compare differences and do not
		// depend on the table's base values.
		string atk = Game.Label("UIItemList/Top/heroInfo/111"), def = Game.Label("UIItemList/Top/heroInfo/222");
		Game.Run("click " + list + "102", "frames 2");
		// Selecting 102 previews its +8 before anything is equipped; the same 8 is later added to
		// the real stat.
		Assert.Equal("+8", Game.Label("UIItemList/Top/heroInfo/22"));
		// The click on Equip1 picks the slot, which becomes the position 1 in the request below.
		Game.Run("click " + list + "102/EquipBtn", "click UIItemList/Top/Equip1 OnEquipSlotClick", "frames 3");
		Assert.Equal(LangData.Get("Text_432"), Game.Label("UIPopup/Label2"));
		Game.Run("click UIPopup/yes", "frames 3");
		// Order of the arguments: account 77, hero 501, slot 1, sticker 102.
		Assert.Equal("{\"pN\":\"equipheroitem\",\"arg\":[77,501,1,102]}", Game.LastEmit());
		// DelItem -1: no sticker was pushed out of the slot.
		Game.Run("server equipheroitem {\"e\":0,\"info\":[{\"MobAccountID\":501,\"EquipPos\":1,\"EquipItem\":102,\"DelItem\":-1}]}", "frames 3");
		Assert.Equal(102, Managers.I.UserInfo.GetHero(501).EquipItem1);
		Assert.Equal((int.Parse(def) + 8).ToString(), Game.Label("UIItemList/Top/heroInfo/222"));
		// The equipped sticker leaves the list, so 103 moves up into the second place.
		Assert.Equal(new[] { "101", "103", "2" }, Row3(list));
		// Equip0 already holds 104, so clicking it opens the sticker's info popup instead of the
		// list.
		Game.Run("click UIItemList/Top/Equip0 OnEquipSlotClick", "frames 2");
		// 104's attack +10 is the amount taken off the attack stat after it is removed.
		Assert.Equal("[FFB400]공격 +10\n", Game.Label("UIItemList/popupItemInfo/Label1"));
		Assert.True(UIItemDescPopup.GetActive());
		Game.Run("click UIItemList/UnEquipBtn", "frames 3");
		// Taking a sticker off is priced from EtcData.UnequipCost and paid through the purchase
		// popup.
		Assert.Equal(EtcData.UnequipCost.ToString(), Game.Label("UIPopup/gPurchase/Count"));
		Game.Run("click UIPopup/purchase", "frames 2");
		Assert.Equal("{\"pN\":\"unequipheroitem\",\"arg\":[77,501,0,104]}", Game.LastEmit());
		// The player's Ohoo is set from the answer (0 here), whatever UnequipCost is.
		Game.Run("server unequipheroitem {\"e\":0,\"info\":[{\"MobAccountID\":501,\"EquipPos\":0,\"UpEquipItem\":104,\"Ohoo\":0}]}", "frames 3");
		// -1 marks an empty slot.
		Assert.Equal(-1, Managers.I.UserInfo.GetHero(501).EquipItem0);
		Assert.Equal(0, Managers.I.UserInfo.Ohoo);
		Assert.Equal((int.Parse(atk) - 10).ToString(), Game.Label("UIItemList/Top/heroInfo/111"));
		// The removed sticker is back in the list's first row.
		Assert.Equal("불꽃 스티커", Game.Label(list + "104/Name"));
		// The whole flow must run without a single exception being recorded.
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// The sticker list shows the unequipped stickers, best rating first, with their abilities from the ability table;
	// selling one asks the server at the price the game computes, and its answer takes the sticker away and sets the gold.
	[Fact]
	public void StickerListSellsASticker()
	{
		LoginToVillage();
		Game.Run("click StickerBtn VillageBtnClick", "frames 5");
		Assert.Equal(LangData.Get("Text_425"), Game.Label("UIStickerList/Top/topname"));
		// Best rating first puts 101, 102, 103 in this order.
		Assert.Equal(new[] { "101", "102", "103" }, Row3());
		Assert.Equal("불꽃 스티커", Game.Label(Row + "101/Name"));
		// Each ability place is a label named 0, 1 or 2, with the colour tag in front.
		Assert.Equal("[FFB400]공격 +10", Game.Label(Row + "101/0"));
		Assert.Equal("[FFB400]치명타 확률 +2%", Game.Label(Row + "101/1"));
		Assert.Equal("[FFB400]치명타 피해 +5%", Game.Label(Row + "101/2"));
		Assert.Equal("[FFB400]체력 +50", Game.Label(Row + "103/0"));
		Assert.Equal("[FFB400]치명타 저항 +2%", Game.Label(Row + "103/2"));
		Game.Run("click UIStickerList/Bottom/DefenceB", "frames 2");
		// The defence filter keeps only 102; the empty places are named -1.
		Assert.Equal(new[] { "102", "-1", "-1" }, Row3());
		// allB restores the full list first; otherwise 102 would still be the only visible sticker
		// and the sell would run from the filtered list.
		Game.Run("click UIStickerList/Bottom/allB", "frames 2", "click " + Row + "102", "click " + Row + "102/SellBtn", "frames 3");
		// The 200 is the price the client computes; the answer's SellGold matches it.
		Assert.Equal("200 골드에 판매하시겠습니까?", Game.Label("UIPopup/Label2"));
		Game.Run("click UIPopup/yes", "frames 3");
		Assert.Equal("{\"pN\":\"sellheroitem\",\"arg\":[77,102]}", Game.LastEmit());
		// The gold is set from CurrentGold: 5000 + 200 = 5200.
		Game.Run("server sellheroitem {\"e\":0,\"info\":[{\"SellEquipItem\":102,\"SellGold\":200,\"CurrentGold\":5200}]}", "frames 3");
		Assert.Equal(5200, Managers.I.UserInfo.Gold);
		Assert.Null(Managers.I.UserInfo.GetItem(102));
		Assert.Equal("200 골드를 받았습니다.", Game.Label("UIPopup/Label2"));
		// The sold sticker leaves the list and the last place becomes empty.
		Assert.Equal(new[] { "101", "103", "-1" }, Row3());
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// The option screen shows the sticker's abilities; changing a normal option costs the table's gold, is confirmed, asks the server,
	// and its answer puts the ability of the table's row in that place and sets the gold.
	[Fact]
	public void ChangingAStickerOption()
	{
		// 20000 gold is enough for the normal option's cost; 5000 in the next test is not.
		LoginToVillage(20000);
		Game.Run("click StickerBtn VillageBtnClick", "frames 5", "click " + Row + "101", "click " + Row + "101/OptionBtn", "frames 5");
		Assert.Equal("불꽃 스티커", Game.Label("UIStickerOption/Top/StickerInfo/Name"));
		// Option2 is the third ability, the same crit-damage +5% shown in the list row.
		Assert.Equal("[FFB400]치명타 피해", Game.Label("UIStickerOption/Top/NormalOption/Option2/Name"));
		Assert.Equal("[FFB400]+5%", Game.Label("UIStickerOption/Top/NormalOption/Option2/Value"));
		Game.Run("click UIStickerOption/Top/NormalOption/Option2", "frames 2");
		Assert.Equal(EtcData.EquipNormalOptionCost.ToString(), Game.Label("UIStickerOption/Top/ChangeBtn/Price"));
		Game.Run("click UIStickerOption/Top/ChangeBtn", "frames 3");
		Assert.Equal("[FFB400]+5%", Game.Label("UIStickerPopup/Option/Value"));
		Game.Run("click UIStickerPopup/yes", "frames 2");
		// Arguments: account 77, sticker 101, option position 2.
		Assert.Equal("{\"pN\":\"changestickeroption\",\"arg\":[77,101,2]}", Game.LastEmit());
		// The gold comes from CurrentAsset, and row 6 of the ability table becomes the ability in
		// position 2.
		Game.Run("server changestickeroption {\"e\":0,\"AssetType\":0,\"CurrentAsset\":10000,\"AfterAbilitySetIndex\":6,\"SerialNumber\":101,\"OptionPosition\":2}", "frames 5");
		Assert.Equal(10000, Managers.I.UserInfo.Gold);
		Assert.Equal(EUtil.ItemAbility.Accuracy, Managers.I.UserInfo.GetItem(101).PassiveAbilitySets[0].StatCategory);
		Assert.Equal("[FFB400]명중", Game.Label("UIStickerOption/Top/NormalOption/Option2/Name"));
		Assert.Equal("[FFB400]+2%", Game.Label("UIStickerOptionPopup/Option2/Value"));
		// The changed place is marked in the popup.
		Assert.Equal("변경됨", Game.Label("UIStickerOptionPopup/Option2/Back/Label"));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// Without the gold for a normal option the game offers the shop and asks the server nothing.
	[Fact]
	public void ChangingAnOptionWithoutTheGoldAsksNothing()
	{
		LoginToVillage(5000);
		Game.Run("click StickerBtn VillageBtnClick", "frames 5", "click " + Row + "101", "click " + Row + "101/OptionBtn", "frames 5",
			"click UIStickerOption/Top/NormalOption/Option2", "click UIStickerOption/Top/ChangeBtn", "frames 3");
		// Text_1173 is the prompt that offers the shop.
		Assert.Equal(LangData.Get("Text_1173"), Game.Label("UIPopup/Label2"));
		// The confirmation popup is never opened.
		Assert.False(UIStickerPopup.GetActive());
		// Every emit is searched, not only the last one, so no request of this kind may have gone
		// out at all.
		Assert.DoesNotContain(SocketIO.SocketIOComponent.Emitted, e => e.data.ToString().Contains("changestickeroption"));
	}

	// A server answer with an error shows the game's error popup with the error's text, and nothing changes.
	[Theory]
	[InlineData("sellheroitem")]
	[InlineData("equipheroitem")]
	[InlineData("unequipheroitem")]
	[InlineData("changestickeroption")]
	public void ServerErrorShowsTheErrorPopup(string ev)
	{
		LoginToVillage();
		// The error answer arrives without any request being sent, so each of these handlers has
		// to cope with an answer it did not ask for.
		Game.Run("click StickerBtn VillageBtnClick", "frames 5", "server " + ev + " {\"e\":107001}", "frames 3");
		Assert.Equal(LangData.Get("Text_38"), Game.Label("UIPopup/Label1"));
		Assert.Equal("스티커를 찾을 수 없습니다.", Game.Label("UIPopup/Label2"));
		// Still the four stickers and the 5000 gold from login.
		Assert.Equal(4, Managers.I.UserInfo.Inventory.Count);
		Assert.Equal(5000, Managers.I.UserInfo.Gold);
	}

	// A sticker from the shop's random box joins the inventory and shows in the item effect once the box has opened.
	[Fact]
	public void RandomBoxStickerShowsInTheItemEffect()
	{
		LoginToVillage();
		// After the box the Ohoo is 100 − 30 = 70. Type 4 is added to each object of the sticker's
		// JSON so the change-list entry is read as a sticker, like the reward.
		Game.Run("server buyproduct {\"e\":0,\"IsRandomBox\":0,\"ProductIndex\":7,\"BuyInfo\":{\"MoneyType\":1,\"SellPrice\":30,\"MoneyValue\":70},"
			+ "\"RewardList\":[{\"Type\":4,\"SubIndex\":2,\"Value\":1,\"ReceiveType\":0}],\"ChangeList\":[" + Game.Sticker(105, 2, 3, 4, 0, 4, 5, 7).Replace("{", "{\"Type\":4,") + "]}", "frames 3");
		Assert.Equal(70, Managers.I.UserInfo.Ohoo);
		Assert.Equal(EUtil.ItemRating.Legend, Managers.I.UserInfo.GetItem(105).Rating);
		// The effect is not shown at once; it appears only after the 60 frames below, once the box
		// has opened.
		Assert.False(UIItemEffect.GetActive());
		Game.Run("frames 60");
		Assert.Equal("강철 스티커", Game.Label("UIItemEffect/info/Name"));
		Assert.Equal("[FFB400]치명타 확률 +2%", Game.Label("UIItemEffect/info/0"));
		Assert.Equal("[FFB400]회피 +2%", Game.Label("UIItemEffect/info/2"));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// A worn sticker's accuracy and avoid options (+2% each) add 2 to those stats, as its preview shows them; only HP, attack and defence are scaled.
	[Fact]
	public void AccuracyAndAvoidOptionsAddTheirValue()
	{
		// The sticker's options are the ones the comment above describes: accuracy and avoid, +2%
		// each.
		Game.ToVillage(77, 12, 5000, 100, "ItemList:[" + Game.Sticker(101, 1, 0, 1, 1, 6, -1, 7) + "]", Game.HeroList(new[] { Game.Hero(501, 1, 5, 77, item: 101) }));
		Game.Run("click TraningBtn VillageBtnClick", "frames 5", "click UIDeckSetting/Team1/Team1Btn OnButtonClick", "frames 5",
			"click UICardList/CardPanel/UIScrollView2ItemIndex:0/Slot0/501", "frames 5", "click UICardInfos/Top/Items/Equip1", "frames 5");
		// Each value shown is the hero's own plus 2, not plus 2% of it.
		Assert.Equal("7%", Game.Label("UIItemList/Top/heroInfo/666"));
		Assert.Equal("97%", Game.Label("UIItemList/Top/heroInfo/777"));
	}
}
