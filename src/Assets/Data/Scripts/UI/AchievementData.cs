using System;
using System.Collections;
using System.Collections.Generic;

public class AchievementData
{
    static private AchievementData i;

    public enum Type
    {
        NORMAL,
        ALLCLEAR,   // 분류의 나머지를 모두 깨면 받는 과제
    }

    public struct AchievementInfo
    {
        public int Index;
        public EUtil.AssignCategory Category;
        public Type Type;
        public string Name;
        public string Desc;
        public int MaxCount;
        public int RewardIndex;

        // 서버에서 받는 진행 상태
        public int Count;
        public bool IsReward;
    }

    /// <summary>
    /// A SortedDictionary yields Values in ascending Index order, so GetAchievementList and
    /// IsHaveAchievementReward walk entries in that order.
    /// </summary>
    public IDictionary<int, AchievementInfo> AchievementInfos = new SortedDictionary<int, AchievementInfo>();

    public static string szData = string.Empty;
    public static AchievementData I
    {
        get
        {
            if (i == null) { i = new AchievementData(); ArrayList A = XMLMiniParser.ParseString(szData, EUtil.DataType.AchievementData); i.AchievementDataTable(A); szData = string.Empty; }
            return i;
        }
    }

    public static void Delete()
    {
        if (i != null)
        {
            i.AchievementInfos = null;
            i = null;
            GC.Collect();
        }
    }

    public AchievementInfo? GetAchievementInfo(int Index)
    {
        // An unknown Index gives null instead of throwing; a found entry is returned as a copy.
        if (AchievementInfos.ContainsKey(Index))
        {
            return AchievementInfos[Index];
        }
        return null;
    }

    public List<AchievementInfo> GetAchievementList(EUtil.AssignCategory category)
    {
        List<AchievementInfo> list = new List<AchievementInfo>();
        foreach (AchievementInfo info in AchievementInfos.Values)
        {
            if (info.Category == category)
            {
                list.Add(info);
            }
        }
        return list;
    }

    // 분류의 진행 상태를 처음으로 (일/주/월 초기화)
    public void Init(EUtil.AssignCategory category)
    {
        // The list holds copies taken before the loop, so writing back into the dictionary while
        // looping over them is allowed; each entry is reset and stored again under its Index.
        foreach (AchievementInfo info in GetAchievementList(category))
        {
            AchievementInfo add = info;
            add.Count = 0;
            add.IsReward = false;
            AchievementInfos[info.Index] = add;
        }
    }

    // 진행 상태 갱신, 이번에 목표에 닿았으면 true
    public bool SetAchievementInfo(int Index, int count, bool isReward)
    {
        if (!AchievementInfos.ContainsKey(Index))
        {
            return false;
        }
        AchievementInfo info = AchievementInfos[Index];
        // Success is only the crossing of the goal. With MaxCount 10 and stored Count 8, a count
        // of 12 returns true and stores 10; sending 12 again returns false because 10 is not below
        // 10.
        bool isSuccess = info.Count < info.MaxCount && count >= info.MaxCount;
        info.Count = Math.Min(count, info.MaxCount);
        info.IsReward = isReward;
        AchievementInfos[Index] = info;
        return isSuccess;
    }

    public void SetAchievementInfo(int Index, bool isReward)
    {
        // Unlike the three-argument overload, an unknown Index throws KeyNotFoundException here.
        AchievementInfo info = AchievementInfos[Index];
        info.IsReward = isReward;
        AchievementInfos[Index] = info;
    }

    // 받을 보상이 남았는지
    public bool IsHaveAchievementReward()
    {
        foreach (AchievementInfo info in AchievementInfos.Values)
        {
            // Equality marks completion because the progress setter clamps Count at MaxCount.
            if (info.Count == info.MaxCount && !info.IsReward)
            {
                return true;
            }
        }
        return false;
    }

    public void AchievementDataTable(ArrayList pData)
    {
        // Row 0 of the parsed list is skipped; each later row is a Hashtable of column values read
        // through ToString and int.Parse, so a missing or non-numeric column throws.
        for (int i = 1; i < pData.Count; i++)
        {
            AchievementInfo add = new AchievementInfo();
            Hashtable info = (Hashtable)pData[i];

            add.Index = int.Parse(info["Index"].ToString());
            add.Category = (EUtil.AssignCategory)int.Parse(info["Category"].ToString());
            add.Type = (Type)int.Parse(info["Type"].ToString());
            add.Name = info["Name"].ToString();
            add.Desc = info["Desc"].ToString();
            add.MaxCount = int.Parse(info["MaxCount"].ToString());
            add.RewardIndex = int.Parse(info["RewardIndex"].ToString());

            // Add throws on a repeated Index; Count and IsReward start at 0 and false until the
            // server sets them.
            AchievementInfos.Add(add.Index, add);
        }
    }
}
