using System;
using System.Collections;
using System.Collections.Generic;
using EUtil;

public class TrainingComposeConfigData
{
    private static TrainingComposeConfigData i;
    public IDictionary<int, ComposeConfigInfo> ComposeConfigInfos = new SortedDictionary<int, ComposeConfigInfo>();		// compose config information.

    // info
    public TrainingComposeConfigData()
    {
    }

    /// <summary>
    /// Must be set before the first read of I; cleared afterwards, so a rebuild after Delete needs
    /// it assigned again.
    /// </summary>
    public static string szData = string.Empty; // data string
    // Singleton
    public static TrainingComposeConfigData I
    {
        get
        {
            if(i == null)
            {
                i                       = new TrainingComposeConfigData();

                ArrayList table         = XMLMiniParser.ParseString(szData,DataType.TrainingComposeConfigData);
                i.ComposeConfigDataTable(table);

                szData                  = string.Empty; // release memory resource
            }

            return i;
        }
    }

    public struct ComposeConfigInfo                                                               // compose config information structure
    {
        public int      Index;
        public int      Rating;
        public int      ComposeCost;
    }

    public static void Delete()                             // delete.
    {
        if(i != null)
        {
            i.ComposeConfigInfos        = null;
            i                       = null;

            System.GC.Collect();                    // garbage collection.
        }
    }

    /// <summary>
    /// Returns the cost of the lowest-Index row with this Rating, since SortedDictionary enumerates
    /// by ascending key; -1 when no row has that rating.
    /// </summary>
    public int GetComposeConfigCost(int Rating)
    {
        foreach(ComposeConfigInfo ComposeConfig in ComposeConfigInfos.Values)      // for each.
        {
            if(ComposeConfig.Rating == Rating)
            {
                return ComposeConfig.ComposeCost;
            }
        }
        return -1;
    }

    /// <summary>
    ///ComposeConfigInfos
    /// </summary>
    /// <param name="pData"> ComposeConfigInfos Information</param>
    public void ComposeConfigDataTable(ArrayList pData)
    {
        // 내용 행
        for(int i = 1; i < pData.Count; i++)
        {
            // Rows start at pData[1]; pData[0] is never read, and a missing column or non-numeric
            // cell throws.
            ComposeConfigInfo cSInfo;
            cSInfo                      = new ComposeConfigInfo();

            Hashtable hTable            = (Hashtable)pData[i];
            string	  Index             = hTable["Index"].ToString();
            cSInfo.Index                = int.Parse(Index);

            string	  Rating            = hTable["Rating"].ToString();
            cSInfo.Rating               = int.Parse(Rating);

            string	  ComposeCost       = hTable["ComposeCost"].ToString();
            cSInfo.ComposeCost          = int.Parse(ComposeCost);

            // Keyed by the Index column: a repeated Index makes Add throw ArgumentException and
            // stops the load.
            ComposeConfigInfos.Add(cSInfo.Index, cSInfo);

        }
    }
}
