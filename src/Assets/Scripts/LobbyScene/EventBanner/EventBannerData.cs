/*
 * Builds the list of lobby event banners from table rows and remembers, in PlayerPrefs under
 * BannerTimes, the day each banner was dismissed. SetDontShowList records today's date for a
 * banner index; EventBannerDataTable later reads those dates and leaves out an enabled banner
 * whose saved date is today, while dropping saved dates for disabled rows. The saved data is a
 * JSON object keyed by the banner index as text, each value holding year, month and day.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class EventBannerData
{
    private const string SAVE_KEY = "BannerTimes";

    // index 순서
    public static List<BannerInfo> BannerInfos = new List<BannerInfo>();

    public struct BannerInfo
    {
        public int index;
        public LinkType linkType;
        public LinkyInAppType linkInAppType;
        public string fileName;
        public string url;
        public bool isEnable;
        public int productIndex;
    }
    public enum LinkType
    {
        Web = 0,
        InApp = 1,
        NotLink = 2,
        BuyNow = 3,
    }

    public enum LinkyInAppType
    {
        PackageShop = 1,
        RandomBoxShop = 2,
        ChargeShop = 3,
        OhooShop = 4,
        FunctionShop = 5,
        DuelCoinShop = 6,
        RaidCoinShop = 7,
        StickerGachya = 8,
        BuyNow = 9,
    }

    public static void Delete()
    {
        BannerInfos.Clear();
        BannerInfos = null;
        GC.Collect();
    }

    public static void SetDontShowList(int index)
    {
        string tSaveData = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
        JSONObject tData = new JSONObject(tSaveData);
        if (tData.HasField(index.ToString()))
        {
            // Removed first so the key ends up holding only the newest date.
            tData.RemoveField(index.ToString());
        }

        JSONObject tToday = new JSONObject(JSONObject.Type.OBJECT);
        tToday.AddField("year", DateTime.Now.Year);
        tToday.AddField("month", DateTime.Now.Month);
        tToday.AddField("day", DateTime.Now.Day);

        tData.AddField(index.ToString(), tToday);

        PlayerPrefs.SetString(SAVE_KEY, tData.ToString());
        PlayerPrefs.Save();
    }

    public static void EventBannerDataTable(ArrayList pData)
    {
        string tSaveData = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
        JSONObject tData = new JSONObject(tSaveData);

        // index, 0행은 Column명이니 제외
        for (int nRow = 1; nRow < pData.Count; nRow++)
        {
            Hashtable ht = (Hashtable)pData[nRow];
            bool isEnable = int.Parse(ht["Enable"].ToString()) == 1;
            int index = int.Parse(ht["Index"].ToString());

            // 활성화 되어있으면 추가
            if (isEnable)
            {
                bool exist = true;
                if (tData.HasField(index.ToString()))
                {
                    JSONObject field = tData.GetField(index.ToString());
                    // A null field leaves exist true, so the banner is shown.
                    if (field != null)
                    {
                        int year = int.Parse(field.GetField("year").ToString());
                        int month = int.Parse(field.GetField("month").ToString());
                        int day = int.Parse(field.GetField("day").ToString());
                        // saveDate is midnight of the saved day, so elapse.Days stays 0 for the
                        // rest of that day and reaches 1 after the next midnight: saved on day 5,
                        // at 23:00 the span is 23 hours and the banner stays hidden; at 00:30 on
                        // day 6 it is 24.5 hours and the banner shows. A clock set before the
                        // saved day gives a negative span and also hides it.
                        DateTime saveDate = new DateTime(year, month, day);
                        TimeSpan elapse = DateTime.Now.Subtract(saveDate);
                        if (elapse.Days > 0)
                        {
                            exist = true;
                        }
                        else
                        {
                            exist = false;
                        }
                    }
                }
                else
                {
                    exist = true;
                }

                if (exist)
                {
                    BannerInfo temp;
                    temp.index = index;
                    string value = ht["LinkType"].ToString();
                    temp.linkType = (LinkType)(int.Parse(value));
                    value = ht["Link_store_type"].ToString();
                    temp.linkInAppType = (LinkyInAppType)(int.Parse(value));
                    temp.fileName = ht["File_name"].ToString();
                    temp.url = ht["url"].ToString();
                    temp.isEnable = isEnable;
                    temp.productIndex = int.Parse(ht["ProductIndex01"].ToString());

                    // Banners are appended in table row order; the list is not cleared here, so a
                    // second call adds the rows again.
                    BannerInfos.Add(temp);
                }
            }
            else
            {
                if (tData.HasField(index.ToString()))
                {
                    // A disabled banner forgets its dismissal, so if it is enabled again it shows
                    // at once.
                    tData.RemoveField(index.ToString());
                }
            }
        }

        // Writes the data back with entries for disabled banners pruned.
        PlayerPrefs.SetString(SAVE_KEY, tData.ToString());
    }
}
