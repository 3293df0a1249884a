using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class EffectData
{    
    public struct EffectInfo
    {
        public int Index;
        public string EffectName;
        public int keyPoint;
        public string Desc;
        /// <summary>
        /// Sets defaults of -1 and a keyPoint of 1. EffectDataTable does not call it and writes
        /// every field itself.
        /// </summary>
        public void Init()
        {
            Index = -1;
            EffectName = "-1";
            Desc = "-1";
            keyPoint = 1;
        }
    }
    static EffectData i;
    public IDictionary<int, EffectInfo> EffectInfos = new SortedDictionary<int, EffectInfo>();
    public static string szData = string.Empty;
    #region static EffectData I
    public static EffectData I
    {
        get
        {
            if (i == null)
            {
                i = new EffectData();
                ArrayList pData = XMLMiniParser.ParseString(szData, EUtil.DataType.EffectData);
                i.EffectDataTable(pData);
				szData = string.Empty;
            }
            return i;
        }
    }
    #endregion
    #region Delete
    public static void Delete()
    {
        if (i != null)
        {
            i.EffectInfos = null;
            i = null;
            System.GC.Collect();
        }
    }
    #endregion
    /// <summary>
    /// Searches values in row order by the Index column, since the keys are row positions. Returns
    /// null when no row matches.
    /// </summary>
    public EffectInfo? GetEffect(int Index)
    {
        foreach (EffectInfo val in EffectInfos.Values)
        {
            if (val.Index == Index)
                return val;
        }
        return null;
    }
    #region EffectDataTable
    public void EffectDataTable(ArrayList pData)
    {
        for (int i = 1; i < pData.Count; i++)
        {
            EffectInfo q = new EffectInfo();
            Hashtable hash = (Hashtable)pData[i];
            string str = hash["Index"].ToString();
            q.Index = int.Parse(str);
            q.EffectName = hash["EffectName"].ToString();
            str = hash["keyPoint"].ToString();
            q.keyPoint = int.Parse(str);
            q.Desc = hash["Desc"].ToString();
            // Stored under row position i, so repeated Index values do not collide.
            EffectInfos.Add(i, q);
        }
    }
    #endregion
}
