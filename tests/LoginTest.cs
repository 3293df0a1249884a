/*
 * Runs the sign-in flow end to end through Game.Run scripts that click UI objects, type input,
 * step frames and feed faked server replies as "server <packet> <json>". After each step the tests
 * check the last emitted socket packet, labels, the loaded scene and the UserInfo state.
 * ToGuestLogin gives the shared start of title, agreement and guest button. Login builds the
 * userlogin reply whose flags choose the path: a new player, a known player, a blocked account or
 * maintenance. Most tests end by requiring that Engine.Exceptions stayed empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Sign in and set up a new player (UITitleLogin, UIOpening, UIAgree, UIStartSetting, userlogin, nickname, userinfo, herolist).
public class LoginTest
{
	/// <summary>
	/// The canned userinfo reply has level 5, 12500 gold, selected master 2 and action points 30 of
	/// 50. These are the values asserted in the Village's top bar and in UserInfo.
	/// </summary>
	const string UserInfo = "{\"e\":0,\"userinfo\":{\"UserID\":\"guest1001\",\"NickName\":\"영웅용사\",\"FConnect\":\"2026-12-01 10:00:00\",\"LConnect\":\"2026-12-10 10:00:00\",\"UserLevel\":5,\"Gold\":12500,\"Exp\":340,\"Ohoo\":150,\"LastField\":\"Village\",\"AccountID\":1001,\"QuestNum\":1,\"Difficult\":0,\"LeagueIndex\":1,\"LeagueRank\":3,\"Nation\":1,\"IsGuild\":0,\"GuildIndex\":-1,\"ManufactureStone\":3,\"AllDungeonClearCount\":0,\"IsAllDungeonClear\":0,\"Tier\":0,\"TeamCost\":30,\"SelectMasterIndex\":2,\"ClearChapterIndex\":-1,\"ClearDungeonIndex\":-1,\"EvolutionStoneBlue\":0,\"EvolutionStoneRed\":0,\"EvolutionStoneOrange\":0,\"EvolutionStoneGreen\":0,\"EvolutionStoneGray\":0,\"FriendShipPoint\":20,\"ReputationPoint\":0,\"ClearTicket\":2,\"RaidCoin\":0,\"DuelCoin\":0,\"DuelScore\":0,\"LikeCount\":0,\"CurrentMasterSkillPoint\":0,\"MaxMasterSkillPoint\":0,\"FirstMasterIndex\":2,\"HeroInvenCount\":50},\"PvPInfo\":{\"Ranking\":0,\"IsPvPJoin\":0},\"MonthlyOhoo\":{\"RemainTime\":0},\"ChannelInfo\":{\"Language\":1,\"ChannelNumber\":1},\"masterinfo\":[{\"MasterIndex\":2}],\"ActionPoint\":[{\"CurrentActionPoint\":30,\"MaxActionPoint\":50,\"RemainTime\":120}],\"Tutorial\":[{\"Index_1\":1,\"Index_2\":1,\"Index_3\":1,\"Index_4\":1,\"Index_5\":1,\"Index_6\":1,\"Index_7\":1,\"Index_8\":1,\"Index_9\":1,\"Index_10\":1,\"Index_11\":1,\"Index_12\":1,\"Index_13\":1}],\"DailyDungeonInfo\":{\"MaxJoinCount\":3,\"JoinCount\":0,\"VideoCount\":0},\"RollBookInfo\":{\"ConnectionCount\":3,\"IsGetGift\":1}}";
	/// <summary>
	/// The canned herolist reply has heroes 501 and 502, with deck 0 team 0 holding 501 in slot 0
	/// and 502 in slot 1.
	/// </summary>
	const string HeroList = "{\"e\":0,\"d\":[{\"MobAccountID\":501,\"AccountID\":1001,\"MobLevel\":3,\"MaxLevel\":30,\"MobExp\":10,\"MobIndex\":1,\"IsLock\":0,\"EquipItem0\":-1,\"EquipItem1\":-1,\"EquipItem2\":-1,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1},{\"MobAccountID\":502,\"AccountID\":1001,\"MobLevel\":1,\"MaxLevel\":30,\"MobExp\":0,\"MobIndex\":2,\"IsLock\":0,\"EquipItem0\":-1,\"EquipItem1\":-1,\"EquipItem2\":-1,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}],\"dd\":[{\"DeckIdx\":0,\"TeamIdx\":0,\"Slot0\":501,\"Slot1\":502,\"Slot2\":-1,\"Slot3\":-1,\"LeaderSlot\":0}]}";

	/// <summary>
	/// An isNickName of 0 sends the player through the opening and setup, and 1 goes straight to
	/// userinfo. Login(1,1) gives the blocked popup and Login(1,0,2) gives the maintenance popup.
	/// </summary>
	static string Login(int isNickName, int block = 0, int open = 1)
	{
		return "server userlogin {\"e\":0,\"Info\":[{\"AccountID\":1001,\"IsNickName\":" + isNickName + ",\"BlockState\":" + block + ",\"IsOpenServer\":" + open + ",\"ServerDate\":\"2026-12-10 10:00:00\"}]}";
	}

	// Title, agreement, guest button: the way a player signs in.
	static void ToGuestLogin()
	{
		Game.Start();
		// The five-frame steps give the title and login UI time to appear before the next click.
		Game.Run("click UIAgree/InfoAgree/CheckBoxInfo", "click UIAgree/PersonAgree/CheckBoxPerson", "click UIAgree/OkBtn",
			"click UITitleLogin/touch OnSubmit", "frames 5", "click GuestBtn", "frames 5");
	}

	[Fact]
	public void NewPlayerPicksNationMasterAndNicknameAndReachesTheVillage()
	{
		ToGuestLogin();
		Assert.False(UIAgree.GetActive());
		// A guest login sends empty ID and password strings with flag 1, unlike the ID/password
		// login, which sends flag 0.
		Assert.Equal("{\"pN\":\"userlogin\",\"arg\":[\"\",\"\",\"1.0.0\",1,\"KR\",\"" + PlatformUtil.GetUDID() + "\",11]}", Game.LastEmit());
		Game.Run(Login(0), "frames 60");
		Assert.Equal("Opening", Application.loadedLevelName);
		Assert.True(UIOpening.GetActive());
		Game.Run("click UIOpening/SkipBtn OnSkipBtnClick", "frames 60", "click Nation2");
		Assert.Equal(LangData.Get("Nation_Desc_002"), Game.Label("UIStartSetting/Nation/Desc/Desc"));
		// The second Basic master matches the click on Master1, so the Master buttons count from
		// zero.
		int master = MasterData.I.GetMasterTypeIndexs(MasterData.MasterType.Basic)[1];
		Game.Run("click NextBtn", "click Master1");
		Assert.Equal(LangData.Get(MasterData.I.GetMasterInfo(master).Value.Name), Game.Label("UIStartSetting/Master/Desc/Name"));
		Assert.False(string.IsNullOrEmpty(Game.Label("UIStartSetting/Master/Desc/Name")));
		// A prohibited word of the Words table is refused; a good nickname is sent with the nation and master picked.
		Game.Run("click NextBtn", "type NickName/Input@OnChange 운영자");
		Assert.Equal(LangData.Get("Text_1226"), Game.Label("UIStartSetting/NickName/Error"));
		Game.Run("type NickName/Input@OnChange 영웅용사", "click NextBtn");
		Assert.Equal("{\"pN\":\"nickname\",\"arg\":[1001,1," + master + ",\"영웅용사\",1]}", Game.LastEmit());
		// Each reply triggers the next request in turn: nickname, then userinfo, then herolist.
		// The Village loads only after the herolist reply and the frames that follow.
		Game.Run("server nickname {\"e\":0,\"Info\":{\"NickName\":\"영웅용사\"}}");
		Assert.Equal("{\"pN\":\"userinfo\",\"arg\":[1001,\"" + PlatformUtil.GetUDID() + "\",1]}", Game.LastEmit());
		Game.Run("server userinfo " + UserInfo);
		Assert.Equal("{\"pN\":\"herolist\",\"arg\":[1001]}", Game.LastEmit());
		Game.Run("server herolist " + HeroList, "frames 60");
		Assert.Equal("Village", Application.loadedLevelName);
		// The Village asks its state, then its first banner (Event_Banner's row) asks the limited products.
		Assert.Equal(new[] { "{\"pN\":\"townstate\",\"arg\":[1001]}", "{\"pN\":\"limitproductlist\",\"arg\":[1001]}" },
			SocketIO.SocketIOComponent.Emitted.TakeLast(2).Select(x => x.data.ToString()));
		Assert.True(UIBanner.GetActive());
		Assert.Equal(12500, Managers.I.UserInfo.Gold);
		Assert.Equal(2, Managers.I.UserInfo.SelectMasterIndex);
		Assert.Equal("Lv.5 영웅용사", Game.Label("UI/TopInfos/Left/Profile/Name"));
		// Gold is shown with a thousands separator.
		Assert.Equal("12,500", Game.Label("UI/TopInfos/GoldCount/Label"));
		Assert.Equal("30/50", Game.Label("UI/TopInfos/DoCount/Label"));
		// Slot 0 of team 0 comes from the herolist reply's deck row.
		Assert.Equal(501, Managers.I.UserInfo.HeroDeckInfos[0].teamInfos[0].mobAccountIndex0);
		Assert.Empty(Engine.Exceptions);
	}

	// A known player skips the opening and goes straight on to userinfo; the server's event times are kept.
	[Fact]
	public void KnownPlayerGoesStraightToTheVillage()
	{
		ToGuestLogin();
		// A player who already has a nickname emits userinfo at once, with no opening scene.
		Game.Run(Login(1));
		Assert.False(UIOpening.GetActive());
		Assert.Equal("{\"pN\":\"userinfo\",\"arg\":[1001,\"" + PlatformUtil.GetUDID() + "\",1]}", Game.LastEmit());
		// The eventinfo reply holds one timeinfo row, which must come through as exactly one
		// GuildBattle time entry.
		Game.Run("server userinfo " + UserInfo, "server herolist " + HeroList, "frames 60",
			"server eventinfo {\"e\":0,\"dateinfo\":[{\"Index\":1,\"EventType\":1,\"Weekly\":0,\"StartDate\":\"2026-12-01 00:00:00\",\"EndDate\":\"2026-12-31 23:59:59\"}],\"timeinfo\":[{\"EventType\":1,\"Type\":2,\"StartTime\":\"20:00:00\",\"EndTime\":\"22:00:00\"}]}");
		Assert.Equal("Village", Application.loadedLevelName);
		Assert.Equal(2, Managers.I.UserInfo.Heros.Count);
		Assert.Single(Managers.I.TimeEvent.DailyEvents[TimeEventManager.DailyEventCategory.GuildBattle].timeDatas);
		Assert.Empty(Engine.Exceptions);
	}

	// A player not yet placed in a league (LeagueIndex and LeagueRank -1) is put in league 0 and goes on: the heroes are asked and the Village shows.
	[Fact]
	public void UnplacedPlayerReachesTheVillage()
	{
		// The last argument overrides fields of the canned user info so the league values arrive
		// as -1.
		Game.ToVillage(1001, 1, 100, 0, "LeagueIndex:-1,LeagueRank:-1");
		Assert.Contains(SocketIO.SocketIOComponent.Emitted, x => x.data.ToString() == "{\"pN\":\"herolist\",\"arg\":[1001]}");
		Assert.Equal("Village", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	// A refused ID/password login shows the server's error in the popup, and the start button may be pressed again.
	[Fact]
	public void RefusedLoginShowsTheErrorPopupAndAllowsAnotherTry()
	{
		Game.Start();
		Game.Run("click UITitleLogin/touch OnSubmit", "frames 5", "click UITitleLogin/ShowInput",
			"type UITitleLogin/inputObject/InputID hero01", "type UITitleLogin/inputObject/InputP pw1234", "click StartBtn");
		Assert.Equal("{\"pN\":\"userlogin\",\"arg\":[\"hero01\",\"pw1234\",\"1.0.0\",0,\"KR\",\"" + PlatformUtil.GetUDID() + "\",11]}", Game.LastEmit());
		// The typed ID is kept in PlayerPrefs when the login is sent.
		Assert.Equal("hero01", PlayerPrefs.GetString("ID"));
		Assert.Equal(string.Empty, PlayerPrefs.GetString("PW")); // the password is sent, not stored
		// The loading screen stays up while the request waits; the error reply takes it down.
		Assert.True(UILoading.GetActive());
		Game.Run("server userlogin {\"e\":100101}");
		Assert.False(UILoading.GetActive());
		Assert.Equal(LangData.GetError("100101"), Game.Label("UIPopup/Label2"));
		// This guards against the fallback text that a missing error code would show instead.
		Assert.NotEqual("Error code does not exist.", Game.Label("UIPopup/Label2"));
		int sent = SocketIO.SocketIOComponent.Emitted.Count;
		Game.Run("click UIPopup/decide", "click StartBtn");
		// After the popup closes, one more press emits exactly one new packet, so the button is
		// usable again.
		Assert.Equal(sent + 1, SocketIO.SocketIOComponent.Emitted.Count);
	}

	// Without the server the request waits behind the network loading screen and goes out once connected again.
	[Fact]
	public void LoginWaitsForTheConnection()
	{
		Game.Start();
		// The server is cut before the guest login, so the request must be held rather than
		// emitted.
		Game.Run("server disconnect {}", "click UITitleLogin/touch OnSubmit", "frames 5", "click GuestBtn", "frames 5");
		Assert.True(UINetLoading.GetActive());
		Assert.Empty(SocketIO.SocketIOComponent.Emitted);
		Game.Run("server connect {}", "frames 40");
		Assert.False(UINetLoading.GetActive());
		// Once connected, the held request is the first packet sent.
		Assert.Equal("userlogin", SocketIO.SocketIOComponent.Emitted[0].data["pN"].str);
	}

	// Maintenance and a blocked account each stop at their popup; a taken nickname lets the player try another.
	[Fact]
	public void MaintenanceBlockAndTakenNicknameShowTheirPopups()
	{
		ToGuestLogin();
		// An open flag of 2 gives the maintenance popup, whose body text is taken from the
		// msg_default text asset.
		Game.Run(Login(1, 0, 2));
		Assert.Equal("서버 점검", Game.Label("UIPopup/Label1"));
		Assert.Contains(Game.Label("UIPopup/Label2"), ((TextAsset)Resources.Load("Text/msg_default")).text);
		// A blocked account shows its popup and never goes on to request userinfo.
		Game.Run("click UIPopup/decide", Login(1, 1));
		Assert.Equal(LangData.Get("Text_1235"), Game.Label("UIPopup/Label2"));
		Assert.DoesNotContain(SocketIO.SocketIOComponent.Emitted, x => x.data.ToString().Contains("\"userinfo\""));
		Game.Run("click UIPopup/decide", Login(0), "frames 60", "click UIOpening/SkipBtn OnSkipBtnClick", "frames 60",
			"click Nation1", "click NextBtn", "click Master0", "click NextBtn", "type NickName/Input@OnChange 영웅용사", "click NextBtn",
			"server nickname {\"e\":106503}");
		Assert.Equal(LangData.Get("Text_1243"), Game.Label("UIPopup/Label2"));
		int sent = SocketIO.SocketIOComponent.Emitted.Count;
		Game.Run("click UIPopup/decide", "click NextBtn");
		Assert.Equal(sent + 1, SocketIO.SocketIOComponent.Emitted.Count);
		Assert.Contains("\"nickname\"", Game.LastEmit());
	}
}
