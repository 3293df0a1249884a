using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EUtil;

public class TrainingEvolutionData
{
    private static TrainingEvolutionData i;

    /// <summary>
    /// Keyed by EvolutionIndex; each value's MobIndexs array has four slots, filled from the
    /// Rating1 to Rating4 columns.
    /// </summary>
    public IDictionary<int, EvolutionInfo>				EvolutionInfos		= new SortedDictionary<int,EvolutionInfo>();		// Evolution entity
    /// <summary>
    /// Keyed by the Index column; searched by rating and property together.
    /// </summary>
    public IDictionary<int, EvolutionConfigInfo>		EvolutionConfigInfos		= new SortedDictionary<int,EvolutionConfigInfo>();		// Evolution setting value

    public struct EvolutionConfigInfo                         // Evolution entity settings structure
    {
        public int					 Index;
        public int					 Rating;
        public MobProperty			 MonsterProperty;

        public int					 Cost;                      // Evolution cost

        public int					 Material1_Type;            // consumption material 1 type
        public int					 Material1_Quantity;        // consumption material 1 quantity
    }

    public struct EvolutionInfo										
    {
        public int					EvolutionIndex;
        /// <summary>
        /// Slot j holds the monster index from column Rating{j+1}_MobIndex;
        /// GetEvolutionInfo(mobIndex, out index) reports the slot it matched.
        /// </summary>
        public int[]				MobIndexs;
    }

    // info
    public TrainingEvolutionData()
    {
    }

    public static string szEvolutioData			= string.Empty; // data string
    public static string szEvolutionConfigData	= string.Empty; // data string
    // Singleton
    public static TrainingEvolutionData I
    {
        get
        {
            if(i == null)
            {
                i = new TrainingEvolutionData();

                ArrayList table = XMLMiniParser.ParseString(szEvolutioData, DataType.TrainingEvolutionData);
                i.EvolutionDataTable(table);

                table = XMLMiniParser.ParseString(szEvolutionConfigData, DataType.TrainingEvolutionConfigData);
                i.EvolutionConfigDataTable(table);

                szEvolutioData          = string.Empty; // release memory resource
                szEvolutionConfigData      = string.Empty; // release memory resource
            }

            return i;
        }
    }

    public static void Delete()                             // delete.
    {
        if(i != null)
        {
            i.EvolutionInfos		= null;
            i.EvolutionConfigInfos	= null;
            i                       = null;

            System.GC.Collect();                    // garbage collection.
        }
    }

    /// <summary>
    /// Monster (Evolution) config acquired information.
    /// </summary>
    /// <param name="Rating">Monster rank.</param>
    /// <param name="Property">Monster attributes.</param>
    /// <returns>Monster (Evolution) config information.</returns>
    public EvolutionConfigInfo? GetEvolutionConfigInfo(int Rating, MobProperty Property)
    {
        // First config in ascending Index order whose Rating and MonsterProperty both match; null
        // when none does.
        foreach(EvolutionConfigInfo Info in EvolutionConfigInfos.Values)
        {
            if((Info.Rating == Rating) && (Info.MonsterProperty == Property))
            {
                return Info;
            }
        }

        return null;
    }

    /// <summary>
    /// Evolution information by evolution index.
    /// </summary>
    /// <param name="index">Evolution index.</param>
    /// <returns>Monster(Evolution)information</returns>
    public EvolutionInfo? GetEvolutionInfo(int index)
    {
        EvolutionInfo Info;
        // Direct key lookup by EvolutionIndex; null for an unknown index.
        if(EvolutionInfos.TryGetValue(index, out Info))
        {
            return Info;
        }

        return null;
    }

    /// <summary>
    /// Name of the monster acquired information.
    /// </summary>
    /// <param name="mobIndex">Index of the monster.</param>
    /// <param name="index">Position of the monster in the evolution, or -1.</param>
    /// <returns>Monster(Evolution)information</returns>
    public EvolutionInfo? GetEvolutionInfo(int mobIndex, out int index)
    {
        // Starts at -1 so a miss leaves index at -1 alongside a null result.
        index = (-1);
        foreach(EvolutionInfo Info in EvolutionInfos.Values)
        {
            for(int i = 0; i < 4; i++)
            {
                if(Info.MobIndexs[i] == mobIndex)
                {
                    index = i;
                    return Info;
                }
            }
        }

        return null;
    }




    /// <summary>
    /// Evolution setting value
    /// </summary>
    /// <param name="pData"> Evolution Information</param>
    public void EvolutionDataTable(ArrayList pData)
    {
        // Contents row
        for(int i = 1; i < pData.Count; i++)
        {
            // Rows start at pData[1]; a missing column or non-numeric cell throws and stops the
            // load.
            EvolutionInfo SInfo;
            SInfo = new EvolutionInfo();

            Hashtable hTable = (Hashtable)pData[i];

            string EvolutionIndex = hTable["EvolutionIndex"].ToString();
            SInfo.EvolutionIndex = int.Parse(EvolutionIndex);

            SInfo.MobIndexs = new int[4];

            for(int j = 0; j < 4; j++)
            {
                // j runs 0 to 3 while the column names run 1 to 4, so slot 0 comes from
                // Rating1_MobIndex and slot 3 from Rating4_MobIndex.
                string MobIndex = hTable[string.Format("Rating{0}_MobIndex", j + 1)].ToString();
                SInfo.MobIndexs[j] = int.Parse(MobIndex);
            }

            // A repeated EvolutionIndex makes Add throw ArgumentException.
            EvolutionInfos.Add(SInfo.EvolutionIndex, SInfo);
        }
    }

    /// <summary>
    /// Evolution setting value
    /// </summary>
    /// <param name="pData"> Evolution Information</param>
    public void EvolutionConfigDataTable(ArrayList pData)
    {
        // contents row
        for(int i = 1; i < pData.Count; i++)
        {
            // Same row rules as EvolutionDataTable: pData[0] is skipped and a repeated Index
            // throws on Add.
            EvolutionConfigInfo SInfo;
            SInfo = new EvolutionConfigInfo();

            Hashtable hTable = (Hashtable)pData[i];

            string Index = hTable["Index"].ToString();
            SInfo.Index = int.Parse(Index);

            string Rating = hTable["Rating"].ToString();
            SInfo.Rating = int.Parse(Rating);

            string Cost = hTable["Cost"].ToString();
            SInfo.Cost = int.Parse(Cost);

            string MonsterProperty = hTable["MonsterProperty"].ToString();
            // The cell is parsed as int and cast to MobProperty; the cast does not check the
            // value, so any number in the cell is stored.
            SInfo.MonsterProperty = (MobProperty)int.Parse(MonsterProperty);
            
            string Material1_Type = hTable["Material1_Type"].ToString();
            SInfo.Material1_Type = int.Parse(Material1_Type);

            string Material1_Quantity = hTable["Material1_Quantity"].ToString();
            SInfo.Material1_Quantity = int.Parse(Material1_Quantity);

            EvolutionConfigInfos.Add(SInfo.Index, SInfo);
        }
    }
}
