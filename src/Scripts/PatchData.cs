/*
 * Holds a static map from file name to an integer version, filled by ReadDataTable and queried by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Collections;


public static class PatchData
{ // 다음 버젼 체크 하는 새로운 디비

    static public IDictionary<string, int> PatchInfos = new SortedDictionary<string, int>();

    public static void Delete()
    {
        if (PatchInfos != null)
        {
            PatchInfos.Clear();
            PatchInfos = null;
        }
    }


    /// <summary>
    /// Returns -1 when no key equals sz; the comparison is ordinal and case-sensitive.
    /// </summary>
    public static int GetPatchInfo(string sz)
    {
        foreach (string val in PatchInfos.Keys)
        {
            if (val.Equals(sz))
            {
                return PatchInfos[val];
            }
        }

        return -1;
    }

    public static int GetPatchTotalCount()
    {
        return PatchInfos.Count;
    }

    // 서버에서 받아온것 셋팅해줌.

    public static void ReadDataTable(ArrayList pData)
    {
        // Skips pData[0]. A repeated file name makes Add throw, and after Delete the null map
        // makes this loop throw.
        for (int cnt = 1; cnt < pData.Count; cnt++)
        {
            Hashtable info = (Hashtable)pData[cnt];

            string file = info["file"].ToString();

            string version = info["version"].ToString();
            int address = int.Parse(version);
            PatchInfos.Add(file, address);
        }
    }
}
