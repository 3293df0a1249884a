/*
 * Handles the socket messages for boss raids, town state and friend lists. Each Send method builds
 * a JSON object with "pN" naming the request and an "arg" array whose first entry is the user's
 * AccountID, then emits it under "fromclient". The matching Recv method parses the reply. Every
 * Recv method checks the "e" field before changing any state: when it is not "0" it shows a popup
 * and returns. Otherwise it clears and refills the lists held in UserInfo, or sets shared static
 * fields on CFunc, and then opens or resets the matching UI. Several Send methods switch the
 * loading indicator on, and their Recv counterparts switch it off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using SocketIO;

public partial class WebManager : MonoBehaviour
{
    /// <summary>
    /// Rebuilds UserInfo.BossRaidInfos from "BossRaidList" and applies the user's own raid from
    /// "MyBossRaid". It then opens or resets the raid UI according to that raid's UiVisible value.
    /// </summary>
    public void RecvBossraidlist(SocketIOEvent e)
    {
        if (CFunc.isWebLog)
            Debug.Log("RecvBossraidlist =>" + e.data);

        // The loading indicator is switched off before the error check, so it also hides when the
        // reply carries an error.
        CFunc.Loading(false);

        // Any "e" value other than "0" goes through CFunc.SetError into the popup text, and the
        // method returns before the list is cleared, so the previously loaded raid list survives a
        // failed reply.
        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup( EUtil.PopType.Decide, EUtil.PopupID.DungeonIn, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, "", "", "");
            return;
        }
        SingletonMono<Managers>.I.UserInfo.BossRaidInfos.Clear();
        var myInfo = e.data.GetField("MyBossRaid");
        // Defaults to 1, so when "MyBossRaid" is absent the raid UI is still opened if it isn't
        // already active.
        int UiVisible = 1;
        if (myInfo != null)
        {
            // int.Parse throws FormatException if a field's text is not an integer, which aborts
            // the rest of the handler.
            CFunc.BossIndex = int.Parse(myInfo.GetField("BossMobIndex").ToString());
            SingletonMono<Managers>.I.UserInfo.JoinCount = int.Parse(myInfo.GetField("JoinCount").ToString());
            SingletonMono<Managers>.I.UserInfo.IsEnd = int.Parse(myInfo.GetField("IsEnd").ToString());
            CFunc.BossRemainTime = int.Parse(myInfo.GetField("RemainTime").ToString());

            // The checks run in order of precedence. IsEnd == 1 gives Reward whatever the time is.
            // Otherwise RemainTime <= 0 gives None. In every other case eBossRaidState keeps its
            // previous value; for example, IsEnd 0 with RemainTime 120 leaves it unchanged.
            if (SingletonMono<Managers>.I.UserInfo.IsEnd == 1)
            {
                CFunc.eBossRaidState = EUtil.BossRaidState.Reward;
            }
            else if (CFunc.BossRemainTime <= 0)
            {
                CFunc.eBossRaidState = EUtil.BossRaidState.None;
            }
            // Runs whenever MyBossRaid is present, after the state above has been decided.
            SingletonMono<Managers>.I.Stage.LightMapChange();

            UiVisible = int.Parse(myInfo.GetField("UiVisible").ToString());
        }


        var RaidList = e.data.GetField("BossRaidList");

        if (RaidList != null)
        {
            for (int i = 0; i < RaidList.Count; i++)
            {
                int Index = int.Parse(RaidList[i].GetField("Index").ToString());
                int AccountID = int.Parse(RaidList[i].GetField("AccountID").ToString());
                string NickName = RaidList[i].GetField("NickName").str;
                int BossMobIndex = int.Parse(RaidList[i].GetField("BossMobIndex").ToString());
                int BossTotalHP = int.Parse(RaidList[i].GetField("BossTotalHP").ToString());
                int BossRemainHP = int.Parse(RaidList[i].GetField("BossRemainHP").ToString());
                int JoinUserCount = int.Parse(RaidList[i].GetField("JoinUserCount").ToString());
                int Level = int.Parse(RaidList[i].GetField("Level").ToString());
                int IsActive = int.Parse(RaidList[i].GetField("IsActive").ToString());
                int RemainTime = int.Parse(RaidList[i].GetField("RemainTime").ToString());

                // Raids owned by other accounts have EtcData.RaidBossTimeStep2 taken off their
                // time, clamped at 0, while the user's own raid keeps the server value. For
                // example, with a step of 60, a time of 300 becomes 240 and a time of 40 becomes
                // 0.
                if(AccountID != SingletonMono<Managers>.I.UserInfo.AccountID)
                {
                    RemainTime = RemainTime - EtcData.RaidBossTimeStep2;
                    if (RemainTime <= 0)
                        RemainTime = 0;
                }

                // The user's own raid is always kept, while other players' raids are kept only
                // when IsActive is non-zero.
                if (AccountID == SingletonMono<Managers>.I.UserInfo.AccountID || IsActive != 0)
                {
                    UserManager.BossRaidInfo BossRaidInfo = new UserManager.BossRaidInfo();
                    BossRaidInfo.Index = Index;
                    BossRaidInfo.AccountID = AccountID;
                    BossRaidInfo.NickName = NickName;
                    BossRaidInfo.BossMobIndex = BossMobIndex;
                    BossRaidInfo.BossTotalHP = BossTotalHP;
                    BossRaidInfo.BossRemainHP = BossRemainHP;
                    BossRaidInfo.JoinUserCount = JoinUserCount;
                    BossRaidInfo.Level = Level;
                    BossRaidInfo.IsActive = IsActive; //0 : 없어짐 1: 있음 
                    BossRaidInfo.RemainTime = RemainTime;

                    // The state comes from the adjusted time: a time of 0 (including one clamped
                    // at 66) gives None, and any positive time gives MyBattle, for other players'
                    // raids as well as the user's own.
                    if (BossRaidInfo.RemainTime <= 0)
                    {
                        BossRaidInfo.bState = EUtil.BossRaidState.None;
                    }
                    else
                    {
                        BossRaidInfo.bState = EUtil.BossRaidState.MyBattle;
                    }

                    SingletonMono<Managers>.I.UserInfo.BossRaidInfos.Add(BossRaidInfo);
                }
            }
            // Sorts by adjusted RemainTime, largest first; times 0, 240 and 500 come out as 500,
            // 240, 0. LINQ ordering is stable, so equal times keep the server's order. ToList
            // builds a new list that replaces the field. The sort is skipped when BossRaidList is
            // absent, which leaves the cleared, empty list.
            SingletonMono<Managers>.I.UserInfo.BossRaidInfos = SingletonMono<Managers>.I.UserInfo.BossRaidInfos.OrderByDescending(go => go.RemainTime).ToList();
        }
        // With UiVisible 1, the raid UI is opened only when it is not already active. With any
        // other value, an open raid UI is reset instead of being closed.
        if(UiVisible == 1)
        {
            if (!UIBossRaid.GetActive())
                CFunc.GetUICM().SetUICommand(UIManager.UICommand.BossRaid, EUtil.MainUIMode.TopMenu);
        }
        else
        {
            if(UIBossRaid.GetActive())
                UIBossRaid.GetInst().Reset();
        }

    }

    /// <summary>
    /// The arg order is own AccountID, OwnerAccountID, BossRaidIndex, Hitpoint, and Hitpoint is
    /// added as a float.
    /// </summary>
    public void SendHitBossRaid(int OwnerAccountID, int BossRaidIndex, float Hitpoint)
    {
        // RecvHitBossRaid switches this indicator off again.
        CFunc.Loading(true);

        JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
        o.AddField("pN", "hitbossraid");

        JSONObject Array = new JSONObject(JSONObject.Type.ARRAY);
        o.AddField("arg", Array);

        Array.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        Array.Add(OwnerAccountID);
        Array.Add(BossRaidIndex);
        Array.Add(Hitpoint);

        if (CFunc.isWebLog)
            Debug.Log("SendHitBossRaid !!!!");
        Emit("fromclient", o);
    }

    /// <summary>
    /// Applies a hit result: it updates the currency and the boss HP, then starts the raid scene
    /// through BossRaid.
    /// </summary>
    public void RecvHitBossRaid(SocketIOEvent e)
    {
        CFunc.Loading(false);

        if (CFunc.isWebLog)
            Debug.Log("RecvHitBossRaid =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.DungeonIn, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, "", "", "");
            return;
        }

        // Without "Info", the reply only switches the loading indicator off and changes nothing
        // else.
        var info = e.data.GetField("Info");

        if (info != null)
        {
            // Receives the whole reply before any Info field is parsed; the list it returns is not
            // kept here.
            GetRewardItems(e.data);

            // Ohoo is overwritten with the server's total rather than adjusted by the spent
            // amount.
            SingletonMono<Managers>.I.UserInfo.Ohoo = int.Parse(info.GetField("Ohoo").ToString());
            int SpendOhoo = int.Parse(info.GetField("SpendOhoo").ToString());
            int BossRaidIndex = int.Parse(info.GetField("BossRaidIndex").ToString());
            int RemainHitPoint = int.Parse(info.GetField("RemainHitPoint").ToString());
            int HitPoint = int.Parse(info.GetField("HitPoint").ToString());
            int GetRaidCoin = int.Parse(info.GetField("GetRaidCoin").ToString());

            // The raid is looked up by its raid index through UserInfo, and the result is
            // dereferenced on the next lines, so the raid must already be known to UserInfo.
            var bossRaidInfo = SingletonMono<Managers>.I.UserInfo.GetBossRaidInfoFromRaidIndex(BossRaidIndex);

            // The remaining HP is stored as RemainHitPoint + HitPoint, floored at 0. For example,
            // 500 and 200 give 700, while -300 and 100 give -200, which is stored as 0.
            int TempHitPoint = RemainHitPoint + HitPoint;
            bossRaidInfo.BossRemainHP = Mathf.Max(0, TempHitPoint);

            // The damage and the raid index are stored on BossRaid before StartBossRaid receives
            // the updated info.
            SingletonMono<Managers>.I.BossRaid.BossRaidResultDamage = HitPoint;
            SingletonMono<Managers>.I.BossRaid.CurrentBossRaidIndex = BossRaidIndex;
            SingletonMono<Managers>.I.BossRaid.StartBossRaid(bossRaidInfo);
        }
    }
    /// <summary>
    /// Sends only the AccountID. Neither this method nor RecvTownstate touches the loading
    /// indicator.
    /// </summary>
    public void SendTownstate()
    {
        JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
        o.AddField("pN", "townstate");

        JSONObject Array = new JSONObject(JSONObject.Type.ARRAY);
        o.AddField("arg", Array);

        Array.Add(SingletonMono<Managers>.I.UserInfo.AccountID);

        if (CFunc.isWebLog)
            Debug.Log("SendTownstate !!!!");
        Emit("fromclient", o);
    }
    /// <summary>
    /// Refreshes the town data: boss timers, notification flags, the timed event and the time
    /// bonus. It then calls ServerTownDataAfter as its last step.
    /// </summary>
    public void RecvTownstate(SocketIOEvent e)
    {
        if (CFunc.isWebLog)
            Debug.Log("RecvTownstate =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.DungeonIn, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, "", "", "");
            return;
        }

        // "BossRaid" is read without a presence check, so every successful reply must contain it
        // along with its three fields.
        var BossRaid = e.data.GetField("BossRaid");

        CFunc.BossIndex = int.Parse(BossRaid.GetField("BossIndex").ToString());
        CFunc.BossRemainTime = int.Parse(BossRaid.GetField("RemainSec").ToString());
        int isFriendNew = int.Parse(BossRaid.GetField("IsFriendNew").ToString());
        // Only a value of 1 sets the flag; any other number clears it.
        SingletonMono<Managers>.I.UserInfo.IsNewFriendRaid = isFriendNew == 1;

        var GameState = e.data.GetField("GameState");
        bool bEvent = false;

        // When this test fails, the four flags below keep their previous values and bEvent stays
        // false, so the timed events are cleared further down.
        if (GameState)
        {
            SingletonMono<Managers>.I.UserInfo.IsNewPost = int.Parse(GameState.GetField("IsNewPost").ToString()) == 1;
            SingletonMono<Managers>.I.UserInfo.IsRequestFriend = int.Parse(GameState.GetField("IsRequestFriend").ToString()) == 1;
            SingletonMono<Managers>.I.UserInfo.IsPvPCount = int.Parse(GameState.GetField("IsPvPCount").ToString()) == 1;
            SingletonMono<Managers>.I.UserInfo.IsFreeProduct = int.Parse(GameState.GetField("IsFreeProduct").ToString()) == 1;
            bEvent = int.Parse(GameState.GetField("IsEvent").ToString()) == 1;
        }


        // When the event flag is set but "EventTime" is missing, TimeEvents is left exactly as it
        // was.
        if (bEvent)
        {
            var EventTime = e.data.GetField("EventTime");
            if (EventTime != null)
            {
                // The event object is created on demand here, because it is set to null whenever a
                // reply reports no event.
                if (SingletonMono<Managers>.I.TimeEvent.TimeEvents == null)
                    SingletonMono<Managers>.I.TimeEvent.TimeEvents = new TimeEventManager.TimeEventData();

                SingletonMono<Managers>.I.TimeEvent.TimeEvents.startRemainTime = int.Parse(EventTime.GetField("RemainNoticeTimeSec").ToString());
                SingletonMono<Managers>.I.TimeEvent.TimeEvents.endRemainTime = int.Parse(EventTime.GetField("RemainEndTimeSec").ToString());

                var EventInfo = e.data.GetField("EventInfo");
                // Runs even when "EventInfo" is absent, so entries from an earlier reply never
                // carry over into this one.
                SingletonMono<Managers>.I.TimeEvent.TimeEvents.Clear();
                if (EventInfo != null)
                {
                    for (int i = 0; i < EventInfo.Count; ++i)
                    {
                        // The integer codes are cast straight to the enums, and C# accepts values
                        // outside the defined members without error.
                        TimeEventManager.TimeEventType type = (TimeEventManager.TimeEventType)int.Parse(EventInfo[i].GetField("EventType").ToString());
                        TimeEventManager.TimeEventContents contents = (TimeEventManager.TimeEventContents)int.Parse(EventInfo[i].GetField("ContentsIndex").ToString());
                        // InvariantCulture makes a value such as "1.5" parse as 1.5 even on
                        // devices whose culture uses a comma as the decimal separator. A
                        // non-numeric value throws FormatException.
                        float value = float.Parse(EventInfo[i].GetField("Values").ToString(), System.Globalization.CultureInfo.InvariantCulture);

                        TimeEventManager.TimeEventData.ContentsValue data = new TimeEventManager.TimeEventData.ContentsValue();
                        data.contents = contents;
                        data.value = value;

                        SingletonMono<Managers>.I.TimeEvent.TimeEvents.AddEvent(type, data);
                    }
                }
            }
        }
        else
        {
            // No active event is represented by null, and the next reply that reports an event
            // recreates the object.
            SingletonMono<Managers>.I.TimeEvent.TimeEvents = null;
        }

        // The time bonus is optional; when it is absent, every timeBonus field keeps its earlier
        // value.
        var TimeBonus = e.data.GetField("TimeBonus");
        if(TimeBonus != null)
        {
            SingletonMono<Managers>.I.UserInfo.timeBonus.mobIndex = int.Parse(TimeBonus.GetField("MobIndex").ToString());
            // targetIndex is filled from the "State" field, and isRecvLastTarget stays an int
            // rather than a bool.
            SingletonMono<Managers>.I.UserInfo.timeBonus.targetIndex = int.Parse(TimeBonus.GetField("State").ToString());
            SingletonMono<Managers>.I.UserInfo.timeBonus.targetRemainTime = int.Parse(TimeBonus.GetField("RemainTimeSec").ToString());
            SingletonMono<Managers>.I.UserInfo.timeBonus.initRemainTime = int.Parse(TimeBonus.GetField("InitRemainTimeSec").ToString());
            SingletonMono<Managers>.I.UserInfo.timeBonus.isRecvLastTarget = int.Parse(TimeBonus.GetField("IsGetLastBonus").ToString());
            
        }

        // Runs last, after every field above has been updated. It runs even when GameState or
        // TimeBonus is missing, and is skipped only on an error reply.
        SingletonMono<Managers>.I.Stage.ServerTownDataAfter();
    }

    /// <summary>
    /// Sends only the AccountID and does not show the loading indicator.
    /// </summary>
    public void SendFindbossraid()
    {
        JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
        o.AddField("pN", "findbossraid");

        JSONObject Array = new JSONObject(JSONObject.Type.ARRAY);
        o.AddField("arg", Array);

        Array.Add(SingletonMono<Managers>.I.UserInfo.AccountID);

        if (CFunc.isWebLog)
            Debug.Log("SendFindbossraid !!!!");
        Emit("fromclient", o);
    }

    /// <summary>
    /// Sets the boss index and raid state from the reply, then always moves the stage to the
    /// village.
    /// </summary>
    public void RecvFindbossraid(SocketIOEvent e)
    {
        if (CFunc.isWebLog)
            Debug.Log("RecvFindbossraid =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.DungeonIn, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, "", "", "");
            return;
        }

        CFunc.BossIndex = int.Parse(e.data.GetField("BossMobIndex").ToString());
        int BossLevel = int.Parse(e.data.GetField("BossLevel").ToString());

        // A BossMobIndex of -1 gives None, and any other value, for example 7, gives FriendBattle.
        if (CFunc.BossIndex == -1)
        {
            CFunc.eBossRaidState = EUtil.BossRaidState.None;
        }
        else
        {
            CFunc.eBossRaidState = EUtil.BossRaidState.FriendBattle;
        }

        // Runs in both branches, so the village is reloaded even when no boss was found.
        SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.Village, "Village", EUtil.BGType.Black);
    }

    /// <summary>
    /// The arg order is own AccountID, OwnerAccountID, BossRaidIndex.
    /// </summary>
    public void SendBossraidjoinuser(int OwnerAccountID, int BossRaidIndex)
    {
        JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
        o.AddField("pN", "bossraidjoinuser");

        JSONObject Array = new JSONObject(JSONObject.Type.ARRAY);
        o.AddField("arg", Array);

        Array.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        Array.Add(OwnerAccountID);
        Array.Add(BossRaidIndex);

        if (CFunc.isWebLog)
            Debug.Log("SendBossraidjoinuser !!!!");
        Emit("fromclient", o);
    }

    /// <summary>
    /// Fills UserInfo.BossRaidUserInfos with the players who joined a raid and opens the user-list
    /// popup.
    /// </summary>
    public void RecvBossraidjoinuser(SocketIOEvent e)
    {
        if (CFunc.isWebLog)
            Debug.Log("RecvBossraidjoinuser =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.DungeonIn, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, "", "", "");
            return;
        }
        // Cleared only after the error check, so a failed reply keeps the previous list.
        SingletonMono<Managers>.I.UserInfo.BossRaidUserInfos.Clear();

        int TotalBossHP = int.Parse(e.data.GetField("TotalBossHP").ToString());
        int OwnerAccountID = int.Parse(e.data.GetField("OwnerAccountID").ToString());

        var BossJoinUserList = e.data.GetField("BossJoinUserList");

        // "BossJoinUserList" is iterated without a presence check, so a successful reply must
        // include it. An empty array gives an empty list.
        for (int i = 0; i < BossJoinUserList.Count; i++)
        {
            UserManager.BossRaidUserInfo UserInfo = new UserManager.BossRaidUserInfo();
            UserInfo.MasterIndex = int.Parse(BossJoinUserList[i].GetField("MasterIndex").ToString());
            UserInfo.Level = int.Parse(BossJoinUserList[i].GetField("Level").ToString());
            UserInfo.NickName = BossJoinUserList[i].GetField("NickName").str;
            UserInfo.TotalHit = int.Parse(BossJoinUserList[i].GetField("TotalHit").ToString());
            SingletonMono<Managers>.I.UserInfo.BossRaidUserInfos.Add(UserInfo);
        }
        // The popup opens with TotalBossHP even when the list is empty.
        UIPopupBossRaidUserList.SetActive(true, TotalBossHP);
    }

    /// <summary>
    /// The arg order is own AccountID, BossRaidIndex.
    /// </summary>
    public void SendRewardbossraid(int BossRaidIndex)
    {
        JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
        o.AddField("pN", "rewardbossraid");

        JSONObject Array = new JSONObject(JSONObject.Type.ARRAY);
        o.AddField("arg", Array);

        Array.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        Array.Add(BossRaidIndex);

        if (CFunc.isWebLog)
            Debug.Log("SendRewardbossraid !!!!");
        Emit("fromclient", o);
    }

    /// <summary>
    /// Closes out a finished raid: it resets the state, shows the reward popup and resets the raid
    /// UI if it is open.
    /// </summary>
    public void RecvRewardbossraid(SocketIOEvent e)
    {
        if (CFunc.isWebLog)
            Debug.Log("RecvRewardbossraid =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.DungeonIn, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, "", "", "");
            return;
        }

        // Every successful reply sets the state to None and refreshes the light map, even when
        // "Info" is absent.
        CFunc.eBossRaidState = EUtil.BossRaidState.None;
        SingletonMono<Managers>.I.Stage.LightMapChange();

        var info = e.data.GetField("Info");

        // These defaults, -1, -1 and 0, reach the reward popup when "Info" is missing.
        int BossIndex = -1;
        int BossLevel = -1;
        int IsKill = 0;
        if (info != null)
        {
            BossIndex = int.Parse(info.GetField("BossIndex").ToString());
            BossLevel = int.Parse(info.GetField("BossLevel").ToString());
            IsKill = int.Parse(info.GetField("IsKill").ToString());
        }

        // The reward list comes from the whole reply; -1 is passed as the popup's third argument
        // alongside the BossRaid receive type.
        List<UserManager.RewardItem> rewardlist = GetRewardItems(e.data);
        UIRewardPopup.SetActive(true, UIRewardPopup.RewardRecvType.BossRaid, -1, rewardlist, BossIndex, BossLevel, IsKill);

        if(UIBossRaid.GetActive())
            UIBossRaid.GetInst().Reset();
    }

    /// <summary>
    /// Turns on the loading indicator, which RecvFriendShipPvpList switches off.
    /// </summary>
    public void SendFriendShipPvpList()
    {
        CFunc.Loading(true);

        JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
        o.AddField("pN", "friendshippvplist");

        JSONObject Array = new JSONObject(JSONObject.Type.ARRAY);
        o.AddField("arg", Array);

        Array.Add(SingletonMono<Managers>.I.UserInfo.AccountID);

        if (CFunc.isWebLog)
            Debug.Log("SendFriendShipPvpList !!!!");
        Emit("fromclient", o);
    }

    /// <summary>
    /// Rebuilds GameFriends and GuildFriends for friendly PvP, then opens the PvP friend list UI.
    /// </summary>
    public void RecvFriendShipPvpList(SocketIOEvent e)
    {
        CFunc.Loading(false);

        if (CFunc.isWebLog)
            Debug.Log("RecvFriendShipPvpList =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, "", "", "");

            return;
        }

        // Both lists are cleared before parsing, so a section missing from the reply leaves its
        // list empty.
        SingletonMono<Managers>.I.UserInfo.GameFriends.Clear();
        SingletonMono<Managers>.I.UserInfo.GuildFriends.Clear();

        var FriendList = e.data.GetField("FriendList");
        if (FriendList != null)
        {
            for (int i = 0; i < FriendList.Count; i++)
            {
                UserManager.FriendInfo FriendInfo = new UserManager.FriendInfo();
                FriendInfo.MasterIndex = int.Parse(FriendList[i].GetField("SelectMasterIndex").ToString());
                FriendInfo.AccountID = int.Parse(FriendList[i].GetField("AccountID").ToString());
                FriendInfo.Level = int.Parse(FriendList[i].GetField("UserLevel").ToString());
                FriendInfo.NickName = FriendList[i].GetField("NickName").str;
                FriendInfo.LastAcessTime = int.Parse(FriendList[i].GetField("LastConnectTime").ToString());
                FriendInfo.Nation = int.Parse(FriendList[i].GetField("Nation").ToString());
                FriendInfo.DuelScore = int.Parse(FriendList[i].GetField("DuelScore").ToString());
                FriendInfo.ReputationPoint = int.Parse(FriendList[i].GetField("ReputationPoint").ToString());
                FriendInfo.IsGuild = int.Parse(FriendList[i].GetField("IsGuild").ToString()) == 1;

                // Guild marks and the league are read only when IsGuild is 1; otherwise those
                // fields keep the defaults of a new FriendInfo.
                if (FriendInfo.IsGuild)
                {
                    FriendInfo.MarkA = int.Parse(FriendList[i].GetField("MarkA").ToString());
                    FriendInfo.MarkB = int.Parse(FriendList[i].GetField("MarkB").ToString());
                    FriendInfo.BeforeSeasonLeague = (GuildManager.LeagueType)int.Parse(FriendList[i].GetField("League").ToString());
                }
                SingletonMono<Managers>.I.UserInfo.GameFriends.Add(FriendInfo);
            }
        }

        var GuildList = e.data.GetField("GuildList");
        if (GuildList != null)
        {
            for (int i = 0; i < GuildList.Count; i++)
            {
                UserManager.FriendInfo FriendInfo = new UserManager.FriendInfo();
                FriendInfo.MasterIndex = int.Parse(GuildList[i].GetField("SelectMasterIndex").ToString());
                FriendInfo.AccountID = int.Parse(GuildList[i].GetField("AccountID").ToString());
                FriendInfo.Level = int.Parse(GuildList[i].GetField("UserLevel").ToString());
                FriendInfo.NickName = GuildList[i].GetField("NickName").str;
                FriendInfo.LastAcessTime = int.Parse(GuildList[i].GetField("LastConnectTime").ToString());
                FriendInfo.Nation = int.Parse(GuildList[i].GetField("Nation").ToString());
                FriendInfo.DuelScore = int.Parse(GuildList[i].GetField("DuelScore").ToString());
                FriendInfo.ReputationPoint = int.Parse(GuildList[i].GetField("ReputationPoint").ToString());
                // Guild entries carry no guild fields of their own. IsGuild, the marks and the
                // league are copied from the user's own guild, so MyGuild is dereferenced once for
                // each entry, and not at all when the list is empty.
                FriendInfo.IsGuild = SingletonMono<Managers>.I.UserInfo.IsGuild;

                FriendInfo.MarkA = SingletonMono<Managers>.I.Guild.MyGuild.MarkA;
                FriendInfo.MarkB = SingletonMono<Managers>.I.Guild.MyGuild.MarkB;
                FriendInfo.BeforeSeasonLeague = SingletonMono<Managers>.I.Guild.MyGuild.BeforeSeasonLeague;
                SingletonMono<Managers>.I.UserInfo.GuildFriends.Add(FriendInfo);
            }
        }

        // The UI command is issued only after both lists have been rebuilt.
        CFunc.GetUICM().SetUICommand(UIManager.UICommand.PvpFriendList, EUtil.MainUIMode.TopMenu);
    }



    /// <summary>
    /// Turns on the loading indicator, which RecvFriendList switches off.
    /// </summary>
    public void SendFriendList()
    {
        CFunc.Loading(true);

        JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
        o.AddField("pN", "friendlist");

        JSONObject Array = new JSONObject(JSONObject.Type.ARRAY);
        o.AddField("arg", Array);

        Array.Add(SingletonMono<Managers>.I.UserInfo.AccountID);

        if (CFunc.isWebLog)
            Debug.Log("SendFriendList !!!!");
        Emit("fromclient", o);
    }

    /// <summary>
    /// Rebuilds the friend, request and recommendation lists and opens the friend list UI on the
    /// recommendation tab.
    /// </summary>
    public void RecvFriendList(SocketIOEvent e)
    {
        CFunc.Loading(false);

        if (CFunc.isWebLog)
            Debug.Log("RecvFriendList =>" + e.data);

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup( EUtil.PopType.Decide,  EUtil.PopupID.None, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, "", "", "");

            return;
        }

        // GuildFriends is not cleared here, so it keeps whatever RecvFriendShipPvpList last
        // stored.
        SingletonMono<Managers>.I.UserInfo.GameFriends.Clear();
        SingletonMono<Managers>.I.UserInfo.RequestFriends.Clear();
        SingletonMono<Managers>.I.UserInfo.RecommendFriends.Clear();

        // IsCanDeleteFriend is true only when the field is 1.
        SingletonMono<Managers>.I.UserInfo.IsCanDeleteFriend = int.Parse(e.data.GetField("IsDelFriend").ToString()) == 1;

        var FriendList = e.data.GetField("FriendList");
        if (FriendList != null)
        {
            for (int i = 0; i < FriendList.Count; i++)
            {
                UserManager.FriendInfo FriendInfo = new UserManager.FriendInfo();
                FriendInfo.MasterIndex = int.Parse(FriendList[i].GetField("SelectMasterIndex").ToString());
                FriendInfo.AccountID = int.Parse(FriendList[i].GetField("AccountID").ToString());
                FriendInfo.Level = int.Parse(FriendList[i].GetField("UserLevel").ToString());
                FriendInfo.NickName = FriendList[i].GetField("NickName").str;
                FriendInfo.LastAcessTime = int.Parse(FriendList[i].GetField("LastConnectTime").ToString());
                // Only entries in FriendList read "RemainTime" into GiftRemainSecond. Request and
                // recommendation entries leave it at its default.
                FriendInfo.GiftRemainSecond = int.Parse(FriendList[i].GetField("RemainTime").ToString());
                FriendInfo.Nation = int.Parse(FriendList[i].GetField("Nation").ToString());
                FriendInfo.DuelScore = int.Parse(FriendList[i].GetField("DuelScore").ToString());
                FriendInfo.ReputationPoint = int.Parse(FriendList[i].GetField("ReputationPoint").ToString());
                FriendInfo.IsGuild = int.Parse(FriendList[i].GetField("IsGuild").ToString()) == 1;

                if(FriendInfo.IsGuild)
                {
                    FriendInfo.MarkA = int.Parse(FriendList[i].GetField("MarkA").ToString());
                    FriendInfo.MarkB = int.Parse(FriendList[i].GetField("MarkB").ToString());
                    FriendInfo.BeforeSeasonLeague = (GuildManager.LeagueType)int.Parse(FriendList[i].GetField("League").ToString());
                }
                SingletonMono<Managers>.I.UserInfo.GameFriends.Add(FriendInfo);
            }
        }

        // Request entries are parsed the same way as friends, except for the gift time.
        var RequestList = e.data.GetField("RequestList");
        if (RequestList != null)
        {
            for (int i = 0; i < RequestList.Count; i++)
            {
                UserManager.FriendInfo FriendInfo = new UserManager.FriendInfo();
                FriendInfo.MasterIndex = int.Parse(RequestList[i].GetField("SelectMasterIndex").ToString());
                FriendInfo.AccountID = int.Parse(RequestList[i].GetField("AccountID").ToString());
                FriendInfo.Level = int.Parse(RequestList[i].GetField("UserLevel").ToString());
                FriendInfo.NickName = RequestList[i].GetField("NickName").str;
                FriendInfo.LastAcessTime = int.Parse(RequestList[i].GetField("LastConnectTime").ToString());
                FriendInfo.Nation = int.Parse(RequestList[i].GetField("Nation").ToString());
                FriendInfo.DuelScore = int.Parse(RequestList[i].GetField("DuelScore").ToString());
                FriendInfo.ReputationPoint = int.Parse(RequestList[i].GetField("ReputationPoint").ToString());
                FriendInfo.IsGuild = int.Parse(RequestList[i].GetField("IsGuild").ToString()) == 1;

                if (FriendInfo.IsGuild)
                {
                    FriendInfo.MarkA = int.Parse(RequestList[i].GetField("MarkA").ToString());
                    FriendInfo.MarkB = int.Parse(RequestList[i].GetField("MarkB").ToString());
                    FriendInfo.BeforeSeasonLeague = (GuildManager.LeagueType)int.Parse(RequestList[i].GetField("League").ToString());
                }
                SingletonMono<Managers>.I.UserInfo.RequestFriends.Add(FriendInfo);
            }
        }

        // Recommendation entries are parsed the same way as requests, and each is appended in
        // server order.
        var RecommendList = e.data.GetField("RecommendList");
        if (RecommendList != null)
        {
            for (int i = 0; i < RecommendList.Count; i++)
            {
                UserManager.FriendInfo FriendInfo = new UserManager.FriendInfo();
                FriendInfo.MasterIndex = int.Parse(RecommendList[i].GetField("SelectMasterIndex").ToString());
                FriendInfo.AccountID = int.Parse(RecommendList[i].GetField("AccountID").ToString());
                FriendInfo.Level = int.Parse(RecommendList[i].GetField("UserLevel").ToString());
                FriendInfo.NickName = RecommendList[i].GetField("NickName").str;
                FriendInfo.LastAcessTime = int.Parse(RecommendList[i].GetField("LastConnectTime").ToString());
                FriendInfo.Nation = int.Parse(RecommendList[i].GetField("Nation").ToString());
                FriendInfo.DuelScore = int.Parse(RecommendList[i].GetField("DuelScore").ToString());
                FriendInfo.ReputationPoint = int.Parse(RecommendList[i].GetField("ReputationPoint").ToString());
                FriendInfo.IsGuild = int.Parse(RecommendList[i].GetField("IsGuild").ToString()) == 1;

                if (FriendInfo.IsGuild)
                {
                    FriendInfo.MarkA = int.Parse(RecommendList[i].GetField("MarkA").ToString());
                    FriendInfo.MarkB = int.Parse(RecommendList[i].GetField("MarkB").ToString());
                    FriendInfo.BeforeSeasonLeague = (GuildManager.LeagueType)int.Parse(RecommendList[i].GetField("League").ToString());
                }
                SingletonMono<Managers>.I.UserInfo.RecommendFriends.Add(FriendInfo);
            }
        }
        // The tab is set before the UI command is issued, and it is always the recommendation tab.
        CFunc.GetUICM().CurrentFriendTab = UIFriendList.FriendTab.RecommendFriend;
        CFunc.GetUICM().SetUICommand(UIManager.UICommand.FriendList, EUtil.MainUIMode.TopMenu);
    }

    /// <summary>
    /// The FrinedType value is sent as its int as the second arg, after the AccountID, with the
    /// loading indicator switched on.
    /// </summary>
    public void SendRefreshFriendList(EUtil.FrinedType type)
    {
        CFunc.Loading(true);

        JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
        o.AddField("pN", "refreshfriendlist");

        JSONObject Array = new JSONObject(JSONObject.Type.ARRAY);
        o.AddField("arg", Array);

        Array.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        Array.Add((int)type);

        if (CFunc.isWebLog)
            Debug.Log("SendRefreshFriendList !!!!");
        Emit("fromclient", o);
    }
}
