using System.Linq;
using Xunit;

/// <summary>
/// xUnit calls Dispose after each test.
/// </summary>
public class ManufactureTimeBonusTest : System.IDisposable
{
	// UIManufacture's OnDisable asks SingletonMono<Managers>.I: closed while its game runs, not by the next game's reset (which would make a stray Managers).
	public void Dispose() { UIManufacture.SetActive(false, 0, UIManager.UICommand.None); Host.Frames(1); }

	// A known player (level 10, 300 Ohoo, 12 pieces of hero 1 and 4 of hero 2, 25 hours of monthly Ohoo left) logs in as a guest and reaches the Village.
	static void LoginToVillage(int gold = 5000, string fields = "")
	{
		// 90000 seconds of monthly Ohoo are 25 hours. Extra fields are added after the fixed ones.
		Game.ToVillage(7, 10, gold, 300, "UserID:\"guest1\",NickName:\"Tester\",TeamCost:0,FriendShipPoint:20,RaidCoin:3,DuelCoin:400,MaxMasterSkillPoint:10,"
			+ "ActionPoint:[{\"CurrentActionPoint\":50,\"MaxActionPoint\":60,\"RemainTime\":0}],HeroPiece:[{\"MobIndex\":1,\"Count\":12},{\"MobIndex\":2,\"Count\":4}],MonthlyOhoo:{\"RemainTime\":90000},"
			+ fields);
	}

	/// <summary>
	/// State 2 with no time left: boxes 0 and 1 are taken and their rewards are listed, and box 2
	/// is ready.
	/// </summary>
	const string TimeBonusInfo = "server timebonusinfo {\"e\":0,\"MobIndex\":3,\"State\":2,\"IsGetLastBonus\":0,\"RemainTimeSec\":0,\"InitRemainTimeSec\":3600,"
		+ "\"GetRewardTimeBonus\":[{\"State\":0,\"Type\":0,\"SubIndex\":0,\"Value\":500},{\"State\":1,\"Type\":3,\"SubIndex\":1003,\"Value\":2}]}";

	// The list counts the player's pieces against the table's; making hero 1 costs the table's gold, asks the server, and its answer adds the hero.
	[Fact]
	public void MakingAHeroFromItsPieces()
	{
		LoginToVillage();
		Game.Run("click InvenBtn VillageBtnClick", "frames 10");
		Assert.Equal(LangData.Get("Text_796"), Game.Label("UIManufactureList/tTop/name"));
		// Heroes 1 and 2 have 12 and 4 of the 10 pieces the table asks for.
		Assert.Equal(new[] { "12/10", "4/10", "0/10", "0/10", "0/10" }, Enumerable.Range(0, 5).Select(i => Game.Label("Slot" + i + "/" + i + "/main/Info1/Label")));
		Game.Run("click Slot0/0", "frames 2");
		Assert.Equal(LangData.Get("Mob_Name_1"), Game.Label("UIManufactureList/tInfo/NameLabel"));
		Assert.True(Host.Find("tBottom/StartBtn").GetComponent<UIButton>().isEnabled);
		Game.Run("click tBottom/StartBtn OnClickBottom", "frames 5");
		Assert.Equal(string.Format(LangData.Get("Text_795"), LangData.Get("Mob_Name_1")), Game.Label("UIManufacture/popup/Label00"));
		// The cost is 1000, so the answer leaves 5000 − 1000 = 4000 gold and 12 − 10 = 2 pieces.
		Assert.Equal("1000", Game.Label("UIManufacture/tYes/Count"));
		Game.Run("click UIManufacture/yes", "frames 60");
		Assert.Equal("{\"pN\":\"manufacturehero\",\"arg\":[7,1]}", Game.LastEmit());
		// The gold and the piece count are set from the answer's CurrentGold and
		// CurrentPieceCount.
		Game.Run("server manufacturehero {\"e\":0,\"Info\":{\"CurrentGold\":4000,\"ProductionHeroIndex\":1,\"CurrentPieceCount\":2},"
			+ "\"AddHero\":{\"MobAccountID\":201,\"MobIndex\":1,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1},\"NewInfo\":{\"IsNew\":0}}", "frames 10");
		Assert.Equal(4000, Managers.I.UserInfo.Gold);
		Assert.Equal(2, Managers.I.UserInfo.GetBookHeroPieceCnt(1));
		Assert.Equal(1, Managers.I.UserInfo.GetHero(201).MobIndex);
		Assert.Equal(LangData.Get("Text_Level") + "1 " + LangData.Get("Mob_Name_1"), Game.Label("UIManufacture/afterpopup/Label"));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// Too few pieces keep the make button off; too little gold asks to go to the shop and asks the server nothing.
	[Fact]
	public void MakingNeedsThePiecesAndTheGold()
	{
		// 500 gold is below the 1000 that hero 1 costs.
		LoginToVillage(500);
		Game.Run("click InvenBtn VillageBtnClick", "frames 10", "click Slot1/1", "frames 2");
		Assert.Equal("4/10", Game.Label("UIManufactureList/tInfo/cnt"));
		Assert.False(Host.Find("tBottom/StartBtn").GetComponent<UIButton>().isEnabled);
		// Hero 1 has enough pieces, so here the refusal can only come from the gold.
		Game.Run("click Slot0/0", "frames 2", "click tBottom/StartBtn OnClickBottom", "frames 5", "click UIManufacture/yes", "frames 60");
		Assert.Equal(LangData.Get("Text_1173"), Game.Label("UIPopup/Label2"));
		Assert.False(Game.Emitted("manufacturehero"));
	}

	// The time bonus shows the boxes that the server says are taken with their rewards; taking the ready one and buying the last one
	// ask the server, whose answers open the next box's wait and spend the Ohoo.
	[Fact]
	public void TimeBonusGivesItsBoxes()
	{
		LoginToVillage();
		Game.Run("click BonusBtn VillageBtnClick", "frames 3");
		Assert.Equal("{\"pN\":\"timebonusinfo\",\"arg\":[7]}", Game.LastEmit());
		Game.Run(TimeBonusInfo, "frames 5");
		Assert.Equal(LangData.Get("Mob_Name_3"), Game.Label("UITimeBonus/MobInfo/NameLabel"));
		Assert.Equal(LangData.Get("Text_Gold") + " x 500", Game.Label("Bonus/Bonus0/Reward/Count"));
		Assert.Equal(LangData.Get("Piece_Name_3") + " x 2", Game.Label("Bonus/Bonus1/Reward/Count"));
		Assert.Equal(LangData.Get("Text_773"), Game.Label("Bonus/Bonus2/Label"));
		Assert.Equal("X" + EtcData.FreeBonus4thPieceAmount, Game.Label("Bonus/Bonus3/Count"));
		// Clicking the ready box asks for box 2.
		Game.Run("click Bonus/Bonus2", "frames 3");
		Assert.Equal("{\"pN\":\"rewardtimebonus\",\"arg\":[7,2]}", Game.LastEmit());
		// 7200 seconds show as 02:00:00; the Ohoo becomes the ChangeList's 330, which is 300 + 30.
		Game.Run("server rewardtimebonus {\"e\":0,\"NextState\":3,\"RemainTimeSec\":7200,\"InitRemainTimeSec\":3600,\"GetRewardTimeBonus\":[{\"State\":0,\"Type\":0,\"SubIndex\":0,\"Value\":500},"
			+ "{\"State\":1,\"Type\":3,\"SubIndex\":1003,\"Value\":2},{\"State\":2,\"Type\":1,\"SubIndex\":0,\"Value\":30}],\"RewardList\":[{\"Type\":1,\"SubIndex\":0,\"Value\":30,\"ReceiveType\":0}],"
			+ "\"ChangeList\":[{\"Type\":1,\"Ohoo\":330}]}", "frames 5");
		Assert.Equal(LangData.Get("Text_Ohoo") + " x 30", Game.Label("Bonus/Bonus2/Reward/Count"));
		Assert.Equal("02:00:00", Game.Label("UITimeBonus/Time"));
		Assert.Equal("330", Game.Label("TopInfos/OhooCount/Label"));
		// The reward popup is closed before the last box is bought.
		Game.Run("click UIRewardPopup/ConfirmBtn", "frames 3", "click UITimeBonus/ImmediatelyBuyBtn", "frames 3");
		Assert.Equal(EtcData.FreeBonus4thPieceCost.ToString(), Game.Label("UIPopup/gPurchase/Count"));
		Game.Run("click UIPopup/purchase", "frames 3");
		Assert.Equal("{\"pN\":\"rewardtimebonus_last\",\"arg\":[7]}", Game.LastEmit());
		// The Ohoo is set from the answer's 240. NextState 4 with no time left shows Text_1324 in
		// place of a time.
		Game.Run("server rewardtimebonus_last {\"e\":0,\"NextState\":4,\"RemainTimeSec\":0,\"InitRemainTimeSec\":3600,\"Ohoo\":240,\"GetRewardTimeBonus\":[],"
			+ "\"RewardList\":[{\"Type\":3,\"SubIndex\":1003,\"Value\":20,\"ReceiveType\":0}],\"ChangeList\":[]}", "frames 5");
		Assert.Equal(LangData.Get("Text_1324"), Game.Label("UITimeBonus/Time"));
		Assert.Equal("240", Game.Label("TopInfos/OhooCount/Label"));
	}

	// The monthly Ohoo button shows while the server's time runs; held down, it tells the time left.
	[Fact]
	public void MonthlyOhooTellsItsTimeWhileHeld()
	{
		LoginToVillage();
		UnityEngine.GameObject month = Host.Find("Village/top/Month");
		// The button reacts to being held, so the press and the release are sent directly rather
		// than clicked.
		month.SendMessage("OnPress", true);
		Assert.Equal(LangData.Get("Text_959"), Game.Label("Month/MonthData/Label0"));
		// 90000 s = 25 h, shown as 1d 1h.
		Assert.Equal(LangData.Get("Text_29") + ": 1d 1h", Game.Label("Month/MonthData/Label1"));
		month.SendMessage("OnPress", false);
		Assert.False(month.transform.Find("MonthData").gameObject.activeSelf);
	}

	// The townstate's running event (daily dungeon action points -2) shows the Village's TimeEvent button; held, it tells the event and its time left,
	// and the daily dungeon costs that much less.
	[Fact]
	public void TimeEventShowsWhileHeldAndLowersTheDailyCost()
	{
		LoginToVillage(5000, Game.Pieces(2));
		// 100000 s ≈ 27.8 h, shown as 1d 3h; the leftover minutes are dropped. Values 2 is the
		// action points taken off.
		Game.Run("server townstate {\"e\":0,\"BossRaid\":{\"BossIndex\":-1,\"RemainSec\":0,\"IsFriendNew\":0},\"GameState\":{\"IsNewPost\":0,\"IsRequestFriend\":0,\"IsPvPCount\":0,"
			+ "\"IsFreeProduct\":0,\"IsEvent\":1},\"EventTime\":{\"RemainNoticeTimeSec\":0,\"RemainEndTimeSec\":100000},\"EventInfo\":[{\"EventType\":1,\"ContentsIndex\":2,\"Values\":2}]}", "frames 3");
		UnityEngine.GameObject button = Host.Find("Village/top/TimeEvent");
		Assert.True(button.activeSelf);
		button.SendMessage("OnPress", true);
		Assert.Equal(LangData.Get("Text_29") + ": 1d 3h", Game.Label("TimeEvent/TimeEventData/Label1"));
		button.SendMessage("OnPress", false);
		Assert.False(button.transform.Find("TimeEventData").gameObject.activeSelf);
		Game.Run("click DayBtn VillageBtnClick", "frames 3", "server getdailydungeonindex {\"e\":0,\"DailyDungeonIndex\":1}", "frames 10");
		// The daily dungeon's cost is reduced by the event's 2.
		Assert.Equal((EtcData.ConsumeAPDailyDungeon - 2).ToString(), Game.Label("UIDailyDungeonBattleReady/tBottom/StartBtn/DoCount/Count"));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// The server's video and cross promotion rewards reach the player.
	[Fact]
	public void VideoAndCrossPromotionRewards()
	{
		LoginToVillage();
		Game.Run("click CallHomeBtn VillageBtnClick", "frames 5");
		Assert.True(UICrossShock.GetActive());
		// The Ohoo is set from CurrentOhoo, and GetOhoo is what the reward popup shows.
		Game.Run("server rewardcrossshock {\"e\":0,\"CurrentOhoo\":320,\"GetOhoo\":20}", "frames 5");
		Assert.Equal(LangData.Get("Text_Ohoo") + " x 20", Game.Label("UIRewardPopup/RewardList/0"));
		Assert.Equal("320", Game.Label("TopInfos/OhooCount/Label"));
		Game.Run("click UIRewardPopup/ConfirmBtn", "click UICrossShock/closeBtn", "frames 3");
		Game.Run("click DayBtn VillageBtnClick", "frames 3", "server getdailydungeonindex {\"e\":0,\"DailyDungeonIndex\":1}", "frames 10");
		Game.Run("server rewardshowvideo {\"e\":0,\"ADsZoneType\":3,\"Info\":{\"DailyDungeonMaxJoinCount\":4,\"DailyDungeonJoinCount\":1,\"VideoCount\":1}}", "frames 5");
		// Join count and maximum as they come from the video answer: 1/4.
		Assert.Equal(LangData.Get("Text_464") + " : 1/4", Game.Label("UIDailyDungeonBattleReady/tMid/Level/cnt"));
	}

	// A server answer with an error shows the game's error popup and changes nothing.
	[Theory]
	[InlineData("manufacturehero")]
	[InlineData("timebonusinfo")]
	[InlineData("rewardtimebonus")]
	[InlineData("rewardtimebonus_last")]
	[InlineData("rewardcrossshock")]
	public void ServerErrorShowsThePopup(string ev)
	{
		LoginToVillage();
		Game.ServerError(ev, "105001", 3);
		// The Ohoo is still the 300 from login.
		Assert.Equal(300, Managers.I.UserInfo.Ohoo);
		// An error answer must not open the time bonus window.
		Assert.False(UITimeBonus.GetActive());
	}

	// A failed video reward says so in its own words.
	[Fact]
	public void VideoRewardErrorSaysSo()
	{
		LoginToVillage();
		// The video reward uses its own message rather than the error table.
		Game.Run("server rewardshowvideo {\"e\":1}", "frames 3");
		Assert.Equal(LangData.Get("Text_1330"), Game.Label("UIPopup/Label2"));
	}
}
