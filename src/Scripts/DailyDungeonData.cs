using System;
using System.Collections;
using System.Collections.Generic;

public class DailyDungeonData
{
    static private DailyDungeonData i;

    public struct DungeonInfo
    {
        public int Index;   // 요일 던전 Index
        public string Symbol;

        // 난이도 쉬움
        public string Easy_Mapimage;
        public int Easy_MapIndex;

        // 난이도 보통
        public string Normal_Mapimage;
        public int Normal_MapIndex;

        // 난이도 어려움
        public string Hard_Mapimage;
        public int Hard_MapIndex;
    }

    public IDictionary<int, DungeonInfo> DungeonInfos = new SortedDictionary<int, DungeonInfo>();

    public static string szData = string.Empty;
    public static DailyDungeonData I
    {
        get
        {
            if (i == null) { i = new DailyDungeonData(); ArrayList A = XMLMiniParser.ParseString(szData, EUtil.DataType.DailyDungeonData); i.DungeonDataTable(A); szData = string.Empty; }
            return i;
        }
    }

    public static void Delete()
    {
        if (i != null)
        {
            i.DungeonInfos = null;
            i = null;
            // Forces a collection after the table's references are dropped.
            GC.Collect();
        }
    }

    /// <summary>
    /// Walks keys 0 to Count-1 in order and returns the first entry whose Index matches, or null;
    /// this works because DungeonDataTable adds keys contiguously from 0.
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

    public void DungeonDataTable(ArrayList pData) {
        // Row 0 is skipped and row i is stored under key i - 1, so a data row with Index 7 in the
        // third row is found through key 1.
        for (int i = 1; i < pData.Count; i++) {
            DungeonInfo add = new DungeonInfo();
            Hashtable info = (Hashtable)pData[i];

            add.Index = int.Parse(info["Index"].ToString());
            add.Symbol = info["Symbol"].ToString();

            add.Easy_Mapimage = info["Easy_Mapimage"].ToString();
            add.Easy_MapIndex = int.Parse(info["Easy_MapIndex"].ToString());

            add.Normal_Mapimage = info["Normal_Mapimage"].ToString();
            add.Normal_MapIndex = int.Parse(info["Normal_MapIndex"].ToString());

            add.Hard_Mapimage = info["Hard_Mapimage"].ToString();
            add.Hard_MapIndex = int.Parse(info["Hard_MapIndex"].ToString());

            DungeonInfos.Add(i - 1, add);
        }
    }
}
