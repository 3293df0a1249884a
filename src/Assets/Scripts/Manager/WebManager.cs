/*
 * Binds the shared Socket.IO connection to this manager. Start takes the SocketIOComponent from
 * Managers.I and registers a handler method for each server event name, so each incoming event is
 * routed by its name string to a method of this partial class. The event strings are the wire
 * names and often differ from their handler names, such as "likecount" going to RecvMyInfo. No
 * handler can fire before Start has run, since registration happens only there. OnGUI separately
 * draws a red text line whenever _stepString holds text.
 */
using UnityEngine;
using SocketIO;
public partial class WebManager : MonoBehaviour {
    /// <summary>
    /// Assigned in Start, not at declaration, so it is null until Start has run and any use before
    /// then throws a NullReferenceException.
    /// </summary>
    SocketIOComponent socket;
    /// <summary>
    /// Public, so other scripts or the Inspector can set it; OnGUI draws it only while it differs
    /// from string.Empty.
    /// </summary>
    public string _stepString = string.Empty;
    /// <summary>
    /// The label box spans x 10 to 310 and y 80 to 120 in GUI pixels, with the origin at the top
    /// left of the screen.
    /// </summary>
    Rect _guiLabelsize = new Rect(10, 80, 300, 40);//x, y , leghth , height
    /// <summary>
    /// Same width and height as _guiLabelsize but 20 pixels higher, at y 60, so the two boxes
    /// overlap by 20 pixels.
    /// </summary>
    Rect _guiAnglesize = new Rect(10, 60, 300, 40);//x, y , leghth , height


    /// <summary>
    /// Set to 30.0 in Start.
    /// </summary>
    float waitingTime;
    /// <summary>
    /// Reset to zero in Start, beside waitingTime.
    /// </summary>
    float waitingTempTime;
    /// <summary>
    /// Starts false, the default for bool; Start does not set it.
    /// </summary>
    bool requestPvpRevege;


    /// <summary>
    /// Starts false, the default for bool; Start does not set it.
    /// </summary>
    bool isExistOtherPlayer;



    /// <summary>
    /// Unity may call OnGUI several times per frame, so the colour and label are set again on every
    /// call rather than once.
    /// </summary>
    void OnGUI()
    {
        // GUI.color tints every GUI control drawn after it in this pass, so the label comes out
        // red.
        GUI.color = Color.red;

        // An empty string skips the label entirely, so setting _stepString back to string.Empty
        // hides it.
        if (_stepString != string.Empty)
        {
            GUI.Label(_guiLabelsize, _stepString);
        }
    }

	// Use this for initialization
	void Start () {
       // Both timers are set here, so they start from these values each time a WebManager starts.
       waitingTime = 30.0f;
		waitingTempTime = 0f;

        // If Managers.I.Socket were null, the first On call below would throw, Start would stop,
        // and no handler at all would be registered.
        socket = Managers.I.Socket;

        // "open", "error", "close", "connect" and "disconnect" are connection-level events;
        // "openS" is a separate name with its own handler.
        socket.On("open", OpenServer);

        socket.On("openS", OpenSServer);

        // SysError has an empty body, so errors arriving on this event are received and dropped.
        socket.On("error", SysError);

        socket.On("close", CloseEvent);

        socket.On("connect", Connect);

        socket.On("disconnect", Disconnect);

		socket.On ("eventinfo", RecvEventInfo);

        //UserLogin
        socket.On("userlogin", RevUserLogin);

        //UserAccount
        socket.On("changeaccount", RecvChangeAccount);

        // The handler names do not always follow the event names; for example, "nickname" goes to
        // RevStartSetting, so search by the string when tracing an event.
        socket.On("userinfo", RevUserInfo);

        socket.On("nickname", RevStartSetting);

        socket.On("exituserinfo", RevExitUserInfoSave);

        socket.On("herolist", RevHeroList);

        //MyInfo
        socket.On("likecount", RecvMyInfo);

        //Team
        socket.On("slotchange", RevSlotChange);

		// "slotchange", "teamslotchange", "deckslotchange" and "leaderslot" are distinct events,
		// each with its own handler.
		socket.On("teamslotchange", RevTeamSlotChange);

		socket.On("deckslotchange", RevDeckSlotChange);

		socket.On("leaderslot", RevLeaderSlotChange);

        //Hero
        socket.On("sellhero", RevSellHero);

        socket.On("selltotalheros", RevSelltotalheros);

        //Zone
        socket.On("zoneclear", RevZoneClear);

        //Dungeon
        socket.On("continuedungeon", RecvContinueDungeon);

        socket.On("dungeonclear", RevDungeonclear);

        socket.On("quickdungeonclear", RecvQuickDungeonClear);

        socket.On("piecedungeonclear", RevPieceDungeonclear);

        socket.On("dailydungeonclear", RecDailydungeonclear);

        //Quest
        socket.On("questclear", RecvQuestClear);
        // "goldapply" and "endquest" sit under the quest group and have their own handlers.
        socket.On("goldapply", RevGoldApply);
        socket.On("endquest", RevEndQuest);

        socket.On("addmob", RevAddMob);

        //Tournament
        socket.On("tournamentclear", RevTournamentClear);

        //Capture Time
        socket.On("capturetimeupdate", RevCapturetimeUpdate);

        //Action Time
        socket.On("actionpointupdate", RevActiontimeUpdate);

        // "giveup_dungeon" is registered after the action-time group, although its handler name
        // refers to a dungeon.
        socket.On("giveup_dungeon", RecvGiveupDungeon);

        //Hero
        socket.On("herolevelup", RevHeroLevelup);

        socket.On("composehero", RevComposehero);

        socket.On("transcendencehero", RevTranscendencehero);

        socket.On("evolutionhero", RevEvolution);


        //Guild
        socket.On("getguildlist", RevGuildList);

        socket.On("searchguild", RevSearchguild);

        socket.On("joinguild", RevJoinguild);

        socket.On("leaveguild", RevLeaveguild);

        socket.On("getguildinfo", RevGetguildinfo);

        socket.On("confirmguilduser", RevConfirmguilduser);

        socket.On("waitjoinlist", RevWaitjoinlist);

        //requestmaster v2
        socket.On("requestmaster", RevRequestmaster);

        //Appointguildgrade v2
        socket.On("appointguildgrade", RevAppointguildgrade);

        //checkoverlapguild v2
        socket.On("checkoverlapguild", RevCheckoverlapguild);

        //createguild v2
        socket.On("createguild", RevCreateguild);

        // "leaguerank" is received by RecvRankGuild; the name match is not one-to-one.
        socket.On("leaguerank", RecvRankGuild);

        socket.On("guildwarinfo", RecvGauildWarInfo);

        socket.On("guildwaruserinfo", RecvGuildWarUserInfo);

        //Changeguildinfo
        socket.On("changeguildinfo", RevChangeguildinfo);

        socket.On("guildstate", RevGuildstate);

        socket.On("recordseasonguildwar", RevRecordseasonguildwar);

        socket.On("startattackguild", RecvStartAttackGuild);

        socket.On("endattackguild", RecvEndAttackGuild);

        socket.On("stateguildwar", RecvStateGuildWar);

        socket.On("reconnectguildwar", RecvReconnectGuildWar);

        socket.On("reportguildround", RecvReportGuildRound);

        socket.On("rewardguildwar", RecvRewardGuildWar);

        // This event name starts with "cheat_" and is routed to RecvCheatGuildBattleReset like any
        // other event.
        socket.On("cheat_guildbattlereset", RecvCheatGuildBattleReset);

        //Heroitem
        socket.On("sellheroitem", RevSellheroitem);

        socket.On("equipheroitem", RevEquipheroitem);

        socket.On("unequipheroitem", RevUnEquipheroitem);

        socket.On("changestickeroption", RecvChangeStickerOption);

        
        //Lobby
        socket.On("otherdeckinfo", RecvOtherDeckInfo);

        socket.On("selectmaster", RecvSelectMaster);

        //Channel
        socket.On("guildchatting", RevGuildchatting);

        // The bare name "reconnect" is bound to the chat handler RevreconnectChatting, not to a
        // connection-level handler.
        socket.On("reconnect", RevreconnectChatting);

        socket.On("channelchatting", RevChannelchatting);

        socket.On("changechannel", RevChangeChannel);

        //Post
        socket.On("postlist", RevPostList);

        socket.On("getpostgift", RevGetPostGift);

        socket.On("getpostgiftall", RevGetPostGiftAll);

        

        //Pvp
        socket.On("getpvpinfo", RecvGetPvpInfo);

        socket.On("startpvpmatch_ai", RecvStartAIPvpMatch);

        socket.On("startpvp_ai", RecvStartAIPvp);

        socket.On("startpvpmatch", RecvStartPvpMatch);

        socket.On("startpvp", RecvStartPvp);

        socket.On("cancelpvpmatch", RecvCancelPvpMatch);

        socket.On("endpvp", RecvEndPvp);

        socket.On("pvpaction", RecvPvpAction);

        // "pvpturnsync" is handled by RecvPvpTurnWaitLose, so the turn-sync message and the
        // turn-wait loss share one method.
        socket.On("pvpturnsync", RecvPvpTurnWaitLose);

        socket.On("pvpchatting", RecvPvpChatting);

        // "pvpchatting" and "pvpchatting_type" are separate event names with separate handlers.
        socket.On("pvpchatting_type", RecvPvpChatting_type);

        socket.On("changepvpdeck", RecvChangePvpDeck);

        socket.On("reqchallenge", RecvReqChallenge);

        socket.On("ackchallenge", RecvAckChallenge);

        socket.On("leavepvproom", RecvLeavePvpRoom);

        //addpvpcount
        socket.On("addpvpcount", RecvAddPvpCount);

        //PvpRanking
        socket.On("pvpranking", RecvPvpRanking);

        socket.On("pvprecord", RecvPvpRecord);

        socket.On("pvpgiveup", RecvPvpGiveup);



        //Manufacture
        socket.On("manufacturehero", RecvManufacturehero);

        //Startcontent
        socket.On("startcontent", RecvStartcontent);



        //Town
        socket.On("townstate", RecvTownstate);

        socket.On("findbossraid", RecvFindbossraid);

        socket.On("bossraidlist", RecvBossraidlist);

        socket.On("hitbossraid", RecvHitBossRaid);

        socket.On("bossraidjoinuser", RecvBossraidjoinuser);

        //rewardbossraid
        socket.On("rewardbossraid", RecvRewardbossraid);



        //Friend
        socket.On("friendlist", RecvFriendList);
        // "friendlist", "refreshfriendlist" and "friendshippvplist" each get their own handler,
        // even though all three concern friend lists.
        socket.On("refreshfriendlist", RecvRefreshFriendList);
        socket.On("friendshippvplist", RecvFriendShipPvpList);

        socket.On("findfriend", RecvFindFriend);

        socket.On("requestaddfriend", RecvRequestAddFriend);

        socket.On("delfriend", RecvDelFriend);

        socket.On("acceptfriend", RecvAcceptFriend);

        socket.On("rejectfriend", RecvRejectFriend);

        socket.On("giftfriend", RecvGiftFriend);

        socket.On("giftfriendall", RecvGiftFriendAll);

		// The "_facebook" variants of the friend list and friend gift events use handlers separate
		// from the plain ones above.
		socket.On("friendlist_facebook", RecvFriendListFacebook);

		socket.On("giftfriend_facebook", RecvGiftFriendFacebook);


        socket.On("cleartutorial", RecvCleartutorial);

        socket.On("tutorial_herolevelup", RecvTutorial_herolevelup);

        //Addpiecedungeoncount	
        socket.On("addpiecedungeoncount", RecvAddpiecedungeoncount);

        //Changeachievement		
        socket.On("changeachievement", RecvChangeAchievement);

        //Rewarddungeonchapter
        socket.On("rewarddungeonchapter", RecvRewardDungeonChapter);

        //Rewardachievement
        socket.On("rewardachievement", RecvRewardAchievement);

        //Rewardchapterrotation		
        socket.On("rewardchapterrotation", RecvRewardChapterRotation);

        //Addalldungeonclearcount	
        socket.On("addalldungeonclearcount", RecvAddallDungeonClearCount);

        //Buyproduct
        socket.On("buyproduct", RecvBuyProduct);

        socket.On("limitproductlist", RecvLimitProductList);

        // "buyproduct_nickname" has its own handler, apart from "buyproduct".
        socket.On("buyproduct_nickname", RecvBuyProductNickName);

        //Noticehero
        socket.On("notice_hero", RecvNoticeHero);


        //Notice
        socket.On("notice", RecvNotice);

        //Buyproduct_Inapp
        socket.On("buyproduct_inapp", RecvBuyproduct_Inapp);



        // "buyproduct_inappapple" is handled apart from "buyproduct_inapp" above.
        socket.On("buyproduct_inappapple", RecvBuyproduct_inappapple);


        //Getdailydungeonindex
        socket.On("getdailydungeonindex", RecvGetdailydungeonindex);


        //Facebooklogin
        socket.On("facebooklogin", RecvFacebooklogin);

        // "coupon" is registered between the Facebook login and kick handlers.
        socket.On("coupon", RecvCoupon);

        //Kick
        socket.On("kick", RecvKick);

        //Lockhero
        socket.On("lockhero", RecvLockHero);

        //Addheroinven
        socket.On("addheroinven", RecvAddHeroInven);

        //Buymaster
        socket.On("buymaster", RecvBuyMaster);

        //Rewardtimebonus
        socket.On("rewardtimebonus", RecvRewardTimeBonus);


        //Timebonusinfo
        socket.On("timebonusinfo", RecvTimeBonusInfo);

        //Rewardtimebonus_last
        socket.On("rewardtimebonus_last", RecvRewardTimeBonusLast);


        //Rewardshowvideo
        socket.On("rewardshowvideo", RecvShowVideoReward);

        //Rewardcrossshock
        socket.On("rewardcrossshock", RecvRewardCrossShock);
    }
    
    #region OLD
    /// <summary>
    /// Has an empty body, so calling it has no effect; setup happens in Start instead.
    /// </summary>
    public void Initialize()
    {
        
    }
    #endregion
    /// <summary>
    /// Registered for "error" in Start; its empty body means the event is consumed with no effect.
    /// </summary>
    public void SysError(SocketIOEvent e)
    {
    }

}
