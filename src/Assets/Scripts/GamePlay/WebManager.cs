/*
 * Sends client requests and handles server replies over Socket.IO for claiming mail gifts and for
 * the PvP lobby, matchmaking and turn exchange. Each Send method builds a JSON object with a
 * packet name under "pN" and an "arg" array, emits it on the "fromclient" event, and usually turns
 * the loading indicator on. Each Recv/Rev handler returns early on null data, treats any "e" value
 * other than "0" as an error shown in a popup, and otherwise writes parsed fields into the shared
 * SingletonMono<Managers>.I state (UserInfo, MailMgr, Battle, Stage) before driving UI windows.
 * PvP runs as a chain: a match request, then a wait screen, then RecvStartPvp, which asks for the
 * opponent's deck through SendOtherDeckInfo, after which actions flow through SendPvpAction and
 * RecvPvpAction.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using SocketIO;
using System.Collections.Generic;

//==================================================================
//==[WebManager]----------------------------------------------------
//==================================================================

public partial class WebManager
{
    /// <summary>
    /// Reply to claiming one mail's gift. IsRandomBox selects the path: 0 handles a normal gift,
    /// where a Sticker reward plays the box effect and other rewards open a popup per post type,
    /// and 1 plays the random box effect with mob indexes. Every path that reaches the end
    /// recomputes UserInfo.IsNewPost.
    /// </summary>
    public void RevGetPostGift(SocketIOEvent e)
    {
        if (e.data == null)
        { return; }
        if (CFunc.isWebLog) { Debug.Log("RevGetPostGift => " + e.data); }

        // The server reports success only as the string "0"; any other code shows the error popup,
        // hides loading and leaves mail state untouched.
        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.MailList, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate (bool result) { }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }

        // DelPostIndex locates the post inside its type's list and is used by both the Get*Post
        // lookups and DeleteTypeMail. int.Parse throws if the field is missing or not numeric.
        int index = int.Parse(e.data.GetField("DelPostIndex").ToString());
        int isRandomBox = int.Parse(e.data.GetField("IsRandomBox").ToString());
        EUtil.MailPostType postType = (EUtil.MailPostType)(int.Parse(e.data.GetField("PostType").ToString()));

        // Only the first parsed reward is inspected below, for the sticker check and for building
        // the Random post's popup gift.
        List<UserManager.RewardItem> rewardItemsData = GetRewardItems(e.data);

        // NewInfo is optional. When IsNew is above 0, a new-mob popup with MobIndex and GetOhoo is
        // shown in addition to whatever the branches below display.
        var can = e.data.GetField("NewInfo");
        if (can != null)
        {
            int isMOB = int.Parse(can.GetField("IsNew").ToString());
            if (isMOB > 0)
            {
                int mmindex = int.Parse(can.GetField("MobIndex").ToString());
                int ooo = int.Parse(can.GetField("GetOhoo").ToString());
                UIGetOhooPopup.SetActive(true, LangData.Get("Text_889"), LangData.Get("Text_890"), mmindex, ooo, LangData.Get("Text_892"), LangData.Get("Text_48"));
            }
        }

        // Loading is hidden before any effect or popup is created, so the early returns below do
        // not leave it on.
        CFunc.Loading(false);

        if (isRandomBox == 0)
        {
            // Sticker rewards delete the mail first, refresh and then close the mailbox, hide the
            // back button, and spawn the box effect instead of a popup.
            if (rewardItemsData.Count > 0 && rewardItemsData[0].rType == EUtil.RewardType.Sticker)
            {
                SingletonMono<Managers>.I.MailMgr.DeleteTypeMail(postType, index);
                if (UIMailBox.GetActive())
                {
                    UIMailBox.GetInst().InitData();
                }
                CFunc.GetUICM().backButton.SetActive(false);

                if (UIMailBox.GetActive())
                {
                    UIMailBox.SetActive(false);
                }

                // If the effect prefab does not load, the method returns here and skips the
                // IsNewPost update at the end.
                var source = Resources.Load(CFunc.SetString("Effect/randombox")) as GameObject;
                if (source == null)
                {
                    return;
                }

                var obj = Instantiate(source) as GameObject; obj.name = "StickerEffect";
                var particles = obj.GetComponentsInChildren<Renderer>();
                // A lightmapIndex of -1 takes every child renderer of the spawned effect out of
                // lightmapping.
                foreach (var p in particles) { p.renderer.lightmapIndex = -1; }

                // Only Sticker entries in ChangeList set the effect's ItemIndex. With several
                // sticker entries, the last one wins.
                var chData = e.data.GetField("ChangeList");
                for (int i = 0; i < chData.Count; ++i)
                {
                    EUtil.RewardType type = (EUtil.RewardType)(int.Parse(chData[i].GetField("Type").ToString()));
                    switch (type)
                    {
                        case EUtil.RewardType.Sticker:
                            int stickerIndex = int.Parse(chData[i].GetField("SerialNumber").ToString());
                            obj.GetComponent<EffectUIload>().ItemIndex = stickerIndex;
                            obj.GetComponent<EffectUIload>().e = EUtil.RandomBoxEffectType.MailBox;
                            break;
                    }
                }
            }
            else
            {
                // Non-sticker gifts read the cached post before DeleteTypeMail below runs;
                // reversing that order would look up a post that is already gone.
                if (postType == EUtil.MailPostType.FriendShip)
                {
                    MailManager.FriendShipPost fpost = SingletonMono<Managers>.I.MailMgr.GetFriendShipPost(index);

                    UIMailPopup.SetActive(true, false, postType, fpost.Gift);
                }
                else if (postType == EUtil.MailPostType.Random)
                {
                    // Random posts show the server's first reward rather than the cached gift when
                    // one is present. For example, a reward {Sticker? no, rType R, SubIndex 3,
                    // Value 10} becomes a MailGift with RewardSubIndex 3 and RewardValue 10. The
                    // cached rpost.Gift is used only when the reward list is empty.
                    MailManager.RandomBoxPost rpost = SingletonMono<Managers>.I.MailMgr.GetRandomBoxPost(index);
                    if (rewardItemsData.Count > 0)
                    {
                        MailManager.MailGift mg = new MailManager.MailGift();
                        mg.rewardType = rewardItemsData[0].rType;
                        mg.RewardSubIndex = rewardItemsData[0].SubIndex;
                        mg.RewardValue = rewardItemsData[0].Value;
                        UIMailPopup.SetActive(true, false, postType, mg);
                    }
                    else
                    {
                        UIMailPopup.SetActive(true, false, postType, rpost.Gift);
                    }
                }
                else if (postType == EUtil.MailPostType.Gift)
                {
                    MailManager.GiftPost gpost = SingletonMono<Managers>.I.MailMgr.GetGiftPost(index);
                    UIMailPopup.SetActive(true, false, postType, gpost.Gift);
                }
                else if (postType == EUtil.MailPostType.Notice)
                {
                    // Notice posts are not deleted. They stay in the list, flagged IsGetGift, and
                    // the open notice popup is closed.
                    MailManager.NoticePost npost = SingletonMono<Managers>.I.MailMgr.GetNoticePost(index);
                    npost.IsGetGift = true;
                    if (UIMailNoticePopup.GetActive())
                    {
                        UIMailNoticePopup.SetActive(false, EUtil.MailPostType.Notice, null);
                    }
                }

                if (postType != EUtil.MailPostType.Notice) { SingletonMono<Managers>.I.MailMgr.DeleteTypeMail(postType, index); }

                if (UIMailBox.GetActive())
                {
                    UIMailBox.GetInst().InitData();
                }
            }
        }
        else if (isRandomBox == 1)
        {
            SingletonMono<Managers>.I.MailMgr.DeleteTypeMail(postType, index);
            if (UIMailBox.GetActive())
            {
                UIMailBox.GetInst().InitData();
            }
            CFunc.GetUICM().backButton.SetActive(false);
            UIMailBox.SetActive(false);

            var source = Resources.Load("Effect/randombox") as GameObject;
            if (source == null)
            {
                return;
            }

            var obj = Instantiate(source) as GameObject; obj.name = "StickerEffect";
            obj.GetComponent<EffectUIload>().ItemIndex = -1;
            obj.GetComponent<EffectUIload>().e = EUtil.RandomBoxEffectType.MailBox;
            obj.GetComponent<EffectUIload>().isRandomBox = true;

            var chData = e.data.GetField("ChangeList");
            for (int i = 0; i < chData.Count; ++i)
            {
                EUtil.RewardType type = (EUtil.RewardType)(int.Parse(chData[i].GetField("Type").ToString()));
                int mobIndex = int.Parse(chData[i].GetField("MobIndex").ToString());
                // Each ChangeList entry's MobIndex is written into ItemIndexs at the same position
                // as the entry.
                obj.GetComponent<EffectUIload>().ItemIndexs[i] = mobIndex;
            }

            var particles = obj.GetComponentsInChildren<Renderer>();
            foreach (var p in particles) { p.renderer.lightmapIndex = -1; }
        }

        // Recomputed after the deletion so the new-mail flag reflects only the gift posts that
        // remain.
        SingletonMono<Managers>.I.UserInfo.IsNewPost = SingletonMono<Managers>.I.MailMgr.IsHaveGiftPost();
    }

    /// <summary>
    /// Requests claiming all posts of one type. The args are account ID, post type and, for
    /// FriendShip and Gift only, the Index of the first and last cached post as a range. For
    /// example, cached indexes 5, 7, 9 send [id, type, 5, 9]. Those two types need a non-empty
    /// cached list, because [0] throws on an empty one.
    /// </summary>
    public void SendGetPostGiftAll(EUtil.MailPostType pType)
    {
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
        data.AddField("pN", "getpostgiftall");
        JSONObject arg = new JSONObject(JSONObject.Type.ARRAY); data.AddField("arg", arg);
        //Account ID        
        arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        //PostType
        arg.Add((int)pType);
        //Index From
        if (pType == EUtil.MailPostType.FriendShip)
        {
            arg.Add(SingletonMono<Managers>.I.MailMgr.friendShipPost[0].Index);
            arg.Add(SingletonMono<Managers>.I.MailMgr.friendShipPost[SingletonMono<Managers>.I.MailMgr.friendShipPost.Count - 1].Index);
        }
        else if (pType == EUtil.MailPostType.Gift)
        {
            arg.Add(SingletonMono<Managers>.I.MailMgr.giftPost[0].Index);
            arg.Add(SingletonMono<Managers>.I.MailMgr.giftPost[SingletonMono<Managers>.I.MailMgr.giftPost.Count - 1].Index);
        }

        if (CFunc.isWebLog) { Debug.Log("SendGetPostGiftAll !!!!"); }

        // The reply arrives in RevGetPostGiftAll, which turns loading off again.
        Emit("fromclient", data);
        CFunc.Loading(true);
    }

    /// <summary>
    /// Reply to claiming all posts of DelPostType. For FriendShip, the popup total is summed from
    /// the cached posts, so the sum must run before DeleteAllTypePost clears them. For example,
    /// RewardValues 10, 10 and 5 show 25. Other types show a fixed localized message.
    /// </summary>
    public void RevGetPostGiftAll(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        if (CFunc.isWebLog) Debug.Log("RevGetPostGiftAll =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.MailList, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate (bool rs) { }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }


        EUtil.MailPostType postType = (EUtil.MailPostType)(int.Parse(e.data.GetField("DelPostType").ToString()));

        List<UserManager.RewardItem> rewardItemsData = GetRewardItems(e.data);
        if (postType == EUtil.MailPostType.FriendShip)
        {
            int total = 0;
            for (int i = 0; i < SingletonMono<Managers>.I.MailMgr.friendShipPost.Count; ++i)
            {
                total += SingletonMono<Managers>.I.MailMgr.friendShipPost[i].Gift.RewardValue;
            }

            UIMailPopup.SetActive(true, true, postType, null, total);
        }
        else
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Mail, LangData.Get("Text_48"), LangData.Get("Text_680"),
                delegate (bool rs) { }, string.Empty, string.Empty, string.Empty);
        }

        SingletonMono<Managers>.I.MailMgr.DeleteAllTypePost(postType);
        if (UIMailBox.GetActive())
        {
            UIMailBox.GetInst().InitData();
        }

        CFunc.Loading(false);
    }

    #region - PVP
    /// <summary>
    /// Requests the player's PvP status with only the account ID; RecvGetPvpInfo handles the reply.
    /// </summary>
    public void SendGetPvpInfo()
    {
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
        data.AddField("pN", "getpvpinfo");
        JSONObject arg = new JSONObject(JSONObject.Type.ARRAY); data.AddField("arg", arg);
        //Account ID				
        arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);

        if (CFunc.isWebLog) { Debug.Log("SendGetPvpInfo !!!!"); }

        Emit("fromclient", data);
        CFunc.Loading(true);
    }

    /// <summary>
    /// Loading is turned off first, so every exit path, including the null check, clears it.
    /// </summary>
    public void RecvGetPvpInfo(SocketIOEvent e)
    {
        CFunc.Loading(false);

        if (e.data == null)
            return;
        if (CFunc.isWebLog) Debug.Log("RecvGetPvpInfo =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate (bool rs) { }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }

        // Only the first element of the PvPInfo array is read.
        JSONObject pInfo = e.data.GetField("PvPInfo");
        SingletonMono<Managers>.I.UserInfo.IsDuelJoin = int.Parse(pInfo[0].GetField("IsPvPJoin").ToString()) == 1;
        SingletonMono<Managers>.I.UserInfo.DuelScore = int.Parse(pInfo[0].GetField("DuelScore").ToString());
        SingletonMono<Managers>.I.UserInfo.DuelUseCount = int.Parse(pInfo[0].GetField("PvPCount").ToString());
        
        // IsPvPCount is only ever cleared here, when the remaining count is 0; it is never set to
        // true.
        if (SingletonMono<Managers>.I.UserInfo.DuelUseCount == 0)
        {
            SingletonMono<Managers>.I.UserInfo.IsPvPCount = false;
        }

        SingletonMono<Managers>.I.UserInfo.DuelMaxUseCount = int.Parse(pInfo[0].GetField("MaxPvpCount").ToString());
        SingletonMono<Managers>.I.UserInfo.DuelRanking = int.Parse(pInfo[0].GetField("Rank").ToString());
        int totalDuel = int.Parse(pInfo[0].GetField("TotalDuel").ToString());
        int winDuel = int.Parse(pInfo[0].GetField("WinDuel").ToString());
        int winningSteak = int.Parse(pInfo[0].GetField("WinningStreak").ToString());
        SingletonMono<Managers>.I.UserInfo.DuelWin = winDuel;
        // Losses are derived rather than sent. For example, TotalDuel 12 and WinDuel 7 give
        // DuelLose 5.
        SingletonMono<Managers>.I.UserInfo.DuelLose = totalDuel - winDuel;
        SingletonMono<Managers>.I.UserInfo.DuelWinningStreak = winningSteak;
        SingletonMono<Managers>.I.UserInfo.DuelTime = int.Parse(pInfo[0].GetField("RemainTime").ToString());
        // A negative RemainTime is clamped to 0.
        if (SingletonMono<Managers>.I.UserInfo.DuelTime < 0)
        {
            SingletonMono<Managers>.I.UserInfo.DuelTime = 0;
        }

        int seasonIndex = int.Parse(pInfo[0].GetField("SeasonIndex").ToString());
        // A season change resets CanRefreshRankingTime to 0. For example, a stored index of 3 and
        // a received 4 trigger the reset. A negative stored index skips the reset, and the stored
        // index is then overwritten.
        if (SingletonMono<Managers>.I.UserInfo.DuelSeasonIndex >= 0 && SingletonMono<Managers>.I.UserInfo.DuelSeasonIndex != seasonIndex)
        {
            SingletonMono<Managers>.I.UserInfo.CanRefreshRankingTime = 0;
        }
        SingletonMono<Managers>.I.UserInfo.DuelSeasonIndex = seasonIndex;
        SingletonMono<Managers>.I.UserInfo.IsBeforeDuelJoin = int.Parse(pInfo[0].GetField("IsBeforeSeason").ToString()) == 1;
        SingletonMono<Managers>.I.UserInfo.IsOpenRealPvp = int.Parse(pInfo[0].GetField("IsOpenRealPvp").ToString()) == 1;

        JSONObject pbInfo = e.data.GetField("BeforePvPInfo");
        // Previous-season data is read only when IsBeforeSeason is 1 and BeforePvPInfo is present.
        // An IsShow value of 0 sets IsBeforeRewardShow to true.
        if (SingletonMono<Managers>.I.UserInfo.IsBeforeDuelJoin && pbInfo != null)
        {
            SingletonMono<Managers>.I.UserInfo.IsBeforeRewardShow = int.Parse(pbInfo.GetField("IsShow").ToString()) == 0;
            SingletonMono<Managers>.I.UserInfo.BeforeDuelRanking = int.Parse(pbInfo.GetField("Rank").ToString());
            SingletonMono<Managers>.I.UserInfo.BeforeDuelScore = int.Parse(pbInfo.GetField("DuelScore").ToString());
            SingletonMono<Managers>.I.UserInfo.BeforeDuelGrade = int.Parse(pbInfo.GetField("RewardType").ToString());
            // Invariant culture keeps the decimal point parsing independent of the device locale.
            SingletonMono<Managers>.I.UserInfo.BeforeDuelPercent = float.Parse(pbInfo.GetField("Percent").ToString(), System.Globalization.CultureInfo.InvariantCulture);
            if (SingletonMono<Managers>.I.UserInfo.IsBeforeRewardShow)
            {
                // The returned list is not kept; only the call's own handling of the data matters
                // here.
                GetRewardItems(e.data);
            }
        }

        // The wait and AI-select screens are closed before switching to the PvP menu. This is also
        // how a successful cancel, which calls SendGetPvpInfo, returns the player from the wait
        // screen.
        if (UIPvpWait.GetActive())
        {
            UIPvpWait.SetActive(false);
        }

        if (UIPvpAISelect.GetActive())
        {
            UIPvpAISelect.SetActive(false);
        }

        CFunc.GetUICM().SetUICommand(UIManager.UICommand.PvpBattle, EUtil.MainUIMode.TopMenu);
    }

    /// <summary>
    /// Requests AI opponent candidates with only the account ID; the reply fills duelSelectInfo.
    /// </summary>
    public void SendStartAIPvpMatch()
    {
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
        data.AddField("pN", "startpvpmatch_ai");
        JSONObject arg = new JSONObject(JSONObject.Type.ARRAY); data.AddField("arg", arg);
        //Account ID				
        arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);

        if (CFunc.isWebLog) { Debug.Log("SendStartPvpMatch !!!!"); }

        Emit("fromclient", data);
        CFunc.Loading(true);
    }


    public void RecvStartAIPvpMatch(SocketIOEvent e)
    {
        CFunc.Loading(false);

        if (e.data == null)
            return;
        if (CFunc.isWebLog) Debug.Log("RecvStartPvpMatch =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.PvpEnterRoom, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate (bool rs) { }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }

        // The candidate list is cleared and rebuilt only when SearchInfo is present. Otherwise the
        // old list and the current screen stay as they are.
        JSONObject list = e.data.GetField("SearchInfo");
        if (list)
        {
            SingletonMono<Managers>.I.UserInfo.duelSelectInfo.Clear();
            for (int i = 0; i < list.Count; ++i)
            {
                var uI = new UserManager.DuelSelectInfo();

                uI.SelectLevel = int.Parse(list[i].GetField("SelectLevel").ToString());
                uI.AccountID = int.Parse(list[i].GetField("AccountID").ToString());
                uI.MasterIndex = int.Parse(list[i].GetField("SelectMasterIndex").ToString());
                // The nickname is read through str, the field's raw string value, rather than
                // through ToString like the numeric fields.
                uI.Nickname = list[i].GetField("NickName").str;
                uI.Level = int.Parse(list[i].GetField("UserLevel").ToString());
                uI.DuelScore = int.Parse(list[i].GetField("DuelScore").ToString());
                uI.Nation = int.Parse(list[i].GetField("Nation").ToString());
                uI.IsGuild = int.Parse(list[i].GetField("IsGuild").ToString()) == 1;
                // Guild mark and league fields are read only when IsGuild is 1. Otherwise they
                // keep the new object's defaults.
                if (uI.IsGuild)
                {
                    uI.MarkA = int.Parse(list[i].GetField("MarkA").ToString());
                    uI.MarkB = int.Parse(list[i].GetField("MarkB").ToString());
                    uI.BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(list[i].GetField("League").ToString()));
                }
                SingletonMono<Managers>.I.UserInfo.duelSelectInfo.Add(uI);
            }
            
            CFunc.GetUICM().AllClose(UIManager.CloseMenuType.PvpBattle);
            UIPvpAISelect.SetActive(true);
        }
    }

    /// <summary>
    /// Starts an AI battle against the chosen candidate, normally an AccountID taken from
    /// duelSelectInfo.
    /// </summary>
    public void SendStartAIPvp(int SelectAccountID)
    {
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
        data.AddField("pN", "startpvp_ai");
        JSONObject arg = new JSONObject(JSONObject.Type.ARRAY); data.AddField("arg", arg);
        //Account ID				
        arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        arg.Add(SelectAccountID);

        if (CFunc.isWebLog) { Debug.Log("SendStartPvpMatch !!!!"); }

        Emit("fromclient", data);
        CFunc.Loading(true);
    }

    public void RecvStartAIPvp(SocketIOEvent e)
    {
        CFunc.Loading(false);

        if (e.data == null)
            return;
        if (CFunc.isWebLog) Debug.Log("RecvStartAIPvp =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.PvpEnterRoom, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate (bool rs) { }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }

        // On success, the double-score flag is set and the opponent's deck is requested. Battle
        // setup then continues in that reply, tagged AIPvpBattleInfo.
        JSONObject sData = e.data.GetField("StartInfo");
        if (sData != null)
        {
            int selectId = int.Parse(sData.GetField("SelectAccountID").ToString());
            var dMode = int.Parse(sData.GetField("IsDoubleGame").ToString());
            SingletonMono<Managers>.I.Battle.PvpDoubleScoreMode = (dMode == 1) ? true : false;
            SendOtherDeckInfo(selectId, EUtil.ReqUserInfoType.AIPvpBattleInfo);
        }
    }

    /// <summary>
    /// Enters live matchmaking with the chosen deck index; a successful reply shows the wait
    /// screen.
    /// </summary>
    public void SendStartPvpMatch(int selectDeck)
    {
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
        data.AddField("pN", "startpvpmatch");
        JSONObject arg = new JSONObject(JSONObject.Type.ARRAY); data.AddField("arg", arg);
        //Account ID				
        arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        //selectDeck
        arg.Add(selectDeck);

        if (CFunc.isWebLog) { Debug.Log("SendStartPvpMatch !!!!"); }

        Emit("fromclient", data);
        CFunc.Loading(true);
    }


    public void RecvStartPvpMatch(SocketIOEvent e)
    {
        CFunc.Loading(false);

        if (e.data == null)
            return;
        if (CFunc.isWebLog) Debug.Log("RecvStartPvpMatch =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.PvpEnterRoom, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate (bool rs) { }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }

        // The check prevents closing menus and reopening the wait screen when it is already
        // showing.
        if (!UIPvpWait.GetActive())
        {
            CFunc.GetUICM().AllClose(UIManager.CloseMenuType.PvpBattle);
            UIPvpWait.SetActive(true);
        }
    }

    /// <summary>
    /// Leaves matchmaking. On success, RecvCancelPvpMatch chains into SendGetPvpInfo to reload the
    /// lobby.
    /// </summary>
    public void SendCancelPvpMatch()
    {
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
        data.AddField("pN", "cancelpvpmatch");
        JSONObject arg = new JSONObject(JSONObject.Type.ARRAY); data.AddField("arg", arg);
        //Account ID				
        arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);

        if (CFunc.isWebLog) { Debug.Log("SendCancelPvpMatch !!!!"); }

        Emit("fromclient", data);
        CFunc.Loading(true);
    }

    public void RecvCancelPvpMatch(SocketIOEvent e)
    {
        CFunc.Loading(false);

        if (e.data == null)
            return;
        if (CFunc.isWebLog) Debug.Log("RecvCancelPvpMatch =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.PvpEnterRoom, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate (bool rs) { }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }

        SendGetPvpInfo();
    }

    /// <summary>
    /// Start of a live match. Loading is turned on and stays on while the opponent's deck is
    /// fetched through SendOtherDeckInfo.
    /// </summary>
    public void RecvStartPvp(SocketIOEvent e)
    {
        CFunc.Loading(true);
        if (e.data == null)
            return;
        if (CFunc.isWebLog) Debug.Log("RecvStartPvp =>" + e.data);

		// pvp게임이 끝난 상황이면 초기화시켜주자
		if( UIPvpResult.GetInst() )
		{
			SingletonMono<Managers>.I.Battle.ClearInit();
		}

		JSONObject pInfo = e.data.GetField("PvPInfo");
        if (pInfo != null)
        {
            // First is the account ID of the player who moves first. Comparing it with the
            // player's own ID sets all three turn and ownership flags.
            int first = int.Parse(pInfo.GetField("First").ToString());
            bool isHeroFirst = SingletonMono<Managers>.I.UserInfo.AccountID == first;
            SingletonMono<Managers>.I.Battle.IsHeroTurnCheck = isHeroFirst;
            SingletonMono<Managers>.I.Battle.IsNextRoundStartHero = isHeroFirst;
            SingletonMono<Managers>.I.Battle.IsPvpOwnerPlayer = isHeroFirst;

            int mapNumber = int.Parse(pInfo.GetField("MapNumber").ToString());
            SingletonMono<Managers>.I.Battle.PvpMap = mapNumber;

            // The opponent is whichever of AccountIDA and AccountIDB differs from the player's own
            // ID. The double-game flag is read from the other letter, and the deck from the
            // opponent's letter. For example, if own ID 100, A=200 and B=100, the code uses
            // opponent 200, IsDoubleGameB and SelectDeckA.
            int selectId = int.Parse(pInfo.GetField("AccountIDA").ToString());
            if (selectId != SingletonMono<Managers>.I.UserInfo.AccountID)
            {                
                var dMode = int.Parse(pInfo.GetField("IsDoubleGameB").ToString());
                SingletonMono<Managers>.I.Battle.PvpDoubleScoreMode = (dMode == 1) ? true : false;
                var selectDeck = int.Parse(pInfo.GetField("SelectDeckA").ToString());
                SendOtherDeckInfo(selectId, EUtil.ReqUserInfoType.RealPvpBattleInfo, selectDeck);
                // Returning here stops the B-side check from running as well. If both IDs equal
                // the player's own, no deck request is sent.
                return;
            }            

            selectId = int.Parse(pInfo.GetField("AccountIDB").ToString());
            if (selectId != SingletonMono<Managers>.I.UserInfo.AccountID)
            {             
                var dMode = int.Parse(pInfo.GetField("IsDoubleGameA").ToString());
                SingletonMono<Managers>.I.Battle.PvpDoubleScoreMode = (dMode == 1) ? true : false;
                var selectDeck = int.Parse(pInfo.GetField("SelectDeckB").ToString());
                SendOtherDeckInfo(selectId, EUtil.ReqUserInfoType.RealPvpBattleInfo, selectDeck);
            }
        }
    }
    
    /// <summary>
    /// Serializes an ActionCommand for the opponent. Enums are sent as ints, and each target
    /// carries separate Damage, Cri and Miss arrays in list order. No loading indicator is shown,
    /// so the battle keeps running. The field names must match the ones RecvPvpAction reads, or the
    /// other client fails to parse.
    /// </summary>
    public void SendPvpAction(ActionCommand cmd)
    {
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
        data.AddField("pN", "pvpaction");
        JSONObject arg = new JSONObject(JSONObject.Type.ARRAY); data.AddField("arg", arg);
        JSONObject actionData = new JSONObject(JSONObject.Type.OBJECT);
        actionData.AddField("attackerSlot", (int)cmd.attackerSlot);
        actionData.AddField("actionType", (int)cmd.actionType);
        actionData.AddField("targetEnemy", cmd.targetEnemy);
        actionData.AddField("attackBuffApply", cmd.attackBuffApply);
        actionData.AddField("addBuffApply", cmd.addBuffApply);
        actionData.AddField("addBuffTargetEnemy", cmd.addBuffTargetEnemy);
        actionData.AddField("syncHP", cmd.syncHP);
        actionData.AddField("syncMP", cmd.syncMP);
        var listTargetSlot = new JSONObject(JSONObject.Type.ARRAY); actionData.AddField("targetSlotList", listTargetSlot);
        for (int i = 0; i < cmd.targetSlotList.Count; ++i)
        {
            var targetObj = new JSONObject(JSONObject.Type.OBJECT);
            var tData = cmd.targetSlotList[i];
            targetObj.AddField("targetSlot", (int)tData.targetSlot);
            var listDemage = new JSONObject(JSONObject.Type.ARRAY); targetObj.AddField("Damage", listDemage);
            for (int j = 0; j < tData.Damage.Count; ++j)
            {
                listDemage.Add(tData.Damage[j]);
            }
            var listCri = new JSONObject(JSONObject.Type.ARRAY); targetObj.AddField("Cri", listCri);
            for (int j = 0; j < tData.Cri.Count; ++j)
            {
                listCri.Add(tData.Cri[j]);
            }
            var listMiss = new JSONObject(JSONObject.Type.ARRAY); targetObj.AddField("Miss", listMiss);
            for (int j = 0; j < tData.Miss.Count; ++j)
            {
                listMiss.Add(tData.Miss[j]);
            }
            listTargetSlot.Add(targetObj);
        }
        var addBuffSolt = new JSONObject(JSONObject.Type.ARRAY); actionData.AddField("addBuffTargetSlotList", addBuffSolt);
        for (int i = 0; i < cmd.addBuffTargetSlotList.Count; ++i)
        {
            addBuffSolt.Add((int)cmd.addBuffTargetSlotList[i]);
        }
        arg.Add(actionData);

        if (CFunc.isWebLog) { Debug.Log("Send : " + data.ToString()); }

        Emit("fromclient", data);
    }

    /// <summary>
    /// Rebuilds the opponent's ActionCommand from "actiondata", mirroring SendPvpAction field by
    /// field, and queues it through AddComandTurnAction. Unlike the lobby handlers, an error here
    /// shows a popup without changing loading.
    /// </summary>
    public void RecvPvpAction(SocketIOEvent e)
    {
        if (e.data == null)
            return;
        if (CFunc.isWebLog) Debug.Log("RecvPvpAction =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate (bool rs) { }, string.Empty, string.Empty, string.Empty);
            return;
        }
        
        ActionCommand cmd = new ActionCommand();
        
        var actionData = e.data.GetField("actiondata");
        cmd.attackerSlot = (EUtil.MobSlot)(int.Parse(actionData.GetField("attackerSlot").ToString()));
        cmd.actionType = (EUtil.PvpActionType)(int.Parse(actionData.GetField("actionType").ToString()));
        // bool.Parse reads the JSON true/false text, and floats use invariant culture, matching
        // how the values were serialized.
        cmd.targetEnemy = bool.Parse(actionData.GetField("targetEnemy").ToString());
        cmd.attackBuffApply = bool.Parse(actionData.GetField("attackBuffApply").ToString());
        cmd.addBuffApply = bool.Parse(actionData.GetField("addBuffApply").ToString());
        cmd.addBuffTargetEnemy = bool.Parse(actionData.GetField("addBuffTargetEnemy").ToString());
        cmd.syncHP = float.Parse(actionData.GetField("syncHP").ToString(), System.Globalization.CultureInfo.InvariantCulture);
        cmd.syncMP = float.Parse(actionData.GetField("syncMP").ToString(), System.Globalization.CultureInfo.InvariantCulture);
        var targetData = actionData.GetField("targetSlotList");
        for(int i=0; i<targetData.Count; ++i)
        {
            ActionTarget subData = new ActionTarget();
            subData.targetSlot = (EUtil.MobSlot)(int.Parse(targetData[i].GetField("targetSlot").ToString()));
            var dmgList = targetData[i].GetField("Damage");
            for (int damage_i = 0; damage_i < dmgList.Count; ++damage_i)
            {
                subData.Damage.Add(float.Parse(dmgList[damage_i].ToString(), System.Globalization.CultureInfo.InvariantCulture));
            }
            var criList = targetData[i].GetField("Cri");
            for (int cri_i = 0; cri_i < criList.Count; ++cri_i)
            {
                subData.Cri.Add(bool.Parse(criList[cri_i].ToString()));
            }
            var missList = targetData[i].GetField("Miss");
            for (int miss_i = 0; miss_i < missList.Count; ++miss_i)
            {
                subData.Miss.Add(bool.Parse(missList[miss_i].ToString()));
            }
            cmd.targetSlotList.Add(subData);
        }
        var addbuffSlot = actionData.GetField("addBuffTargetSlotList");
        for (int i = 0; i < addbuffSlot.Count; ++i)
        { 
            cmd.addBuffTargetSlotList.Add((EUtil.MobSlot)int.Parse(addbuffSlot[i].ToString()));
        }
        SingletonMono<Managers>.I.Battle.AddComandTurnAction(cmd);
    }

    /// <summary>
    /// Sends the turn sync packet with an empty arg array.
    /// </summary>
    public void SendPvpTurnWaitLose()
    {
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
        data.AddField("pN", "pvpturnsync");
        JSONObject arg = new JSONObject(JSONObject.Type.ARRAY); data.AddField("arg", arg);

        if (CFunc.isWebLog) { Debug.Log("SendPvpTurnSync !!!!"); }

        Emit("fromclient", data);
    }

    public void RecvPvpTurnWaitLose(SocketIOEvent e)
    {
        if (e.data == null)
            return;
        if (CFunc.isWebLog) Debug.Log("RecvPvpTurnSync =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate (bool rs) { }, string.Empty, string.Empty, string.Empty);
            return;
        }

        // Inside the battle zone, the battle is finished and SendEndPvp is sent with the
        // opponent's ID and mode. Its last argument is false when IsHeroTurnCheck is true and true
        // otherwise.
        if (SingletonMono<Managers>.I.Map.CurrentMapType == EUtil.MapType.BattleZone)
        {
            SingletonMono<Managers>.I.Battle.FinishPvp();
            if (SingletonMono<Managers>.I.Battle.IsHeroTurnCheck)
            {
                SingletonMono<Managers>.I.Web.SendEndPvp(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.accountID, SingletonMono<Managers>.I.Battle.PvpMode, false);
            }
            else
            {
                SingletonMono<Managers>.I.Web.SendEndPvp(SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.accountID, SingletonMono<Managers>.I.Battle.PvpMode, true);
            }
        }
        else
        {
            // Outside the battle zone, only PvpRealLose is set, for the stage to act on later.
            SingletonMono<Managers>.I.Stage.PvpRealLose = true;
        }
    }

    #endregion
}
