/*
 * Shows a loading overlay that is built from a prefab on demand and destroyed when deactivated,
 * with the same static s_inst handling as the kick popup. In type 0 it shows the connection state
 * and counts down once per second. When the countdown runs out, it shows the network error text
 * and opens an error popup once. Confirming that popup either sends an exit save for the current
 * user or quits.
 */
using System;
using UnityEngine;

public class UILoading : MonoBehaviour
{
	public UILabel  isConnect;    //연결 중
	public UILabel	time;	      //연결 횟수(서버)
	public UILabel	msg;	      //알려줄 메세지
	
	private static UILoading s_inst;

	private float  fCurTime;
	private float  fCutVisibleTime = 1.0f;
	/// <summary>
	/// Seconds left in the countdown, lowered once per tick of Update. Starting from 30, the error
	/// branch runs on the 31st tick.
	/// </summary>
	private int    DeleteCheckTime = 30;    //앱 종료 체크 시간
	private bool   isEnd;
	private int    iType;
    private static Action<bool> ayt;

	private static UILoading Inst
	{
		get
		{
			if(s_inst == null)
			{
				GameObject obj = Instantiate(Resources.Load("UI/UILoading", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				obj.name = "UILoading";
				CFunc.UIChildAttach(obj);

				obj.gameObject.transform.localPosition = new Vector3 (0, 0, 0);
				obj.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	
	public static void SetActive(bool bActive, int iType = 0)
	{
		UILoading inst = null;
		if (bActive)
		{
			inst = Inst;
			inst.iType = iType;
		}
		else
		{
			inst = s_inst;
			if (inst)
			{
				if(inst.gameObject.activeSelf)
				{
					inst.gameObject.SetActive(false);
				}
				Destroy(inst.gameObject);
			}
		}
	}
	
	public static bool GetActive()
	{
		if (s_inst == null)
		{
			return false;
		}
		return s_inst.gameObject.activeSelf;
	}

	public static UILoading GetInst()
	{
		return s_inst;
	}

	void OnEnable() {
		s_inst = this;
	}
	
	void OnDisable() {
		s_inst = null;
	}

// Use this for initialization
	void Start ()
    {
	}

	void Update ()
    {
		// Only type 0 runs the countdown. Other types show the overlay with no text updates and no
		// timeout.
		if (iType != 0)
			return;

		if (CFunc.isConnecting == true)
		{
			isConnect.text = LangData.Get("Text_786");   //연결 중...
		}
		else
		{
			isConnect.text = LangData.Get("Text_787");   //패킷 발생시 연결 중...
		}

		// fCurTime adds unscaled time, so ticks continue while Time.timeScale is 0. It is reset
		// after each tick, giving one tick roughly every second. Example: the label shows 30, 29
		// down to 1 over 30 ticks, then the error branch about 31 seconds after opening.
		if(fCurTime > fCutVisibleTime)
		{
			if (DeleteCheckTime > 0)
			{
				msg.text = LangData.Get("Text_788");    //서버의 응답이 늦습니다...
				time.text = DeleteCheckTime.ToString();
				DeleteCheckTime--;
			}	
			else if (DeleteCheckTime <= 0)
			{
                msg.text = LangData.Get("Text_789");    //네트웍 오류
                time.text = "0";

                // isEnd stops the error popup from reopening on each later tick. The timer keeps
                // running but does nothing more.
                if(isEnd != true)
				{
					isEnd = true;

					PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.NetworkError, LangData.Get("Text_536"), LangData.Get("Text_537"), (bool result) => {
														// Confirming with a non-empty user id sends the exit
														// save instead of quitting here, and with an empty
														// id the app quits. Declining does nothing, and the
														// overlay stays.
														if (result)
														{
															// 정상종료
															if (!SingletonMono<Managers>.I.UserInfo.UserID.Equals(string.Empty))
															{
														SingletonMono<Managers>.I.Web.SendExitUserInfoSave(SingletonMono<Managers>.I.UserInfo.UserID);
															}
															else
															{
																Application.Quit();	}
															}
													}, string.Empty, string.Empty, string.Empty
					);
				}
			}
			fCurTime = 0f;
		}
		fCurTime += Time.unscaledDeltaTime;
	}
}
