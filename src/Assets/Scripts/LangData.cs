/*
 * Keeps localized strings in three static hashtables and loads them for a chosen language. Init
 * first calls Reset, then builds each table file name from a fixed prefix and the suffix from
 * CFunc.GetLanguageSubText and hands each name to ReadData.RoadCSVFile; the prohibited-words file
 * takes no suffix. The Set methods add entries and the Get methods read them back, with a fallback
 * string for unknown keys.
 */
using System.Collections;
using UnityEngine;

// csv 파일에서 Text_0, Text_1, Text_Error, Text_UI, Text_Buff를 hashtable형태로 가지고 있는 singleton class
public static class LangData
{
    public static Hashtable Langs = new Hashtable();
    public static Hashtable LangsBuff = new Hashtable();
    public static Hashtable LangsError = new Hashtable();
    public static EUtil.Language lType = EUtil.Language.Korean;

    public static void Init(EUtil.Language elangType)
    {
        // Clearing first matters because the Set methods never overwrite an existing key; without
        // it, strings from the previous language would survive a language switch.
        Reset();

        lType = elangType;

        string strSubText = CFunc.GetLanguageSubText(elangType);
        Debug.Log("Language : " + elangType.ToString());
        // With suffix S the names become Text_0_S, Text_1_S, Text_Error_S and so on.
        string strText_0 = string.Format("Text_0_{0}", strSubText);
        string strText_1 = string.Format("Text_1_{0}", strSubText);
        string strText_Error = string.Format("Text_Error_{0}", strSubText);
        string strText_UI = string.Format("Text_UI_{0}", strSubText);
        string strText_Buff = string.Format("Text_Buff_{0}", strSubText);

        SingletonMono<Managers>.I.ReadData.RoadCSVFile(EUtil.CSVType.Text_0, strText_0);
        SingletonMono<Managers>.I.ReadData.RoadCSVFile(EUtil.CSVType.Text_1, strText_1);
        SingletonMono<Managers>.I.ReadData.RoadCSVFile(EUtil.CSVType.Text_UI, strText_UI);
        SingletonMono<Managers>.I.ReadData.RoadCSVFile(EUtil.CSVType.Text_Buff, strText_Buff);
        SingletonMono<Managers>.I.ReadData.RoadCSVFile(EUtil.CSVType.Text_Error, strText_Error);
        SingletonMono<Managers>.I.ReadData.RoadCSVFile(EUtil.CSVType.Text_Words, "Text_Prohibited");
    }

    public static void Delete()
    {
        Langs.Clear();
        // After Delete the tables are null, so Init, Reset, Set and the Get methods would throw;
        // call it only at teardown.
        Langs = null;
        LangsBuff.Clear();
        LangsBuff = null;
        LangsError.Clear();
        LangsError = null;
    }

    public static void Reset()
    {
        SingletonMono<Managers>.I.ReadData.Text_0 = false;
        SingletonMono<Managers>.I.ReadData.Text_1 = false;
        SingletonMono<Managers>.I.ReadData.Text_Error = false;
        SingletonMono<Managers>.I.ReadData.Text_UI = false;
        SingletonMono<Managers>.I.ReadData.Text_Buff = false;

        Langs.Clear();
        LangsBuff.Clear();
        LangsError.Clear();
    }

    public static void Set(string key, string value)
    {
        if (Langs.ContainsKey(key) == false)// 기존 스트링 키 값이 없으면 추가
        {
            // Turns the two-character sequence backslash-n in the table text into a real line
            // break. Only the first value stored for a key is kept.
            value = value.Replace("\\n", "\n");
            Langs.Add(key, value);
        }
    }

    public static void SetError(string key, string value)
    {
        if (LangsError.ContainsKey(key) == false)// 기존 스트링 키 값이 없으면 추가
        {
            value = value.Replace("\\n", "\n");
            LangsError.Add(key, value);
        }
    }

    public static void SetBuff(string key, string value)
    {
        if (LangsBuff.ContainsKey(key) == false)// 기존 스트링 키 값이 없으면 추가
        {
            value = value.Replace("\\n", "\n");
            LangsBuff.Add(key, value);
        }
    }

    public static string Get(string key)// 스트링을 반환
    {
        if (Langs.ContainsKey(key) == true)
        {
            string returnStr = (string)Langs[key];
            // Every occurrence of the token I_D is replaced with the current user's nickname at
            // read time, so the stored string keeps the token.
            returnStr = returnStr.Replace("I_D", SingletonMono<Managers>.I.UserInfo.NickName);
            return returnStr;
        }

        // An unknown key returns the literal text "empty" rather than null.
        return "empty";
    }

    public static string GetError(string key)// 스트링을 반환
    {
        if (LangsError.ContainsKey(key) == true)
        {
            string returnStr = (string)LangsError[key];
            return returnStr;
        }

        return "Error code does not exist.";
    }

    public static string GetBuff(string key)// 스트링을 반환
    {
        if (LangsBuff.ContainsKey(key) == true)
        {
            string returnStr = (string)LangsBuff[key];
            return returnStr;
        }

        return "empty";
    }

}
