/*
 * Drives the startup loading of game data. XML tables are loaded one at a time in DataType order,
 * each read from Resources and decrypted, then handed to the Loader. Progress advances only when
 * SetLoadedData marks the current type loaded. After the last type, the resource loading step
 * starts. Separate helpers decide between a local cached file and a web download by comparing
 * file-name versions with patch versions. Another helper loads localized CSV text tables and
 * raises a matching Text_* flag for each.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReadDataManager : MonoBehaviour
{
    protected bool bLoadedStep1;
    protected bool bText_0;
    protected bool bText_1;
    protected bool bText_Error;
    protected bool bText_UI;
    protected bool bText_Buff;
    protected bool bText_Words;

	private Dictionary<EUtil.DataType, bool> _loadedDataDic;

	private EUtil.DataType currentLoadType;

	/// <summary>
	/// Indexed by a DataType's integer value in LoadedData, so the entries have to stay in the same
	/// order as the DataType enum.
	/// </summary>
	private string[] filename = new string[] 
							{
																"Map_data",						// xml
																"Skill_data",					// xml
																"MobData",						// xml
																"MobPropertyData",				// xml
                                                                "EtcData", 						// xml
                                                                "EffectData",					// xml
                                                                "QuestData",					// xml
                                                                "NpcImageData",					// xml
                                                                "Capture_Data",					// xml
                                                                "BuffData1", 					// xml
                                                                "TournamentData", 				// xml
                                                                "Training_EvolutionData",	    // xml
                                                                "Training_EvolutionConfigData", // xml
                                                                "Training_LevelUpConfigData", 	// xml
                                                                "Training_ProductionData", 		// xml
                                                                "Training_LevelUpEXPData",		// xml
																"Battle_PositionAdvantage", 	// xml
                                                                "Training_ComposeConfigData",	// xml	
																"Training_TranscendenceData", 	// xml
																"User_LevelUpEXPData",			// xml
																"Master_MasterData",			// xml
																"Equipment_AbilitySet",			// xml
																"ChapterData", 					// xml
																"DungeonData",					// xml
																"PartyData",					// xml
																"TutorialData",					// xml
																"BuffData2", 					// xml
																"DailyDungeonData",				// xml
																"PieceDungeonData",				// xml
																"AchievementData",				// xml
																"Reward_DataClient",			// xml
																"Battle_DungeonHelpItem",		// xml
																"Duel_WeeklyRewardData",		// xml
                                                                "Product_Data",					// xml
                                                                "Product_Price",
                                                                "Dungeon_InstalmentData",	    // xml
                                                                "Event_Banner",
																"QuestRewardMaster",
																"Event_OrdinaryAttendanceReward",
																"Event_NoticeData",
																"BuffData3"  					// xml
															};

	public bool LoadedStep1
	{
		get { return bLoadedStep1; }
		set { bLoadedStep1 = value; }
	}

	public bool Text_0
	{
		get { return bText_0; }
		set { bText_0 = value; }
	}

	public bool Text_1
	{
		get { return bText_1; }
		set { bText_1 = value; }
	}

	public bool Text_Error
	{
		get { return bText_Error; }
		set { bText_Error = value; }
	}

	public bool Text_UI
	{
		get { return bText_UI; }
		set { bText_UI = value; }
	}

	public bool Text_Buff
	{
		get { return bText_Buff; }
		set { bText_Buff = value; }
	}

	public bool Text_Words
	{
		get { return bText_Words; }
		set { bText_Words = value; }
	}

    public virtual void Initialize()
    {
        bLoadedStep1 = false;
        bText_0 = false;
        bText_1 = false;
		// One entry per DataType below Max, all starting false. Initialize must run before
		// SetLoadedData.
		_loadedDataDic = new Dictionary<EUtil.DataType, bool>();
		for (int i = 0; i < (int)EUtil.DataType.Max; i++)
		{
			_loadedDataDic.Add((EUtil.DataType)i, false);
		}
    }

    public virtual void Delete()
    {
    }

	private void LoadedData()
	{
		int count = (int)EUtil.DataType.Max;

		// Only the type currently being loaded can advance the sequence. A flag set for any other
		// type is stored but moves nothing.
		if (_loadedDataDic[currentLoadType])
		{
			currentLoadType += 1;
			int value = (int)currentLoadType;
			// For example, with Max equal to 4, finishing type 1 moves currentLoadType to 2 and
			// reports 2/4 = 0.5.
			float percent = (float)value / (float)count;
			UITitleLoading.SetProgressValue(percent,UITitleLoading.LoadingType.Data);
			
			// After the last type, the step is marked done and resource loading is started.
			// Otherwise the next file is requested by name.
			if (currentLoadType == EUtil.DataType.Max)
			{
				bLoadedStep1 = true;
				SingletonMono<Managers>.I.ResLoad.StartLoadResouces();
			}
			else
			{
                StartCoroutine(RoadResource(currentLoadType, filename[value]));
            }
		}
	}

	public void SetLoadedData(EUtil.DataType type, bool loaded = true)
	{
		// Types outside the table are ignored without starting LoadedData.
		if (_loadedDataDic.ContainsKey(type))
		{
			_loadedDataDic[type] = loaded;
			LoadedData();
		}
	}

	public void VersionCheck(EUtil.DataType eType, string sz)
    {
		// The server version comes from PatchData. The local version is read from the cached
		// file's name.
		int version = PatchData.GetPatchInfo(sz);
		string filePath = SingletonMono<Managers>.I.Loader.GetFiles(sz);
		string url = NetUtil.s_localurl + filePath;

		string verStr = string.Empty;
		if(System.IO.File.Exists(url))
		{
			// The version is the text between the last '-' and the last '.'. For example,
			// "MobData-12.xml" gives "MobData-12" and then "12". The name must have this form, or
			// int.Parse throws.
			int startIndex = url.LastIndexOf(".");
			string getTxt = url.Substring(0, startIndex);

			int findVer = getTxt.LastIndexOf("-");
			verStr = getTxt.Substring(findVer + 1);

			int localVer = int.Parse(verStr);
			// A newer patch version deletes the cached file and downloads it with version 0.
			// Otherwise the local copy is used with its own version. A missing file always goes to
			// the web.
			if(version > localVer)
			{
				System.IO.File.Delete (url);
				SingletonMono<Managers>.I.Loader.WebLoad(eType, sz, EUtil.FileData.web, 0);
			}
			else
			{
				SingletonMono<Managers>.I.Loader.WebLoad(eType, sz, EUtil.FileData.local, localVer);
			}
		}
		else
		{
			SingletonMono<Managers>.I.Loader.WebLoad(eType, sz, EUtil.FileData.web, 0);
		}
    }

    /// <summary>
    /// Works like VersionCheck, except the patch version is looked up under patchCheckName rather
    /// than the file name. A stale file is deleted and then falls through to the web load below.
    /// </summary>
    public void CSVVersionCheck(EUtil.CSVType cType, string sz, string patchCheckName)
    {
        int version = PatchData.GetPatchInfo(patchCheckName);
        string filePath = SingletonMono<Managers>.I.Loader.GetFiles(sz);
        string url = NetUtil.s_localurl + filePath;

        string verStr = string.Empty;
        if (System.IO.File.Exists(url))
        {
            int startIndex = url.LastIndexOf(".");
            string getTxt = url.Substring(0, startIndex);

            int findVer = getTxt.LastIndexOf("-");
            verStr = getTxt.Substring(findVer + 1);

            int localVer = int.Parse(verStr);
            if (version > localVer)
            {
                System.IO.File.Delete(url);
            }
            else
            {
                SingletonMono<Managers>.I.Loader.WebCsvLoad(cType, sz, EUtil.FileData.local, patchCheckName, localVer);
				return;
            }
        }

        SingletonMono<Managers>.I.Loader.WebCsvLoad(cType, sz, EUtil.FileData.web, patchCheckName, 0);
    }

    IEnumerator LoadFile(EUtil.CSVType cType, string sz)
    {
        // Waits one fixed update and then reads the whole file within a single frame.
        yield return new WaitForFixedUpdate();

		TextAsset ta = Resources.Load(string.Format("Data/{0}",sz)) as TextAsset;

		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(ta.bytes);
		System.IO.StreamReader sr = new System.IO.StreamReader(memoryStream, true);

		int lineCount = 0;

		string inputData = sr.ReadLine();
        while (inputData != null)
        {
            // Column 0 is the key and column 1 the value. Extra columns are ignored, and a line
            // with fewer than two fields is only logged.
            string [] stringList = inputData.Split(',');
            if(stringList.Length == 0)
            {
            }
            else
			{

                // Do Nothing this Line !! 
                if (stringList.Length < 2)
                {
                    Debug.Log("LoadFile : " + cType.ToString());
                    Debug.Log("line : " + lineCount.ToString() + " inputData : " + inputData);
                }
                else 
                { 
                    string keyValue = stringList[0];
                    // Commas inside a value are stored as "@@" in the file and restored here,
                    // because a plain comma would split the value.
                    stringList[1] = stringList[1].Replace("@@", ",");

                    // The Error, Buff and Words tables have their own setters. All other CSV types
                    // go into the general LangData table.
                    if (cType == EUtil.CSVType.Text_Error)
                    {
						LangData.SetError(stringList[0], stringList[1]);
                    }
                    else if (cType == EUtil.CSVType.Text_Buff)
                    {
                        LangData.SetBuff(stringList[0], stringList[1]);
                    }
                    else if (cType == EUtil.CSVType.Text_Words)
                    {
                        DData.Set(stringList[0], stringList[1]);
                    }
					else
					{
						LangData.Set(stringList[0], stringList[1]);
					}
                }
				
				inputData = sr.ReadLine();
				lineCount++;
            }
        }
		
		sr.Dispose();
		sr = null;
		
		memoryStream.Dispose ();
		memoryStream = null; 
		
        // The flag is set on the ReadData manager held by Managers, and only after every line has
        // been stored.
        switch (cType)
        {
            case EUtil.CSVType.Text_0:		SingletonMono<Managers>.I.ReadData.Text_0 = true;		break;
            case EUtil.CSVType.Text_1:		SingletonMono<Managers>.I.ReadData.Text_1 = true;		break;
            case EUtil.CSVType.Text_Error:	SingletonMono<Managers>.I.ReadData.Text_Error = true;	break;
            case EUtil.CSVType.Text_UI:		SingletonMono<Managers>.I.ReadData.Text_UI = true;		break;
            case EUtil.CSVType.Text_Buff:	SingletonMono<Managers>.I.ReadData.Text_Buff = true;	break;
            case EUtil.CSVType.Text_Words:	SingletonMono<Managers>.I.ReadData.Text_Words = true;	break;
        }

        yield break;
    }

    public void RoadCSVFile(EUtil.CSVType cType, string sz)
    {
        StartCoroutine(LoadFile(cType, sz));
    }

    public void LoadXMLData(EUtil.DataType eType, string sz)
    {
        StartCoroutine(RoadResource(eType, sz));
    }

	private IEnumerator RoadResource(EUtil.DataType eType, string sz)
	{
		yield return new WaitForFixedUpdate();

		TextAsset ta = Resources.Load(string.Format("Data/{0}", sz)) as TextAsset;
		
		// The asset bytes are decoded as UTF-8 and decrypted before the Loader's ArraySet receives
		// them. The asset must exist under Resources/Data, or ta is null.
		string txtText = System.Text.Encoding.UTF8.GetString(ta.bytes);
		txtText = SingletonMono<Managers>.I.Loader.decryptData(txtText);
		SingletonMono<Managers>.I.Loader.ArraySet(eType, txtText);
		
		yield break;
	}
}
