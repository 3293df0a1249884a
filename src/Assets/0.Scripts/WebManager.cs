/*
 * Builds guild-war and deck-info requests for the socket server and applies its replies to the
 * guild and user state held in Managers. Every Send method puts a packet name under pN and a
 * positional argument array under arg, always led by the caller's account ID, then emits the
 * object on the fromclient event. Most Send methods also raise the loading indicator. Each Recv
 * handler ignores events without data and treats any e value other than "0" as a failure, showing
 * an error popup; otherwise it parses the reply rows into Managers.I.Guild or UserInfo.
 * RecvGauildWarInfo and RecvGuildWarUserInfo both merge battle data through SetBattleGuildUserInfo
 * and then request the war state log, while RecvStartAttackGuild chains into SendOtherDeckInfo.
 */
using System;
using UnityEngine;
using SocketIO;

public partial class WebManager : MonoBehaviour
{
    /// <summary>
    /// Asks the server for the current war matchup. The arguments are positional, the account ID
    /// and then the player's own guild index, so MyGuild must already be loaded. The loading
    /// indicator stays up until RecvGauildWarInfo clears it, which happens on every path except a
    /// null payload.
    /// </summary>
    public void SendGuildWarInfo()
    {
        JSONObject jsonObj = new JSONObject(JSONObject.Type.OBJECT);
        jsonObj.AddField("pN", "guildwarinfo");

        JSONObject jsonArg = new JSONObject(JSONObject.Type.ARRAY);
        jsonObj.AddField("arg", jsonArg);
        jsonArg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        jsonArg.Add(SingletonMono<Managers>.I.Guild.MyGuild.Index);
        if (CFunc.isWebLog)
            Debug.Log("SendGuildWardInfo !!!!");

        // Every request in this class goes out on the same fromclient event, and only the pN
        // string tells them apart.
        this.Emit("fromclient", jsonObj);

        CFunc.Loading(true);
    }

    /// <summary>
    /// Handles the war-info reply in a fixed order. It rebuilds EnemyGuild and its member list,
    /// merges the per-member battle fields, and sorts the enemy members. It then refreshes an open
    /// battle screen or switches to the guild battle lobby, and finally requests the war state log.
    /// </summary>
    public void RecvGauildWarInfo(SocketIOEvent e)
    {
        // A null payload returns before Loading(false), so the indicator raised by
        // SendGuildWarInfo stays up on this path.
        if (e.data == null)
            return;

        if (CFunc.isWebLog)
            Debug.Log("RecvGauildWardInfo =>" + e.data.ToString());

        // The error code is compared in its string form. Only "0" counts as success. Any other
        // code shows a popup whose body comes from CFunc.SetError, and the popup's callback is
        // empty, so dismissing it triggers nothing further.
        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) => { }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }

        //상대 길드 정보. ( 공격 대상 길드. )
        JSONObject enemyGuild = e.data.GetField("enemyguild");
        if (enemyGuild != null)
        {
            // Each array row assigns a fresh GuildInfo to EnemyGuild, so when the array holds
            // several rows, the values of the last row remain. With one row, the enemy guild is
            // simply rebuilt from that row.
            for (int i = 0; i < enemyGuild.Count; i++)
            {
                SingletonMono<Managers>.I.Guild.EnemyGuild = new GuildManager.GuildInfo();
                GuildManager.GuildInfo info = SingletonMono<Managers>.I.Guild.EnemyGuild;

                // Numeric fields are read by passing the JSON node's text through int.Parse, while
                // text fields such as Name use .str instead.
                info.Index = int.Parse(enemyGuild[i].GetField("Index").ToString());
                info.Name = enemyGuild[i].GetField("Name").str;
                info.MarkA = int.Parse(enemyGuild[i].GetField("MarkA").ToString());
                info.MarkB = int.Parse(enemyGuild[i].GetField("MarkB").ToString());
                info.Nation = int.Parse(enemyGuild[i].GetField("Nation").ToString());
                info.Level = int.Parse(enemyGuild[i].GetField("Level").ToString());

                info.CurrentUser = int.Parse(enemyGuild[i].GetField("CurrentUser").ToString());
                info.MaxUser = int.Parse(enemyGuild[i].GetField("MaxUser").ToString());
                // Enum fields are cast straight from the parsed integer, so the server's numbering
                // must line up with the JoinType and LeagueType values.
                info.JoinConditionType = (GuildManager.JoinType)(int.Parse(enemyGuild[i].GetField("JoinConditionType").ToString()));
                info.JoinCondition = int.Parse(enemyGuild[i].GetField("JoinCondition").ToString());

                info.BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(enemyGuild[i].GetField("BeforeSeasonLeague").ToString()));
                info.BeforeSeasonRank = int.Parse(enemyGuild[i].GetField("BeforeSeasonRank").ToString());
                info.BeforeSeasonScore = int.Parse(enemyGuild[i].GetField("BeforeSeasonScore").ToString());
                info.NationWarScore = int.Parse(enemyGuild[i].GetField("NationWarScore").ToString());


                info.Note = enemyGuild[i].GetField("Note").str;
                info.CreateTime = enemyGuild[i].GetField("CreateTime").str;

                info.League = (GuildManager.LeagueType)(int.Parse(enemyGuild[i].GetField("League").ToString()));
                info.CurrentRank = int.Parse(enemyGuild[i].GetField("CurrentRank").ToString());
                info.BeforeRank = int.Parse(enemyGuild[i].GetField("BeforeRank").ToString());
                info.WarWinCount = int.Parse(enemyGuild[i].GetField("WarWinCount").ToString());
                info.WarWinScore = int.Parse(enemyGuild[i].GetField("WarWinScore").ToString());
                info.GuildPower = int.Parse(enemyGuild[i].GetField("GuildPower").ToString());
                info.MasterAccountID = int.Parse(enemyGuild[i].GetField("MasterAccountID").ToString());
            }
        }

        //상대 길드원 정보.
        JSONObject enemyGuildUser = e.data.GetField("enemyguilduser");
        if (enemyGuildUser != null)
        {
            // Each member row becomes a new GuildUserInfo appended to whatever EnemyGuild
            // currently is. That is why this block runs after the guild block above.
            for (int i = 0; i < enemyGuildUser.Count; i++)
            {
                GuildManager.GuildUserInfo u = new GuildManager.GuildUserInfo();
                u.AccountID = int.Parse(enemyGuildUser[i].GetField("AccountID").ToString());
                u.GuildIndex = int.Parse(enemyGuildUser[i].GetField("GuildIndex").ToString());
                u.Nation = int.Parse(enemyGuildUser[i].GetField("Nation").ToString());
                u.Grade = (GuildManager.GuildMyPosition)(int.Parse(enemyGuildUser[i].GetField("Grade").ToString()));
                u.Level = int.Parse(enemyGuildUser[i].GetField("Level").ToString());
                u.TotalWin = int.Parse(enemyGuildUser[i].GetField("TotalWin").ToString());
                u.TotalLose = int.Parse(enemyGuildUser[i].GetField("TotalLose").ToString());
                u.Contribution = int.Parse(enemyGuildUser[i].GetField("Contribution").ToString());
                u.NickName = enemyGuildUser[i].GetField("NickName").str;
                u.JoinTime = enemyGuildUser[i].GetField("JoinTime").str;
                u.IsNew = int.Parse(enemyGuildUser[i].GetField("IsNew").ToString());
                u.Tier = int.Parse(enemyGuildUser[i].GetField("Tier").ToString());
                u.PrivateScore = int.Parse(enemyGuildUser[i].GetField("PrivateScore").ToString());
                SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers.Add(u);
            }
        }

        // The battle merge matches rows by AccountID against the members already in the list. It
        // therefore has to run after the enemy member list is built, or the enemy rows would find
        // no match and change nothing.
        SetBattleGuildUserInfo(e);
        // Called only after the merge, so the enemy members it works on already carry the freshly
        // received battle info.
        SingletonMono<Managers>.I.Guild.EnemyGuild.SortUserInfoAtBlindIndex();

        // An open battle screen is refreshed in place. Otherwise the client switches to the
        // LobbyGuildBattle stage on a black background.
        if (UIGuildBattle.GetActive())
        {
            UIGuildBattle.GetInst().RefreshBattleInfos();
        }
        else
        {
            SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.LobbyGuildBattle, "LobbyGuildBattle", EUtil.BGType.Black);
        }

        // SendStateGuildWar raises the loading indicator itself, and the Loading(false) on the
        // next line runs right after it, so the indicator is lowered while the state reply is
        // still pending.
        int lastStateIndex = SingletonMono<Managers>.I.Guild.GetLastBattleStateIndex();
        SingletonMono<Managers>.I.Web.SendStateGuildWar(lastStateIndex);
        CFunc.Loading(false);
    }

    /// <summary>
    /// Uses the same request layout as SendGuildWarInfo but asks only for per-member battle data.
    /// Unlike the other requests here, it does not raise the loading indicator.
    /// </summary>
    public void SendGuildWarUserInfo()
    {
        JSONObject jsonObj = new JSONObject(JSONObject.Type.OBJECT);
        jsonObj.AddField("pN", "guildwaruserinfo");

        JSONObject jsonArg = new JSONObject(JSONObject.Type.ARRAY);
        jsonObj.AddField("arg", jsonArg);
        jsonArg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        jsonArg.Add(SingletonMono<Managers>.I.Guild.MyGuild.Index);
        if (CFunc.isWebLog)
            Debug.Log("SendGuildWarUserInfo !!!!");

        this.Emit("fromclient", jsonObj);
    }

    /// <summary>
    /// Unlike RecvGauildWarInfo, this handler leaves EnemyGuild and its member list as they are and
    /// only overwrites battle fields. EnemyGuild must therefore already hold its members from an
    /// earlier war-info reply, or the enemy rows will match nobody.
    /// </summary>
    public void RecvGuildWarUserInfo(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        if (CFunc.isWebLog)
            Debug.Log("RecvGuildWarUserInfo =>" + e.data.ToString());

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) => { }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }

        SetBattleGuildUserInfo(e);

        SingletonMono<Managers>.I.Guild.EnemyGuild.SortUserInfoAtBlindIndex();

        if (UIGuildBattle.GetActive())
        {
            UIGuildBattle.GetInst().RefreshBattleInfos();
        }
        else
        {
            SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.LobbyGuildBattle, "LobbyGuildBattle", EUtil.BGType.Black);
        }

        int lastStateIndex = SingletonMono<Managers>.I.Guild.GetLastBattleStateIndex();
        SingletonMono<Managers>.I.Web.SendStateGuildWar(lastStateIndex);
        CFunc.Loading(false);
    }

    /// <summary>
    /// Merges up to six optional sections of a reply into the guild state: battle info for each
    /// side's members, the war score, reward gold, and first-win and first-attack info. Each
    /// section is skipped when it is absent, so a reply may carry any subset.
    /// </summary>
    void SetBattleGuildUserInfo(SocketIOEvent e)
    {
        JSONObject myGuildUser = e.data.GetField("mywaruserinfo");
        if (myGuildUser != null)
        {
            // For each row, every member of MyGuild is scanned for the same AccountID. Rows for
            // accounts that are not in the local list change nothing, and if an ID appears twice
            // locally, both entries are updated.
            for (int i = 0; i < myGuildUser.Count; i++)
            {

                int accountID = int.Parse(myGuildUser[i].GetField("AccountID").ToString());
                for (int x = 0; x < SingletonMono<Managers>.I.Guild.MyGuild._guildUsers.Count; x++)
                {
                    // On a match, every battle field is overwritten. Integer flags become true
                    // only when the value is exactly 1, so 0, -1 or 2 all read as false.
                    if (accountID == SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].AccountID)
                    {
                        //내 길드원의 정보를 업데이트
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.IsCanJoinBattle = int.Parse(myGuildUser[i].GetField("IsJoinWar").ToString()) == 1 ? true : false;
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.IsPlayingAttackBattle = int.Parse(myGuildUser[i].GetField("IsWarOfAttack").ToString()) == 1 ? true : false;
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.IsPlayingDefenseBattle = int.Parse(myGuildUser[i].GetField("IsWarOfDefense").ToString()) == 1 ? true : false;
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.CanAttackCount = int.Parse(myGuildUser[i].GetField("AttackCount").ToString());
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.WinOfAttackCount = int.Parse(myGuildUser[i].GetField("WinOfAttack").ToString());
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.LoseOfAttackCount = int.Parse(myGuildUser[i].GetField("LoseOfAttack").ToString());
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.WinOfDefenseCount = int.Parse(myGuildUser[i].GetField("WinOfDefense").ToString());
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.LoseOfDefenseCount = int.Parse(myGuildUser[i].GetField("LoseOfDefense").ToString());
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.BlindIndex = int.Parse(myGuildUser[i].GetField("BlindIndex").ToString());
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.TargetAccountID = int.Parse(myGuildUser[i].GetField("TargetAccountID").ToString());
                        // The server's SelectMasterIndex field is stored as MasterIndex.
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.MasterIndex = int.Parse(myGuildUser[i].GetField("SelectMasterIndex").ToString());
                        // The two attack result slots pair an ID with the Result flag of the same
                        // number, AttackResultID1 with Result1 and AttackResultID2 with Result2.
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.AttackResultID1 = int.Parse(myGuildUser[i].GetField("AttackResultID1").ToString());
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.AttackResultID2 = int.Parse(myGuildUser[i].GetField("AttackResultID2").ToString());
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.AttackResultWin1 = int.Parse(myGuildUser[i].GetField("Result1").ToString()) == 1 ? true : false;
                        SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[x].BattleInfo.AttackResultWin2 = int.Parse(myGuildUser[i].GetField("Result2").ToString()) == 1 ? true : false;
                    }
                }
            }
        }

        JSONObject enemyGuildUser = e.data.GetField("enemywaruserinfo");
        if (enemyGuildUser != null)
        {
            // This is the same merge for the enemy side. Rows only update members already loaded
            // into EnemyGuild._guildUsers, which is why both reply handlers build or keep that
            // list before calling here.
            for (int i = 0; i < enemyGuildUser.Count; i++)
            {
                int accountID = int.Parse(enemyGuildUser[i].GetField("AccountID").ToString());
                for (int x = 0; x < SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers.Count; x++)
                {
                    // The same exactly-1 rule turns IsJoinWar, IsWarOfAttack, IsWarOfDefense,
                    // Result1 and Result2 into booleans for enemy members.
                    if (accountID == SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].AccountID)
                    {
                        //상대 길드원의 정보를 업데이트
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.IsCanJoinBattle = int.Parse(enemyGuildUser[i].GetField("IsJoinWar").ToString()) == 1 ? true : false;
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.IsPlayingAttackBattle = int.Parse(enemyGuildUser[i].GetField("IsWarOfAttack").ToString()) == 1 ? true : false;
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.IsPlayingDefenseBattle = int.Parse(enemyGuildUser[i].GetField("IsWarOfDefense").ToString()) == 1 ? true : false;
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.CanAttackCount = int.Parse(enemyGuildUser[i].GetField("AttackCount").ToString());
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.WinOfAttackCount = int.Parse(enemyGuildUser[i].GetField("WinOfAttack").ToString());
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.LoseOfAttackCount = int.Parse(enemyGuildUser[i].GetField("LoseOfAttack").ToString());
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.WinOfDefenseCount = int.Parse(enemyGuildUser[i].GetField("WinOfDefense").ToString());
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.LoseOfDefenseCount = int.Parse(enemyGuildUser[i].GetField("LoseOfDefense").ToString());
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.BlindIndex = int.Parse(enemyGuildUser[i].GetField("BlindIndex").ToString());
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.TargetAccountID = int.Parse(enemyGuildUser[i].GetField("TargetAccountID").ToString());
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.MasterIndex = int.Parse(enemyGuildUser[i].GetField("SelectMasterIndex").ToString());
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.AttackResultID1 = int.Parse(enemyGuildUser[i].GetField("AttackResultID1").ToString());
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.AttackResultID2 = int.Parse(enemyGuildUser[i].GetField("AttackResultID2").ToString());
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.AttackResultWin1 = int.Parse(enemyGuildUser[i].GetField("Result1").ToString()) == 1 ? true : false;
                        SingletonMono<Managers>.I.Guild.EnemyGuild._guildUsers[x].BattleInfo.AttackResultWin2 = int.Parse(enemyGuildUser[i].GetField("Result2").ToString()) == 1 ? true : false;
                    }
                }
            }
        }

        JSONObject score = e.data.GetField("score");
        if (score != null)
        {
            // Every row overwrites both scores, so the last row wins. With a single row holding
            // MyScore 3 and EnemyScore 5, MyGuild.BattleScore becomes 3 and EnemyGuild.BattleScore
            // becomes 5.
            for (int i = 0; i < score.Count; i++)
            {
                SingletonMono<Managers>.I.Guild.MyGuild.BattleScore = int.Parse(score[i].GetField("MyScore").ToString());
                SingletonMono<Managers>.I.Guild.EnemyGuild.BattleScore = int.Parse(score[i].GetField("EnemyScore").ToString());
            }
        }

        JSONObject guildgold = e.data.GetField("guildgold");
        if (guildgold != null)
        {
            // Only the first element is read, and any further rows are ignored.
            SingletonMono<Managers>.I.Guild.MyGuild.BattleRewardGold = int.Parse(guildgold[0].GetField("MyGuildGold").ToString());
            SingletonMono<Managers>.I.Guild.EnemyGuild.BattleRewardGold = int.Parse(guildgold[0].GetField("EnemyGuildGold").ToString());
        }

        JSONObject firstinfo = e.data.GetField("firstinfo");
        if (firstinfo != null)
        {
            // The fields are split by prefix: FirstWin and FirstAttack go to MyGuild, and the
            // Enemy-prefixed pair goes to EnemyGuild.
            SingletonMono<Managers>.I.Guild.MyGuild.FirstWinOfAttacker = int.Parse(firstinfo[0].GetField("FirstWin").ToString());
            SingletonMono<Managers>.I.Guild.MyGuild.FirstBattleAttacker = int.Parse(firstinfo[0].GetField("FirstAttack").ToString());
            SingletonMono<Managers>.I.Guild.EnemyGuild.FirstWinOfAttacker = int.Parse(firstinfo[0].GetField("EnemyFirstWin").ToString());
            SingletonMono<Managers>.I.Guild.EnemyGuild.FirstBattleAttacker = int.Parse(firstinfo[0].GetField("EnemyFirstAttack").ToString());
        }

        // The indicator is cleared here, and both calling handlers clear it again afterwards.
        CFunc.Loading(false);
    }

    /// <summary>
    /// Sends edited guild settings. After the account ID and own guild index, the positional order
    /// is MarkA, MarkB, the join type as its integer value, JoinPoint, and then the note text.
    /// </summary>
    public void SendChangeguildinfo(int MarkA, int MarkB, GuildManager.JoinType jType, int JoinPoint, string note)
    {
        JSONObject jsonObj = new JSONObject(JSONObject.Type.OBJECT);
        jsonObj.AddField("pN", "changeguildinfo");

        JSONObject jsonArg = new JSONObject(JSONObject.Type.ARRAY);
        jsonObj.AddField("arg", jsonArg);
        jsonArg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        jsonArg.Add(SingletonMono<Managers>.I.Guild.MyGuild.Index);
        jsonArg.Add(MarkA);
        jsonArg.Add(MarkB);
        jsonArg.Add((int)jType);
        jsonArg.Add(JoinPoint);
        jsonArg.Add(note);
        if (CFunc.isWebLog)
            Debug.Log("SendChangeguildinfo !!!!");

        this.Emit("fromclient", jsonObj);

        CFunc.Loading(true);
    }

    /// <summary>
    /// On success, this only tells an open UIGuildMgr to run SaveResult. No guild fields are
    /// written here, and if that window is closed, nothing beyond clearing the indicator happens.
    /// </summary>
    public void RevChangeguildinfo(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        if (CFunc.isWebLog)
            Debug.Log("RevChangeguildinfo =>" + e.data.ToString());

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) => { }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }

        if (UIGuildMgr.GetActive())
        {
            UIGuildMgr.GetInst().SaveResult();
        }

        CFunc.Loading(false);
    }

    /// <summary>
    /// The arguments are sent as target account and then target guild, the reverse of the parameter
    /// order, so callers and the server must agree on this positional layout.
    /// </summary>
    public void SendStartAttackGuild(int TargetGuildIndex, int TargetAccountID)
    {
        JSONObject jsonObj = new JSONObject(JSONObject.Type.OBJECT);
        jsonObj.AddField("pN", "startattackguild");

        JSONObject jsonArg = new JSONObject(JSONObject.Type.ARRAY);
        jsonObj.AddField("arg", jsonArg);
        jsonArg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        jsonArg.Add(SingletonMono<Managers>.I.Guild.MyGuild.Index);
        jsonArg.Add(TargetAccountID);
        jsonArg.Add(TargetGuildIndex);
        if (CFunc.isWebLog)
            Debug.Log("SendStartAttackGuild !!!!");

        this.Emit("fromclient", jsonObj);
        CFunc.Loading(true);
    }
    public void RecvStartAttackGuild(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        if (CFunc.isWebLog)
            Debug.Log("RecvStartAttackGuild =>" + e.data.ToString());

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) => { }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }

        // A successful reply carries the target's account ID in the first result row. That ID is
        // used to request the target's deck with the GuildBattleInfo type, and that request raises
        // the loading indicator just before Loading(false) below lowers it.
        int TargetAccountID = int.Parse(e.data.GetField("result")[0].GetField("TargetAccountID").ToString());
        SendOtherDeckInfo(TargetAccountID, EUtil.ReqUserInfoType.GuildBattleInfo);

        CFunc.Loading(false);
    }

    /// <summary>
    /// Reports a finished attack. The positional order is account ID, own guild index, target
    /// account, target guild, and then the battle result as its integer value.
    /// </summary>
    public void SendEndAttackGuild(int TargetAccountId, int TargetGuildIndex, EUtil.BattleResult result)
    {
        JSONObject jsonObj = new JSONObject(JSONObject.Type.OBJECT);
        jsonObj.AddField("pN", "endattackguild");

        JSONObject jsonArg = new JSONObject(JSONObject.Type.ARRAY);
        jsonObj.AddField("arg", jsonArg);
        jsonArg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        jsonArg.Add(SingletonMono<Managers>.I.Guild.MyGuild.Index);
        jsonArg.Add(TargetAccountId);
        jsonArg.Add(TargetGuildIndex);
        jsonArg.Add((int)result);
        if (CFunc.isWebLog)
            Debug.Log("SendEndAttackGuild !!!!");

        this.Emit("fromclient", jsonObj);

        CFunc.Loading(true);
    }

    public void RecvEndAttackGuild(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        if (CFunc.isWebLog)
            Debug.Log("RecvEndAttackGuild =>" + e.data.ToString());

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool r) => { }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }

        // If the result section is absent, no reward is granted and no popup is shown, and only
        // the indicator is cleared.
        JSONObject result = e.data.GetField("result");
        if (result != null)
        {
            int winGuildIndex = int.Parse(result[0].GetField("WinGuildIndex").ToString());
            // RewardType selects which optional section is read: heroinfo for Hero and iteminfo
            // for Item. Any other value grants nothing locally but still reaches the result popup,
            // with a null hero and a null item.
            EUtil.GuildBattleReward reward = (EUtil.GuildBattleReward)(int.Parse(result[0].GetField("RewardType").ToString()));
            UserManager.HeroInfo rewardHero = null;
            Item rewardItem = null;
            if (reward == EUtil.GuildBattleReward.Hero)
            {
                JSONObject heroinfo = e.data.GetField("heroinfo");
                if (heroinfo != null)
                {
                    // The reward hero takes avoid, accuracy, rating, property, leader skill and
                    // cost from the MobData template for MobIndex. It is then set to level 1, zero
                    // experience and the basic max level, marked new, and owned by the current
                    // account.
                    rewardHero = new UserManager.HeroInfo();
                    rewardHero.MobAccountID = int.Parse(heroinfo[0].GetField("MobAccountID").ToString());
                    rewardHero.MobIndex = int.Parse(heroinfo[0].GetField("MobIndex").ToString());

                    var hero = MobData.I.GetMobInfo(rewardHero.MobIndex);
                    rewardHero.Avoid = hero.Value.Avoid;
                    rewardHero.Accuracy = hero.Value.Accuracy;
                    rewardHero.Rating = hero.Value.Rating;
                    rewardHero.eProperty = hero.Value.eProperty;
                    rewardHero.LeaderSkillIndex = hero.Value.LeaderSkillIndex;
                    rewardHero.Cost = hero.Value.Cost;

                    rewardHero.AccountID = SingletonMono<Managers>.I.UserInfo.AccountID;
                    rewardHero.MobLevel = 1;
                    rewardHero.MaxLevel = EtcData.MonsterBasicMAXLevel;
                    rewardHero.MobExp = 0;
                    rewardHero.IsNew = true;

                    // w compacts the template's four passive slots and skips -1 entries. For
                    // example, a template of [5, -1, 7, -1] writes 5 to slot 0 and 7 to slot 1,
                    // leaving w at 2 for the passives that follow.
                    int w = 0;
                    for (int i = 0; i < 4; i++)
                    {
                        if (hero.Value.PassiveSkillIndexs[i] != -1 && w < 4)
                        {
                            rewardHero.PassvieSkillIndexs[w] = hero.Value.PassiveSkillIndexs[i];
                            w++;
                        }
                    }

                    // Passives from the reply are written from slot w onward, each one only when
                    // it is not -1, and each write advances w.
                    int passive = int.Parse(heroinfo[0].GetField("PassiveSkillA").ToString());
                    if (passive != -1)
                    {
                        rewardHero.PassvieSkillIndexs[w] = passive;
                        w++;
                    }

                    passive = int.Parse(heroinfo[0].GetField("PassiveSkillB").ToString());
                    if (passive != -1)
                    {
                        rewardHero.PassvieSkillIndexs[w] = passive;
                        w++;
                    }

                    passive = int.Parse(heroinfo[0].GetField("PassiveSkillB").ToString());
                    if (passive != -1)
                    {
                        rewardHero.PassvieSkillIndexs[w] = passive;
                        w++;
                    }

                    passive = int.Parse(heroinfo[0].GetField("PassiveSkillB").ToString());
                    if (passive != -1)
                    {
                        rewardHero.PassvieSkillIndexs[w] = passive;
                        w++;
                    }

                    // totalValue is set to 0 instead of being taken from the template before the
                    // hero is handed to AddHeros.
                    rewardHero.totalValue = 0.0f;
                    SingletonMono<Managers>.I.UserInfo.AddHeros(rewardHero, false);
                }
            }
            else if (reward == EUtil.GuildBattleReward.Item)
            {
                JSONObject iteminfo = e.data.GetField("iteminfo");
                if (iteminfo != null)
                {
                    rewardItem = new Item();
                    // The server's SerialNumber becomes the item's ItemAccountID, and IsEquip is
                    // kept as the raw integer.
                    rewardItem.ItemAccountID = int.Parse(iteminfo[0].GetField("SerialNumber").ToString());
                    rewardItem.Index = int.Parse(iteminfo[0].GetField("ItemIndex").ToString());
                    rewardItem.Category = (EUtil.ItemCategory)(int.Parse(iteminfo[0].GetField("Category").ToString()));
                    rewardItem.Rating = (EUtil.ItemRating)(int.Parse(iteminfo[0].GetField("Rating").ToString()));
                    rewardItem.Name = iteminfo[0].GetField("Name").str;
                    rewardItem.IsEquip = int.Parse(iteminfo[0].GetField("IsEquip").ToString());

                    // Ability slots are numbered by position, not by how many were added: the stat
                    // sets get 0 and 1, and the passive sets get 2 to 4. For example,
                    // StatAbilitySetIndex1 = -1 and StatAbilitySetIndex2 = 12 leave AbilitySets
                    // with one entry whose AbilityIndex is 1.
                    int statIndex1 = int.Parse(iteminfo[0].GetField("StatAbilitySetIndex1").ToString());
                    if (statIndex1 != -1)
                    {
                        // The ability template comes from ItemAbilityData for the given index, and
                        // only its AbilityIndex is changed before it is added.
                        var ab1 = ItemAbilityData.I.GetAbility(statIndex1).Value;
                        ItemAbilityData.AbilityInfo a1 = new ItemAbilityData.AbilityInfo();
                        a1 = ab1;
                        a1.AbilityIndex = 0;
                        rewardItem.AbilitySets.Add(a1);
                    }

                    int statIndex2 = int.Parse(iteminfo[0].GetField("StatAbilitySetIndex2").ToString());
                    if (statIndex2 != -1)
                    {
                        var ab2 = ItemAbilityData.I.GetAbility(statIndex2).Value;
                        ItemAbilityData.AbilityInfo a2 = new ItemAbilityData.AbilityInfo();
                        a2 = ab2;
                        a2.AbilityIndex = 1;
                        rewardItem.AbilitySets.Add(a2);
                    }

                    // Passive sets follow the same pattern into PassiveAbilitySets, each skipped
                    // when its index is -1.
                    int pIndex1 = int.Parse(iteminfo[0].GetField("PassiveAbilitySetIndex1").ToString());
                    if (pIndex1 != -1)
                    {
                        var pb1 = ItemAbilityData.I.GetAbility(pIndex1).Value;
                        ItemAbilityData.AbilityInfo p1 = new ItemAbilityData.AbilityInfo();
                        p1 = pb1;
                        p1.AbilityIndex = 2;
                        rewardItem.PassiveAbilitySets.Add(p1);
                    }

                    int pIndex2 = int.Parse(iteminfo[0].GetField("PassiveAbilitySetIndex2").ToString());
                    if (pIndex2 != -1)
                    {
                        var pb2 = ItemAbilityData.I.GetAbility(pIndex2).Value;
                        ItemAbilityData.AbilityInfo p2 = new ItemAbilityData.AbilityInfo();
                        p2 = pb2;
                        p2.AbilityIndex = 3;
                        rewardItem.PassiveAbilitySets.Add(p2);
                    }

                    int pIndex3 = int.Parse(iteminfo[0].GetField("PassiveAbilitySetIndex3").ToString());
                    if (pIndex3 != -1)
                    {
                        var pb3 = ItemAbilityData.I.GetAbility(pIndex3).Value;
                        ItemAbilityData.AbilityInfo p3 = new ItemAbilityData.AbilityInfo();
                        p3 = pb3;
                        p3.AbilityIndex = 4;
                        rewardItem.PassiveAbilitySets.Add(p3);
                    }

                    // The item is added to the inventory before any popup is shown, so it is
                    // granted even when no result popup appears.
                    SingletonMono<Managers>.I.UserInfo.Inventory.Add(rewardItem);
                }
            }

            // The result popup appears only when UIGuildBattle is not active. isWin is true only
            // when the reported winning guild index equals the player's own guild index.
            if (!UIGuildBattle.GetActive())
            {
                bool isWin = (winGuildIndex == SingletonMono<Managers>.I.Guild.MyGuild.Index);
                UIBattleResult.SetActive(true, isWin, reward, rewardHero, rewardItem);
            }
        }

        CFunc.Loading(false);
    }

    /// <summary>
    /// Requests war state entries. Both war-info handlers supply lastStateIndex from
    /// GetLastBattleStateIndex, and it is sent after the account ID and own guild index.
    /// </summary>
    public void SendStateGuildWar(int lastStateIndex)
    {
        JSONObject jsonObj = new JSONObject(JSONObject.Type.OBJECT);
        jsonObj.AddField("pN", "stateguildwar");

        JSONObject jsonArg = new JSONObject(JSONObject.Type.ARRAY);
        jsonObj.AddField("arg", jsonArg);
        jsonArg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        jsonArg.Add(SingletonMono<Managers>.I.Guild.MyGuild.Index);
        jsonArg.Add(lastStateIndex);
        if (CFunc.isWebLog)
            Debug.Log("SendStateGuildWar !!!!");

        this.Emit("fromclient", jsonObj);
        CFunc.Loading(true);
    }

    /// <summary>
    /// Parses the war state log. A null payload returns without lowering the indicator raised by
    /// the request.
    /// </summary>
    public void RecvStateGuildWar(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        if (CFunc.isWebLog)
            Debug.Log("RecvStateGuildWar =>" + e.data.ToString());

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) => { }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }

        JSONObject stateInfo = e.data.GetField("stateinfo");
        if (stateInfo != null)
        {
            // Each row is appended to Guild.BattleState and the list is not cleared here, so
            // successive replies add to it.
            for (int i = 0; i < stateInfo.Count; i++)
            {
                GuildManager.GuildBattleState state = new GuildManager.GuildBattleState();
                state.index = int.Parse(stateInfo[i].GetField("StateIndex").ToString());
                state.attackGuildIndex = int.Parse(stateInfo[i].GetField("AttackGuildIndex").ToString());
                state.attackUserNick = stateInfo[i].GetField("AttackNickName").str;
                state.defenseGuildIndex = int.Parse(stateInfo[i].GetField("DefenseGuildIndex").ToString());
                state.defenseUserNick = stateInfo[i].GetField("DefenseNickName").str;
                state.winGuildIndex = int.Parse(stateInfo[i].GetField("WinGuildIndex").ToString());
                // The server's EndTime text is kept as the state's time string without parsing.
                state.time = stateInfo[i].GetField("EndTime").str;
                SingletonMono<Managers>.I.Guild.BattleState.Add(state);
            }
        }

        CFunc.Loading(false);
    }

    /// <summary>
    /// Has the same shape as SendOtherDeckInfo but identifies the target by a Facebook ID string
    /// instead of an account number. The request type is sent as an integer, and deck defaults to
    /// 0.
    /// </summary>
    public void SendFBOtherDeckInfo(string FacebookID, EUtil.ReqUserInfoType type, int deck = 0)
    {
        JSONObject jsonObj = new JSONObject(JSONObject.Type.OBJECT);
        jsonObj.AddField("pN", "otherdeckinfo_facebook");

        JSONObject jsonArg = new JSONObject(JSONObject.Type.ARRAY);
        jsonObj.AddField("arg", jsonArg);
        jsonArg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        jsonArg.Add(FacebookID);
        jsonArg.Add((int)type);
        jsonArg.Add(deck);
        if (CFunc.isWebLog)
            Debug.Log("SendFBOtherDeckInfo !!!!");

        this.Emit("fromclient", jsonObj);
        CFunc.Loading(true);
    }

    /// <summary>
    /// RecvStartAttackGuild calls this with ReqUserInfoType.GuildBattleInfo and the default deck 0.
    /// The arguments are the caller's account, the target account, the type as an integer, and then
    /// the deck number.
    /// </summary>
    public void SendOtherDeckInfo(int TargetAccountID, EUtil.ReqUserInfoType type, int deck = 0)
    {
        JSONObject jsonObj = new JSONObject(JSONObject.Type.OBJECT);
        jsonObj.AddField("pN", "otherdeckinfo");

        JSONObject jsonArg = new JSONObject(JSONObject.Type.ARRAY);
        jsonObj.AddField("arg", jsonArg);
        jsonArg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        jsonArg.Add(TargetAccountID);
        jsonArg.Add((int)type);
        jsonArg.Add(deck);
        if (CFunc.isWebLog)
            Debug.Log("SendOtherDeckInfo !!!!");

        this.Emit("fromclient", jsonObj);
        CFunc.Loading(true);
    }
}
