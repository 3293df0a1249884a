using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DataTableLoader : MonoBehaviour
{
    /// <summary>
    /// Filled by Initialize. GetFiles iterates it, so Initialize must run first or that loop throws
    /// on null.
    /// </summary>
    public FileInfo[] files = null;
    private DirectoryInfo dInfo = null;
    /// <summary>
    /// Base address for every web download. XML and CSV names are appended to it directly, and
    /// images go under Banner/.
    /// </summary>
    private string webPath = NetUtil.s_versionUrl;
    
    public string WebPath { get { return webPath; } }

    //로컬 패치파일들 
    public void Initialize() 
    {
        // Lists the files of the local patch folder once. Files added later are not seen until
        // Initialize runs again.
        dInfo = new DirectoryInfo(NetUtil.s_localurl);
        files = dInfo.GetFiles("*.*");
    }
    //삭제
    public void Delete()
    {
        if (dInfo != null)
        {
            dInfo = null;
        }
        files = null;
    }
    //로컬 파일 검색 
    public string GetFiles(string sz)
    {
        foreach (FileInfo fipath in files)
        {
            if (fipath.Name.Contains(sz))
            {
                return fipath.Name;
            }
        }
        return string.Empty;
    }
    
    #region Common WEB csv down
    //Web Load
    public void WebLoad(EUtil.DataType eType, string strName, 
        EUtil.FileData forceLoad, int iVersion = 0)
    {
        WebXmlLoad(eType, strName, forceLoad,iVersion);
    }
    public void WebXmlLoad(EUtil.DataType eType, string strInfoName,
        EUtil.FileData forceLoad,int iVersion)
    {
        string path = string.Empty;
        switch (forceLoad)
        {
            // force and web build the same URL; only web makes DownloadXml write a local copy
            // afterwards.
            case EUtil.FileData.force:
                path = webPath + strInfoName + ".xml";
                StartCoroutine(DownloadXml(path, strInfoName, eType, forceLoad));
                break;
            case EUtil.FileData.local:
                path = NetUtil.s_localurl + strInfoName + "-"+iVersion+".xml";
                path = @"file:///" + path;
                StartCoroutine(DownloadXml(path, strInfoName, eType, forceLoad));
                break;
            case EUtil.FileData.web:
                path = webPath + strInfoName + ".xml";
                StartCoroutine(DownloadXml(path, strInfoName, eType, forceLoad));
                break;
            case EUtil.FileData.webImg:
                // Banner images are fetched from a Banner folder beneath the web base path.
                path = webPath + "Banner/" + strInfoName + ".png";
                StartCoroutine(DownloadImg(path, strInfoName, forceLoad));
                break;
            case EUtil.FileData.localImg:
                path = NetUtil.s_localurl + strInfoName + ".png";
                path = @"file:///" + path;
                StartCoroutine(DownloadImg(path, strInfoName, forceLoad));
                break;
            // Any other FileData value starts no download, so no loaded flag is set for the type.
            default:
                break;
        }
    }

    /// <summary>
    /// Decodes the Base64 text, decrypts it with Rijndael at its default 128-bit block in ECB mode
    /// with PKCS7 padding, and reads the result as UTF-8 text. Invalid Base64 throws
    /// FormatException, and a wrong key or damaged data typically throws CryptographicException
    /// when the padding is removed.
    /// </summary>
    public string decryptData(string toDecrypt)
    {
        // The key is the UTF-8 bytes of a fixed string. Rijndael accepts only 16-, 24- or 32-byte
        // keys, so the Key assignment throws for any other length.
        byte[] key = UTF8Encoding.UTF8.GetBytes("YOUR_32_BYTE_DECRYPTION_KEY_HERE");
        byte[] buf = Convert.FromBase64String(toDecrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = key;
        // ECB mode uses no IV, so none is set.
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] res = cTransform.TransformFinalBlock(buf, 0, buf.Length);

        return UTF8Encoding.UTF8.GetString(res);
    }
    //웹에서 xml 파일 다운
    private IEnumerator DownloadXml(string path,string szName, EUtil.DataType eType, EUtil.FileData forceLoad)
    {
        // The coroutine suspends here until the request finishes, then continues on a later frame.
        WWW www = new WWW(path);        
        yield return www;
        // On failure the error is logged and the type is still flagged as loaded, so ReadData
        // records it although no table data was stored.
        if (www.error != null)
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean: // 한국어
                    break;
                case SystemLanguage.English:    // 영어
                    break;
                default:
                    break;
            }
            s.err(s.LogType.File, "Xml Down Error-> " + path + ".." + www.error);
            SingletonMono<Managers>.I.ReadData.SetLoadedData(eType, true);
            www.Dispose();
            www = null;
            yield break;
        }
        if (www.isDone)
        {
        }
        if (www.bytes.Length == 0)
        {
        }
        string szData = www.text;
        // ArraySet runs before the banner loop below, so for EventBanner the BannerInfos list is
        // already filled when the loop reads it.
        ArraySet(eType, szData);
        
        // Only plain web loads are saved. Force downloads are used but not cached, and a body of
        // one byte or less is not written.
        if (forceLoad == EUtil.FileData.web && www.bytes.Length > 1)
        {
            // The version comes from PatchData by name. When it is -1, the second branch gives
            // names such as Map-1.xml, because the number's minus sign supplies the hyphen.
            int iVersion = PatchData.GetPatchInfo(szName);
            string localPath = string.Empty;
            if (iVersion > -1)
            {
                localPath = Application.persistentDataPath + "/" + szName + "-" + iVersion + ".xml";
            }
            else
            {
                localPath = Application.persistentDataPath + "/" + szName + iVersion + ".xml";
            }
            // FileMode.Create overwrites any earlier copy with the same name.
            FileStream fs = new FileStream(localPath, FileMode.Create);
            fs.Write(www.bytes, 0, www.bytes.Length);
            fs.Close();
        }

		// Each banner's image name gets the current language suffix, so each language keeps its
		// own cached image file.
		if (eType == EUtil.DataType.EventBanner) {
			for (int i = 0; i < EventBannerData.BannerInfos.Count; i++) {
                // 이벤트 배너 추출
                EventBannerData.BannerInfo info = EventBannerData.BannerInfos[i];
                // 현재 설정중인 언어에 맞춰서, 이벤트 배너 이미지 파일을 로딩한다.
                string filename = info.fileName + "_" + CFunc.GetLanguageSubText(CFunc.GetOption().gameOption.Language);
				string localpath = Application.persistentDataPath + "/" + filename + ".png";
                // A web table load always discards the cached image and downloads it again.
                // Otherwise the cached file is used when present and fetched from the web only
                // when it is absent.
                if (forceLoad  == EUtil.FileData.web)
                {
                    if (File.Exists(localpath) == true)
                    {
                        File.Delete(localpath);
                    }

                    // Goes through the Managers singleton's Loader. iVersion takes its default of
                    // 0, which image paths do not use.
                    SingletonMono<Managers>.I.Loader.WebLoad(eType, filename, EUtil.FileData.webImg);
                }
                else
                {
                    if (File.Exists(localpath) == true)
                    {
                        SingletonMono<Managers>.I.Loader.WebLoad(eType, filename, EUtil.FileData.localImg);
                    }
                    else
                    {
                        SingletonMono<Managers>.I.Loader.WebLoad(eType, filename, EUtil.FileData.webImg);
                    }
                }
			}
		}
        www.Dispose();
        www = null;
    }
    //웹에서 image 파일 다운
    private IEnumerator DownloadImg(string path, string szName, 
        EUtil.FileData forceLoad)
    {
        // Errors and empty bodies below are only logged; execution reaches the save step either
        // way.
        WWW www = new WWW(path);
        yield return www;

        if (www.error != null)
        {
            s.err(s.LogType.File, "Image Down Error-> " + path + ".." + www.error);
        }
        if (www.isDone)
        {
            s.dbg(s.LogType.File, "Image Down isDone =>" + path);
        }
        if (www.bytes.Length == 0)
        {
            s.err(s.LogType.File, "Image Down www.bytes.Length-> " + path);
        }

        // 웹에서 다운로드 한경우에 이미지를 로컬 저장소로 복사하는 부분
        if (forceLoad == EUtil.FileData.webImg)
        {
            if (www.bytes.Length > 1)
            {
                string localPath = Application.persistentDataPath + @"/" + szName + ".png";

                FileStream fs = new FileStream(localPath, FileMode.Create);
                fs.Write(www.bytes, 0, www.bytes.Length);
                fs.Close();
            }
        }

        www.Dispose();
        www = null;
    }

    //테이블 데이터 정리 
    public void ArraySet(EUtil.DataType eType, string szData)
    {
        switch (eType)
        {
            case EUtil.DataType.ProductData:
                {
                    ArrayList pData = XMLMiniParser.ParseString(szData, eType);
                    ProductData.ProductDataTable(pData);
                }
                break;
            case EUtil.DataType.ProductPrice:
                {
                    ArrayList pData = XMLMiniParser.ParseString(szData, eType);
                    ProductData.ProductPriceTable(pData);
                }
                break;
            case EUtil.DataType.EtcData:
                {
                    ArrayList pData = XMLMiniParser.ParseString(szData, eType);
                    EtcData.EtcDataTable(pData);
                }
                break;
            case EUtil.DataType.EventBanner:
                {
                    ArrayList pData = XMLMiniParser.ParseString(szData, eType);
                    EventBannerData.EventBannerDataTable(pData);
                }
                break;
            case EUtil.DataType.AchievementData:
                AchievementData.szData = szData;
                break;
            case EUtil.DataType.Map:
                {
                    MapData.szData = szData; var i = MapData.I;
                }
                break;
            case EUtil.DataType.Skill:
                SkillData.szData = szData;
                break;
            case EUtil.DataType.MobData:
                MobData.szMobData = szData;
                break;
            case EUtil.DataType.MobPropertyPlus:
                MobData.szMobPropertyData = szData;
                break;
            case EUtil.DataType.EffectData:
                EffectData.szData = szData;
                break;
            // All three buff types are parsed and passed to the same BuffData.I.BuffDataTable.
            case EUtil.DataType.BuffData1:
            case EUtil.DataType.BuffData2:
            case EUtil.DataType.BuffData3:
                {
                    ArrayList pData = XMLMiniParser.ParseString(szData, eType);
                    BuffData.I.BuffDataTable(pData);
                }
                break;
            case EUtil.DataType.QuestData:
                QuestData.szData = szData;
                break;
            case EUtil.DataType.NpcData:
                NpcData.szData = szData;
                break;
            case EUtil.DataType.CaptureData:
                CaptureData.szData = szData;
                break;
            case EUtil.DataType.TournamentData:
                TournamentData.szData = szData;
                break;
            case EUtil.DataType.TrainingEvolutionData:
                TrainingEvolutionData.szEvolutioData = szData;
                break;
            case EUtil.DataType.TrainingEvolutionConfigData:
                TrainingEvolutionData.szEvolutionConfigData = szData;
                break;
            case EUtil.DataType.TrainingLevelUpData:
                TrainingLevelupData.szLevelUpData = szData;
                break;
            case EUtil.DataType.TrainingLevelUpExpData:
                TrainingLevelupData.szLevelUpExpData = szData;
                break;
            case EUtil.DataType.TrainingProductionData:
                TrainingProductionData.szData= szData;
                break;
            case EUtil.DataType.BattlePosAdvantageData:
                BattlePosAdvantageData.szData = szData;
                break;
            case EUtil.DataType.TrainingComposeConfigData :
                TrainingComposeConfigData.szData = szData;
                break;
            case EUtil.DataType.TrainingTranscendenceData:
                TrainingTranscendenceData.szData = szData;
                break;
            case EUtil.DataType.User_LevelUpEXPData:
                UserLevelupData.szData = szData;
                break;
            case EUtil.DataType.MasterData:
                MasterData.szData = szData;
                break;
            case EUtil.DataType.ItemAbilityData:
                ItemAbilityData.szData = szData;
                break;

            // DungeonData.I reads both the chapter and dungeon strings in its first build, so both
            // of these types must arrive before anything reads DungeonData.I.
            case EUtil.DataType.ChapterData:
                DungeonData.szChapterData = szData;
                break;
            case EUtil.DataType.DungeonData:
                DungeonData.szDungeonData = szData;
                break;
            case EUtil.DataType.PartyData:
                PartyData.szData =szData;
                break;
            case EUtil.DataType.TutorialData:
                TutorialData.szData = szData;
                break;
            case EUtil.DataType.DailyDungeonData:
                DailyDungeonData.szData = szData;
                break;
            case EUtil.DataType.PieceDungeonData:
                PieceDungeonData.szData = szData;
                break;
            case EUtil.DataType.RewardData:
                {
                    RewardData.szData = szData; var i = RewardData.I;
                }
                break;
            case EUtil.DataType.BattleDungeonHelpItem:
                DungeonHelpItemData.szData = szData;
                break;
            case EUtil.DataType.DuealWeeklyRewardData:
                DuelWeeklyRewardData.szData = szData;
                break;
            case EUtil.DataType.DungeonInstalmentData:
                DungeonInstalmentData.szData = szData;
                break;
            case EUtil.DataType.QuestMasterReward :
                QuestRewardMaster.szData = szData;
                break;
            case EUtil.DataType.DailyEventRewardData:
                DailyEventRewardData.szData = szData;
                break;
            case EUtil.DataType.EventNoticeData:
                EventNoticeData.szData = szData;
                break;
            
        }
        // Runs for every type, including any not listed in the switch, so an unlisted type is
        // still flagged as loaded.
        SingletonMono<Managers>.I.ReadData.SetLoadedData(eType, true);
    }
    #endregion
    #region 여기외 Common WEB csv down
    //Web Load
    public void WebCsvLoad(EUtil.CSVType cType, string strInfoName, 
        EUtil.FileData forceLoad, string patchCheckName, int iVersion = 0)
    {
        string path = string.Empty;
        switch (forceLoad)
        {
            case EUtil.FileData.force:
                path = webPath + strInfoName + ".csv";
                StartCoroutine(DownloadCSV(cType, path, strInfoName, forceLoad, patchCheckName));
                break;
            case EUtil.FileData.local:
                // Local CSVs use the same name-version form as XML; for example, Lang with version
                // 2 gives Lang-2.csv.
                path = NetUtil.s_localurl + strInfoName + "-" + iVersion + ".csv";
                path = @"file:///" + path;
                StartCoroutine(DownloadCSV(cType, path, strInfoName, forceLoad, patchCheckName));
                break;
            case EUtil.FileData.web:
                path = webPath + strInfoName + ".csv";
                StartCoroutine(DownloadCSV(cType, path, strInfoName, forceLoad, patchCheckName));
                break;
            default:
                break;
        }
    }
    //웹에서 csv 파일 다운
    private IEnumerator DownloadCSV(EUtil.CSVType cType, string path, 
        string szName, EUtil.FileData forceLoad,string patchCheckName)
    {
        WWW www = new WWW(path);
        yield return www;
        // Unlike DownloadXml, a failed or empty download is only logged. The bytes still go to
        // CSVParser, and the ReadData flag below is still set.
        if (www.error != null)
        {
            s.err(s.LogType.File, "Lang list Down Error-> " + path +".."+ www.error);
        }        
        if (www.bytes.Length == 0)
        {
            s.err(s.LogType.File, "Lang list Down www.bytes.Length-> " + path);
        }

        // csv
        CSVParser.LoadFile(cType, www.bytes);
        // Saved only in web mode and only for bodies over one byte, under persistentDataPath with
        // the version looked up by patchCheckName.
        if (forceLoad == EUtil.FileData.web && www.bytes.Length > 1)
        {
            int iVersion = PatchData.GetPatchInfo(patchCheckName);
            string localPath = string.Empty;
            if (iVersion > -1)
            {
                localPath = Application.persistentDataPath + "/" + szName+"-"+iVersion + ".csv";
            }
            else
            {
                localPath = Application.persistentDataPath + "/" + szName + iVersion + ".csv";
            }
            FileStream fs = new FileStream(localPath, FileMode.Create);
            fs.Write(www.bytes, 0, www.bytes.Length);
            fs.Close();
        }        
        www.Dispose();
        www = null;

        // Each CSV type sets its own ReadData flag; a type not listed here sets none.
        switch (cType)
        {
            case EUtil.CSVType.Text_0:
                SingletonMono<Managers>.I.ReadData.Text_0 = true;
                break;
            case EUtil.CSVType.Text_1:                
                SingletonMono<Managers>.I.ReadData.Text_1 = true;
                break;
            case EUtil.CSVType.Text_Error:
                SingletonMono<Managers>.I.ReadData.Text_Error = true;
                break;
            case EUtil.CSVType.Text_UI:
                SingletonMono<Managers>.I.ReadData.Text_UI = true;
                break;
            case EUtil.CSVType.Text_Buff:
                SingletonMono<Managers>.I.ReadData.Text_Buff = true;
                break;
            case EUtil.CSVType.Text_Words:
                SingletonMono<Managers>.I.ReadData.Text_Words = true;
                break;

        }
        
    } 

    #endregion
}
