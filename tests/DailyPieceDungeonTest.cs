using System.Linq;
using UnityEngine;
using Xunit;

// Daily and piece dungeons, from their screens through the battle to the result and its rewards.
public class DailyPieceDungeonTest
{
	// A known player (level 12, 5000 gold, 100 Ohoo, 50/60 action points unless told, evolution stones 4 blue 3 green 2 orange 1 red 5 gray, daily 2/5 entries unless told,
	// piece dungeon 1 at 1/3 (easy cleared) and 2 at 3/3, 7 pieces of mob 5, heroes 1..4 in deck 0 team 0) logs in as a guest and reaches the Village.
	static void LoginToVillage(int dailyJoins = 2, int actionPoint = 50)
	{
		// The action point entry is built here so that a test can start with too few points for an
		// entry. Its maximum stays 60.
		Game.ToVillage(77, 12, 5000, 100, Game.Fighter + Game.Stones + Game.Dungeons(dailyJoins) + "ActionPoint:[{\"CurrentActionPoint\":" + actionPoint + ",\"MaxActionPoint\":60,\"RemainTime\":100}]", Game.Heroes());
	}

	/// <summary>
	/// Every value follows the login: JoinCount 3 is one past the 2 entries at login, CurrentGold
	/// 5420 = 5000 + 400 ClearGold + 20 GetMobGold, and green rises from 3 to 6 with the reward of
	/// 3.
	/// </summary>
	const string DailyClear = "server dailydungeonclear {\"e\":0,\"Info\":{\"DungeonIndex\":4,\"JoinLevel\":2,\"MaxJoinCount\":5,\"JoinCount\":3,\"CurrentGold\":5420,\"ClearGold\":400,"
		+ "\"CurrentMasterSkillPoint\":2,\"IsChangeDay\":0,\"GetMobGold\":20,\"IsEventGold\":0,\"IsEventExp\":1},\"EvolutionStoneInfo\":{\"EvolutionStoneBlue\":4,\"EvolutionStoneOrange\":2,"
		+ "\"EvolutionStoneRed\":1,\"EvolutionStoneGreen\":6,\"EvolutionStoneGray\":5},\"RewardList\":[{\"EvolutionStoneType\":204,\"Count\":3}],\"ChangeExp\":[{\"UserLevel\":12,\"Exp\":380,\"IsLevelUp\":0,\"AddExp\":80}]}";
	/// <summary>
	/// Every value follows the login: JoinCount 2 = 1 + 1, CurrentGold 5230 = 5000 + 200 + 30, and
	/// the 10 pieces of mob 5 = 7 held + 2 first-clear + 1 dropped.
	/// </summary>
	const string PieceClear = "server piecedungeonclear {\"e\":0,\"Info\":{\"DungeonIndex\":1,\"JoinLevel\":1,\"MaxJoinCount\":3,\"JoinCount\":2,\"IsEasyClear\":1,\"IsNormalClear\":1,\"IsHardClear\":0,"
		+ "\"ClearGold\":200,\"CurrentGold\":5230,\"IsEventGold\":1,\"IsEventExp\":0,\"CurrentMasterSkillPoint\":2,\"IsFirstClear\":1,\"IsChangeDay\":0,\"GetMobGold\":30},"
		+ "\"FirstPieceList\":[{\"MobIndex\":5,\"Count\":2}],\"PieceList\":[{\"MobIndex\":5,\"Count\":1}],\"ChangePieceList\":[{\"MobIndex\":5,\"Count\":10}],"
		+ "\"ChangeExp\":[{\"UserLevel\":12,\"Exp\":360,\"IsLevelUp\":0,\"AddExp\":60}]}";

	// The mark of a cleared difficulty (0 easy, 1 normal, 2 hard) on a piece dungeon of the list.
	static bool Cleared(string point, int diff) { return Host.Find(point).transform.Find(diff.ToString()).gameObject.activeSelf; }

	[Fact]
	public void DailyAndPieceDungeonsRunFromTheirScreensThroughTheBattleToTheirRewards()
	{
		LoginToVillage();
		// Daily: the server names today's dungeon (4, Thursday); the screen shows the stones, the entries and the weekday rewards.
		Game.Run("click DayBtn VillageBtnClick");
		Assert.Equal("{\"pN\":\"getdailydungeonindex\",\"arg\":[77]}", Game.LastEmit());
		Game.Run("server getdailydungeonindex {\"e\":0,\"DailyDungeonIndex\":4}", "frames 5");
		// The labels follow the login's stones in the order blue, green, orange, red, gray. Label
		// 1 (green) is the one the reward changes.
		Assert.Equal(new[] { "4", "3", "2", "1", "5" }, Enumerable.Range(0, 5).Select(i => Game.Label("UIDailyDungeonBattleReady/tTop/Pieces/" + i + "/Label")));
		Assert.Equal(LangData.Get("Text_464") + " : 2/5", Game.Label("UIDailyDungeonBattleReady/tMid/Level/cnt"));
		Assert.Equal(LangData.Get("Text_463"), Game.Label("UIDailyDungeonBattleReady/tMid/Level/EasyLabel"));
		Assert.Equal("daily03_1", Host.Find("UIDailyDungeonBattleReady/Days/4/bg").GetComponent<UISprite>().spriteName);
		Assert.Equal("daily05", Host.Find("UIDailyDungeonBattleReady/Days/5/piece").GetComponent<UISprite>().spriteName);
		Game.Run("click UIDailyDungeonBattleReady/tMid/Level/Hard", "click UIDailyDungeonBattleReady/tBottom/StartBtn");
		// ContentType 2 marks the daily dungeon. The fifth argument 2 is the Hard level clicked
		// just before, as in Cleared's 0 easy, 1 normal, 2 hard.
		Assert.Equal("{\"pN\":\"startcontent\",\"arg\":[77,2,0,0,2,0,0,0]}", Game.LastEmit());
		// 44 action points remain of the login's 50.
		Game.Run("server startcontent {\"e\":0,\"ActionPoint\":44,\"ContentType\":2,\"CurrentMasterSkillPoint\":2,\"IsChangeDay\":0,\"DungonIndex\":4,\"JoinCount\":3,\"MaxJoinCount\":5}");
		Game.AutoBattle("dailydungeonclear");
		// Map 12 of the daily dungeons; 20 gold from its two foes.
		Assert.Equal(12, Managers.I.Map.CurrentMapID);
		Assert.Equal("{\"pN\":\"dailydungeonclear\",\"arg\":[77,0,20]}", Game.LastEmit());
		// The result: the clear gold and the mobs' gold, the experience, the difficulty and the green stones won.
		Game.Run(DailyClear, "frames 5");
		// 420 = 400 ClearGold + 20 GetMobGold. It must match the gold sent in the clear request.
		Assert.Equal("420", Game.Label("UIResultDaily/Detail/gold"));
		Assert.Equal("80", Game.Label("UIResultDaily/Detail/exp"));
		Assert.Equal(LangData.Get("Text_462"), Game.Label("UIResultDaily/t/Label"));
		Assert.Equal(LangData.Get("Text_896"), Game.Label("UIResultDaily/Ani/Label"));
		// The count comes from the RewardList entry, not from the stone totals.
		Assert.Equal("3", Game.Label("UIResultDaily/Ani/PieceCnt"));
		// The user info takes its totals from the answer: green 6, gold 5420 and JoinCount 3.
		Assert.Equal((6, 5420, 3), (Managers.I.UserInfo.EvolutionStoneGreen, Managers.I.UserInfo.Gold, Managers.I.UserInfo.DailyJoinCount));
		// Replay goes back to the Village and opens the daily screen again.
		Game.Run("click UIResultDaily/Bottom/replayBtn", "frames 5");
		Assert.Equal("{\"pN\":\"findbossraid\",\"arg\":[77]}", Game.LastEmit());
		// findbossraid has to be answered before the Village loads. The 200 frames cover the scene
		// change.
		Game.Run("server findbossraid {\"e\":0,\"BossMobIndex\":-1,\"BossLevel\":0}", "frames 200");
		Assert.Equal("Village", Application.loadedLevelName);
		// The count reads 3/5 after one clear from 2/5.
		Assert.Equal(LangData.Get("Text_464") + " : 3/5", Game.Label("UIDailyDungeonBattleReady/tMid/Level/cnt"));
		// The green label now shows the 6 kept from the clear.
		Assert.Equal("6", Game.Label("UIDailyDungeonBattleReady/tTop/Pieces/1/Label"));

		// Piece: the list shows each dungeon's entries and clears; dungeon 1 shows its hero, its pieces and its entries.
		Game.Run("click TopInfos/Home", "frames 5", "click PieceDungeonBtn VillageBtnClick", "frames 5");
		// Dungeon 1 is at Points/0 and dungeon 2 at Points/1.
		Assert.Equal(("1/3", "3/3"), (Game.Label("UIPieceDungeon/Points/0/Label"), Game.Label("UIPieceDungeon/Points/1/Label")));
		// A dungeon with every entry used (3/3) shows its count in red.
		Assert.Equal(Color.red, Host.Find("UIPieceDungeon/Points/1/Label").GetComponent<UILabel>().color);
		// Dungeon 1 has only easy cleared, so its normal mark is off.
		Assert.Equal((true, false), (Cleared("UIPieceDungeon/Points/1", 1), Cleared("UIPieceDungeon/Points/0", 1)));
		Game.Run("click UIPieceDungeon/Points/0 OnDungeonBtnClick", "frames 5");
		Assert.Equal(LangData.Get(MobData.I.GetMobInfo(5).Value.Name), Game.Label("UIPieceDungeonBattleReady/tTop/NameLabel"));
		// 7 pieces held out of the 10 the hero needs.
		Assert.Equal("7/10", Game.Label("UIPieceDungeonBattleReady/tTop/cnt"));
		Assert.Equal(LangData.Get("Text_464") + " : 1/3", Game.Label("UIPieceDungeonBattleReady/tMid/cnt"));
		Game.Run("click UIPieceDungeonBattleReady/tMid/Normal", "click UIPieceDungeonBattleReady/tBottom/StartBtn");
		// ContentType 3 marks the piece dungeon. The fifth argument 1 is Normal.
		Assert.Equal("{\"pN\":\"startcontent\",\"arg\":[77,3,0,1,1,0,0,0]}", Game.LastEmit());
		// 38 = 44 - 6, the same cost as the daily entry.
		Game.Run("server startcontent {\"e\":0,\"ActionPoint\":38,\"ContentType\":3,\"CurrentMasterSkillPoint\":2,\"IsChangeDay\":0,\"DungonIndex\":1,\"JoinCount\":2,\"MaxJoinCount\":3}");
		Game.AutoBattle("piecedungeonclear");
		// Map 13 of the piece dungeons; 40 gold from its four foes.
		Assert.Equal(13, Managers.I.Map.CurrentMapID);
		Assert.Equal("{\"pN\":\"piecedungeonclear\",\"arg\":[77,1,0,40]}", Game.LastEmit());
		// The first clear's pieces in a popup, then the result; the 10 pieces that the hero needs show its card to make.
		Game.Run(PieceClear, "frames 5");
		// The popup counts the FirstPieceList pieces (2), not the dropped ones.
		Assert.Equal(string.Format(LangData.Get("Text_520"), 2), Game.Label("UIPopupPiece/Label2"));
		// 230 = 200 ClearGold + 30 GetMobGold.
		Assert.Equal("230", Game.Label("UIResultPiece/Detail/gold"));
		Assert.Equal("60", Game.Label("UIResultPiece/Detail/exp"));
		Assert.Equal(LangData.Get("Text_461"), Game.Label("UIResultPiece/t/Label"));
		Assert.Equal("1", Game.Label("UIResultPiece/Ani/PieceCnt"));
		// ChangePieceList sets the total directly to 10. This is enough for the card screen to
		// follow.
		Assert.Equal(10, Managers.I.UserInfo.GetBookHeroPiece(5).Count);
		Game.Run("click UIPopupPiece/decide", "frames 60");
		Assert.Equal(LangData.Get("Text_Level") + "1 " + LangData.Get(MobData.I.GetMobInfo(5).Value.Name), Game.Label("UIResultPieceCardEffect/info/name"));
		Assert.Equal(LangData.Get("Text_482"), Game.Label("UIResultPieceCardEffect/MakeBtn/Label"));
		// The card's button opens the Manufacture on the hero; "no" comes back to the result.
		Game.Run("click UIResultPieceCardEffect/MakeBtn", "frames 5");
		Assert.Equal("10/10", Game.Label("UIManufacture/popup/card/main/Info1/Label"));
		// The result's info hides while the Manufacture is open, and closing the Manufacture
		// brings it back.
		Assert.False(Host.Find("UIResultPiece/info").activeSelf);
		Game.Run("click UIManufacture/no", "frames 5");
		Assert.True(Host.Find("UIResultPiece/info").activeSelf);
		// The list button goes back to the Village and opens the piece dungeons.
		Game.Run("click UIResultPiece/info/Bottom/listBtn", "frames 5", "server findbossraid {\"e\":0,\"BossMobIndex\":-1,\"BossLevel\":0}", "frames 200");
		// Dungeon 1 now reads 2/3 from the answer's JoinCount.
		Assert.Equal("2/3", Game.Label("UIPieceDungeon/Points/0/Label"));
		Assert.Empty(Engine.Exceptions);
	}

	// A full day of daily entries and too few action points stop the start without a request; a full piece dungeon offers more entries for Ohoo.
	[Fact]
	public void EntryLimitsAndActionPointsStopTheStartAndMorePieceEntriesAreBought()
	{
		// 5 daily entries fill the day's maximum of 5. 5 action points are too few for an entry.
		LoginToVillage(5, 5);
		Game.Run("click DayBtn VillageBtnClick", "server getdailydungeonindex {\"e\":0,\"DailyDungeonIndex\":6}", "frames 5");
		Assert.Equal(LangData.Get("Text_856"), Game.Label("UIDailyDungeonBattleReady/tMid/Level/EasyLabel"));
		Game.Run("click UIDailyDungeonBattleReady/tBottom/StartBtn");
		// The full daily day stops the start with this popup.
		Assert.Equal(LangData.Get("Text_466"), Game.Label("UIPopup/Label2"));
		Game.Run("click UIPopup/decide", "click TopInfos/Home", "frames 5", "click PieceDungeonBtn VillageBtnClick", "click UIPieceDungeon/Points/0 OnDungeonBtnClick", "frames 5",
			"click UIPieceDungeonBattleReady/tBottom/StartBtn");
		// Dungeon 1 still has entries, so the shortage of action points is what stops it.
		Assert.Equal(LangData.Get("Text_467"), Game.Label("UIPopup/Label2"));
		// No startcontent was sent by either refused start. The last request is still the daily
		// index.
		Assert.Equal("{\"pN\":\"getdailydungeonindex\",\"arg\":[77]}", Game.LastEmit());
		Game.Run("click UIPopup/no", "click TopInfos/Home", "frames 5", "click PieceDungeonBtn VillageBtnClick", "click UIPieceDungeon/Points/1 OnDungeonBtnClick", "frames 5",
			"click UIPieceDungeonBattleReady/tBottom/StartBtn");
		// Dungeon 2 at 3/3 offers extra entries for the price set in EtcData.
		Assert.Equal(LangData.Get("Text_476"), Game.Label("UIPopup/Label2"));
		Assert.Equal(EtcData.PieceDungeonBattleCountPrice.ToString(), Game.Label("UIPopup/gPurchase/Count"));
		Game.Run("click UIPopup/yes");
		Assert.Equal("{\"pN\":\"addpiecedungeoncount\",\"arg\":[77]}", Game.LastEmit());
		// 80 Ohoo = 100 - 20 spent. Both dungeons rise to 4 entries.
		Game.Run("server addpiecedungeoncount {\"e\":0,\"CurrentOhoo\":80,\"SpendOhoo\":20,\"PieceDungeonList\":[{\"DungeonIndex\":1,\"MaxJoinCount\":4,\"JoinCount\":1},"
			+ "{\"DungeonIndex\":2,\"MaxJoinCount\":4,\"JoinCount\":3}]}", "frames 2");
		Assert.Equal(LangData.Get("Text_830"), Game.Label("UIPopup/Label2"));
		// The ready screen reads the new maximum, 3/4, without being reopened.
		Assert.Equal(LangData.Get("Text_464") + " : 3/4", Game.Label("UIPieceDungeonBattleReady/tMid/cnt"));
		Assert.Equal("80", Game.Label("UI/TopInfos/OhooCount/Label"));
		Assert.Equal(4, Managers.I.UserInfo.GetPieceDungeon(1).MaxJoinCount);
		Assert.Empty(Engine.Exceptions);
	}

	// A server answer with an error shows the game's error popup and changes nothing.
	[Fact]
	public void ServerErrorsShowTheErrorPopup()
	{
		LoginToVillage();
		foreach (string ev in new[] { "getdailydungeonindex", "dailydungeonclear", "piecedungeonclear", "addpiecedungeoncount" })
		{
			// Each answer carries an error code. The popup is closed before the next one is sent.
			Game.ServerError(ev, "105001");
			Game.Run("click UIPopup/decide", "frames 2");
		}
		Assert.False(UIDailyDungeonBattleReady.GetActive() || UIResultDaily.GetActive() || UIResultPiece.GetActive());
		// Gold, Ohoo and daily entries all keep their login values after the four errors.
		Assert.Equal((5000, 100, 2), (Managers.I.UserInfo.Gold, Managers.I.UserInfo.Ohoo, Managers.I.UserInfo.DailyJoinCount));
		Assert.Empty(Engine.Exceptions);
	}
}
