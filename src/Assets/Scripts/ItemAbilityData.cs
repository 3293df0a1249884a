using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// csv들을 가지고 있는 singletonclass
public class ItemAbilityData
{
    public struct AbilityInfo
    {
        public int AbilityIndex;                    // 행번호 (자주 쓰이지는 않음)
        public int Index;                           // 최초 성능 부여 인덱스
        public int Rarity;                          // 획득 확률(1순위: ~10000 > 2순위: ~8000 > 3순위: ~6000 ...)
        public EUtil.ItemAbility StatCategory;      // 성능 타입
        public float AddValue;                      // 추가값
        public EUtil.ItemAddType AddType;           // 추가 방식

        public void Init()
        {
            AbilityIndex = 0;
            Index = 0;
            Rarity = 0;
            StatCategory = EUtil.ItemAbility.HP;
            AddValue = 0.0f;
            AddType = EUtil.ItemAddType.Plus;
        }
    };

    ////////////////////////////////////////////////////////////////////////////////////

    // int key = AbilityInfo의 AbilityIndex
    public IDictionary<int, AbilityInfo> AbilityInfos = new SortedDictionary<int, AbilityInfo>();

    ////////////////////////////////////////////////////////////////////////////////////
    #region private/public

    private static ItemAbilityData i;

    public static string szData = string.Empty;
    public static ItemAbilityData I
    {
        get
        {
            if (i == null)
            {
                i = new ItemAbilityData();
                ArrayList pData = XMLMiniParser.ParseString(szData, EUtil.DataType.ItemAbilityData);
                i.AbilityDataTable(pData);
                szData = string.Empty;
            }
            return i;
        }
    }

    public void Delete()
    {
        i = null;
        AbilityInfos = null;

        GC.Collect();
    }

    #endregion

    #region Get

    /// <summary>
    /// Index로 값 얻기
    /// </summary>
    public AbilityInfo? GetAbility(int Index)
    {
        // Linear scan in ascending key order, so if two rows share an Index the one with the lower
        // row key wins; no match gives null.
        foreach (AbilityInfo info in AbilityInfos.Values)
        {
            if (info.Index == Index)
            {
                return info;
            }
        }
        return null;
    }

    #endregion

    // csv 파일에서 table 값들을 가지고 있는 List에 대입
    public void AbilityDataTable(ArrayList pData)
    {
        // i, 0행은 Column명이니 제외
        for (int i = 1; i < pData.Count; i++)
        {
            AbilityInfo temp;
            temp = new AbilityInfo();

            Hashtable ht = (Hashtable)pData[i];

            // Each parsed row is a Hashtable keyed by column name; a missing column makes the
            // lookup null so ToString throws, and non-numeric text makes int.Parse throw, stopping
            // the load part way.
            string value = ht["Index"].ToString();
            temp.Index = int.Parse(value);

            value = ht["Rarity"].ToString();
            temp.Rarity = int.Parse(value);

            value = ht["StatCategory"].ToString();
            temp.StatCategory = (EUtil.ItemAbility)(int.Parse(value));

            value = ht["AddValue"].ToString();
            // Invariant culture makes "1.5" parse as one and a half even on a device whose locale
            // uses a comma as decimal separator.
            temp.AddValue = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);

            value = ht["AddType"].ToString();
            temp.AddType = (EUtil.ItemAddType)(int.Parse(value));

            // The key is the row position, so the first data row gets key 1; this loader leaves
            // AbilityIndex at 0.
            AbilityInfos.Add(i, temp);
        }
    }
}
