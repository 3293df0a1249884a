using System;
using System.Collections;
using System.Collections.Generic;

public class TutorialData
{
    // fields
    private static TutorialData i;
    /// <summary>
    /// Keyed by row position in the parsed data, not by the Index column.
    /// </summary>
    public IDictionary<int, TutorialInfo> TutorialInfos = new SortedDictionary<int, TutorialInfo>();
    public static string szData = string.Empty;

    public struct TutorialInfo
    {
        public int Index;

        public EUtil.TutorialIndex tIndex;

        public EUtil.TutorialType type;

        public int Dialog;

        public void Init()
        {
            Index = 0;
            tIndex = EUtil.TutorialIndex.None;
            type = EUtil.TutorialType.None;
            Dialog = 0;
        }
    }

    public static TutorialData I
    {
        get
        {
            
            if (i == null)
            {
                i = new TutorialData();
                ArrayList _data = new ArrayList();
                
                _data = XMLMiniParser.ParseString(szData, EUtil.DataType.TutorialData);
                i.TutorialDataTable(_data);
                
                szData = string.Empty;
            }

            return i;
        }
    }

    public static void Delete()
    {
        if (i != null)
        {
            i.TutorialInfos.Clear();
            i.TutorialInfos = null;
            i = null;
            GC.Collect();
        }
    }

    /// <summary>
    /// Linear scan in key order; returns the first row whose Index matches, or null when none does.
    /// </summary>
    public TutorialData.TutorialInfo? GetTutorial(int Index)
    {
        foreach (TutorialInfo info in TutorialInfos.Values)
        {
            if (info.Index == Index)
            {
                return info;
            }
        }
        return null;
    }

    // methods
    public void TutorialDataTable(ArrayList pData)
    {

        // Starts at 1, so entry 0 of the parsed list is never read as a tutorial row.
        for (int index = 1; index < pData.Count; ++index)
        {
            TutorialInfo info = new TutorialInfo();
            Hashtable table = (Hashtable)pData[index];
            string sValue = table["Index"].ToString();
            info.Index = int.Parse(sValue);
            sValue = table["type"].ToString();
            int itype = int.Parse(sValue);
            // 0 means Dialog; any other number means Function.
            if (itype == 0)
            {
                info.type = EUtil.TutorialType.Dialog;	
            }
            else
            {
                info.type = EUtil.TutorialType.Function;
            }
            
            sValue = table["Dialog"].ToString();
            info.Dialog = int.Parse(sValue);

            sValue = table["Number"].ToString();
            info.tIndex = (EUtil.TutorialIndex)int.Parse(sValue);
            // Add throws on a repeated key, so filling the same instance twice fails.
            TutorialInfos.Add(index, info);
        }

    }
}
