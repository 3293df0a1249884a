/*
 * Exchanges socket packets with the server for achievement progress and rewards, dungeon chapter
 * rewards, PvP chat, deck and challenge messages, and shop purchases, as one part of WebManager.
 * Every Send method here builds an object whose "pN" holds the packet name and whose "arg" array
 * starts with the account ID, then emits it on "fromclient"; most of them also switch the loading
 * indicator on. The matching Recv handler parses the reply and, in most cases, treats any "e"
 * value other than "0" as an error: it shows a popup built from CFunc.SetError and returns.
 * Successful replies write into shared state on the Managers singleton (UserInfo, ShopMgr,
 * EffectMgr, Stage) and on AchievementData. They then refresh whichever UI is active, and several
 * end in a reward popup fed by GetRewardItems.
 */
using System.Collections.Generic;
using SocketIO;
using UnityEngine;


public partial class WebManager : MonoBehaviour
{
	/// <summary>
	/// Applies achievement changes pushed by the server. A flagged daily, weekly or monthly
	/// category is reset first. Each changed entry then gets its count and reward flag, and a popup
	/// is shown for it now or queued on Stage for later.
	/// </summary>
	public void RecvChangeAchievement (SocketIOEvent e)
	{
		// A null payload is ignored, and the loading indicator keeps whatever state it had.
		if (e.data == null)
			return;

		if (CFunc.isWebLog)
			Debug.Log ("RecvChangeAchievement =>" + e.data);

		// On an error code, a card level-up screen that is open is told the level-up failed, the
		// error popup is shown, and loading is cleared before returning.
		if (!e.data ["e"].ToString ().Equals ("0")) {
            
			if (UICardLevelup.GetActive ())
				UICardLevelup.GetInst ().LevelupFail ();

			PopupManager.P.ShowPopup (EUtil.PopType.Decide,
				EUtil.PopupID.None,
				LangData.Get ("Text_38"),
				CFunc.SetError (e.data ["e"].ToString ()),
				(result) => {
					return;
				}
			);

			CFunc.Loading (false);
	
			return;
		}

		// 시작시 업적 데이터 맞추기
		JSONObject _initData = e.data.GetField ("InitAchievementInfo");
		// Resets run before the changes below are applied, so a category the server resets is
		// cleared first and then receives the new counts; each flag counts only when its text is
		// exactly "1".
		if (_initData) {
			if (_initData.GetField ("IsInitDaily").ToString () == "1")
				AchievementData.I.Init (EUtil.AssignCategory.Day);
			if (_initData.GetField ("IsInitWeekly").ToString () == "1")
				AchievementData.I.Init (EUtil.AssignCategory.Week);
			if (_initData.GetField ("IsInitMonthly").ToString () == "1")
				AchievementData.I.Init (EUtil.AssignCategory.Month);
		}

		JSONObject achievement = e.data.GetField ("ChangeAchievement");
		if (achievement) {
			for (int i = 0; i < achievement.Count; i++) {
				// Each field must hold an integer, or int.Parse throws and the remaining entries
				// are skipped.
				int _achievementIndex = int.Parse (achievement [i].GetField ("AchievementIndex").ToString ());
				int _count = int.Parse (achievement [i].GetField ("Count").ToString ());
				// Only an IsReward value of 1 marks the achievement as rewarded; 0 or any other
				// number gives false.
				bool _isReward = (int.Parse (achievement [i].GetField ("IsReward").ToString ()) == 1) ? true : false;

				// Per the note below, a true result means the stored state changed; unchanged
				// entries produce no popup.
				if (AchievementData.I.SetAchievementInfo (_achievementIndex, _count, _isReward)) {
					// 갱신 여부가 true면 기존 상태 갱신과 성공시에만 팝업띄우기
					if ((SingletonMono<Managers>.I.Map.CurrentMapType == EUtil.MapType.LobbyMain ||
						SingletonMono<Managers>.I.Map.CurrentMapType == EUtil.MapType.Village) &&
						!UIPvpStart.GetActive() && !UIMaxLevelPopup.GetActive() && !UIPopupInfo2.GetActive ()) {
						UIAssignmentPopup.SetActive (true, _achievementIndex, 1);
					} else {
						// Deferred case: the count grows once per completion, but only the last
						// index is kept. For example, completions for indices 5 and then 9 leave
						// the count at 2 and the index at 9.
						SingletonMono<Managers>.I.Stage.SuccessAssignmentCount ++;
						SingletonMono<Managers>.I.Stage.SuccessAssignmentIndex = _achievementIndex;
						SingletonMono<Managers>.I.Stage.IsShowAssignmentPopup = true;
					}
				}
			}
		}

		// The whole category is refreshed, because one reply can change many achievements.
		if (UIAssignment.GetActive ())
			UIAssignment.GetInst ().RefreshCategory ();
	}

	/// <summary>
	/// Requests the reward for a cleared dungeon chapter with arg [AccountID, Chapterindex]; the
	/// loading indicator stays on until RecvRewardDungeonChapter clears it.
	/// </summary>
	public void SendRewardDungeonChapter (int Chapterindex)
	{
		// 패킷 리스트에서 번호 받아오기 "rewarddungeonchapter"
		JSONObject sendData = new JSONObject (JSONObject.Type.OBJECT);
		sendData.AddField ("pN", "rewarddungeonchapter");
		JSONObject arg = new JSONObject (JSONObject.Type.ARRAY);
		sendData.AddField ("arg", arg);

		arg.Add (SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add (Chapterindex);

		if (CFunc.isWebLog)
			Debug.Log ("SendRewardDungeonChapter!!!!!");

		Emit ("fromclient", sendData);

		CFunc.Loading (true);
	}

	public void RecvRewardDungeonChapter (SocketIOEvent e)
	{
		if (e.data == null)
			return;

		if (CFunc.isWebLog)
			Debug.Log ("RecvRewardDungeonChapter =>" + e.data);

		// Loading is cleared before the error check, so the success and error paths both end with
		// it off.
		CFunc.Loading (false);

		if (!e.data ["e"].ToString ().Equals ("0")) {
            
			if (UICardLevelup.GetActive ())
				UICardLevelup.GetInst ().LevelupFail ();

			PopupManager.P.ShowPopup (EUtil.PopType.Decide,
				EUtil.PopupID.None,
				LangData.Get ("Text_38"),
				CFunc.SetError (e.data ["e"].ToString ()),
				(result) => {
					return;
				}
			);
	
			return;
		}

		// On success, the chapter is marked as rewarded in UserInfo, an open dungeon screen gets
		// the index as a string, and the reward popup lists the items GetRewardItems parsed from
		// the same reply.
		int Chapterindex = int.Parse (e.data.GetField ("ChapterIndex").ToString ());

		SingletonMono<Managers>.I.UserInfo.SetRewardChapter (Chapterindex);

		if (UIDungeon.GetActive ()) {
			UIDungeon.GetInst ().CompleteRewardChapter(Chapterindex.ToString());
		}

		List<UserManager.RewardItem> RewardItems = GetRewardItems (e.data);
		UIRewardPopup.SetActive (true, UIRewardPopup.RewardRecvType.ChapterReward, Chapterindex, RewardItems);

	}

	/// 업적 레벨 보상 버튼 눌렀을때 보내는 함수
	public void SendRewardAchievement (int achievementIndex)
	{
		// 패킷 리스트에서 번호 받아오기 "rewardachievement"
		JSONObject sendData = new JSONObject (JSONObject.Type.OBJECT);
		// Sent when an achievement's reward is claimed, with arg [AccountID, achievementIndex];
		// the reply goes to RecvRewardAchievement.
		sendData.AddField ("pN", "rewardachievement");
		JSONObject arg = new JSONObject (JSONObject.Type.ARRAY);
		sendData.AddField ("arg", arg);

		arg.Add (SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add (achievementIndex);

		if (CFunc.isWebLog)
			Debug.Log ("SendRewardAchievement!!!!!");

		Emit ("fromclient", sendData);

		CFunc.Loading (true);
	}

	/// <summary>
	/// Handles the claim reply. On success, it flags the achievement as rewarded through the
	/// two-argument SetAchievementInfo and redraws only that item if the assignment screen is open.
	/// It then shows the Achievement-type reward popup.
	/// </summary>
	public void RecvRewardAchievement (SocketIOEvent e)
	{
		if (e.data == null)
			return;

		if (CFunc.isWebLog)
			Debug.Log ("RecvRewardAchievement =>" + e.data);

		CFunc.Loading (false);

		if (!e.data ["e"].ToString ().Equals ("0")) {
			if (UICardLevelup.GetActive ())
				UICardLevelup.GetInst ().LevelupFail ();

			PopupManager.P.ShowPopup (EUtil.PopType.Decide,
				EUtil.PopupID.None,
				LangData.Get ("Text_38"),
				CFunc.SetError (e.data ["e"].ToString ()),
				(result) => {
					return;
				}
			);

			return;
		}

		// The index comes from the reply, not from the value that was sent, so the client marks
		// whatever the server confirms.
		int _achievementIndex = int.Parse (e.data.GetField ("AchievementIndex").ToString ());
		AchievementData.I.SetAchievementInfo(_achievementIndex, true);

		if (UIAssignment.GetActive ()) {
			UIAssignment.GetInst ().RefreshAssignItem (_achievementIndex);
		}

		List<UserManager.RewardItem> RewardItems = GetRewardItems (e.data);
		UIRewardPopup.SetActive (true, UIRewardPopup.RewardRecvType.Achievement, _achievementIndex, RewardItems
		);

	}

	// 클리어 완 파서블 (디버깅용으로 만들어놓은거)
	public void SendAddallDungeonClearCount ()
	{
		// 릴리즈시에는 이거 못쓰게 하도록 막음
		if (CFunc.isTotalDebug)
			return;

		// 패킷 리스트에서 번호 받아오기 "addalldungeonclearcount"
		JSONObject sendData = new JSONObject (JSONObject.Type.OBJECT);
		// The packet carries only the account ID. The guard above returns before anything is sent
		// or loading is raised whenever CFunc.isTotalDebug is true.
		sendData.AddField ("pN", "addalldungeonclearcount");
		JSONObject arg = new JSONObject (JSONObject.Type.ARRAY);
		sendData.AddField ("arg", arg);

		arg.Add (SingletonMono<Managers>.I.UserInfo.AccountID);

		if (CFunc.isWebLog)
			Debug.Log ("SendAddallDungeonClearCount!!!!!");

		Emit ("fromclient", sendData);

		CFunc.Loading (true);
	}

	/// <summary>
	/// Replaces the overall clear progress with the server's values. It then zeroes the per-dungeon
	/// progress fields on every Dungeoninfos entry and clears IsAllDungeonClear, and rebuilds an
	/// open dungeon screen.
	/// </summary>
	public void RecvAddallDungeonClearCount (SocketIOEvent e)
	{
		if (e.data == null)
			return;
		
		if (CFunc.isWebLog)
			Debug.Log ("RecvAddallDungeonClearCount =>" + e.data);

		if (!e.data ["e"].ToString ().Equals ("0")) {
            
			PopupManager.P.ShowPopup (EUtil.PopType.Decide,
				EUtil.PopupID.PieceDungeon,
				LangData.Get ("Text_38"),
				CFunc.SetError (e.data ["e"].ToString ()),
				(result) => {
					return;
				}
			);

			// On this error path, loading is cleared after the popup is queued.
			CFunc.Loading (false);
	
			return;
		}

		int AllDungeonClearCount = int.Parse(e.data.GetField ("AllDungeonClearCount").ToString ());
		int ClearChapterIndex = int.Parse(e.data.GetField ("ClearChapterIndex").ToString ());
		int ClearDungeonIndex = int.Parse(e.data.GetField ("ClearDungeonIndex").ToString ());

		SingletonMono<Managers>.I.UserInfo.AllDungeonClearCount = AllDungeonClearCount;
		SingletonMono<Managers>.I.UserInfo.ClearChapterIndex = ClearChapterIndex;
		SingletonMono<Managers>.I.UserInfo.ClearDungeonIndex = ClearDungeonIndex;
		// The server may report -1 for the dungeon index; it is stored as 0. For example,
		// ClearDungeonIndex -1 ends up as 0, while 3 stays 3.
		if (SingletonMono<Managers>.I.UserInfo.ClearDungeonIndex == -1)
			SingletonMono<Managers>.I.UserInfo.ClearDungeonIndex = 0;

		SingletonMono<Managers>.I.UserInfo.IsAllDungeonClear = 0;

		// Each entry's clear level, chapter-clear flag, chapter-reward flag and rotation index and
		// count all return to 0; the entries themselves are kept.
		for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.Dungeoninfos.Count; ++i) {
			SingletonMono<Managers>.I.UserInfo.Dungeoninfos [i].ClearLevel = 0;
			SingletonMono<Managers>.I.UserInfo.Dungeoninfos [i].IsChapterClear = 0;
			SingletonMono<Managers>.I.UserInfo.Dungeoninfos [i].IsChapterGetReward = 0;
			SingletonMono<Managers>.I.UserInfo.Dungeoninfos [i].DungeonRotateClearIndex = 0;
			SingletonMono<Managers>.I.UserInfo.Dungeoninfos [i].DungeonRotateClearCount = 0;
		}

		CFunc.Loading (false);

		if (UIDungeon.GetActive ())
			UIDungeon.GetInst ().ResetDungeon ();
	}

	public void SendRewardChapterRotation (int ChapterIndex)
	{
		// 릴리즈시에는 이거 못쓰게 하도록 막음
		if (CFunc.isTotalDebug)
			return;

		// 패킷 리스트에서 번호 받아오기 "rewardchapterrotation"
		JSONObject sendData = new JSONObject (JSONObject.Type.OBJECT);
		// Has the same isTotalDebug guard as SendAddallDungeonClearCount, and sends arg
		// [AccountID, ChapterIndex].
		sendData.AddField ("pN", "rewardchapterrotation");
		JSONObject arg = new JSONObject (JSONObject.Type.ARRAY);
		sendData.AddField ("arg", arg);

		arg.Add (SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add (ChapterIndex);

		if (CFunc.isWebLog)
			Debug.Log ("SendRewardChapterRotation!!!!!");

		Emit ("fromclient", sendData);

		CFunc.Loading (true);
	}

	public void RecvRewardChapterRotation (SocketIOEvent e)
	{
		if (e.data == null)
			return;

		// Loading is cleared before the error check, as in RecvRewardDungeonChapter.
		CFunc.Loading (false);

		if (CFunc.isWebLog)
			Debug.Log ("RecvRewardChapterRotation =>" + e.data);

		if (!e.data ["e"].ToString ().Equals ("0")) {
            
			PopupManager.P.ShowPopup (EUtil.PopType.Decide,
				EUtil.PopupID.PieceDungeon,
				LangData.Get ("Text_38"),
				CFunc.SetError (e.data ["e"].ToString ()),
				(result) => {
					return;
				}
			);

			return;
		}

		JSONObject chapterInfo = e.data.GetField ("ChapterInfo");
		// If ChapterInfo is absent, no rotation state is written, and the reward popup below still
		// opens with chapter index 0.
		int chapterIndex = 0;
		if (chapterInfo != null) {
			chapterIndex = int.Parse (chapterInfo.GetField ("ChapterIndex").ToString ());
			int DungeonRotateClearIndex = int.Parse (chapterInfo.GetField ("DungeonRotateClearIndex").ToString ());
			int DungeonRotateClearCount = int.Parse (chapterInfo.GetField ("DungeonRotateClearCount").ToString ());

			// Stores the server's rotation clear index and count for the chapter parsed from
			// ChapterInfo.
			SingletonMono<Managers>.I.UserInfo.SetDungeonRotateInfo (chapterIndex, DungeonRotateClearIndex, DungeonRotateClearCount);
		}

		// The detail screen is refreshed after the rotation info is stored, so it reads the new
		// values.
		if (UIDungeonDetail.GetActive ()) {
			UIDungeonDetail.GetInst ().RefreshRewardInfo ();
		}
	
		List<UserManager.RewardItem> RewardItems = GetRewardItems (e.data);
		UIRewardPopup.SetActive (true, UIRewardPopup.RewardRecvType.DungeonRotateReward, chapterIndex, RewardItems);
	}

	public void SendPvpChatting (string msg)
	{
		// 패킷 리스트에서 번호 받아오기 "pvpchatting"
		JSONObject sendData = new JSONObject (JSONObject.Type.OBJECT);
		sendData.AddField ("pN", "pvpchatting");
		JSONObject arg = new JSONObject (JSONObject.Type.ARRAY);
		sendData.AddField ("arg", arg);

		// Sends arg [AccountID, NickName, msg]. Unlike most requests here, this one does not
		// switch the loading indicator on.
		arg.Add (SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add (SingletonMono<Managers>.I.UserInfo.NickName);
		arg.Add (msg);

		if (CFunc.isWebLog)
			Debug.Log ("SendPvpChatting!!!!!");

		Emit ("fromclient", sendData);
	}

	public void RecvPvpChatting (SocketIOEvent e)
	{
		if (e.data == null)
			return;

		if (CFunc.isWebLog)
			Debug.Log ("RecvPvpChatting =>" + e.data);

		// This handler has no error-code check. The message text is read through .str and reaches
		// the PvP result screen only if that screen is active; otherwise it is dropped.
		string Msg = e.data.GetField ("Msg").str;

		if (UIPvpResult.GetActive ()) {
			UIPvpResult.GetInst ().OnOtherChat (Msg);
		}
	}

	/// <summary>
	/// Sends a quick-chat selection as an integer type instead of free text, with arg [AccountID,
	/// NickName, type], and raises no loading indicator.
	/// </summary>
	public void SendPvpChatting_type (int type)
	{
		// 패킷 리스트에서 번호 받아오기 "pvpchatting_type"
		JSONObject sendData = new JSONObject (JSONObject.Type.OBJECT);
		sendData.AddField ("pN", "pvpchatting_type");
		JSONObject arg = new JSONObject (JSONObject.Type.ARRAY);
		sendData.AddField ("arg", arg);

		arg.Add (SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add (SingletonMono<Managers>.I.UserInfo.NickName);
		arg.Add (type);

		if (CFunc.isWebLog)
			Debug.Log ("SendPvpChatting_type!!!!!");

		Emit ("fromclient", sendData);
	}

	public void RecvPvpChatting_type (SocketIOEvent e)
	{
		if (e.data == null)
			return;

		if (CFunc.isWebLog)
			Debug.Log ("RecvPvpChatting_type =>" + e.data);

		// The same type number can reach both the result screen and the start screen, if both are
		// active.
		int Type = int.Parse (e.data.GetField ("Type").ToString ());

		if (UIPvpResult.GetActive ()) {
			UIPvpResult.GetInst ().OnOtherChat (Type);
		}

		if (UIPvpStart.GetActive ()) {
			UIPvpStart.GetInst ().OnOtherQuickChat (Type);
		}
	}


	// < 덱전용 패킷들
	public void SendChangePvpDeck (int deck)
	{
		// Loading is switched on before the packet is built, and RecvChangePvpDeck clears it.
		CFunc.Loading (true);

		// 패킷 리스트에서 번호 받아오기 "changepvpdeck"
		JSONObject sendData = new JSONObject (JSONObject.Type.OBJECT);
		sendData.AddField ("pN", "changepvpdeck");
		JSONObject arg = new JSONObject (JSONObject.Type.ARRAY);
		sendData.AddField ("arg", arg);

		arg.Add (SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add (deck);

		if (CFunc.isWebLog)
			Debug.Log ("SendChangePvpDeck!!!!!");

		Emit ("fromclient", sendData);
	}

	public void RecvChangePvpDeck (SocketIOEvent e)
	{
		// Loading is cleared before the null check, so even an empty reply clears it. No error
		// code is checked: any non-null reply closes an open deck popup.
		CFunc.Loading (false);

		if (e.data == null)
			return;

		if (CFunc.isWebLog)
			Debug.Log ("RecvChangePvpDeck =>" + e.data);

		if (UIDeckPopup.GetActive ()) {
			UIDeckPopup.SetActive (false);
		}
	}

	// < 도전 요청시에 보내는 패킷
	public void SendReqChallenge ()
	{
		CFunc.Loading (true);

		// 패킷 리스트에서 번호 받아오기 "reqchallenge"
		JSONObject sendData = new JSONObject (JSONObject.Type.OBJECT);
		// The challenge request carries only the account ID.
		sendData.AddField ("pN", "reqchallenge");
		JSONObject arg = new JSONObject (JSONObject.Type.ARRAY);
		sendData.AddField ("arg", arg);

		arg.Add (SingletonMono<Managers>.I.UserInfo.AccountID);

		if (CFunc.isWebLog)
			Debug.Log ("SendReqChallenge!!!!!");

		Emit ("fromclient", sendData);
	}

	public void RecvReqChallenge (SocketIOEvent e)
	{
		CFunc.Loading (false);

		if (e.data == null)
			return;
		
		if (CFunc.isWebLog)
			Debug.Log ("RecvReqChallenge=>" + e.data);
		
		if (!e.data ["e"].ToString ().Equals ("0")) {
			PopupManager.P.ShowPopup (EUtil.PopType.Decide,
				EUtil.PopupID.PieceDungeon,
				LangData.Get ("Text_38"),
				CFunc.SetError (e.data ["e"].ToString ()),
				(result) => {
					return;
				}
			);

			return;
		}

		// The opponent ID is used only when the PvP result screen is open. Otherwise only
		// requestPvpRevege is set, and the ID is not kept.
		int oppAccountID = int.Parse(e.data.GetField ("AccountID").ToString ());
		if (UIPvpResult.GetActive ()) {
			UIPvpResult.GetInst ().RecvRevenge (oppAccountID);
		} else {
			requestPvpRevege = true;	
		}
	}

	// < 도전 승인 받을시에 보내는 패킷
	public void SendAckChallenge ()
	{
		CFunc.Loading (true);

		// 패킷 리스트에서 번호 받아오기 "ackchallenge"
		JSONObject sendData = new JSONObject (JSONObject.Type.OBJECT);
		// Accepts a challenge, with arg [AccountID].
		sendData.AddField ("pN", "ackchallenge");
		JSONObject arg = new JSONObject (JSONObject.Type.ARRAY);
		sendData.AddField ("arg", arg);

		arg.Add (SingletonMono<Managers>.I.UserInfo.AccountID);

		if (CFunc.isWebLog)
			Debug.Log ("SendAckChallenge!!!!!");

		Emit ("fromclient", sendData);
	}

	public void RecvAckChallenge (SocketIOEvent e)
	{
		if (e.data == null)
			return;

		if (CFunc.isWebLog)
			Debug.Log ("RecvAckChallenge=>" + e.data);
		
		// Only the error branch clears loading; a success reply leaves it as SendAckChallenge set
		// it.
		if (!e.data ["e"].ToString ().Equals ("0")) {
			CFunc.Loading (false);
			
			PopupManager.P.ShowPopup (EUtil.PopType.Decide,
				EUtil.PopupID.PieceDungeon,
				LangData.Get ("Text_38"),
				CFunc.SetError (e.data ["e"].ToString ()),
				(result) => {
					return;
				}
			);

			return;
		}
	}
	// />

	public void SendBuyProduct (int iIndex, int IsRandomBox = 0)
	{
		// Sends arg [AccountID, iIndex, IsRandomBox]; IsRandomBox defaults to 0.
		CFunc.Loading (true);

		// 패킷 리스트에서 번호 받아오기 "buyproduct"
		JSONObject sendData = new JSONObject (JSONObject.Type.OBJECT);
		sendData.AddField ("pN", "buyproduct");
		JSONObject arg = new JSONObject (JSONObject.Type.ARRAY);
		sendData.AddField ("arg", arg);

		arg.Add (SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add (iIndex);
		arg.Add (IsRandomBox);

		if (CFunc.isWebLog) {
			Debug.Log ("SendBuyProduct!!!!!");
		}
		Emit ("fromclient", sendData);
	}

	/// <summary>
	/// Handles a purchase reply in this order: analytics logging, the currency balance, the
	/// limited-product entry in ShopMgr, and the reward display. IsRandomBox 0 routes to the
	/// sticker effect, the card-piece popup or a notice; 1 plays the random box sequence. It
	/// finally recomputes the free-product flag.
	/// </summary>
	public void RecvBuyProduct (SocketIOEvent e)
	{
		if (e.data == null)
			return;

		if (CFunc.isWebLog)
			Debug.Log ("RecvBuyProduct=>" + e.data);
		
		if (!e.data ["e"].ToString ().Equals ("0")) {
			CFunc.Loading (false);
			
			PopupManager.P.ShowPopup (EUtil.PopType.Decide,
				EUtil.PopupID.PieceDungeon,
				LangData.Get ("Text_38"),
				CFunc.SetError (e.data ["e"].ToString ()),
				(result) => {
					return;
				}
			);
			return;
		}

		CFunc.Loading (false);

		int IsRandom = int.Parse (e.data.GetField ("IsRandomBox").ToString ());
		int ProductIndex = int.Parse (e.data.GetField ("ProductIndex").ToString ());
		ProductData.ProductDataInfo product = ProductData.GetProduct (ProductIndex).Value;

		// If the store lookup finds the product, its store ID and price are logged; otherwise "-1"
		// and -1 are logged in their place.
		var marketItem = SingletonMono<Managers>.I.ShopMgr.GetMarketItem (product.Product_ID);
		if (marketItem != null)
			SingletonMono<Managers>.I.Analytics.LogItem (marketItem.ProductId, 
				LangData.Get (product.Name), ProductIndex.ToString (), product.ShopCategory.ToString (),
				marketItem.Price, (long)product.Quantity);
		else 
			SingletonMono<Managers>.I.Analytics.LogItem ("-1", 
				LangData.Get(product.Name), ProductIndex.ToString (), product.ShopCategory.ToString (),
				-1, (long)product.Quantity);

		JSONObject buyInfo = e.data.GetField ("BuyInfo");
		if (buyInfo != null) {
			// The balance is set to the server's MoneyValue, not reduced by SellPrice. For
			// example, Gold 500 with MoneyValue 300 becomes 300. Gold and Ohoo also play the
			// purchase sound, and Cash changes nothing here.
			EUtil.MoneyType mType = (EUtil.MoneyType)int.Parse (buyInfo.GetField ("MoneyType").ToString ());
			int sellPrice = int.Parse (buyInfo.GetField ("SellPrice").ToString ());
			int moneyValue = int.Parse (buyInfo.GetField ("MoneyValue").ToString ());

			if (mType == EUtil.MoneyType.Gold) {
				SingletonMono<Managers>.I.UserInfo.Gold = moneyValue;
				SingletonMono<Managers>.I.Sound.EffectSoundPlay (CM_SOUND.SFX_BuyGoldOhoo);
			} else if (mType == EUtil.MoneyType.Ohoo) {
				SingletonMono<Managers>.I.UserInfo.Ohoo = moneyValue;
				SingletonMono<Managers>.I.Sound.EffectSoundPlay (CM_SOUND.SFX_BuyGoldOhoo);
			} else if (mType == EUtil.MoneyType.FriendShipPoint) {
				SingletonMono<Managers>.I.UserInfo.FriendShipPoint = moneyValue;
			} else if (mType == EUtil.MoneyType.Cash) {
			} else if (mType == EUtil.MoneyType.DuelCoin) {
				SingletonMono<Managers>.I.UserInfo.DuelCoin = moneyValue;
			} else if (mType == EUtil.MoneyType.RaidCoin) {
				SingletonMono<Managers>.I.UserInfo.RaidCoin = moneyValue;
			}
		}

		// 갱신된 상점 정보 받아와서 업데이트하기
		JSONObject limitProductData = e.data.GetField ("LimitProductData");
		// An existing ShopItem with this index is updated in place; otherwise a new one is built
		// from the same four fields and added to ShopItems.
		if (limitProductData != null && limitProductData.Count > 0) {
			int iIndex = int.Parse (limitProductData.GetField ("ProductIndex").ToString ());

			var shopInfo = SingletonMono<Managers>.I.ShopMgr.GetShopItem (iIndex);
			if (shopInfo != null) {
				shopInfo.ConstraintType = int.Parse (limitProductData.GetField ("ConstraintType").ToString ());
				shopInfo.RemainBuyCount = int.Parse (limitProductData.GetField ("RemainBuyCount").ToString ());
				shopInfo.FreeRemainTime = int.Parse (limitProductData.GetField ("FreeRemainTime").ToString ());
				shopInfo.ResetRemainTime = int.Parse (limitProductData.GetField ("ResetRemainTime").ToString ());

				// For product index 101, the reset time is also copied into
				// UserInfo.MonthRemainTime, and the HUD is told to reset its display.
				if (iIndex == 101) {
					SingletonMono<Managers>.I.UserInfo.MonthRemainTime = shopInfo.ResetRemainTime;
					CFunc.GetHUDC ().ResetMonthRemainTime ();
				}

				// 갱신된 상품 정보에서 광고 Refresh 전달값이 있으면 푸시 등록
				if (shopInfo.FreeRemainTime > 0)
					PlatformUtil.FreePurchaseLocalPush (shopInfo.FreeRemainTime);

				if (CFunc.isWebLog)
					Debug.Log ("@@@@@@" + iIndex + "@@" + shopInfo.ConstraintType
						+ "@@" + shopInfo.RemainBuyCount + "@@" + shopInfo.FreeRemainTime
						+ "@@" + shopInfo.ResetRemainTime);
			} else {
				ShopManager.ShopItem _item = new ShopManager.ShopItem ();

				_item.Index = iIndex;
				_item.ConstraintType = int.Parse (limitProductData.GetField ("ConstraintType").ToString ());
				_item.RemainBuyCount = int.Parse (limitProductData.GetField ("RemainBuyCount").ToString ());
				_item.FreeRemainTime = int.Parse (limitProductData.GetField ("FreeRemainTime").ToString ());
				_item.ResetRemainTime = int.Parse (limitProductData.GetField ("ResetRemainTime").ToString ());

				if (iIndex == 101) {
					SingletonMono<Managers>.I.UserInfo.MonthRemainTime = _item.ResetRemainTime;
					CFunc.GetHUDC ().ResetMonthRemainTime ();
				}

				if (_item.FreeRemainTime > 0)
					PlatformUtil.FreePurchaseLocalPush (_item.FreeRemainTime);

				if (CFunc.isWebLog)
					Debug.Log ("######" + iIndex + "##" + _item.ConstraintType
						+ "##" + _item.RemainBuyCount + "##" + _item.FreeRemainTime
						+ "##" + _item.ResetRemainTime);

				SingletonMono<Managers>.I.ShopMgr.ShopItems.Add (_item);
			}

			// 갱신된 값 셋정해주기
			if (SingletonMono<Managers>.I.ShopMgr.CommonShop) {
				if (UIShop.GetActive ())
					UIShop.GetInst ().DataUpdate (iIndex);
			} else {
				if (UISpecialShop.GetActive ())
					UISpecialShop.GetInst ().DataUpdate (iIndex);
			}
		}

		// 여기에서 오는건 다이아 사용, 스카우팅 공짜로 받은거 2가지중 1개만 받음
		List<UserManager.RewardItem> RewardItems = GetRewardItems(e.data);

		// An open gem purchase popup is closed and the HUD refreshes its Ohoo display, whatever
		// was bought.
		if (UIBuyZemPopup.GetActive ()) {
			UIBuyZemPopup.SetActive (false);
            
			CFunc.GetHUDC ().RefreshBattleResetOhoo ();
		}

		// The first reward item's type picks the display, so this branch needs at least one reward
		// item. Stickers play an effect, card pieces open the reward popup, and anything else
		// shows a generic notice.
		if (IsRandom == 0) {
			// 랜덤 가챠폰
			if (RewardItems [0].rType == EUtil.RewardType.Sticker) {
				CFunc.GetUICM ().backButton.SetActive (false);
				UISpecialShop.SetActive (false, EUtil.ShopTab.RaidCoin);

				GameObject RandomBoxEffect = Resources.Load (CFunc.SetString ("Effect/randombox")) as GameObject;

				// If the effect prefab fails to load, the method returns here, and the
				// IsFreeProduct update at the end is skipped.
				if (RandomBoxEffect == null) {
					return;
				}
            
				GameObject randomBox = Object.Instantiate (RandomBoxEffect) as GameObject;
				randomBox.name = "StickerEffect";

				Renderer[] rendererComponents = randomBox.GetComponentsInChildren<Renderer> ();

				foreach (Renderer component in rendererComponents) {
					// A lightmap index of -1 tells Unity the renderer uses no lightmap.
					component.renderer.lightmapIndex = -1;
				}

				JSONObject changeList = e.data.GetField ("ChangeList");
				// Only Sticker entries are used. If there are several, the last one's SerialNumber
				// becomes the effect's ItemIndex.
				for (int i = 0; i < changeList.Count; i++) {
					EUtil.RewardType _type = (EUtil.RewardType)int.Parse (changeList [i].GetField ("Type").ToString ());

					switch (_type) {
					case EUtil.RewardType.Sticker:
						int _itemIndex = int.Parse (changeList [i].GetField ("SerialNumber").ToString ());
						randomBox.GetComponent<EffectUIload> ().ItemIndex = _itemIndex;
						randomBox.GetComponent<EffectUIload> ().e = EUtil.RandomBoxEffectType.Shop;

						break;
					}
				}
			} else if (RewardItems [0].rType == EUtil.RewardType.CardPiece) {
				UIRewardPopup.SetActive (true, UIRewardPopup.RewardRecvType.ShopPiece, -1, RewardItems);
			} else {
				PopupManager.P.ShowPopup (EUtil.PopType.Decide,
					EUtil.PopupID.Shop,
					LangData.Get ("Text_20"),
					LangData.Get ("Text_744"),
					(result) => {
						return;
					}
				);
			}
		} else if (IsRandom == 1) {
			// Random box purchase: the back button and shop are hidden, and the effect manager is
			// reset before playback.
			CFunc.GetUICM ().backButton.SetActive (false);
			UIShop.SetActive (false, EUtil.ShopTab.RandomBox);
			SingletonMono<Managers>.I.EffectMgr.RandomBoxPlayCount = 0;
			// Integer division by 5. For example, RandomBoxCount 10 gives 2, and 7 gives 1.
			SingletonMono<Managers>.I.EffectMgr.RandomBoxMaxCount = int.Parse (e.data.GetField ("RandomBoxCount").ToString ()) / 5;

			JSONObject changeList = e.data.GetField ("ChangeList");
			// The list is cleared first, so entries from an earlier box do not carry over. Each
			// info keeps its position in ChangeList as its index.
			SingletonMono<Managers>.I.EffectMgr.RandomBoxInfos.Clear ();
			for (int i = 0; i < changeList.Count; i++) {
				EffectManager.RandomBoxInfo _info = new EffectManager.RandomBoxInfo ();

				_info.index = i;
				_info.type = (EUtil.RewardType)int.Parse (changeList [i].GetField ("Type").ToString ());
				_info.MobIndex = int.Parse (changeList [i].GetField ("MobIndex").ToString ());

				SingletonMono<Managers>.I.EffectMgr.RandomBoxInfos.Add (_info);
			}

			// Is4Rating is true only when the product's RefIndex is 20.
			SingletonMono<Managers>.I.EffectMgr.Is4Rating = (product.RefIndex == 20);

			// Playback starts only after the counts and every RandomBoxInfo are set.
			SingletonMono<Managers>.I.EffectMgr.RandomBoxPlay ();
		}

		// 무료 상품 활성화 체크
		SingletonMono<Managers>.I.UserInfo.IsFreeProduct = SingletonMono<Managers>.I.ShopMgr.IsHaveFreeProduct (EUtil.ShopTab.None);
	}
    
	// 상점 정보 갱신해주는 함수 (앱 다시 실행하였을 경우)
	public void SendLimitProductList ()
	{
		// 패킷 리스트에서 번호 받아오기 "limitproductlist"
		JSONObject sendData = new JSONObject (JSONObject.Type.OBJECT);
		// Asks for the full limited-product list, with arg [AccountID] and no loading indicator.
		sendData.AddField ("pN", "limitproductlist");
		JSONObject arg = new JSONObject (JSONObject.Type.ARRAY);
		sendData.AddField ("arg", arg);

		arg.Add (SingletonMono<Managers>.I.UserInfo.AccountID);

		if (CFunc.isWebLog)
			Debug.Log ("SendLimitProductList!!!!!");

		Emit ("fromclient", sendData);
	}

	public void RecvLimitProductList (SocketIOEvent e)
	{
		if (e.data == null)
			return;

		if (CFunc.isWebLog)
			Debug.Log ("RecvLimitProductList=>" + e.data);

		// On error, loading is cleared, and closing the popup refreshes an open banner.
		if (!e.data ["e"].ToString ().Equals ("0")) {
			CFunc.Loading (false);
			
			PopupManager.P.ShowPopup (EUtil.PopType.Decide,
				EUtil.PopupID.Shop,
				LangData.Get ("Text_38"),
				CFunc.SetError (e.data ["e"].ToString ()),
				(result) => {
					if (UIBanner.GetActive ())
						UIBanner.GetInst ().SetData ();
					
					return;
				}
			);
			return;
		}

		// ShopItems is emptied before the reply is read, so the list becomes exactly the server's
		// list. If Product_LimitList is absent, it stays empty.
		SingletonMono<Managers>.I.ShopMgr.ShopItems.Clear ();

		JSONObject _obj = e.data.GetField ("Product_LimitList");
		if (_obj != null) {
			for (int i = 0; i < _obj.Count; ++i) {
				ShopManager.ShopItem _item = new ShopManager.ShopItem ();

				_item.Index = int.Parse (_obj [i].GetField ("ProductIndex").ToString ());
				_item.ConstraintType = int.Parse (_obj [i].GetField ("ConstraintType").ToString ());
				_item.RemainBuyCount = int.Parse (_obj [i].GetField ("RemainBuyCount").ToString ());
				_item.FreeRemainTime = int.Parse (_obj [i].GetField ("FreeRemainTime").ToString ());
				_item.ResetRemainTime = int.Parse (_obj [i].GetField ("ResetRemainTime").ToString ());

				SingletonMono<Managers>.I.ShopMgr.ShopItems.Add (_item);
			}
		}

		if (UIShop.GetActive ())
			UIShop.GetInst ().SetData ();

		if (UIBanner.GetActive ())
			UIBanner.GetInst ().SetData ();

		// Loading is cleared only after the shop and banner screens have reloaded from the new
		// list.
		CFunc.Loading(false);
	}

	public void SendBuyProductNickName (string nickname, int productIndex)
	{
		CFunc.Loading (true);

		// 패킷 리스트에서 번호 받아오기 "buyproduct_nickname"
		JSONObject sendData = new JSONObject (JSONObject.Type.OBJECT);
		// The argument order is [AccountID, productIndex, nickname], which is not the order of the
		// method's parameters.
		sendData.AddField ("pN", "buyproduct_nickname");
		JSONObject arg = new JSONObject (JSONObject.Type.ARRAY);
		sendData.AddField ("arg", arg);

		arg.Add (SingletonMono<Managers>.I.UserInfo.AccountID);
		arg.Add (productIndex);
		arg.Add (nickname);

		if (CFunc.isWebLog)
			Debug.Log ("SendBuyProductNickName!!!!!");

		Emit ("fromclient", sendData);
	}
}
