using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestRewardMaster
{
    private static QuestRewardMaster i;
    public static QuestRewardMaster I
    {
        get
        {
            if (i == null)
            {
                i = new QuestRewardMaster();
                var pReadText = XMLMiniParser.ParseString(szData, EUtil.DataType.QuestMasterReward);
                i.QuestMasterRewardDataTable(pReadText);

                szData = string.Empty;
            }

            return i;
        }
    }

    public static string szData = string.Empty;
    public IDictionary<int, QuestMasterInfo> QuestMasterInfos = new SortedDictionary<int, QuestMasterInfo>();

    public struct QuestMasterInfo
    {
        public int MasterIndex;
        public int Quest1;
        public int Quest2;
        public int Quest3;
        public int Quest4;
    }

    public void Init()
    {
    }

    public void Delete()
    {
        QuestMasterInfos = null;

        GC.Collect();
    }


    /// <summary>
    /// Linear scan by MasterIndex. The first matching row wins, and the result is null otherwise.
    /// </summary>
    public QuestMasterInfo? GetQuest(int MasterIndex)
    {
        foreach (var questMasterInfo in QuestMasterInfos.Values)
        {
            if (questMasterInfo.MasterIndex == MasterIndex)
            {
                return questMasterInfo;
            }
        }

        return null;
    }

    //
    // 여기서부터는 TSV 읽는 함수
    //
    public void QuestMasterRewardDataTable(ArrayList pData)
    {
        for (int iCnt = 1; iCnt < pData.Count; iCnt++)
        {
            QuestMasterInfo pInfo = new QuestMasterInfo();
            Hashtable hTable = (Hashtable)pData[iCnt];

            string sData = hTable["MasterIndex"].ToString();
            pInfo.MasterIndex = int.Parse(sData);
            sData = hTable["Quest1"].ToString();
            pInfo.Quest1 = int.Parse(sData);
            sData = hTable["Quest2"].ToString();
            pInfo.Quest2 = int.Parse(sData);
            sData = hTable["Quest3"].ToString();
            pInfo.Quest3 = int.Parse(sData);
            sData = hTable["Quest4"].ToString();
            pInfo.Quest4 = int.Parse(sData);

            // Keyed by 1-based row position, not by MasterIndex.
            QuestMasterInfos.Add(iCnt, pInfo);
        }
    }
}
