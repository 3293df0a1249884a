using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EUtil;

public class TournamentData
{
    /// <summary>
    /// Shared instance behind I; null until the first read and again after Delete.
    /// </summary>
    private static TournamentData i;
    /// <summary>
    /// Keyed by the row's position in the parsed list (1, 2, ...), not by its Index column, so two
    /// rows may share an Index; SortedDictionary enumerates them in that row order.
    /// </summary>
    public IDictionary<int, TournamentInfo> TournamentInfos = new SortedDictionary<int, TournamentInfo>();
    /// <summary>
    /// One entry per distinct TournamentName, in the order the names first appear among the rows.
    /// </summary>
    public List<LeagueInfo> LeagueInfos = new List<LeagueInfo>();

    // info
    public TournamentData()
    {
    }

    /// <summary>
    /// Must hold the XML text before the first read of I; it is cleared after parsing, so a rebuild
    /// after Delete needs it assigned again.
    /// </summary>
    public static string szData = string.Empty; // data string
    // Singleton
    public static TournamentData I
    {
        get
        {
            if (i == null)
            {
                i = new TournamentData();

                ArrayList table = XMLMiniParser.ParseString(szData, DataType.TournamentData);
                i.TournamentDataTable(table);

                szData = string.Empty; // release memory resource
            }

            return i;
        }
    }

    // structures.
    public struct TournamentInfo
    {
        public int      Index;
        public string   TournamentName;
        public string   Symbol;
        public int      OpenIndex;
        public int      MapIndex;
        public int      Gold;
        public int      Ddakzi;
        public int      Piece;
        public int      Item;
        public int      Itemcount;
        public int      Exp;
        public int      NpcIndex;
        public string   MapImage;
        public int      Count;

        /// <summary>
        /// Sets every numeric field except Count to -1, TournamentName and MapImage to the text
        /// "-1", Symbol to empty and Count to 0.
        /// </summary>
        public void Init()                                      // initialize.
        {
            Index               = - 1;
			TournamentName		= "-1";
            Symbol              = string.Empty;
            OpenIndex           = - 1;
            MapIndex            = - 1;
            Gold                = - 1;
            Ddakzi              = - 1;
            Piece               = - 1;
			Item				= - 1;
            Itemcount           = - 1;
            Exp                 = - 1;
            NpcIndex            = - 1;
            MapImage            = "-1";
            Count               = 0;
        }
    }

    /// <summary>
    /// A class rather than a struct, so the instance returned by GetLeague is the one stored in
    /// LeagueInfos and changes made to it are seen by later lookups.
    /// </summary>
    public class LeagueInfo
    {
        public int      LeagueIndex;
        public string   TournamentName;
        /// <summary>
        /// Set by TournamentDataTable to the number of tournament rows carrying this league's name.
        /// </summary>
        public int      totalRank;
		public string	Symbol;

        public LeagueInfo()
        {
        }

        public void Init()                                      // initialize.
        {
            LeagueIndex				= 0;
            TournamentName          = string.Empty;
            totalRank               = 0;
			Symbol					= string.Empty;
        }
    }

    public void Delete()                             // delete.
    {
        i				 = null;

        TournamentInfos = null;

        System.GC.Collect();                                // garbage collection.
    }

    /// <summary>
    /// Counts rows whose TournamentName equals szTName using an ordinal, case-sensitive comparison;
    /// an unknown or null name gives 0.
    /// </summary>
    public int GetTournamentCount(string szTName)
    {
        int TournamentCount = 0;

        foreach(TournamentInfo tournament in TournamentInfos.Values)      // for each.
        {
            if(tournament.TournamentName.Equals(szTName))
            {
                TournamentCount += 1;
            }
        }

        return TournamentCount;
    }

    /// <summary>
    /// Returns each distinct tournament name once, in ascending row order; rows sharing a name
    /// contribute only their first occurrence.
    /// </summary>
    public List<string> GetTournamentName()
    {
        List<string> list = new List<string>();

        foreach(TournamentInfo tournament in TournamentInfos.Values)      // for each.
        {
            if(list.Contains(tournament.TournamentName) == false)
            {
                list.Add(tournament.TournamentName);
            }
        }

        return list;
    }

    /// <summary>
    /// Returns a copy of the first row matching both name and Index, or null when none does, so
    /// callers check HasValue before reading it.
    /// </summary>
    public TournamentInfo? GetTournament(string szTName, int tIndex)
    {
        foreach(TournamentInfo tournament in TournamentInfos.Values)
        {
            if(tournament.TournamentName.Equals(szTName) && tournament.Index == tIndex)
            {
                return tournament;
            }
        }
        return null;
    }

    /// <summary>
    /// Get the appropriate information for rankings 'LeagueName'
    /// </summary>
    /// <param name="tIndex"> league index</param>
    public LeagueInfo GetLeague(int tIndex)
    {
        // Linear scan for the first league whose LeagueIndex, taken from the last character of its
        // name, equals tIndex; null when none does.
        for(int i = 0; i < LeagueInfos.Count; i++)
        {
            if(LeagueInfos[i].LeagueIndex == tIndex)
            {
                return LeagueInfos[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches by exact tournament name, the same key CheckLeagueName uses to keep leagues unique.
    /// </summary>
    public LeagueInfo GetLeague(string szTournament)
    {
        for(int i = 0; i < LeagueInfos.Count; i++)
        {
            if(LeagueInfos[i].TournamentName.Equals(szTournament))
            {
                return LeagueInfos[i];
            }
        }

        return null;
    }

    /// <summary>
    /// TournamentDataConfig
    /// </summary>
    /// <param name="pData"> TournamentDataConfig Information</param>
    public void TournamentDataTable(ArrayList pData)
    {
        // Contents row
        for(int i = 1; i < pData.Count; i++)
        {
            // The loop starts at 1, so pData[0] is never read as a row; each later entry is a
            // Hashtable from column name to cell value.
            TournamentInfo TournamentInfo = new TournamentInfo();
            Hashtable hTable            = (Hashtable)pData[i];
            // A missing column yields null from the Hashtable and ToString then throws, and
            // int.Parse below throws on any non-numeric cell, so one bad row stops the whole load.
            TournamentInfo.TournamentName		= hTable["TournamentName"].ToString();
            string	Index               = hTable["Index"].ToString();
            TournamentInfo.Index				= int.Parse(Index);
            TournamentInfo.Symbol				= hTable["Symbol"].ToString();
            string	OpenIndex           = hTable["OpenIndex"].ToString();
            TournamentInfo.OpenIndex			= int.Parse(OpenIndex);
            TournamentInfo.MapImage				= hTable["Mapimage"].ToString();
            string  MapIndex            = hTable["MapIndex"].ToString();
            TournamentInfo.MapIndex				= int.Parse(MapIndex);
            string  Gold                = hTable["Gold"].ToString();
            TournamentInfo.Gold					= int.Parse(Gold);
            string  Ddakzi              = hTable["Ddakzi"].ToString();
            TournamentInfo.Ddakzi				= int.Parse(Ddakzi);
            string  Piece               = hTable["Piece"].ToString();
            TournamentInfo.Piece				= int.Parse(Piece);
			string  Item				= hTable["Item"].ToString();
			TournamentInfo.Item					= int.Parse(Item);
            string  Itemcount           = hTable["Itemcount"].ToString();
            TournamentInfo.Itemcount			= int.Parse(Itemcount);
            string  Exp                 = hTable["Exp"].ToString();
            TournamentInfo.Exp					= int.Parse(Exp);
            string  NpcIndex            = hTable["Npc"].ToString();
            TournamentInfo.NpcIndex				= int.Parse(NpcIndex);
            string  Count               = hTable["Count"].ToString();
            TournamentInfo.Count				= int.Parse(Count);
            // Keyed by i, so Add cannot collide: each row position is used once.
            TournamentInfos.Add(i, TournamentInfo);
        }

        // Runs only after every row is loaded; CheckLeagueName admits a name only while no league
        // has it, so each distinct name makes exactly one league, taking the Symbol of its first
        // row.
        foreach(TournamentInfo data in TournamentInfos.Values)
        {
            if(CheckLeagueName(data.TournamentName) == true)
            {
                LeagueInfo LeagueInfo   = new LeagueInfo();
                LeagueInfo.TournamentName		= data.TournamentName;
                LeagueInfo.totalRank			= 0;
				LeagueInfo.Symbol				= data.Symbol;
				// The league number is the last character of the name: a name ending in "3" gives
				// LeagueIndex 3. A name ending in a non-digit makes int.Parse throw, and an empty
				// name makes Substring throw.
				string League = LeagueInfo.TournamentName.Substring(LeagueInfo.TournamentName.Length - 1, 1);
				LeagueInfo.LeagueIndex			= int.Parse(League);

				LeagueInfos.Add(LeagueInfo);
            }
        }

        // Separate pass, so GetTournamentCount sees every row; since LeagueInfo is a class,
        // assigning through the local updates the list entry. E.g. three rows with the same name
        // give that league totalRank 3.
        for(int i = 0; i < LeagueInfos.Count ; i++)
        {
            LeagueInfo LeagueInfo   = LeagueInfos[i];
            int Count               = GetTournamentCount(LeagueInfo.TournamentName);
            LeagueInfo.totalRank            = Count;
        }
    }

    /// <summary>
    /// Returns true when no league in LeagueInfos has this name and false once one does;
    /// TournamentDataTable adds a league only on true.
    /// </summary>
    public bool CheckLeagueName(string szName)
    {
        for(int i = 0; i < LeagueInfos.Count; i++)
        {
            LeagueInfo Info = LeagueInfos[i];
            if(Info.TournamentName.Equals(szName))
            {
                return false;
            }
        }

        return true;
    }
}
