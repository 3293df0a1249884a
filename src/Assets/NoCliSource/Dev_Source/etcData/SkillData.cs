using System;
using System.Collections;
using System.Collections.Generic;

public class SkillData
{

    private static SkillData i;
    public static SkillData I
    {
        get
        {
            if (i == null)
            {
                i = new SkillData();

                var pReadText = XMLMiniParser.ParseString(szData, EUtil.DataType.Skill);
                i.SkillDataTable(pReadText);

                // Cleared after parsing, so a rebuild after Delete parses only text assigned
                // later.
                szData = String.Empty;
            }

            return i;
        }
    }

    public static void Delete()
    {
        if (i != null)
        {
            i.SkillInfos = null;
            i = null;

            GC.Collect();
        }
    }

    public static string szData = string.Empty;
    /// <summary>
    /// Keys are row positions (iCnt), not the Index column.
    /// </summary>
    public IDictionary<int, SkillInfo> SkillInfos = new SortedDictionary<int, SkillInfo>();
    public int BuffMaxIndex;

    public struct SkillInfo
    {
        public int Index;
        public string Name;
        public EUtil.AttackType attackType;
        public EUtil.AttackSubType attackSubType1;
        public EUtil.AttackSubType attackSubType2;
        public int Speed;
        public int TurnCnt;
        public float MagnificationValue;
        public float MagnificationIncrease;
        public float ConstantValue;
        public float ConstantIncrease;
        public int AttackBuffIndex1;
        public int AttackBuffIndex2;
        public EUtil.TargetType AttackTargetType;
        public int AttackTargetCnt;

        //스킬 시전 이펙트
        public int StartEffectImage;
        //스킬 히트 이펙트(타입별)
        public int ImageName;
        //히트 이펙트 사이즈
        public float EffectImageSize;

        public string HitEffectImage1;
        public string HitEffectImage2;

        //플러스 이펙트 사이즈
        public float PlusEffectSize;
        //스킬 발동 플러스 이펙트0
        public int PlusStartEffectImage;
        //스킬 발동 플러스 이펙트1
        public int PlusStartEffectImage2;
        public int PlusStartHitEffectImage;

        public string SkillName;
        public string SkillContent;
        public int AIUsableCheck;
        public int MPConsume;
        public int SkillRate;
        public EUtil.TargetType AddBuffTargetType;
        public int AddBuffIndex1;
        public int AddBuffIndex2;
        public int AddBuffTargetCnt;
        public int AttackBuffChance;
        public int AddBuffChance;

        /// <summary>
        /// Sets sentinel values. SkillDataTable does not call it, so fields it never assigns keep
        /// the zero values of new SkillInfo(). That includes attackType when the Type text is
        /// unrecognised.
        /// </summary>
        public void Init()
        {
            Index = -1;
            Name = "-1";
            attackType = EUtil.AttackType.Attack;
            attackSubType1 = EUtil.AttackSubType.None;
            attackSubType2 = EUtil.AttackSubType.None;
            Speed = 0;
            TurnCnt = 0;
            AttackBuffIndex1 = -1;
            AttackBuffIndex2 = -1;
            MagnificationValue = -1.0f;
            StartEffectImage = -1;
            ImageName = -1;
            EffectImageSize = -1.0f;
            HitEffectImage1 = "-1";
            HitEffectImage2 = "-1";
            PlusEffectSize = -1.0f;
            AttackTargetCnt = -1;
            PlusStartEffectImage = -1;
            PlusStartEffectImage2 = -1;
            PlusStartHitEffectImage = -1;

            SkillName = "-1";
            SkillContent = "-1";
            ConstantValue = 0;

            AttackTargetType = EUtil.TargetType.None;
            AIUsableCheck = 1;
            MPConsume = 0;
            SkillRate = 0;
            AddBuffTargetType = EUtil.TargetType.None;
            AddBuffTargetCnt = 0;
            AddBuffIndex1 = -1;
            AddBuffIndex2 = -1;
        }

        /// <summary>
        /// With Level &gt; 0, the localized name is treated as a format string, and {0} receives
        /// the tier computed from Level. Otherwise the localized name is returned unformatted.
        /// </summary>
        public string GetName(int Level = -1)
        {
            //스킬명 찾기
            string Name = LangData.Get(this.SkillName);
            if (Level > 0)
            {
                // Integer division groups levels in fives: Level 1..4 gives 1, 5..9 gives 2, and
                // 12 gives 3.
                int skillLevel = (Level / 5) + 1;
                return String.Format(Name, skillLevel);
            }

            return Name;
        }

        /// <summary>
        /// Builds a header line with both attack subtypes, the target text and the level-scaled
        /// description. One block is then appended for each of AttackBuffIndex1 and AddBuffIndex1
        /// that BuffData can resolve. With Level &lt;= 0, the description part is left empty.
        /// </summary>
        public string GetDesc(int Level = -1)
        {
            //스킬 타입
            string attackSubType1 = CFunc.SkillAttackSubTypeText(this.attackSubType1);
            string attackSubType2 = CFunc.SkillAttackSubTypeText(this.attackSubType2);

            //스킬 대상 어빌리티
            string TargetType = CFunc.TargetTypeText(this.AttackTargetType, this.AttackTargetCnt);
            string SkillDescription = string.Empty;

            //스킬 설명문
            if (Level > 0)
            {
                int skillLevel = (Level / 5) + 1;

                // Example: MagnificationValue 1.5, MagnificationIncrease 0.25, Level 10 gives tier
                // 3, so value1 = (1.5 + 0.75) * 100 = 225. ConstantValue 40 with ConstantIncrease
                // 5 gives value2 = 55.
                float value1 = (MagnificationValue + skillLevel * MagnificationIncrease) * 100;
                float value2 = ConstantValue + skillLevel * ConstantIncrease;

                // SkillContent is a LangData key whose text is expected to use {0} for the
                // multiplier percentage and {1} for the constant.
                SkillDescription = String.Format(LangData.Get(SkillContent), value1, value2);
            }

            // The bracketed hex tokens are carried inline in the returned text. The second token
            // follows the newline, so it applies to the description line.
            string desc = string.Format("[2290FF][{0} - {1}]   [{2}]\n[FFFFFF]{3}",
                attackSubType1, attackSubType2, TargetType, SkillDescription);

            //버프 목록
            var buff = BuffData.I.GetBuffInfo(AttackBuffIndex1);
            // GetBuffInfo returns a nullable value, and the block is appended only when the buff
            // is found.
            if (buff != null)
            {
                //버프명
                var buffName = LangData.GetBuff(buff.Value.Name);
                //버프 턴체크
                var buffTurn = CFunc.BuffTurnText(buff.Value.TurnCheck, buff.Value.TurnCnt);

                //버프 대상
                string buffTargetType = CFunc.TargetTypeText(AttackTargetType, AttackTargetCnt);
                //버프 발동 확률
                string buffChance = String.Format(LangData.Get("Text_772"), AttackBuffChance);
                //버프 설명
                var buffDesc = LangData.GetBuff(buff.Value.Desc);

                // This block takes its target type and count from the skill's attack fields, so it
                // shows the same target as the header.
                string add = string.Format("[2290FF]{0} ({1})   [{2}]   {3}\n[FFFFFF]{4}",
                    buffName, buffTurn, buffTargetType, buffChance, buffDesc);

                desc += "\n" + add;
            }

            // This block uses the AddBuff target type, count and chance instead of the attack
            // ones.
            var buff2 = BuffData.I.GetBuffInfo(AddBuffIndex1);
            if (buff2 != null)
            {
                //버프명
                var buffName = LangData.GetBuff(buff2.Value.Name);
                //버프 턴체크
                var buffTurn = CFunc.BuffTurnText(buff2.Value.TurnCheck, buff2.Value.TurnCnt);

                //버프 대상
                string buffTargetType = CFunc.TargetTypeText(AddBuffTargetType, AddBuffTargetCnt);
                //버프 발동 확률
                string buffChance = String.Format(LangData.Get("Text_772"), AddBuffChance);
                //버프 설명
                var buffDesc = LangData.GetBuff(buff2.Value.Desc);

                string add = string.Format("[2290FF]{0} ({1})   [{2}]   {3}\n[FFFFFF]{4}",
                    buffName, buffTurn, buffTargetType, buffChance, buffDesc);

                desc += "\n" + add;
            }

            return desc;
        }

        /// <summary>
        /// Inserts MPConsume into the localized "Text_771" format text.
        /// </summary>
        public string GetMpConsume()
        {
            string text = LangData.Get("Text_771");
            return string.Format(text, MPConsume);
        }
    }

    /// <summary>
    /// Linear scan by the Index field. The first match is returned, or null when nothing matches.
    /// </summary>
    public SkillInfo? GetSkill(int Index)
    {
        foreach (SkillInfo val in SkillInfos.Values)
        {
            if (val.Index == Index)
                return val;
        }
        return null;
    }

    public void SkillDataTable(ArrayList pData)
    {
        // Index 0 of the list is skipped, as in the other loaders.
        for (int iCnt = 1; iCnt < pData.Count; iCnt++)
        {
            SkillInfo pInfo = new SkillInfo();
            Hashtable hTable = (Hashtable)pData[iCnt];

            string sData = hTable["Index"].ToString();
            pInfo.Index = int.Parse(sData);
            pInfo.Name = hTable["Name"].ToString();
            sData = hTable["Type"].ToString();
            // The match is exact and case-sensitive. Any other text, for example "attack", leaves
            // attackType at its zero default.
            switch (sData)
            {
                case "Attack":
                    pInfo.attackType = EUtil.AttackType.Attack;
                    break;
                case "BuffAttack":
                    pInfo.attackType = EUtil.AttackType.BuffAttack;
                    break;
                case "DeBuffAttack":
                    pInfo.attackType = EUtil.AttackType.DeBuffAttack;
                    break;
                case "DashAttack":
                    pInfo.attackType = EUtil.AttackType.DashAttack;
                    break;
                case "RangeAttack":
                    pInfo.attackType = EUtil.AttackType.RangeAttack;
                    break;
            }
            sData = hTable["Speed"].ToString();
            pInfo.Speed = int.Parse(sData);
            sData = hTable["MagnificationValue"].ToString();
            // Decimal columns are parsed with the invariant culture, so "0.5" reads as 0.5
            // regardless of device locale.
            pInfo.MagnificationValue = float.Parse(sData, System.Globalization.CultureInfo.InvariantCulture);
            sData = hTable["MagnificationIncrease"].ToString();
            pInfo.MagnificationIncrease = float.Parse(sData, System.Globalization.CultureInfo.InvariantCulture);
            sData = hTable["ConstantValue"].ToString();
            pInfo.ConstantValue = float.Parse(sData, System.Globalization.CultureInfo.InvariantCulture);
            sData = hTable["ConstantIncrease"].ToString();
            pInfo.ConstantIncrease = float.Parse(sData, System.Globalization.CultureInfo.InvariantCulture);
            sData = hTable["MPConsume"].ToString();
            pInfo.MPConsume = int.Parse(sData);
            sData = hTable["AttackTargetType"].ToString();
            pInfo.AttackTargetType = (EUtil.TargetType)(int.Parse(sData));
            sData = hTable["AttackTargetCnt"].ToString();
            pInfo.AttackTargetCnt = int.Parse(sData);
            sData = hTable["AttackBuffIndex1"].ToString();
            pInfo.AttackBuffIndex1 = int.Parse(sData);
            sData = hTable["AttackBuffIndex2"].ToString();
            pInfo.AttackBuffIndex2 = int.Parse(sData);
            sData = hTable["StartEffectImage"].ToString();
            pInfo.StartEffectImage = int.Parse(sData);
            sData = hTable["EffectImage"].ToString();
            // The "EffectImage" column is stored in ImageName.
            pInfo.ImageName = int.Parse(sData);
            sData = hTable["EffectImageSize"].ToString();
            pInfo.EffectImageSize = float.Parse(sData, System.Globalization.CultureInfo.InvariantCulture);
            // The "HitEffectImage" column fills HitEffectImage1.
            pInfo.HitEffectImage1 = hTable["HitEffectImage"].ToString();
            pInfo.HitEffectImage2 = hTable["HitEffectImage2"].ToString();
            sData = hTable["PlusEffectSize"].ToString();
            pInfo.PlusEffectSize = float.Parse(sData, System.Globalization.CultureInfo.InvariantCulture);
            sData = hTable["PlusStartEffectImage"].ToString();
            pInfo.PlusStartEffectImage = int.Parse(sData);
            sData = hTable["PlusStartEffectImage2"].ToString();
            pInfo.PlusStartEffectImage2 = int.Parse(sData);
            sData = hTable["PlusStartHitEffectImage"].ToString();
            pInfo.PlusStartHitEffectImage = int.Parse(sData);
            sData = hTable["AIUsableCheck"].ToString();
            pInfo.AIUsableCheck = int.Parse(sData);
            pInfo.SkillName = hTable["SkillName"].ToString();
            pInfo.SkillContent = hTable["SkillContent"].ToString();
            sData = hTable["SkillRate"].ToString();
            pInfo.SkillRate = int.Parse(sData);
            // The "AddTargetType" and "AddTargetCnt" columns fill the AddBuff target fields.
            sData = hTable["AddTargetType"].ToString();
            pInfo.AddBuffTargetType = (EUtil.TargetType)(int.Parse(sData));
            sData = hTable["AddTargetCnt"].ToString();
            pInfo.AddBuffTargetCnt = int.Parse(sData);
            sData = hTable["AddBuffIndex1"].ToString();
            pInfo.AddBuffIndex1 = int.Parse(sData);
            sData = hTable["AddBuffIndex2"].ToString();
            pInfo.AddBuffIndex2 = int.Parse(sData);
            sData = hTable["AttackSubType1"].ToString();
            pInfo.attackSubType1 = (EUtil.AttackSubType)(int.Parse(sData));
            sData = hTable["AttackSubType2"].ToString();
            pInfo.attackSubType2 = (EUtil.AttackSubType)(int.Parse(sData));
            sData = hTable["AttackBuffChance"].ToString();
            pInfo.AttackBuffChance = int.Parse(sData);
            sData = hTable["AddBuffChance"].ToString();
            pInfo.AddBuffChance = int.Parse(sData);

            // Add throws an ArgumentException if the loader runs twice on the same instance,
            // because the keys restart at 1.
            SkillInfos.Add(iCnt, pInfo);
        }
    }
}
