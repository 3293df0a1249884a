using System;
using System.Collections;
using System.Collections.Generic;

public class PieceDungeonData
{
    static private PieceDungeonData i;

    /// <summary>
    /// One dungeon row: shared fields followed by three parallel groups of five fields, one group
    /// per difficulty, each filled from columns with the Easy_, Normal_ or Hard_ prefix.
    /// </summary>
    public struct DungeonInfo
    {                
        public int Index;

        public int Page;
        public string Symbol; // 던전 심볼 Index 1~3 

        public string DungeonName;

        public string DungeonDesc;

        // 난이도 쉬움 : Index 1
        public string Easy_Mapimage;
        public int Easy_MapIndex; // index 1~6
        public int Easy_ClearGold;
        public int Easy_RewardIndex;
        public int Easy_FirstRewardIndex;
        // 난이도 쉬움

        // 난이도 보통 : Index 2
        public string Normal_Mapimage;
        public int Normal_MapIndex; // index 1~6
        public int Normal_ClearGold;
        public int Normal_RewardIndex;
        public int Normal_FirstRewardIndex;
        // 난이도 보통

        // 난이도 어려움 : Index 3
        public string Hard_Mapimage;
        public int Hard_MapIndex; // index 1~6
        public int Hard_ClearGold;
        public int Hard_RewardIndex;
        public int Hard_FirstRewardIndex;

        // 난이도 어려움

        public int RelatedMonster;
        public int MasterSkillPoint;




        /// <summary>
        /// Resets every field to an empty or zero default, with Index set to -1.
        /// </summary>
        public void Init()
        {
            Index = -1;

            Page = 0;
            Symbol = string.Empty;

            DungeonName = string.Empty;
            DungeonDesc = string.Empty;
            Easy_Mapimage = string.Empty;
            Easy_MapIndex = 0;
            Easy_ClearGold = 0;
            Easy_RewardIndex = 0;
            Easy_FirstRewardIndex = 0;

            Normal_Mapimage = string.Empty;
            Normal_MapIndex = 0;
            Normal_ClearGold = 0;
            Normal_RewardIndex = 0;
            Normal_FirstRewardIndex = 0;

            Hard_Mapimage = string.Empty;
            Hard_MapIndex = 0;
            Hard_ClearGold = 0;
            Hard_RewardIndex = 0;
            Hard_FirstRewardIndex = 0;
            RelatedMonster = 0;
            MasterSkillPoint = 0;
        }
    }

    /// <summary>
    /// Keys are 0, 1, 2 and so on in row order, as written by DungeonDataTable.
    /// </summary>
    public IDictionary<int, DungeonInfo> DungeonInfos = new SortedDictionary<int, DungeonInfo>();

    public PieceDungeonData()
    {

    }

    public static string szData = string.Empty;
    public static PieceDungeonData I
    {
        get
        {
            // i is assigned before parsing, so a parse exception leaves a partly filled instance
            // that later reads return.
            if (i == null) { i = new PieceDungeonData(); ArrayList A = XMLMiniParser.ParseString(szData, EUtil.DataType.PieceDungeonData); i.DungeonDataTable(A); szData = string.Empty; }
            return i;
        }
    }

    public static void Delete()
    {
        if (i != null)
        {
            // Nulls the table and the instance, then forces a collection. DungeonInfo values
            // already returned are copies and stay usable.
            i.DungeonInfos = null;
            i = null;
            GC.Collect();
        }
    }

    /// <summary>
    /// Indexes the dictionary by counter i, which works only because the keys run from 0 without
    /// gaps. With three rows it reads keys 0, 1 and 2 and compares each Index. A missing key would
    /// make the indexer throw KeyNotFoundException.
    /// </summary>
    public DungeonInfo? GetDungeon(int Index)
    {
        for (int i = 0; i < DungeonInfos.Count; i++)
        {
            if (DungeonInfos[i].Index == Index)
            {
                return DungeonInfos[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first dungeon whose RelatedMonster equals MobIndex, or null.
    /// IsPieceDungeonMobIndex runs the same scan and returns only whether a match exists.
    /// </summary>
    public DungeonInfo? GetDungeonMobIndex(int MobIndex)
    {
        for (int i = 0; i < DungeonInfos.Count; i++)
        {
            if (DungeonInfos[i].RelatedMonster == MobIndex)
            {
                return DungeonInfos[i];
            }
        }
        return null;
    }

    public bool IsPieceDungeonMobIndex(int MobIndex)
    {
        for (int i = 0; i < DungeonInfos.Count; i++)
        {
            if (DungeonInfos[i].RelatedMonster == MobIndex)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Expects an empty table: a second call repeats keys from 0, so Add throws ArgumentException
    /// on the first row.
    /// </summary>
    public void DungeonDataTable(ArrayList pData) {        
        // Starts at row 1, so pData[0] is never read. Every named column must exist, and the
        // numeric ones must parse as int.
        for (int i = 1; i < pData.Count; i++) {
            DungeonInfo add;
            add = new DungeonInfo();            
            Hashtable info = (Hashtable)pData[i];

            string keyName = info["Index"].ToString();
            add.Index = int.Parse(keyName);

            keyName = info["Page"].ToString();
            add.Page = int.Parse(keyName);

            keyName = info["Symbol"].ToString();
            add.Symbol = keyName;

            keyName = info["DungeonName"].ToString();
            add.DungeonName = keyName;

            keyName = info["DungeonDesc"].ToString();
            add.DungeonDesc = keyName;

            keyName = info["RelatedMonster"].ToString();
            add.RelatedMonster = int.Parse(keyName);

            // 난이이도 쉬움
            keyName = info["Easy_Mapimage"].ToString();
            add.Easy_Mapimage = keyName;

            keyName = info["Easy_MapIndex"].ToString();
            add.Easy_MapIndex = int.Parse(keyName);            
           
            keyName = info["Easy_ClearGold"].ToString();
            add.Easy_ClearGold = int.Parse(keyName);
            
            keyName = info["Easy_RewardIndex"].ToString();
            add.Easy_RewardIndex = int.Parse(keyName);

            keyName = info["Easy_FirstRewardIndex"].ToString();
            add.Easy_FirstRewardIndex = int.Parse(keyName);
            // 난이도 쉬움                  

            // 난이도 보통
            keyName = info["Normal_Mapimage"].ToString();
            add.Normal_Mapimage = keyName;

            keyName = info["Normal_MapIndex"].ToString();
            add.Normal_MapIndex = int.Parse(keyName);            
           
            keyName = info["Normal_ClearGold"].ToString();
            add.Normal_ClearGold = int.Parse(keyName);
            
            keyName = info["Normal_RewardIndex"].ToString();
            add.Normal_RewardIndex = int.Parse(keyName);

            keyName = info["Normal_FirstRewardIndex"].ToString();
            add.Normal_FirstRewardIndex = int.Parse(keyName);
            // 난이도 보통            

            // 난이도 어려움
            keyName = info["Hard_Mapimage"].ToString();
            add.Hard_Mapimage = keyName;

            keyName = info["Hard_MapIndex"].ToString();
            add.Hard_MapIndex = int.Parse(keyName);            
           
            keyName = info["Hard_ClearGold"].ToString();
            add.Hard_ClearGold = int.Parse(keyName);
            
            keyName = info["Hard_RewardIndex"].ToString();
            add.Hard_RewardIndex = int.Parse(keyName);

            keyName = info["Hard_FirstRewardIndex"].ToString();
            add.Hard_FirstRewardIndex = int.Parse(keyName);
            // 난이도 어려움

            keyName = info["MasterSkillPoint"].ToString();
            add.MasterSkillPoint = int.Parse(keyName);                        

            // i - 1 turns row positions 1, 2, 3 into keys 0, 1, 2, the range that GetDungeon and
            // the other lookups iterate.
            DungeonInfos.Add(i - 1, add);
        }
    }
}
