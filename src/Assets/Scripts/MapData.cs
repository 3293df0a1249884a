using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// csv들을 가지고 있는 Singleton class
/// </summary>
public partial class MapData
{
    #region SUB STRUCTURE

    public struct MonsterSpawnInfo
    {
        public int Spawn_Index;
        public int Spawn_MonsterIndex;
        public int PlusHP_Spawn;
        public float PlusAttack_Spawn;
        public float PlusDefence_Spawn;
        public float PlusCriticalResist_Spawn;
        public int Spawn_MonsterLv;
        public bool isBoss;

        /// <summary>
        /// Sets the empty-slot defaults; the table loader does not call it, so the Boss record
        /// built with new keeps Spawn_Index 0 and isBoss false.
        /// </summary>
        public void Init()
        {
            Spawn_Index = -1;
            Spawn_MonsterIndex = -1;
            PlusHP_Spawn = 0;
            PlusAttack_Spawn = 0.0f;
            PlusDefence_Spawn = 0.0f;
            PlusCriticalResist_Spawn = 0.0f;
            Spawn_MonsterLv = 1;
            isBoss = false;
        }
    }

    public struct ZoneMobInfo
    {
        public int Index_D;
        public int Index_Z;
        public MonsterSpawnInfo Boss;
        public List<MonsterSpawnInfo> Monster;
    }

    #endregion

    #region INTERNAL VALUABLES

    /// <summary>
    /// Spawn columns are numbered 4 to 11 inclusive, giving eight slots per zone in every row.
    /// </summary>
    private const int StartSpawnIndex = 4;
    private const int EndSpawnIndex = 11;

    #endregion

    #region PROPERTIES

    private static MapData i;

    public static string szData = string.Empty;
    public static MapData I
    {
        get
        {
            if (i == null)
            {
                i = new MapData();
                ArrayList pData = XMLMiniParser.ParseString(szData, EUtil.DataType.Map);
                i.MapSettingDataTable(pData);
                szData = string.Empty;
            }
            return i;
        }
    }

    #endregion

    #region INTERNAL VALUABLES

    public IDictionary<int, ZoneMobInfo> ZoneInfos = new SortedDictionary<int, ZoneMobInfo>();
    /// <summary>
    /// Map index to zone count, filled only by LogZoneIndex during loading.
    /// </summary>
    private Dictionary<int, int> ZoneCounts = new Dictionary<int, int>();

    #endregion

    #region EXTERNAL METHOD

    public static void Delete()
    {
        if (i != null)
        {
            // Each zone's Monster list is emptied before the dictionary is dropped.
            foreach (ZoneMobInfo info in i.ZoneInfos.Values)
            {
                info.Monster.Clear();
            }
            i.ZoneInfos = null;
            i = null;
            GC.Collect();
        }
    }

    public int GetMapZoneCount(int MapIndex)
    {
        int count;
        // A map never seen leaves count at its default, so the result is 0.
        ZoneCounts.TryGetValue(MapIndex, out count);
        return count;
    }

    public ZoneMobInfo? GetZoneSetting(int MapIndex, int ZoneIndex)
    {
        // Linear scan in row order; the first row matching both indices wins, and no match gives
        // null.
        foreach (ZoneMobInfo info in ZoneInfos.Values)
        {
            if (info.Index_D == MapIndex && info.Index_Z == ZoneIndex)
                return info;
        }
        return null;
    }

    #endregion

    #region INTERNAL METHOD

    // 맵별 존 개수 기록 (Index_Z는 0부터)
    private void LogZoneIndex(int MapIndex, int ZoneIndex)
    {
        int count;
        ZoneCounts.TryGetValue(MapIndex, out count);
        // Keeps the highest Index_Z plus one, since zones count from 0: rows with zones 0, 2 and 1
        // give 3, and a map whose only zone is 5 still reports 6.
        if (ZoneIndex + 1 > count)
            ZoneCounts[MapIndex] = ZoneIndex + 1;
    }

    /// <summary>
    /// csv 파일에서 table 값들을 가지고 있는 List에 대입합니다.
    /// </summary>
    public void MapSettingDataTable(ArrayList pData)
    {
        // i, 0행은 Column명이니 제외
        for (int i = 1; i < pData.Count; i++)
        {
            ZoneMobInfo temp;
            temp = new ZoneMobInfo();

            MonsterSpawnInfo subTemp;
            subTemp = new MonsterSpawnInfo();

            Hashtable ht = (Hashtable)pData[i];

            string value = ht["Index_D"].ToString();
            temp.Index_D = int.Parse(value);

            value = ht["Index_Z"].ToString();
            LogZoneIndex(temp.Index_D, int.Parse(value));
            temp.Index_Z = int.Parse(value);

            // 보스 info
            temp.Boss = new MonsterSpawnInfo();

            value = ht["Spawn_BossMonsterIndex"].ToString();
            temp.Boss.Spawn_MonsterIndex = int.Parse(value);

            value = ht["PlusHP_SpawnBoss"].ToString();
            temp.Boss.PlusHP_Spawn = int.Parse(value);

            value = ht["PlusAttack_SpawnBoss"].ToString();
            temp.Boss.PlusAttack_Spawn = float.Parse(value, CultureInfo.InvariantCulture);

            value = ht["PlusDefence_SpawnBoss"].ToString();
            temp.Boss.PlusDefence_Spawn = float.Parse(value, CultureInfo.InvariantCulture);

            value = ht["PlusCriticalResist_SpawnBoss"].ToString();
            temp.Boss.PlusCriticalResist_Spawn = float.Parse(value, CultureInfo.InvariantCulture);

            value = ht["Spawn_BossMonsterLv"].ToString();
            temp.Boss.Spawn_MonsterLv = int.Parse(value);

            temp.Monster = new List<MonsterSpawnInfo>();

            // subTemp is a struct, so Add stores a copy and reusing it for the next slot leaves
            // earlier entries intact; isBoss is set in both branches so a previous slot's flag
            // never carries over.
            for (int j = StartSpawnIndex; j <= EndSpawnIndex; j++)
            {
                subTemp.Spawn_MonsterIndex = -1;
                subTemp.PlusHP_Spawn = -1;
                subTemp.PlusAttack_Spawn = -1;
                subTemp.PlusDefence_Spawn = -1;

                // Each column key is built by CFunc.SetString from a prefix and the slot number; a
                // missing column makes the lookup null and ToString throws, stopping the load.
                string subValue1 = ht[CFunc.SetString("Spawn_MonsterIndex_", j.ToString())].ToString();
                string subValue2 = ht[CFunc.SetString("PlusHP_Spawn_", j.ToString())].ToString();
                string subValue3 = ht[CFunc.SetString("PlusAttack_Spawn_", j.ToString())].ToString();
                string subValue4 = ht[CFunc.SetString("PlusDefence_Spawn_", j.ToString())].ToString();
                string subValue5 = ht[CFunc.SetString("PlusCriticalResist_", j.ToString())].ToString();
                string subValue6 = ht[CFunc.SetString("Spawn_MonsterLv_", j.ToString())].ToString();

                subTemp.Spawn_Index = j;
                subTemp.Spawn_MonsterIndex = int.Parse(subValue1);
                subTemp.PlusHP_Spawn = int.Parse(subValue2);
                subTemp.PlusAttack_Spawn = float.Parse(subValue3, CultureInfo.InvariantCulture);
                subTemp.PlusDefence_Spawn = float.Parse(subValue4, CultureInfo.InvariantCulture);
                subTemp.PlusCriticalResist_Spawn = float.Parse(subValue5, CultureInfo.InvariantCulture);
                subTemp.Spawn_MonsterLv = int.Parse(subValue6);


                // 보스를 몬스터tabel에서 찾아 스탯 부여
                if (temp.Boss.Spawn_MonsterIndex == subTemp.Spawn_MonsterIndex)
                {
                    subTemp.isBoss = true;
                    subTemp.Spawn_MonsterLv = temp.Boss.Spawn_MonsterLv;
                    subTemp.PlusHP_Spawn = temp.Boss.PlusHP_Spawn;
                    subTemp.PlusAttack_Spawn = temp.Boss.PlusAttack_Spawn;
                    subTemp.PlusDefence_Spawn = temp.Boss.PlusDefence_Spawn;
                    subTemp.PlusCriticalResist_Spawn = temp.Boss.PlusCriticalResist_Spawn;
                }
                else
                {
                    subTemp.isBoss = false;
                }

                temp.Monster.Add(subTemp);
            }

            // Keyed by row position starting at 1, not by map or zone, which is why GetZoneSetting
            // scans the values.
            ZoneInfos.Add(i, temp);
        }
    }
    #endregion // INTERNAL METHOD
}
