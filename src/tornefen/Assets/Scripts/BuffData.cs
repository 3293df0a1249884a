using System;
using System.Collections;
using System.Collections.Generic;

// 버프 테이블 : BuffData1 ~ 3 파일에 나뉘어 있고 같은 열을 가진다.
public class BuffData
{
    static private BuffData i;

    // 버프를 받을 대상 조건 (None 이면 모두)
    public struct BuffTargetInfo
    {
        public EUtil.MobProperty Property;
        public EUtil.MobMainType MainType;
        public EUtil.MobSubType SubType;
    }

    public struct BuffAttributeInfo
    {
        public EUtil.AttributeType AttrType;
        public EUtil.BuffAddType AddType;
        public float AddValue;
    }

    public struct BuffInfo
    {
        public int Index;
        public string Name;
        public string Desc;
        public EUtil.BuffType BuffType;
        public EUtil.BuffEffect BuffEffect;
        public EUtil.BuffEffectKind BuffEffectKind;
        public EUtil.BuffTurnCheck TurnCheck;
        public int TurnCnt;
        public int ImageIndex;   // 이펙트 Index, 없으면 -1
        public BuffTargetInfo[] BuffTargetInfo;
        public BuffAttributeInfo[] BuffAttType;
    }

    public IDictionary<int, BuffInfo> BuffInfos = new SortedDictionary<int, BuffInfo>();

    public static BuffData I
    {
        get
        {
            // Loads no data itself. BuffDataTable must be called before any lookup finds anything.
            if (i == null) { i = new BuffData(); }
            return i;
        }
    }

    public static void Delete()
    {
        if (i != null)
        {
            i.BuffInfos = null;
            i = null;
            GC.Collect();
        }
    }

    /// <summary>
    /// A missing Index gives null rather than throwing.
    /// </summary>
    public BuffInfo? GetBuffInfo(int Index)
    {
        if (BuffInfos.ContainsKey(Index))
        {
            return BuffInfos[Index];
        }
        return null;
    }

    public void BuffDataTable(ArrayList pData)
    {
        // The first entry of the parsed list is skipped. Rows start at index 1.
        for (int i = 1; i < pData.Count; i++)
        {
            BuffInfo add = new BuffInfo();
            Hashtable info = (Hashtable)pData[i];

            add.Index = int.Parse(info["Index"].ToString());
            add.Name = info["Name"].ToString();
            add.Desc = info["Desc"].ToString();
            // Casting an int to an enum does not validate it, so a value outside the enum is
            // stored as is.
            add.BuffType = (EUtil.BuffType)int.Parse(info["BuffType"].ToString());
            add.BuffEffect = (EUtil.BuffEffect)int.Parse(info["BuffEffect"].ToString());
            add.BuffEffectKind = (EUtil.BuffEffectKind)int.Parse(info["BuffEffectKind"].ToString());
            add.TurnCheck = (EUtil.BuffTurnCheck)int.Parse(info["TurnCheck"].ToString());
            add.TurnCnt = int.Parse(info["TurnCnt"].ToString());
            add.ImageIndex = int.Parse(info["ImageIndex"].ToString());

            // A one-element array filled from the Target* columns.
            add.BuffTargetInfo = new BuffTargetInfo[1];
            add.BuffTargetInfo[0].Property = (EUtil.MobProperty)int.Parse(info["TargetProperty"].ToString());
            add.BuffTargetInfo[0].MainType = (EUtil.MobMainType)int.Parse(info["TargetMainType"].ToString());
            add.BuffTargetInfo[0].SubType = (EUtil.MobSubType)int.Parse(info["TargetSubType"].ToString());

            // Two attribute slots. With a = 0 the loop reads AttrType1, AddType1 and AddValue1;
            // with a = 1 it reads the columns ending in 2.
            add.BuffAttType = new BuffAttributeInfo[2];
            for (int a = 0; a < add.BuffAttType.Length; a++)
            {
                add.BuffAttType[a].AttrType = (EUtil.AttributeType)int.Parse(info["AttrType" + (a + 1)].ToString());
                add.BuffAttType[a].AddType = (EUtil.BuffAddType)int.Parse(info["AddType" + (a + 1)].ToString());
                add.BuffAttType[a].AddValue = float.Parse(info["AddValue" + (a + 1)].ToString(), System.Globalization.CultureInfo.InvariantCulture);
            }

            // Assigning through the indexer means a later row or file with the same Index replaces
            // the earlier one instead of throwing.
            BuffInfos[add.Index] = add;
        }
    }
}
