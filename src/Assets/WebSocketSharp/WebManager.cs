/*
 * Sends hero transcendence, hero evolution and guild list, search, join and info requests to the
 * game server over Socket.IO, and applies the server's replies to local player, hero, item and
 * guild state. Each Send method builds an object whose "pN" names the server procedure and whose
 * "arg" array carries the caller's AccountID first, then positional parameters. It passes that
 * object to Emit and shows the loading indicator. Each matching Rev method stops on a non-"0"
 * error code with a popup, or else parses the reply into Managers.I.UserInfo or Managers.I.Guild,
 * refreshes any open UI and hides the loading indicator. Emit sends at once when connected;
 * otherwise a coroutine retries once a second and keeps count in the shared waitingTempTime field.
 */
#define AES

using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using SocketIO;
using System.Diagnostics;

public partial class WebManager : MonoBehaviour
{
    #region Mercenary 초월

    /// <summary>
    /// Sends arg [AccountID, MobAccountID0, MobAccountID1] under "transcendencehero".
    /// RevTranscendencehero is the counterpart that reads the result and turns the loading
    /// indicator back off.
    /// </summary>
    public void SendTranscendencehero(int MobAccountID0, int MobAccountID1)
    {
        // With CFunc.isTotalDebug set, nothing is sent and the loading indicator is never shown.
        if (CFunc.isTotalDebug)
            return;

        JSONObject SocketObj = new JSONObject(JSONObject.Type.OBJECT);
        // The server reads "arg" by position, so the order of the Add calls below is part of the
        // request format.
        SocketObj.AddField("pN", "transcendencehero");
        JSONObject SocketObjArg = new JSONObject(JSONObject.Type.ARRAY);
        SocketObj.AddField("arg", SocketObjArg);
        SocketObjArg.Add(Managers.I.UserInfo.AccountID);
        SocketObjArg.Add(MobAccountID0);
        SocketObjArg.Add(MobAccountID1);

        if (CFunc.isWebLog)
            UnityEngine.Debug.Log("SendTranscendencehero =>" + Managers.I.UserInfo.AccountID + "@" + MobAccountID0 + "@" + MobAccountID1);

        Emit("fromclient", SocketObj);

        // Loading is turned on after Emit. If Emit takes the reconnect path, the indicator stays
        // on while the retry coroutine waits.
        CFunc.Loading(true);
    }

    /// <summary>
    /// On success, the server reports the hero's new MaxLevel, the player's total Gold and any
    /// consumed items. These replace local values directly rather than being applied as deltas.
    /// </summary>
    public void RevTranscendencehero(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        if (CFunc.isWebLog)
            UnityEngine.Debug.Log("RevTranscendencehero =>" + e.data);

        // Any error code other than "0" shows the SetError text in a popup and returns before any
        // local state changes.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Capture, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            });

            CFunc.Loading(false);
            return;
        }

        // Only the first entry of "Info" is read. A missing field makes GetField return null and
        // the ToString call throws; non-integer text makes int.Parse throw. In both cases the
        // indicator stays on.
        int MobAccountID = int.Parse(e.data.GetField("Info")[0].GetField("MobAccountID").ToString());
        int MaxLv = int.Parse(e.data.GetField("Info")[0].GetField("MaxLevel").ToString());

        //Hero 셋팅
        UserManager.HeroInfo Hero = Managers.I.UserInfo.GetHero(MobAccountID);
        // The server's MaxLevel replaces the hero's local level cap.
        Hero.MaxLevel = MaxLv;

        //Gold 셋팅
        int Gold = int.Parse(e.data.GetField("Info")[0].GetField("Gold").ToString());
        // Gold is overwritten with the server's total, so any local gold change made while the
        // request was pending is discarded.
        Managers.I.UserInfo.Gold = Gold;

        //Return재료 삭제
        JSONObject SocketObjsub0 = e.data.GetField("DelItem");
        // "DelItem" is optional. When it is absent, no inventory items are removed. Otherwise each
        // entry's DelSerialNumber is deleted from the player's items.
        if (SocketObjsub0 != null)
        {
            int ReturnItemCount = SocketObjsub0.Count;
            for (int i = 0; i < ReturnItemCount; i++)
            {
                int DelSerialNumber = int.Parse(SocketObjsub0[i].GetField("DelSerialNumber").ToString());
                Managers.I.UserInfo.DeleteItem(DelSerialNumber);
            }
        }

        // The transcendence window is told about the result only when it is open; the state
        // changes above happen either way.
        if (UICardTranscendence.GetActive())
            UICardTranscendence.GetInst().TranscendenceResult(MobAccountID);

        // Refreshes the top HUD so the new Gold total is shown.
        CFunc.GetHUDC().TopInfos.SetValueUpdate();
        CFunc.Loading(false);
    }

    #endregion

    #region Mercenary 진화

    /// <summary>
    /// Sends arg [AccountID, MobAccountID] under "evolutionhero"; RevEvolution handles the outcome.
    /// </summary>
    public void SendEvolution(int MobAccountID)
    {
        if (CFunc.isTotalDebug)
            return;

        JSONObject SocketObj = new JSONObject(JSONObject.Type.OBJECT);
        SocketObj.AddField("pN", "evolutionhero");
        JSONObject SocketObjArg = new JSONObject(JSONObject.Type.ARRAY);
        SocketObj.AddField("arg", SocketObjArg);
        SocketObjArg.Add(Managers.I.UserInfo.AccountID);
        SocketObjArg.Add(MobAccountID);

        if (CFunc.isWebLog)
            UnityEngine.Debug.Log("SendEvolution =>" + Managers.I.UserInfo.AccountID + "@" + MobAccountID);

        Emit("fromclient", SocketObj);

        CFunc.Loading(true);
    }

    /// <summary>
    /// Applies an evolution in this order: remove the consumed hero, set gold and stone counts,
    /// build the new hero from MobData plus server data, remap the deck, add the hero, delete
    /// consumed items, then refresh the UI.
    /// </summary>
    public void RevEvolution(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        if (CFunc.isWebLog)
            UnityEngine.Debug.Log("RevEvolution =>" + e.data);

        if (e.data["e"].ToString().Equals("0") == false)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Capture, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            });

            CFunc.Loading(false);
            return;
        }

        //삭제할용병
        int MobAccountID = int.Parse(e.data.GetField("Info")[0].GetField("DelMobAccountID").ToString());
        Managers.I.UserInfo.DeleteHeros(MobAccountID);

        //Gold 셋팅
        int Gold = int.Parse(e.data.GetField("Info")[0].GetField("Gold").ToString());
        Managers.I.UserInfo.Gold = Gold;

        //EvolutionStone 셋팅
        int EvolutionStoneType = int.Parse(e.data.GetField("Info")[0].GetField("EvolutionStoneType").ToString());
        int EvolutionStone = int.Parse(e.data.GetField("Info")[0].GetField("EvolutionStone").ToString());

        // The stone type code picks which of the five stone counters receives the server's new
        // count. For example, type 202 with EvolutionStone 7 sets EvolutionStoneRed to 7. A code
        // not listed here leaves every counter unchanged.
        switch (EvolutionStoneType)
        {
            case 204: Managers.I.UserInfo.EvolutionStoneGreen = EvolutionStone; break;
            case 202: Managers.I.UserInfo.EvolutionStoneRed = EvolutionStone; break;
            case 205: Managers.I.UserInfo.EvolutionStoneGray = EvolutionStone; break;
            case 201: Managers.I.UserInfo.EvolutionStoneBlue = EvolutionStone; break;
            case 203: Managers.I.UserInfo.EvolutionStoneOrange = EvolutionStone; break;
        }

        //AddHero 셋팅
        UserManager.HeroInfo Hero = new UserManager.HeroInfo();
        Hero.MobAccountID = int.Parse(e.data.GetField("AddHero")[0].GetField("MobAccountID").ToString());
        Hero.AccountID = Managers.I.UserInfo.AccountID;
        Hero.MobLevel = 1;
        Hero.MaxLevel = EtcData.MonsterBasicMAXLevel;
        Hero.MobExp = 0;
        Hero.MobIndex = int.Parse(e.data.GetField("AddHero")[0].GetField("MobIndex").ToString());
        Hero.IsNew = true;
        // GetMobInfo returns a nullable value, and each .Value access below throws
        // InvalidOperationException if the index has no entry.
        MobData.MobInfo? MobInfo = MobData.I.GetMobInfo(Hero.MobIndex);
        Hero.Avoid = MobInfo.Value.Avoid;
        Hero.Accuracy = MobInfo.Value.Accuracy;
        Hero.Rating = MobInfo.Value.Rating;
        Hero.eProperty = MobInfo.Value.eProperty;
        Hero.LeaderSkillIndex = MobInfo.Value.LeaderSkillIndex;
        Hero.Cost = MobInfo.Value.Cost;
        Hero.totalValue = 0f;
        // Given the consumed hero's id and the new hero's id, so deck slots can move to the new
        // hero. This runs before AddHeros.
        Managers.I.UserInfo.SetRevolutionDeck(MobAccountID, Hero.MobAccountID);

        //패시브 추가
        int PassviecCount = 0;
        for (int i = 0; i < 4; i++)
        {
            if (MobInfo.Value.PassiveSkillIndexs[i] != -1 && PassviecCount < 4)
            {
                Hero.PassvieSkillIndexs[PassviecCount] = MobInfo.Value.PassiveSkillIndexs[i];
                PassviecCount++;
            }
        }
        // Each server-rolled passive that is not -1 goes into the next free slot. Its position
        // therefore depends on how many base passives were valid.
        int TempSkillIndex = int.Parse(e.data.GetField("AddHero")[0].GetField("PassiveSkillA").ToString());
        if (TempSkillIndex != -1)
        {
            Hero.PassvieSkillIndexs[PassviecCount] = TempSkillIndex;
            PassviecCount++;
        }
        TempSkillIndex = int.Parse(e.data.GetField("AddHero")[0].GetField("PassiveSkillB").ToString());
        if (TempSkillIndex != -1)
        {
            Hero.PassvieSkillIndexs[PassviecCount] = TempSkillIndex;
            PassviecCount++;
        }
        TempSkillIndex = int.Parse(e.data.GetField("AddHero")[0].GetField("PassiveSkillC").ToString());
        if (TempSkillIndex != -1)
        {
            Hero.PassvieSkillIndexs[PassviecCount] = TempSkillIndex;
            PassviecCount++;
        }
        TempSkillIndex = int.Parse(e.data.GetField("AddHero")[0].GetField("PassiveSkillD").ToString());
        if (TempSkillIndex != -1)
        {
            Hero.PassvieSkillIndexs[PassviecCount] = TempSkillIndex;
            PassviecCount++;
        }

        // The hero is added only after its passives are filled, so the stored hero already carries
        // its full skill list.
        Managers.I.UserInfo.AddHeros(Hero, false);
        
        //Return재료 삭제
        JSONObject SocketObjsub0 = e.data.GetField("DelItem");
        if (SocketObjsub0 != null)
        {
            int ReturnItemCount = SocketObjsub0.Count;
            for (int i = 0; i < ReturnItemCount; i++)
            {
                int DelSerialNumber = int.Parse(SocketObjsub0[i].GetField("DelSerialNumber").ToString());
                Managers.I.UserInfo.DeleteItem(DelSerialNumber);
            }
        }
        // When the evolution window is open, the hero is fetched again from UserInfo by its new id
        // and shown in the info popup in Evolution mode.
        if (UICardEvolution.GetActive())
        {
            UserManager.HeroInfo t = Managers.I.UserInfo.GetHero(Hero.MobAccountID);
            UIPopupInfo2.SetActive(true, UICardList.SlotState.Evolution, t, true);
        }
        CFunc.GetHUDC().TopInfos.SetValueUpdate();
        CFunc.Loading(false);
    }

    #endregion

    #region Emit

    /// <summary>
    /// Every request in this file passes through here. When CFunc.isConnecting is true, the packet
    /// goes out at once; otherwise it is held by a retry coroutine until the connection returns.
    /// </summary>
    void Emit(string ev, JSONObject data)
    {
        if (CFunc.isConnecting)
        {
            socket.Emit(ev, data);
        }
        else
        {
            StartCoroutine(ReConnectAfterEmit(ev, data));
        }
    }

    /// <summary>
    /// Each pass shows the network overlay if needed, waits one second, then checks the connection
    /// again. If still disconnected, it increments waitingTempTime and schedules another pass,
    /// until the counter reaches waitingTime. For example, with waitingTime 10 and the counter at
    /// 0, ten passes increment it and the eleventh shows the quit popup, about eleven seconds
    /// later. The counter is shared by all pending packets and is not reset here, so several
    /// packets waiting at once reach the limit sooner.
    /// </summary>
    IEnumerator ReConnectAfterEmit(string ev, JSONObject data)
    {
        if (CFunc.isConnecting == false)
        {
            if (UINetLoading.GetActive() == false)
                UINetLoading.SetActive(true);
        }

        // The one-second pause that spaces out connection checks.
        yield return new WaitForSeconds(1f);

        if (CFunc.isConnecting == false)
        {
            if (waitingTempTime >= waitingTime)
            {
                UnityEngine.Debug.Log("Game Quit!!! =>" + waitingTempTime);
                PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.NetworkError, LangData.Get("Text_536"), LangData.Get("Text_537"), (bool result) =>
                {
                    // Only a confirmed choice disposes the process's thread objects and kills the
                    // process. Declining closes the popup, and since this coroutine has already
                    // ended, the held packet is not sent.
                    if (result)
                    {
                        foreach (ProcessThread thread in Process.GetCurrentProcess().Threads)
                        {
                            thread.Dispose();
                        }

                        Process.GetCurrentProcess().Kill();
                    }
                });

                // Ends this retry chain so no further attempt is scheduled.
                yield break;
            }
            else
                waitingTempTime++;
        }
        else
        {
            if (UINetLoading.GetActive())
                UINetLoading.SetActive(false);

            // The held packet is sent first and SendReconnect is called after it. The overlay has
            // already been hidden before either call.
            socket.Emit(ev, data);
            SendReconnect();
            yield break;
        }

        // Each retry starts a new coroutine rather than looping, so every held packet has its own
        // chain carrying its own ev and data.
        StartCoroutine(ReConnectAfterEmit(ev, data));
    }

    #endregion

    #region 용병단명예의전당

    /// <summary>
    /// Sends arg [AccountID, (int)eType] under "getguildlist". RevGuildList reads the reply's
    /// "type" field to choose which screen to open.
    /// </summary>
    public void SendGuildList(EUtil.GetGuildListType eType)
    {
        if (CFunc.isTotalDebug)
            return;

        JSONObject SocketObj = new JSONObject(JSONObject.Type.OBJECT);
        SocketObj.AddField("pN", "getguildlist");
        JSONObject SocketObjArg = new JSONObject(JSONObject.Type.ARRAY);
        SocketObj.AddField("arg", SocketObjArg);
        SocketObjArg.Add(Managers.I.UserInfo.AccountID);
        SocketObjArg.Add((int)eType);

        if (CFunc.isWebLog)
            UnityEngine.Debug.Log("SendGuildList !!!!");

        Emit("fromclient", SocketObj);

        CFunc.Loading(true);
    }
    public void RevGuildList(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        if (CFunc.isWebLog)
            UnityEngine.Debug.Log("RevGuildList =>" + e.data);

        if (e.data["e"].ToString().Equals("0") == false)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Capture, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            });

            CFunc.Loading(false);
            return;
        }

        // The cached guild list is cleared first, so it holds only this reply's guilds even when
        // "d" is missing.
        Managers.I.Guild.ClearGuild();
        int iListType = int.Parse(e.data.GetField("type").ToString());
        EUtil.GetGuildListType eType = (EUtil.GetGuildListType)iListType;

        // "d" holds one row per guild. Text fields are read with .str and numbers with int.Parse
        // of the JSON text. Each row becomes a GuildInfo in Guilds.
        if (e.data.GetField("d") != null)
        {
            int count = e.data.GetField("d").Count;

            for (int i = 0; i < count; i++)
            {
                GuildManager.GuildInfo buffGuildInfo = new GuildManager.GuildInfo
                {
                    Index = int.Parse(e.data.GetField("d")[i].GetField("Index").ToString()),//#길드 Index
                    Name = e.data.GetField("d")[i].GetField("Name").str,//#길드 이름
                    MarkA = int.Parse(e.data.GetField("d")[i].GetField("MarkA").ToString()),//#길드 엠블럼
                    MarkB = int.Parse(e.data.GetField("d")[i].GetField("MarkB").ToString()),//#길드 엠블럼
                    Nation = int.Parse(e.data.GetField("d")[i].GetField("Nation").ToString()),//#국적
                    Level = int.Parse(e.data.GetField("d")[i].GetField("Level").ToString()),//#길드 레벨
                    CurrentUser = int.Parse(e.data.GetField("d")[i].GetField("CurrentUser").ToString()),//#길드 멤버 수
                    MaxUser = int.Parse(e.data.GetField("d")[i].GetField("MaxUser").ToString()),//#최대 멤버 수
                    JoinConditionType = (GuildManager.JoinType)(int.Parse(e.data.GetField("d")[i].GetField("JoinConditionType").ToString())),//#가입 조건 타입(0:자유 가입 1.조건부 가입)
                    JoinCondition = int.Parse(e.data.GetField("d")[i].GetField("JoinCondition").ToString()),//#조건부 가입 차수
                    BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(e.data.GetField("d")[i].GetField("BeforeSeasonLeague").ToString())),//#전시즌리그
                    BeforeSeasonRank = int.Parse(e.data.GetField("d")[i].GetField("BeforeSeasonRank").ToString()),//#전시즌리그 순위
                    BeforeSeasonScore = int.Parse(e.data.GetField("d")[i].GetField("BeforeSeasonScore").ToString()),//#전시즌 리더십
                    NationWarScore = int.Parse(e.data.GetField("d")[i].GetField("NationWarScore").ToString()),//#국가 전쟁 점수
                    Note = e.data.GetField("d")[i].GetField("Note").str,//#길드 공지사항
                    CreateTime = e.data.GetField("d")[i].GetField("CreateTime").str,//#길드 생성 일시
                    MasterAccountID = int.Parse(e.data.GetField("d")[i].GetField("MasterAccountID").ToString()),//#길마 AccountID
                    League = (GuildManager.LeagueType)(int.Parse(e.data.GetField("d")[i].GetField("League").ToString())),//#현재시즌리그
                    CurrentRank = int.Parse(e.data.GetField("d")[i].GetField("CurrentRank").ToString()),//#현재시즌리그 순위
                    BeforeRank = int.Parse(e.data.GetField("d")[i].GetField("BeforeRank").ToString()),//#이전순위
                    WarWinCount = int.Parse(e.data.GetField("d")[i].GetField("WarWinCount").ToString()),//#전쟁 승
                    WarLoseCount = int.Parse(e.data.GetField("d")[i].GetField("WarLoseCount").ToString()),//#전쟁 패
                    WarWinScore = int.Parse(e.data.GetField("d")[i].GetField("WarWinScore").ToString()),//#시즌전쟁 승리 점수
                    GuildPower = int.Parse(e.data.GetField("d")[i].GetField("GuildPower").ToString()),//#길드 전력
                }
                ;
                Managers.I.Guild.Guilds.Add(buffGuildInfo);
            }
        }

        // "dd" holds member rows. Each row is attached to the guild found by its GuildIndex, which
        // relies on that guild having been added from "d" above. CurrentSeasonLeague is always set
        // to LeagueType.One rather than read from the reply.
        if (e.data.GetField("dd") != null)
        {
            int count = e.data.GetField("dd").Count;

            for (int i = 0; i < count; i++)
            {
                GuildManager.GuildUserInfo buffGuildUserInfo = new GuildManager.GuildUserInfo
                {
                    AccountID = int.Parse(e.data.GetField("dd")[i].GetField("AccountID").ToString()),//#AccountID
                    GuildIndex = int.Parse(e.data.GetField("dd")[i].GetField("GuildIndex").ToString()),//#길드 Index
                    Nation = int.Parse(e.data.GetField("dd")[i].GetField("Nation").ToString()),//#국적
                    Grade = (GuildManager.GuildMyPosition)(int.Parse(e.data.GetField("dd")[i].GetField("Grade").ToString())),//#길드내 직급
                    Level = int.Parse(e.data.GetField("dd")[i].GetField("Level").ToString()),//#사용자 레벨
                    TotalWin = int.Parse(e.data.GetField("dd")[i].GetField("TotalWin").ToString()),//#총 승리
                    TotalLose = int.Parse(e.data.GetField("dd")[i].GetField("TotalLose").ToString()),//#총 패배
                    Contribution = int.Parse(e.data.GetField("dd")[i].GetField("Contribution").ToString()),//#길드 기여도
                    NickName = e.data.GetField("dd")[i].GetField("NickName").str,//#닉네임
                    JoinTime = e.data.GetField("dd")[i].GetField("JoinTime").str,//#가입 일시
                    CurrentSeasonLeague = GuildManager.LeagueType.One,//현재 시즌 리그
                    IsNew = int.Parse(e.data.GetField("dd")[i].GetField("IsNew").ToString()),//가입승인여뷰
                    Tier = int.Parse(e.data.GetField("dd")[i].GetField("Tier").ToString()),//#서버계급
                    PrivateScore = int.Parse(e.data.GetField("dd")[i].GetField("PrivateScore").ToString()),//#시즌 리그 점수
                }
                ;
                Managers.I.Guild.GetGuild(buffGuildUserInfo.GuildIndex)._guildUsers.Add(buffGuildUserInfo);
            }
        }

        // Recommend opens the guild list screen and Ranking opens the ranking screen. Refresh only
        // redraws the list if it is already open. Any other type just hides the loading indicator.
        switch (eType)
        {
            case EUtil.GetGuildListType.Recommend:
                CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildList, EUtil.MainUIMode.TopMenu);
                break;

            case EUtil.GetGuildListType.Refresh:
                if (UIGuildlist.GetActive())
                    UIGuildlist.GetInst().DefaultlistRefrash();
                break;

            case EUtil.GetGuildListType.Ranking:
                CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildRankingList, EUtil.MainUIMode.TopMenu);
                break;

            default:
                break;
        }
        CFunc.Loading(false);
    }

    /// <summary>
    /// The filter values sent after the name are read from Managers.I.Guild, so they must be set
    /// there before calling. The argument order is AccountID, name, league type, guild power,
    /// trophy, join type, isJoin, then eType.
    /// </summary>
    public void SendSearchguild(string gName, EUtil.GetGuildListType eType)
    {
        if (CFunc.isTotalDebug)
            return;

        JSONObject SocketObj = new JSONObject(JSONObject.Type.OBJECT);
        SocketObj.AddField("pN", "searchguild");
        JSONObject SocketObjArg = new JSONObject(JSONObject.Type.ARRAY);
        SocketObj.AddField("arg", SocketObjArg);
        SocketObjArg.Add(Managers.I.UserInfo.AccountID);
        SocketObjArg.Add(gName);
        SocketObjArg.Add((int)Managers.I.Guild.lType);
        SocketObjArg.Add(Managers.I.Guild.GuildPower);
        SocketObjArg.Add(Managers.I.Guild.Trophy);
        SocketObjArg.Add((int)Managers.I.Guild.jType);
        SocketObjArg.Add(Managers.I.Guild.isJoin);
        SocketObjArg.Add((int)eType);

        if (CFunc.isWebLog)
            UnityEngine.Debug.Log("SendSearchguild !!!!");

        Emit("fromclient", SocketObj);

        CFunc.Loading(true);
    }

    public void RevSearchguild(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        if (CFunc.isWebLog)
            UnityEngine.Debug.Log("RevSearchguild =>" + e.data);

        if (e.data["e"].ToString().Equals("0") == false)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Capture, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            });

            CFunc.Loading(false);
            return;
        }
        // Search results go to a separate SearchGuilds collection, leaving the Guilds list from
        // RevGuildList intact.
        Managers.I.Guild.ClearSearchGuild();
        int iListType = int.Parse(e.data.GetField("type").ToString());
        EUtil.GetGuildListType eType = (EUtil.GetGuildListType)iListType;
        if (e.data.GetField("d") != null)
        {
            int count = e.data.GetField("d").Count;
            for (int i = 0; i < count; i++)
            {
                GuildManager.GuildInfo buffGuildInfo = new GuildManager.GuildInfo
                {
                    Index = int.Parse(e.data.GetField("d")[i].GetField("Index").ToString()),//#길드 Index
                    Name = e.data.GetField("d")[i].GetField("Name").str,//#길드 이름
                    MarkA = int.Parse(e.data.GetField("d")[i].GetField("MarkA").ToString()),//#길드 엠블럼
                    MarkB = int.Parse(e.data.GetField("d")[i].GetField("MarkB").ToString()),//#길드 엠블럼
                    Nation = int.Parse(e.data.GetField("d")[i].GetField("Nation").ToString()),//#국적
                    Level = int.Parse(e.data.GetField("d")[i].GetField("Level").ToString()),//#길드 레벨
                    CurrentUser = int.Parse(e.data.GetField("d")[i].GetField("CurrentUser").ToString()),//#길드 멤버 수
                    MaxUser = int.Parse(e.data.GetField("d")[i].GetField("MaxUser").ToString()),//#최대 멤버 수
                    JoinConditionType = (GuildManager.JoinType)(int.Parse(e.data.GetField("d")[i].GetField("JoinConditionType").ToString())),//#가입 조건 타입(0:자유 가입 1.조건부 가입)
                    JoinCondition = int.Parse(e.data.GetField("d")[i].GetField("JoinCondition").ToString()),//#조건부 가입 차수
                    BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(e.data.GetField("d")[i].GetField("BeforeSeasonLeague").ToString())),//#전시즌리그
                    BeforeSeasonRank = int.Parse(e.data.GetField("d")[i].GetField("BeforeSeasonRank").ToString()),//#전시즌리그 순위
                    BeforeSeasonScore = int.Parse(e.data.GetField("d")[i].GetField("BeforeSeasonScore").ToString()),//#전시즌 리더십
                    NationWarScore = int.Parse(e.data.GetField("d")[i].GetField("NationWarScore").ToString()),//#국가 전쟁 점수
                    Note = e.data.GetField("d")[i].GetField("Note").str,//#길드 공지사항
                    CreateTime = e.data.GetField("d")[i].GetField("CreateTime").str,//#길드 생성 일시
                    MasterAccountID = int.Parse(e.data.GetField("d")[i].GetField("MasterAccountID").ToString()),//#길마 AccountID
                    League = (GuildManager.LeagueType)(int.Parse(e.data.GetField("d")[i].GetField("League").ToString())),//#현재시즌리그
                    CurrentRank = int.Parse(e.data.GetField("d")[i].GetField("CurrentRank").ToString()),//#현재시즌리그 순위
                    BeforeRank = int.Parse(e.data.GetField("d")[i].GetField("BeforeRank").ToString()),//#이전순위
                    WarWinCount = int.Parse(e.data.GetField("d")[i].GetField("WarWinCount").ToString()),//#전쟁 승
                    WarLoseCount = int.Parse(e.data.GetField("d")[i].GetField("WarLoseCount").ToString()),//#전쟁 패
                    WarWinScore = int.Parse(e.data.GetField("d")[i].GetField("WarWinScore").ToString()),//#시즌전쟁 승리 점수
                    GuildPower = int.Parse(e.data.GetField("d")[i].GetField("GuildPower").ToString()),//#길드 전력
                }
                ;
                Managers.I.Guild.SearchGuilds.Add(buffGuildInfo);
            }
        }

        if (e.data.GetField("dd") != null)
        {
            int count = e.data.GetField("dd").Count;

            for (int i = 0; i < count; i++)
            {
                GuildManager.GuildUserInfo buffGuildUserInfo = new GuildManager.GuildUserInfo
                {
                    AccountID = int.Parse(e.data.GetField("dd")[i].GetField("AccountID").ToString()),//#AccountID
                    GuildIndex = int.Parse(e.data.GetField("dd")[i].GetField("GuildIndex").ToString()),//#길드 Index
                    Nation = int.Parse(e.data.GetField("dd")[i].GetField("Nation").ToString()),//#국적
                    Grade = (GuildManager.GuildMyPosition)(int.Parse(e.data.GetField("dd")[i].GetField("Grade").ToString())),//#길드내 직급
                    Level = int.Parse(e.data.GetField("dd")[i].GetField("Level").ToString()),//#사용자 레벨
                    TotalWin = int.Parse(e.data.GetField("dd")[i].GetField("TotalWin").ToString()),//#총 승리
                    TotalLose = int.Parse(e.data.GetField("dd")[i].GetField("TotalLose").ToString()),//#총 패배
                    Contribution = int.Parse(e.data.GetField("dd")[i].GetField("Contribution").ToString()),//#길드 기여도
                    NickName = e.data.GetField("dd")[i].GetField("NickName").str,//#닉네임
                    JoinTime = e.data.GetField("dd")[i].GetField("JoinTime").str,//#가입 일시
                    IsNew = int.Parse(e.data.GetField("dd")[i].GetField("IsNew").ToString()),//가입승인여뷰
                    Tier = int.Parse(e.data.GetField("dd")[i].GetField("Tier").ToString()),//#서버계급
                    PrivateScore = int.Parse(e.data.GetField("dd")[i].GetField("PrivateScore").ToString()),//#시즌 리그 점수
                    CurrentSeasonLeague = GuildManager.LeagueType.One,//현재 시즌 리그
                };
                // Members are matched to guilds through GetSearchGuild, so they attach only to
                // guilds added from this reply's "d".
                Managers.I.Guild.GetSearchGuild(buffGuildUserInfo.GuildIndex)._guildUsers.Add(buffGuildUserInfo);
            }
        }
        switch (eType)
        {
            case EUtil.GetGuildListType.Recommend:
                CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildList, EUtil.MainUIMode.TopMenu);
                break;
            // Reserch passes the results to the guild list window's sBtnResult.
            case EUtil.GetGuildListType.Reserch:
                UIGuildlist.GetInst().sBtnResult();
                break;
            default:
                break;
        }
        CFunc.Loading(false);
    }

    /// <summary>
    /// Sends arg [AccountID, guildIndex] under "joinguild"; RevJoinguild decides between immediate
    /// membership and a pending application.
    /// </summary>
    public void SendJoinguild(int guildIndex)
    {
        if (CFunc.isTotalDebug)
            return;

        JSONObject SocketObj = new JSONObject(JSONObject.Type.OBJECT);
        SocketObj.AddField("pN", "joinguild");
        JSONObject SocketObjArg = new JSONObject(JSONObject.Type.ARRAY);
        SocketObj.AddField("arg", SocketObjArg);
        SocketObjArg.Add(Managers.I.UserInfo.AccountID);
        SocketObjArg.Add(guildIndex);

        if (CFunc.isWebLog)
            UnityEngine.Debug.Log("SendJoinguild !!!!");

        Emit("fromclient", SocketObj);

        CFunc.Loading(true);
    }

    public void RevJoinguild(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        if (CFunc.isWebLog)
            UnityEngine.Debug.Log("RevJoinguild =>" + e.data);

        if (e.data["e"].ToString().Equals("0") == false)
        {
            // Join errors use the GuildJoin popup id instead of Capture.
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            });

            CFunc.Loading(false);
            return;
        }
        // Only the first "d" entry is read. When "d" is absent, the handler just hides the loading
        // indicator.
        if (e.data.GetField("d") != null)
        {
            int Result = int.Parse(e.data.GetField("d")[0].GetField("result").ToString());

            int GuildIndex = int.Parse(e.data.GetField("d")[0].GetField("guildindex").ToString());
            GuildManager.JoinType GuildJoinType = (GuildManager.JoinType)(int.Parse(e.data.GetField("d")[0].GetField("joinconditiontype").ToString()));

            // For free-join guilds, the player is a member at once. The full guild info is
            // requested, IsGuild and GuildIndex are set, and confirming the popup closes all menus
            // and opens the guild main screen.
            if (GuildJoinType == GuildManager.JoinType.Free) 
            {
                this.SendGetguildinfo(GuildIndex, 1);
                Managers.I.UserInfo.IsGuild = true;
                Managers.I.UserInfo.GuildIndex = GuildIndex;
                PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, "길드가입", "축하합니다.\n 길드에 가입되셨습니다.", (bool result) => 
                { 
                    CFunc.GetUICM().AllClose(UIManager.CloseMenuType.None);
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildMain, EUtil.MainUIMode.TopMenu);
                });
            }
            else if(GuildJoinType == GuildManager.JoinType.Accept) 
            {
                Managers.I.UserInfo.GuildIndex = GuildIndex;
                PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, "길드가입", "길드에 가입 신청되었습니다\n승인을 기다리는 동안 다른\n게임용소를 즐기십시오.", (bool result) => { });

                CFunc.Loading(false);
                return;    
            }
        }
        CFunc.Loading(false);
    }

    /// <summary>
    /// Sends arg [AccountID, guildIndex, itype] under "getguildinfo". RevJoinguild calls this with
    /// itype 1 right after a free join.
    /// </summary>
    public void SendGetguildinfo(int guildIndex, int itype)
    {
        if (CFunc.isTotalDebug)
            return;
        // Loading is turned on before the packet is built, so it is already showing while Emit
        // runs.
        CFunc.Loading(true);

        JSONObject SocketObj = new JSONObject(JSONObject.Type.OBJECT);
        SocketObj.AddField("pN", "getguildinfo");
        JSONObject SocketObjArg = new JSONObject(JSONObject.Type.ARRAY);
        SocketObj.AddField("arg", SocketObjArg);
        SocketObjArg.Add(Managers.I.UserInfo.AccountID);
        SocketObjArg.Add(guildIndex);
        SocketObjArg.Add(itype);

        if(CFunc.isWebLog)
            UnityEngine.Debug.Log("SendGetguildinfo !!!!");

        Emit("fromclient",SocketObj);

        CFunc.Loading(true);
    }
    #endregion
}
