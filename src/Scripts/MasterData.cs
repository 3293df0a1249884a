using System;
using System.Collections;
using System.Collections.Generic;
public class MasterData
{
    static private MasterData i;
    public enum MasterType
    {
        Basic, Add, AI
    }
    /// <summary>
    /// Record for one master row. Because it is a struct, every lookup returns a copy, but the
    /// Buffs array inside is shared between those copies.
    /// </summary>
    public struct MasterInfo
    {
        public int MasterIndex;          // 마스터 인덱스
        public string Name;              // 마스터 이름
        public MasterType MasterType;    // 기본마스터:0 , 추가마스터:1, AI마스터:2; 
        public int ActiveSkillIndex1;
        public int ActiveSkillCount1;    // 스킬발동에 필요한 마나
        public int ActiveSkillIcon1;     // 스킬 아이콘
        public int ActiveSkillIndex2;
        public int ActiveSkillCount2;    // 스킬발동에 필요한 마나
        public int ActiveSkillIcon2;     // 스킬 아이콘        
        /// <summary>
        /// After parsing this always holds four entries, filled from the PassiveSkill1Index to
        /// PassiveSkill4Index columns in that order.
        /// </summary>
        public int[]Buffs;               // 패시브스킬 
        public string Head;              // 머리
        public string Glove;             // 장갑        
        public string Bust;              // 몸
        public string Resources;         // 마스터가 로딩해야할 모델.      
        public string Texture;           // 마스터 이미지 
        public string Desc;              // 설명
        public string Dialogue_1;        // 대사.
        public string Dialogue_2;        // 취식대사.        
        public int Status;               // 정보노출여부
        public int BuyPrice;
        public int MoneyType;            // 0 : 골드, 1 : 다이아
    };

    /// <summary>
    /// Keyed by MasterIndex, so enumerating Values runs in ascending MasterIndex order.
    /// </summary>
    public IDictionary<int, MasterInfo> MasterInfos = new SortedDictionary<int, MasterInfo>();

    public MasterData() { }

    public static string szData = String.Empty;
    public static MasterData I
    {
        // szData must hold the table text before this first read. i is assigned before parsing
        // starts, so if parsing throws, i stays set and later reads return the partly filled
        // instance without parsing again.
        get { if (i == null) { i = new MasterData(); ArrayList A = XMLMiniParser.ParseString(szData, EUtil.DataType.MasterData); i.MasterDataTable(A); szData = String.Empty; } return i; }
    }
    public static void Delete()
    {
        if (i != null)
        {
            i.MasterInfos.Clear(); i.MasterInfos = null;
            i = null;
            GC.Collect();
        }
    }

    /// <summary>
    /// Returns null when the index is absent; otherwise it returns a copy of the stored record.
    /// </summary>
    public MasterInfo? GetMasterInfo(int MasterIndex)
    {
        if (MasterInfos.ContainsKey(MasterIndex))
        {
            return MasterInfos[MasterIndex];
        }
        return null;
    }

    /// <summary>
    /// Scans every record on each call. Values enumerate in key order, so the list comes out sorted
    /// by MasterIndex, and it is empty rather than null when nothing matches.
    /// </summary>
    public List<int> GetMasterTypeIndexs(MasterType type)
    {
        List<int> IndexList = new List<int>();

        foreach (MasterInfo val in MasterInfos.Values)
        {
            if (val.MasterType == type)
            {
                IndexList.Add(val.MasterIndex);
            }
        }
        return IndexList;
    }

    public void MasterDataTable(ArrayList pData)
    {
        // Starts at 1, so pData[0] is never read. Each row must contain every column named below:
        // a missing key yields null and ToString throws, and non-numeric text makes int.Parse
        // throw.
        for (int i = 1; i < pData.Count; i++)
        {
            MasterInfo add;
            add = new MasterInfo();
            add.Buffs = new int[4];
            Hashtable info = (Hashtable)pData[i];

            string keyName = info["MasterIndex"].ToString();
            add.MasterIndex = int.Parse(keyName);

            keyName = info["MasterName"].ToString();
            add.Name = keyName;

            keyName = info["MasterType"].ToString();
            // The cast does not check range, so a column value of 3 or more yields a MasterType
            // with no named member.
            add.MasterType = (MasterType)int.Parse(keyName);


            // 액티브 스킬 1 
            keyName = info["ActiveSkill1Index"].ToString();
            add.ActiveSkillIndex1 = int.Parse(keyName);

            keyName = info["ActiveSkill1Count"].ToString();
            add.ActiveSkillCount1 = int.Parse(keyName);

            keyName = info["ActiveSkill1Icon"].ToString();
            add.ActiveSkillIcon1 = int.Parse(keyName);

            // 액티브 스킬 1 

            // 액티브 스킬 2
            keyName = info["ActiveSkill2Index"].ToString();
            add.ActiveSkillIndex2 = int.Parse(keyName);

            keyName = info["ActiveSkill2Count"].ToString();
            add.ActiveSkillCount2 = int.Parse(keyName);

            keyName = info["ActiveSkill2Icon"].ToString();
            add.ActiveSkillIcon2 = int.Parse(keyName);
            // 액티브 스킬 2

            // 패시브 스킬정보
            keyName = info["PassiveSkill1Index"].ToString();
            add.Buffs[0] = int.Parse(keyName);
            keyName = info["PassiveSkill2Index"].ToString();
            add.Buffs[1] = int.Parse(keyName);
            keyName = info["PassiveSkill3Index"].ToString();
            add.Buffs[2] = int.Parse(keyName);
            keyName = info["PassiveSkill4Index"].ToString();
            add.Buffs[3] = int.Parse(keyName);
            // 패시브 스킬 정보

            keyName = info["Description"].ToString();
            add.Desc = keyName;

            keyName = info["Resources"].ToString();
            add.Resources = keyName;

            keyName = info["Texture"].ToString();
            add.Texture = keyName;

            keyName = info["Head"].ToString();
            add.Head = keyName;
            keyName = info["Glove"].ToString();
            add.Glove = keyName;
            keyName = info["Bust"].ToString();
            add.Bust = keyName;

            
            keyName = info["Dialogue_1"].ToString();
            add.Dialogue_1 = keyName;
            keyName = info["Dialogue_2"].ToString();
            add.Dialogue_2 = keyName;




            keyName = info["Status"].ToString();
            add.Status = int.Parse(keyName);
            keyName = info["BuyPrice"].ToString();
            add.BuyPrice = int.Parse(keyName);
            keyName = info["MoneyType"].ToString();
            add.MoneyType = int.Parse(keyName);

            // Add throws if two rows share a MasterIndex, which stops the load at that row.
            MasterInfos.Add(add.MasterIndex, add);
        }
    }
}
