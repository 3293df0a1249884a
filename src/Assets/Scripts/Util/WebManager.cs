/*
 * Handles server replies for video-ad rewards and runs the request and reply for the
 * cross-promotion click and reward over Socket.IO. Each send method builds an object whose "pN"
 * names the request and whose "arg" array starts with the account ID, then emits it on
 * "fromclient". The receive handlers read the "e" field, where any value other than "0" brings up
 * an error popup. On success they write the server's values into the shared user info, then show a
 * reward popup or tell open result screens the video succeeded.
 */
using System.Collections.Generic;
using UnityEngine;
using SocketIO;
using System;

public partial class WebManager : MonoBehaviour
{
	#region 프리미엄 떡상 보상 수신
	public void RecvShowVideoReward(SocketIOEvent e)
	{
		// A null payload returns before CFunc.Loading(false), so the loading state is left as it
		// was.
		if (e.data == null) { return; }

		if (CFunc.isWebLog) Debug.Log("RecvShowVideoReward received: " + e.name + " " + e.data);

		// "0" means success. On any other code the popup callback still calls SuccessVideo on
		// whichever of the three screens is active, so those screens are released even when the
		// reward failed.
		if (!e.data["e"].ToString().Equals("0"))
		{
			// 에러 처리
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_1330"),
				(result) =>
				{
					if (UIResult.GetActive())
					{
						UIResult.GetInst().SuccessVideo();
					}

					if (UIResultPiece.GetActive())
					{
						UIResultPiece.GetInst().SuccessVideo();
					}
					if (UIDailyDungeonBattleReady.GetActive())
					{
						UIDailyDungeonBattleReady.GetInst().SuccessVideo();
					}
				}, string.Empty, string.Empty, string.Empty);
			CFunc.Loading(false);
			return;
		}

		// The zone arrives as an integer and is cast straight to the enum. A value matching none
		// of the three branches only hides the loader.
		AdsManager.AdsZoneType zone = (AdsManager.AdsZoneType)int.Parse(e.data.GetField("ADsZoneType").ToString());

		if (zone == AdsManager.AdsZoneType.NormalDungeon)
		{
			List<UserManager.RewardItem> ll = GetRewardItems(e.data);

			UIRewardPopup.SetActive(true, UIRewardPopup.RewardRecvType.TimeBonus, -1, ll, -1, -1, 0);

			if (UIResult.GetActive())
			{
				UIResult.GetInst().SuccessVideo();
			}
		}
		else if (zone == AdsManager.AdsZoneType.PieceDungeon)
		{
			JSONObject resultInfo = e.data.GetField("Info");

			if (resultInfo != null)
			{
				// Gold is replaced with the server's total, not incremented. ClearGold is used
				// only as the single item shown in the popup.
				SingletonMono<Managers>.I.UserInfo.Gold = int.Parse(resultInfo.GetField("CurrentGold").ToString());
				List<UserManager.RewardItem> ll = new List<UserManager.RewardItem>();

				UserManager.RewardItem item = new UserManager.RewardItem();
				item.rType = EUtil.RewardType.Gold;
				item.Value = int.Parse(resultInfo.GetField("ClearGold").ToString());

				ll.Add(item);

				UIRewardPopup.SetActive(true, UIRewardPopup.RewardRecvType.TimeBonus, -1, ll, -1, -1, 0);
			}

			if (UIResultPiece.GetActive())
			{
				UIResultPiece.GetInst().SuccessVideo();
			}
		}
		else if (zone == AdsManager.AdsZoneType.DailyDungeon)
		{
			JSONObject resultInfo = e.data.GetField("Info");

			if (resultInfo != null)
			{
				// The daily dungeon branch shows no popup. It only replaces the three counters and
				// notifies the ready screen.
				SingletonMono<Managers>.I.UserInfo.DailyMaxJoinCount = int.Parse(resultInfo.GetField("DailyDungeonMaxJoinCount").ToString());
				SingletonMono<Managers>.I.UserInfo.DailyJoinCount = int.Parse(resultInfo.GetField("DailyDungeonJoinCount").ToString());
				SingletonMono<Managers>.I.UserInfo.DailyDungeonVideoCount = int.Parse(resultInfo.GetField("VideoCount").ToString());
			}

			if (UIDailyDungeonBattleReady.GetActive())
			{
				UIDailyDungeonBattleReady.GetInst().SuccessVideo();
			}
		}

		CFunc.Loading(false);
	}
	#endregion

	/// <summary>
	/// 크로스 쇼크 클릭 보상
	/// </summary>
	public void SendClickCrossShock(string appkey)
	{
		/*
            arg[0] <string> accid
            arg[1] <string> appkey
         */

		JSONObject senddata = new JSONObject(JSONObject.Type.OBJECT);
		// The "pN" value selects the server handler, and the comment above gives the order of the
		// arg entries.
		senddata.AddField("pN", "clickcrossshock");

		JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
		senddata.AddField("arg", data);

		data.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		data.Add(appkey);

		Emit("fromclient", senddata);
	}

	#region 크로스 쇼크 보상 요청
	public void SendRewardCrossShock(int count)
	{
		/*
            arg[0] <string> accid
            arg[1] <int> clicked count
         */

		JSONObject senddata = new JSONObject(JSONObject.Type.OBJECT);
		senddata.AddField("pN", "rewardcrossshock");

		JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
		senddata.AddField("arg", data);

		data.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		data.Add(count);

		Emit("fromclient", senddata);
		// Loading stays on until RecvRewardCrossShock turns it off, on either its error path or
		// its success path.
		CFunc.Loading(true);
	}

	public void RecvRewardCrossShock(SocketIOEvent e)
	{
		if (e.data == null) { return; }

		if (CFunc.isWebLog) Debug.Log("RecvRewardCrossShock received: " + e.name + " " + e.data);

		if (!e.data["e"].ToString().Equals("0"))
		{
			// 에러 처리
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()),
				(result) =>
				{

				}, string.Empty, string.Empty, string.Empty);
			CFunc.Loading(false);
			return;
		}
		CFunc.Loading(false);
		// As with gold, Ohoo becomes the server's current total and GetOhoo is only the displayed
		// amount. The HUD top bar is refreshed so it shows the new total.
		SingletonMono<Managers>.I.UserInfo.Ohoo = int.Parse(e.data.GetField("CurrentOhoo").ToString());
		CFunc.GetHUDC().TopInfos.SetValueUpdate();

		List<UserManager.RewardItem> ll = new List<UserManager.RewardItem>();

		UserManager.RewardItem item = new UserManager.RewardItem();
		item.rType = EUtil.RewardType.Ohoo;
		item.Value = int.Parse(e.data.GetField("GetOhoo").ToString());

		ll.Add(item);

		UIRewardPopup.SetActive(true, UIRewardPopup.RewardRecvType.TimeBonus, -1, ll, -1, -1, 0);
	}
	#endregion
}
