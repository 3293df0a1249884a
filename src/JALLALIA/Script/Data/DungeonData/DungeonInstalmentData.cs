using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


// 회차별 능력치 보정 데이터
public class DungeonInstalmentData
{
    public struct DungeonInstalmentInfo
    {
        public int Instalment;
        public int RevisionHP;
        public int RevisionAtk;
        public int RevisionDef;
        public float RevisionCritDmg;
    }

    static DungeonInstalmentData i;
    /// <summary>
    /// Keyed by row position from 1; the Instalment value lives only inside each entry.
    /// </summary>
    public IDictionary<int, DungeonInstalmentInfo> DungeonInstalmentInfos = new SortedDictionary<int, DungeonInstalmentInfo>();

    public static string szData = string.Empty;
    #region static DungeonInstalmentData I
    public static DungeonInstalmentData I
    {
        get
        {
            if (i == null)
            {
                i = new DungeonInstalmentData();
                ArrayList pData = XMLMiniParser.ParseString(szData, EUtil.DataType.DungeonInstalmentData);
                i.DungeonInstalmentDataTable(pData);
				szData = string.Empty;
            }
            return i;
        }
    }
    #endregion
    #region Delete
    public void Delete()
    {
        DungeonInstalmentInfos.Clear();
        DungeonInstalmentInfos = null;
        GC.Collect();
    }
    #endregion
    //회차 정보 리턴
    public DungeonInstalmentInfo? GetDungeonInstalmentData(int Index)
    {
        foreach (DungeonInstalmentInfo dh in DungeonInstalmentInfos.Values)
        {
            if (dh.Instalment == Index)
            {
                return dh;
            }
        }
        return null;
    }
    #region DungeonInstalmentDataTable
    // 회차 테이블 생성 
    public void DungeonInstalmentDataTable(ArrayList pData)
    {
        // Skips the first parsed entry. Every column is required, since a missing one makes
        // ToString throw on null and a malformed number makes Parse throw.
        for (int i = 1; i < pData.Count; i++)
        {
            DungeonInstalmentInfo q = new DungeonInstalmentInfo();
            Hashtable hash = (Hashtable)pData[i];
            q.Instalment = int.Parse(hash["Instalment"].ToString());
            q.RevisionHP = int.Parse(hash["RevisionHP"].ToString());
            q.RevisionAtk = int.Parse(hash["RevisionAtk"].ToString());
            q.RevisionDef = int.Parse(hash["RevisionDef"].ToString());
            // Parsed with InvariantCulture, so a decimal point is read the same way on every
            // locale.
            q.RevisionCritDmg = float.Parse(hash["RevisionCritDmg"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            DungeonInstalmentInfos.Add(i, q);
        }
    }
    #endregion
}
