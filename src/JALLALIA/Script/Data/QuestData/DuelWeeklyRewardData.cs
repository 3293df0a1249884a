using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class DuelWeeklyRewardData {
    public struct DuelWeeklyRewardInfo
    {
        public int Grade;
        public float Range1;
        public float Range2;
        public int RewardIndex;
    }

    static DuelWeeklyRewardData i;
    /// <summary>
    /// Rows whose Grade is below 13, in file order.
    /// </summary>
    public List<DuelWeeklyRewardInfo> rankData = new List<DuelWeeklyRewardInfo>();
    /// <summary>
    /// Rows whose Grade is 13 or above, in file order.
    /// </summary>
    public List<DuelWeeklyRewardInfo> percentRankData = new List<DuelWeeklyRewardInfo>();
    public static string szData = string.Empty;
    #region static DuelWeeklyRewardData I
    public static DuelWeeklyRewardData I
    {
        get
        {
            if (i == null)
            {
                i = new DuelWeeklyRewardData();
                ArrayList pData = XMLMiniParser.ParseString(szData, EUtil.DataType.DuealWeeklyRewardData);
                i.DuelWeeklyRewardDataTable(pData);
				szData = string.Empty;
            }
            return i;
        }
    }
    #endregion
    /// <summary>
    /// Because the table build puts grades below 13 only in rankData, a call with 12 is answered by
    /// the first loop and a call with 13 reaches the second. In each list, the first matching row
    /// in file order is returned.
    /// </summary>
    public DuelWeeklyRewardInfo? GetDuelWeeklyRewardInfo(int grade) {
        for (int i = 0; i < rankData.Count; i++) {
            if (rankData[i].Grade == grade) {  
                return rankData[i];
            }
        }
        for (int i = 0; i < percentRankData.Count; i++) {
            if (percentRankData[i].Grade == grade) {
                return percentRankData[i];
            }
        }
        return null;
    }
    #region DuelWeeklyRewardDataTable
    public void DuelWeeklyRewardDataTable(ArrayList pData)
    {
        for (int i = 1; i < pData.Count; i++)
        {
            DuelWeeklyRewardInfo q = new DuelWeeklyRewardInfo();
            Hashtable hash = (Hashtable)pData[i];
            q.Grade = int.Parse(hash["ResultGrade"].ToString());
            // Both range columns parse with InvariantCulture, so decimal points are read the same
            // way on every locale.
            q.Range1 = float.Parse(hash["ConditionValue1"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            q.Range2 = float.Parse(hash["ConditionValue2"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            q.RewardIndex = int.Parse(hash["RewardIndex"].ToString());
            // For example, ResultGrade 12 goes to rankData and ResultGrade 13 goes to
            // percentRankData.
            if (q.Grade < 13) {
                rankData.Add(q);
            } else {
                percentRankData.Add(q);
            }
        }
    }
    #endregion
}
