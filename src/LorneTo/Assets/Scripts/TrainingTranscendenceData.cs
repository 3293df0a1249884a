/*
 * Loads transcendence settings from the XML in szData into a table keyed by each row's Index on
 * the first read of I, then empties szData. Entries can be fetched by Index directly or, for the
 * cost alone, by the first row in Index order whose Rating matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EUtil;

public class TrainingTranscendenceData
{
    private static TrainingTranscendenceData i;
    public IDictionary<int, TranscendenceInfo> TranscendenceInfos = new SortedDictionary<int, TranscendenceInfo>();		// transcendence information.

    // info
    public TrainingTranscendenceData()
    {
    }

    /// <summary>
    /// Must be set before the first read of I; a rebuild after Delete needs it assigned again.
    /// </summary>
    public static string szData = string.Empty; // data string
    // Singleton
    public static TrainingTranscendenceData I
    {
        get
        {
            if(i == null)
            {
                i                       = new TrainingTranscendenceData();

                ArrayList table         = XMLMiniParser.ParseString(szData,DataType.TrainingTranscendenceData);
                i.TranscendenceDataTable(table);

                szData                  = string.Empty; // release memory resource
            }

            return i;
        }
    }

    public struct TranscendenceInfo                                                               // transcendence information structure
    {
        public int	Index;
        public int	Rating;
        public int	TranscendenceCost;
        public int	IncreaseMAXLevel;
        public int	LimitMAXLevel;
    }

    /// <summary>
    /// Static and null-checked, so calling it twice or before any build does nothing.
    /// </summary>
    public static void Delete()                             // delete.
    {
        if(i != null)
        {
            i.TranscendenceInfos    = null;
            i                       = null;

            System.GC.Collect();                    // garbage collection.
        }
    }

    public TranscendenceInfo? GetTranscendenceInfo(int index)
    {
        TranscendenceInfo Info;
        // Key is the Index column; null for an unknown index.
        if(TranscendenceInfos.TryGetValue(index, out Info))
        {
            return Info;
        }

        return null;
    }

    public int GetTranscendenceCost(int Rating)
    {
        // Values come out in ascending Index, so with two rows of the same Rating the lower Index
        // wins; -1 when none matches.
        foreach(TranscendenceInfo Trancendence in TranscendenceInfos.Values)      // for each.
        {
            if(Trancendence.Rating == Rating)
            {
                return Trancendence.TranscendenceCost;
            }
        }
        return -1;
    }

    /// <summary>
    ///TranscendenceConfig
    /// </summary>
    /// <param name="pData"> TranscendenceConfig Information</param>
    public void TranscendenceDataTable(ArrayList pData)
    {
        // 내용 행
        for(int i = 1; i < pData.Count; i++)
        {
            // Rows start at pData[1]; pData[0] is never read, and a missing column or non-numeric
            // cell throws.
            TranscendenceInfo cSInfo;
            cSInfo						= new TranscendenceInfo();

            Hashtable hTable			= (Hashtable)pData[i];
            string	  Index				= hTable["Index"].ToString();
            cSInfo.Index				= int.Parse(Index);

            string	  Rating			= hTable["Rating"].ToString();
            cSInfo.Rating				= int.Parse(Rating);

            string	  TranscendenceCost = hTable["TranscendenceCost"].ToString();
            cSInfo.TranscendenceCost	= int.Parse(TranscendenceCost);

            string IncreaseMAXLevel		= hTable["IncreaseMAXLevel"].ToString();
            cSInfo.IncreaseMAXLevel		= int.Parse(IncreaseMAXLevel);

            string LimitMAXLevel		= hTable["LimitMAXLevel"].ToString();
            cSInfo.LimitMAXLevel		= int.Parse(LimitMAXLevel);

            // A repeated Index makes Add throw ArgumentException and stops the load.
            TranscendenceInfos.Add(cSInfo.Index, cSInfo);
        }
    }
}
