/*
 * Drives the game's friends, mail and chat screens as a player does, on top of the Game helpers.
 * Each test logs account 7 in to the Village, clicks through the screens, and answers the game's
 * requests with canned server JSON. The JSON comes from the User, Friends, Posts and Guild
 * builders. Tests check the labels, the last request the game emitted and the state kept in
 * Managers.I. Most tests first record the count of UnityEngine.Engine.Exceptions, so that errors
 * raised during login do not count against what follows.
 */
using System.Linq;
using Xunit;

public class FriendsMailChatTest
{
	/// <summary>
	/// One player entry of the friend lists. Only the id, level, nick, LastConnectTime, RemainTime
	/// and SelectMasterIndex vary; every other field is fixed.
	/// </summary>
	static string User(int id, int level, string nick, int last, int remain = 0, int master = 1)
	{
		return "{\"SelectMasterIndex\":" + master + ",\"AccountID\":" + id + ",\"UserLevel\":" + level + ",\"NickName\":\"" + nick + "\",\"LastConnectTime\":" + last
			+ ",\"RemainTime\":" + remain + ",\"Nation\":1,\"DuelScore\":1000,\"ReputationPoint\":10,\"IsGuild\":0}";
	}

	/// <summary>
	/// Three friends (Bob with 3600 s RemainTime), two requests and two recommendations, with
	/// IsDelFriend 1. RefusedActionsSendNoRequest rewrites IsDelFriend and the zero RemainTimes of
	/// this text.
	/// </summary>
	static readonly string Friends = "{\"e\":0,\"IsDelFriend\":1,\"FriendList\":[" + User(11, 12, "Alice", 10005) + "," + User(12, 8, "Bob", 20003, 3600, 2) + "," + User(13, 20, "Carol", 30002, 0, 3)
		+ "],\"RequestList\":[" + User(21, 6, "Dave", 10010, 0, 4) + "," + User(22, 9, "Erin", 20001) + "],\"RecommendList\":[" + User(31, 15, "Frank", 10001) + "," + User(32, 3, "Grace", 10030, 0, 2) + "]}";

	/// <summary>
	/// A friendship mail of gift type 103 worth &lt;value&gt;, titled "From friend &lt;index&gt;".
	/// Its Index is also the name of its row under UIMailBox/pPanel.
	/// </summary>
	static string Post(int index, int master, int value) =>
		"{\"Index\":" + index + ",\"PostType\":0,\"TitleType\":1,\"Title\":\"From friend " + index + "\",\"RemainTime\":3600,\"SelectMasterIndex\":" + master
		+ ",\"Nation\":1,\"IsGuild\":0,\"GiftType1\":103,\"GiftSubIndex1\":0,\"GiftValue1\":" + value + ",\"IsUnLimitPost\":0}";

	/// <summary>
	/// Friendship mails 11 and 12 (10 each), gift mails 31 (empty title) and 32 (unlimited), and
	/// notice 41 (500 of gift type 0). &lt;today&gt; fills GetFriendshipPointOfTotay: 10 lets a
	/// claim through, while 195 gets it refused.
	/// </summary>
	static string Posts(int today) => "{\"e\":0,\"FriendShipMailLastIndex\":12,\"RandomMailLastIndex\":0,\"GiftMailLastIndex\":32,\"NoticeMailLastIndex\":0,\"GetFriendshipPointOfTotay\":" + today
		+ ",\"FriendShipPostList\":[" + Post(11, 1, 10) + "," + Post(12, 2, 10) + "],\"RandomBoxPostList\":[],\"GiftPostList\":["
		+ "{\"Index\":31,\"PostType\":2,\"TitleType\":2,\"Title\":\"\",\"RemainTime\":90000,\"GiftType1\":0,\"GiftSubIndex1\":0,\"GiftValue1\":1000,\"IsUnLimitPost\":0},"
		+ "{\"Index\":32,\"PostType\":2,\"TitleType\":1,\"Title\":\"Raid reward\",\"RemainTime\":0,\"GiftType1\":1,\"GiftSubIndex1\":0,\"GiftValue1\":50,\"IsUnLimitPost\":1}],\"NoticePostList\":[{\"Index\":41,\"PostType\":3,\"TitleType\":7,\"Title\":\"Update\",\"Note\":\"New heroes\",\"RemainTime\":0,\"IsUnLimitPost\":1,\"IsGetGift\":0,"
		+ "\"GiftType1\":0,\"GiftSubIndex1\":0,\"GiftValue1\":500,\"GiftType2\":-1,\"GiftType3\":-1,\"GiftType4\":-1,\"GiftType5\":-1}]}";

	/// <summary>
	/// Guild 5, "Dragons", in an answer of type 4. The guild chat request carries this name.
	/// </summary>
	const string Guild = "{\"e\":0,\"type\":4,\"dd\":[{\"Index\":5,\"Name\":\"Dragons\",\"MarkA\":1,\"MarkB\":2,\"Nation\":1,\"Level\":3,\"CurrentUser\":2,\"MaxUser\":20,"
		+ "\"JoinConditionType\":0,\"JoinCondition\":1,\"BeforeSeasonLeague\":1,\"BeforeSeasonRank\":4,\"BeforeSeasonScore\":100,\"NationWarScore\":50,\"Note\":\"Welcome\","
		+ "\"CreateTime\":\"2026-11-01\",\"MasterAccountID\":7,\"League\":1,\"CurrentRank\":3,\"BeforeRank\":4,\"WarWinCount\":2,\"WarLoseCount\":1,\"WarWinScore\":30,\"GuildPower\":900}]}";

	// A known player: agreement, guest login, the server's userlogin, userinfo and herolist bring the Village scene.
	static void Village()
	{
		// Channel 3 appears in the chat title, and FriendShipPoint 120 becomes 130 after the
		// 10-point mail is claimed. The nick stays the default "Hero7".
		Game.ToVillage(7, 5, 1000, 0, "FConnect:\"2026-12-01\",LConnect:\"2026-12-10\",QuestNum:0,Nation:0,FriendShipPoint:120,MaxMasterSkillPoint:0,ChannelInfo:{\"Language\":1,\"ChannelNumber\":3}");
		Assert.Equal("Village", UnityEngine.Application.loadedLevelName);
	}

	[Fact]
	public void FriendsMailAndChatShowTheServerListsAndSendRequests()
	{
		Village();
		// Baseline of exceptions: only errors raised from here on fail the final check.
		int errors = UnityEngine.Engine.Exceptions.Count;
		Game.Run("click Friendbtn VillageBtnClick");
		Assert.Equal("{\"pN\":\"friendlist\",\"arg\":[7]}", Game.LastEmit());
		Game.Run("server friendlist " + Friends, "frames 3");
		// The count label takes the three friends of the list and 20.
		Assert.Equal(string.Format(LangData.Get("Text_1244"), 3, 20), Game.Label("recommendFriend/Top/Count"));
		Assert.Equal("Lv.15 Frank", Game.Label("RecommendScrollView/Grid/0/Name"));
		Assert.Equal(LangData.Get("Text_223") + " : 10" + LangData.Get("Text_224"), Game.Label("RequestScrollView/Grid/0/Time"));
		// Accepting a request needs the popup's yes before the game emits acceptfriend for Dave's
		// id 21.
		Game.Run("click RequestScrollView/Grid/0/requestBtns/AceptBtn", "click UIPopup/yes");
		Assert.Equal("{\"pN\":\"acceptfriend\",\"arg\":[7,21]}", Game.LastEmit());
		Game.Run("server acceptfriend {\"e\":0,\"AddFriendInfo\":[" + User(21, 6, "Dave", 10010, 0, 4) + "]}", "click GameTab", "frames 2");
		// The friends show in ascending LastConnectTime, so Dave's 10010 lands between Alice's
		// 10005 and Bob's 20003.
		Assert.Equal(new[] { "Alice", "Dave", "Bob", "Carol" }, Managers.I.UserInfo.GameFriends.Select(f => f.NickName));
		Assert.Equal(new[] { "Erin" }, Managers.I.UserInfo.RequestFriends.Select(f => f.NickName));
		Assert.Equal("Lv.6 Dave", Game.Label("gameFriend/ScrollView/Grid/1/Name"));
		// Bob is now third, and his 3600 seconds read as 01:00:00.
		Assert.Equal("01:00:00", Game.Label("gameFriend/ScrollView/Grid/2/gameBtns/GiftBtn/Count"));
		Game.Run("click gameFriend/ScrollView/Grid/0/gameBtns/GiftBtn");
		Assert.Equal("{\"pN\":\"giftfriend\",\"arg\":[7,11]}", Game.LastEmit());
		// The answer's RemainTime 5400 replaces Alice's timer: 5400 s = 01:30:00.
		Game.Run("server giftfriend {\"e\":0,\"FriendAccountID\":11,\"RemainTime\":5400}", "frames 1");
		Assert.Equal("01:30:00", Game.Label("gameFriend/ScrollView/Grid/0/gameBtns/GiftBtn/Count"));

		Game.Run("click BackBtn", "frames 3", "click MailBtn VillageBtnClick", "server postlist " + Posts(10), "frames 3");
		Assert.Equal("From friend 12", Game.Label("UIMailBox/pPanel/12/title"));
		Assert.Equal(LangData.Get("Text_563") + " 10", Game.Label("UIMailBox/pPanel/12/desc"));
		Game.Run("click UIMailBox/pPanel/11/cbtn");
		Assert.Equal("{\"pN\":\"getpostgift\",\"arg\":[7,11,0,0]}", Game.LastEmit());
		// DelPostIndex 11 removes that mail, and the ChangeList carries the new FriendShipPoint.
		Game.Run("server getpostgift {\"e\":0,\"DelPostIndex\":11,\"IsRandomBox\":0,\"PostType\":0,\"RewardList\":[{\"Type\":103,\"SubIndex\":0,\"Value\":10,\"ReceiveType\":0}],"
			+ "\"ChangeList\":[{\"Type\":103,\"FriendShipPoint\":130}]}", "frames 20");
		// 120 from the login plus the mail's 10.
		Assert.Equal(130, Managers.I.UserInfo.FriendShipPoint);
		Assert.Equal(new[] { 12 }, Managers.I.MailMgr.friendShipPost.Select(p => p.Index));
		Assert.StartsWith(LangData.Get("Text_563") + " 10", Game.Label("UIMailPopup/main/Label2"));
		// Tab 2 holds the gift mails. Mail 31 has an empty title and TitleType 2 and shows
		// Text_669, while the unlimited mail 32 shows Text_928 as its time.
		Game.Run("click UIMailPopup/decide", "click UIMailBox/Top/2", "frames 3");
		Assert.Equal(LangData.Get("Text_669"), Game.Label("UIMailBox/pPanel/31/title"));
		Assert.Equal(LangData.Get("Text_29") + ": " + LangData.Get("Text_928"), Game.Label("UIMailBox/pPanel/32/time"));
		Game.Run("click UIMailBox/Bottom/decide");
		// Taking all gift mails sends post type 2 followed by both indices, 31 and 32.
		Assert.Equal("{\"pN\":\"getpostgiftall\",\"arg\":[7,2,31,32]}", Game.LastEmit());
		Game.Run("click UIMailBox/Top/3", "frames 2", "click UIMailBox/pPanel/41/cbtn", "frames 2");
		Assert.Equal(LangData.Get("Text_Gold") + "\n500", Game.Label("UIMailNoticePopup/items/0/Label"));
		Game.Run("click UIMailNoticePopup/decide");
		// The notice's confirm sends index 41 with post type 3.
		Assert.Equal("{\"pN\":\"getpostgift\",\"arg\":[7,41,3,0]}", Game.LastEmit());

		// The typed line goes out with the player's nick Hero7.
		Game.Run("click BackBtn", "frames 3", "click Village/topChat/ChatBtn", "frames 2", "type UIChat/texInput@OnAddChatting Hello all");
		Assert.Equal(string.Format(LangData.Get("Text_967"), 3), Game.Label("UIChat/title"));
		Assert.Equal("{\"pN\":\"channelchatting\",\"arg\":[7,\"Hero7\",\"Hello all\"]}", Game.LastEmit());
		Game.Run("server channelchatting {\"ChannelInfo\":{\"NickName\":\"Alice\",\"Msg\":\"Hi Hero7\"}}");
		// A received channel message is appended after the Text_978 prefix.
		Assert.Equal(LangData.Get("Text_978") + " Alice: Hi Hero7", UIChat.GetInst().textList.paragraphs.Last());
		Game.Run("click UIChat/ChangeBtn", "type UIChatChannel/texInput@OnAddChannel 12", "click UIChatChannel/YesBtn");
		// Channel 12 is requested with language 1 from the login's ChannelInfo. The title changes
		// only once the server answers.
		Assert.Equal("{\"pN\":\"changechannel\",\"arg\":[7,12,1]}", Game.LastEmit());
		Game.Run("server changechannel {\"ChannelInfo\":{\"Language\":1,\"ChannelNumber\":12}}");
		Assert.Equal(string.Format(LangData.Get("Text_967"), 12), Game.Label("UIChat/title"));

		// A guild member's guild screen holds the guild chat.
		Game.Run("server eventinfo {\"e\":0,\"dateinfo\":[{\"Index\":1,\"EventType\":1,\"Weekly\":1,\"StartDate\":\"2026-12-01\",\"EndDate\":\"2026-12-31\"}]}",
			"server guildstate {\"e\":0,\"d\":[{\"IsGuild\":1,\"GuildIndex\":5,\"SeasonIndex\":1,\"TotalRound\":10,\"CurrentRound\":3}]}");
		// A guildstate with IsGuild 1 makes the game ask for guild 5 with type 4.
		Assert.Equal("{\"pN\":\"getguildinfo\",\"arg\":[7,5,4]}", Game.LastEmit());
		// A guild message arrives before the chat window opens, and is kept for it.
		Game.Run("server getguildinfo " + Guild, "frames 3", "server guildchatting {\"Msg\":\"Alice: raid at nine\"}", "click UIChatting/OpenBtn",
			"type UIChatting/Input/Input@OnSubmitChat Ready");
		Assert.Equal("{\"pN\":\"guildchatting\",\"arg\":[7,\"Dragons\",\"Hero7\",\"Ready\"]}", Game.LastEmit());
		// The received line comes first, then the player's own.
		Assert.Equal(new[] { "Alice: raid at nine", "Ready" }, UIChatting.GetInst().chatTextList.paragraphs);
		Assert.Equal(errors, UnityEngine.Engine.Exceptions.Count);
	}
	// The game friends tab sorts by the last login, the sort button turns the order round.
	[Fact]
	public void SortButtonTurnsTheGameFriendsOrder()
	{
		Village();
		// The server lists Carol, Alice, Bob. The tab shows them by LastConnectTime, 10005, 20003,
		// 30002.
		Game.Run("click Friendbtn VillageBtnClick", "server friendlist {\"e\":0,\"IsDelFriend\":1,\"FriendList\":[" + User(13, 20, "Carol", 30002) + "," + User(11, 12, "Alice", 10005) + ","
			+ User(12, 8, "Bob", 20003) + "]}", "frames 2", "click GameTab", "frames 2");
		Assert.Equal(new[] { "Lv.12 Alice", "Lv.8 Bob", "Lv.20 Carol" }, Enumerable.Range(0, 3).Select(i => Game.Label("gameFriend/ScrollView/Grid/" + i + "/Name")));
		Game.Run("click gameFriend/Bottom/SortBtn", "frames 2");
		Assert.Equal(new[] { "Lv.20 Carol", "Lv.8 Bob", "Lv.12 Alice" }, Enumerable.Range(0, 3).Select(i => Game.Label("gameFriend/ScrollView/Grid/" + i + "/Name")));
		// The sort reverses the stored list as well, not just the labels.
		Assert.Equal(new[] { 13, 12, 11 }, Managers.I.UserInfo.GameFriends.Select(f => f.AccountID));
	}

	// A server answer with e not 0 shows the game's error popup with that code's text.
	[Fact]
	public void ServerErrorsShowTheErrorPopup()
	{
		Village();
		int errors = UnityEngine.Engine.Exceptions.Count;
		foreach (string ev in new[] { "friendlist", "refreshfriendlist", "friendshippvplist", "findfriend", "acceptfriend", "giftfriend", "giftfriendall",
			"friendlist_facebook", "giftfriend_facebook", "postlist", "getpostgift", "getpostgiftall" })
		{
			// Events whose name contains "post" get 109001; the others get 108001. Each popup is
			// closed before the next event.
			Game.ServerError(ev, ev.Contains("post") ? "109001" : "108001");
			Game.Run("click UIPopup/decide", "frames 1");
		}
		Assert.Equal(errors, UnityEngine.Engine.Exceptions.Count);
	}

	// What the rules refuse sends nothing: friendship mail over the day's limit, deleting a friend when the server allows none today,
	// a gift to all when every friend still waits, a chat channel outside 1..999; Facebook, never signed in, keeps its login button.
	[Fact]
	public void RefusedActionsSendNoRequest()
	{
		Village();
		// With 195 points already today, claiming mail 11 is refused by a popup.
		Game.Run("click MailBtn VillageBtnClick", "server postlist " + Posts(195), "frames 3", "click UIMailBox/pPanel/11/cbtn");
		Assert.Equal(LangData.Get("Text_1234"), Game.Popup());
		Game.Run("click UIPopup/decide", "click UIMailBox/Bottom/decide");
		Assert.Equal(LangData.Get("Text_1234"), Game.Popup());
		// The last request is still the postlist the mailbox sent on opening, so neither claim
		// reached the server.
		Assert.Equal("{\"pN\":\"postlist\",\"arg\":[7,0,0,0,0]}", Game.LastEmit());

		// IsDelFriend 0 forbids deleting. Every zero RemainTime becomes 60, so all friends but
		// Bob, already at 3600, wait for their next gift.
		Game.Run("click UIPopup/decide", "click BackBtn", "frames 3", "click Friendbtn VillageBtnClick",
			"server friendlist " + Friends.Replace("\"IsDelFriend\":1", "\"IsDelFriend\":0").Replace("\"RemainTime\":0", "\"RemainTime\":60"), "frames 2", "click GameTab");
		Game.Run("click gameFriend/ScrollView/Grid/0/gameBtns/DelBtn");
		Assert.Equal(LangData.Get("Text_992"), Game.Popup());
		Game.Run("click UIPopup/decide", "click gameFriend/Bottom/AllGiftBtn");
		// Neither the refused delete nor the gift to all emitted anything after friendlist.
		Assert.Equal("{\"pN\":\"friendlist\",\"arg\":[7]}", Game.LastEmit());

		Game.Run("click FBTab", "click fbFriend/FBLoginBtn", "frames 2");
		// Without a Facebook session the login click leaves the tab logged out.
		Assert.False(CFunc.IsFacebookLogined);
		Assert.Equal(LangData.Get("Text_237"), Game.Label("fbFriend/FBLoginBtn/Label"));

		Game.Run("click BackBtn", "frames 3", "click Village/topChat/ChatBtn", "frames 2", "click UIChat/ChangeBtn");
		foreach (string channel in new[] { "0", "1000", "abc" })
		{
			Game.Run("type UIChatChannel/texInput@OnAddChannel " + channel);
			// The channel text is the assert's message, naming the input that failed.
			Assert.False(Host.Find("UIChatChannel/YesBtn").GetComponent<UIButton>().isEnabled, channel);
		}
		Game.Run("type UIChatChannel/texInput@OnAddChannel 999");
		Assert.True(Host.Find("UIChatChannel/YesBtn").GetComponent<UIButton>().isEnabled);
		// Trying channel numbers only toggles the button; no changechannel request is sent.
		Assert.Equal("{\"pN\":\"friendlist\",\"arg\":[7]}", Game.LastEmit());
	}
}
