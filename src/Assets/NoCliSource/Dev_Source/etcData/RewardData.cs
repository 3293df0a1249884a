using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardData
{
    private static RewardData i;
    public static RewardData I
    {
        get
        {
            if (i == null)
            {
                i = new RewardData();
                var pReadText = XMLMiniParser.ParseString(szData, EUtil.DataType.RewardData);
                i.RewardDataTable(pReadText);

                szData = string.Empty;
            }

            return i;
        }
    }

    public static string szData = string.Empty;
    public IDictionary<int, RewardInfo> RewardInfos = new SortedDictionary<int, RewardInfo>();

    public struct PrizeData
    {
        public EUtil.RewardType Type;
        public int SubIndex;
        public int Value;

        /// <summary>
        /// A slot counts as empty only by its Type. SubIndex and Value are ignored.
        /// </summary>
        public bool IsEmpty()
        {
            return Type == EUtil.RewardType.None;
        }
    }

    public struct RewardInfo
    {
        public int Index;             //<INT>,<PK,NOT_NULL>
        public EUtil.RewardUsedPlace UsedPlace;        //<CHAR>

        public PrizeData[] PrizeDatas;

        public void Init()
        {
            // Must run before the slots are written, because new RewardInfo() leaves PrizeDatas
            // null. The array always has exactly 4 slots.
            PrizeDatas = new PrizeData[4];
        }
    }

    public RewardInfo? GetRewardInfo(int RewardIndex)
    {
        if (RewardInfos.ContainsKey(RewardIndex))
        {
            // A direct key lookup works here because RewardDataTable keys rows by their Index
            // column.
            return RewardInfos[RewardIndex];
        }

        return null;
    }

    //
    // 여기서부터는 TSV 읽는 함수
    //
    public void RewardDataTable(ArrayList pData)
    {
        for (int iCnt = 1; iCnt < pData.Count; iCnt++)
        {
            RewardInfo pInfo = new RewardInfo();
            // Allocates PrizeDatas, which the loop below writes into.
            pInfo.Init();

            Hashtable hTable = (Hashtable)pData[iCnt];

            string sData = hTable["Index"].ToString();
            pInfo.Index = int.Parse(sData);

            sData = hTable["UsedPlace"].ToString();
            pInfo.UsedPlace = (EUtil.RewardUsedPlace)(int.Parse(sData));

            // Reads column names built from the slot number. For example, i = 2 reads
            // "Prize2_Type", "Prize2_SubIndex" and "Prize2_Values".
            for (int i = 0; i < 4; i++)
            {
                string sName = string.Format("Prize{0}_Type", i);
                sData = hTable[sName].ToString();
                // Writing through the array element changes the stored struct in place, because an
                // array element is a variable rather than a copy.
                pInfo.PrizeDatas[i].Type = (EUtil.RewardType)(int.Parse(sData));
                sName = string.Format("Prize{0}_SubIndex", i);
                sData = hTable[sName].ToString();
                pInfo.PrizeDatas[i].SubIndex = int.Parse(sData);
                sName = string.Format("Prize{0}_Values", i);
                sData = hTable[sName].ToString();
                pInfo.PrizeDatas[i].Value = int.Parse(sData);
            }

            // A duplicate Index value in two rows makes Add throw an ArgumentException.
            RewardInfos.Add(pInfo.Index, pInfo);
        }
    }
}
