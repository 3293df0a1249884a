/*
 * Loads monster production entries from the XML in szData on the first read of I, each tying a
 * monster index to a piece, its texts and image, and the piece and gold amounts required. Entries
 * are keyed by row position starting at 0, not by their Index column. One getter looks an entry up
 * by that key, and two scan the entries in key order for the first matching MobIndex or
 * PieceIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EUtil;

public class TrainingProductionData
{
    private static TrainingProductionData i;
    /// <summary>
    /// Keys run 0, 1, 2, ... in file row order, set by TrainingProductionDataTable as i-1.
    /// </summary>
    public IDictionary<int, TrainingProductionInfo> TrainingProductionInfos = new SortedDictionary<int, TrainingProductionInfo>();                      // Production Information

	// info
    public TrainingProductionData()
    {
    }

    /// <summary>
    /// Needs the XML text before the first read of I; emptied after parsing.
    /// </summary>
    public static string szData = string.Empty; // data string

	// Singleton
	public static TrainingProductionData I
	{
		get
		{
            if(i == null)
            {
                i                       = new TrainingProductionData();

                ArrayList table         = XMLMiniParser.ParseString(szData, DataType.TrainingProductionData);
                i.TrainingProductionDataTable(table);

                szData                  = string.Empty; // release memory resource
            }

			return i;
		}
	}

    public struct TrainingProductionInfo                                                // Production Information structures
    {
        public int      Index;
        public int		MobIndex;                    // Monster index
        public int		PieceIndex;                  // Piece index
        public string	szPieceName;               // Piece name
        public string	szPieceDesc;                // Piece description
        public int		PieceImage;                 // Piece Img
        public int		RequirValues;               // Required piece
        public int		RequirGold;                 // Required gold
    }

    public static void Delete()                             // delete.
    {
        if(i != null)
        {
            i.TrainingProductionInfos   = null;
            i                           = null;
            System.GC.Collect();                            // garbage collection.
        }
    }

    /// <summary>
    /// Production Whatever was obtained from the index information
    /// </summary>
    /// <param name="index">Whatever index</param>
    /// <returns>Whatever information</returns>
    public TrainingProductionInfo? GetTrainingProductionIndexInfo(int index)
    {
        TrainingProductionInfo Info;
        // The index is the row-position key (0 for the first data row), not the Index column, so
        // the two agree only when the file's Index values run 0, 1, 2 in order.
        if(TrainingProductionInfos.TryGetValue(index, out Info))
        {
            return Info;
        }

        return null;
    }

    public TrainingProductionInfo? GetTrainingProductionInfo(int mobIndex)
    {
        // First entry in row order with this MobIndex, or null; a monster listed twice resolves to
        // its earlier row.
        foreach(TrainingProductionInfo Info in TrainingProductionInfos.Values)
        {
            if(Info.MobIndex == mobIndex)
                return Info;
        }

        return null;
    }

    public TrainingProductionInfo? GetTrainingProductionPieceIndexInfo(int pieceIndex)
    {
        // Same scan as GetTrainingProductionInfo, matching PieceIndex instead.
        foreach(TrainingProductionInfo Info in TrainingProductionInfos.Values)
        {
            if(Info.PieceIndex == pieceIndex)
                return Info;
        }

        return null;
    }

    /// <summary>
    /// Production setting value
    /// </summary>
    /// <param name="pData"> Production settings Information</param>
    public void TrainingProductionDataTable(ArrayList pData)
    {
        // contents row
        for(int i = 1; i < pData.Count; i++)
        {
            // Rows start at pData[1]; a missing column or non-numeric cell throws and stops the
            // load, while PieceName and PieceDesc are kept as text.
            TrainingProductionInfo SInfo;
            SInfo                       = new TrainingProductionInfo();

            Hashtable hTable            = (Hashtable)pData[i];

            string Index                = hTable["Index"].ToString();
            SInfo.Index                 = int.Parse(Index);

            string MobIndex             = hTable["MobIndex"].ToString();
            SInfo.MobIndex              = int.Parse(MobIndex);

            string PieceIndex           = hTable["PieceIndex"].ToString();
            SInfo.PieceIndex            = int.Parse(PieceIndex);

            SInfo.szPieceName           = hTable["PieceName"].ToString();
            SInfo.szPieceDesc           = hTable["PieceDesc"].ToString();

            string PieceImage           = hTable["PieceImage"].ToString();
            SInfo.PieceImage            = int.Parse(PieceImage);

            string RequirValues         = hTable["RequirValues"].ToString();
            SInfo.RequirValues          = int.Parse(RequirValues);

            string RequirGold           = hTable["RequirGold"].ToString();
            SInfo.RequirGold            = int.Parse(RequirGold);

            // Key is i-1, so pData[1] gets key 0; keys never repeat, so Add cannot collide even
            // when Index values do.
            TrainingProductionInfos.Add(i-1, SInfo);
        }
    }
}
