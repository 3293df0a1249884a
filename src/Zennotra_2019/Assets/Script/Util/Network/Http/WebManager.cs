/*
 * Client side of a socket.io request/response protocol, written as pairs of methods: each Send
 * method builds a JSON object whose "pN" field names the request and whose "arg" array carries
 * positional arguments (always starting with the account ID), then emits it on the "fromclient"
 * event. The matching Recv/Rev method takes the SocketIOEvent payload, checks the "e" code, and on
 * success copies the returned fields into the shared Managers.I state (UserInfo, Guild, MailMgr)
 * and refreshes whichever HUD or UI panels are open. Most Send methods turn the loading indicator
 * on, and their receivers turn it off on both the error and the success path. The chat, channel
 * and reconnect sends do not touch the indicator.
 */
using UnityEngine;
using SocketIO;
using System;

public partial class WebManager : MonoBehaviour {
    /// <summary>
    ///  장비해제 요청
    /// </summary>
    /// <param name="heroAccountID"></param>
    /// <param name="EquipPos"></param>
    /// <param name="itemAccountID"></param>
    public void SendUnEquipheroitem(int heroAccountID, int EquipPos, int itemAccountID )
    {
        // Envelope shared by every request: "pN" is the request name and "arg" is the argument
        // array built below.
        JSONObject send = new JSONObject(JSONObject.Type.OBJECT);
        send.AddField("pN", "unequipheroitem");

        // The array is attached to send before it is filled. The Add calls below therefore rely on
        // send holding this same array object.
        JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
        send.AddField("arg", data);
        // Arguments are positional, so the order account, hero, equip slot, item is part of the
        // request format. Reordering these calls changes what each position means.
        data.Add(Managers.I.UserInfo.AccountID);
        data.Add(heroAccountID);
        data.Add(EquipPos);
        data.Add(itemAccountID);

        if (CFunc.isWebLog)
            Debug.Log("SendUnEquipheroitem !!!!");
        Emit("fromclient", send);
        // Loading is switched on only after the emit. RevUnEquipheroitem switches it off on both
        // the error path and the success path.
        CFunc.Loading(true);
    }

    /// <summary>
    ///  장비해제 응답
    /// </summary>
    /// <param name="e"></param>
    public void RevUnEquipheroitem(SocketIOEvent e)
    {
        // With no payload the handler returns before logging or touching any state.
        if (e.data == null) { return; }

        if (CFunc.isWebLog) {
            Debug.Log("RevUnEquipheroitem =>" + e.data);
        }

        // Only an error code whose text is exactly "0" counts as success. Any other code shows a
        // popup with the message from CFunc.SetError, clears loading and stops before any state
        // changes.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.EquipItem, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result) => { }, "", "", "");
            CFunc.Loading(false);
            return;
        }

        JSONObject jsoninfo = e.data.GetField("info");
        // The bool conversion guards against a missing "info" field. In that case only the loading
        // indicator is cleared.
        if ((bool)jsoninfo)
        {
            // Only the first element of the info array is read. Its UpEquipItem field gives the
            // item account ID passed to the item list.
            int heroAccountID = int.Parse(jsoninfo[0].GetField("MobAccountID").ToString());
            int EquipPos = int.Parse(jsoninfo[0].GetField("EquipPos").ToString());
            int EquipItemAccountID = int.Parse(jsoninfo[0].GetField("UpEquipItem").ToString());
            int Ohoo = int.Parse(jsoninfo[0].GetField("Ohoo").ToString());

            // The server's Ohoo total replaces the local value outright instead of being adjusted
            // by a delta, and the top HUD values are then refreshed.
            Managers.I.UserInfo.Ohoo = Ohoo;
            CFunc.GetHUDC().TopInfos.SetValueUpdate();

            // The item list is told about the unequip only while it is open. Otherwise only the
            // Ohoo total changes here.
            if (UIItemList.GetActive()) {
                UIItemList.GetInst().UnEquipItemResult(heroAccountID, EquipPos, EquipItemAccountID, Ohoo );
            }
        }

        CFunc.Loading(false);
    }

    /// <summary>
    ///  스티커 옵션 변경 요청
    /// </summary>
    /// <param name="SerialNumber"></param>
    /// <param name="OptionPosition"></param>
    public void SendChangeStickerOption(int SerialNumber, int OptionPosition)
    {
        JSONObject send = new JSONObject(JSONObject.Type.OBJECT);
        send.AddField("pN", "changestickeroption");

        JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
        // Positional arguments: account, sticker serial number, option position.
        send.AddField("arg", data);
        data.Add(Managers.I.UserInfo.AccountID);
        data.Add(SerialNumber);
        data.Add(OptionPosition);

        if (CFunc.isWebLog)
            Debug.Log("SendChangeStickerOption !!!!");
        Emit("fromclient", send);
        CFunc.Loading(true);
    }

    /// <summary>
    ///  스티커 옵션 변경 응답
    /// </summary>
    /// <param name="e"></param>
    public void RecvChangeStickerOption(SocketIOEvent e)
    {
        if (e.data == null) { return; }

        if (CFunc.isWebLog) {
            Debug.Log("RecvChangeStickerOption =>" + e.data);
        }

        // Same error handling as the other receivers. Note that on success the loading indicator
        // is cleared before the item is updated, unlike the other handlers.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.EquipItem, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result) => { }, "", "", "");
            CFunc.Loading(false);
            return;
        }
        CFunc.Loading(false);


        // AssetType picks which currency CurrentAsset overwrites: 0 sets Gold, 1 sets Ohoo. Any
        // other value changes neither, but the HUD is still refreshed.
        int assetType = int.Parse(e.data.GetField("AssetType").ToString());
        int currentAsset = int.Parse(e.data.GetField("CurrentAsset").ToString());

        if (assetType == 0) {
            Managers.I.UserInfo.Gold = currentAsset;
        }
        else if (assetType == 1) {
            Managers.I.UserInfo.Ohoo = currentAsset;
        }
        CFunc.GetHUDC().TopInfos.SetValueUpdate();


        // SerialNumber and OptionPosition come back from the server rather than from the request,
        // so the item that gets updated is the one the response names.
        int AfterAbilitySetIndex = int.Parse(e.data.GetField("AfterAbilitySetIndex").ToString());
        int SerialNumber = int.Parse(e.data.GetField("SerialNumber").ToString());
        int OptionPosition = int.Parse(e.data.GetField("OptionPosition").ToString());

        Item item = Managers.I.UserInfo.GetItem(SerialNumber);

        // The new option is looked up by its ability set index. Value is read without a check, so
        // the lookup must return a value for this index.
        ItemAbilityData.AbilityInfo abilityInfo = ItemAbilityData.I.GetAbility(AfterAbilitySetIndex).Value;
        ItemAbilityData.AbilityInfo new_abilityInfo;
        new_abilityInfo = new ItemAbilityData.AbilityInfo();
        new_abilityInfo = abilityInfo;
        // The option's slot number is stamped into AbilityIndex so the stored entry records which
        // position it occupies.
        new_abilityInfo.AbilityIndex = OptionPosition;

        // Positions 0 and 1 are the regular ability slots. From 2 up the position is shifted into
        // PassiveAbilitySets, so for example position 3 writes PassiveAbilitySets[1].
        if (OptionPosition < 2)
        {
            item.AbilitySets[OptionPosition] = new_abilityInfo;
        }
        else {
            item.PassiveAbilitySets[OptionPosition - 2] = new_abilityInfo;
        }

        // If the sticker option popup is closed it is opened on this item and position; if it is
        // already open only that position is refreshed.
        if (UIStickerOptionPopup.GetActive() == false) {
            UIStickerOptionPopup.SetActive(true, item, OptionPosition);
        }
        else
        {
            UIStickerOptionPopup.GetInst().UpdateAbilitySet(OptionPosition);
        }

        // The sticker option screen, when open, also refreshes the changed position so both views
        // show the new option.
        if (UIStickerOption.GetActive()) {
            UIStickerOption.GetInst().UpdateAbilitySet(OptionPosition);
        }
    }

    /// <summary>
    ///  대표용병 변경
    /// </summary>
    /// <param name="masterIndex"></param>
    public void SendSelectMaster( int masterIndex )
    {
        JSONObject send = new JSONObject(JSONObject.Type.OBJECT);
        send.AddField("pN", "selectmaster");

        JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
        send.AddField("arg", data);
        // Positional arguments: account, then the index of the selected representative.
        data.Add(Managers.I.UserInfo.AccountID);
        data.Add(masterIndex);

        if (CFunc.isWebLog)
            Debug.Log("SendSelectMaster !!!!");
        Emit("fromclient", send);
        CFunc.Loading(true);
    }

    /// <summary>
    ///  대표용병 변경 응답
    /// </summary>
    /// <param name="e"></param>
    public void RecvSelectMaster(SocketIOEvent e)
    {
        if (e.data == null) { return; }

        if (CFunc.isWebLog) {
            Debug.Log("RecvSelectMaster =>" + e.data);
        }

        if (e.data["e"].ToString().Equals("0") == false)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.EquipItem, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result) => { }, "", "", "");
            CFunc.Loading(false);
            return;
        }

        // On success only SelectMasterIndex is stored from the first info element. The profile
        // part of the HUD is refreshed, not the value part.
        JSONObject jsoninfo = e.data.GetField("info");
        if ((bool)jsoninfo)
        {
            int accountID = int.Parse(jsoninfo[0].GetField("AccountID").ToString());
            int selectMasterIndex = int.Parse(jsoninfo[0].GetField("SelectMasterIndex").ToString());

            Managers.I.UserInfo.SelectMasterIndex = selectMasterIndex;
            CFunc.GetHUDC().TopInfos.SetProfileUpdate();

        }

        CFunc.Loading(false);
    }

    /// <summary>
    /// 길드전 보상
    /// </summary>
    public void SendRewardGuildWar()
    {
        JSONObject send = new JSONObject(JSONObject.Type.OBJECT);
        send.AddField("pN", "rewardguildwar");

        JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
        send.AddField("arg", data);
        data.Add(Managers.I.UserInfo.AccountID);
        // The guild index is read from Managers.I.Guild.MyGuild, so a guild must be loaded before
        // this request is sent.
        data.Add(Managers.I.Guild.MyGuild.Index);

        if (CFunc.isWebLog)
            Debug.Log("SendRewardGuildWar !!!!");
        Emit("fromclient", send);
        CFunc.Loading(true);
    }

    /// <summary>
    ///  길드전 보상 응답
    /// </summary>
    /// <param name="e"></param>
    public void RecvRewardGuildWar(SocketIOEvent e) 
    {
        if (e.data == null) { return; }

        if (CFunc.isWebLog) {
            Debug.Log("RecvRewardGuildWar =>" + e.data);
        }


        if (e.data["e"].ToString().Equals("0") == false)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.EquipItem, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result) => { }, "", "", "");
            CFunc.Loading(false);
            return;
        }

        // The reward record is created before the info check. If "info" is missing, the reward
        // window still opens with this record's default values.
        UIGuildBattleReward.GuildBattleReward info = new UIGuildBattleReward.GuildBattleReward();

        JSONObject rewardInfo = e.data.GetField("info");
        if ( (bool)rewardInfo ) {
            // The private gold, guild-war gold and item count are copied into the reward window's
            // fields under different names.
            info.RewardGold = int.Parse(rewardInfo[0].GetField("RewardPrivateGold").ToString());
            info.RewardGuildGold = int.Parse(rewardInfo[0].GetField("RewardGuildWarGold").ToString());
            info.RewardItem = int.Parse(rewardInfo[0].GetField("GetItemCount").ToString());

            int BeforeRank = int.Parse(rewardInfo[0].GetField("BeforeRank").ToString());
            int CurrentRank = int.Parse(rewardInfo[0].GetField("CurrentRank").ToString());
            info.Rank = CurrentRank;
            // PlusRank is the earlier rank minus the current one. For example, going from rank 5
            // to rank 3 gives 2; a drop from 3 to 5 gives -2.
            info.PlusRank = BeforeRank - CurrentRank;

            int TotalRound = int.Parse(rewardInfo[0].GetField("TotalRound").ToString());
            int CurrentRound = int.Parse(rewardInfo[0].GetField("CurrentRound").ToString());
            info.CurrentRound = CurrentRound;
            // Remaining rounds are the total minus the current round minus one. For example,
            // TotalRound 7 and CurrentRound 3 give 3.
            info.RemainderRoundCount = TotalRound - CurrentRound-1;

            int WarWinCount = int.Parse(rewardInfo[0].GetField("WarWinCount").ToString());
            int WarLoseCount = int.Parse(rewardInfo[0].GetField("WarLoseCount").ToString());
            info.BattleScoreWin = WarWinCount;
            info.BattleScoreLose = WarLoseCount;
            // Draws are taken as the rounds before the current one minus wins and losses. For
            // example, CurrentRound 4, 2 wins and 0 losses give 1 draw.
            info.BattleScoreDraw = (CurrentRound-1) - WarWinCount - WarLoseCount;


            int WinGuildIndex = int.Parse(rewardInfo[0].GetField("WinGuildIndex").ToString());
            // A winning guild index of 0 means a draw. Otherwise the result is a win only when the
            // index equals the player's own guild index, and a loss for any other guild.
            if (WinGuildIndex == 0) {
                info.Result = EUtil.BattleResult.Draw;
            }
            else {
                if ( WinGuildIndex == Managers.I.Guild.MyGuild.Index )
                {
                    info.Result = EUtil.BattleResult.Win;
                }
                else {
                    info.Result = EUtil.BattleResult.Lose;
                }
            }
        }

        // The reward window is opened and loading cleared on every success path, whether or not
        // info was present.
        UIGuildBattleReward.SetActive(true, info);
        CFunc.Loading(false);
    }

    /// <summary>
    ///  치트키 길드전 초기화
    /// </summary>
    public void SendCheatGuildBattleReset()
    {
        JSONObject send = new JSONObject(JSONObject.Type.OBJECT);
        send.AddField("pN", "cheat_guildbattlereset");

        JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
        send.AddField("arg", data);
        // The only argument is the account ID.
        data.Add(Managers.I.UserInfo.AccountID);

        if (CFunc.isWebLog)
            Debug.Log("SendCheatGuildBattleReset !!!!");
        Emit("fromclient", send);
        CFunc.Loading(true);
    }

    /// <summary>
    ///  치트키 길드전 초기화 응답
    /// </summary>
    /// <param name="e"></param>
    public void RecvCheatGuildBattleReset(SocketIOEvent e)
    {
        if (e.data == null) { return; }

        if (CFunc.isWebLog) {
            Debug.Log("RecvCheatGuildBattleReset =>" + e.data);
        }

        if (e.data["e"].ToString().Equals("0") == false)
        {
            // The error popup here uses the GuildJoin popup ID, while the neighbouring handlers
            // use EquipItem. On success nothing changes beyond clearing loading.
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result) => { }, "", "", "");
            CFunc.Loading(false);
            return;
        }

        CFunc.Loading(false);
    }



    /// <summary>
    /// 길드 채팅 보내기
    /// </summary>
    /// <param name="szMsg"></param>
    public void SendGuildchatting(string szMsg)
    {
        JSONObject send = new JSONObject(JSONObject.Type.OBJECT);
        send.AddField("pN", "guildchatting");

        JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
        send.AddField("arg", data);
        // Positional arguments: account, own guild name, nickname, message text. No loading
        // indicator is shown for chat.
        data.Add(Managers.I.UserInfo.AccountID);
        data.Add(Managers.I.Guild.MyGuild.Name);
        data.Add(Managers.I.UserInfo.NickName);
        data.Add(szMsg);

        if (CFunc.isWebLog)
            Debug.Log("SendGuildchatting !!!!");
        Emit("fromclient", send);
    }

    /// <summary>
    /// 길드 채팅 받기
    /// </summary>
    /// <param name="e"></param>
    public void RevGuildchatting(SocketIOEvent e)
    {
        if (e.data == null) { return; }
        // Unlike the other receivers, this handler does not check an "e" code. It only looks for a
        // "Msg" field.
        JSONObject jsondata = e.data.GetField("Msg");


        if (CFunc.isWebLog) {
            Debug.Log("RevGuildchatting =>" + e.data);
        }

        
        if ((bool)jsondata)
        {
            // The message is read as the node's string value, so the quotes that ToString would
            // include are left out.
            string szmsg = jsondata.str;
            if (CFunc.isWebLog)
                Debug.Log("RevGuildchatting =>" + szmsg);

            // The message is passed on only while the chat window is open. Nothing else in this
            // handler keeps it.
            if (UIChatting.GetActive()) {
                UIChatting.GetInst().OnOtherChat(szmsg);
            }
        }
    }


    /// <summary>
    /// 채팅 채널 보내기
    /// </summary>
    /// <param name="szMsg"></param>
    public void SendChannelchatting(string szMsg)
    {
        JSONObject send = new JSONObject(JSONObject.Type.OBJECT);
        send.AddField("pN", "channelchatting");

        JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
        send.AddField("arg", data);
        // Positional arguments: account, nickname, message text. Chat sends do not toggle loading.
        data.Add(Managers.I.UserInfo.AccountID);
        data.Add(Managers.I.UserInfo.NickName);
        data.Add(szMsg);

        if (CFunc.isWebLog)
            Debug.Log("SendChannelchatting !!!!");
        Emit("fromclient", send);
    }

    /// <summary>
    /// 채팅 채널 받기
    /// </summary>
    /// <param name="e"></param>
    public void RevChannelchatting(SocketIOEvent e)
    {
        if (e.data == null) { return; }

        if (CFunc.isWebLog) {
            Debug.Log("RevChannelchatting =>" + e.data);
        }
        

        // The sender and text come from the nested "ChannelInfo" object. There is no error-code
        // check.
        JSONObject jsondata = e.data.GetField("ChannelInfo");
        if ((bool)jsondata)
        {
            string sznickName = (jsondata.GetField("NickName")).str;
            string szmsg = (jsondata.GetField("Msg")).str;

            // The line is built as the localized Text_978 prefix, a space, the nickname, ": " and
            // the text. For example, prefix "P", nickname "Nick" and text "hi" give "P Nick: hi".
            string mergeString = LangData.Get("Text_978") + " " + sznickName + ": " + szmsg;
            // The line is always added through CFunc.AddChatting, appended to the chat window only
            // when it is open, and the HUD's last-chat line is refreshed afterwards.
            CFunc.AddChatting(mergeString);
            if (UIChat.GetActive()) {
                UIChat.GetInst().AddMsg(mergeString);
            }
            

            CFunc.GetHUDC().SetLastChat();
        }
    }

    /// <summary>
    /// 언어 변경 및 채널 이동
    /// </summary>
    /// <param name="language"></param>
    /// <param name="channel"></param>
    public void SendChangeChannel(EUtil.Language language, int channel)
    {
        JSONObject send = new JSONObject(JSONObject.Type.OBJECT);
        send.AddField("pN", "changechannel");

        JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
        send.AddField("arg", data);
        data.Add(Managers.I.UserInfo.AccountID);
        // Channel comes before language, and the language enum is sent as its integer value.
        data.Add(channel);
        data.Add((int)language);

        if (CFunc.isWebLog)
            Debug.Log("SendChangeChannel !!!!" + Managers.I.UserInfo.ChannelNumber + "@@" + Managers.I.UserInfo.Lang);
        Emit("fromclient", send);
    }

    /// <summary>
    /// 언어 변경 및 채널 이동 받기
    /// </summary>
    /// <param name="e"></param>
    public void RevChangeChannel(SocketIOEvent e)
    {
        if (e.data == null) { return; }

        if (CFunc.isWebLog) {
            Debug.Log("RevChangeChannel =>" + e.data);
        }
        

        // Language and channel in UserInfo are changed only from the server's "ChannelInfo" reply,
        // never by the send call.
        JSONObject jsondata = e.data.GetField("ChannelInfo");
        if ((bool)jsondata)
        {
            Managers.I.UserInfo.Lang = int.Parse((jsondata.GetField("Language")).ToString());
            Managers.I.UserInfo.ChannelNumber = int.Parse((jsondata.GetField("ChannelNumber")).ToString());

            // The notice is Text_977 followed by Text_979 formatted with the new channel number as
            // its {0} argument.
            string mergeString = LangData.Get("Text_977") + " " + string.Format(LangData.Get("Text_979"), Managers.I.UserInfo.ChannelNumber);
            CFunc.AddChatting(mergeString);
            if (UIChat.GetActive())
            {
                // The open chat window is reset for the new channel before the notice is added, so
                // the notice is the first line after the reset.
                UIChat.GetInst().InitChannel();
                UIChat.GetInst().AddMsg(mergeString);
            }
            
            CFunc.GetHUDC().SetLastChat();
        }
    }


    /// <summary>
    /// 재접속 보내기
    /// </summary>
    public void SendReconnect()
    {
        JSONObject send = new JSONObject(JSONObject.Type.OBJECT);
        send.AddField("pN", "reconnect");

        JSONObject data = new JSONObject(JSONObject.Type.ARRAY);

        send.AddField("arg", data);
        // The reconnect payload resends account, guild name, nickname, language, channel number
        // and the device UDID, in that order. It reads MyGuild, so guild data must be present.
        data.Add(Managers.I.UserInfo.AccountID);
        data.Add(Managers.I.Guild.MyGuild.Name);
        data.Add(Managers.I.UserInfo.NickName);
        data.Add(Managers.I.UserInfo.Lang);
        data.Add(Managers.I.UserInfo.ChannelNumber);
        data.Add(PlatformUtil.GetUDID());

        if (CFunc.isWebLog)
            Debug.Log("SendReconnect !!!!");
        Emit("fromclient", send);
    }

    /// <summary>
    /// 재접속 받기
    /// </summary>
    /// <param name="e"></param>
    public void RevreconnectChatting(SocketIOEvent e)
    {
        if (e.data == null) { return; }

        if (CFunc.isWebLog) {
            Debug.Log("RevreconnectChatting =>" + e.data);
        }
        

        // Both the error branch and the success path end without changing any state. The handler
        // only logs the payload.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            return;
        }
    }



    /// <summary>
    ///  우편함 조회 
    /// </summary>
    public void SendPostList()
    {
        JSONObject send = new JSONObject(JSONObject.Type.OBJECT);
        send.AddField("pN", "postlist");

        JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
        send.AddField("arg", data);
        // Along with the account, the last known index for each of the four mail categories is
        // sent, in the order friendship, random box, gift, notice.
        data.Add(Managers.I.UserInfo.AccountID);
        data.Add(Managers.I.MailMgr.FriendShipMailLastIndex);
        data.Add(Managers.I.MailMgr.RandomMailLastIndex);
        data.Add(Managers.I.MailMgr.GiftMailLastIndex);
        data.Add(Managers.I.MailMgr.NoticeMailLastIndex);

        if (CFunc.isWebLog)
            Debug.Log("SendPostList !!!!");
        Emit("fromclient", send);
        CFunc.Loading(true);
    }

    /// <summary>
    ///  우편함 조회 
    /// </summary>
    /// <param name="e"></param>
    public void RevPostList(SocketIOEvent e)
    {
        if (e.data == null) { return; }

        if (CFunc.isWebLog) {
            Debug.Log("RevPostList =>" + e.data);
        }


        // Errors show the MailList popup and return before any indexes or lists change.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.MailList, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result) => { }, "", "", "");
            CFunc.Loading(false);
            return;
        }

        // The four last-index values from the reply replace the local ones. SendPostList sends
        // them back on the next request.
        Managers.I.MailMgr.FriendShipMailLastIndex = int.Parse(e.data.GetField("FriendShipMailLastIndex").ToString());
        Managers.I.MailMgr.RandomMailLastIndex = int.Parse(e.data.GetField("RandomMailLastIndex").ToString());
        Managers.I.MailMgr.GiftMailLastIndex = int.Parse(e.data.GetField("GiftMailLastIndex").ToString());
        Managers.I.MailMgr.NoticeMailLastIndex = int.Parse(e.data.GetField("NoticeMailLastIndex").ToString());

        Managers.I.UserInfo.FriendshipPointOfTotay = int.Parse(e.data.GetField("GetFriendshipPointOfTotay").ToString());

        JSONObject jsoninfo1 = e.data.GetField("FriendShipPostList");
        // Each list is processed only if its field is present. Entries are appended to the
        // manager's existing lists, which this method does not clear.
        if(jsoninfo1 != null)
        {
            for (int i = 0; i < jsoninfo1.Count; i++)
            {
                MailManager.FriendShipPost post = new MailManager.FriendShipPost();

                post.Index = int.Parse(jsoninfo1[i].GetField("Index").ToString());
                post.PostType = (EUtil.MailPostType)(int.Parse(jsoninfo1[i].GetField("PostType").ToString()));
                post.TitleType = (EUtil.MailTitleType)(int.Parse(jsoninfo1[i].GetField("TitleType").ToString()));
                post.Title = jsoninfo1[i].GetField("Title").str;
                post.RemainTime = int.Parse(jsoninfo1[i].GetField("RemainTime").ToString());
                post.SelectMasterIndex = int.Parse(jsoninfo1[i].GetField("SelectMasterIndex").ToString());
                post.Nation = int.Parse(jsoninfo1[i].GetField("Nation").ToString());
                post.IsGuild = int.Parse(jsoninfo1[i].GetField("IsGuild").ToString());
                // The guild name, marks and league are read only when IsGuild is 1. For other
                // posts those fields keep their defaults.
                if( post.IsGuild == 1 ) {
                    post.Name = jsoninfo1[i].GetField("Name").str;
                    post.MarkA = int.Parse(jsoninfo1[i].GetField("MarkA").ToString());
                    post.MarkB = int.Parse(jsoninfo1[i].GetField("MarkB").ToString());
                    post.League = int.Parse(jsoninfo1[i].GetField("League").ToString());
                }
                // Friendship, random box and gift posts each read only the first gift slot (the
                // fields ending in 1).
                post.Gift.rewardType= ( EUtil.RewardType )( int.Parse(jsoninfo1[i].GetField("GiftType1").ToString()) );
                post.Gift.RewardSubIndex = int.Parse(jsoninfo1[i].GetField("GiftSubIndex1").ToString());
                post.Gift.RewardValue = int.Parse(jsoninfo1[i].GetField("GiftValue1").ToString());
                post.IsUnLimitPost = int.Parse(jsoninfo1[i].GetField("IsUnLimitPost").ToString());


                Managers.I.MailMgr.friendShipPost.Add(post);
            }
        }


        JSONObject jsoninfo2 = e.data.GetField("RandomBoxPostList");
        if (jsoninfo2 != null)
        {
            for (int i = 0; i < jsoninfo2.Count; i++)
            {
                MailManager.RandomBoxPost post = new MailManager.RandomBoxPost();

                post.Index = int.Parse(jsoninfo2[i].GetField("Index").ToString());
                post.PostType = (EUtil.MailPostType)(int.Parse(jsoninfo2[i].GetField("PostType").ToString()));
                post.TitleType = (EUtil.MailTitleType)(int.Parse(jsoninfo2[i].GetField("TitleType").ToString()));
                post.Title = jsoninfo2[i].GetField("Title").str;
                post.RemainTime = int.Parse(jsoninfo2[i].GetField("RemainTime").ToString());
                post.Gift.rewardType = (EUtil.RewardType)(int.Parse(jsoninfo2[i].GetField("GiftType1").ToString()));
                post.Gift.RewardSubIndex = int.Parse(jsoninfo2[i].GetField("GiftSubIndex1").ToString());
                post.Gift.RewardValue = int.Parse(jsoninfo2[i].GetField("GiftValue1").ToString());
                post.IsUnLimitPost = int.Parse(jsoninfo2[i].GetField("IsUnLimitPost").ToString());


                Managers.I.MailMgr.randomBoxPost.Add(post);
            }
        }

        JSONObject jsoninfo3 = e.data.GetField("GiftPostList");
        if (jsoninfo3 != null)
        {
            for (int i = 0; i < jsoninfo3.Count; i++)
            {
                MailManager.GiftPost post = new MailManager.GiftPost();

                post.Index = int.Parse(jsoninfo3[i].GetField("Index").ToString());
                post.PostType = (EUtil.MailPostType)(int.Parse(jsoninfo3[i].GetField("PostType").ToString()));
                post.TitleType = (EUtil.MailTitleType)(int.Parse(jsoninfo3[i].GetField("TitleType").ToString()));
                post.Title = jsoninfo3[i].GetField("Title").str;
                post.RemainTime = int.Parse(jsoninfo3[i].GetField("RemainTime").ToString());
                post.Gift.rewardType = (EUtil.RewardType)(int.Parse(jsoninfo3[i].GetField("GiftType1").ToString()));
                post.Gift.RewardSubIndex = int.Parse(jsoninfo3[i].GetField("GiftSubIndex1").ToString());
                post.Gift.RewardValue = int.Parse(jsoninfo3[i].GetField("GiftValue1").ToString());
                post.IsUnLimitPost = int.Parse(jsoninfo3[i].GetField("IsUnLimitPost").ToString());


                Managers.I.MailMgr.giftPost.Add(post);
            }
        }


        JSONObject jsoninfo4 = e.data.GetField("NoticePostList");
        if (jsoninfo4 != null)
        {
            for (int i = 0; i < jsoninfo4.Count; i++)
            {
                MailManager.NoticePost post = new MailManager.NoticePost();

                post.Index = int.Parse(jsoninfo4[i].GetField("Index").ToString());
                post.PostType = (EUtil.MailPostType)(int.Parse(jsoninfo4[i].GetField("PostType").ToString()));
                post.TitleType = (EUtil.MailTitleType)(int.Parse(jsoninfo4[i].GetField("TitleType").ToString()));
                post.Title = jsoninfo4[i].GetField("Title").str;
                post.Note = jsoninfo4[i].GetField("Note").str;
                post.RemainTime = int.Parse(jsoninfo4[i].GetField("RemainTime").ToString());
                post.IsUnLimitPost = int.Parse(jsoninfo4[i].GetField("IsUnLimitPost").ToString());

                int isGetGift = int.Parse(jsoninfo4[i].GetField("IsGetGift").ToString());
                // IsGetGift is stored as true for any value other than 0.
                if (isGetGift == 0 ) {
                    post.IsGetGift = false;
                }
                else {
                    post.IsGetGift = true;
                }

                // Notice posts can carry up to five gifts in the fields GiftType1 to GiftType5. A
                // type of -1 marks an empty slot and is skipped, so GiftType3 = -1 adds nothing
                // for slot 3.
                for (int j = 1; j <= 5; j++)
                {
                    int giftType = int.Parse(jsoninfo4[i].GetField("GiftType" + j.ToString()).ToString());
                    if (giftType != -1)
                    {
                        MailManager.MailGift gift = new MailManager.MailGift();
                        gift.rewardType = (EUtil.RewardType)(giftType);
                        gift.RewardSubIndex = int.Parse(jsoninfo4[i].GetField("GiftSubIndex"+j.ToString()).ToString());
                        gift.RewardValue = int.Parse(jsoninfo4[i].GetField("GiftValue"+j.ToString()).ToString());

                        post.Gifts.Add(gift);
                    }
                }

                Managers.I.MailMgr.noticePost.Add(post);
            }
        }




        CFunc.Loading(false);


        // The mail box always opens on its first tab, as a top-menu UI command, after loading is
        // cleared.
        CFunc.GetUICM().SelectPostBoxTab = 0;
        CFunc.GetUICM().SetUICommand(UIManager.UICommand.MailBox, EUtil.MainUIMode.TopMenu);
    }

    /// <summary>
    ///  우체국 우편함 보상 수령 
    /// </summary>
    public void SendGetPostGift(int PostIndex, EUtil.MailPostType PostType, int IsRandomBox )
    {
        JSONObject send = new JSONObject(JSONObject.Type.OBJECT);
        send.AddField("pN", "getpostgift");

        JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
        send.AddField("arg", data);
        // Positional arguments: account, post index, post type as its integer value, and the
        // random-box flag as an int.
        data.Add(Managers.I.UserInfo.AccountID);
        data.Add(PostIndex);
        data.Add((int)PostType);
        data.Add(IsRandomBox);

        if (CFunc.isWebLog)
            Debug.Log("SendGetPostGift !!!!");
        Emit("fromclient", send);
        // Loading stays on until a matching receiver clears it.
        CFunc.Loading(true);
    }

}
