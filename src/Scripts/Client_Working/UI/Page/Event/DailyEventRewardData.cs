using System;
using System.Collections;
using System.Collections.Generic;

// 출석 이벤트 날짜(행 순서 0 ~ 27)별 보상
public class DailyEventRewardData
{
    static private DailyEventRewardData i;

    public IDictionary<int, UserManager.RewardItem> RewardItems = new SortedDictionary<int, UserManager.RewardItem>();

    public static string szData = string.Empty;
    public static DailyEventRewardData I
    {
        get
        {
            if (i == null) { i = new DailyEventRewardData(); ArrayList A = XMLMiniParser.ParseString(szData, EUtil.DataType.DailyEventRewardData); i.RewardDataTable(A); szData = string.Empty; }
            return i;
        }
    }

    public UserManager.RewardItem GetRewardItem(int Index)
    {
        // An index with no row throws KeyNotFoundException.
        return RewardItems[Index];
    }

    public void RewardDataTable(ArrayList pData)
    {
        // Row 0 of the parsed list is skipped, so row 1 becomes key 0 and row 2 becomes key 1.
        for (int i = 1; i < pData.Count; i++)
        {
            Hashtable info = (Hashtable)pData[i];

            EUtil.RewardType rType = (EUtil.RewardType)int.Parse(info["RewardType"].ToString());
            int SubIndex = int.Parse(info["SubIndex"].ToString());
            int Value = int.Parse(info["Value"].ToString());

            RewardItems.Add(i - 1, new UserManager.RewardItem(rType, SubIndex, Value, EUtil.RewardReceiveType.None));
        }
    }
}
