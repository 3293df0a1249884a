using UnityEngine;

// 버전과 패치 경로 : 이 기기의 폴더 (고정 주소 없음)
public class NetUtil
{
	public static string szVersion = "1.0.0";
	public static string szBundleVersion = "1";

	// 받은 패치 파일을 두는 로컬 폴더
	public static string s_localurl = Application.persistentDataPath + "/";
	// 패치 서버 : 로컬 폴더 안의 Patch 폴더
	public static string s_versionUrl = "file://" + s_localurl + "Patch/";
	// 새 버전을 받는 곳
	public static string s_reviewurl = s_versionUrl;
}
