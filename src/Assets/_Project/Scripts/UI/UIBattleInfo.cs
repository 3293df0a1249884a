/*
 * Builds a battle status panel and keeps it current. For each enemy slot and each of four hero
 * slots it shows a portrait, star rating, level, HP bar, buff and debuff counts and three type
 * icons, plus party and leader-skill lines for both sides. One instance lives behind the static
 * s_inst: SetActive(true) loads and attaches the prefab, OnEnable registers it, and Start saves
 * and clears CFunc.isAuto, fills the localized captions and reads the battle state once. While the
 * panel is open, OnDieMonster greys out a slot when its body dies, and OnInfoClick opens the
 * detail popup for a living body. Closing through SetActive(false) disables and then destroys the
 * object, and OnDisable restores the saved auto flag, shows the HUD hero buttons again and clears
 * s_inst.
 */
using UnityEngine;
using EUtil;
using System.Collections.Generic;

public class UIBattleInfo : MonoBehaviour
{
    /// <summary>
    /// Holds CFunc.isAuto as it was when this panel started. Start saves it and turns auto off, and
    /// OnDisable writes it back, so auto play is paused only while the panel is open.
    /// </summary>
    protected bool isBeforeAuto = false;

    public bool IsBeforeAuto
    {
        get { return isBeforeAuto; }
        set { isBeforeAuto = value; }
    }

    /// <summary>
    /// The one live panel, set in OnEnable and cleared in OnDisable; null means no panel is open.
    /// </summary>
    private static UIBattleInfo s_inst;
    /// <summary>
    /// Top must hold an "info" child with rows l0 to l4, m0 to m3 and r0 to r4, each with a "Label"
    /// child that InitString fills.
    /// </summary>
    public Transform Top;
    public Transform Center;
    public Transform Bottom;

    /// <summary>
    /// Roots of the hero and enemy columns. Their slot cards are children named by number, hero 0
    /// to 3 and enemy 4 to 11. Each card needs "main", "Diecover", "Die" and a UIButton, and "main"
    /// needs Image, Property, Star, Hpbar, buff, debuff, Level and Type0 to Type2.
    /// </summary>
    public Transform hero;
    public Transform enemy;

    /// <summary>
    /// Creates the panel on first use. Instantiating the prefab from Resources runs OnEnable on it
    /// when it is active, which fills s_inst, so the getter can return s_inst right after. The new
    /// object is attached under the UI root by CFunc.UIChildAttach and then reset to zero local
    /// position and unit scale, so the parent's transform neither offsets nor scales it.
    /// </summary>
    private static UIBattleInfo Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject obj = Instantiate(Resources.Load("UI/UIBattleInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                obj.name = "UIBattleInfo";
                CFunc.UIChildAttach(obj);
                obj.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                obj.gameObject.transform.localScale = Vector3.one;
            }

            return s_inst;
        }
    }

    /// <summary>
    /// Registers this object as the live panel. It runs during Instantiate when the prefab is
    /// active, which the Inst getter relies on.
    /// </summary>
    void OnEnable()
    {
        s_inst = this;
    }

    /// <summary>
    /// Runs when the panel is turned off, including the SetActive(false) call made before Destroy.
    /// It puts the auto flag back, asks the HUD to show its hero buttons and clears s_inst, so the
    /// next Inst call builds a new panel.
    /// </summary>
    void OnDisable()
    {
        CFunc.isAuto = isBeforeAuto;
        CFunc.GetHUDC().HeroBtnsVislble();
        s_inst = null;
    }

    /// <summary>
    /// Reports whether a panel exists and is itself active; with no instance it returns false
    /// instead of touching a null object.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null)
        {
            return false;
        }

        return s_inst.gameObject.activeSelf;
    }

    /// <summary>
    /// Opening goes through Inst, which builds the panel only when none exists, so a second open
    /// reuses the live panel and does not rerun Start. Closing does nothing when no panel exists.
    /// </summary>
    public static void SetActive(bool bActive)
    {
        UIBattleInfo obj = null;

        if (bActive)
        {
            obj = Inst;			//처리하기 편하게하기 위해서 여기서 변수지정.
        }
        else
        {
            obj = s_inst;		//코드 그대로 끄면 실수할 소지가 있어서.그냥 s_inst 로 해주는편이 편함.
            if (obj)
            {
                if (obj.gameObject.activeSelf)
                {
                    // Turning the object off first makes OnDisable run at once, restoring the auto
                    // flag and clearing s_inst before this call returns; Destroy itself only takes
                    // effect at the end of the frame.
                    obj.gameObject.SetActive(false);
                }

                Destroy(obj.gameObject);
            }
        }
    }

    /// <summary>
    /// Unlike Inst, this never creates a panel; callers get null when none is open.
    /// </summary>
    public static UIBattleInfo GetInst()
    {
        return s_inst;
    }

    /// <summary>
    /// Start runs once per panel, after OnEnable. The auto flag is saved here before it is forced
    /// off, and captions and slot data are filled a single time; later changes arrive only through
    /// OnDieMonster.
    /// </summary>
    private void Start()
    {
        isBeforeAuto = CFunc.isAuto;
        CFunc.isAuto = false;
        InitString();
        InitData();
    }

    /// <summary>
    /// Fills the fixed captions: the two column titles and the three rows of stat names under
    /// Top/info. It sets caption text only; no stat values are written here.
    /// </summary>
    void InitString()
    {
        //적
        enemy.FindChild("title").GetComponent<UILabel>().text = LangData.Get("Text_777");

        //아군
        hero.FindChild("title").GetComponent<UILabel>().text = LangData.Get("Text_778");


        Transform t = Top.FindChild("info");
        //level
        t.FindChild("l0").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_132");
        //exp
        t.FindChild("l1").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_131");
        //hp
        t.FindChild("l2").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_133");
        //attack
        t.FindChild("l3").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_134");
        //speed
        t.FindChild("l4").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_135");

        //def
        t.FindChild("m0").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_127");
        //ias
        t.FindChild("m1").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_128");
        //critical
        t.FindChild("m2").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_130");
        //fleethit
        t.FindChild("m3").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_129");

        //damage physical
        t.FindChild("r0").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_124");
        //faith damage
        t.FindChild("r1").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_123");
        //magic damage
        t.FindChild("r2").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_126");
        //truth damage
        t.FindChild("r3").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_122");
        //heal hp
        t.FindChild("r4").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_125");
    }

    /// <summary>
    /// Picks the HP bar sprite from the HP ratio: 1.0 or more gives hp_bar01, 0.3 up to below 1.0
    /// gives hp_bar02, and below 0.3 gives hp_bar03. For example, 45 of 150 HP is exactly 0.3 and
    /// uses hp_bar02, while 44 of 150 is about 0.293 and uses hp_bar03.
    /// </summary>
    void SetHPTextureChange(UISprite sp, float hp)
    {
        if (hp >= 1.0f)
        {
            sp.spriteName = "hp_bar01";
        }
        else if (hp < 1.0f && hp >= 0.3f)
        {
            sp.spriteName = "hp_bar02";
        }
        else if (hp < 0.3f)
        {
            sp.spriteName = "hp_bar03";
        }
    }

    /// <summary>
    /// Reads the battle state once and fills every slot, then the party and leader lines for both
    /// sides. Enemy cards come from battle indices 4 to 11, and hero cards from MobSlot ONE to
    /// FOUR. A slot with no data is hidden rather than left showing the prefab's contents.
    /// </summary>
    void InitData()
    {
        // Asks the mob manager about each enemy battle index from 4 to 11. A null answer means the
        // index is empty, and the else branch hides the card for it.
        for (int i = 4; i <= 11; ++i)
        {
            MobManager.BattleInfo pBattleInfo = SingletonMono<Managers>.I.Mob.GetNowBattleEnemyMobIndex(i);
            if (pBattleInfo != null)
            {
                Body pMob = SingletonMono<Managers>.I.Mob.GetNowBattleEnemy(pBattleInfo.eSlotNum);

                int iIndex = 0;

                // 팀전일 경우 슬롯을 변경 해준다.
                if ((SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Pvp) ||
                    (SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle))
                {
                    // In team battles the card follows the enemy's slot rather than the loop
                    // index: ONE goes to card 6, TWO to 5, THREE to 7 and FOUR to 4. In other
                    // battles the card number equals the battle index.
                    if (pBattleInfo.eSlotNum == EUtil.MobSlot.ONE)  iIndex = 6;
                    else if (pBattleInfo.eSlotNum == EUtil.MobSlot.TWO)  iIndex = 5;
                    else if (pBattleInfo.eSlotNum == EUtil.MobSlot.THREE)  iIndex = 7;
                    else if (pBattleInfo.eSlotNum == EUtil.MobSlot.FOUR)  iIndex = 4;
                }
                else
                {
                    iIndex = i;
                }

                // t is the slot card, holding the button and the death overlay, and mt is its
                // "main" child, holding the portrait and stats.
                Transform t = enemy.FindChild(iIndex.ToString());

                Transform mt = t.FindChild("main");
                // Static data for this mob kind supplies the portrait, element frame, star rating
                // and type icons. .Value requires GetMobInfo to have found the index.
                MobData.MobInfo pInfo = MobData.I.GetMobInfo(pBattleInfo.MobIndex).Value;

                // The portrait path is Image/Mon/Mon followed by the icon value, loaded from
                // Resources; when no such file exists, the as-cast leaves the texture null.
                Texture texture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + pInfo.Icon), typeof(Texture)) as Texture;
                mt.FindChild("Image").GetComponent<UITexture>().mainTexture = texture;
                mt.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(pInfo.eProperty);
                mt.FindChild("Star").FindChild("Label").GetComponent<UILabel>().text = pInfo.Rating.ToString();

                // A non-null Body means the enemy is still in play, so the death cover is hidden
                // and HP, buffs and level come from its live stats. Otherwise the card shows only
                // static data under the death cover.
                if (pMob != null)
                {
                    t.FindChild("Diecover").gameObject.SetActive(false);
                    t.FindChild("Die").gameObject.SetActive(false);
                    t.FindChild("Die").GetComponent<UILabel>().text = LangData.Get("Text_30");

                    mt.FindChild("Hpbar").gameObject.SetActive(true);
                    mt.FindChild("buff").gameObject.SetActive(true);
                    mt.FindChild("debuff").gameObject.SetActive(true);
                    mt.FindChild("Level").gameObject.SetActive(true);

                    mt.FindChild("Level").GetComponent<UILabel>().text = LangData.Get("Text_Level") + pMob.Stat.Level.ToString();

                    // A level at or above EtcData.MonsterBasicMAXLevel is drawn red, and any lower
                    // level white.
                    if (pMob.Stat.Level >= EtcData.MonsterBasicMAXLevel)
                    {
                        mt.FindChild("Level").GetComponent<UILabel>().color = Color.red;
                    }
                    else
                    {
                        mt.FindChild("Level").GetComponent<UILabel>().color = Color.white;
                    }

                    // Counts only entries whose TurnCheck is not None and whose BuffType is
                    // ActiveBuff, split by BuffEffectKind; null entries and other kinds add
                    // nothing. For example, two active buffs, one active debuff and one passive
                    // buff give badges of 2 and 1.
                    int buffCount = 0;
                    int debuffCount = 0;
                    for (int k = 0; k < pMob.Stat.BuffStates.Count; ++k)
                    {
                        State.BuffState buff = pMob.Stat.BuffStates[k];
                        if (buff != null)
                        {
                            if (buff.buffData.TurnCheck != EUtil.BuffTurnCheck.None)
                            {
                                if (buff.buffData.BuffType == EUtil.BuffType.ActiveBuff)
                                {
                                    if (buff.buffData.BuffEffectKind == EUtil.BuffEffectKind.Buff)
                                    {
                                        buffCount++;
                                    }
                                    else if (buff.buffData.BuffEffectKind == EUtil.BuffEffectKind.Debuff)
                                    {
                                        debuffCount++;
                                    }
                                }
                            }
                        }
                    }

                    // A zero count hides the badge instead of showing 0.
                    if (buffCount <= 0)
                    {
                        mt.FindChild("buff").gameObject.SetActive(false);
                    }
                    else
                    {
                        mt.FindChild("buff").gameObject.SetActive(true);
                        mt.FindChild("buff").FindChild("Label").GetComponent<UILabel>().text = buffCount.ToString();
                    }

                    if (debuffCount <= 0)
                    {
                        mt.FindChild("debuff").gameObject.SetActive(false);
                    }
                    else
                    {
                        mt.FindChild("debuff").gameObject.SetActive(true);
                        mt.FindChild("debuff").FindChild("Label").GetComponent<UILabel>().text = debuffCount.ToString();
                    }

                    // Both values are stored as floats before dividing, so a unit at 37 of 50 HP
                    // gets 0.74, which fills the slider and picks hp_bar02.
                    float fHp = pMob.Stat.HP;
                    float fMaxHp = pMob.Stat.MaxHP;
                    float hp = fHp / fMaxHp;
                    mt.FindChild("Hpbar").GetComponent<UISlider>().value = hp;

                    SetHPTextureChange(mt.FindChild("Hpbar").FindChild("Foreground").GetComponent<UISprite>(), hp);


                    GetUIMobSubIcon(mt.FindChild("Type0"), pInfo.eSubType);
                    GetUIMobMainIcon(mt.FindChild("Type1"), pInfo.eMainType);

                    // The third icon shows the property returned for the body by
                    // GetMobBuffProperty, while a dead enemy's card uses the base property from
                    // MobData.
                    EUtil.MobProperty eBuffProperty = SingletonMono<Managers>.I.Mob.GetMobBuffProperty(pMob);
                    GetUIMobPropertyIcon(mt.FindChild("Type2"), eBuffProperty);
                }
                else
                {
                    //클릭 막기전에 죽으면 상세탭 엶.1.당황.2.클릭 막아보쟈.
                    t.GetComponent<UIButton>().isEnabled = false;


                    t.FindChild("Diecover").gameObject.SetActive(true);
                    t.FindChild("Die").gameObject.SetActive(true);
                    t.FindChild("Die").GetComponent<UILabel>().text = LangData.Get("Text_30");
                    mt.FindChild("Hpbar").gameObject.SetActive(false);
                    mt.FindChild("buff").gameObject.SetActive(false);
                    mt.FindChild("debuff").gameObject.SetActive(false);
                    mt.FindChild("Level").gameObject.SetActive(false);
                    
                    mt.FindChild("Level").GetComponent<UILabel>().text = string.Empty;
                    GetUIMobSubIcon(mt.FindChild("Type0"), pInfo.eSubType);
                    GetUIMobMainIcon(mt.FindChild("Type1"), pInfo.eMainType);
                    GetUIMobPropertyIcon(mt.FindChild("Type2"), pInfo.eProperty);
                }
            }
            else
            {
                // For an empty battle index, the card named by the loop index is hidden.
                enemy.FindChild((i).ToString()).gameObject.SetActive(false);                
            }
        }

        // In the hero loop, i is the zero-based slot and the MobSlot is i + 1. GetHeroDie picks
        // the branch: -1 hides the card, 0 fills it from the live Body, and 1 builds a dead card
        // from the saved deck.
        for (int i = 0; i < 4; ++i)
        {
            int iType = SingletonMono<Managers>.I.Mob.GetHeroDie((EUtil.MobSlot)(i + 1));
            int j = 0;
            // Maps the slot to a card: 0 to 1, 1 to 2, 2 to 0 and 3 to 3. OnDieMonster uses the
            // same table and OnInfoClick its inverse, so all three must change together.
            if (i == 0)
            {
                j = 1;
            }
            else if (i == 1)
            {
                j = 2;
            }
            else if (i == 2)
            {
                j = 0;
            }
            else if (i == 3)
            {
                j = 3;
            }

            if(iType != -1)
            {
                Transform t = hero.FindChild(j.ToString());

                Transform mt = t.FindChild("main");

                if (iType == 0)
                {
                    // The portrait uses the body's own MyData.Icon, while property, rating and
                    // type icons come from MobData, looked up by MyData.Index.
                    Body pMob = SingletonMono<Managers>.I.Mob.GetHero((EUtil.MobSlot)(i + 1));
                    MobData.MobInfo pInfo = MobData.I.GetMobInfo(pMob.Stat.MyData.Index).Value;

                    Texture texture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + pMob.Stat.MyData.Icon), typeof(Texture)) as Texture;
                    mt.FindChild("Image").GetComponent<UITexture>().mainTexture = texture;
                    mt.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(pInfo.eProperty);
                    mt.FindChild("Star").FindChild("Label").GetComponent<UILabel>().text = pInfo.Rating.ToString();

                    t.FindChild("Diecover").gameObject.SetActive(false);
                    t.FindChild("Die").gameObject.SetActive(false);
                    mt.FindChild("Hpbar").gameObject.SetActive(true);
                    mt.FindChild("buff").gameObject.SetActive(true);
                    mt.FindChild("debuff").gameObject.SetActive(true);
                    mt.FindChild("Level").gameObject.SetActive(true);
                    mt.FindChild("Level").GetComponent<UILabel>().text = LangData.Get("Text_Level") + pMob.Stat.Level.ToString();

                    if (pMob.Stat.Level >= EtcData.MonsterBasicMAXLevel)
                    {
                        mt.FindChild("Level").GetComponent<UILabel>().color = Color.red;
                    }
                    else
                    {
                        mt.FindChild("Level").GetComponent<UILabel>().color = Color.white;
                    }

                    int buffCount = 0;
                    int debuffCount = 0;
                    for (int k = 0; k < pMob.Stat.BuffStates.Count; ++k)
                    {
                        State.BuffState buff = pMob.Stat.BuffStates[k];
                        if (buff != null)
                        {
                            if (buff.buffData.TurnCheck != EUtil.BuffTurnCheck.None)
                            {
                                if (buff.buffData.BuffType == EUtil.BuffType.ActiveBuff)
                                {
                                    if (buff.buffData.BuffEffectKind == EUtil.BuffEffectKind.Buff)
                                    {
                                        buffCount++;
                                    }
                                    else if (buff.buffData.BuffEffectKind == EUtil.BuffEffectKind.Debuff)
                                    {
                                        debuffCount++;
                                    }
                                }
                            }
                        }
                    }

                    if (buffCount <= 0)
                    {
                        mt.FindChild("buff").gameObject.SetActive(false);
                    }
                    else
                    {
                        mt.FindChild("buff").gameObject.SetActive(true);
                        mt.FindChild("buff").FindChild("Label").GetComponent<UILabel>().text = buffCount.ToString();
                    }

                    if (debuffCount <= 0)
                    {
                        mt.FindChild("debuff").gameObject.SetActive(false);
                    }
                    else
                    {
                        mt.FindChild("debuff").gameObject.SetActive(true);
                        mt.FindChild("debuff").FindChild("Label").GetComponent<UILabel>().text = debuffCount.ToString();
                    }

                    // The cast makes this a float division, as the enemy branch gets by storing
                    // both values in floats first. For example, 20 of 80 HP gives 0.25 and
                    // hp_bar03.
                    float hp = (float)pMob.Stat.HP / pMob.Stat.MaxHP;
                    mt.FindChild("Hpbar").GetComponent<UISlider>().value = hp;
                    SetHPTextureChange(mt.FindChild("Hpbar").FindChild("Foreground").GetComponent<UISprite>(), hp);

                    GetUIMobSubIcon(mt.FindChild("Type0"), pInfo.eSubType);
                    GetUIMobMainIcon(mt.FindChild("Type1"), pInfo.eMainType);

                    EUtil.MobProperty eBuffProperty = SingletonMono<Managers>.I.Mob.GetMobBuffProperty(pMob);
                    GetUIMobPropertyIcon(mt.FindChild("Type2"), eBuffProperty);
                }
                else if (iType == 1)
                {
                    // A dead hero has no Body to read, so the card is rebuilt from the saved deck.
                    // CheckSlotMobIndex turns the current battle deck, team and slot into an index
                    // for UserInfo.GetHero, and the MobIndex it returns selects the static mob
                    // data.
                    int iMySlot = i;
                    int iSlotIndex = SingletonMono<Managers>.I.UserInfo.CheckSlotMobIndex(CFunc.GetOption().BattleDeck, CFunc.GetOption().BattleTeam, iMySlot);

                    // 사망시 체크 해주기.
                    // 슬롯에 포지션 존재 유무 검사.
                    UserManager.HeroInfo pHeroInfo = SingletonMono<Managers>.I.UserInfo.GetHero(iSlotIndex);
                    MobData.MobInfo pInfo = MobData.I.GetMobInfo(pHeroInfo.MobIndex).Value;
                    Texture texture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + pInfo.Icon), typeof(Texture)) as Texture;
                    mt.FindChild("Image").GetComponent<UITexture>().mainTexture = texture;
                    mt.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(pInfo.eProperty);
                    mt.FindChild("Star").FindChild("Label").GetComponent<UILabel>().text = pInfo.Rating.ToString();

                    // Disabling the button keeps the detail popup from opening for a dead hero.
                    t.GetComponent<UIButton>().isEnabled = false;
                    t.FindChild("Diecover").gameObject.SetActive(true);
                    t.FindChild("Die").gameObject.SetActive(true);
                    t.FindChild("Die").GetComponent<UILabel>().text = LangData.Get("Text_30");
                    mt.FindChild("Hpbar").gameObject.SetActive(false);
                    mt.FindChild("buff").gameObject.SetActive(false);
                    mt.FindChild("debuff").gameObject.SetActive(false);
                    mt.FindChild("Level").gameObject.SetActive(false);

                    GetUIMobSubIcon(mt.FindChild("Type0"), pInfo.eSubType);
                    GetUIMobMainIcon(mt.FindChild("Type1"), pInfo.eMainType);
                    GetUIMobPropertyIcon(mt.FindChild("Type2"), pInfo.eProperty);
                }
            }
            else
            {
                hero.FindChild((j).ToString()).gameObject.SetActive(false);
            }
        }

        // The deck and team from the options select the player's party. In team battles iTeamNum
        // is then replaced by the current round, and that round number is used both for the enemy
        // lookup and for the hero party lookup below.
        int iDeckIndex = CFunc.GetOption().BattleDeck;

        int iTeamNum = CFunc.GetOption().BattleTeam;
        if ((SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Pvp) ||
            (SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle))
        {
            iTeamNum = SingletonMono<Managers>.I.Battle.CurrnetRound;

            // The enemy's party bonuses are read from deck 0 with false as the third argument,
            // while the hero lookup below passes the real deck and true.
            List<PartyData.PartyInfo> partyInfo = PartyData.I.GetPartyInfoByTeam(0, iTeamNum, false);
            if (partyInfo.Count > 0)
            {
                PartyData.PartyInfo pInfo = partyInfo[0];
                string strParty = string.Format("[{0}] ", LangData.Get("Text_392"));
                // With several parties, Text_990 is formatted with the first party's name and the
                // count of the rest; for three parties it gets the first name and 2. With a single
                // party, only its name follows the tag, and with none, Text_None is shown.
                if (partyInfo.Count > 1)
                {
                    strParty += string.Format(LangData.Get("Text_990"), LangData.Get(pInfo.name), partyInfo.Count - 1);
                }
                else
                {
                    strParty += string.Format(LangData.Get(pInfo.name));
                }

                enemy.FindChild("add").FindChild("Panel").FindChild("team").GetComponent<ScrollLabel>().Set(strParty);
            }
            else
            {
                enemy.FindChild("add").FindChild("Panel").FindChild("team").GetComponent<ScrollLabel>().Set(string.Format("[{0}] {1}", LangData.Get("Text_392"), LangData.Get("Text_None")));
            }

            // Finds the opponent's leader in the deck for this round: the first of the four heroes
            // whose MobAccountID equals leaderMobAccountID. Its leader skill text, or Text_118
            // when the buff has no data, goes to the leader label; if no hero matches, the label
            // is left as it was.
            for (int i = 0; i < 4; ++i)
            {
                UserManager.HeroInfo pHeroInfo = SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.deckInfos[iTeamNum].heros[i];
                if (pHeroInfo != null && SingletonMono<Managers>.I.UserInfo.OtherUserInfoData.deckInfos[iTeamNum].leaderMobAccountID == pHeroInfo.MobAccountID)
                {
                    BuffData.BuffInfo? buffInfo = BuffData.I.GetBuffInfo(pHeroInfo.LeaderSkillIndex);
                    if (buffInfo.HasValue == true)
                    {
                        string desc = LangData.GetBuff(buffInfo.Value.Desc);
                        enemy.FindChild("add").FindChild("Panel").FindChild("leader").GetComponent<ScrollLabel>().Set(string.Format("{0} {1}", LangData.Get("Text_117"), desc));
                    }
                    else
                    {
                        enemy.FindChild("add").FindChild("Panel").FindChild("leader").GetComponent<ScrollLabel>().Set(LangData.Get("Text_118"));
                    }
                    break;
                }
            }
        }
        else
        {
            // Outside team battles the enemy has no party or leader info, so p0 and p1 are hidden
            // and both scroll labels are cleared.
            enemy.FindChild("add").FindChild("p0").gameObject.SetActive(false);
            enemy.FindChild("add").FindChild("p1").gameObject.SetActive(false);

            enemy.FindChild("add").FindChild("Panel").FindChild("team").GetComponent<ScrollLabel>().Set(string.Empty);
            enemy.FindChild("add").FindChild("Panel").FindChild("leader").GetComponent<ScrollLabel>().Set(string.Empty);
        }

        // The hero party line is built the same way as the enemy's, from the player's deck and
        // team.
        List<PartyData.PartyInfo> partyHeroInfo = PartyData.I.GetPartyInfoByTeam(iDeckIndex, iTeamNum, true);
        if (partyHeroInfo.Count > 0)
        {
            PartyData.PartyInfo pInfo = partyHeroInfo[0];
            string strParty = string.Format("[{0}] ", LangData.Get("Text_392"));
            if (partyHeroInfo.Count > 1)
            {
                strParty += string.Format(LangData.Get("Text_990"), LangData.Get(pInfo.name), partyHeroInfo.Count - 1);
            }
            else
            {
                strParty += string.Format(LangData.Get(pInfo.name));
            }

            hero.FindChild("add").FindChild("Panel").FindChild("team").GetComponent<ScrollLabel>().Set(strParty);
        }
        else
        {
            hero.FindChild("add").FindChild("Panel").FindChild("team").GetComponent<ScrollLabel>().Set(string.Format("[{0}] {1}", LangData.Get("Text_392"), LangData.Get("Text_None")));
        }

        // The leader label shows Text_117 followed by the leader skill description, or Text_118
        // when there is no leader hero or its skill has no buff data. Every pass uses the same
        // deck and team, so the label ends as a single pass leaves it.
        for (int i = 0; i < 4; ++i)
        {
            UserManager.HeroInfo pHeroInfo = SingletonMono<Managers>.I.UserInfo.GetLeaderHero(iDeckIndex, iTeamNum);
            if (pHeroInfo != null)
            {
                BuffData.BuffInfo? buffInfo = BuffData.I.GetBuffInfo(pHeroInfo.LeaderSkillIndex);
                if (buffInfo.HasValue == true)
                {
                    string desc = LangData.GetBuff(buffInfo.Value.Desc);
                    hero.FindChild("add").FindChild("Panel").FindChild("leader").GetComponent<ScrollLabel>().Set(string.Format("{0} {1}", LangData.Get("Text_117"), desc));
                }
                else
                {
                    hero.FindChild("add").FindChild("Panel").FindChild("leader").GetComponent<ScrollLabel>().Set(LangData.Get("Text_118"));
                }
            }
            else
            {
                hero.FindChild("add").FindChild("Panel").FindChild("leader").GetComponent<ScrollLabel>().Set(LangData.Get("Text_118"));
            }
        }
    }

    /// <summary>
    /// Sets the element frame and its inner "d" sprite. Any property not listed here falls to the
    /// type04 and icon_13 default.
    /// </summary>
    void GetUIMobPropertyIcon(Transform t, EUtil.MobProperty eProperty)
    {
        switch (eProperty)
        {
            case EUtil.MobProperty.Water:
                t.GetComponent<UISprite>().spriteName = "type02";
                t.FindChild("d").GetComponent<UISprite>().spriteName = "icon_08";
                break;
            case EUtil.MobProperty.Fire:
                t.GetComponent<UISprite>().spriteName = "type01";
                t.FindChild("d").GetComponent<UISprite>().spriteName = "icon_05";
                break;
            case EUtil.MobProperty.Wind:
                t.GetComponent<UISprite>().spriteName = "type03";
                t.FindChild("d").GetComponent<UISprite>().spriteName = "icon_11";
                break;
            case EUtil.MobProperty.Earth:
                t.GetComponent<UISprite>().spriteName = "type00";
                t.FindChild("d").GetComponent<UISprite>().spriteName = "icon_02";
                break;
            default:
                t.GetComponent<UISprite>().spriteName = "type04";
                t.FindChild("d").GetComponent<UISprite>().spriteName = "icon_13";
                break;
        }
    }

    /// <summary>
    /// With no default case, a main type not listed here leaves both sprites as they were in the
    /// prefab.
    /// </summary>
    void GetUIMobMainIcon(Transform t, EUtil.MobMainType eMainType)
    {
        switch (eMainType)
        {
            case EUtil.MobMainType.Attack:
                t.GetComponent<UISprite>().spriteName = "type01";
                t.FindChild("d").GetComponent<UISprite>().spriteName = "icon_04";
                break;
            case EUtil.MobMainType.Defense:
                t.GetComponent<UISprite>().spriteName = "type02";
                t.FindChild("d").GetComponent<UISprite>().spriteName = "icon_07";
                break;
            case EUtil.MobMainType.Multiple:
                t.GetComponent<UISprite>().spriteName = "type03";
                t.FindChild("d").GetComponent<UISprite>().spriteName = "icon_10";
                break;
            case EUtil.MobMainType.Support:
                t.GetComponent<UISprite>().spriteName = "type00";
                t.FindChild("d").GetComponent<UISprite>().spriteName = "icon_01";
                break;
        }
    }

    /// <summary>
    /// As in GetUIMobMainIcon, an unlisted sub type changes nothing. The same type00 to type04
    /// frame names are reused by all three icon kinds, so a frame name alone does not tell which
    /// icon it belongs to.
    /// </summary>
    void GetUIMobSubIcon(Transform t, EUtil.MobSubType eSubType)
    {        
        switch (eSubType)
        {
            case EUtil.MobSubType.Human:
                t.GetComponent<UISprite>().spriteName = "type02";
                t.FindChild("d").GetComponent<UISprite>().spriteName = "icon_06";
                break;
            case EUtil.MobSubType.Animal:
                t.GetComponent<UISprite>().spriteName = "type01";
                t.FindChild("d").GetComponent<UISprite>().spriteName = "icon_03";
                    break;
            case EUtil.MobSubType.Nature:
                t.GetComponent<UISprite>().spriteName = "type00";
                t.FindChild("d").GetComponent<UISprite>().spriteName = "icon_00";
                break;
            case EUtil.MobSubType.Darkness:
                t.GetComponent<UISprite>().spriteName = "type04";
                t.FindChild("d").GetComponent<UISprite>().spriteName = "icon_12";
                break;
            case EUtil.MobSubType.Heaven:
                t.GetComponent<UISprite>().spriteName = "type03";
                t.FindChild("d").GetComponent<UISprite>().spriteName = "icon_09";
                break;
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Called when a body dies while the panel is open. It greys out that body's card the same way
    /// InitData does for units already dead when the panel opens.
    /// </summary>
    public void OnDieMonster(Body body)
    {
        Transform t = null;

        int i = 0;

        if (body.Hero == true)
        {
            // Heroes map from MobSlot minus one through the same table InitData uses: 0 to card 1,
            // 1 to 2, 2 to 0, and 3 to 3.
            int iMySlot = (int)body.eSlotNum - 1;

            if (iMySlot == 0)
            {
                i = 1;
            }
            else if (iMySlot == 1)
            {
                i = 2;
            }
            else if (iMySlot == 2)
            {
                i = 0;
            }
            else if (iMySlot == 3)
            {
                i = 3;
            }

            t = hero.FindChild(i.ToString());
        }
        else
        {
            // For enemies, the body is found by walking battle indices 4 to 11 and comparing each
            // index's Body by reference. The matching index is then mapped to a card exactly as in
            // InitData.
            for (int j = 4; j <= 11; ++j)
            {
                MobManager.BattleInfo pBattleInfo = SingletonMono<Managers>.I.Mob.GetNowBattleEnemyMobIndex(j);
                if (pBattleInfo != null)
                {
                    Body pMob = SingletonMono<Managers>.I.Mob.GetNowBattleEnemy(pBattleInfo.eSlotNum);
                    if (pMob == body)
                    {
                        i = 0;

                        // 팀전일 경우 슬롯을 변경 해준다.
                        if ((SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Pvp) ||
                            (SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle))
                        {
                            if (pBattleInfo.eSlotNum == EUtil.MobSlot.ONE) i = 6;
                            else if (pBattleInfo.eSlotNum == EUtil.MobSlot.TWO)  i = 5;
                            else if (pBattleInfo.eSlotNum == EUtil.MobSlot.THREE)  i = 7;
                            else if (pBattleInfo.eSlotNum == EUtil.MobSlot.FOUR)  i = 4;
                        }
                        else
                        {
                            i = j;
                        }

                        break;
                    }
                }
            }

            t = enemy.FindChild(i.ToString());
        }

        // Unlike InitData, this changes only visibility and the button, leaving the Die label text
        // and the Level text as they were.
        Transform mt = t.FindChild("main");
        t.GetComponent<UIButton>().isEnabled = false;
        t.FindChild("Diecover").gameObject.SetActive(true);
        t.FindChild("Die").gameObject.SetActive(true);

        mt.FindChild("Hpbar").gameObject.SetActive(false);
        mt.FindChild("buff").gameObject.SetActive(false);
        mt.FindChild("debuff").gameObject.SetActive(false);
        mt.FindChild("Level").gameObject.SetActive(false);

        // If the detail popup is showing the body that just died, it is closed so it no longer
        // shows a dead unit.
        if (UIBattleInfoDetail.GetActive() == true)
        {
            if(UIBattleInfoDetail.GetInst().selectBody == body)
            {
                UIBattleInfoDetail.SetActive(false, null);
            }
        }
    }

    /// <summary>
    /// Shared click handler: only the button named CloseBtn does anything, and it closes the panel
    /// the same way the escape key does.
    /// </summary>
    public void OnBtnClick()
    {
        if (UIButton.current.gameObject.name.Equals("CloseBtn"))
        {
            OnEscapekey();
        }
    }

    /// <summary>
    /// Goes through the static SetActive(false), so the panel is disabled and destroyed and
    /// OnDisable restores the auto flag.
    /// </summary>
    public void OnEscapekey()
    {        
        SetActive(false);
    }

    /// <summary>
    /// Opens the detail popup for the clicked card. The button's name must be its slot number,
    /// since int.Parse throws on anything else, and its parent's name, enemy or hero, selects the
    /// side.
    /// </summary>
    public void OnInfoClick()
    {  
        int iSlot = int.Parse(UIButton.current.gameObject.name);

        if (UIButton.current.transform.parent.name.Equals("enemy"))
        {
            int iCurrentSlot = 0;

            if ((SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Pvp) ||
                (SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle))
            {
                // In team battles the button number is turned into a battle index before the
                // lookup: 4 becomes 7, 5 stays 5, 6 becomes 4 and 7 becomes 6. Elsewhere the
                // button number is the battle index itself.
                if (iSlot == 4)       iCurrentSlot = 7;
                else if (iSlot == 5)   iCurrentSlot = 5;
                else if (iSlot == 6)   iCurrentSlot = 4;
                else if (iSlot == 7)  iCurrentSlot = 6;
            }
            else
            {
                iCurrentSlot = iSlot;
            }

            // The chosen index must hold battle info, because its slot is read on the next line to
            // fetch the Body.
            MobManager.BattleInfo pBattleInfo = SingletonMono<Managers>.I.Mob.GetNowBattleEnemyMobIndex(iCurrentSlot);
            Body pMob = SingletonMono<Managers>.I.Mob.GetNowBattleEnemy(pBattleInfo.eSlotNum);

            // A missing or dead body opens nothing.
            if (pMob == null || pMob.IsDie == true)
            {
                return;
            }

            UIBattleInfoDetail.SetActive(true, pMob);
        }
        else if (UIButton.current.transform.parent.name.Equals("hero"))
        {
            int j = 0;

            // This is the inverse of the hero table in InitData: button 0 is MobSlot 3, button 1
            // is MobSlot 1, button 2 is MobSlot 2, and button 3 is MobSlot 4.
            if (iSlot == 0)
            {
                j = 3;
            }
            else if (iSlot == 1)
            {
                j = 1;
            }
            else if (iSlot == 2)
            {
                j = 2;
            }
            else if (iSlot == 3)
            {
                j = 4;
            }

            Body pMob = SingletonMono<Managers>.I.Mob.GetHero((EUtil.MobSlot)j);

            if (pMob == null || pMob.IsDie == true)
            {
                return;
            }

            UIBattleInfoDetail.SetActive(true, pMob);
        }
    }
}
