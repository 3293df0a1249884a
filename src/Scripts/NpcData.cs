/*
 * Loads NPC rows from szData into a lazily created shared instance on the first read of I, keying
 * each NpcInfo by its 1-based row position and then emptying szData. GetNpc finds a record by
 * Index with a linear scan.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NpcData
{

    static NpcData i;
    public struct NpcInfo
    {
        public int Index;
        public string Name;
        public int MasterIndex;

        public void Init()
        {
            Index = -1;
            Name = "-1";
            MasterIndex = -1;
        }
    }

    public IDictionary<int, NpcInfo> NpcInfos = new SortedDictionary<int, NpcInfo>();

    public NpcData()
    {

    }

    public static string szData = string.Empty;
    public static NpcData I
    {
        get
        {
            if (i == null) { i = new NpcData(); ArrayList A = XMLMiniParser.ParseString(szData, EUtil.DataType.NpcData); i.NpcDataTable(A); szData = string.Empty; }
            return i;
        }
    }

    /// <summary>
    /// An instance method: it drops the shared instance, then clears and nulls this object's table.
    /// </summary>
    public void Delete()
    {
        i = null;
        NpcInfos.Clear();
        NpcInfos = null;
        System.GC.Collect();
    }

    public NpcInfo? GetNpc(int NpcIndex)
    {
        foreach (NpcInfo val in NpcInfos.Values)
        {
            if (val.Index == NpcIndex)
            {
                return val;
            }
        }
        return null;
    }

    public void NpcDataTable(ArrayList pData)
    {
        // Row 0 is skipped. Keys are row positions, so duplicate Index values are both kept, and
        // GetNpc returns the earlier one.
        for (int i = 1; i < pData.Count; i++)
        {
            NpcInfo add;
            add = new NpcInfo();
            Hashtable info = (Hashtable)pData[i];

            string keyName = info["Index"].ToString();
            add.Index = int.Parse(keyName);

            keyName = info["Name"].ToString();
            add.Name = keyName;

            keyName = info["MasterIndex"].ToString();
            add.MasterIndex = int.Parse(keyName);

            NpcInfos.Add(i, add);
        }
    }
}
