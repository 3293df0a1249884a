using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DungeonHelpItemData
{
    public struct DungeonHelpItemInfo
    {
        public int Index;
        public EUtil.AttributeType aType;
        public float Value;
        public int Price;
        public string Name;      
        public string Desc;
    }

    static DungeonHelpItemData i;
    /// <summary>
    /// Keys are row positions starting at 1, not item Index values.
    /// </summary>
    public IDictionary<int, DungeonHelpItemInfo> DungeonHelpItemInfos= new SortedDictionary<int, DungeonHelpItemInfo>();

    public static string szData = string.Empty;
    #region static DungeonHelpItemData I
    public static DungeonHelpItemData I
    {
        get
        {
            if (i == null)
            {
                i = new DungeonHelpItemData();
                ArrayList pData = XMLMiniParser.ParseString(szData, EUtil.DataType.BattleDungeonHelpItem);
                i.DungeonHelpItemDataTable(pData);
				szData = string.Empty;
            }
            return i;
        }
    }
    #endregion
    #region Delete
    public void Delete()
    {
        DungeonHelpItemInfos.Clear();
        DungeonHelpItemInfos = null;
        GC.Collect();
    }
    #endregion
    //도움 아이템 정보 리턴
    public DungeonHelpItemInfo? GetDungeonHelpItem(int Index)
    {
        foreach (DungeonHelpItemInfo dh in DungeonHelpItemInfos.Values)
        {
            if (dh.Index == Index) {
                return dh;
            }
        }
        return null;
    }
    #region DungeonHelpItemDataTable
    // 도움 아이템 테이블 생성 
    public void DungeonHelpItemDataTable(ArrayList pData)
    {
        // Skips the first parsed entry. Every column must be present, because a missing one makes
        // ToString throw on null.
        for (int i = 1; i < pData.Count; i++)
        {
            DungeonHelpItemInfo q = new DungeonHelpItemInfo();
            Hashtable hash = (Hashtable)pData[i];
            string str = hash["Index"].ToString();
            q.Index = int.Parse(str);
            str = hash["AttributeType"].ToString();
            // The integer is cast straight to the enum, so a number with no named member still
            // produces a value without error.
            q.aType =(EUtil.AttributeType)(int.Parse(str));
            str = hash["Values"].ToString();
            // InvariantCulture makes "1.5" parse as one and a half, whatever the device locale.
            q.Value = float.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
            str = hash["Price"].ToString();
            q.Price = int.Parse(str);
            str = hash["BattleHelpName"].ToString();
            q.Name = str;
            str = hash["BattleHelpDesc"].ToString();
            q.Desc = str;
            // Keyed by i, so two rows with the same Index both stay in the table without a
            // duplicate-key error.
            DungeonHelpItemInfos.Add(i, q);
        }
    }
    #endregion
}
