/*
 * Drives the client side of a Socket.IO session with the game server. Every request is a JSON
 * object with a packet name in "pN" and positional arguments in an "arg" array, emitted on the
 * "fromclient" event. Replies arrive in the Rev/Recv handlers, which treat the string form of
 * field "e" as a result code, where "0" means success. Login is a chain: SendUserLogin, then
 * RevUserLogin, then either the Opening map or SendUserInfo, then RevUserInfo, then SendHeroList;
 * RevStartSetting rejoins the chain by calling SendUserInfo. The handlers share
 * Managers.I.UserInfo, the CFunc.isConnecting flag and the CFunc.Loading overlay, which senders
 * turn on and failure branches turn off.
 */
using System;
using UnityEngine;
using SocketIO;

public partial class WebManager : MonoBehaviour
{
    /// <summary>
    /// Only logs the close event; unlike Disconnect it does not touch CFunc.isConnecting and shows
    /// no popup.
    /// </summary>
    public void CloseEvent(SocketIOEvent e)
    {
        Debug.Log("Close received: " + e.name + " " + e.data);
    }

    /// <summary>
    /// Before teardown, tells the server the player is leaving the room, but only while the main
    /// battle is real-time PvP. In every other mode this only logs.
    /// </summary>
    public void Delete()
    {
        if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Pvp &&
            Managers.I.Battle.PvpMode == EUtil.PvpMode.Real)
            SendLeavePvpRoom();

        Debug.Log("Web Manager Delete");
    }

    public void Connect(SocketIOEvent e)
    {
        Debug.Log("Connect received: " + e.name + " ##" + e.data);
        // This flag is set here and cleared in Disconnect, so it tracks the socket's current
        // state.
        CFunc.isConnecting = true;
    }

    public void Disconnect(SocketIOEvent e)
    {
        Debug.Log("Disconnect received: " + e.name + " " + e.data);
        CFunc.isConnecting = false;

        // A lost socket prompts the player only during real-time PvP. In other modes the only
        // effect is the flag cleared above.
        if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Pvp &&
            Managers.I.Battle.PvpMode == EUtil.PvpMode.Real)
        {
            // Decide popup; only a true result exits the game through the HUD, and any other
            // result leaves the player where they are.
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Login, LangData.Get("Text_38"), LangData.Get("Text_1248"),
                (result) =>
                {
                    if (result)
                    {
                        UI _HUD = CFunc.GetHUDC();
                        _HUD.ExitGame(true);
                    }
                });
        }
    }

    public void OpenServer(SocketIOEvent e)
    {
        Debug.Log("[SocketIO] Open received: " + e.name + " " + e.data);
    }

    public void OpenSServer(SocketIOEvent e)
    {
        Debug.Log("OpenSServer received: " + e.name + " " + e.data);
    }

    /// <summary>
    /// Catch-all receiver: it only logs, and only when CFunc.isWebLog is on; a null payload is
    /// ignored.
    /// </summary>
    public void ToClient(SocketIOEvent e)
    {
        if (e.data == null) return;

        if (CFunc.isWebLog == true)
        {
            Debug.Log(e.data);
            Debug.Log("ToClient received: " + e.name + " " + e.data);
        }
    }

    #region [유저 로그인] GameServer.js

    /// <summary>
    /// The server reads "arg" by position, so the order userID, Pass, version, SDK type, country
    /// code, DeviceID, platform must be kept. Enums go over the wire as their int values. The
    /// loading overlay turned on here is turned off by RevUserLogin's failure and no-nickname
    /// branches; on the success path it stays on while SendUserInfo runs.
    /// </summary>
    public void SendUserLogin(EUtil.SDKType sdkType, string userID, string DeviceID, string Pass, string countryCode)
    {
        JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);
        sendData.AddField("pN", "userlogin");

        JSONObject arg = new JSONObject(JSONObject.Type.ARRAY);
        sendData.AddField("arg", arg);
        arg.Add(userID);
        arg.Add(Pass);
        arg.Add(NetUtil.szVersion);
        arg.Add((int)sdkType);
        arg.Add(countryCode);
        arg.Add(DeviceID);
        arg.Add((int)Application.platform);

        Emit("fromclient", sendData);
        CFunc.Loading(true);
    }

    /// <summary>
    /// Checks run in a fixed order: the special code, then any other error, then maintenance, then
    /// a ban, then the nickname. The first one that matches ends the handler, so a banned user on a
    /// server under maintenance sees only the maintenance popup.
    /// </summary>
    public void RevUserLogin(SocketIOEvent e)
    {
        if (e.data == null) return;

        //리뷰 SERVER
        if (e.data["e"].ToString() == "100102")
        {
            // Code "100102" is tested before the generic non-zero test below, so it gets its own
            // YesNo popup instead of the SetError text.
            CFunc.Loading(false);

            PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.Login, LangData.Get("Text_38"), LangData.Get("Text_1247"),
                (bool result) =>
                {
                    if (result)
                    {
                        PlatformUtil.OpenPlayStore(NetUtil.s_reviewurl);
                    }
                    // Quits for both answers; the store page at NetUtil.s_reviewurl is opened
                    // first only on yes.
                    Application.Quit();
                });
            return;
        }


        // Any other non-zero code resets the title login UI through ResetFirst, so the player can
        // try again, and shows the message CFunc.SetError maps the code to.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            CFunc.Loading(false);
            UITitleLogin.ResetFirst();
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Login, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, string.Empty, string.Empty, string.Empty);
            return;
        }

        if (CFunc.isWebLog == true)
        {
            Debug.Log("RevUserLogin received: " + e.name + " " + e.data);
        }

        // Only the first element of the Info array is read. If Info is absent, IsOpenServer stays
        // 0 and the maintenance branch below is taken.
        JSONObject Info = e.data["Info"];
        bool isNickName = false;
        bool blockState = false;
        int IsOpenServer = 0;
        if (Info != null)
        {
            Managers.I.UserInfo.AccountID = int.Parse(Info[0].GetField("AccountID").ToString());
            isNickName = (int.Parse(Info[0].GetField("IsNickName").ToString()) == 1);
            // Any non-zero BlockState counts as blocked; for example, 2 gives true, just as 1
            // does.
            blockState = !(int.Parse(Info[0].GetField("BlockState").ToString()) == 0);
            IsOpenServer = int.Parse(Info[0].GetField("IsOpenServer").ToString());

            
            CFunc.BliendNation1 = -1;
            CFunc.BliendNation1 = -1;

            // ServerDate is read as a raw string and parsed by Convert.ToDateTime. The result
            // becomes the game's clock in TimeEvent.Now.
            string serverDate = Info[0].GetField("ServerDate").str;
            Managers.I.TimeEvent.Now = Convert.ToDateTime(serverDate);
        }


        //서버 점검여부, 1:정상, 2:점검
        if (IsOpenServer != 1)
        {
            // Any value other than 1 goes here, including the default 0 when Info was missing, and
            // the raw value is passed on to OpenOverhaulPopup.
            CFunc.Loading(false);
            //서버 점검
            ServerStatus.OpenOverhaulPopup(IsOpenServer);
            return;
        }


        //밴유저이다.
        if (blockState == true)
        {
            // Banned users get a popup whose callback quits the application whatever the answer.
            CFunc.Loading(false);

            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_1235"),
                (bool result) =>
                {
                    Application.Quit();
                });
            return;
        }


        //닉네임을 입력하지 않았으면 입력창으로
        if (isNickName == false)
        {
            // No further request is sent from this branch. The chain continues once
            // RevStartSetting succeeds and calls SendUserInfo.
            CFunc.Loading(false);
            Managers.I.Stage.Next(EUtil.MapType.Opening, "Opening");
        }
        else
        {
            // The overlay is left on; SendUserInfo turns it on again and the chain continues into
            // RevUserInfo.
            SendUserInfo(Managers.I.UserInfo.AccountID);
        }
    }
    #endregion 

    #region [서버 점검중이라 전체 배틀 제외한 캐릭터 지우기] GameServer.js
    /// <summary>
    /// Sends "deleteallcard" with the AccountID and a "stats" array holding one object per entry in
    /// Mob.HeroList, in list order. No handler for a reply and no loading overlay are set up here.
    /// </summary>
    public void SendCH()
    {
        JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);
        sendData.AddField("pN", "deleteallcard");


        JSONObject arg = new JSONObject(JSONObject.Type.ARRAY);
        sendData.AddField("arg", arg);
        arg.Add(Managers.I.UserInfo.AccountID);

        JSONObject stats = new JSONObject(JSONObject.Type.ARRAY);
        sendData.AddField("stats", stats);

        for (int i = 0; i < Managers.I.Mob.HeroList.Count; ++i)
        {
            JSONObject DataList = new JSONObject(JSONObject.Type.OBJECT);
            // MobAccountID is both sent and used as the key for UserInfo.GetHero below, which
            // supplies the growth values.
            int mobAccountID = Managers.I.Mob.HeroList[i].Stat.MyData.MobAccountID;
            int mobIndex = Managers.I.Mob.HeroList[i].Stat.MyData.Index;
            int rating = Managers.I.Mob.HeroList[i].Stat.MyData.Rating;
            // Level is taken from Stat itself; every other battle stat comes from Stat.MyData.
            int level = Managers.I.Mob.HeroList[i].Stat.Level;
            int hp = Managers.I.Mob.HeroList[i].Stat.MyData.Hp;
            int attack = Managers.I.Mob.HeroList[i].Stat.MyData.Attack;
            int defense = Managers.I.Mob.HeroList[i].Stat.MyData.Defense;
            float criticalPercent = Managers.I.Mob.HeroList[i].Stat.MyData.CriticalPercent;
            float criticalDamage = Managers.I.Mob.HeroList[i].Stat.MyData.CriticalDamage;
            float criticalResist = Managers.I.Mob.HeroList[i].Stat.MyData.CriticalResist;
            float avoid = Managers.I.Mob.HeroList[i].Stat.MyData.Avoid;
            float accuracy = Managers.I.Mob.HeroList[i].Stat.MyData.Accuracy;

            DataList.AddField("Index", mobIndex);
            DataList.AddField("Rating", rating);
            DataList.AddField("Level", level);
            DataList.AddField("HP", hp);
            DataList.AddField("Attack", attack);
            DataList.AddField("Defense", defense);
            DataList.AddField("CriticalPercent", criticalPercent);
            DataList.AddField("CriticalDamage", criticalDamage);
            DataList.AddField("CriticalResist", criticalResist);
            DataList.AddField("Avoid", avoid);
            DataList.AddField("Accuracy", accuracy);

            //성장치
            UserManager.HeroInfo info = Managers.I.UserInfo.GetHero(mobAccountID);
            // Growth values are sent as ValueHP, ValueAttack and ValueDefense, separate from the
            // HP, Attack and Defense fields above.
            int Heart = info.Hp;
            int Attack = info.Attack;
            int Defense = info.Defense;

            DataList.AddField("MobAccountID", mobAccountID);
            DataList.AddField("ValueHP", Heart);
            DataList.AddField("ValueAttack", Attack);
            DataList.AddField("ValueDefense", Defense);

            stats.Add(DataList);
        }

        if (CFunc.isWebLog == true)
        {
            Debug.Log(sendData.ToString());
        }

        Emit("fromclient", sendData);
    }
    #endregion

    #region [계정연동] GameServer.js
    /// <summary>
    /// Arguments are positional: AccountID, current UserID, the new id, the login type saved in
    /// options, then the new SDK type. RecvChangeAccount handles the reply.
    /// </summary>
    public void SendChangeAccount(string id, EUtil.SDKType sdkType)
    {
        JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);
        sendData.AddField("pN", "changeaccount");

        JSONObject arg = new JSONObject(JSONObject.Type.ARRAY);
        sendData.AddField("arg", arg);
        arg.Add(Managers.I.UserInfo.AccountID);
        arg.Add(Managers.I.UserInfo.UserID);
        arg.Add(id);
        arg.Add((int)CFunc.GetOption().etcData.LoginType); //현재 로그인 타입
        arg.Add((int)sdkType); //새로운 로그인 타입

        Emit("fromclient", sendData);
    }

    /// <summary>
    /// The overlay is turned off first on every non-null reply, before success or failure is known.
    /// </summary>
    public void RecvChangeAccount(SocketIOEvent e)
    {
        if (e.data == null) return;

        CFunc.Loading(false);

        // On failure the platform session is signed out before the error popup is shown, so the
        // player is not left signed in through the new SDK.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            // 로그아웃 시도.
            PlatformUtil.SignOut();

            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Login, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()),
                (bool result) =>
                {
                });

            return;
        }


        // IsReConnect decides the branch: 1 asks the player to switch to the returned account, and
        // any other value just records the new link.
        bool todo = (int.Parse(e.data.GetField("IsReConnect").ToString()) == 1) ? true : false;

        // UserID and SDKType are read before branching because both branches, and the deferred
        // popup callback, store them.
        string newUserID = e.data.GetField("UserID").str;
        EUtil.SDKType newLoginType = (EUtil.SDKType)(int.Parse(e.data.GetField("SDKType").ToString()));

        //계정이 바꼈다.
        if (todo == true)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.Login, LangData.Get("Text_38"),  LangData.Get("Text_995"), (bool result) =>
            {
                // Open UI is closed and the NPC quest display hidden. The new UserID and login
                // type are stored and SaveEtc is called before the user and quest managers are
                // cleared and the LobbyLogin map is loaded, so the saved login type is already in
                // place when the next login starts.
                if (result == true)
                {
                    //함수실행
                    CFunc.ClearInit();
                    if (UIOption.GetActive() == true)
                    {
                        UIOption.SetActive(false);
                    }

                    //씬전환
                    //현재 퀘스트 진행중인거 끄기
                    UIManager _UICM = CFunc.GetUICM();
                    _UICM.AllClose();

                    UI _HUD = CFunc.GetHUDC();
                    _HUD.SetActiveNpcQuest(false);                    

                    Managers.I.UserInfo.UserID = newUserID;
                    CFunc.GetOption().etcData.LoginType = newLoginType;

                    CFunc.GetOption().SaveEtc();

                    Managers.I.UserInfo.ClearInit();
                    Managers.I.QuestMgr.ClearInit();

                    Managers.I.Stage.Next(EUtil.MapType.LobbyLogin, "LobbyLogin");
                }
                else
                {
                    // Declining signs out; none of the new account's values are stored.
                    PlatformUtil.SignOut();
                }
            });
        }
        //계정 연결 성공했다.
        else
        {
            // Link success: the id and login type are stored and saved; if the option UI is open,
            // SetLoginBtn refreshes its login button.
            Managers.I.UserInfo.UserID = newUserID;
            CFunc.GetOption().etcData.LoginType = newLoginType;
            CFunc.GetOption().SaveEtc();

            if (UIOption.GetActive() == true)
            {
                UIOption.GetInst().SetLoginBtn();
            }
        }
    }

    
    #endregion

    #region [유저 정보 보내기] GameServer.js

    /// <summary>
    /// Called from RevUserLogin and RevStartSetting. Arguments are the account id, the device UDID
    /// and the language option as an int. The overlay turned on here stays on through RevUserInfo
    /// and into SendHeroList.
    /// </summary>
    public void SendUserInfo(int AccountID)
    {
        CFunc.Loading(true);
        JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);
        sendData.AddField("pN", "userinfo");

        JSONObject arg = new JSONObject(JSONObject.Type.ARRAY);
        sendData.AddField("arg", arg);
        arg.Add(AccountID);
        arg.Add(PlatformUtil.GetUDID());
        arg.Add((int)CFunc.GetOption().gameOption.Language);

        Emit("fromclient", sendData);
    }

    /// <summary>
    /// Each response section is optional and is skipped when absent. Inventory is the only list
    /// cleared before it is filled; the other lists (league, dungeon, master, hero book, pieces,
    /// tutorials, piece dungeons) are appended to. Ends by requesting the hero list.
    /// </summary>
    public void RevUserInfo(SocketIOEvent e)
    {
        if (e.data == null) return;

        // Failure resets the title login UI, shows the mapped error and turns off the overlay;
        // nothing in UserInfo changes.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            UITitleLogin.ResetFirst();
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Login, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()),
                (bool result) =>
                {
                });
            CFunc.Loading(false);
            return;
        }

        if (CFunc.isWebLog == true)
        {
            Debug.Log("RevUserInfo received: " + e.name + " " + e.data);
        }

        JSONObject userinfo = e.data.GetField("userinfo");
        if (userinfo != null)
        {
            Managers.I.UserInfo.UserID = userinfo.GetField("UserID").str;
            Managers.I.UserInfo.NickName = userinfo.GetField("NickName").str;

            Managers.I.UserInfo.FConnect = userinfo.GetField("FConnect").str;
            Managers.I.UserInfo.LConnect = userinfo.GetField("LConnect").str;

            Managers.I.UserInfo.UserLevel = int.Parse(userinfo.GetField("UserLevel").ToString());
            // A level below 1 is only reported; the parsed value is kept.
            if (Managers.I.UserInfo.UserLevel < 1)
                Debug.LogError("User Level : " + Managers.I.UserInfo.UserLevel);

            Managers.I.UserInfo.Gold = int.Parse(userinfo.GetField("Gold").ToString());
            Managers.I.UserInfo.Exp = int.Parse(userinfo.GetField("Exp").ToString());
            Managers.I.UserInfo.Ohoo = int.Parse(userinfo.GetField("Ohoo").ToString());
            Managers.I.UserInfo.LastField = userinfo.GetField("LastField").str;
            Managers.I.UserInfo.AccountID = int.Parse(userinfo.GetField("AccountID").ToString());
            // LeaderSlot is not read from the reply; it is always reset to 0 here.
            Managers.I.UserInfo.LeaderSlot = 0;
            Managers.I.UserInfo.QuestNum = int.Parse(userinfo.GetField("QuestNum").ToString());
            Managers.I.UserInfo.Difficult = int.Parse(userinfo.GetField("Difficult").ToString());
            Managers.I.UserInfo.LeagueNum = int.Parse(userinfo.GetField("LeagueIndex").ToString());
            Managers.I.UserInfo.LeagueRanking = int.Parse(userinfo.GetField("LeagueRank").ToString());

            Managers.I.UserInfo.Nation = int.Parse(userinfo.GetField("Nation").ToString());
            Managers.I.UserInfo.IsGuild = (int.Parse(userinfo.GetField("IsGuild").ToString()) == 1);
            Managers.I.UserInfo.GuildIndex = int.Parse(userinfo.GetField("GuildIndex").ToString());

            Managers.I.UserInfo.ManufactureStone = int.Parse(userinfo.GetField("ManufactureStone").ToString());
            Managers.I.UserInfo.AllDungeonClearCount = int.Parse(userinfo.GetField("AllDungeonClearCount").ToString());
            Managers.I.UserInfo.IsAllDungeonClear = int.Parse(userinfo.GetField("IsAllDungeonClear").ToString());

            Managers.I.UserInfo.Tier = int.Parse(userinfo.GetField("Tier").ToString());
            Managers.I.UserInfo.TeamCost = int.Parse(userinfo.GetField("TeamCost").ToString());
            Managers.I.UserInfo.SelectMasterIndex = int.Parse(userinfo.GetField("SelectMasterIndex").ToString());

            Managers.I.UserInfo.ClearChapterIndex = int.Parse(userinfo.GetField("ClearChapterIndex").ToString());

            // -1 from the server means none, and it is stored as 0. Difficult and LeagueNum get
            // the same treatment after all sections are read.
            if (Managers.I.UserInfo.ClearChapterIndex == -1)
            {
                Managers.I.UserInfo.ClearChapterIndex = 0;
            }

            Managers.I.UserInfo.ClearDungeonIndex = int.Parse(userinfo.GetField("ClearDungeonIndex").ToString());

            if (Managers.I.UserInfo.ClearDungeonIndex == -1)
            {
                Managers.I.UserInfo.ClearDungeonIndex = 0;
            }

            Managers.I.UserInfo.EvolutionStoneBlue = int.Parse(userinfo.GetField("EvolutionStoneBlue").ToString());
            Managers.I.UserInfo.EvolutionStoneRed = int.Parse(userinfo.GetField("EvolutionStoneRed").ToString());
            Managers.I.UserInfo.EvolutionStoneOrange = int.Parse(userinfo.GetField("EvolutionStoneOrange").ToString());
            Managers.I.UserInfo.EvolutionStoneGreen = int.Parse(userinfo.GetField("EvolutionStoneGreen").ToString());
            Managers.I.UserInfo.EvolutionStoneGray = int.Parse(userinfo.GetField("EvolutionStoneGray").ToString());

            Managers.I.UserInfo.FriendShipPoint = int.Parse(userinfo.GetField("FriendShipPoint").ToString());
            Managers.I.UserInfo.ReputationPoint = int.Parse(userinfo.GetField("ReputationPoint").ToString());

            Managers.I.UserInfo.ClearTicket = int.Parse(userinfo.GetField("ClearTicket").ToString());
            Managers.I.UserInfo.RaidCoin = int.Parse(userinfo.GetField("RaidCoin").ToString());
            Managers.I.UserInfo.DuelCoin = int.Parse(userinfo.GetField("DuelCoin").ToString());
            Managers.I.UserInfo.DuelScore = int.Parse(userinfo.GetField("DuelScore").ToString());

            Managers.I.UserInfo.LikeCount = int.Parse(userinfo.GetField("LikeCount").ToString());


            //마스터 스킬포인트
            Managers.I.UserInfo.CurrentMasterSkillPoint = int.Parse(userinfo.GetField("CurrentMasterSkillPoint").ToString());
            Managers.I.UserInfo.MaxMasterSkillPoint = int.Parse(userinfo.GetField("MaxMasterSkillPoint").ToString());

            Managers.I.UserInfo.FirstMasterIndex = int.Parse(userinfo.GetField("FirstMasterIndex").ToString());


            Managers.I.UserInfo.CurrentHeroInvenCount = int.Parse(userinfo.GetField("HeroInvenCount").ToString());
        }

        JSONObject PvPInfo = e.data.GetField("PvPInfo");
        if (PvPInfo != false)
        {
            Managers.I.UserInfo.DuelRanking = int.Parse(PvPInfo.GetField("Ranking").ToString());
            Managers.I.UserInfo.IsDuelJoin = (int.Parse(PvPInfo.GetField("IsPvPJoin").ToString()) == 1);
        }

        JSONObject MonthlyOhoo = e.data.GetField("MonthlyOhoo");
        if (MonthlyOhoo != false)
        {
            Managers.I.UserInfo.MonthRemainTime = int.Parse(MonthlyOhoo.GetField("RemainTime").ToString());
        }

        //도전과제
        JSONObject achievementInfo = e.data.GetField("AchievementInfo");
        if (achievementInfo != null)
        {
            // Each entry is passed on with IsReward converted so that 1 gives true and anything
            // else gives false.
            for (int i = 0; i < achievementInfo.Count; i++)
            {
                int index = int.Parse(achievementInfo[i].GetField("AchievementIndex").ToString());
                int count = int.Parse(achievementInfo[i].GetField("Count").ToString());
                bool isReward = (int.Parse(achievementInfo[i].GetField("IsReward").ToString()) == 1);
                AchievementData.I.SetAchievementInfo(index, count, isReward);
            }
        }

        JSONObject ChannelInfo = e.data.GetField("ChannelInfo");
        if (ChannelInfo != false)
        {
            Managers.I.UserInfo.Lang = int.Parse(ChannelInfo.GetField("Language").ToString());
            Managers.I.UserInfo.ChannelNumber = int.Parse(ChannelInfo.GetField("ChannelNumber").ToString());
        }
      
        JSONObject captureinfo = e.data.GetField("captureinfo");
        if (captureinfo != null)
        {
        }

        JSONObject userleagueinfo = e.data.GetField("userleagueinfo");
        if (userleagueinfo != null)
        {
            for (int i = 0; i < userleagueinfo.Count; i++)
            {
                UserManager.LeagueDifficultInfo info = new UserManager.LeagueDifficultInfo();
                info.LeagueNum = 0; //오픈시 무조건 온리스트밖에없으니 그냥 0으로 밀어넣자
                info.Difficult = int.Parse(userleagueinfo[i].GetField("Difficult").ToString());
                info.LeagueRank = int.Parse(userleagueinfo[i].GetField("LeagueRank").ToString());
                                
                Managers.I.UserInfo._LeagueDifficultInfo.Add(info);               
            }
        }

        JSONObject dungeoninfo = e.data.GetField("dungeoninfo");
        if (dungeoninfo != null)
        {
            // One Dungeoninfo per entry, appended in server order; the int fields are stored as
            // received, without any conversion to bool.
            for (int i = 0; i < dungeoninfo.Count; i++)
            {
                UserManager.Dungeoninfo info = new UserManager.Dungeoninfo();
                info.ChapterIndex = int.Parse(dungeoninfo[i].GetField("ChapterIndex").ToString());
                info.DungeonIndex = int.Parse(dungeoninfo[i].GetField("DungeonIndex").ToString());
                info.ClearLevel = int.Parse( dungeoninfo[i].GetField("ClearLevel").ToString());
                info.IsChapterClear = int.Parse(dungeoninfo[i].GetField("IsChapterClear").ToString());
                info.IsChapterGetReward = int.Parse(dungeoninfo[i].GetField("IsChapterGetReward").ToString());
                info.DungeonRotateClearCount = int.Parse(dungeoninfo[i].GetField("DungeonRotateClearCount").ToString());
                info.DungeonRotateClearIndex = int.Parse(dungeoninfo[i].GetField("DungeonRotateClearIndex").ToString());


                Managers.I.UserInfo.Dungeoninfos.Add(info);

            }
        }

        //보유 마스터 인덱스 리스트
        JSONObject masterinfo = e.data.GetField("masterinfo");
        if (masterinfo != null)
        {
            for (int i = 0; i < masterinfo.Count; i++)
            {
                // Only the index of each owned master is kept.
                int MasterIndex = int.Parse(masterinfo[i].GetField("MasterIndex").ToString());

                Managers.I.UserInfo.MasterIndexs.Add(MasterIndex);
            }
        }


        //영웅백과
        JSONObject heroBook = e.data.GetField("HeroBook");
        if (heroBook != null)
        {
            for (int i = 0; i < heroBook.Count; i++)
            {
                UserManager.HeroBook info = new UserManager.HeroBook();
                info.MobIndex = int.Parse(heroBook[i].GetField("MobIndex").ToString());
                // "IsReword" is the key read from the reply, so it must match the server's
                // spelling. IsNew starts false for every loaded entry.
                info.IsReward = int.Parse(heroBook[i].GetField("IsReword").ToString());
                info.Is20Lv = int.Parse(heroBook[i].GetField("Is20Lv").ToString());
                info.IsNew = false;

                Managers.I.UserInfo.heroBook.Add(info);                
            }
        }

        //백과완성에 필요한 조각들
        JSONObject heroBookPiece = e.data.GetField("HeroPiece");
        if (heroBookPiece != null)
        {
            for (int i = 0; i < heroBookPiece.Count; i++)
            {
                UserManager.HeroBookPiece info = new UserManager.HeroBookPiece();
                info.MobIndex = int.Parse(heroBookPiece[i].GetField("MobIndex").ToString());
                info.Count = int.Parse(heroBookPiece[i].GetField("Count").ToString());

                Managers.I.UserInfo.heroBookPiece.Add(info);
            }
        }

        //행동력
        JSONObject actionPointInfo = e.data.GetField("ActionPoint");
        if (actionPointInfo != null)
        {
            // Only the first element is read. The remaining time is formatted by SecToFullTime and
            // pushed straight to the HUD's top bar.
            Managers.I.UserInfo.CurrentActionPoint = int.Parse(actionPointInfo[0].GetField("CurrentActionPoint").ToString());
            Managers.I.UserInfo.MaxActionPoint = int.Parse(actionPointInfo[0].GetField("MaxActionPoint").ToString());
            Managers.I.UserInfo.ActionPointRemainTime = int.Parse(actionPointInfo[0].GetField("RemainTime").ToString());
            CFunc.GetHUDC().TopInfos.SetActionPoint(CFunc.SecToFullTime(Managers.I.UserInfo.ActionPointRemainTime, 0));
        }

        if (Managers.I.UserInfo.Difficult == -1)
        {
            Managers.I.UserInfo.Difficult = 0;
        }

        // LeagueNum must be normalized before the LeagueRanking check, because that check passes
        // it to GetLeague. For example, LeagueNum -1 and LeagueRanking -1 become league 0 ranked
        // at GetLeague(0).totalRank.
        if (Managers.I.UserInfo.LeagueNum == -1)
        {
            Managers.I.UserInfo.LeagueNum = 0;
        }

        if (Managers.I.UserInfo.LeagueRanking == -1)
        {
            Managers.I.UserInfo.LeagueRanking = TournamentData.I.GetLeague(Managers.I.UserInfo.LeagueNum).totalRank;
        }

        // The inventory is rebuilt from scratch, so a repeated RevUserInfo does not duplicate
        // items.
        Managers.I.UserInfo.Inventory.Clear();

        JSONObject itemList = e.data.GetField("ItemList");
        if (itemList != null)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                Item item = new Item();
                item.ItemAccountID = int.Parse(itemList[i].GetField("SerialNumber").ToString());
                item.Index = int.Parse(itemList[i].GetField("ItemIndex").ToString());
                item.Category = (EUtil.ItemCategory)(int.Parse(itemList[i].GetField("Category").ToString()));
                item.Rating = (EUtil.ItemRating)(int.Parse(itemList[i].GetField("Rating").ToString()));
                item.Name = itemList[i].GetField("Name").str;
                item.IsEquip = int.Parse(itemList[i].GetField("IsEquip").ToString());

                //STAT 어빌리티 [주동작]
                int abilityIndex1 = int.Parse(itemList[i].GetField("StatAbilitySetIndex1").ToString());
                // -1 marks an empty slot. AbilityIndex is overwritten with the slot number: 0 and
                // 1 for the stat slots, 2 to 4 for the passive slots. So an item with only
                // StatAbilitySetIndex2 and PassiveAbilitySetIndex3 set holds entries tagged 1 and
                // 4.
                if (abilityIndex1 != -1)
                {
                    ItemAbilityData.AbilityInfo oriInfo = ItemAbilityData.I.GetAbility(abilityIndex1).Value;
                    ItemAbilityData.AbilityInfo cloneInfo = new ItemAbilityData.AbilityInfo();
                    cloneInfo = oriInfo;
                    cloneInfo.AbilityIndex = 0;
                    item.AbilitySets.Add(cloneInfo);
                }

                int abilityIndex2 = int.Parse(itemList[i].GetField("StatAbilitySetIndex2").ToString());
                if (abilityIndex2 != -1)
                {
                    ItemAbilityData.AbilityInfo oriInfo = ItemAbilityData.I.GetAbility(abilityIndex2).Value;
                    ItemAbilityData.AbilityInfo cloneInfo = new ItemAbilityData.AbilityInfo();
                    cloneInfo = oriInfo;
                    cloneInfo.AbilityIndex = 1;
                    item.AbilitySets.Add(cloneInfo);
                }


                //장비 패시브 정보
                int passiveabilityIndex1 = int.Parse(itemList[i].GetField("PassiveAbilitySetIndex1").ToString());
                if (passiveabilityIndex1 != -1)
                {
                    ItemAbilityData.AbilityInfo oriInfo = ItemAbilityData.I.GetAbility(passiveabilityIndex1).Value;
                    ItemAbilityData.AbilityInfo cloneInfo = new ItemAbilityData.AbilityInfo();
                    cloneInfo = oriInfo;
                    cloneInfo.AbilityIndex = 2;
                    item.PassiveAbilitySets.Add(cloneInfo);
                }

                int passiveabilityIndex2 = int.Parse(itemList[i].GetField("PassiveAbilitySetIndex2").ToString());
                if (passiveabilityIndex2 != -1)
                {
                    ItemAbilityData.AbilityInfo oriInfo = ItemAbilityData.I.GetAbility(passiveabilityIndex2).Value;
                    ItemAbilityData.AbilityInfo cloneInfo = new ItemAbilityData.AbilityInfo();
                    cloneInfo = oriInfo;
                    cloneInfo.AbilityIndex = 3;
                    item.PassiveAbilitySets.Add(cloneInfo);
                }

                int passiveabilityIndex3 = int.Parse(itemList[i].GetField("PassiveAbilitySetIndex3").ToString());
                if (passiveabilityIndex3 != -1)
                {
                    ItemAbilityData.AbilityInfo oriInfo = ItemAbilityData.I.GetAbility(passiveabilityIndex3).Value;
                    ItemAbilityData.AbilityInfo cloneInfo = new ItemAbilityData.AbilityInfo();
                    cloneInfo = oriInfo;
                    cloneInfo.AbilityIndex = 4;
                    item.PassiveAbilitySets.Add(cloneInfo);
                }

                Managers.I.UserInfo.Inventory.Add(item);
            }
        }

        JSONObject Tutorial = e.data.GetField("Tutorial");
        if (Tutorial != null)
        {
            // Reads Index_1 through Index_13 from the first element in order, so Tutorials[0]
            // holds Index_1. For a level-1 user that first entry is forced to 0, whatever the
            // server sent.
            for (int i = 1; i <= 13; ++i)
            {
                string strIndex = "Index_" + i.ToString();
                int index = int.Parse(Tutorial[0].GetField(strIndex).ToString());
                if (i == 1 && Managers.I.UserInfo.UserLevel == 1)
                    index = 0;

                Managers.I.UserInfo.Tutorials.Add(index);
            }
        }
        

        JSONObject DailyDungeonInfo = e.data.GetField("DailyDungeonInfo");
        if (DailyDungeonInfo != null)
        {
            // Daily dungeon limits come from a single object here, not an array.
            Managers.I.UserInfo.DailyMaxJoinCount = int.Parse(DailyDungeonInfo.GetField("MaxJoinCount").ToString());
            Managers.I.UserInfo.DailyJoinCount = int.Parse(DailyDungeonInfo.GetField("JoinCount").ToString());
            Managers.I.UserInfo.DailyDungeonVideoCount = int.Parse(DailyDungeonInfo.GetField("VideoCount").ToString());
        }

        JSONObject PieceDungeonInfo = e.data.GetField("PieceDungeonInfo");
        if (PieceDungeonInfo != null)
        {
            for (int i = 0; i < PieceDungeonInfo.Count; ++i)
            {
                // One PieceDungeonInfo per entry; the three clear flags are stored as the server's
                // ints.
                UserManager.PieceDungeonInfo info = new UserManager.PieceDungeonInfo();

                info.DungeonIndex = int.Parse(PieceDungeonInfo[i].GetField("DungeonIndex").ToString());
                info.MaxJoinCount = int.Parse(PieceDungeonInfo[i].GetField("MaxJoinCount").ToString());
                info.JoinCount = int.Parse(PieceDungeonInfo[i].GetField("JoinCount").ToString());
                info.IsEasyClear = int.Parse(PieceDungeonInfo[i].GetField("IsEasyClear").ToString());
                info.IsNormalClear = int.Parse(PieceDungeonInfo[i].GetField("IsNormalClear").ToString());
                info.IsHardClear = int.Parse(PieceDungeonInfo[i].GetField("IsHardClear").ToString());

                Managers.I.UserInfo.PDungeonInfo.Add(info);
            }
        }

        JSONObject RollBookInfo = e.data.GetField("RollBookInfo");
        if (RollBookInfo != null)
        {
            Managers.I.UserInfo.DailyEventDay = int.Parse(RollBookInfo.GetField("ConnectionCount").ToString());
            // The flag is inverted from the server value: IsGetGift 0 gives true and 1 gives
            // false.
            Managers.I.UserInfo.RecvDailyEventGift = (int.Parse(RollBookInfo.GetField("IsGetGift").ToString()) == 0) ? true : false;
        }


        // The login is logged to analytics with the nickname as label and the level as value,
        // after all state is loaded.
        Managers.I.Analytics.LogEvent("UserInfo", "GameIn", Managers.I.UserInfo.NickName, (long)Managers.I.UserInfo.UserLevel);

        // Next link in the chain; the loading overlay is still on at this point.
        SendHeroList();
    }

    #endregion

    #region [최초 세팅 정보] GameServer.js
    /// <summary>
    /// Packet "nickname". Arguments are positional: AccountID, Nation, SelectMasterIndex, the
    /// nickname, then the device language as an int. RevStartSetting handles the reply.
    /// </summary>
    public void SendStartSetting(string nickName, int Nation, int SelectMasterIndex)
    {
        CFunc.Loading(true);

        JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);
        sendData.AddField("pN", "nickname");

        JSONObject arg = new JSONObject(JSONObject.Type.ARRAY);
        sendData.AddField("arg", arg);
        arg.Add(Managers.I.UserInfo.AccountID);

        arg.Add(Nation);
        arg.Add(SelectMasterIndex);

        arg.Add(nickName);
        arg.Add((int)CFunc.GetDeviceLanguage());

        Emit("fromclient", sendData);
    }

    public void RevStartSetting(SocketIOEvent e)
    {
        if (e.data == null) return;

        // Code "106503" is tested before the generic non-zero test so it shows the Text_1243
        // message instead of the SetError text. Both failure branches reset UIStartSetting, so its
        // form can be sent again.
        if (e.data["e"].ToString().Equals("106503") == true)
        {
            UIStartSetting.ResetFirst();

            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_1243"),
                (bool result) =>
                {
                });
            CFunc.Loading(false);
            return;
        }

        if (e.data["e"].ToString().Equals("0") == false)
        {
            UIStartSetting.ResetFirst();

            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Login, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()),
                (bool result) =>
                {
                });
            CFunc.Loading(false);
            return;
        }

        if (CFunc.isWebLog == true)
        {
            Debug.Log("RevNickName received: " + e.name + " " + e.data);
        }

        // Only the nickname is taken from this reply. SendUserInfo then reloads the full user
        // state through RevUserInfo.
        Managers.I.UserInfo.NickName = e.data.GetField("Info").GetField("NickName").str;


        //유저 정보 받기
        SendUserInfo(Managers.I.UserInfo.AccountID);
    }
    #endregion

}
