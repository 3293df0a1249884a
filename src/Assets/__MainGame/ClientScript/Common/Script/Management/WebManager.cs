/*
 * Sends PvP, ranking, hero manufacture, content start and boss raid list requests over a Socket.IO
 * connection, and handles the server's replies. Each Send method builds a JSON object with a
 * packet name under "pN" and an argument array under "arg" whose first item is the own account ID,
 * then emits it on the "fromclient" event; most of them turn the loading indicator on first. Most
 * Recv methods turn it off, show an error popup when the reply's "e" field is not "0", and
 * otherwise copy server values into Managers.I.UserInfo and open or refresh UI. Replies chain into
 * new requests: leave and give-up replies can call SendEndPvp, and a ranking reply calls
 * SendPvpRecord until record data has arrived once. The shared flags requestPvpRevege and
 * isExistOtherPlayer carry state from earlier events into the next PvP result screen.
 */
using UnityEngine;
using SocketIO;
using EUtil;

public partial class WebManager : MonoBehaviour
{
	/// <summary>
	/// Reports the end of a PvP match. The server reads the arguments by position, so their order
	/// matters: own account ID, opponent account ID, win flag, then the mode as an int.
	/// </summary>
	public void SendEndPvp(int TargetAccountID, PvpMode mode, bool isWin)
	{				
		CFunc.Loading (true);
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		// Only PvpMode.Real uses "endpvp"; every other mode, AI included, is sent as "endpvp_ai".
		if (mode == PvpMode.Real) {
			obj.AddField ("pN", "endpvp");
		} else {
			obj.AddField ("pN", "endpvp_ai");
		}
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		obj.AddField("arg", args);		
		args.Add(Managers.I.UserInfo.AccountID);
		args.Add(TargetAccountID);
		// The win flag travels as 1 or 0 rather than as a bool.
		args.Add (isWin ? 1 : 0);
		args.Add ((int)mode);

		if (CFunc.isWebLog) {
			Debug.Log("SendEndPvp !!!!" + obj.ToString());	
		}
		Emit("fromclient", obj);
	}

	/// <summary>
	/// Handles the end-of-match reply and fills the result screen. CanRefreshRankingTime is set to
	/// zero here, while the ranking and record replies set it to 3600.
	/// </summary>
	public void RecvEndPvp (SocketIOEvent e)
	{
		CFunc.Loading (false);
		Managers.I.UserInfo.CanRefreshRankingTime = 0;
		if (CFunc.isWebLog) {
			Debug.Log ("RecvEndPvp =>" + e.data);
		}

		// Any "e" value other than "0" counts as a server error. The popup shows the Text_38 title
		// and the CFunc.SetError message, and its callback does nothing.
		if (!e.data ["e"].ToString ().Equals ("0")) {
			PopupManager.P.ShowPopup (EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get ("Text_38"), CFunc.SetError (e.data ["e"].ToString ()), delegate(bool result) {
			});
		} else {
			// On success, the camera animation stops and the battle info, battle detail and AI
			// select windows close before any result UI opens.
			Camera.main.animation.Stop ();
			if (UIBattleInfo.GetActive ()) {
				UIBattleInfo.SetActive (false);
			}
			if (UIBattleInfoDetail.GetActive ()) {
				UIBattleInfoDetail.SetActive (false);
			}
			if (UIPvpAISelect.GetActive ()) {
				UIPvpAISelect.SetActive (false);
			}
			JSONObject endInfo = e.data.GetField ("EndInfo");			
			// When EndInfo is missing, the method ends after closing the windows, with no result
			// screen and no stat update.
			if (endInfo != null) {
				CFunc.BattleResultUIMode ();
				// The winner comes from the server's WinAccountID, not from the isWin value sent
				// in SendEndPvp.
				int winAccountID = int.Parse (endInfo.GetField ("WinAccountID").ToString ());
				bool isSeasonEnd = int.Parse (endInfo.GetField ("IsSeasonEnd").ToString ()) == 1;
				bool isWin = winAccountID == Managers.I.UserInfo.AccountID;

				// At season end, the result screen gets only the win flag and the unchanged
				// current score and rank, with true as the third argument. The method returns
				// before UserInfo stats or the PvP record are updated.
				if (isSeasonEnd) {					
					UIPvpResult.ResultInfo resultInfo = new UIPvpResult.ResultInfo ();					
					resultInfo.isWin = isWin;					
					resultInfo.beforeDuelScore = Managers.I.UserInfo.DuelScore;					
					resultInfo.beforeRank = Managers.I.UserInfo.DuelRanking;					
					UIPvpResult.SetActive (true, resultInfo, true);					
					return;
				} else {					
					Managers.I.UserInfo.DuelCoin = int.Parse (endInfo.GetField ("DuelCoin").ToString ());					
					Managers.I.UserInfo.DuelWinningStreak = int.Parse (endInfo.GetField ("WinningStreak").ToString ());										
					// The before values must be read before the matching UserInfo field is
					// overwritten. For example, with an old score of 1200 and a server DuelScore
					// of 1230, beforeDuelScore is 1200 and UserInfo ends at 1230. DuelRanking
					// follows the same order.
					UIPvpResult.ResultInfo resultInfo = new UIPvpResult.ResultInfo ();		
					resultInfo.beforeDuelScore = Managers.I.UserInfo.DuelScore;					
					Managers.I.UserInfo.DuelScore = int.Parse (endInfo.GetField ("DuelScore").ToString ());					
					resultInfo.beforeRank = Managers.I.UserInfo.DuelRanking;					
					Managers.I.UserInfo.DuelRanking = int.Parse (endInfo.GetField ("Ranking").ToString ());					
					resultInfo.getDuelScore = int.Parse (endInfo.GetField ("GetDuelScore").ToString ());					
					resultInfo.levelsScore = int.Parse (endInfo.GetField ("BonusDuelScore").ToString ());					
					resultInfo.winningStreakBonus = int.Parse (endInfo.GetField ("WinningStreakBonus").ToString ());					
					resultInfo.getDuelcoin = int.Parse (endInfo.GetField ("GetDuelCoin").ToString ());					
					resultInfo.isDubleGame = int.Parse (endInfo.GetField ("IsDoubleGame").ToString ()) == 1;					
					resultInfo.isWin = isWin;					
					// The revenge-request and other-player-left flags set by earlier events are
					// copied into this result and then cleared, so they do not leak into the next
					// match.
					resultInfo.requestPvpRevenge = requestPvpRevege;					
					resultInfo.isExitOtherPlayer = isExistOtherPlayer;					
					requestPvpRevege = false;					
					isExistOtherPlayer = false;										
					int myPvpCount = int.Parse (endInfo.GetField ("MyPvPCount").ToString ());					
					int otherPvpCount = int.Parse (endInfo.GetField ("OtherPvPCount").ToString ());					
					// Revenge is offered only when both players still have PvP counts left. With 3
					// and 0, canRevenge is false.
					resultInfo.canRevenge = myPvpCount > 0 && otherPvpCount > 0;					
					UIPvpResult.SetActive (true, resultInfo, false);					
					// Whether this was an AI battle is taken from the local battle state, not from
					// the reply.
					bool isAIBattle = Managers.I.Battle.PvpMode == PvpMode.AI;					
					// CreateTime is read through .str as a string. The numeric fields are parsed
					// from ToString instead.
					string createTime = endInfo.GetField ("CreateTime").str;		
					// The achievement is incremented only when the platform user is authenticated.
					if(Social.localUser.authenticated)
					{
						PlatformUtil.IncrementAchievement("ACHIEVEMENT_ID_PVP_PLACEHOLDER");
					}
					Managers.I.UserInfo.AddPvpRecordInfo(isWin, isAIBattle, createTime);
				}
			}
		}
	}

	/// <summary>
	/// Asks the server to take this account out of the PvP room. The only argument is the own
	/// account ID.
	/// </summary>
	public void SendLeavePvpRoom()
	{				
		CFunc.Loading (true);
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);		
		obj.AddField ("pN", "leavepvproom");		
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		obj.AddField("arg", args);		
		args.Add(Managers.I.UserInfo.AccountID);

		if (CFunc.isWebLog) {
			Debug.Log("SendLeavePvpRoom !!!!");	
		}
		Emit("fromclient", obj);
	}

	/// <summary>
	/// The reply names the account that left. When that is the own account, nothing happens beyond
	/// clearing the loading indicator and the error check.
	/// </summary>
	public void RecvLeavePvpRoom (SocketIOEvent e)
	{
		CFunc.Loading (false);
		if (CFunc.isWebLog) {
			Debug.Log ("RecvLeavePvpRoom =>" + e.data);
		}

		if (!e.data ["e"].ToString ().Equals ("0")) {
			PopupManager.P.ShowPopup (EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get ("Text_38"), CFunc.SetError (e.data ["e"].ToString ()), delegate(bool result) {
			});
		} else {
			int leaveAccountID = int.Parse(e.data.GetField ("AccountID").ToString ());
			if (Managers.I.UserInfo.AccountID != leaveAccountID) {				
				// If the match has already ended and the result screen is open, that screen is
				// told directly. If the screen is not open yet, the flag is set so that RecvEndPvp
				// passes it into the next result.
				if (Managers.I.Battle.EndPvp) {
					// 결과창인 경우
					if (UIPvpResult.GetActive ()) {
						UIPvpResult.GetInst ().ExitOtherPlayer ();
					} else {
						// 결과창 전 인 경우
						isExistOtherPlayer = true;
					}
				} else if (Managers.I.Map.CurrentMapType == MapType.Village) {
					// 마을 대전 시작 팝업인 경우  
					if (UIPvpStart.GetActive ()) {
						// The opponent left while the village start popup was showing. The popup
						// closes, the win BGM plays, and the match is reported as a win for this
						// player. If that popup is not active, nothing is done.
						UIPvpStart.SetActive (false);						
						isExistOtherPlayer = true;
						Managers.I.Sound.BgmSoundPlay (CM_SOUND.BGM_WIN);						
						SendEndPvp (Managers.I.UserInfo.OtherUserInfoData.accountID, Managers.I.Battle.PvpMode, true);
					}
				} else if (Managers.I.Map.CurrentMapType == MapType.BattleZone) {
					// In the battle zone, this path runs only when the game mode is not Battle.
					// The local PvP is finished, the result UI mode is set, and the match is
					// reported as a win.
					if (CFunc.eGameMode != GameMode.Battle) {
						Managers.I.Battle.FinishPvp ();
						CFunc.BattleResultUIMode ();
						isExistOtherPlayer = true;						
						SendEndPvp (Managers.I.UserInfo.OtherUserInfoData.accountID, Managers.I.Battle.PvpMode, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Requests an added PvP count. The reply is handled by RecvAddPvpCount.
	/// </summary>
	public void SendAddPvpCount()
	{				
		CFunc.Loading (true);
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField ("pN", "addpvpcount");
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		obj.AddField("arg", args);		
		args.Add(Managers.I.UserInfo.AccountID);

		if (CFunc.isWebLog) {
			Debug.Log("SendAddPvpCount !!!!");	
		}
		Emit("fromclient", obj);
	}	

	public void RecvAddPvpCount (SocketIOEvent e)
	{
		CFunc.Loading (false);
		if (CFunc.isWebLog) {
			Debug.Log ("RecvAddPvpCount =>" + e.data);
		}

		if (!e.data ["e"].ToString ().Equals ("0")) {
			PopupManager.P.ShowPopup (EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get ("Text_38"), CFunc.SetError (e.data ["e"].ToString ()), delegate(bool result) {
			});
		} else {
			// Nothing is updated when ChangeInfo is missing. Ohoo and DuelUseCount are overwritten
			// with the server's current values rather than adjusted locally.
			JSONObject changeInfo = e.data.GetField ("ChangeInfo");			
			if (changeInfo != null) {				
				Managers.I.UserInfo.Ohoo = int.Parse (changeInfo.GetField ("CurrentOhoo").ToString ());				
				int spendOhoo = int.Parse (changeInfo.GetField ("SpendOhoo").ToString ());								
				Managers.I.UserInfo.DuelUseCount = int.Parse (changeInfo.GetField ("CurrentPvPCount").ToString ());
				// IsPvPCount is only ever cleared here, when the count reaches zero; this method
				// never sets it to true.
				if (Managers.I.UserInfo.DuelUseCount == 0) {
					Managers.I.UserInfo.IsPvPCount = false;
				}
				if (UIPvpBattle.GetActive ()) {
					UIPvpBattle.GetInst ().RefreshDuelUseCount ();					
				}
				// The duel window, if open, and the top HUD are refreshed so they show the new
				// Ohoo and count.
				CFunc.GetHUDC ().TopInfos.SetValueUpdate ();
			}
		}
	}

	/// <summary>
	/// Requests the overall and nation rankings. The reply may go on to request the PvP record.
	/// </summary>
	public void SendPvpRanking()
	{				
		CFunc.Loading (true);
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField ("pN", "pvpranking");		
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		obj.AddField("arg", args);		
		args.Add(Managers.I.UserInfo.AccountID);

		if (CFunc.isWebLog) {
			Debug.Log("SendPvpRanking !!!!");	
		}
		Emit("fromclient", obj);
	}

	public void RecvPvpRanking (SocketIOEvent e)
	{
		CFunc.Loading (false);
		if (CFunc.isWebLog) {
			Debug.Log ("RecvPvpRanking =>" + e.data);
		}

		if (!e.data ["e"].ToString ().Equals ("0")) {
			PopupManager.P.ShowPopup (EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get ("Text_38"), CFunc.SetError (e.data ["e"].ToString ()), delegate(bool result) {
			});
		} else {		
 			// Each list is cleared and rebuilt only when its key is present in the reply. A
 			// missing list keeps its previous contents.
 			JSONObject rankList = e.data.GetField ("RankList");			
			if(rankList != null) {
 				Managers.I.UserInfo.PvpAllRankUserInfos.Clear ();
				for(int i = 0 ; i < rankList.Count ; i++) {
					UserManager.PvpRankInfo rankUser = new UserManager.PvpRankInfo ();
					// An entry whose AccountID is JSON null prints as "null" and is skipped in the
					// overall list. The nation list below has no such check.
					if(rankList[i].GetField("AccountID").ToString() == "null") {
						continue;
					}
					rankUser.AccountID = int.Parse(rankList[i].GetField("AccountID").ToString());
					rankUser.NickName = rankList[i].GetField("NickName").str;
					rankUser.Level = int.Parse(rankList[i].GetField("UserLevel").ToString());
					rankUser.MasterIndex = int.Parse(rankList[i].GetField("SelectMasterIndex").ToString());
					rankUser.ReputationPoint = int.Parse(rankList[i].GetField("ReputationPoint").ToString());
					rankUser.DuelScore = int.Parse(rankList[i].GetField("DuelScore").ToString());
					rankUser.Nation = int.Parse(rankList[i].GetField("Nation").ToString());
					// MarkA, MarkB and the league are parsed only for guild members. Other entries
					// keep the defaults of the new PvpRankInfo.
					rankUser.IsGuild = int.Parse(rankList[i].GetField("IsGuild").ToString()) == 1 ? true : false;
					if(rankUser.IsGuild) {
						rankUser.MarkA = int.Parse(rankList[i].GetField("MarkA").ToString());
						rankUser.MarkB = int.Parse(rankList[i].GetField("MarkB").ToString());
						// The numeric League value is cast directly to GuildManager.LeagueType.
						rankUser.BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(rankList[i].GetField("League").ToString()));
					}
					Managers.I.UserInfo.PvpAllRankUserInfos.Add(rankUser);
				}
 			}
 			JSONObject nationRankList = e.data.GetField ("NationRankList");
			if(nationRankList != null) {
 				Managers.I.UserInfo.PvpNationRankUserInfos.Clear ();
				for(int i = 0 ; i < nationRankList.Count ; i++) {
					UserManager.PvpRankInfo nationUser = new UserManager.PvpRankInfo ();
					nationUser.AccountID = int.Parse(nationRankList[i].GetField("AccountID").ToString());
					nationUser.NickName = nationRankList[i].GetField("NickName").str;
					nationUser.Level = int.Parse(nationRankList[i].GetField("UserLevel").ToString());
					nationUser.MasterIndex = int.Parse(nationRankList[i].GetField("SelectMasterIndex").ToString());
					nationUser.ReputationPoint = int.Parse(nationRankList[i].GetField("ReputationPoint").ToString());
					nationUser.DuelScore = int.Parse(nationRankList[i].GetField("DuelScore").ToString());
					nationUser.Nation = int.Parse(nationRankList[i].GetField("Nation").ToString());
					nationUser.IsGuild = int.Parse(nationRankList[i].GetField("IsGuild").ToString()) == 1 ? true : false;
					if(nationUser.IsGuild) {
						nationUser.MarkA = int.Parse(nationRankList[i].GetField("MarkA").ToString());
						nationUser.MarkB = int.Parse(nationRankList[i].GetField("MarkB").ToString());
						nationUser.BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(nationRankList[i].GetField("League").ToString()));
					}
					Managers.I.UserInfo.PvpNationRankUserInfos.Add(nationUser);
				}				
			} 
			// The first ranking reply chains into SendPvpRecord, and RecvPvpRecord opens the
			// ranking UI once the records arrive. After ReceivedRecordData is true, later ranking
			// replies open the UI here directly.
			if(!Managers.I.UserInfo.ReceivedRecordData) {
				// 로그를 최초에 받았을때만  재요청
				SendPvpRecord();
			} else {
				// 60 * 60 gives 3600, the same value RecvPvpRecord sets.
				Managers.I.UserInfo.CanRefreshRankingTime = 60 * 60;
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.PvpRanking, EUtil.MainUIMode.TopMenu);
			}
		}
	}
	
	/// <summary>
	/// Requests this account's PvP match history. It is sent from RecvPvpRanking on the first
	/// ranking reply.
	/// </summary>
	public void SendPvpRecord()
	{				
		CFunc.Loading (true);
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField ("pN", "pvprecord");		
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		obj.AddField("arg", args);		
		args.Add(Managers.I.UserInfo.AccountID);

		if (CFunc.isWebLog) {
			Debug.Log("SendPvpRecord !!!!");	
		}
		Emit("fromclient", obj);
	}
	
	public void RecvPvpRecord (SocketIOEvent e)
	{
		CFunc.Loading (false);
		if (CFunc.isWebLog) {
			Debug.Log ("RecvPvpRecord =>" + e.data);
		}
		
		if (!e.data ["e"].ToString ().Equals ("0")) {
			PopupManager.P.ShowPopup (EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get ("Text_38"), CFunc.SetError (e.data ["e"].ToString ()), delegate(bool result) {
			});
		} else {		
 			// The record list is rebuilt only when present. Each entry reuses PvpRankInfo, with
 			// the history fields IsAIBattle, IsWin and Time filled in.
 			JSONObject recordList = e.data.GetField ("RecordList");			
			if(recordList != null) {					
				Managers.I.UserInfo.PvpRecordInfos.Clear();	
				for(int i = 0 ; i < recordList.Count ; i++) {							
					UserManager.PvpRankInfo recordInfo = new UserManager.PvpRankInfo();											
					// DuelType 1 marks an AI battle and Result 1 marks a win. Any other value
					// reads as false.
					recordInfo.IsAIBattle = int.Parse(recordList[i].GetField("DuelType").ToString()) == 1;						
					recordInfo.IsWin = int.Parse(recordList[i].GetField("Result").ToString()) == 1;						
					// The key here is "Createtime" with a lowercase t, unlike "CreateTime" in
					// EndInfo. Each key must match what the server sends.
					recordInfo.Time = recordList[i].GetField("Createtime").str;											
					recordInfo.AccountID = int.Parse(recordList[i].GetField("TargetAccountID").ToString());										
					recordInfo.NickName = recordList[i].GetField("NickName").str;										
					recordInfo.Level = int.Parse(recordList[i].GetField("UserLevel").ToString());										
					recordInfo.MasterIndex = int.Parse(recordList[i].GetField("SelectMasterIndex").ToString());								
					string reputation = recordList[i].GetField("ReputationPoint").ToString();								
					// ReputationPoint and DuelScore can arrive as JSON null, which prints as
					// "null". That case is mapped to 0 before int.Parse.
					recordInfo.ReputationPoint = reputation.Equals("null") ? 0 : int.Parse(reputation);							
					string duelScore = recordList[i].GetField("DuelScore").ToString();								
					recordInfo.DuelScore = duelScore.Equals("null") ? 0 : int.Parse(duelScore);			
					recordInfo.Nation = int.Parse(recordList[i].GetField("Nation").ToString());	
					recordInfo.IsGuild = int.Parse(recordList[i].GetField("IsGuild").ToString()) == 1 ? true : false;								
					if(recordInfo.IsGuild) {
						recordInfo.MarkA = int.Parse(recordList[i].GetField("MarkA").ToString());
						recordInfo.MarkB = int.Parse(recordList[i].GetField("MarkB").ToString());
						string league = recordList[i].GetField("League").ToString();
						// A null League on a guild entry is treated as 0 before the cast to
						// LeagueType.
						if(league.Equals("null")) {
							league = "0";
						}
						recordInfo.BeforeSeasonLeague = (GuildManager.LeagueType)(int.Parse(league));
					}					
					Managers.I.UserInfo.PvpRecordInfos.Add(recordInfo);
				}								
			}
			// The flag and refresh time are set even when RecordList is missing, so the ranking UI
			// still opens and later ranking replies skip the record request.
			Managers.I.UserInfo.ReceivedRecordData = true;
			Managers.I.UserInfo.CanRefreshRankingTime = 60 * 60;
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.PvpRanking, EUtil.MainUIMode.TopMenu);
		}
	}

	/// <summary>
	/// Tells the server this player gives up the current match.
	/// </summary>
	public void SendPvpGiveup()
	{				
		CFunc.Loading (true);
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField ("pN", "pvpgiveup");
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		obj.AddField("arg", args);		
		args.Add(Managers.I.UserInfo.AccountID);

		if (CFunc.isWebLog) {
			Debug.Log("SendPvpGiveup !!!!");	
		}
		Emit("fromclient", obj);
	}	

	public void RecvPvpGiveup(SocketIOEvent e)
	{
		CFunc.Loading (false);
		if (CFunc.isWebLog) {
			Debug.Log ("RecvPvpGiveup =>" + e.data);
		}
		
		if (!e.data ["e"].ToString ().Equals ("0")) {			
			PopupManager.P.ShowPopup (EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get ("Text_38"), CFunc.SetError (e.data ["e"].ToString ()), delegate(bool result) {
			});
		} else {			
			// The reply names who gave up, and the result is a win when that was the other player.
			// For example, with own ID 100 and giveup ID 200, win is true. The local battle is
			// finished before the end report, whose reply drives RecvEndPvp.
			int giveupAccountId = int.Parse(e.data.GetField ("AccountID").ToString());
			bool win = giveupAccountId == Managers.I.UserInfo.AccountID ? false : true;
			Managers.I.Battle.FinishPvp ();
			SendEndPvp(Managers.I.UserInfo.OtherUserInfoData.accountID, Managers.I.Battle.PvpMode, win);
		}
	}

	/// <summary>
	/// Sends a like for the target account. Unlike most senders, it does not turn the loading
	/// indicator on.
	/// </summary>
	public void SendAddLikeCount(int targetAccountID)
	{				
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField ("pN", "addlikecount");
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		obj.AddField("arg", args);		
		args.Add(Managers.I.UserInfo.AccountID);		
		args.Add(targetAccountID);
		
		if (CFunc.isWebLog) {
			Debug.Log("SendAddLikeCount !!!!");	
		}
		Emit("fromclient", obj);
	}

	/// <summary>
	/// Requests production of a hero by manufacture index. It does not turn the loading indicator
	/// on, and RecvManufacturehero does not turn it off.
	/// </summary>
	public void SendManufacturehero(int ManufactureIndex)
	{		
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField ("pN", "manufacturehero");
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		obj.AddField("arg", args);		
		args.Add(Managers.I.UserInfo.AccountID);
		args.Add (ManufactureIndex);
		
		if (CFunc.isWebLog) {
			Debug.Log("SendManufacturehero !!!!");	
		}
		Emit("fromclient", obj);
	}
	
	/// <summary>
	/// The success reply has three optional sections, each applied only when present. Info holds
	/// gold and piece count, AddHero holds the new hero, and NewInfo holds a first-get Ohoo reward.
	/// </summary>
	public void RecvManufacturehero (SocketIOEvent e)
	{
		if (CFunc.isWebLog) {
			Debug.Log ("RevManufacturehero =>" + e.data);
		}
		if (!e.data ["e"].ToString ().Equals ("0")) {
			PopupManager.P.ShowPopup (EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get ("Text_38"), CFunc.SetError (e.data ["e"].ToString ()), delegate(bool result) {
			});
		} else {	
			JSONObject changeInfo = e.data.GetField ("Info");			
			if (changeInfo != null) {				
				Managers.I.UserInfo.Gold = int.Parse (changeInfo.GetField ("CurrentGold").ToString ());
				int mobIndex = int.Parse (changeInfo.GetField ("ProductionHeroIndex").ToString ());				
				int count = int.Parse (changeInfo.GetField ("CurrentPieceCount").ToString ());								
				// Every hero book piece entry with the produced MobIndex gets the server's count.
				// The loop does not stop at the first match.
				for (int i = 0; i < Managers.I.UserInfo.heroBookPiece.Count; i++) {					
					if (Managers.I.UserInfo.heroBookPiece[i].MobIndex == mobIndex) {						
						Managers.I.UserInfo.heroBookPiece[i].Count = count;
					}
				}				
			}
			JSONObject addHero = e.data.GetField ("AddHero");
			if (addHero != null) {								
				// The new hero starts at level 1 with zero experience and the basic max level. Its
				// combat stats come from the MobData entry for its index.
				UserManager.HeroInfo heroInfo = new UserManager.HeroInfo ();
				heroInfo.MobAccountID = int.Parse(addHero.GetField ("MobAccountID").ToString ());				
				heroInfo.AccountID = Managers.I.UserInfo.AccountID;				
				heroInfo.MobLevel = 1;				
				heroInfo.MaxLevel = EtcData.MonsterBasicMAXLevel;				
				heroInfo.MobExp = 0;				
				heroInfo.MobIndex = int.Parse(addHero.GetField ("MobIndex").ToString ());				
				heroInfo.IsNew = true;				
				MobData.MobInfo mobInfo = (MobData.MobInfo)MobData.I.GetMobInfo (heroInfo.MobIndex);				
				heroInfo.Avoid = mobInfo.Avoid;				
				heroInfo.Accuracy = mobInfo.Accuracy;				
				heroInfo.Rating = mobInfo.Rating;				
				heroInfo.eProperty = mobInfo.eProperty;				
				heroInfo.LeaderSkillIndex = mobInfo.LeaderSkillIndex;				
				heroInfo.Cost = mobInfo.Cost;				
				heroInfo.totalValue = 0f;								
				heroInfo.MobLevel = 1;				
				// i1 counts the filled passive slots. The mob's base passives are packed first
				// with -1 entries skipped, then the server-rolled A to D passives are appended.
				// For example, base [5,-1,7,-1] fills slots 0 and 1 with i1 = 2, and PassiveSkillA
				// 9 then goes to slot 2.
				int i1 = 0;								
				for (int i = 0; i < 4; i++) {					
					if (mobInfo.PassiveSkillIndexs[i] != -1 && i1 < 4) {						
						heroInfo.PassvieSkillIndexs[i1] = mobInfo.PassiveSkillIndexs[i];						
						i1++;
					}					
				}							
				int passiveIndex = int.Parse(addHero.GetField ("PassiveSkillA").ToString ());				
				if (passiveIndex != -1) {					
					heroInfo.PassvieSkillIndexs[i1] = passiveIndex;		
					i1++;
				}				
				passiveIndex = int.Parse(addHero.GetField ("PassiveSkillB").ToString ());				
				if (passiveIndex != -1) {					
					heroInfo.PassvieSkillIndexs[i1] = passiveIndex;		
					i1++;
				}				
				passiveIndex = int.Parse(addHero.GetField ("PassiveSkillC").ToString ());				
				if (passiveIndex != -1) {					
					heroInfo.PassvieSkillIndexs[i1] = passiveIndex;		
					i1++;
				}				
				passiveIndex = int.Parse(addHero.GetField ("PassiveSkillD").ToString ());				
				if (passiveIndex != -1) {					
					heroInfo.PassvieSkillIndexs[i1] = passiveIndex;		
					i1++;
				}								
				Managers.I.UserInfo.AddHeros (heroInfo, false);
			}				
			JSONObject newInfo = e.data.GetField ("NewInfo");
			if (newInfo != null) {			
				// The Ohoo reward popup shows only when IsNew is above zero. It shows the mob and
				// the Ohoo gained after Ohoo and the HUD are updated.
				int isNew = int.Parse (newInfo.GetField ("IsNew").ToString ());				
				if (isNew > 0) {					
					int mobIndex = int.Parse (newInfo.GetField ("MobIndex").ToString ());					
					int getOhoo = int.Parse (newInfo.GetField ("GetOhoo").ToString ());									
					Managers.I.UserInfo.Ohoo = int.Parse (newInfo.GetField ("CurrentOhoo").ToString ());					
					CFunc.GetHUDC ().TopInfos.SetValueUpdate ();									
					UIGetOhooPopup.SetActive (true, LangData.Get ("Text_889"), LangData.Get ("Text_890"), mobIndex, getOhoo, LangData.Get ("Text_892"), LangData.Get ("Text_48"));				
				}
			}
		}

		// Runs after both the error and success paths, so an open manufacture window always gets
		// its Result call.
		if (UIManufacture.GetActive ()) {
			UIManufacture.GetInst().Result();			
		}
	}	

	/// <summary>
	/// The argument order differs from the parameter order: the dungeon type goes before
	/// isTutorial. The flag parameters are ints that default to 0. RecvStartcontent turns the
	/// loading indicator off even though this sender does not turn it on.
	/// </summary>
	public void SendStartcontent(int isTutorial, EUtil.DungeonType dType ,int DungeonIndex = 0, int Level = 0, int isbuff = 0, int isCapture = 0 , int isMasterSkill = 0)
	{				
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField ("pN", "startcontent");		
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		obj.AddField("arg", args);		
		args.Add(Managers.I.UserInfo.AccountID);
		args.Add ((int)dType);
		args.Add(isTutorial);
		args.Add(DungeonIndex);
		args.Add(Level);
		args.Add(isbuff);
		args.Add(isCapture);
		args.Add (isMasterSkill);

		if (CFunc.isWebLog) {			
			Debug.Log("SendStartcontent !!!!");	
		}
		Emit("fromclient", obj);
	}

	public void RecvStartcontent(SocketIOEvent e)
	{
		CFunc.Loading (false);
		if (CFunc.isWebLog) {
			Debug.Log ("RecvStartcontent =>" + e.data);
		}		

		if (!e.data ["e"].ToString ().Equals ("0")) {		
			
			// Unlike the other error popups here, this one uses PopupID.DungeonIn.
			PopupManager.P.ShowPopup (EUtil.PopType.Decide,  EUtil.PopupID.DungeonIn, LangData.Get ("Text_38"), CFunc.SetError (e.data ["e"].ToString ()), delegate(bool result) {
			});
		} else {
			// Action points and the local push notification are updated on both the first-entry
			// and replay paths.
			Managers.I.UserInfo.CurrentActionPoint = int.Parse (e.data.GetField ("ActionPoint").ToString ());
			PlatformUtil.ActionPointLocalPush();

			// The content type is taken from the reply, not from the request that was sent.
			DungeonType dType = (DungeonType)(int.Parse (e.data.GetField ("ContentType").ToString ()));
			Managers.I.UserInfo.CurrentMasterSkillPoint = int.Parse (e.data.GetField ("CurrentMasterSkillPoint").ToString ());
			// On a first entry, the counters and resources for the content type are updated and
			// the matching ready window is told. On a replay, the battle state is set and the
			// stage changes directly.
			if (!Managers.I.UserInfo.isDungeonRePlay) {				
				if (dType == DungeonType.Battle) {					
					Managers.I.Battle.BattleReadyBuffValue = int.Parse (e.data.GetField ("HelpItem").ToString ());					
					Managers.I.UserInfo.Gold = int.Parse (e.data.GetField ("CurrentGold").ToString ());					
					Managers.I.UserInfo.Ohoo = int.Parse (e.data.GetField ("CurrentOhoo").ToString ());										
					if (UIDungeonBattleReady.GetActive ()) {						
						UIDungeonBattleReady.GetInst ().SetDungeonIn ();
					}					
					if(Social.localUser.authenticated)
					{
						PlatformUtil.IncrementAchievement("ACHIEVEMENT_ID_BATTLE_DUNGEON_PLACEHOLDER");
					}
				} else if (dType == DungeonType.Piece) {					
					if (UIPieceDungeonBattleReady.GetActive ()) {						
						UIPieceDungeonBattleReady.GetInst ().SetDungeonIn ();
					}					
					// "DungonIndex" is the key as the server spells it.
					int DungeonIndex = int.Parse (e.data.GetField ("DungonIndex").ToString ());					
					UserManager.PieceDungeonInfo info = Managers.I.UserInfo.GetPieceDungeon (DungeonIndex);					
					int isChangeDay = int.Parse (e.data.GetField ("IsChangeDay").ToString ());
					// On a day change, every piece dungeon is reset first. The server's join
					// counts are written afterwards, so they are the values that remain.
					if (isChangeDay == 1) {						
						Managers.I.UserInfo.ResetPieceDungeon();
					}					
					info.JoinCount = int.Parse (e.data.GetField ("JoinCount").ToString ());					
					info.MaxJoinCount = int.Parse (e.data.GetField ("MaxJoinCount").ToString ());
					if(Social.localUser.authenticated)
					{
						PlatformUtil.IncrementAchievement("ACHIEVEMENT_ID_PIECE_DUNGEON_PLACEHOLDER");
					}
				} else if (dType == DungeonType.Daily) {					
					int isChangeDay = int.Parse (e.data.GetField ("IsChangeDay").ToString ());
					if (isChangeDay == 1) {						
						// The day-change reset is followed at once by the server's JoinCount and
						// MaxJoinCount, which replace the reset values.
						Managers.I.UserInfo.DailyJoinCount = 0;						
						Managers.I.UserInfo.DailyMaxJoinCount = EtcData.MAXBattleCountDailyDungeon;
					}					
					int DungeonIndex = int.Parse (e.data.GetField ("DungonIndex").ToString ());					
					Managers.I.UserInfo.DailyJoinCount = int.Parse (e.data.GetField ("JoinCount").ToString ());					
					Managers.I.UserInfo.DailyMaxJoinCount = int.Parse (e.data.GetField ("MaxJoinCount").ToString ());					
					if (UIDailyDungeonBattleReady.GetActive ()) {						
						UIDailyDungeonBattleReady.GetInst ().SetDungeonIn (DungeonIndex);
					}
					if(Social.localUser.authenticated)
					{
						PlatformUtil.IncrementAchievement("ACHIEVEMENT_ID_DAILY_DUNGEON_PLACEHOLDER");
					}
				}
			} else {						
				// A replay skips the ready windows. It sets dungeon battle state and loads the
				// battle zone, using the dungeon's map image for Battle and the current map name
				// for Piece. The Daily type changes no stage here.
				Managers.I.Battle.MainBattleType = BattleType.Dungeon;
				CFunc.eGameMode = GameMode.Run;				
				Managers.I.Battle.IsQuest = false;				
				Managers.I.Map.IsBossMap = false;				
				if (dType == DungeonType.Battle) {					
					DungeonData.DungeonInfo dungeonInfo = (DungeonData.DungeonInfo)DungeonData.I.GetDungeonInfo (Managers.I.Map.CurrentChpaterIndex, Managers.I.Map.CurrentDungeonIndex);										
					Managers.I.Stage.Next (MapType.BattleZone, dungeonInfo.MapImage, BGType.Black);
				} else if (dType == DungeonType.Piece) {					
					Managers.I.Stage.Next (MapType.BattleZone, Managers.I.Map.CurrentMapName, BGType.Black);
				} else if (dType == DungeonType.Daily) {
				}
			}
		}
	}
	
	/// <summary>
	/// Requests the boss raid list. UiVisible defaults to 1 and is sent as the second argument.
	/// </summary>
	public void SendBossraidlist(int UiVisible = 1)
	{		
		CFunc.Loading (true);
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField ("pN", "bossraidlist");
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		obj.AddField("arg", args);		
		args.Add(Managers.I.UserInfo.AccountID);
		args.Add(UiVisible);
		if (CFunc.isWebLog) {
			Debug.Log("SendBossraidlist !!!!");	
		}
		Emit("fromclient", obj);
	}
}
