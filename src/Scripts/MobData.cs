using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class MobData
{
    static private MobData i;
    /// <summary>
    /// One monster row. It is copied on every return, but the PassiveSkillIndexs array is shared
    /// between copies, so writing into that array changes the stored record.
    /// </summary>
    public struct MobInfo
    {
        public int MobAccountID;
        public int Index; // 몬스터 인덱스
        public int Rating;
        public int Tier;
        public string Name; // 몬스터 이름
        public string imageName;
        public float Size;
        public float Height;
        public float UIHeight;
        public float Near;

        public string Icon;              // 몬스터 아이콘.
        public EUtil.MobProperty eProperty; // 몬스터 종족
        public int Cost; // 코스트
        public EUtil.MobMainType eMainType; // 스킬 발동형태.
        public EUtil.MobSubType eSubType; // 기사/궁수/법사/사제

        public int EvolutionMobIndex;    // 진화 몬스터 인덱스
        public int Price;                // 판매다이아

        public int BattleGold;           // 몬스터 전투시 골드

        public int Texture;              // 텍스쳐 

        public int AttackIndex; // 기본 공격 인덱스.
        /// <summary>
        /// Counts how many of SkillIndex0 and SkillIndex1 were not the exact text -1, so it is 0, 1
        /// or 2.
        /// </summary>
        public int SkillTotalCnt; // 기본스킬개수
        public int SkillIndex0; // 스킬 인덱스 0
        public int SkillIndex1; // 스킬 인덱스 1
        public int SkillIcon1;
        public int SkillIcon2;
        public int AttackCnt; // 기본 공격 횟수 
        public int Skill0Cnt; // 스킬0 공격 횟수
        public int Skill1Cnt; // 스킬1 공격 횟수 
        public int SkillInvokePercent; //자동스킬 발동 확률. 
        public int InvokeCondition;    // 0:과거방식, 1:시간제 
        public float PlusSkillPercent; //자동스킬 스킬별 추가 확률. 
        public int PlusAttackCnt; // 기본 공격 추가횟수 / 강화  
        public int PlusSkillCnt; // 스킬 공격 추가횟수 / 강화
        /// <summary>
        /// Four entries, filled from the PassiveSkill0Index to PassiveSkill3Index columns.
        /// </summary>
        public int[] PassiveSkillIndexs; //  패시브 스킬.

        public int EquipItemCount; //몬스터 기본 지닐 수 있는 장비아이템 개수.

        /// <summary>
        /// Set to Skill00, Skill01 or an empty string from the numeric Skill0name column;
        /// Skill1Name follows the same rule from Skill1name.
        /// </summary>
        public string Skill0Name;
        public string Skill1Name;
        public int Hp;
        /// <summary>
        /// Each stat with two step fields grows in GetMobInfo(int, int): Step1 applies per level
        /// above 1, and Step2 applies per level above 20.
        /// </summary>
        public float HPIncreaseStep1;
        public float HPIncreaseStep2;
        public int Attack;
        public float AttIncreaseStep1;
        public float AttIncreaseStep2;
        public int Defense;
        public float DefIncreaseStep1;
        public float DefIncreaseStep2;
        public float CriticalPercent;      
        public float CCIncreaseStep1;      
        public float CCIncreaseStep2;        
        public float CriticalDamage;        
        public float CDRIncreaseStep1;    
        public float CDRIncreaseStep2;     
        public float CriticalResist;       
        public float CRIncreaseStep1;      
        public float CRIncreaseStep2;      
        public float Avoid;        
        public float Accuracy;    
        public float DefenceDivisor;       
        public float GetMagicPointOnAttack;
        public float GetMagicPointOnDefence;
        public int LeaderSkillIndex;
        public int M_IndividualUp;      // 드롭 카드 개체값
        public int Power;
        public int Intelligence;
        public int Focus;
        public int ComboEvasionRate;
        public int Durabiliy;
        public EUtil.DropGrade BookReyty; // 도감 등급

        public string Desc;                // 몬스터 설명        
    }

    /// <summary>
    /// Per-element values for one property row. The water, fire, wind and earth fields are parsed
    /// from columns of the same names.
    /// </summary>
    public struct MobProperty
    {
        public EUtil.MobProperty eProperty; // 속성 
        public float free;
        public float water;
        public float fire;
        public float wind;
        public float earth;
    }

    /// <summary>
    /// Keyed by 1-based row position, not by Index, so key order is the order of rows in the data.
    /// </summary>
    public IDictionary<int, MobInfo> MobInfos = new SortedDictionary<int, MobInfo>();

    /// <summary>
    /// Also keyed by 1-based row position; GetMobPlusInfo looks entries up by eProperty.
    /// </summary>
    public IDictionary<int, MobProperty> MobPlusInfos = new SortedDictionary<int, MobProperty>();

    public MobData() { }

    /// <summary>
    /// Four slot numbers. Every entry built by CreateRandPointData holds 0, 1, 2 and 3 once each,
    /// in a different order.
    /// </summary>
    public struct SpwanPoint
    {
        public int one;
        public int two;
        public int three;
        public int four;
    }

    /// <summary>
    /// Null until MobDataTable runs; each call to that method replaces it with a new four-entry
    /// list.
    /// </summary>
    public List<SpwanPoint> spRand;


    public static string szMobData = String.Empty;
    /// <summary>
    /// Both strings must be filled before the first read of I. They are emptied only after both
    /// tables have been parsed.
    /// </summary>
    public static string szMobPropertyData = String.Empty;

    public static MobData I
    {
        get
        {
            // The instance is stored before parsing starts, so an exception in either table leaves
            // i set, and later reads return the partly loaded instance. The mob table is parsed
            // before the property table.
            if (i == null) {
                i = new MobData();
                ArrayList A = XMLMiniParser.ParseString(szMobData, EUtil.DataType.MobData);
                i.MobDataTable(A);
                A = XMLMiniParser.ParseString(szMobPropertyData, EUtil.DataType.MobPropertyPlus);
                i.MobPropertyDataTable(A);
                szMobData = String.Empty;
                szMobPropertyData = String.Empty;
            }
            return i;
        }
    }

    public static void Delete()
    {
        if (i != null)
        {
            // Nulls both dictionaries and the instance, then forces a collection. Structs already
            // returned to callers stay usable because they are copies.
            i.MobInfos = null;
            i.MobPlusInfos = null;
            i = null;
            GC.Collect();
        }
    }

    /// <summary>
    /// Counts the levels past 20 for the second growth step: 25 gives 5, while 20 or any lower
    /// level gives 0.
    /// </summary>
    private int ResLevel(int Level)
    {
        if (Level > 20)
        {
            return Level - 20;
        }
        return (0);
    }

    /// <summary>
    /// Finds the first record whose Index matches and returns a copy with Attack, Defense, Hp and
    /// the three critical stats raised for Level. The stored record keeps its base values.
    /// </summary>
    public MobInfo? GetMobInfo(int MobIndex, int Level)
    {
        foreach (MobInfo val in MobInfos.Values)
        {
            if (val.Index == MobIndex)
            {
                MobInfo stat = val;

                // Each product is truncated to int separately. Example: Attack 100,
                // AttIncreaseStep1 2.5 and AttIncreaseStep2 4 at Level 25 give 100 + (int)(24 *
                // 2.5) + (int)(5 * 4) = 180. At Level 1 both added terms are 0, and a Level below
                // 1 makes the first term negative.
                stat.Attack = stat.Attack + (int)((Level - 1) * stat.AttIncreaseStep1) + (int)(ResLevel(Level) * stat.AttIncreaseStep2);
                stat.Defense = stat.Defense + (int)((Level - 1) * stat.DefIncreaseStep1) + (int)(ResLevel(Level) * stat.DefIncreaseStep2);
                stat.Hp = stat.Hp + (int)((Level - 1) * stat.HPIncreaseStep1) + (int)(ResLevel(Level) * stat.HPIncreaseStep2);

                // The critical stats stay float, so nothing is truncated here. Example:
                // CriticalPercent 5 with CCIncreaseStep1 0.1 at Level 11 gives 5 + 10 * 0.1 = 6,
                // with no Step2 part because 11 is not above 20.
                stat.CriticalPercent = stat.CriticalPercent + ((Level - 1) * stat.CCIncreaseStep1) + (ResLevel(Level) * stat.CCIncreaseStep2);
                stat.CriticalDamage = stat.CriticalDamage + ((Level - 1) * stat.CDRIncreaseStep1) + (ResLevel(Level) * stat.CDRIncreaseStep2);
                stat.CriticalResist = stat.CriticalResist + ((Level - 1) * stat.CRIncreaseStep1) + (ResLevel(Level) * stat.CRIncreaseStep2);

                return stat;
            }
        }
        // Returns null when no record has that Index, whatever the Level.
        return null;
    }

    /// <summary>
    /// Recounts on every call by scanning all records; the result is not cached.
    /// </summary>
    public int GetHeroBookMobCount()
    {
        int count = 0;
        foreach (MobInfo val in MobInfos.Values)
        {
            if (val.Index < 10000)
            {
                ++count;
            }
        }

        return count;
    }

    /// <summary>
    /// Runs the same scan as the leveled overload but returns the base stats unchanged.
    /// </summary>
    public MobInfo? GetMobInfo(int MobIndex)
    {
        foreach (MobInfo val in MobInfos.Values)
        {
            if (val.Index == MobIndex)
            {
                return val;
            }
        }
        return null;
    }

    /// <summary>
    /// Linear scan of the property rows. The first row with a matching eProperty wins; null is
    /// returned if none matches.
    /// </summary>
    public MobProperty? GetMobPlusInfo(EUtil.MobProperty eP)
    {
        foreach (MobProperty val in MobPlusInfos.Values)
        {
            if (val.eProperty == eP)
            {
                return val;
            }
        }
        return null;
    }

    /// <summary>
    /// Reads rows from index 1, so pData[0] is never used. Every named column must exist and parse,
    /// or the method throws partway through, and records already added stay in MobInfos.
    /// </summary>
    public void MobDataTable(ArrayList pData)
    {
        for (int i = 1; i < pData.Count; i++)
        {
            MobInfo add;
            add = new MobInfo();
            Hashtable info = (Hashtable)pData[i];

            string keyName = info["Index"].ToString();
            add.Index = int.Parse(keyName);


            keyName = info["Rating"].ToString();
            add.Rating = int.Parse(keyName);


            keyName = info["Tier"].ToString();
            add.Tier = int.Parse(keyName);



            add.Name = info["Name"].ToString();
            add.imageName = info["Image"].ToString();
            add.Icon = info["Icon"].ToString();

            keyName = info["Size"].ToString();
            // Floats are parsed with the invariant culture, so a period is the decimal separator
            // whatever the device locale.
            add.Size = float.Parse(keyName, CultureInfo.InvariantCulture);

            keyName = info["Height"].ToString();
            add.Height = float.Parse(keyName, CultureInfo.InvariantCulture);

            keyName = info["UIHeight"].ToString();
            add.UIHeight = float.Parse(keyName, CultureInfo.InvariantCulture);

            keyName = info["Near"].ToString();
            add.Near = float.Parse(keyName, CultureInfo.InvariantCulture);



            keyName = info["Property"].ToString();
            add.eProperty = (EUtil.MobProperty)int.Parse(keyName);

            keyName = info["Cost"].ToString();
            add.Cost = int.Parse(keyName);

            add.eMainType = (EUtil.MobMainType)int.Parse(info["MainType"].ToString());
            add.eSubType = (EUtil.MobSubType)int.Parse(info["SubType"].ToString());

            add.EvolutionMobIndex = int.Parse(info["EvolutionMobIndex"].ToString());



            keyName = info["Price"].ToString();
            add.Price = int.Parse(keyName);

            keyName = info["BattleGold"].ToString();
            add.BattleGold = int.Parse(keyName);



            keyName = info["Texture"].ToString();
            add.Texture = int.Parse(keyName);

            keyName = info["AttackIndex"].ToString();
            // The exact text -1 is stored without parsing; any other text must parse as an int.
            if (!keyName.Equals("-1"))
            {
                add.AttackIndex = int.Parse(keyName);
            }
            else
            {
                add.AttackIndex = -1;
            }

            int TotalCount = 0;

            // Only the exact text -1 marks a skill as absent and leaves it out of TotalCount; text
            // such as -01 still parses and counts. Example: SkillIndex0 12 and SkillIndex1 -1 give
            // SkillTotalCnt 1.
            keyName = info["SkillIndex0"].ToString();
            if (!keyName.Equals("-1"))
            {
                add.SkillIndex0 = int.Parse(keyName);
                TotalCount++;
            }
            else
            {
                add.SkillIndex0 = -1;
            }

            keyName = info["SkillIndex1"].ToString();
            if (!keyName.Equals("-1"))
            {
                add.SkillIndex1 = int.Parse(keyName);
                TotalCount++;
            }
            else
            {
                add.SkillIndex1 = -1;
            }

            add.SkillTotalCnt = TotalCount;

            keyName = info["EquipItemCount"].ToString();
            add.EquipItemCount = int.Parse(keyName);

            keyName = info["SkillIcon1"].ToString();
            add.SkillIcon1 = int.Parse(keyName);
            keyName = info["SkillIcon2"].ToString();
            add.SkillIcon2 = int.Parse(keyName);

            keyName = info["AttackCnt"].ToString();
            add.AttackCnt = int.Parse(keyName);
            keyName = info["Skill0Cnt"].ToString();
            add.Skill0Cnt = int.Parse(keyName);
            keyName = info["Skill1Cnt"].ToString();
            add.Skill1Cnt = int.Parse(keyName);

            keyName = info["SkillInvokePercent"].ToString();
            add.SkillInvokePercent = int.Parse(keyName);

            keyName = info["InvokeCondition"].ToString();
            add.InvokeCondition = int.Parse(keyName);

            keyName = info["PlusSkillInvokePercent"].ToString();
            add.PlusSkillPercent = float.Parse(keyName, CultureInfo.InvariantCulture);


            keyName = info["PlusAttackCnt"].ToString();
            add.PlusAttackCnt = int.Parse(keyName);
            keyName = info["PlusSkillCnt"].ToString();
            add.PlusSkillCnt = int.Parse(keyName);

            keyName = info["Skill0name"].ToString();
            // Only 0 and 1 map to a name; any other number leaves Skill0Name empty.
            int type = int.Parse(keyName);
            if (type == 0)
            {
                add.Skill0Name = "Skill00";
            }
            else if (type == 1)
            {
                add.Skill0Name = "Skill01";
            }
            else
            {
                add.Skill0Name = String.Empty;
            }

            keyName = info["Skill1name"].ToString();
            int type1 = int.Parse(keyName);
            if (type1 == 0)
            {
                add.Skill1Name = "Skill00";
            }
            else if (type1 == 1)
            {
                add.Skill1Name = "Skill01";
            }
            else
            {
                add.Skill1Name = String.Empty;
            }

            add.Hp = int.Parse(info["HitPoint"].ToString());
            add.HPIncreaseStep1 = float.Parse(info["HPIncreaseStep1"].ToString(), CultureInfo.InvariantCulture);
            add.HPIncreaseStep2 = float.Parse(info["HPIncreaseStep2"].ToString(), CultureInfo.InvariantCulture);
            add.Attack = int.Parse(info["Attack"].ToString());
            add.AttIncreaseStep1 = float.Parse(info["AttIncreaseStep1"].ToString(), CultureInfo.InvariantCulture);
            add.AttIncreaseStep2 = float.Parse(info["AttIncreaseStep2"].ToString(), CultureInfo.InvariantCulture);
            add.Defense = int.Parse(info["Defence"].ToString());
            add.DefIncreaseStep1 = float.Parse(info["DefIncreaseStep1"].ToString(), CultureInfo.InvariantCulture);
            add.DefIncreaseStep2 = float.Parse(info["DefIncreaseStep2"].ToString(), CultureInfo.InvariantCulture);
            add.CriticalPercent = float.Parse(info["CriticalChance"].ToString(), CultureInfo.InvariantCulture);
            add.CCIncreaseStep1 = float.Parse(info["CCIncreaseStep1"].ToString(), CultureInfo.InvariantCulture);
            add.CCIncreaseStep2 = float.Parse(info["CCIncreaseStep2"].ToString(), CultureInfo.InvariantCulture);
            add.CriticalDamage = float.Parse(info["CriticalDamageRate"].ToString(), CultureInfo.InvariantCulture);
            add.CDRIncreaseStep1 = float.Parse(info["CDRIncreaseStep1"].ToString(), CultureInfo.InvariantCulture);
            add.CDRIncreaseStep2 = float.Parse(info["CDRIncreaseStep2"].ToString(), CultureInfo.InvariantCulture);
            add.CriticalResist = float.Parse(info["CriticalResist"].ToString(), CultureInfo.InvariantCulture);
            add.CRIncreaseStep1 = float.Parse(info["CRIncreaseStep1"].ToString(), CultureInfo.InvariantCulture);
            add.CRIncreaseStep2 = float.Parse(info["CRIncreaseStep2"].ToString(), CultureInfo.InvariantCulture);
            // Field and column names differ here: Avoid comes from DodgeChance and Accuracy from
            // HitChance, just as Hp comes from HitPoint and Defense from Defence above.
            add.Avoid = float.Parse(info["DodgeChance"].ToString(), CultureInfo.InvariantCulture);
            add.Accuracy = float.Parse(info["HitChance"].ToString(), CultureInfo.InvariantCulture);
            
            add.GetMagicPointOnAttack = float.Parse(info["GetMagicPointOnAttack"].ToString(), CultureInfo.InvariantCulture);
            add.GetMagicPointOnDefence = float.Parse(info["GetMagicPointOnDefence"].ToString(), CultureInfo.InvariantCulture);
            
            add.DefenceDivisor = float.Parse(info["DefenceDivisor"].ToString(), CultureInfo.InvariantCulture);



            add.Desc = info["Desc"].ToString();

            add.LeaderSkillIndex = int.Parse(info["LeaderSkillIndex"].ToString());
            add.M_IndividualUp = int.Parse(info["IndividualUp"].ToString());
            add.Power = int.Parse(info["Power"].ToString());
            add.Intelligence = int.Parse(info["Intelligence"].ToString());
            add.Focus = int.Parse(info["Focus"].ToString());
            add.ComboEvasionRate = int.Parse(info["ComboEvasionRate"].ToString());
            // Durabiliy and BookReyty are read from the Durability and BookRarity columns. The
            // BookRarity number is cast to DropGrade without a range check.
            add.Durabiliy = int.Parse(info["Durability"].ToString());
            add.BookReyty = (EUtil.DropGrade)int.Parse(info["BookRarity"].ToString());

            add.PassiveSkillIndexs = new int[4];
            add.PassiveSkillIndexs[0] = int.Parse(info["PassiveSkill0Index"].ToString());
            add.PassiveSkillIndexs[1] = int.Parse(info["PassiveSkill1Index"].ToString());
            add.PassiveSkillIndexs[2] = int.Parse(info["PassiveSkill2Index"].ToString());
            add.PassiveSkillIndexs[3] = int.Parse(info["PassiveSkill3Index"].ToString());

            // The key is the row position i, so a duplicate Index is stored without error, and
            // lookups by Index return the earlier row.
            MobInfos.Add(i, add);
        }

        // The orderings are rebuilt after the mob rows, so a second call replaces spRand instead
        // of appending to it.
        spRand = new List<SpwanPoint>();

        CreateRandPointData();
    }

    /// <summary>
    /// Appends the four fixed orderings in this sequence, which is the sequence GetRandSpPos
    /// indexes into.
    /// </summary>
    private void CreateRandPointData()
    {
        SpwanPoint pos1 = new SpwanPoint();
        pos1.one = 0;
        pos1.two = 1;
        pos1.three = 2;
        pos1.four = 3;

        SpwanPoint pos2 = new SpwanPoint();
        pos2.one = 1;
        pos2.two = 0;
        pos2.three = 3;
        pos2.four = 2;

        SpwanPoint pos3 = new SpwanPoint();
        pos3.one = 2;
        pos3.two = 3;
        pos3.three = 0;
        pos3.four = 1;

        SpwanPoint pos4 = new SpwanPoint();
        pos4.one = 0;
        pos4.two = 3;
        pos4.three = 1;
        pos4.four = 2;

        spRand.Add(pos1);
        spRand.Add(pos2);
        spRand.Add(pos3);
        spRand.Add(pos4);
    }

    /// <summary>
    /// Valid for i from 0 to 3; any other value makes the List indexer throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public SpwanPoint GetRandSpPos(int i)
    {
        return this.spRand[i];
    }

    public void MobPropertyDataTable(ArrayList pData)
    {
        // Uses the same row layout as MobDataTable: pData[0] is skipped, and each row is keyed by
        // its position.
        for (int i = 1; i < pData.Count; i++)
        {
            MobProperty add;
            add = new MobProperty();
            Hashtable info = (Hashtable)pData[i];

            string property = info["Property"].ToString();
            // Integer cast without a range check; GetMobPlusInfo compares against this value.
            add.eProperty = (EUtil.MobProperty)int.Parse(property);

            string keyName = String.Empty;


            keyName = info["water"].ToString();
            add.water = float.Parse(keyName, CultureInfo.InvariantCulture);

            keyName = info["fire"].ToString();
            add.fire = float.Parse(keyName, CultureInfo.InvariantCulture);

            keyName = info["wind"].ToString();
            add.wind = float.Parse(keyName, CultureInfo.InvariantCulture);

            keyName = info["earth"].ToString();
            add.earth = float.Parse(keyName, CultureInfo.InvariantCulture);

            MobPlusInfos.Add(i, add);
        }
    }
}
