using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class ServerStatus
{
    public static void Delete()
    {
    }

    /// <summary>
    /// 데이터 테이블 읽기
    /// tsv_serverStatus
    /// 서버 상태 데이터는 클라 최초 진입 시에 서브 JSON 에서 받아옴, 클라이언트 런타임동안 점검 상태가 바뀌면 강제종료 후 재진입 할 때 새로운 정보가 적용되어있도록 함
    /// </summary>
    /// <param name="pData"></param>
    public static void ReadDataTable(ArrayList pData)
    {
        // Only row 1, the first data row, is read.
        var hTable = (Hashtable) pData[1];

        //서버 상태, 팝업과 연관
        var sData = hTable["ServerStatus"].ToString();
        var nStatus = (EUtil.OverhaulState)(int.Parse(sData));

        // Any value other than Normal opens the popup, including numbers outside the enum.
        switch (nStatus)
        {
            //정상
            case EUtil.OverhaulState.Normal:
                break;
            //점검중
            default:
                OpenOverhaulPopup(int.Parse(sData));
                break;
        }

    }

    /// <summary>
    /// 오버홀 서버 팝업을 연다
    /// </summary>
    public static void OpenOverhaulPopup(int value)
    {
        // 국가 코드에 맞는 텍스트를 받아온다.
        string nationCode = "default";


        // title
        TextAsset title = Resources.Load(string.Format("Text/title_{0}", nationCode)) as TextAsset;
        // Text/title_default and Text/msg_default must exist as TextAssets; Resources.Load gives
        // null otherwise and .bytes throws.
        string titleString = Encoding.UTF8.GetString(title.bytes);
        // Splits on CRLF only, so a file saved with bare LF yields a single line.
        string[] titleStrings = Regex.Split(titleString, "\r\n");

        // message
        TextAsset msg = Resources.Load(string.Format("Text/msg_{0}", nationCode)) as TextAsset;
        string msgString = Encoding.UTF8.GetString(msg.bytes);
        string[] msgStrings = Regex.Split(msgString, "\r\n");

        var deviceLanguageIndex = (int) CFunc.GetDeviceLanguage() - 1;

        if (titleStrings.Length <= deviceLanguageIndex)
        {
            // Logging does not stop execution, so an out-of-range index still throws at the lookup
            // below.
            Debug.LogError("check the title text");
        }

        if (msgStrings.Length <= deviceLanguageIndex)
        {
            Debug.LogError("check the msg text");
        }

        // 국가 코드에 맞는 언어 파일을 불러옴 
        string text = msgStrings[deviceLanguageIndex];
        string title2 = titleStrings[deviceLanguageIndex];

        PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, title2, text, new Action<bool>((bool result) =>
        {
            // Any answer quits; the new status applies on the next launch.
            Application.Quit();
        }),
        string.Empty, string.Empty, "Ok");
    }
}
