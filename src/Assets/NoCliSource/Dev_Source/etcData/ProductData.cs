/*
 * Holds the shop product table and the price table in two static sorted dictionaries.
 * ProductDataTable and ProductPriceTable fill them from a list of parsed row hashtables. Each row
 * is stored under its position in that list, not under its ProductIndex, so every lookup scans the
 * values and compares fields. Delete sets both dictionaries to null, and nothing shown creates
 * them again. After Delete, any lookup or load call throws a NullReferenceException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//패키지 정보

public class ProductData
{
    //번역 주석 - ProductIndex 는 ProductDataInfos 의 Key로 values -> ProductDataInfo 의 멤버와 중복되나 그대로 둠 
    public static IDictionary<int, ProductDataInfo> ProductDataInfos = new SortedDictionary<int, ProductDataInfo>();
    /// <summary>
    /// Also keyed by row position. One ProductIndex can appear in several rows, for example one row
    /// per MarketType, and GetProductPrice chooses among them.
    /// </summary>
    public static IDictionary<int, ProductPriceInfo> ProductPriceInfos = new SortedDictionary<int, ProductPriceInfo>();

    // 데이터를 모두 읽었으니 서버에 관련된 데이터는 의미가 없음. 모두 제거
    public static void Delete()
    {
        // Both fields are nulled rather than cleared, so later calls to the getters or table
        // loaders fail on the null dictionary.
        ProductDataInfos = null;
        ProductPriceInfos = null;

        // Forces a full collection so the dropped tables can be reclaimed straight away.
        GC.Collect();
    }

    /// <summary>
    /// Scans every product and counts those whose ShopCategory equals sType. It returns 0 when
    /// nothing matches or the table is empty.
    /// </summary>
    public static int GetProductTypeCnt(EUtil.ShopTab sType)
    {
        int iCnt = 0;

        foreach (var pdInfo in ProductDataInfos.Values)
        {
            if (pdInfo.ShopCategory == sType)
                iCnt++;
        }

        return iCnt;
    }

    /// <summary>
    /// Returns the first product in row order whose RefIndex equals iPieceNum. Later rows with the
    /// same RefIndex are never returned, and the result is null when nothing matches.
    /// </summary>
    public static ProductDataInfo? GetPieceCheck(int iPieceNum)
    {
        foreach (var pdInfo in ProductDataInfos.Values)
        {
            if (pdInfo.RefIndex == iPieceNum)
            {
                return pdInfo;
            }
        }

        return null;
    }

    /// <summary>
    /// A linear scan is needed because the dictionary key is the row position, not ProductIndex.
    /// The first matching row wins.
    /// </summary>
    public static ProductDataInfo? GetProduct(int Index)
    {
        foreach (var pdInfo in ProductDataInfos.Values)
        {
            if (pdInfo.ProductIndex == Index)
            {
                return pdInfo;
            }
        }

        return null;
    }

    /// <summary>
    /// Uses string ==, which is an ordinal, case-sensitive comparison, so "abc" does not match
    /// "ABC".
    /// </summary>
    public static ProductDataInfo? GetProduct(string Product_ID)
    {
        foreach (var pdInfo in ProductDataInfos.Values)
        {
            if (pdInfo.Product_ID == Product_ID)
            {
                return pdInfo;
            }
        }

        return null;

    }

    /// <summary>
    /// Both ProductIndex and MarketType must match. If several rows qualify, the one loaded first
    /// is returned.
    /// </summary>
    public static ProductPriceInfo? GetProductPrice(int Index, EUtil.MarketType MarketType)
    {
        foreach (ProductPriceInfo pPriceInNum in ProductPriceInfos.Values)
        {
            if (pPriceInNum.ProductIndex == Index && pPriceInNum.MarketType == MarketType)
            {
                return pPriceInNum;
            }
        }

        //정보를 찾지 못함
        return null;

    }

    //-------------------------------------------------

    //데이터 구조체 정의
    public struct ProductDataInfo
    {
        public int ProductIndex;

        public string Name;
        public string Product_ID;

        public EUtil.ShopTab ShopCategory;    //번역 주석 - EUtil 에서 정의한 상점 분류
        public int RecommendIndex;

        public int ProductType;   //번역 주석 - 상품 타입(인어, 조개, 다이아) / 어느 데이터인지 알기 위함
        public int RefIndex;      //번역 주석 - 지급될 아이템 인덱스
        public int Quantity;      //번역 주석 - 지급될 아이템 수량
        public int BonusQuantity; //번역 주석 - 플레이어에게 제공될 수량

        public string StartSales; //번역 주석 - 판매 시작
        public string EndSales;   //번역 주석 - 판매 종료
        public int SaleStatus; //<BOOL>  //번역 주석 - 판매 상태 (0 on sale /  1 no sales ) 판매가 시작되면 1
        public int ConstraintType;    //번역 주석 - 구매 조건(한번쓰기, 상시사용 등)
        public int ConstraintValues;  //번역 주석 - 사용현황
        public int ConstraintResetCycle;		//제한 옵션 리셋 주기	(분단위) 
        public int FreePurchaseCycle; //번역 주석 - 사용기간(3일 1회)
        public int DecoType;      //번역 주석 - 꾸미기 장식 구분(전역)

        public string Icon;
        public string Desc0;      //Title 인듯함.
        public string Desc1;      //Description 인듯함.

        /// <summary>
        /// Fills sentinel values (-1 and empty strings), unlike new ProductDataInfo(), which leaves
        /// zeros and null strings. ProductDataTable does not call it and sets every field itself.
        /// </summary>
        public void Init()
        {
            ProductIndex = -1;

            Name = string.Empty;
            Product_ID = string.Empty;

            ShopCategory = EUtil.ShopTab.None;
            RecommendIndex = -1;

            ProductType = -1;
            RefIndex = -1;
            Quantity = -1;
            BonusQuantity = -1;

            StartSales = string.Empty;
            EndSales = string.Empty;
            SaleStatus = -1;

            ConstraintType = -1;
            ConstraintValues = -1;
            ConstraintResetCycle = -1;
            FreePurchaseCycle = -1;

            DecoType = -1;

            Icon = string.Empty;
            Desc0 = string.Empty;
            Desc1 = string.Empty;
        }
    }

    public struct ProductPriceInfo
    {
        public int ProductIndex;

        public EUtil.MarketType MarketType;
        public EUtil.MoneyType MoneyType;
        public float SellPrice;

        public void Init()
        {
            ProductIndex = -1;

            MarketType = EUtil.MarketType.None;
            MoneyType = EUtil.MoneyType.Ohoo; //번역 주석 - EUtil 에서 가장 먼저 선언된 MoneyType.
            SellPrice = 0.0f;
        }
    }

    //-----------------------------------------------------

    //
    // 여기서부터는 TSV 읽는 함수
    //
    public static void ProductDataTable(ArrayList pData)
    {
        // Starts at 1, so the element at index 0 is never stored. For example, a list of 4
        // elements yields rows 1..3 under keys 0..2.
        for (int iCnt = 1; iCnt < pData.Count; iCnt++)
        {
            ProductDataInfo pInfo = new ProductDataInfo();
            Hashtable hTable = (Hashtable)pData[iCnt];

            // A missing column makes the indexer return null and ToString throw. Non-numeric text
            // makes int.Parse throw a FormatException, which aborts the load partway through.
            string sData = hTable["ProductIndex"].ToString();
            pInfo.ProductIndex = int.Parse(sData);

            pInfo.Name = hTable["Name"].ToString();
            pInfo.Product_ID = hTable["Product_ID"].ToString();
            sData = hTable["ShopCategory"].ToString();
            // The cast does not check that the number is a defined ShopTab member, so any integer
            // is accepted.
            pInfo.ShopCategory = (EUtil.ShopTab)int.Parse(sData);
            sData = hTable["RecommendIndex"].ToString();
            pInfo.RecommendIndex = int.Parse(sData);
            sData = hTable["ProductType"].ToString();
            pInfo.ProductType = int.Parse(sData);
            sData = hTable["RefIndex"].ToString();
            pInfo.RefIndex = int.Parse(sData);
            sData = hTable["Quantity"].ToString();
            pInfo.Quantity = int.Parse(sData);
            sData = hTable["BonusQuantity"].ToString();
            pInfo.BonusQuantity = int.Parse(sData);
            sData = hTable["SaleStatus"].ToString();
            pInfo.SaleStatus = int.Parse(sData);
            sData = hTable["StartSales"].ToString();
            pInfo.StartSales = sData;
            sData = hTable["EndSales"].ToString();
            pInfo.EndSales = sData;
            sData = hTable["ConstraintType"].ToString();
            pInfo.ConstraintType = int.Parse(sData);
            sData = hTable["ConstraintValues"].ToString();
            pInfo.ConstraintValues = int.Parse(sData);
            sData = hTable["ConstraintResetCycle"].ToString();
            pInfo.ConstraintResetCycle = int.Parse(sData);
            sData = hTable["FreePurchaseCycle"].ToString();
            pInfo.FreePurchaseCycle = int.Parse(sData);

            sData = hTable["DecoType"].ToString();
            pInfo.DecoType = int.Parse(sData);

            pInfo.Icon = hTable["Icon"].ToString();
            pInfo.Desc0 = hTable["Desc0"].ToString();
            pInfo.Desc1 = hTable["Desc1"].ToString();

            // Add throws an ArgumentException on an existing key. Calling the loader a second time
            // without resetting the dictionary therefore fails on its first row (key 0).
            ProductDataInfos.Add(iCnt - 1, pInfo);
        }
    }

    //가격 정책
    public static void ProductPriceTable(ArrayList pData)
    {
        for (int iCnt = 1; iCnt < pData.Count; iCnt++)
        {
            ProductPriceInfo pInfo = new ProductPriceInfo();
            Hashtable hTable = (Hashtable)pData[iCnt];

            string sData = hTable["ProductIndex"].ToString();
            pInfo.ProductIndex = int.Parse(sData);

            sData = hTable["MarketType"].ToString();
            pInfo.MarketType = (EUtil.MarketType)int.Parse(sData);

            sData = hTable["MoneyType"].ToString();
            pInfo.MoneyType = (EUtil.MoneyType)int.Parse(sData);

            sData = hTable["SellPrice"].ToString();
            // The invariant culture makes "1.99" parse as 1.99 even on devices whose locale uses a
            // comma as the decimal separator.
            pInfo.SellPrice = float.Parse(sData, System.Globalization.CultureInfo.InvariantCulture);

            // Same key scheme as products, so a second load without a reset throws on key 0.
            ProductPriceInfos.Add(iCnt - 1, pInfo);
        }
    }


}
