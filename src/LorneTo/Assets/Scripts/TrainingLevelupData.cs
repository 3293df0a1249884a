using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EUtil;

public class TrainingLevelupData
{
    private static TrainingLevelupData i;
    /// <summary>
    /// Keyed by the Rate column, so GetLevelupInfo takes a rating directly as the key.
    /// </summary>
    public IDictionary<int, TrainingLevelupInfo>  TrainingLevelupInfos	= new SortedDictionary<int,TrainingLevelupInfo>();		// Monster growth derived by rank
    /// <summary>
    /// Keyed by Level; SortedDictionary enumerates levels in ascending order, which GetExpLevel
    /// depends on.
    /// </summary>
    public IDictionary<int, TrainingLevelupExpInfo> TrainingLevelupExpInfos = new SortedDictionary<int, TrainingLevelupExpInfo>();		// Monster growth by grade

    public struct TrainingLevelupInfo                                // Monster growth derived by rank structure
    {
        public int Rate;											  // Grade
        public int ProvideExp;											  // Growth value EXP
        public int RequireExpPerLevelUp0;										  // Growth requirements
        public int RequireExpPerLevelUp1;                                        // Growth requirements
        public int RequireGold;                                             // Gold cost
    }

    public struct TrainingLevelupExpInfo
    {
        public int Level;
        /// <summary>
        /// GetExpLevel compares a monster's total exp against RequireExp_RateN at each level, so
        /// these columns act as cumulative thresholds for rating N.
        /// </summary>
        public int RequireExp_Rate1;
        public int RequireExp_Rate2;
        public int RequireExp_Rate3;
        public int RequireExp_Rate4;
        public int RequireExp_Rate5;
        public int RequireExp_Rate6;
        public int RequireExp_Rate7;

        public int ProvideExp_Rate1;
        public int ProvideExp_Rate2;
        public int ProvideExp_Rate3;
        public int ProvideExp_Rate4;
        public int ProvideExp_Rate5;
        public int ProvideExp_Rate6;
        public int ProvideExp_Rate7;

        public int SkillLevel;
    }

    // information
    public TrainingLevelupData()
    {
    }

    /// <summary>
    /// Must hold the level-up XML before the first read of I; both data strings are emptied after
    /// parsing.
    /// </summary>
    public static string szLevelUpData = string.Empty;           // data string

    public static string szLevelUpExpData = string.Empty;           // data string

    // Singleton
    public static TrainingLevelupData I
    {
        get
        {
            if(i == null)
            {
                i = new TrainingLevelupData();

                ArrayList table = XMLMiniParser.ParseString(szLevelUpData, DataType.TrainingLevelUpData);
                i.TrainingLevelupDataTable(table);

                table = XMLMiniParser.ParseString(szLevelUpExpData, DataType.TrainingLevelUpExpData);
                i.TrainingLevelupExpDataTable(table);

                szLevelUpData           = string.Empty; // release memory resource
                
                szLevelUpExpData		= string.Empty;
            }

            return i;
        }
    }

    public static void Delete()                             // delete.
    {
        if(i != null)
        {
            i.TrainingLevelupInfos  = null;
            i.TrainingLevelupExpInfos = null;
            i                       = null;

            System.GC.Collect();                    // garbage collection.
        }
    }

    /// <summary>
    /// Looks up by Rate; null when the rating has no row.
    /// </summary>
    public TrainingLevelupInfo? GetLevelupInfo(int rating)
    {
        TrainingLevelupInfo Info;
        if(TrainingLevelupInfos.TryGetValue(rating, out Info))
        {
            return Info;
        }

        return null;
    }

    /// <summary>
    /// MonsterTrainingLevelupConfig
    /// </summary>
    /// <param name="pData"> MonsterTrainingLevelupConfig Information</param>
    public void TrainingLevelupDataTable(ArrayList pData)
    {
        // row content
        for(int i = 1; i < pData.Count; i++)
        {
            // Rows start at pData[1]; a missing column or non-numeric cell throws and stops the
            // load.
            TrainingLevelupInfo SInfo;
            SInfo                        = new TrainingLevelupInfo();

            Hashtable hTable            = (Hashtable)pData[i];

            string	Rate            = hTable["Rate"].ToString();
            SInfo.Rate                  = int.Parse(Rate);

            string	ProvideExp        = hTable["ProvideExp"].ToString();
            SInfo.ProvideExp          = int.Parse(ProvideExp);

            string	RequireExpPerLevelUp0          = hTable["RequireExpPerLevelUp0"].ToString();
            SInfo.RequireExpPerLevelUp0          = int.Parse(RequireExpPerLevelUp0);
            
            string	RequireExpPerLevelUp1          = hTable["RequireExpPerLevelUp1"].ToString();
            SInfo.RequireExpPerLevelUp1          = int.Parse(RequireExpPerLevelUp1);

            string	RequireGold          = hTable["RequireGold"].ToString();
            SInfo.RequireGold          = int.Parse(RequireGold);

            // A repeated Rate makes Add throw ArgumentException.
            TrainingLevelupInfos.Add(SInfo.Rate, SInfo); 
        }
    }

    /// <summary>
    /// Returns the required experience for the rating at the given level, e.g. rating 3 at level 10
    /// gives that row's RequireExp_Rate3; an unknown level or a rating outside 1 to 7 gives 0,
    /// which callers cannot tell from a stored 0.
    /// </summary>
    public int GetLevelupRatingRequireExpInfo(int rating, int level)
    {
        TrainingLevelupExpInfo Info;
        if(TrainingLevelupExpInfos.TryGetValue(level, out Info))
        {
            if(rating == 1)
            {
                return Info.RequireExp_Rate1;
            }
            else if(rating == 2)
            {
                return Info.RequireExp_Rate2;
            }
            else if(rating == 3)
            {
                return Info.RequireExp_Rate3;
            }
            else if(rating == 4)
            {
                return Info.RequireExp_Rate4;
            }
            else if(rating == 5)
            {
                return Info.RequireExp_Rate5;
            }
            else if(rating == 6)
            {
                return Info.RequireExp_Rate6;
            }
            else if(rating == 7)
            {
                return Info.RequireExp_Rate7;
            }
        }

        return 0;
    }

    /// <summary>
    /// Same selection as GetLevelupRatingRequireExpInfo over the ProvideExp columns, with the same
    /// 0 result for an unknown level or rating.
    /// </summary>
    public int GetLevelupRatingProvideExpInfo(int rating, int level)
    {
        TrainingLevelupExpInfo Info;
        if(TrainingLevelupExpInfos.TryGetValue(level, out Info))
        {
            if(rating == 1)
            {
                return Info.ProvideExp_Rate1;
            }
            else if(rating == 2)
            {
                return Info.ProvideExp_Rate2;
            }
            else if(rating == 3)
            {
                return Info.ProvideExp_Rate3;
            }
            else if(rating == 4)
            {
                return Info.ProvideExp_Rate4;
            }
            else if(rating == 5)
            {
                return Info.ProvideExp_Rate5;
            }
            else if(rating == 6)
            {
                return Info.ProvideExp_Rate6;
            }
            else if(rating == 7)
            {
                return Info.ProvideExp_Rate7;
            }
        }

        return 0;
    }

    /// <summary>
    /// Turns total experience into a level using the rating's RequireExp column. Levels are visited
    /// in ascending order: an exact match returns that level, and the first level whose requirement
    /// exceeds exp returns the level before it. E.g. with requirements 0, 100, 250 at levels 1 to
    /// 3, exp 180 passes levels 1 and 2 and stops at 3, returning 2; exp 250 returns 3.
    /// </summary>
    public int GetExpLevel(int rating, int exp)
    {
        int BaseLevel = 1;

        // Zero experience is level 1 without scanning.
        if(exp == 0)
        {
            return BaseLevel;
        }

        // Once the row at EtcData.TranscendenceMAXLevel is reached with exp above its requirement,
        // that level is returned and higher rows are never looked at; if exp passes every row
        // without that happening, or rating is outside 1 to 7, the loop ends and the result is 1.
        foreach(TrainingLevelupExpInfo Info in TrainingLevelupExpInfos.Values)
        {
            if(rating == 1)
            {
                if(Info.RequireExp_Rate1 == exp)
                {
                    return Info.Level;
                }
                else if(Info.RequireExp_Rate1 > exp)
                {
                    // If the very first row already exceeds exp, this returns one less than the
                    // lowest Level, e.g. 0 when level 1 requires 50 and exp is 30.
                    return (Info.Level - 1);
                }
                else
                {
                    // Reached only when exp is above this row's requirement, so the inner test
                    // always holds here and this row caps the result.
                    if(Info.Level == EtcData.TranscendenceMAXLevel)
                    {
                        if(exp >= Info.RequireExp_Rate1)
                            return EtcData.TranscendenceMAXLevel;
                    }
                }
            }
            else if(rating == 2)
            {
                if(Info.RequireExp_Rate2 == exp)
                {
                    return Info.Level;
                }
                else if(Info.RequireExp_Rate2 > exp)
                {
                    return (Info.Level - 1);
                }
                else
                {
                    if(Info.Level == EtcData.TranscendenceMAXLevel)
                    {
                        if(exp >= Info.RequireExp_Rate2)
                            return EtcData.TranscendenceMAXLevel;
                    }
                }
            }
            else if(rating == 3)
            {
                if(Info.RequireExp_Rate3 == exp)
                {
                    return Info.Level;
                }
                else if(Info.RequireExp_Rate3 >= exp)
                {
                    return (Info.Level - 1);
                }
                else
                {
                    if(Info.Level == EtcData.TranscendenceMAXLevel)
                    {
                        if(exp >= Info.RequireExp_Rate3)
                            return EtcData.TranscendenceMAXLevel;
                    }
                }
            }
            else if(rating == 4)
            {
                if(Info.RequireExp_Rate4 == exp)
                {
                    return Info.Level;
                }
                else if(Info.RequireExp_Rate4 >= exp)
                {
                    return (Info.Level - 1);
                }
                else
                {
                    if(Info.Level == EtcData.TranscendenceMAXLevel)
                    {
                        if(exp >= Info.RequireExp_Rate4)
                            return EtcData.TranscendenceMAXLevel;
                    }
                }
            }
            else if(rating == 5)
            {
                if(Info.RequireExp_Rate5 == exp)
                {
                    return Info.Level;
                }
                else if(Info.RequireExp_Rate5 >= exp)
                {
                    return (Info.Level - 1);
                }
                else
                {
                    if(Info.Level == EtcData.TranscendenceMAXLevel)
                    {
                        if(exp >= Info.RequireExp_Rate5)
                            return EtcData.TranscendenceMAXLevel;
                    }
                }
            }
            else if(rating == 6)
            {
                if(Info.RequireExp_Rate6 == exp)
                {
                    return Info.Level;
                }
                else if(Info.RequireExp_Rate6 >= exp)
                {
                    return (Info.Level - 1);
                }
                else
                {
                    if(Info.Level == EtcData.TranscendenceMAXLevel)
                    {
                        if(exp >= Info.RequireExp_Rate6)
                            return EtcData.TranscendenceMAXLevel;
                    }
                }
            }
            else if(rating == 7)
            {
                if(Info.RequireExp_Rate7 == exp)
                {
                    return Info.Level;
                }
                else if(Info.RequireExp_Rate7 >= exp)
                {
                    return (Info.Level - 1);
                }
                else
                {
                    if(Info.Level == EtcData.TranscendenceMAXLevel)
                    {
                        if(exp >= Info.RequireExp_Rate7)
                            return EtcData.TranscendenceMAXLevel;
                    }
                }
            }
        }

        return BaseLevel;
    }

    /// <summary>
    /// Whole row for one level, or null when the level is not in the table.
    /// </summary>
    public TrainingLevelupExpInfo? GetLevelupExpInfo(int level)
    {
        TrainingLevelupExpInfo Info;
        if(TrainingLevelupExpInfos.TryGetValue(level, out Info))
        {
            return Info;
        }

        return null;
    }

    public void TrainingLevelupExpDataTable(ArrayList pData)
    {
        // Rows start at pData[1]; all sixteen numeric columns must be present and parse, or the
        // load throws.
        for(int i = 1; i < pData.Count; i++)
        {
            TrainingLevelupExpInfo LInfo;
            LInfo = new TrainingLevelupExpInfo();

            Hashtable hTable = (Hashtable)pData[i];

            string Level = hTable["Level"].ToString();
            LInfo.Level = int.Parse(Level);
            
            string RequireExp_Rate1 = hTable["RequireExp_Rate1"].ToString();
            LInfo.RequireExp_Rate1 = int.Parse(RequireExp_Rate1);
            
            string RequireExp_Rate2 = hTable["RequireExp_Rate2"].ToString();
            LInfo.RequireExp_Rate2 = int.Parse(RequireExp_Rate2);
            
            string RequireExp_Rate3 = hTable["RequireExp_Rate3"].ToString();
            LInfo.RequireExp_Rate3 = int.Parse(RequireExp_Rate3);
            
            string RequireExp_Rate4 = hTable["RequireExp_Rate4"].ToString();
            LInfo.RequireExp_Rate4 = int.Parse(RequireExp_Rate4);
            
            string RequireExp_Rate5 = hTable["RequireExp_Rate5"].ToString();
            LInfo.RequireExp_Rate5 = int.Parse(RequireExp_Rate5);
            
            string RequireExp_Rate6 = hTable["RequireExp_Rate6"].ToString();
            LInfo.RequireExp_Rate6 = int.Parse(RequireExp_Rate6);
            
            string RequireExp_Rate7 = hTable["RequireExp_Rate7"].ToString();
            LInfo.RequireExp_Rate7 = int.Parse(RequireExp_Rate7);
            
            string ProvideExp_Rate1 = hTable["ProvideExp_Rate1"].ToString();
            LInfo.ProvideExp_Rate1 = int.Parse(ProvideExp_Rate1);
            
            string ProvideExp_Rate2 = hTable["ProvideExp_Rate2"].ToString();
            LInfo.ProvideExp_Rate2 = int.Parse(ProvideExp_Rate2);
            
            string ProvideExp_Rate3 = hTable["ProvideExp_Rate3"].ToString();
            LInfo.ProvideExp_Rate3 = int.Parse(ProvideExp_Rate3);
            
            string ProvideExp_Rate4 = hTable["ProvideExp_Rate4"].ToString();
            LInfo.ProvideExp_Rate4 = int.Parse(ProvideExp_Rate4);
            
            string ProvideExp_Rate5 = hTable["ProvideExp_Rate5"].ToString();
            LInfo.ProvideExp_Rate5 = int.Parse(ProvideExp_Rate5);
            
            string ProvideExp_Rate6 = hTable["ProvideExp_Rate6"].ToString();
            LInfo.ProvideExp_Rate6 = int.Parse(ProvideExp_Rate6);

            string ProvideExp_Rate7 = hTable["ProvideExp_Rate7"].ToString();
            LInfo.ProvideExp_Rate7 = int.Parse(ProvideExp_Rate7);

            string SkillLevel = hTable["SkillLevel"].ToString();
            LInfo.SkillLevel = int.Parse(SkillLevel);

            // Keyed by Level; a repeated Level makes Add throw ArgumentException.
            TrainingLevelupExpInfos.Add(LInfo.Level, LInfo);
        }
    }
}
