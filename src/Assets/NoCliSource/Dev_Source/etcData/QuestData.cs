using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestData
{
    private static QuestData i;
    public static QuestData I
    {
        get
        {
            if (i == null)
            {
                i = new QuestData();
                var pReadText = XMLMiniParser.ParseString(szData, EUtil.DataType.QuestData);
                i.QuestDataTable(pReadText);

                // Emptied once parsed, so the raw text is not held twice and a later rebuild sees
                // only what was assigned afterwards.
                szData = string.Empty;
            }

            return i;
        }
    }

    public static void Delete()
    {
        if (i != null)
        {
            // Nulls the dictionary before dropping the instance. Code still holding the old
            // instance sees a null QuestInfos instead of stale data.
            i.QuestInfos = null;
            i = null;

            GC.Collect();
        }
    }

    public static string szData = string.Empty;
    public IDictionary<int, QuestInfo> QuestInfos = new SortedDictionary<int, QuestInfo>();

    public struct QuestInfo
    {
        public int Index;               //<INT>,<PK,NOT_NULL>
        public string type;             //퀘스트 타입 - 몬스터의 타입
        public int NpcIndex;            //<INT>,<NOT_NULL>
        public int Dialog_S_Start;
        public int Dialog_S_End;        //<FK:Dialog.Index,INT>,<NOT_NULL>
        public int Dialog_E_Yes_Start;
        public int Dialog_E_Yes_End;    //<FK:Dialog.Index,INT>,<NOT_NULL> 
        public int Dialog_E_No_Start;
        public int Dialog_E_No_End;     //<FK:Dialog.Index,INT>,<NOT_NULL>
        public int Dialog_E_Fail_End;
        public int MapIndex;            //<INT>,<NOT_NULL>
        public string MapImage; //사용 안함
        public int LimitLevel;          //최소 진행 레벨 / 미만 시 진행 가능
        public string TournamentName;
        public int TournamentIndex;
        public int RewardIndex;         //<FK:rewardItem.Index,INT>,<NOT_NULL>

        public void Init()
        {
            Index = 0;
            type = "-1";      
            NpcIndex = 0;
            Dialog_S_Start = 0;
            Dialog_S_End = 0;
            Dialog_E_Yes_Start = 0;
            Dialog_E_Yes_End = 0;
            Dialog_E_No_Start = 0;
            Dialog_E_No_End = 0;
            Dialog_E_Fail_End = 0;
            MapIndex = 0;
            MapImage = string.Empty;
            RewardIndex = 0;
            LimitLevel = 0;
            TournamentName = string.Empty;
            TournamentIndex = 0;
        }
    }

    /// <summary>
    /// Scans by the Index field because dictionary keys are row positions. The first match is
    /// returned, or null when nothing matches.
    /// </summary>
    public QuestInfo? GetQuest(int QuestIndex)
    {
        foreach (var questInfo in QuestInfos.Values)
        {
            if (questInfo.Index == QuestIndex)
            {
                return questInfo;
            }
        }

        return null;
    }

    //
    // 여기서부터는 TSV 읽는 함수
    //
    public void QuestDataTable(ArrayList pData)
    {
        // Index 0 of the list is skipped, the same as in the other table loaders.
        for (int iCnt = 1; iCnt < pData.Count; iCnt++)
        {
            QuestInfo pInfo = new QuestInfo();
            Hashtable hTable = (Hashtable)pData[iCnt];

            string sData = hTable["Index"].ToString();
            pInfo.Index = int.Parse(sData);
            // The "Type" column is kept as raw text in the field named type, without parsing.
            pInfo.type = hTable["Type"].ToString();
            sData = hTable["NpcIndex"].ToString();
            pInfo.NpcIndex = int.Parse(sData);
            sData = hTable["Dialog_S_Start"].ToString();
            pInfo.Dialog_S_Start = int.Parse(sData);
            sData = hTable["Dialog_S_End"].ToString();
            pInfo.Dialog_S_End = int.Parse(sData);
            sData = hTable["Dialog_E_Yes_Start"].ToString();
            pInfo.Dialog_E_Yes_Start = int.Parse(sData);
            sData = hTable["Dialog_E_Yes_End"].ToString();
            pInfo.Dialog_E_Yes_End = int.Parse(sData);
            sData = hTable["Dialog_E_No_Start"].ToString();
            pInfo.Dialog_E_No_Start = int.Parse(sData);
            sData = hTable["Dialog_E_No_End"].ToString();
            pInfo.Dialog_E_No_End = int.Parse(sData);
            sData = hTable["Dialog_E_Fail_End"].ToString();
            pInfo.Dialog_E_Fail_End = int.Parse(sData);
            sData = hTable["MapIndex"].ToString();
            pInfo.MapIndex = int.Parse(sData);
            pInfo.MapImage = hTable["MapImage"].ToString();
            sData = hTable["RewardIndex"].ToString();
            pInfo.RewardIndex = int.Parse(sData);
            sData = hTable["LimitLevel"].ToString();
            pInfo.LimitLevel = int.Parse(sData);

            pInfo.TournamentName = hTable["TournamentName"].ToString();
            sData = hTable["TournamentIndex"].ToString();
            pInfo.TournamentIndex = int.Parse(sData);
            // Keys are 1-based row positions (iCnt), unlike ProductData's iCnt - 1. For example, 3
            // elements give keys 1 and 2. Add throws if the loader runs twice on the same
            // instance.
            QuestInfos.Add(iCnt, pInfo);
        }
    }
}
