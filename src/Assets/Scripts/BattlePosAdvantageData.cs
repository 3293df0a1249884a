using System;
using System.Collections;
using System.Collections.Generic;

// 팀 안의 자리(0 ~ 3)별 능력치 보너스와 공격받을 비중
public class BattlePosAdvantageData
{
    static private BattlePosAdvantageData i;

    public struct AdvantageInfo
    {
        public int Position;
        public float DamageBonus;
        public float DefenceBonus;
        public float StaminaBonus;
        public int BeAttacked;
    }

    public IDictionary<int, AdvantageInfo> AdvantageInfos = new SortedDictionary<int, AdvantageInfo>();

    public static string szData = string.Empty;
    public static BattlePosAdvantageData I
    {
        get
        {
            // Lazy load: the parser's list goes to AdvantageDataTable, and szData is then cleared
            // to release the text.
            if (i == null) { i = new BattlePosAdvantageData(); ArrayList A = XMLMiniParser.ParseString(szData, EUtil.DataType.BattlePosAdvantageData); i.AdvantageDataTable(A); szData = string.Empty; }
            return i;
        }
    }

    public static void Delete()
    {
        if (i != null)
        {
            i.AdvantageInfos = null;
            i = null;
            GC.Collect();
        }
    }

    /// <summary>
    /// Nullable result: a Position missing from the table gives null instead of throwing.
    /// </summary>
    public AdvantageInfo? GetPosAdvantageInfosInfo(int Position)
    {
        if (AdvantageInfos.ContainsKey(Position))
        {
            return AdvantageInfos[Position];
        }
        return null;
    }

    // 슬롯 위치(0 ~ 11)는 팀 안의 자리로
    public int GetPosAdvantageBeAttacted(int Position)
    {
        // Slot 6 maps to 6 % 4 = 2. A negative slot gives a negative remainder, and a missing key
        // makes the indexer throw KeyNotFoundException.
        return AdvantageInfos[Position % 4].BeAttacked;
    }

    public void AdvantageDataTable(ArrayList pData)
    {
        // Starts at 1, so the first entry of the parsed list is never read as a row.
        for (int i = 1; i < pData.Count; i++)
        {
            AdvantageInfo add = new AdvantageInfo();
            Hashtable info = (Hashtable)pData[i];

            add.Position = int.Parse(info["Position"].ToString());
            // InvariantCulture parses "0.5" the same way whatever the device's locale is.
            add.DamageBonus = float.Parse(info["DamageBonus"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            add.DefenceBonus = float.Parse(info["DefenceBonus"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            add.StaminaBonus = float.Parse(info["StaminaBonus"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            add.BeAttacked = int.Parse(info["BeAttacked"].ToString());

            // Add throws ArgumentException if two rows share a Position.
            AdvantageInfos.Add(add.Position, add);
        }
    }
}
