using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// csv들을 가지고 있는 singletonclass
public class EventNoticeData
{
    public struct EventNoticeInfo
    {
        public int Index;                // index
        public string Title;             // 제목 (스트링 테이블 (text_0_kr))
        public string Contents;          // 내용 (스트링 테이블 (text_0_kr))
        /// <summary>
        /// Dates are kept as raw strings, with no parsing or validation here.
        /// </summary>
        public string StartDate;         // 시작 날짜 (ex: "2018-01-01")
        public string NewDate;           // NEW 표시를 보여줄 기간
        public string EndDate;           // 끝나는 시간 (ex: "2018-02-01")
        public int Enable;               // 활성화 여부(0: 비활성화, 1: 활성화)
    }

    ////////////////////////////////////////////////////////////////////////////////////

    public IDictionary<int, EventNoticeInfo> EventNoticeInfos = new SortedDictionary<int, EventNoticeInfo>();

    ////////////////////////////////////////////////////////////////////////////////////
    #region private/public

    private static EventNoticeData i;

    public static string szData = string.Empty;
    /// <summary>
    /// Built on first access from szData, which must already be set by then and is emptied
    /// afterwards.
    /// </summary>
    public static EventNoticeData I
    {
        get
        {
            if (i == null)
            {
                i = new EventNoticeData();
                ArrayList pData = XMLMiniParser.ParseString(szData, EUtil.DataType.EventNoticeData);
                i.EventNoticeDataTable(pData);
                szData = string.Empty;
            }
            return i;
        }
    }

    public static void Delete()
    {
        if (i != null)
        {
            i.EventNoticeInfos = null;
            i = null;
            GC.Collect();
        }
    }

    #endregion // private/public

    // csv 파일에서 table 값들을 가지고 있는 List에 대입
    public void EventNoticeDataTable(ArrayList pData)
    {
        // i, 0행은 Column명이니 제외
        for (int i = 1; i < pData.Count; i++)
        {
            EventNoticeInfo temp;
            temp = new EventNoticeInfo();

            Hashtable ht = (Hashtable)pData[i];

            string value = ht["Index"].ToString();
            temp.Index = int.Parse(value);

            temp.Title = ht["Title"].ToString();

            temp.Contents = ht["Contents"].ToString();

            temp.StartDate = ht["StartDate"].ToString();

            temp.NewDate = ht["NewDate"].ToString();

            temp.EndDate = ht["EndDate"].ToString();

            string sEnable = ht["Enable"].ToString();
            temp.Enable = int.Parse(sEnable);

            // The key is the row number minus one, so the first data row is key 0. The sorted keys
            // keep Values in CSV row order.
            EventNoticeInfos.Add(i - 1, temp);
        }
    }

    /// <summary>
    /// Returns the first match by Index in row order, or null.
    /// </summary>
    public EventNoticeInfo? GetData(int nIndex)
    {
        foreach (EventNoticeInfo info in EventNoticeInfos.Values)
        {
            if (info.Index == nIndex)
            {
                return info;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the Index of the first enabled notice in row order. It returns 0 when none is
    /// enabled, which cannot be told apart from a notice whose Index is 0.
    /// </summary>
    public int GetFirstIndex() {
        foreach (EventNoticeInfo info in EventNoticeInfos.Values)
        {
            // 배너 data를 처음부터 읽으면서 
            // data가 끝나거나 활성화된 data가 있으면 멈추기
            if (info.Enable == 1)
            {
                return info.Index;
            }
        }
        // info.Enable이 1인 data가 없을 경우 index를 반환 할때 error 방지용
        return 0;
    }
}
