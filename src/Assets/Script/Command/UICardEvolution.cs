/*
 * Shows the card evolution screen for one hero: the evolution cost, how many of the required stone
 * the user holds, and side-by-side current and evolved stats. The screen is opened through the
 * static SetActive and Inst pair, and OnEnable and OnDestroy keep the shared static instance in
 * step with the live object. Open fills the panels from the hero's account ID. OnBtnEvolution then
 * checks gold, stones and deck slot use before handing off to UIPopupInfo2. EvolutionResult is the
 * callback that ends the flow.
 */
using System.Collections.Generic;

using UnityEngine;
// 진화
public class UICardEvolution : MonoBehaviour
{
    /// <summary>
    /// Shared handle to the live screen; only OnEnable sets it and only OnDestroy clears it.
    /// </summary>
    static UICardEvolution s_inst = null;
    int nSelectCardIndex = -1;
    /// <summary>
    /// Guard flag read by OnBtnEvolution; this class never sets it to true, only clears it in
    /// EvolutionResult, so callers set it through FirstBtnClick.
    /// </summary>
    bool firstBtnClick;
    private Transform DetailTop;
    private Transform info0, info1;

    public bool FirstBtnClick
    {
        get { return firstBtnClick; }
        set { firstBtnClick = value; }
    }


    // 인스턴스
    static UICardEvolution Inst
    {
        // Builds the screen from the UI/UICardEvolution prefab when none exists, but does not
        // assign s_inst itself; it returns non-null only because the new object's OnEnable stores
        // itself there.
        get
        {
            if (s_inst == null)
            {

                GameObject go = (GameObject)Instantiate(
                    Resources.Load("UI/UICardEvolution", typeof(GameObject)),
                    Vector3.zero
                    , Quaternion.identity);

                go.name = "UICardEvolution";

                // Attaches the new object under the UI root before its local position and scale
                // are reset, so the reset is relative to that parent.
                CFunc.UIChildAttach(go);

                go.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                go.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }
    /// <summary>
    /// Unlike Inst, this never creates the screen and returns null when it is closed.
    /// </summary>
    static public UICardEvolution GetInst()
    {
        return s_inst;
    }

    #region unity base
    // 활성화시
    void OnEnable()
    {
        s_inst = this;
    }


    // 파괴될시
    void OnDestroy()
    {
        s_inst = null;
    }


    // 초기화
    void Start()
    {

    }

    /// <summary>
    /// A null hero is ignored and leaves the previous content on screen. Card data is filled before
    /// the fixed labels, and both look up DetailTop on their own.
    /// </summary>
    public void Open(UserManager.HeroInfo pInfo)
    {
        if (pInfo == null) return;
        nSelectCardIndex = pInfo.MobAccountID;

        SettCardInfo(nSelectCardIndex);

        SetDefaultInfo();
    }

    void SetDefaultInfo()
    {
        DetailTop = transform.FindChild("DetailTop");
        
        Transform TipBg =  DetailTop.FindChild("TipBg");

        TipBg.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Tip");
        TipBg.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_94");

        DetailTop.FindChild("notice").GetComponent<UILabel>().text = LangData.Get("Text_95");
        DetailTop.FindChild("price").GetComponent<UILabel>().text = LangData.Get("Text_77");

        transform.FindChild("EvolutionBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_96");

    }
    //적용//////////////
    public void SettCardInfo(int MobAccountID)
    {
        // Both lookups must succeed; if the hero or its mob data is missing, the method returns
        // before touching any widget.
        UserManager.HeroInfo info = SingletonMono<Managers>.I.UserInfo.GetHero(MobAccountID);

        if (info == null) return;
        MobData.MobInfo? MobInfo = MobData.I.GetMobInfo(info.MobIndex);

        if (MobInfo == null) return;

        DetailTop = transform.FindChild("DetailTop");

        DetailTop.FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_92");
        DetailTop.FindChild("Name").GetComponent<UILabel>().text = LangData.Get("Text_Level") + info.MobLevel + " " + LangData.Get(MobInfo.Value.Name);

        Transform card = DetailTop.FindChild("UICardItem").FindChild("main");

        Texture tutex = Resources.Load(CFunc.SetString("Image/Mon/Mon" + MobInfo.Value.Icon), typeof(Texture)) as Texture;

        card.FindChild("Image").GetComponent<UITexture>().mainTexture = tutex;
        card.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(info.eProperty);
        card.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = "LV." + info.MobLevel.ToString();
        // The Max badge and the red level text both turn on at the same threshold, so a hero at
        // exactly EtcData.MonsterBasicMAXLevel counts as maxed.
        card.FindChild("Max").gameObject.SetActive(info.MobLevel >= EtcData.MonsterBasicMAXLevel); 
        if (info.MobLevel >= EtcData.MonsterBasicMAXLevel)
        {
            card.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;
        }

        Transform stars = card.FindChild("Stars");

        // Seven star slots named "0" to "6" are shown up to the rating: with Rating 3, stars 0, 1
        // and 2 are active and 3 to 6 are hidden.
        for (int i = 0; i < 7; ++i)
        {
            if (i < info.Rating)
            {
                stars.FindChild(i.ToString()).gameObject.SetActive(true);
            }
            else
            {
                stars.FindChild(i.ToString()).gameObject.SetActive(false);
            }
        }        
        // The cost and material come from the config for the next rating (current rating plus one)
        // and the mob's property, which is the step this screen would perform.
        TrainingEvolutionData.EvolutionConfigInfo EvolutionInfo = TrainingEvolutionData.I.GetEvolutionConfigInfo((info.Rating + 1), MobInfo.Value.eProperty).Value;
        
        DetailTop.FindChild("Label2").GetComponent<UILabel>().text = EvolutionInfo.Cost.ToString();
        int count = 0;
        UISprite js = DetailTop.FindChild("j").GetComponent<UISprite>();
        // Each material type code picks both the user's stone count and its icon. A code outside
        // these five leaves count at 0 and keeps the sprite from the prefab.
        switch (EvolutionInfo.Material1_Type)
        {
            //녹
            case 204:
                count = SingletonMono<Managers>.I.UserInfo.EvolutionStoneGreen;
                js.spriteName = "Up_stone_01";
                break;
            //적
            case 202:
                count = SingletonMono<Managers>.I.UserInfo.EvolutionStoneRed;
                js.spriteName = "Up_stone_03";
                break;
            //회
            case 205:
                count = SingletonMono<Managers>.I.UserInfo.EvolutionStoneGray;
                js.spriteName = "Up_stone_02";
                break;
            //청
            case 201:
                count = SingletonMono<Managers>.I.UserInfo.EvolutionStoneBlue;
                js.spriteName = "Up_stone";
                break;
            //황
            case 203:
                count = SingletonMono<Managers>.I.UserInfo.EvolutionStoneOrange;
                js.spriteName = "Up_stone_04";
                break;
        }
        // Displays held over required, for example 3/5 when the user has three stones and the
        // config asks for five.
        DetailTop.FindChild("Labelj").GetComponent<UILabel>().text = string.Format("{0}/{1}", count, EvolutionInfo.Material1_Quantity);
        info0 = DetailTop.FindChild("bgLeft");
        info0.FindChild("StatLabel").GetComponent<UILabel>().text = LangData.Get("Text_98");        
        info0.FindChild("Label0").GetComponent<UILabel>().text = LangData.Get("Text_99");
        info0.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_100");
        info0.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_101");
        info0.FindChild("Label3").GetComponent<UILabel>().text = LangData.Get("Text_408");
        info0.FindChild("Label4").GetComponent<UILabel>().text = LangData.Get("Text_103");


        int hp = 0;
        int atk = 0;
        int def = 0;
        float per = 0f;
        float ck = 0f;

        int nTeamIdx = CFunc.GetUICM().SelectDeck;
        // Checks whether this hero sits in a team of the deck currently selected in the UI
        // manager; a value above -1 means it does.
        int nNumTeam = SingletonMono<Managers>.I.UserInfo.CheckTeamNumber(nTeamIdx, info.MobAccountID);

        List<int> PassiveBuffs = new List<int>();

        // Inside a team, the buff list combines the leader's skill, the selected master's buffs
        // and the party passives. Outside a team, the list stays empty and -1 is passed for both
        // team indexes.
        if (nNumTeam > -1)
        {
            UserManager.HeroInfo LeadInfo = SingletonMono<Managers>.I.UserInfo.GetLeaderHero(nTeamIdx, nNumTeam);

            MasterData.MasterInfo MasterInfo = MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex).Value;

            List<int> tempParty = PartyData.I.GetPassiveListInParty(nTeamIdx, nNumTeam, true);

            PassiveBuffs.Add(LeadInfo.LeaderSkillIndex);
            PassiveBuffs.AddRange(MasterInfo.Buffs);
            PassiveBuffs.AddRange(tempParty);

            hp = (int)CFunc.GetAddValuePassiveBuff(nTeamIdx, nNumTeam, info, EUtil.AttributeType.Hp, PassiveBuffs, true);
            atk = (int)CFunc.GetAddValuePassiveBuff(nTeamIdx, nNumTeam, info, EUtil.AttributeType.Attack, PassiveBuffs, true);
            def = (int)CFunc.GetAddValuePassiveBuff(nTeamIdx, nNumTeam, info, EUtil.AttributeType.Defense, PassiveBuffs, true);
            per = CFunc.GetAddValuePassiveBuff(nTeamIdx, nNumTeam, info, EUtil.AttributeType.CriticalPercent, PassiveBuffs, true);
            ck = CFunc.GetAddValuePassiveBuff(nTeamIdx, nNumTeam, info, EUtil.AttributeType.CriticalDamage, PassiveBuffs, true);
        }
        else
        {
            hp = (int)CFunc.GetAddValuePassiveBuff(-1, -1, info, EUtil.AttributeType.Hp, PassiveBuffs, true);
            atk = (int)CFunc.GetAddValuePassiveBuff(-1, -1, info, EUtil.AttributeType.Attack, PassiveBuffs, true);
            def = (int)CFunc.GetAddValuePassiveBuff(-1, -1, info, EUtil.AttributeType.Defense, PassiveBuffs, true);
            per = CFunc.GetAddValuePassiveBuff(-1, -1, info, EUtil.AttributeType.CriticalPercent, PassiveBuffs, true);
            ck = CFunc.GetAddValuePassiveBuff(-1, -1, info, EUtil.AttributeType.CriticalDamage, PassiveBuffs, true);
        }

        PassiveBuffs.AddRange(info.PassvieSkillIndexs);

        List<Item> Inventory = SingletonMono<Managers>.I.UserInfo.Inventory;

        // Current stats add three parts: the hero's own value, the bonus from items in the
        // inventory, and the passive-buff bonus worked out above.
        int MaxHP = info.Hp + (int)CFunc.GetAddValueFromHeroItem(info, EUtil.ItemAbility.HP, Inventory) + hp;
        int Attack = info.Attack + (int)CFunc.GetAddValueFromHeroItem(info, EUtil.ItemAbility.Attack, Inventory) + atk;
        int Defence = info.Defense + (int)CFunc.GetAddValueFromHeroItem(info, EUtil.ItemAbility.Defence, Inventory) + def;
        float CriPercent = info.CriticalPercent + CFunc.GetAddValueFromHeroItem(info, EUtil.ItemAbility.CriPercent, Inventory) + per;
        float CriDemage = info.CriticalDamage + CFunc.GetAddValueFromHeroItem(info, EUtil.ItemAbility.CriDamage, Inventory) + ck;


        Transform Stat = transform.FindChild("Stat");

        info0.FindChild("Value0").GetComponent<UILabel>().text = MaxHP.ToString();

        info0.FindChild("Value1").GetComponent<UILabel>().text = Attack.ToString();

        info0.FindChild("Value2").GetComponent<UILabel>().text = Defence.ToString();

        info0.FindChild("Value3").GetComponent<UILabel>().text = info.Cost.ToString();

        info0.FindChild("Value4").GetComponent<UILabel>().text = CriDemage.ToString() + "%";


        info1 = DetailTop.FindChild("bgRight");

        info1.FindChild("StatLabel").GetComponent<UILabel>().text = LangData.Get("Text_104");
        
        info1.FindChild("Label0").GetComponent<UILabel>().text = LangData.Get("Text_99");
        info1.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_100");
        info1.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_101");
        info1.FindChild("Label3").GetComponent<UILabel>().text = LangData.Get("Text_408");
        info1.FindChild("Label4").GetComponent<UILabel>().text = LangData.Get("Text_103");

        // The right panel uses the mob the card evolves into. If that mob is missing, its values
        // are left unset, but the label texts above are already filled.
        MobData.MobInfo? upMobInfo = MobData.I.GetMobInfo(MobInfo.Value.EvolutionMobIndex);

        if (upMobInfo == null) return;

        // Evolved stats use the new mob's base values plus the same buff bonuses, with no item
        // bonus, so the two panels do not add the same parts.
        MaxHP = upMobInfo.Value.Hp + hp;
        Attack = upMobInfo.Value.Attack + atk;
        Defence = upMobInfo.Value.Defense + def;
        CriPercent = upMobInfo.Value.CriticalPercent + per;
        CriDemage = upMobInfo.Value.CriticalDamage + ck;
        info1.FindChild("Value0").GetComponent<UILabel>().text = MaxHP.ToString();

        info1.FindChild("Value1").GetComponent<UILabel>().text = Attack.ToString();

        info1.FindChild("Value2").GetComponent<UILabel>().text = Defence.ToString();

        info1.FindChild("Value3").GetComponent<UILabel>().text = upMobInfo.Value.Cost.ToString();

        info1.FindChild("Value4").GetComponent<UILabel>().text = CriDemage.ToString() + "%";
    }




    public void OnBtnEvolution()
    {
        // Ignores clicks while the flag is set, until EvolutionResult clears it.
        if (firstBtnClick) 
            return;

        // Reads the hero from the UI manager's SelectInfo rather than nSelectCardIndex, so it
        // depends on that selection matching the hero that Open displayed.
        TrainingEvolutionData.EvolutionConfigInfo EvolutionInfo = TrainingEvolutionData.I.GetEvolutionConfigInfo((CFunc.GetUICM().SelectInfo.Rating + 1),
            CFunc.GetUICM().SelectInfo.eProperty).Value;

        // Gold exactly equal to the cost passes. If gold is short, the Yes answer switches to the
        // shop's Charge tab.
        if (EvolutionInfo.Cost > SingletonMono<Managers>.I.UserInfo.Gold)
        {
            // 소지 골드가 부족합니다.// 구매
            PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.NoneGold, LangData.Get("Text_Gold"), LangData.Get("Text_1173"),
                (bool result) =>
                {
                    if (result)
                    {
                        CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
                        CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                    }
                });

            return;
        }

        // Uses the same type-to-stone mapping as SettCardInfo, so an unknown material type counts
        // as zero held and fails the check whenever any quantity is required.
        int count = 0;
        switch (EvolutionInfo.Material1_Type)
        {
            //녹
            case 204:
                count = SingletonMono<Managers>.I.UserInfo.EvolutionStoneGreen;
                break;
            //적
            case 202:
                count = SingletonMono<Managers>.I.UserInfo.EvolutionStoneRed;
                break;
            //회
            case 205:
                count = SingletonMono<Managers>.I.UserInfo.EvolutionStoneGray;
                break;
            //청
            case 201:
                count = SingletonMono<Managers>.I.UserInfo.EvolutionStoneBlue;
                break;
            //황
            case 203:
                count = SingletonMono<Managers>.I.UserInfo.EvolutionStoneOrange;
                break;
        }

        if (EvolutionInfo.Material1_Quantity > count)
        {
            // 진화재료가 부족합니다.
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.NoneGold, LangData.Get("Text_569"), LangData.Get("Text_1209"),
                (bool result) =>
                {
                    if (result) { return; }
                });

            return;
        }

        // A hero placed in a deck slot needs the user to confirm first. Answering Yes, or having
        // no slot at all, opens UIPopupInfo2 in Evolution mode with the freshly fetched hero data.
        bool bExist = SingletonMono<Managers>.I.UserInfo.CheckSlotExistMob(CFunc.GetUICM().SelectInfo.MobAccountID);

        if (bExist)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.SlotReset, LangData.Get("Text_82"), LangData.Get("Text_86"),
            (bool result) =>
            {
                if (result)
                {
                    UserManager.HeroInfo hInfo = SingletonMono<Managers>.I.UserInfo.GetHero(CFunc.GetUICM().SelectInfo.MobAccountID);
                    
                    UIPopupInfo2.SetActive(true, UICardList.SlotState.Evolution, hInfo, false, -1);
                }
                else { return; }
            });

            return;
        }
        else
        {
            UserManager.HeroInfo hInfo = SingletonMono<Managers>.I.UserInfo.GetHero(CFunc.GetUICM().SelectInfo.MobAccountID);
            
            UIPopupInfo2.SetActive(true, UICardList.SlotState.Evolution, hInfo, false, -1);
        }
    }
    /// <summary>
    /// Makes the evolved hero the UI selection before going back, so the previous screen shows the
    /// new data. It then clears the click guard.
    /// </summary>
    public void EvolutionResult(UserManager.HeroInfo hInfo)
    {
        CFunc.GetUICM().SelectInfo = hInfo;
        CFunc.GetUICM().BackMenu();
        firstBtnClick = false;
    }
    // 장면 업데이트
    void Update()
    {

    }
    #endregion

    #region static func
    /// <summary>
    /// Reports false when no instance exists rather than creating one.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null) return false;

        return s_inst.gameObject.activeSelf;
    }

    // 활성화 결정
    static public void SetActive(bool bActive)
    {
        // Turning on goes through Inst, which creates the screen only if it is missing and does
        // not re-enable an inactive one. Turning off deactivates and then destroys the object, and
        // OnDestroy then clears s_inst.
        UICardEvolution inst = null;
        if (bActive == true)
        {
            inst = Inst;
        }
        else
        {
            inst = s_inst;

            if (inst)
            {
                if (inst.gameObject.activeSelf == true) inst.gameObject.SetActive(false);
                Destroy(inst.gameObject);
            }
        }
    }


    #endregion
}
