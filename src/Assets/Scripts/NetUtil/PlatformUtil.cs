using UnityEngine;
using System.IO;

// 기기와 스토어 호출 : 푸시, 업적, 로그아웃 호출은 서비스의 대역이다 (이 기기에는 그 서비스가 없어 아무 일도 하지 않는다).
public class PlatformUtil
{
	// 새 번들 버전이면 받아둔 패치 파일을 지운다.
	public static void ClearApplicationData()
	{
		DirectoryInfo dInfo = new DirectoryInfo(NetUtil.s_localurl);
		foreach (FileInfo f in dInfo.GetFiles())
		{
			f.Delete();
		}
	}

	// 기기 ID : 이 기기의 이름
	public static string GetUDID()
	{
		return System.Environment.MachineName;
	}

	// 기기 언어의 나라
	public static string GetCountryCode()
	{
		return Application.systemLanguage == SystemLanguage.Korean ? "KR" : "US";
	}

	public static void OpenPlayStore(string url)
	{
		Application.OpenURL(url);
	}

	public static void SignOut()
	{
	}

	public static void GiftLocalPush()
	{
	}

	public static void ActionPointLocalPush()
	{
	}

	public static void FreePurchaseLocalPush(int remainTime)
	{
	}

	public static void IncrementAchievement(string id)
	{
	}

	public static void ReportProgress(string id)
	{
	}
}
