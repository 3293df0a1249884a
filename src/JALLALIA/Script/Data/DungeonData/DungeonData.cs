/*
 * Builds a lazily created table of chapters, each holding its list of dungeons, from two XML
 * strings that the loader stores in szChapterData and szDungeonData. On the first access to I, the
 * chapter string is parsed first and then the dungeon string. Each dungeon row is attached to the
 * chapter whose index it names, so both strings must be set before that first access. Chapter
 * lookups go through the sorted dictionary, and dungeon lookups scan that chapter's list in file
 * order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DungeonData
{
    /// <summary>
    /// Holds one row of the dungeon table. DungeonDataTable fills it after Init and keeps it in the
    /// list of the chapter named by ChapterIndex.
    /// </summary>
    public struct DungeonInfo
    {
        public int ChapterIndex;
        
        public int DungeonIndex;
        public bool Hidden;                 // 던전 외부 표시 
        public string DungeonName;
        public string DungeonDesc;
        public string MapImage;
        public int MapIndex;
        public int Gold;
        public string StageImage;

        /// <summary>
        /// Holds the three ObtainableMobIndex columns in order. Only Init allocates it, so a
        /// DungeonInfo made without Init leaves it null and the stores into it throw.
        /// </summary>
        public int[] rewardMobs;
        public int MasterSkillPoint;

        /// <summary>
        /// Init does not set ChapterIndex. On a freshly created struct it stays 0 until the parser
        /// assigns it.
        /// </summary>
        public void Init()
        {
            DungeonIndex = -1; 
            Hidden = false;     
            DungeonName = string.Empty;
            DungeonDesc = string.Empty;
            MapImage = string.Empty;
            MapIndex = 0;
            Gold = 0;

            StageImage = string.Empty;
            rewardMobs = new int[3];
            MasterSkillPoint = 0;
        }
    }
    /// <summary>
    /// ChapterInfo is a struct, but DungeonInfos is a list reference, so every copy read from
    /// ChapterInfos still shares the list that DungeonDataTable appends to.
    /// </summary>
    public struct ChapterInfo
    {
        public int ChapterIndex;
        public string Symbol;
        public string ChapterName;
        public string ChapterDesc;
        public int MaxStar;
        public int OpenStar;
        public int ChapterReward;
        public int[] RotateRewards;
        public List<DungeonInfo> DungeonInfos;

        /// <summary>
        /// Must run before the reward columns are written. Without it, RotateRewards and
        /// DungeonInfos are null, and both the array stores and the later dungeon Add throw.
        /// </summary>
        public void Init()
        {
            RotateRewards = new int[4];
            DungeonInfos = new List<DungeonInfo>();
        }
    }

    static DungeonData i;
    /// <summary>
    /// Keyed by ChapterIndex. SortedDictionary keeps iteration in ascending chapter order.
    /// </summary>
    public IDictionary<int, ChapterInfo> ChapterInfos = new SortedDictionary<int, ChapterInfo>();
    public static string szChapterData = string.Empty;
    public static string szDungeonData = string.Empty;
    #region static DungeonData I
    public static DungeonData I
    {
        get
        {
            if (i == null)
            {
                i = new DungeonData();
                ArrayList pData = XMLMiniParser.ParseString(szChapterData, EUtil.DataType.ChapterData);
                i.ChapterDataTabel(pData);
                pData = XMLMiniParser.ParseString(szDungeonData, EUtil.DataType.DungeonData);
                i.DungeonDataTable(pData);
				szChapterData = string.Empty;
            }
			szDungeonData = string.Empty;
            return i;
        }
    }
    #endregion
    #region Delete
    public void Delete()
    {
        ChapterInfos.Clear();
        ChapterInfos = null;
        GC.Collect();
    }
    #endregion
    //던전 갯수
    public int GetDungeonCount(int ChapterIndex)
    {
        if (ChapterInfos.ContainsKey(ChapterIndex) == true)
        {
            return ChapterInfos[ChapterIndex].DungeonInfos.Count;
        }
        return 0;
    }
    //던전 정보 리턴
    public DungeonInfo? GetDungeonInfo(int ChapterIndex, int DungeonIndex)
    {
        if (ChapterInfos.ContainsKey(ChapterIndex) == true)
        {
            List<DungeonInfo> infos = ChapterInfos[ChapterIndex].DungeonInfos;
            for (int i = 0; i < infos.Count; i++)
            {
                if (infos[i].DungeonIndex == DungeonIndex)
                {
                    return infos[i];
                }
            }
        }
        return null;
    }
    //챕터 정보 리턴
    public ChapterInfo? GetChapter(int ChapterIndex)
    {
        if (ChapterInfos.ContainsKey(ChapterIndex) == true)
        {
            return ChapterInfos[ChapterIndex];
        }
        return null;
    }
    #region ChapterDataTbale
    // 지역 테이블 생성 
    public void ChapterDataTabel(ArrayList pData)
    {
        // Starts at 1, so the first parsed entry is never read as a chapter. A missing column
        // makes the Hashtable yield null and ToString throw, and a non-numeric value makes
        // int.Parse throw.
        for (int i = 1; i < pData.Count; i++)
        {
            ChapterInfo q = new ChapterInfo();
            q.Init();
            Hashtable hash = (Hashtable)pData[i];
            string str = hash["ChapterIndex"].ToString();
            q.ChapterIndex = int.Parse(str);

            q.Symbol = hash["Symbol"].ToString();
            q.ChapterName = hash["ChapterName"].ToString();
            q.ChapterDesc = hash["ChapterDesc"].ToString();

            str = hash["MaxStar"].ToString();
            q.MaxStar = int.Parse(str);
            str = hash["OpenStar"].ToString();
            q.OpenStar = int.Parse(str);
            str = hash["ChapterRwrd"].ToString();
            q.ChapterReward = int.Parse(str);
            str = hash["MissionReward1"].ToString();
            q.RotateRewards[0] = int.Parse(str);
            str = hash["MissionReward2"].ToString();
            q.RotateRewards[1] = int.Parse(str);
            str = hash["MissionReward3"].ToString();
            q.RotateRewards[2] = int.Parse(str);
            str = hash["MissionReward4"].ToString();
            q.RotateRewards[3] = int.Parse(str);
            // Add throws ArgumentException on a repeated ChapterIndex, which stops the whole table
            // build.
            ChapterInfos.Add(q.ChapterIndex, q);
        }
    }
    #endregion
    #region DungeonDataTable
    // 던전 테이블 생성 
    public void DungeonDataTable(ArrayList pData)
    {
        for (int i = 1; i < pData.Count; i++)
        {
            DungeonInfo q = new DungeonInfo();
            q.Init();

            Hashtable hash = (Hashtable)pData[i];
            q.ChapterIndex = 0;
            string str = hash["ChapterIndex"].ToString();
            q.ChapterIndex = int.Parse(str);
            str = hash["DungeonIndex"].ToString();
            q.DungeonIndex = int.Parse(str);

            str = hash["Hidden"].ToString();
            // Only the value 1 gives true; 0, 2 or any other integer gives false.
            q.Hidden = (int.Parse(str) == 1) ? true : false;

            q.DungeonName = hash["DungeonName"].ToString();
            q.DungeonDesc = hash["DungeonDesc"].ToString();

            q.MapImage = hash["Mapimage"].ToString();
            q.StageImage = hash["StageImage"].ToString();

            str = hash["MapIndex"].ToString();
            q.MapIndex = int.Parse(str);

            str = hash["Gold"].ToString();
            q.Gold = int.Parse(str);

            str = hash["ObtainableMobIndex1"].ToString();
            q.rewardMobs[0] = int.Parse(str);
            str = hash["ObtainableMobIndex2"].ToString();
            q.rewardMobs[1] = int.Parse(str);
            str = hash["ObtainableMobIndex3"].ToString();
            q.rewardMobs[2] = int.Parse(str);

            str = hash["MasterSkillPoint"].ToString();
            q.MasterSkillPoint = int.Parse(str);

            // Rows whose chapter was not loaded are dropped without notice. Appending works even
            // though the indexer yields a struct copy, because the copy shares the stored list.
            if (ChapterInfos.ContainsKey(q.ChapterIndex) == true)
            {
                ChapterInfos[q.ChapterIndex].DungeonInfos.Add(q);
            }
        }
    }
    #endregion
    // 챕터의 최대 별 갯수
    public int ChapterMaxStar(int ChapterIndex)
    {
        // Returns 0 for an unknown chapter, the same value a chapter whose MaxStar is 0 gives.
        if (ChapterInfos.ContainsKey(ChapterIndex) == true)
        {
            return ChapterInfos[ChapterIndex].MaxStar;
        }
        return 0;
    }
}
