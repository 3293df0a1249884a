/*
 * Carries guild requests and replies, plus the daily event schedule, over a Socket.IO connection
 * as one part of the partial WebManager. Each Send method builds a JSON object with a "pN" request
 * name and a positional "arg" array, emits it on "fromclient" and turns the loading indicator on.
 * The matching Rev or Recv handler checks the "e" result code and shows an error popup on anything
 * but "0". On success it copies the "d", "dd" and "ddd" arrays into state on the Managers
 * singleton (MyGuild, TempGuild, TempUsers, RankingGuilds, UserInfo, DailyEvents), refreshes
 * whichever guild UI is open and turns loading off. Several sends read MyGuild.Index, so MyGuild
 * must already have been filled by RevGetguildinfo or RevCreateguild.
 */
using System;
using System.Security.Cryptography; 
using UnityEngine;
using SocketIO;

public partial class WebManager : MonoBehaviour
{
    //[길드] 길드정보 받기
    public void RevGetguildinfo(SocketIOEvent e)
    {
        // A reply with no data returns here, before any popup or Loading(false) call, so the
        // loading indicator is left as the request set it.
        if(e.data == null)    {
            return;
        }
        if (CFunc.isWebLog)    {
            Debug.Log("RevGetguildinfo =>" + e.data);
        }

        // "e" is compared as text, and only "0" counts as success. Any other code goes through
        // CFunc.SetError into a popup whose callback does nothing. Loading is then cleared and the
        // handler returns before any guild state is touched.
        if (!e.data["e"].ToString().Equals("0"))    {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            });
            CFunc.Loading(false);
            return;
        }

        // guildIdx stays -1 when the reply has no "d" array. It is only used for types 1 and 2, to
        // look up the selected guild.
        int guildIdx = -1;
        if (e.data.GetField("d") != null)        {
            // Only the first element of "d" is read. The guild index in it picks the target object
            // for types 1 and 2.
            guildIdx = int.Parse(e.data.GetField("d")[0].GetField("guildindex").ToString());
            int res = int.Parse(e.data.GetField("d")[0].GetField("result").ToString());
        }

        // "type" decides two things. It picks the GuildInfo to fill: MyGuild for 0, 3 and 4, the
        // selected guild for 1 and 2, and TempGuild for 5. It also picks the follow-up step
        // further down. For example, type 1 fills the selected guild first and later makes that
        // same object MyGuild.
        int type = int.Parse(e.data["type"].ToString());
        GuildManager.GuildInfo itemInfo = null;
        if (type == 0 || type == 3 || type == 4)        {
            itemInfo = SingletonMono<Managers>.I.Guild.MyGuild;
        }
        else if (type == 1 || type == 2)        {
            itemInfo = SingletonMono<Managers>.I.Guild.GetSelectGuildInfo(guildIdx);
        }
        else if(type == 5)        {
            itemInfo = SingletonMono<Managers>.I.Guild.TempGuild;
        }

        // The fields are written onto the chosen existing GuildInfo instance, not onto a new one,
        // so every holder of that reference sees the new values. Number fields go through
        // int.Parse on the node text, so a non-numeric value throws before the remaining fields
        // are set.
        if (e.data.GetField("dd") != null)        {
            itemInfo.Index = int.Parse(e.data.GetField("dd")[0].GetField("Index").ToString());
            itemInfo.Name = e.data.GetField("dd")[0].GetField("Name").str;
            itemInfo.MarkA = int.Parse(e.data.GetField("dd")[0].GetField("MarkA").ToString());
            itemInfo.MarkB = int.Parse(e.data.GetField("dd")[0].GetField("MarkB").ToString());
            itemInfo.Nation = int.Parse(e.data.GetField("dd")[0].GetField("Nation").ToString());
            itemInfo.Level = int.Parse(e.data.GetField("dd")[0].GetField("Level").ToString());
            itemInfo.CurrentUser = int.Parse(e.data.GetField("dd")[0].GetField("CurrentUser").ToString());
            itemInfo.MaxUser = int.Parse(e.data.GetField("dd")[0].GetField("MaxUser").ToString());
            itemInfo.JoinConditionType = (GuildManager.JoinType)(int.Parse(e.data.GetField("dd")[0].GetField("JoinConditionType").ToString()));
            itemInfo.JoinCondition = int.Parse(e.data.GetField("dd")[0].GetField("JoinCondition").ToString());
            itemInfo.BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(e.data.GetField("dd")[0].GetField("BeforeSeasonLeague").ToString()));
            itemInfo.BeforeSeasonRank = int.Parse(e.data.GetField("dd")[0].GetField("BeforeSeasonRank").ToString());
            itemInfo.BeforeSeasonScore = int.Parse(e.data.GetField("dd")[0].GetField("BeforeSeasonScore").ToString());
            itemInfo.NationWarScore = int.Parse(e.data.GetField("dd")[0].GetField("NationWarScore").ToString());
            itemInfo.Note = e.data.GetField("dd")[0].GetField("Note").str;
            itemInfo.CreateTime = e.data.GetField("dd")[0].GetField("CreateTime").str;
            itemInfo.MasterAccountID = int.Parse(e.data.GetField("dd")[0].GetField("MasterAccountID").ToString());
            itemInfo.League = (GuildManager.LeagueType)(int.Parse(e.data.GetField("dd")[0].GetField("League").ToString()));
            itemInfo.CurrentRank = int.Parse(e.data.GetField("dd")[0].GetField("CurrentRank").ToString());
            itemInfo.BeforeRank = int.Parse(e.data.GetField("dd")[0].GetField("BeforeRank").ToString());
            itemInfo.WarWinCount = int.Parse(e.data.GetField("dd")[0].GetField("WarWinCount").ToString());
            itemInfo.WarLoseCount = int.Parse(e.data.GetField("dd")[0].GetField("WarLoseCount").ToString());
            itemInfo.WarWinScore = int.Parse(e.data.GetField("dd")[0].GetField("WarWinScore").ToString());
            itemInfo.GuildPower = int.Parse(e.data.GetField("dd")[0].GetField("GuildPower").ToString());
            // The member list is emptied before it is rebuilt from "ddd". A reply that has "dd"
            // but no "ddd" therefore leaves the guild with zero members.
            itemInfo._guildUsers.Clear();

            if (e.data.GetField("ddd") != null)            {
                // Each element of "ddd" becomes one new GuildUserInfo, appended in the order the
                // array gives.
                for (int i = 0; i < e.data.GetField("ddd").Count; i++)                {
                    GuildManager.GuildUserInfo userInfo = new GuildManager.GuildUserInfo();
                    userInfo.AccountID = int.Parse(e.data.GetField("ddd")[i].GetField("AccountID").ToString());
                    userInfo.GuildIndex = int.Parse(e.data.GetField("ddd")[i].GetField("GuildIndex").ToString());
                    userInfo.Nation = int.Parse(e.data.GetField("ddd")[i].GetField("Nation").ToString());
                    userInfo.Grade = (GuildManager.GuildMyPosition)(int.Parse(e.data.GetField("ddd")[i].GetField("Grade").ToString()));
                    userInfo.Level = int.Parse(e.data.GetField("ddd")[i].GetField("Level").ToString());
                    userInfo.TotalWin = int.Parse(e.data.GetField("ddd")[i].GetField("TotalWin").ToString());
                    userInfo.TotalLose = int.Parse(e.data.GetField("ddd")[i].GetField("TotalLose").ToString());
                    userInfo.Contribution = int.Parse(e.data.GetField("ddd")[i].GetField("Contribution").ToString());
                    userInfo.NickName = e.data.GetField("ddd")[i].GetField("NickName").str;
                    userInfo.JoinTime = e.data.GetField("ddd")[i].GetField("JoinTime").str;
                    userInfo.IsNew = int.Parse(e.data.GetField("ddd")[i].GetField("IsNew").ToString());
                    userInfo.Tier = int.Parse(e.data.GetField("ddd")[i].GetField("Tier").ToString());
                    userInfo.PrivateScore = int.Parse(e.data.GetField("ddd")[i].GetField("PrivateScore").ToString());
                    // The season league is not read from the reply. Every member is given
                    // LeagueType.One.
                    userInfo.CurrentSeasonLeague = GuildManager.LeagueType.One;
                    
                    itemInfo._guildUsers.Add(userInfo);
                }
            }
        }

        // Type 0 only changes scene, moving to the Village map with a black background. The
        // refreshed MyGuild is kept for later screens.
        if (type == 0)        {
            SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.Village, "Village", EUtil.BGType.Black);
        }
        else if(type == 1)        {
            // Type 1 replaces the MyGuild reference with the selected-guild object just filled. If
            // the guild info screen is open, it is redrawn as the user's own guild.
            SingletonMono<Managers>.I.Guild.MyGuild = itemInfo;
            if (UIGuildInfo.GetActive())            {
                UIGuildInfo.GetInst().ResetInitData(EUtil.GetGuildType.My);
            }
        }
        else if (type == 2 || type == 3 || type == 5)        {
            // Types 2, 3 and 5 store the guild index in the UI manager and compare it with the
            // user's GuildIndex. For example, index 12 against GuildIndex 12 gives the My view,
            // and 12 against 7 gives Other. The guild info screen is then opened from the top
            // menu.
            CFunc.GetUICM().SelectGuild = itemInfo.Index;
            if (CFunc.GetUICM().SelectGuild == SingletonMono<Managers>.I.UserInfo.GuildIndex)            {
                CFunc.GetUICM().gType = EUtil.GetGuildType.My;
            }
            else {
                CFunc.GetUICM().gType = EUtil.GetGuildType.Other;
            }
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildInfo, EUtil.MainUIMode.TopMenu);
        }
        else if (type == 4)        {
            SingletonMono<Managers>.I.Guild.MyGuild = itemInfo;
            UIGuild.SetActive(true);
            
        }
        
        CFunc.Loading(false);
    }

    //[가입신청팝업] 유저 신청 승인처리 보냄
    public void SendConfirmguilduser(int targetAccountID, int isAccept)
    {
        // In total-debug mode nothing is emitted and loading is never shown, so no reply and no
        // handler call follow.
        if (CFunc.isTotalDebug)        {
            return;
        }

        // Arguments are positional. Their order is requester account, target account, accept flag
        // and guild index.
        JSONObject packets = new JSONObject(JSONObject.Type.OBJECT);
        packets.AddField("pN", "confirmguilduser");
        JSONObject param_packets = new JSONObject(JSONObject.Type.ARRAY);
        packets.AddField("arg", param_packets);
        param_packets.Add(SingletonMono<Managers>.I.UserInfo.AccountID);//요청자 아이디
        param_packets.Add(targetAccountID);//타켓 아이디
        param_packets.Add(isAccept);//1:승인 -1: 거절
        // Reads the index of MyGuild, so MyGuild must already hold a loaded guild.
        param_packets.Add(SingletonMono<Managers>.I.Guild.MyGuild.Index);//길드번호

        if (CFunc.isWebLog)        {
            Debug.Log("SendConfirmguilduser !!!!");
        }
        Emit("fromclient", packets);
        
        // Loading is switched on after the emit. RevConfirmguilduser switches it off on both its
        // error and success paths.
        CFunc.Loading(true);
    }

    //[가입신청팝업] 유저 신청 승인처리 받음
    public void RevConfirmguilduser(SocketIOEvent e)
    {
        if (e.data == null)    {
            return;
        }

        if (CFunc.isWebLog)    {
            Debug.Log("RevConfirmguilduser =>" + e.data);
        }

        if (!e.data["e"].ToString().Equals("0"))    {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            });
            CFunc.Loading(false);
            return;
        }

        //승인처리 삭제 
        if (UIPopupDataList.GetActive())
        {
            // The pending entry is removed from the open request list before isjoin is read, so it
            // disappears for an accept and for a reject alike.
            UIPopupDataList.GetInst().DeleteAcceptUser();
        }

       
        // "isjoin" comes from the first element of "d". Only a value of 1 leads to reading "dd",
        // so a rejection reply does not need to carry member data.
        int isJoin = int.Parse(e.data.GetField("d")[0].GetField("isjoin").ToString());
      if (isJoin == 1)
      {
        // The new member is built from the first element of "dd", with the same field mapping used
        // for the "ddd" rows in RevGetguildinfo.
        GuildManager.GuildUserInfo userInfo = new GuildManager.GuildUserInfo();
        userInfo.AccountID = int.Parse(e.data.GetField("dd")[0].GetField("AccountID").ToString());
        userInfo.GuildIndex = int.Parse(e.data.GetField("dd")[0].GetField("GuildIndex").ToString());
        userInfo.Nation = int.Parse(e.data.GetField("dd")[0].GetField("Nation").ToString());
        userInfo.Grade = (GuildManager.GuildMyPosition)(int.Parse(e.data.GetField("dd")[0].GetField("Grade").ToString()));
        userInfo.Level = int.Parse(e.data.GetField("dd")[0].GetField("Level").ToString());
        userInfo.TotalWin = int.Parse(e.data.GetField("dd")[0].GetField("TotalWin").ToString());
        userInfo.TotalLose = int.Parse(e.data.GetField("dd")[0].GetField("TotalLose").ToString());
        userInfo.Contribution = int.Parse(e.data.GetField("dd")[0].GetField("Contribution").ToString());
        userInfo.NickName = e.data.GetField("dd")[0].GetField("NickName").str;
        userInfo.JoinTime = e.data.GetField("dd")[0].GetField("JoinTime").str;
        userInfo.IsNew = int.Parse(e.data.GetField("dd")[0].GetField("IsNew").ToString());
        userInfo.Tier = int.Parse(e.data.GetField("dd")[0].GetField("Tier").ToString());
        userInfo.PrivateScore = int.Parse(e.data.GetField("dd")[0].GetField("PrivateScore").ToString());
                userInfo.CurrentSeasonLeague = GuildManager.LeagueType.One;

                // MyGuild is updated locally instead of being fetched again. The member is
                // appended and CurrentUser goes up by one, for example from 14 to 15, so the count
                // stays in step with the added entry.
                SingletonMono<Managers>.I.Guild.MyGuild._guildUsers.Add(userInfo);
                SingletonMono<Managers>.I.Guild.MyGuild.CurrentUser = SingletonMono<Managers>.I.Guild.MyGuild.CurrentUser + 1;

        // The open guild info screen is redrawn as the user's own guild so the new member appears.
        if (UIGuildInfo.GetActive())
        {
            UIGuildInfo.GetInst().ResetInitData(EUtil.GetGuildType.My);
        }
       }
        // This confirmation popup is shown for accepted and rejected requests alike, and its
        // callback ignores the result.
        PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, "길드확인", "정상 처리 되었습니다", (bool result) =>
        {

        });
        CFunc.Loading(false);
    }

    //[가입신청팝업] 보냄
    public void SendWaitjoinlist()
    {
        if (CFunc.isTotalDebug)        {
            return;
        }

        JSONObject packets = new JSONObject(JSONObject.Type.OBJECT);
        packets.AddField("pN", "waitjoinlist");
        JSONObject param_packets = new JSONObject(JSONObject.Type.ARRAY);
        packets.AddField("arg", param_packets);
        // Sends the caller's account and MyGuild's index, in that order, to ask for the guild's
        // pending join requests.
        param_packets.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        param_packets.Add(SingletonMono<Managers>.I.Guild.MyGuild.Index);

        if (CFunc.isWebLog)        {
            Debug.Log("SendWaitjoinlist !!!!" + SingletonMono<Managers>.I.UserInfo.AccountID);
        }
        Emit("fromclient", packets);
        // The reply is handled by RevWaitjoinlist, which clears loading again.
        CFunc.Loading(true);
    }

    //[가입신청팝업] 받음
    public void RevWaitjoinlist(SocketIOEvent e)
    {
        if (e.data == null)    {
            return;
        }

        if (CFunc.isWebLog)    {
            Debug.Log("RevWaitjoinlist =>" + e.data);
        }

        if (!e.data["e"].ToString().Equals("0"))    {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            });
            CFunc.Loading(false);
            return;
        }

        // TempUsers is cleared first, so the list holds only this reply's rows. If "dd" is absent,
        // the popup below still opens with an empty list.
        SingletonMono<Managers>.I.Guild.TempUsers.Clear();
        if (e.data.GetField("dd") != null)        {
            for (int i = 0; i < e.data.GetField("dd").Count; i++)            {
                GuildManager.GuildUserInfo userInfo = new GuildManager.GuildUserInfo();

                // Each pending request fills only the fields the list needs: guild, account,
                // nickname, level, score and request time. The other GuildUserInfo fields keep
                // their defaults.
                userInfo.GuildIndex = int.Parse(e.data.GetField("dd")[i].GetField("GuildIndex").ToString());
                userInfo.AccountID = int.Parse(e.data.GetField("dd")[i].GetField("AccountID").ToString());
                userInfo.NickName = e.data.GetField("dd")[i].GetField("NickName").str;
                userInfo.Level = int.Parse(e.data.GetField("dd")[i].GetField("Level").ToString());
                userInfo.PrivateScore = int.Parse(e.data.GetField("dd")[i].GetField("PrivateScore").ToString());
                // Ranking is set to 10 for every row and is not read from the reply.
                userInfo.Ranking = 10;
                userInfo.RequestTime = e.data.GetField("dd")[i].GetField("RequestTime").str;
                userInfo.CurrentSeasonLeague = GuildManager.LeagueType.One;

                SingletonMono<Managers>.I.Guild.TempUsers.Add(userInfo);

            }

        }

        // The popup opens whatever the number of requests. It is the NewJoinList type with yes/no
        // buttons, and it reads its rows from TempUsers, which was filled just above.
        UIPopupDataList.SetActive(true, UIPopupDataList.PopupType.NewJoinList, EUtil.PopType.YesNo, "마스터위임", "마스터를 위임하세요", string.Empty, "승인", "거절");
        CFunc.Loading(false);
    }

    //[길드원 삭제] 강퇴 메치기 보냄 1
    public void SendKickLeaveguild(int  AccountID)
    {
        if (CFunc.isTotalDebug)        {
            return;
        }

        JSONObject packets = new JSONObject(JSONObject.Type.OBJECT);
        packets.AddField("pN", "leaveguild");
        JSONObject param_packets = new JSONObject(JSONObject.Type.ARRAY);
        packets.AddField("arg", param_packets);
        // Uses the same "leaveguild" request as SendLeaveguild. Here the account is the member
        // being removed and the third argument is 1, while SendLeaveguild sends the caller's own
        // account and 0.
        param_packets.Add(AccountID);//계정번호
        param_packets.Add(SingletonMono<Managers>.I.Guild.MyGuild.Index);//길드 번호
        param_packets.Add(1);//강퇴

        if (CFunc.isWebLog)        {
            Debug.Log("SendKickLeaveguild !!!!");
        }
        Emit("fromclient", packets);
        CFunc.Loading(true);
    }

    //[길드탈퇴] 탈퇴 메치기 보강.
    public void SendLeaveguild()
    {
        if (CFunc.isTotalDebug)        {
            return;
        }

        JSONObject packets = new JSONObject(JSONObject.Type.OBJECT);
        packets.AddField("pN", "leaveguild");
        JSONObject param_packets = new JSONObject(JSONObject.Type.ARRAY);
        packets.AddField("arg", param_packets);
        // The caller's own account is sent, so the request concerns the current user.
        param_packets.Add(SingletonMono<Managers>.I.UserInfo.AccountID);//계정번호
        param_packets.Add(SingletonMono<Managers>.I.Guild.MyGuild.Index);//길드 번호
        // RevLeaveguild tells the two cases apart by the reply's "type" field, not by anything
        // stored on the client.
        param_packets.Add(0);//강퇴

        if (CFunc.isWebLog)        {
            Debug.Log("SendLeaveguild !!!!");
        }
        Emit("fromclient", packets);
        CFunc.Loading(true);
    }

    //[길드 강퇴 메치기 or 길드 탈퇴] 
    public void RevLeaveguild(SocketIOEvent e)
    {
        if (e.data == null)    {
            return;
        }

        if (CFunc.isWebLog)    {
            Debug.Log("RevLeaveguild =>" + e.data);
        }

        if (!e.data["e"].ToString().Equals("0"))    {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            });
            CFunc.Loading(false);
            return;
        }

        // Type 0 is the reply to the user leaving, and type 1 is the reply to a member being
        // kicked. Any other value only clears loading.
        int type = int.Parse(e.data.GetField("type").ToString());
        if (type == 0)//길드탈퇴
        {
            //모집 길드목록으로 보내기
            SingletonMono<Managers>.I.UserInfo.IsGuild = false;
            // The membership flags on UserInfo are reset at once. The MyGuild object itself is not
            // cleared here.
            SingletonMono<Managers>.I.UserInfo.GuildIndex = 0;
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, "길드탈퇴", "길드를 탈퇴하셨습니다.", (bool result) =>
            {
                // Navigation to the guild main screen happens only when the popup callback reports
                // true.
                if (result)
                {
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildMain, EUtil.MainUIMode.TopMenu);
                }

            });
        }
        else if (type == 1)//길드원 강퇴
        {
            if (UIGuildInfo.GetActive())
            {
                // Only the open guild info screen is refreshed. MyGuild's member list and
                // CurrentUser are not edited in this method.
                UIGuildInfo.GetInst().ResetGuildUserInfo(0);
            }
        }

       
        CFunc.Loading(false);
    }

    //[길드만들기] 길드 중복체크 보냄
    public void SendCheckoverlapguild(string szGuildName)
    {
        if (CFunc.isTotalDebug)        {
            return;
        }

        JSONObject packets = new JSONObject(JSONObject.Type.OBJECT);
        packets.AddField("pN", "checkoverlapguild");
        JSONObject param_packets = new JSONObject(JSONObject.Type.ARRAY);
        packets.AddField("arg", param_packets);
        // The account and the proposed name are sent so the server can check the name, and
        // RevCheckoverlapguild takes the answer.
        param_packets.Add(SingletonMono<Managers>.I.UserInfo.AccountID);//계정아이디
        param_packets.Add(szGuildName);//길드이름

        if (CFunc.isWebLog)        {
            Debug.Log("SendCheckoverlapguild !!!!" + szGuildName);
        }
        Emit("fromclient", packets);
        CFunc.Loading(true);
    }

    //[길드만들기] 길드 중복체크 받음
    public void RevCheckoverlapguild(SocketIOEvent e)
    {
        if (e.data == null)    {
            return;
        }

        if (CFunc.isWebLog)    {
            Debug.Log("RevCheckoverlapguild =>" + e.data);
        }

        if (!e.data["e"].ToString().Equals("0"))    {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            });
            CFunc.Loading(false);
            return;
        }

        // resultCode stays -1 when the reply has no "d". It is passed on without being read here,
        // and the list UI decides what each code means.
        int resultCode = -1;
        if (e.data.GetField("d") != null)        {
            resultCode = int.Parse(e.data.GetField("d")[0].GetField("result").ToString());
        }

        // The result reaches the UI only while the guild list is active. If it is closed, the
        // check result is dropped and loading is still cleared.
        if (UIGuildlist.GetActive())
        {
            UIGuildlist.GetInst().DupiicateResult(resultCode);
        }

        CFunc.Loading(false);
    }

    //[길드만들기] 길드 생성 보냄
    public void SendCreateguild(string szName, int MarkA, int MarkB, int Nation, GuildManager.JoinType jType, int tPoint, string notice)
    {
        if (CFunc.isTotalDebug)        {
            return;
        }

        JSONObject packets = new JSONObject(JSONObject.Type.OBJECT);
        packets.AddField("pN", "createguild");
        JSONObject param_packets = new JSONObject(JSONObject.Type.ARRAY);
        packets.AddField("arg", param_packets);
        // Argument order is account, name, two mark values, nation, join condition type,
        // team-power condition and notice text.
        param_packets.Add(SingletonMono<Managers>.I.UserInfo.AccountID); //계정아이디
        param_packets.Add(szName); //길드이름
        param_packets.Add(MarkA); //문양1
        param_packets.Add(MarkB); //문양2
        param_packets.Add(Nation); //국가
        // The join type is sent as its underlying int value.
        param_packets.Add((int)jType); //길드 가입조건
        param_packets.Add(tPoint); //팀파워 가입조건
        param_packets.Add(notice); //안내문구
        
        if (CFunc.isWebLog)        {
            Debug.Log("SendCheckoverlapguild !!!!" + szName);
        }
        Emit("fromclient", packets);
        // The reply is handled by RevCreateguild.
        CFunc.Loading(true);
    }

    //[길드 생성] 받음
    public void RevCreateguild(SocketIOEvent e)
    {
        if (e.data == null)    {
            return;
        }

        if (CFunc.isWebLog)    {
            Debug.Log("RevCreateguild =>" + e.data);
        }

        if (!e.data["e"].ToString().Equals("0"))    {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            });
            CFunc.Loading(false);
            return;
        }

        int resultCode = -1;
        if (e.data.GetField("d") != null)        {
            resultCode = int.Parse(e.data.GetField("d")[0].GetField("result").ToString());
            // Membership is set from "d" before MyGuild is filled from "dd". IsGuild becomes true
            // and GuildIndex takes the new guild's index.
            int myGuildIndex = int.Parse(e.data.GetField("d")[0].GetField("guildindex").ToString());
            SingletonMono<Managers>.I.UserInfo.IsGuild = true;
            SingletonMono<Managers>.I.UserInfo.GuildIndex = myGuildIndex;
        }

        //길드 정보들 입력.
        GuildManager.GuildInfo itemInfo = null;
        // The target is always MyGuild. The "dd" and "ddd" mapping below follows the one in
        // RevGetguildinfo.
        itemInfo = SingletonMono<Managers>.I.Guild.MyGuild;

        if (e.data.GetField("dd") != null)        {
            itemInfo.Index = int.Parse(e.data.GetField("dd")[0].GetField("Index").ToString());
            itemInfo.Name = e.data.GetField("dd")[0].GetField("Name").str;
            itemInfo.MarkA = int.Parse(e.data.GetField("dd")[0].GetField("MarkA").ToString());
            itemInfo.MarkB = int.Parse(e.data.GetField("dd")[0].GetField("MarkB").ToString());
            itemInfo.Nation = int.Parse(e.data.GetField("dd")[0].GetField("Nation").ToString());
            itemInfo.Level = int.Parse(e.data.GetField("dd")[0].GetField("Level").ToString());
            itemInfo.CurrentUser = int.Parse(e.data.GetField("dd")[0].GetField("CurrentUser").ToString());
            itemInfo.MaxUser = int.Parse(e.data.GetField("dd")[0].GetField("MaxUser").ToString());
            itemInfo.JoinConditionType = (GuildManager.JoinType)(int.Parse(e.data.GetField("dd")[0].GetField("JoinConditionType").ToString()));
            itemInfo.JoinCondition = int.Parse(e.data.GetField("dd")[0].GetField("JoinCondition").ToString());
            itemInfo.BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(e.data.GetField("dd")[0].GetField("BeforeSeasonLeague").ToString()));
            itemInfo.BeforeSeasonRank = int.Parse(e.data.GetField("dd")[0].GetField("BeforeSeasonRank").ToString());
            itemInfo.BeforeSeasonScore = int.Parse(e.data.GetField("dd")[0].GetField("BeforeSeasonScore").ToString());
            itemInfo.NationWarScore = int.Parse(e.data.GetField("dd")[0].GetField("NationWarScore").ToString());
            itemInfo.Note = e.data.GetField("dd")[0].GetField("Note").str;
            itemInfo.CreateTime = e.data.GetField("dd")[0].GetField("CreateTime").str;
            itemInfo.MasterAccountID = int.Parse(e.data.GetField("dd")[0].GetField("MasterAccountID").ToString());
            itemInfo.League = (GuildManager.LeagueType)(int.Parse(e.data.GetField("dd")[0].GetField("League").ToString()));
            itemInfo.CurrentRank = int.Parse(e.data.GetField("dd")[0].GetField("CurrentRank").ToString());
            itemInfo.BeforeRank = int.Parse(e.data.GetField("dd")[0].GetField("BeforeRank").ToString());
            itemInfo.WarWinCount = int.Parse(e.data.GetField("dd")[0].GetField("WarWinCount").ToString());
            itemInfo.WarWinScore = int.Parse(e.data.GetField("dd")[0].GetField("WarWinScore").ToString());
            itemInfo.GuildPower = int.Parse(e.data.GetField("dd")[0].GetField("GuildPower").ToString());
            // Existing members are dropped before the "ddd" rows are added. A fresh guild reply
            // will usually list only its creator.
            itemInfo._guildUsers.Clear();

            if (e.data.GetField("ddd") != null)            {
                for (int i = 0; i < e.data.GetField("ddd").Count; i++)                {
                    GuildManager.GuildUserInfo userInfo = new GuildManager.GuildUserInfo();
                    userInfo.AccountID = int.Parse(e.data.GetField("ddd")[i].GetField("AccountID").ToString());
                    userInfo.GuildIndex = int.Parse(e.data.GetField("ddd")[i].GetField("GuildIndex").ToString());
                    userInfo.Nation = int.Parse(e.data.GetField("ddd")[i].GetField("Nation").ToString());
                    userInfo.Grade = (GuildManager.GuildMyPosition)(int.Parse(e.data.GetField("ddd")[i].GetField("Grade").ToString()));
                    userInfo.Level = int.Parse(e.data.GetField("ddd")[i].GetField("Level").ToString());
                    userInfo.TotalWin = int.Parse(e.data.GetField("ddd")[i].GetField("TotalWin").ToString());
                    userInfo.TotalLose = int.Parse(e.data.GetField("ddd")[i].GetField("TotalLose").ToString());
                    userInfo.Contribution = int.Parse(e.data.GetField("ddd")[i].GetField("Contribution").ToString());
                    userInfo.NickName = e.data.GetField("ddd")[i].GetField("NickName").str;
                    userInfo.JoinTime = e.data.GetField("ddd")[i].GetField("JoinTime").str;
                    userInfo.IsNew = int.Parse(e.data.GetField("ddd")[i].GetField("IsNew").ToString());
                    userInfo.Tier = int.Parse(e.data.GetField("ddd")[i].GetField("Tier").ToString());
                    userInfo.PrivateScore = int.Parse(e.data.GetField("ddd")[i].GetField("PrivateScore").ToString());
                    userInfo.CurrentSeasonLeague = GuildManager.LeagueType.One;

                    itemInfo._guildUsers.Add(userInfo);
                }
            }

        }

        // The guild list UI is told only if it is open. The membership and MyGuild updates above
        // are made either way.
        if (UIGuildlist.GetActive())
        {
            UIGuildlist.GetInst().CreateGuildResult();
        }

        CFunc.Loading(false);
    }

    //[이벤트] 받음
    public void RecvEventInfo(SocketIOEvent e)
    {
        if (e.data == null)    {
            return;
        }

        if (CFunc.isWebLog)    {
            Debug.Log("RecvEventInfo =>" + e.data);
        }

        if (!e.data["e"].ToString().Equals("0"))    {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            });
            CFunc.Loading(false);
            return;
        }

        // When "dateinfo" is present, DailyEvents is cleared and rebuilt with one entry per row,
        // keyed by the event category. Dictionary.Add throws if two rows share an EventType.
        JSONObject dateinfo = e.data.GetField("dateinfo");
        if (dateinfo != null)
        {
            SingletonMono<Managers>.I.TimeEvent.DailyEvents.Clear();
            for (int i = 0; i < dateinfo.Count; i++)
            {
                TimeEventManager.DailyEventDate dailyEvent = new TimeEventManager.DailyEventDate();
                // Start and end dates are passed as raw strings to SetStartDate and SetEndDate,
                // which do the parsing.
                dailyEvent.index = int.Parse(dateinfo[i].GetField("Index").ToString());
                dailyEvent.eventCategory = (TimeEventManager.DailyEventCategory)(int.Parse(dateinfo[i].GetField("EventType").ToString()));
                dailyEvent.week = int.Parse(dateinfo[i].GetField("Weekly").ToString());
                string szStartDate = dateinfo[i].GetField("StartDate").str;
                dailyEvent.SetStartDate(szStartDate);
                string szEndData = dateinfo[i].GetField("EndDate").str;
                dailyEvent.SetEndDate(szEndData);
                SingletonMono<Managers>.I.TimeEvent.DailyEvents.Add(dailyEvent.eventCategory, dailyEvent);
            }
        }

        JSONObject timeinfo = e.data.GetField("timeinfo");
        // The check goes through JSONObject's bool conversion and not an explicit null test.
        if (timeinfo)
        {
            for (int i = 0; i < timeinfo.Count; i++)
            {
                // Each time row is matched to its event by EventType, not by position in
                // "dateinfo".
                TimeEventManager.DailyEventCategory category = (TimeEventManager.DailyEventCategory)(int.Parse(timeinfo[i].GetField("EventType").ToString()));
                TimeEventManager.DailyEventTime dailyTime = new TimeEventManager.DailyEventTime();
                dailyTime.stateType = (TimeEventManager.DailyTimeStateType)(int.Parse(timeinfo[i].GetField("Type").ToString()));
                string szStartTime = timeinfo[i].GetField("StartTime").str;
                dailyTime.SetStartTime(szStartTime);
                string szEndTime = timeinfo[i].GetField("EndTime").str;
                dailyTime.SetEndTime(szEndTime);

                // The row is attached to the DailyEvents entry for its category, so that category
                // must already exist. A missing key makes the dictionary indexer throw. timeDatas
                // is only appended to in this method and is never cleared here.
                SingletonMono<Managers>.I.TimeEvent.DailyEvents[category].timeDatas.Add(dailyTime);
            }
        }

        CFunc.Loading(false);
    }

    //길드랭킹 보내기
    public void SendRankguild(GuildManager.LeagueType lType, int StartRank)
    {
        if (CFunc.isTotalDebug)        {
            return;
        }

        JSONObject packets = new JSONObject(JSONObject.Type.OBJECT);
        packets.AddField("pN", "leaguerank");
        JSONObject param_packets = new JSONObject(JSONObject.Type.ARRAY);
        packets.AddField("arg", param_packets);
        param_packets.Add(SingletonMono<Managers>.I.UserInfo.AccountID);//계정번호
        // The league is sent as its int value. StartRank is the first rank wanted, which lets the
        // ranking be requested one page at a time.
        param_packets.Add((int)lType);//리그타입
        param_packets.Add(StartRank);//시작 순위

        if (CFunc.isWebLog)        {
            Debug.Log("SendRankguild !!!!" + lType);
        }
        Emit("fromclient", packets);
        CFunc.Loading(true);
    }

    //[길드랭킹 받음]
    public void RecvRankGuild(SocketIOEvent e)
    {
        if (e.data == null)    {
            return;
        }

        if (CFunc.isWebLog)    {
            Debug.Log("RecvRankGuild =>" + e.data);
        }

        if (!e.data["e"].ToString().Equals("0"))    {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            });
            CFunc.Loading(false);
            return;
        }

        // The previous ranking is cleared first, so RankingGuilds holds only this reply's rows, in
        // the order of "d".
        SingletonMono<Managers>.I.Guild.ClearRankGuild();
        if (e.data.GetField("d") != null)        {
            for (int i = 0; i < e.data.GetField("d").Count; i++)            {
                // Unlike RevGetguildinfo, each row becomes a new GuildInfo, and no member list is
                // read.
                GuildManager.GuildInfo itemInfo = new GuildManager.GuildInfo();
                itemInfo.Index = int.Parse(e.data.GetField("d")[i].GetField("Index").ToString());
                itemInfo.Name = e.data.GetField("d")[i].GetField("Name").str;
                itemInfo.MarkA = int.Parse(e.data.GetField("d")[i].GetField("MarkA").ToString());
                itemInfo.MarkB = int.Parse(e.data.GetField("d")[i].GetField("MarkB").ToString());
                itemInfo.Nation = int.Parse(e.data.GetField("d")[i].GetField("Nation").ToString());
                itemInfo.Level = int.Parse(e.data.GetField("d")[i].GetField("Level").ToString());
                itemInfo.CurrentUser = int.Parse(e.data.GetField("d")[i].GetField("CurrentUser").ToString());
                itemInfo.MaxUser = int.Parse(e.data.GetField("d")[i].GetField("MaxUser").ToString());
                itemInfo.JoinConditionType = (GuildManager.JoinType)(int.Parse(e.data.GetField("d")[i].GetField("JoinConditionType").ToString()));
                itemInfo.JoinCondition = int.Parse(e.data.GetField("d")[i].GetField("JoinCondition").ToString());
                itemInfo.League = (GuildManager.LeagueType)(int.Parse(e.data.GetField("d")[i].GetField("League").ToString()));
                itemInfo.BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(e.data.GetField("d")[i].GetField("BeforeSeasonLeague").ToString()));
                itemInfo.BeforeSeasonRank = int.Parse(e.data.GetField("d")[i].GetField("BeforeSeasonRank").ToString());
                itemInfo.BeforeSeasonScore = int.Parse(e.data.GetField("d")[i].GetField("BeforeSeasonScore").ToString());
                itemInfo.NationWarScore = int.Parse(e.data.GetField("d")[i].GetField("NationWarScore").ToString());
                itemInfo.Note = e.data.GetField("d")[i].GetField("Note").str;
                itemInfo.CreateTime = e.data.GetField("d")[i].GetField("CreateTime").str;
                itemInfo.MasterAccountID = int.Parse(e.data.GetField("d")[i].GetField("MasterAccountID").ToString());
                itemInfo.League = (GuildManager.LeagueType)(int.Parse(e.data.GetField("d")[i].GetField("League").ToString()));
                itemInfo.CurrentRank = int.Parse(e.data.GetField("d")[i].GetField("CurrentRank").ToString());
                itemInfo.BeforeRank = int.Parse(e.data.GetField("d")[i].GetField("BeforeRank").ToString());
                itemInfo.WarWinCount = int.Parse(e.data.GetField("d")[i].GetField("WarWinCount").ToString());
                itemInfo.WarWinScore = int.Parse(e.data.GetField("d")[i].GetField("WarWinScore").ToString());
                itemInfo.GuildPower = int.Parse(e.data.GetField("d")[i].GetField("GuildPower").ToString());

                SingletonMono<Managers>.I.Guild.RankingGuilds.Add(itemInfo);
            }
        }
        
        // When IsDefaultRankingList is set, the ranking screen is opened through the UI manager.
        // Otherwise the existing UIGuildRankingList instance is refilled from RankingGuilds, and
        // its ClickCheck is reset to false.
        if (CFunc.GetUICM().IsDefaultRankingList)        {
                       
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildRankingList, EUtil.MainUIMode.TopMenu);
        }
        else        {
            UIGuildRankingList.GetInst().SetInitData();
            UIGuildRankingList.GetInst().ClickCheck = false;
        }

        CFunc.Loading(false);
    }
}
