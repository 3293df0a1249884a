using System;
using System.Collections;
using System.Collections.Generic;

public class UserLevelupData
{
    public struct UserLevelupInfo
    {
        public int Index;

        public int UserLevel;

        public float RequireEXP;

        public int TotalActionPoint;

        public int TeamCost;
        
        public void Init()
        {
            Index = 0;
            UserLevel = 0;
            RequireEXP = 0;
            TotalActionPoint = 0;
            TeamCost = 0;
        }
    }
    // 읽어들일 데이터 이니셜라이즈
    private static UserLevelupData i;
    /// <summary>
    /// Keys are parsed row positions starting at 1, not the Index or UserLevel columns.
    /// </summary>
    public IDictionary<int, UserLevelupInfo> UserLevelupInfos = new SortedDictionary<int, UserLevelupInfo>();
    public static string szData = string.Empty;
    public static UserLevelupData I
    {
        get
        {
            if (i == null)
            {
                i = new UserLevelupData();

                ArrayList _data = new ArrayList();

                _data = XMLMiniParser.ParseString(szData, EUtil.DataType.User_LevelUpEXPData);
                i.LevelupDataTable(_data);

                szData = string.Empty;
            }

            return i;
        }
    }
    public static void Delete()
    {
        if (i != null)
        {
            i.UserLevelupInfos = null;
            i = null;
            GC.Collect();
        }
    }
    /// <summary>
    /// Matches on UserLevel, not Index, returning the first hit in key order or null.
    /// </summary>
    public UserLevelupData.UserLevelupInfo? GetUserLeveupData(int tLevel)
    {
        foreach (UserLevelupInfo info in UserLevelupInfos.Values)
        {
            if (info.UserLevel == tLevel)
            {
                return info;
            }
        }
        return null;
    }
    public void LevelupDataTable(ArrayList pData)
    {
        // Entry 0 of the parsed list is skipped.
        for (int i = 1; i < pData.Count; i++)
        {
            UserLevelupInfo info = new UserLevelupInfo();
            Hashtable table = (Hashtable)pData[i];
            string sValue = table["Index"].ToString();
            info.Index = int.Parse(sValue);
            sValue = table["UserLevel"].ToString();
            info.UserLevel = int.Parse(sValue);
            sValue = table["RequireEXP"].ToString();
            // Invariant culture keeps a value such as 1.5 parsing the same whatever the device
            // locale.
            info.RequireEXP = float.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);
            sValue = table["TotalActionPoint"].ToString();
            info.TotalActionPoint = int.Parse(sValue);
            sValue = table["TeamCost"].ToString();
            info.TeamCost = int.Parse(sValue);
            UserLevelupInfos.Add(i, info);

        }
    }
    
}
