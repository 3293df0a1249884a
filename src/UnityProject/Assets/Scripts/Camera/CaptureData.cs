using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

// 등급별 포획 확률 : Base + (1 - HP비율)^3 * Coefficient, 최대 Max
public class CaptureData
{
    static private CaptureData i;

    public struct CaptureInfo
    {
        public int Rating;
        public float Base;
        public float Coefficient;
        public float Max;
    }

    public IDictionary<int, CaptureInfo> CaptureInfos = new SortedDictionary<int, CaptureInfo>();

    public static string szData = string.Empty;
    public static CaptureData I
    {
        get
        {
            // Parses only once. Later reads return the cached table even if szData has changed.
            if (i == null) { i = new CaptureData(); ArrayList A = XMLMiniParser.ParseString(szData, EUtil.DataType.CaptureData); i.CaptureDataTable(A); szData = string.Empty; }
            return i;
        }
    }

    public static void Delete()
    {
        if (i != null)
        {
            i.CaptureInfos = null;
            i = null;
            GC.Collect();
        }
    }

    /// <summary>
    /// Returns null for a Rating that is not in the table, so callers need to check HasValue.
    /// </summary>
    public CaptureInfo? GetRating(int Rating)
    {
        if (CaptureInfos.ContainsKey(Rating))
        {
            return CaptureInfos[Rating];
        }
        return null;
    }

    public void CaptureDataTable(ArrayList pData)
    {
        // Index 0 of the parsed list is skipped. Rows start at 1.
        for (int i = 1; i < pData.Count; i++)
        {
            CaptureInfo add = new CaptureInfo();
            Hashtable info = (Hashtable)pData[i];

            add.Rating = int.Parse(info["Rating"].ToString());
            // InvariantCulture keeps decimal points parsing the same on every device locale.
            add.Base = float.Parse(info["Base"].ToString(), CultureInfo.InvariantCulture);
            add.Coefficient = float.Parse(info["Coefficient"].ToString(), CultureInfo.InvariantCulture);
            add.Max = float.Parse(info["Max"].ToString(), CultureInfo.InvariantCulture);

            // A duplicate Rating throws ArgumentException from Add.
            CaptureInfos.Add(add.Rating, add);
        }
    }
}
