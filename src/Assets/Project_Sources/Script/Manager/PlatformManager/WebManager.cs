/*
 * Carries the friend, Facebook-gift, tutorial level-up and piece-dungeon traffic between the
 * client and the Socket.IO server. Every Send method builds a JSON object whose "pN" names the
 * packet and whose "arg" array starts with the local AccountID, then emits it on "fromclient". The
 * matching Recv handler parses the SocketIOEvent data, usually checks the error code "e" against
 * "0", and updates shared state on SingletonMono<Managers>.I.UserInfo or FaceBookMgr. It then
 * redraws whichever UI window is open. Most Sends turn on the loading indicator with
 * CFunc.Loading(true) and their Recv turns it off, so a reply is expected for each such request.
 */
using SocketIO;
using UnityEngine;
using System;

public partial class WebManager : MonoBehaviour
{
	#region [FriendList]
	/// <summary>
	/// Rebuilds one of three friend lists, chosen by RequestType in the reply: game friends,
	/// recommended or pending requests. A list is cleared only when ListInfo is present, so a reply
	/// without ListInfo leaves the previous entries in place.
	/// </summary>
	public void RecvRefreshFriendList(SocketIOEvent e)
    {
		CFunc.Loading(false);
        if (CFunc.isWebLog)
        {
            Debug.Log("RecvRefreshFriendList =>" + e.data);
        }
		// "e" is compared as a string; any value other than "0" shows a popup titled Text_38 with
		// the text from CFunc.SetError and returns before any list is touched.
		if (!e.data["e"].ToString().Equals("0"))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), result => { }, string.Empty);
			return;
		}
		// The integer RequestType is cast straight to the enum; a value that matches none of the
		// three branches changes nothing.
		EUtil.FrinedType type = (EUtil.FrinedType)(int.Parse(e.data.GetField("RequestType").ToString()));
		if (type == EUtil.FrinedType.GameFriend)
		{
			JSONObject ListInfo = e.data.GetField("ListInfo");
			if(ListInfo != null)
			{
				// Clearing before the loop makes the reply the full replacement for the list, not
				// an addition to it.
				SingletonMono<Managers>.I.UserInfo.GameFriends.Clear();
				for (int i = 0; i < ListInfo.Count; i++)
				{
					UserManager.FriendInfo fInfo = new UserManager.FriendInfo();
					fInfo.MasterIndex = int.Parse(ListInfo[i].GetField("SelectMasterIndex").ToString());
					fInfo.AccountID = int.Parse(ListInfo[i].GetField("AccountID").ToString());
					fInfo.Level = int.Parse(ListInfo[i].GetField("UserLevel").ToString());
					fInfo.NickName = ListInfo[i].GetField("NickName").str;
					fInfo.LastAcessTime = int.Parse(ListInfo[i].GetField("LastConnectTime").ToString());
					// Only the game-friend branch reads RemainTime into GiftRemainSecond;
					// recommended and requested entries keep the default.
					fInfo.GiftRemainSecond = int.Parse(ListInfo[i].GetField("RemainTime").ToString());
					fInfo.Nation = int.Parse(ListInfo[i].GetField("Nation").ToString());
					fInfo.DuelScore = int.Parse(ListInfo[i].GetField("DuelScore").ToString());
					fInfo.ReputationPoint = int.Parse(ListInfo[i].GetField("ReputationPoint").ToString());
					fInfo.IsGuild = int.Parse(ListInfo[i].GetField("IsGuild").ToString()) == 1;
					// MarkA, MarkB and League are read only when IsGuild is exactly 1; otherwise
					// those fields keep the defaults of the new FriendInfo.
					if(fInfo.IsGuild)
					{
						fInfo.MarkA = int.Parse(ListInfo[i].GetField("MarkA").ToString());
						fInfo.MarkB = int.Parse(ListInfo[i].GetField("MarkB").ToString());
						fInfo.BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(ListInfo[i].GetField("League").ToString()));
					}
					SingletonMono<Managers>.I.UserInfo.GameFriends.Add(fInfo);
				}
			}
			// Runs after any game-friend reply that passed the error check, even when ListInfo was
			// missing, and moves the stage to Village with a black background.
			SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.Village, "Village", EUtil.BGType.Black);
		}
		else if (type == EUtil.FrinedType.Recommend)
		{
			JSONObject ListInfo = e.data.GetField("ListInfo");
			if(ListInfo != null)
			{
				SingletonMono<Managers>.I.UserInfo.RecommendFriends.Clear();
				for (int i = 0; i < ListInfo.Count; i++)
				{
					UserManager.FriendInfo fInfo = new UserManager.FriendInfo();
					fInfo.MasterIndex = int.Parse(ListInfo[i].GetField("SelectMasterIndex").ToString());
					fInfo.AccountID = int.Parse(ListInfo[i].GetField("AccountID").ToString());
					fInfo.Level = int.Parse(ListInfo[i].GetField("UserLevel").ToString());
					fInfo.NickName = ListInfo[i].GetField("NickName").str;
					fInfo.LastAcessTime = int.Parse(ListInfo[i].GetField("LastConnectTime").ToString());
					fInfo.Nation = int.Parse(ListInfo[i].GetField("Nation").ToString());
					fInfo.DuelScore = int.Parse(ListInfo[i].GetField("DuelScore").ToString());
					fInfo.ReputationPoint = int.Parse(ListInfo[i].GetField("ReputationPoint").ToString());
					fInfo.IsGuild = int.Parse(ListInfo[i].GetField("IsGuild").ToString()) == 1;
					if(fInfo.IsGuild)
					{
						fInfo.MarkA = int.Parse(ListInfo[i].GetField("MarkA").ToString());
						fInfo.MarkB = int.Parse(ListInfo[i].GetField("MarkB").ToString());
						fInfo.BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(ListInfo[i].GetField("League").ToString()));
					}
					SingletonMono<Managers>.I.UserInfo.RecommendFriends.Add(fInfo);
				}
			}
		}
		else if (type == EUtil.FrinedType.Request)
		{
			JSONObject ListInfo = e.data.GetField("ListInfo");
			if(ListInfo != null)
			{
				SingletonMono<Managers>.I.UserInfo.RequestFriends.Clear();
				for (int i = 0; i < ListInfo.Count; i++)
				{
					UserManager.FriendInfo fInfo = new UserManager.FriendInfo();
					fInfo.MasterIndex = int.Parse(ListInfo[i].GetField("SelectMasterIndex").ToString());
					fInfo.AccountID = int.Parse(ListInfo[i].GetField("AccountID").ToString());
					fInfo.Level = int.Parse(ListInfo[i].GetField("UserLevel").ToString());
					fInfo.NickName = ListInfo[i].GetField("NickName").str;
					fInfo.LastAcessTime = int.Parse(ListInfo[i].GetField("LastConnectTime").ToString());
					fInfo.Nation = int.Parse(ListInfo[i].GetField("Nation").ToString());
					fInfo.DuelScore = int.Parse(ListInfo[i].GetField("DuelScore").ToString());
					fInfo.ReputationPoint = int.Parse(ListInfo[i].GetField("ReputationPoint").ToString());
					fInfo.IsGuild = int.Parse(ListInfo[i].GetField("IsGuild").ToString()) == 1;
					if(fInfo.IsGuild)
					{
						fInfo.MarkA = int.Parse(ListInfo[i].GetField("MarkA").ToString());
						fInfo.MarkB = int.Parse(ListInfo[i].GetField("MarkB").ToString());
						fInfo.BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(ListInfo[i].GetField("League").ToString()));
					}
					SingletonMono<Managers>.I.UserInfo.RequestFriends.Add(fInfo);
				}
			}
		}
	}

	/// <summary>
	/// Argument order is AccountID, the searched nickname, then the search type as an int; the
	/// reply goes to RecvFindFriend.
	/// </summary>
	public void SendFindFriend(string nickName, EUtil.FindUserType type)
	{
		CFunc.Loading(true);
		JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);

		sendData.AddField("pN", "findfriend");
		var arg = new JSONObject(JSONObject.Type.ARRAY);
		sendData.AddField("arg", arg);

		arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add(nickName);
		arg.Add((int)type);

        if (CFunc.isWebLog)
        {
            Debug.Log("SendFindFriend !!!!");
        }
		Emit("fromclient", sendData);
	}

	public void RecvFindFriend(SocketIOEvent e)
	{
		CFunc.Loading(false);
        if (CFunc.isWebLog)
        {
            Debug.Log("RecvFindFriend =>" + e.data);
        }
		if (!e.data["e"].ToString().Equals("0"))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), result => { }, string.Empty);
			return;
		}

		// If FindUser is absent nothing is shown, and the loading indicator has already been
		// cleared above.
		JSONObject findInfo = e.data.GetField("FindUser");
		if(findInfo != null)
		{
			// The search type passed to the UI comes from FindType in the reply, not from the
			// value sent in SendFindFriend.
			EUtil.FindUserType type = (EUtil.FindUserType)(int.Parse(findInfo.GetField("FindType").ToString()));
			UserManager.FriendInfo fInfo = new UserManager.FriendInfo();
			fInfo.MasterIndex = int.Parse(findInfo.GetField("SelectMasterIndex").ToString());
			fInfo.AccountID = int.Parse(findInfo.GetField("AccountID").ToString());
			fInfo.Level = int.Parse(findInfo.GetField("UserLevel").ToString());
			fInfo.NickName = findInfo.GetField("NickName").str;
			fInfo.LastAcessTime = int.Parse(findInfo.GetField("LastConnectTime").ToString());
			fInfo.Nation = int.Parse(findInfo.GetField("Nation").ToString());
			fInfo.DuelScore = int.Parse(findInfo.GetField("DuelScore").ToString());
			fInfo.ReputationPoint = int.Parse(findInfo.GetField("ReputationPoint").ToString());
			fInfo.IsGuild = int.Parse(findInfo.GetField("IsGuild").ToString()) == 1;
			if(fInfo.IsGuild)
			{
				fInfo.MarkA = int.Parse(findInfo.GetField("MarkA").ToString());
				fInfo.MarkB = int.Parse(findInfo.GetField("MarkB").ToString());
				fInfo.BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(findInfo.GetField("League").ToString()));
			}
			// The result is stored in CFunc.tempFindResultInfo before the find window opens, so
			// other code can read it after the window is shown.
			CFunc.tempFindResultInfo = fInfo;
			UIFriendFind.SetActive(true, fInfo, type);
		}
	}

	/// <summary>
	/// Sends the local AccountID followed by the target account; RecvRequestAddFriend handles the
	/// reply.
	/// </summary>
	public void SendRequestAddFriend(int ReqAccountID)
	{
		CFunc.Loading(true);
		JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);

		sendData.AddField("pN", "requestaddfriend");
		var arg = new JSONObject(JSONObject.Type.ARRAY);
		sendData.AddField("arg", arg);

		arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add(ReqAccountID);

        if (CFunc.isWebLog)
        {
            Debug.Log("SendReqestAddFriend !!!!");
        }
		Emit("fromclient", sendData);
	}
	
	public void RecvRequestAddFriend(SocketIOEvent e)
	{
		CFunc.Loading(false);
		if (CFunc.isWebLog)
		{
			Debug.Log("RecvReqestAddFriend =>" + e.data);
		}

		// The requested account is dropped from RecommendFriends so it no longer shows as a
		// suggestion.
		int RequestAccountID = int.Parse(e.data.GetField("RequestAccountID").ToString());

		// FindIndex returns the first match only, so if an account appeared twice one entry would
		// stay; the tab is redrawn only when something was removed and the list window is open.
		int removeIdx = SingletonMono<Managers>.I.UserInfo.RecommendFriends.FindIndex(f => f.AccountID == RequestAccountID);
		if (removeIdx >= 0)
		{
			SingletonMono<Managers>.I.UserInfo.RecommendFriends.RemoveAt(removeIdx);
			if (UIFriendList.GetActive())
			{
				UIFriendList.GetInst().SettingRecommendTab();
			}
		}
	}

	/// <summary>
	/// Sends the local AccountID followed by the friend to remove; RecvDelFriend handles the reply.
	/// </summary>
	public void SendDelFriend(int DelAccountID)
	{
		CFunc.Loading(true);
		JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);

		sendData.AddField("pN", "delfriend");
		var arg = new JSONObject(JSONObject.Type.ARRAY);
		sendData.AddField("arg", arg);

		arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add(DelAccountID);

        if (CFunc.isWebLog)
        {
            Debug.Log("SendDelFriend !!!!");
        }
		Emit("fromclient", sendData);
	}

	public void RecvDelFriend(SocketIOEvent e)
	{
		CFunc.Loading(false);
        if (CFunc.isWebLog)
        {
            Debug.Log("RecvDelFriend =>" + e.data);
        }

		// IsCanDeleteFriend is set from IsDelFriend (1 means true) before the removal, whether or
		// not the account is found in GameFriends.
		SingletonMono<Managers>.I.UserInfo.IsCanDeleteFriend = int.Parse(e.data.GetField("IsDelFriend").ToString()) == 1;

		int DelAccountID = int.Parse(e.data.GetField("DelAccountID").ToString());

		// Removes the first game friend with the deleted AccountID and redraws the game-friend tab
		// if the list window is open.
		int removeIdx = SingletonMono<Managers>.I.UserInfo.GameFriends.FindIndex(f => f.AccountID == DelAccountID);
		if (removeIdx >= 0)
		{
			SingletonMono<Managers>.I.UserInfo.GameFriends.RemoveAt(removeIdx);
			if (UIFriendList.GetActive())
			{
				UIFriendList.GetInst().SettingGameFriendTab();
			}
		}
	}

	/// <summary>
	/// Sends the local AccountID followed by the account whose request is accepted;
	/// RecvAcceptFriend handles the reply.
	/// </summary>
	public void SendAcceptFriend(int AcceptAccountID)
	{
		CFunc.Loading(true);
		JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);

		sendData.AddField("pN", "acceptfriend");
		var arg = new JSONObject(JSONObject.Type.ARRAY);
		sendData.AddField("arg", arg);

		arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add(AcceptAccountID);

        if (CFunc.isWebLog)
        {
            Debug.Log("SendAcceptFriend !!!!");
        }
		Emit("fromclient", sendData);
	}

	public void RecvAcceptFriend(SocketIOEvent e)
	{
		CFunc.Loading(false);
        if (CFunc.isWebLog)
        {
            Debug.Log("RecvAcceptFriend =>" + e.data);
        }

		bool isError = false;
        if (!e.data["e"].ToString().Equals("0"))
        {
			isError = true;
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), result => { }, string.Empty);
            return;
        }

		// AddFriendInfo is read as an array and only element 0 is used, so a reply is treated as
		// adding exactly one friend.
		JSONObject list = e.data.GetField("AddFriendInfo");
		if(list != null)
		{
			UserManager.FriendInfo fInfo = new UserManager.FriendInfo();
			fInfo.MasterIndex = int.Parse(list[0].GetField("SelectMasterIndex").ToString());
			fInfo.AccountID = int.Parse(list[0].GetField("AccountID").ToString());
			fInfo.Level = int.Parse(list[0].GetField("UserLevel").ToString());
			fInfo.NickName = list[0].GetField("NickName").str;
			fInfo.LastAcessTime = int.Parse(list[0].GetField("LastConnectTime").ToString());
			fInfo.GiftRemainSecond = int.Parse(list[0].GetField("RemainTime").ToString());
			fInfo.Nation = int.Parse(list [0].GetField ("Nation").ToString ());
			fInfo.DuelScore = int.Parse(list[0].GetField("DuelScore").ToString());
			fInfo.ReputationPoint = int.Parse(list[0].GetField("ReputationPoint").ToString());
			fInfo.IsGuild = int.Parse(list[0].GetField("IsGuild").ToString()) == 1;
			if(fInfo.IsGuild)
			{
				fInfo.MarkA = int.Parse(list[0].GetField("MarkA").ToString());
				fInfo.MarkB = int.Parse(list[0].GetField("MarkB").ToString());
				fInfo.BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(list[0].GetField("League").ToString()));
			}
			if (!isError)
            {
                SingletonMono<Managers>.I.UserInfo.GameFriends.Add(fInfo);
            }

			// The accepted account is removed from the pending requests, moving it from
			// RequestFriends to GameFriends.
			int reqIdx = SingletonMono<Managers>.I.UserInfo.RequestFriends.FindIndex(f => f.AccountID == fInfo.AccountID);
			if (reqIdx >= 0)
			{
				SingletonMono<Managers>.I.UserInfo.RequestFriends.RemoveAt(reqIdx);
				if (UIFriendList.GetActive())
				{
					UIFriendList.GetInst().SettingRequestTab();
				}
				// The request flag is recomputed from what is left; for example, accepting the
				// only pending request leaves a count of 0, so IsRequestFriend becomes false.
				SingletonMono<Managers>.I.UserInfo.IsRequestFriend = SingletonMono<Managers>.I.UserInfo.RequestFriends.Count > 0;
			}
		}
	}

	/// <summary>
	/// Sends the local AccountID followed by the account whose request is rejected;
	/// RecvRejectFriend handles the reply.
	/// </summary>
	public void SendRejectFriend(int RejectAccountID)
	{
		CFunc.Loading(true);
		JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);

		sendData.AddField("pN", "rejectfriend");
		var arg = new JSONObject(JSONObject.Type.ARRAY);
		sendData.AddField("arg", arg);

		arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add(RejectAccountID);

        if (CFunc.isWebLog)
        {
            Debug.Log("SendRejectFriend !!!!");
        }
		Emit("fromclient", sendData);
	}

	public void RecvRejectFriend(SocketIOEvent e)
	{
		CFunc.Loading(false);
        if (CFunc.isWebLog)
        {
            Debug.Log("RecvRejectFriend =>" + e.data);
        }

		int RejectAccountID = int.Parse(e.data.GetField("RejectAccountID").ToString());

		int removeIdx = SingletonMono<Managers>.I.UserInfo.RequestFriends.FindIndex(f => f.AccountID == RejectAccountID);
		if (removeIdx >= 0)
		{
			SingletonMono<Managers>.I.UserInfo.RequestFriends.RemoveAt(removeIdx);
			// Here the flag is updated before the tab redraw, so the request tab is rebuilt after
			// the count has been recomputed.
			SingletonMono<Managers>.I.UserInfo.IsRequestFriend = SingletonMono<Managers>.I.UserInfo.RequestFriends.Count > 0;
			if (UIFriendList.GetActive())
			{
				UIFriendList.GetInst().SettingRequestTab();
			}
		}
	}

	/// <summary>
	/// Sends the local AccountID followed by the friend receiving the gift; RecvGiftFriend handles
	/// the reply.
	/// </summary>
	public void SendGiftFriend(int GiftAccountID)
	{
		CFunc.Loading(true);
		JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);

		sendData.AddField("pN", "giftfriend");
		var arg = new JSONObject(JSONObject.Type.ARRAY);
		sendData.AddField("arg", arg);

		arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add(GiftAccountID);

        if (CFunc.isWebLog)
        {
            Debug.Log("SendGiftFriend !!!!");
        }
		Emit("fromclient", sendData);
	}
	public void RecvGiftFriend(SocketIOEvent e)
	{
		CFunc.Loading(false);

        if (CFunc.isWebLog)
        {
            Debug.Log("RecvGiftFriend =>" + e.data);
        }

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), result => { }, string.Empty);
            return;
        }

		// Only the first game friend with this AccountID gets the new cooldown from the top-level
		// RemainTime. Only that entry is refreshed in the open list, instead of the whole tab.
		int FriendAccountID = int.Parse(e.data.GetField("FriendAccountID").ToString());
		for(var i = 0; i < SingletonMono<Managers>.I.UserInfo.GameFriends.Count; i++)
		{
			var friend = SingletonMono<Managers>.I.UserInfo.GameFriends[i];
			if(friend.AccountID == FriendAccountID)
			{
				friend.GiftRemainSecond = int.Parse(e.data.GetField("RemainTime").ToString());
				if (UIFriendList.GetActive())
				{
					UIFriendList.GetInst().RefreshFriendGiftTime(friend);
				}
				break;
			}
		}
		// The achievement progress is reported only when the platform's local user is signed in;
		// otherwise this step is skipped silently.
		if (UnityEngine.Social.localUser.authenticated)
		{
			PlatformUtil.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER");
		}
	}

	/// <summary>
	/// Sends only the local AccountID; the server decides which friends receive gifts and returns
	/// them in SendInfo.
	/// </summary>
	public void SendGiftFriendAll()
	{
		CFunc.Loading(true);
		JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);

		sendData.AddField("pN", "giftfriendall");
		var arg = new JSONObject(JSONObject.Type.ARRAY);
		sendData.AddField("arg", arg);

		arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);

        if (CFunc.isWebLog)
        {
            Debug.Log("SendGiftFriendAll !!!!");
        }
		Emit("fromclient", sendData);
	}
	public void RecvGiftFriendAll(SocketIOEvent e)
	{
		CFunc.Loading(false);

        if (CFunc.isWebLog)
        {
            Debug.Log("RecvGiftFriendAll =>" + e.data);
        }

        if (!e.data["e"].ToString().Equals("0"))
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), result => { }, string.Empty);
            return;
        }

		// Each SendInfo entry is matched against every game friend, with no break, so every entry
		// with that AccountID gets the cooldown. The cost is entries times friends; for example, 3
		// entries against 50 friends means 150 comparisons.
		JSONObject SendInfo = e.data.GetField("SendInfo");
		if(SendInfo != null)
		{
			for(var i=0; i < SendInfo.Count; i++)
			{
				int FriendAccountID = int.Parse(SendInfo[i].GetField("FriendAccountID").ToString());
				for(int j=0; j < SingletonMono<Managers>.I.UserInfo.GameFriends.Count; j++)
				{
					var friend = SingletonMono<Managers>.I.UserInfo.GameFriends[j];
					if(friend.AccountID == FriendAccountID)
					{
						friend.GiftRemainSecond = int.Parse(SendInfo[i].GetField("RemainTime").ToString());
					}
				}
			}
		}

		// The whole game-friend tab is redrawn once after all updates, even when SendInfo was
		// missing.
		if (UIFriendList.GetActive())
		{
			UIFriendList.GetInst().SettingGameFriendTab();
		}

		if (UnityEngine.Social.localUser.authenticated)
		{
			PlatformUtil.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER");
		}
	}
	#endregion

	#region [FB friend]
	/// <summary>
	/// No loading indicator is started here, yet RecvFriendListFacebook calls CFunc.Loading(false)
	/// on success.
	/// </summary>
	public void SendFriendListFacebook()
	{
		JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);

		sendData.AddField("pN", "friendlist_facebook");
		var arg = new JSONObject(JSONObject.Type.ARRAY);
		sendData.AddField("arg", arg);
		arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		
        if (CFunc.isWebLog)
        {
            Debug.Log("SendFriendListFacebook !!!!");
        }
		Emit("fromclient", sendData);
	}
	public void RecvFriendListFacebook(SocketIOEvent e)
	{
		if (CFunc.isWebLog)
		{
			Debug.Log("RecvFriendListFacebook =>" + e.data);
		}
		if (!e.data["e"].ToString().Equals("0"))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), result => { }, string.Empty);
			return;
		}

		JSONObject FriendList = e.data.GetField("FriendList");
		if(FriendList != null)
		{
			for(var i=0; i < FriendList.Count; i++)
			{
				// Facebook friends are keyed by the string FriendUserID; ids that FaceBookMgr does
				// not know return null and are skipped.
				string FriendUserID = FriendList[i].GetField("FriendUserID").str;
				FBManager.FBFriend friend = SingletonMono<Managers>.I.FaceBookMgr.GetIDFriend(FriendUserID);
				if(friend != null)
				{
					friend.GiftRemainSecond = int.Parse(FriendList[i].GetField("RemainTime").ToString());
				}
			}
		}
		// Reached only when "e" is "0", because the error branch returns before this line.
		CFunc.Loading(false);
	}
	/// <summary>
	/// Unlike the in-game gift, the target is a string Facebook user id rather than an int
	/// AccountID.
	/// </summary>
	public void SendGiftFriendFacebook(string FriendUserID)
	{
		JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);

		sendData.AddField("pN", "giftfriend_facebook");
		var arg = new JSONObject(JSONObject.Type.ARRAY);
		sendData.AddField("arg", arg);
		arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add(FriendUserID);
		
		if (CFunc.isWebLog)
		{
			Debug.Log("SendGiftFriendFacebook !!!!");
		}
		Emit("fromclient", sendData);
	}
	public void RecvGiftFriendFacebook(SocketIOEvent e)
	{
		if (CFunc.isWebLog)
		{
			Debug.Log("RecvGiftFriendFacebook =>" + e.data);
		}
		if (!e.data["e"].ToString().Equals("0"))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), result => { }, string.Empty);
			return;
		}

		// The friend id and RemainTime are read from the top level of the reply, and only a friend
		// that FaceBookMgr already knows is updated.
		string FriendUserID = e.data.GetField("FriendUserID").str;
		FBManager.FBFriend friend = SingletonMono<Managers>.I.FaceBookMgr.GetIDFriend(FriendUserID);
		if(friend != null)
		{
			friend.GiftRemainSecond = int.Parse(e.data.GetField("RemainTime").ToString());
		}
	}
	#endregion

	#region [tutorial]
    /// <summary>
    /// Sends the local AccountID followed by the cleared tutorial number; the reply is only logged.
    /// </summary>
    public void SendCleartutorial(int ClearNumber)
    {
        JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);

        sendData.AddField("pN", "cleartutorial");
        var arg = new JSONObject(JSONObject.Type.ARRAY);
        sendData.AddField("arg", arg);
        arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        arg.Add(ClearNumber);

        if (CFunc.isWebLog)
        {
            Debug.Log("SendCleartutorial !!!!");
        }
        Emit("fromclient", sendData);
    }
    
    public void RecvCleartutorial(SocketIOEvent e)
    {
        if (CFunc.isWebLog)
        {
            Debug.Log("RecvCleartutorial =>" + e.data);
        }
    }

	/// <summary>
	/// Does nothing at all when CFunc.isTotalDebug is set, so no packet is sent and no loading
	/// indicator is shown.
	/// </summary>
	public void Sendtutorial_herolevelup(int MobAccountID)
    {
         if (CFunc.isTotalDebug)
        {
            return;
        }

        JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);

        sendData.AddField("pN", "tutorial_herolevelup");
        var arg = new JSONObject (JSONObject.Type.ARRAY);
        sendData.AddField("arg", arg);
        arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        arg.Add(MobAccountID);

        if (CFunc.isWebLog)
        {
            Debug.Log("Sendtutorial_herolevelup =>" + SingletonMono<Managers>.I.UserInfo.AccountID + "@" + MobAccountID);
        }

        Emit("fromclient", sendData);
		// The loading indicator is turned on after Emit; RecvTutorial_herolevelup clears it on
		// both its error and success paths.
		CFunc.Loading(true);
    }

    public void RecvTutorial_herolevelup(SocketIOEvent e)
    {
        // A null payload returns here before the loading indicator is cleared.
        if (e.data == null)
        {
            return;
        }

        if (CFunc.isWebLog)
        {
            Debug.Log("RecvTutorial_herolevelup =>" + e.data);
        }

        // On a server error, an open card level-up window is told that the level-up failed, then a
        // Capture popup is shown and loading is cleared.
        if (!e.data["e"].ToString().Equals("0"))
        {
            if (UICardLevelup.GetActive())
            {
                UICardLevelup.GetInst().LevelupFail();
            }
			
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Capture, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), result =>
			{
				
			}, string.Empty);
			
			CFunc.Loading(false);

            return;
        }

        // The hero id, level and exp come from element 0 of the Info array.
        int MainHero = int.Parse(e.data.GetField("Info") [0].GetField("MainHero").ToString());
        int HeroLevel = int.Parse(e.data.GetField("Info") [0].GetField("Level").ToString());
        int HeroEXP = int.Parse(e.data.GetField("Info") [0].GetField("Exp").ToString());

        UserManager.HeroInfo T_Hinfo = SingletonMono<Managers>.I.UserInfo.GetHero(MainHero);

        // The old level is saved before it is overwritten so the level-up window can show the
        // change; for example, going from 3 to 5 passes 3 to LevelupResult.
        int lastLevel = T_Hinfo.MobLevel;

        T_Hinfo.MobLevel = HeroLevel;
        T_Hinfo.MobExp = HeroEXP;

        if (UICardLevelup.GetActive())
        {
            UICardLevelup.GetInst().LevelupResult(lastLevel);
        }

        CFunc.GetHUDC().TopInfos.SetValueUpdate();
        CFunc.Loading(false);

		UITutorialTarget.SetNotVisible();

		// The tutorial index is incremented before UITutorialTalk opens, so the talk shows the
		// next Traning step, not the one just finished.
		SingletonMono<Managers>.I.Tutorial.CurrentTIndex ++;

		UITutorialTalk.SetActive(true, true, EUtil.TutorialIndex.Traning, SingletonMono<Managers>.I.Tutorial.CurrentTIndex);
    }
	#endregion

	#region [PieceDungeon]
	/// <summary>
	/// Like the tutorial level-up, this is skipped entirely under CFunc.isTotalDebug; it sends only
	/// the AccountID.
	/// </summary>
	public void SendAddPieceDungeonCount()
	{
		if (CFunc.isTotalDebug)
		{
			return;
		}

		JSONObject sendData = new JSONObject(JSONObject.Type.OBJECT);
		
		sendData.AddField("pN", "addpiecedungeoncount");
		var arg = new JSONObject (JSONObject.Type.ARRAY);
		sendData.AddField("arg", arg);
		arg.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		
		if (CFunc.isWebLog)
		{
			Debug.Log("SendAddPieceDungeonCount!!!!!");
		}
		
		Emit("fromclient", sendData);
		
		CFunc.Loading(true);
	}
	
	public void RecvAddpiecedungeoncount(SocketIOEvent e)
	{
		if (e.data == null)
		{
			return;
		}
		
		if (CFunc.isWebLog)
		{
			Debug.Log("RecvAddpiecedungeoncount =>" + e.data);
		}
		
		// The error path also calls LevelupFail on an open card level-up window, then shows a
		// popup with the PieceDungeon id and clears loading.
		if (!e.data["e"].ToString().Equals("0"))
		{
			if (UICardLevelup.GetActive())
			{
				UICardLevelup.GetInst().LevelupFail();
			}

			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.PieceDungeon, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), result => { }, string.Empty);
			CFunc.Loading(false);
			
			return;
		}
		
		// The local Ohoo balance is replaced with the server's CurrentOhoo, not adjusted by the
		// amount spent.
		SingletonMono<Managers>.I.UserInfo.Ohoo = int.Parse(e.data.GetField("CurrentOhoo").ToString());
		int sawCash = int.Parse(e.data.GetField("SpendOhoo").ToString());

		JSONObject dungeonlist = e.data.GetField("PieceDungeonList");
		if(dungeonlist != null)
		{
			for(var i=0; i < dungeonlist.Count; i++)
			{
				// Each entry overwrites MaxJoinCount and JoinCount on the dungeon that
				// GetPieceDungeon returns for its DungeonIndex.
				int index = int.Parse(dungeonlist[i].GetField("DungeonIndex").ToString());
				int maxCount = int.Parse(dungeonlist[i].GetField("MaxJoinCount").ToString());
				int joinCount = int.Parse(dungeonlist[i].GetField("JoinCount").ToString());
				
				SingletonMono<Managers>.I.UserInfo.GetPieceDungeon(index).MaxJoinCount = maxCount;
				SingletonMono<Managers>.I.UserInfo.GetPieceDungeon(index).JoinCount = joinCount;
			}
		}
		
		CFunc.Loading(false);

		// The HUD is refreshed after the Ohoo change so the top bar shows the new balance.
		CFunc.GetHUDC().TopInfos.SetValueUpdate();

		// Whichever piece-dungeon windows are open are refreshed with the new counts before the
		// success popup appears.
		if(UIPieceDungeon.GetActive())
		{
			UIPieceDungeon.GetInst().Reset();
		}

		if(UIPieceDungeonBattleReady.GetActive())
		{
			UIPieceDungeonBattleReady.GetInst().CountSet();
		}

        // The success popup uses Text_448 as its title and Text_830 as its message, and its
        // callback does nothing.
        PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.PieceDungeon, LangData.Get("Text_448"), LangData.Get("Text_830"), 
        (result) => { }, string.Empty);
	}
	#endregion
}
