/*
 * Runs the card level-up panel, where a selected hero card gains experience by consuming up to six
 * other cards placed in slot buttons. A slot counts as filled when its button has a child object,
 * and that child's name is the consumed card's account ID as an integer. Open fills the panel for
 * one hero. SetProgressbar recomputes the predicted level, bar, gold cost and next-level stats
 * from the filled slots. OnBtnEnchant checks gold and asks for confirmation, then starts the
 * effect and slot tweens; SetAniFinish sends the request, and LevelupResult or LevelupFail clears
 * the slots. The single instance is tracked in s_inst, which OnEnable sets and OnDisable clears;
 * static SetActive creates or destroys the panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

//-------------------------------------------
//
// UICardLevelup.cs
//
//-------------------------------------------
public class UICardLevelup : MonoBehaviour
{
    /// <summary>
    /// Current panel instance. OnEnable assigns it and OnDisable clears it, so it is non-null only
    /// while the panel object is enabled.
    /// </summary>
    static UICardLevelup	    s_inst = null;					//인스턴스

	/// <summary>
	/// Slot buttons for the cards to consume. Every loop in this class reads the first child of
	/// each slot, whose name must parse as an integer account ID.
	/// </summary>
	public GameObject[]	        CardlevelupBtns 				= null;			//카드 버튼



	Transform					DetailTop 						        = null;
	Transform					Bg1 							        = null;			//카드정보 Bg
	Transform					Bg2 								    = null;			//경험치 Bg
	Transform					Bg3 								    = null;			//능력치 Bg
	Transform					Bg4									    = null;			//마녀의부적 Bg

	public GameObject           LevelupEffect                           = null;         //레벨업 이펙트

    UISprite					progressValue						;
	UILabel 					progressLabel						;

    UILabel                     levelLabel1,                        levelLabel2         ;
    /// <summary>
    /// Fill percent of the hero's current level, floored to a whole number in SettCardLevelupInfo.
    /// It is the starting point that ProgressUp animates from.
    /// </summary>
    float                       currentPrecent                      ;
    int                         currentLevel                        ;

    /// <summary>
    /// Predicted level and percent after consuming the slotted cards, written by SetProgressbar and
    /// shown in the confirmation text.
    /// </summary>
    int                         nextLevel                           ;
    float                       nextPercent                         ;

    /// <summary>
    /// Set once the level-up request has been sent; OnBtnEnchant refuses while it is set, and
    /// LevelupResult clears it.
    /// </summary>
    bool                        firstBtnClick                       ;
    /// <summary>
    /// Set when the player confirms the level-up (or in the tutorial), so a second press cannot
    /// start another effect; LevelupResult clears it.
    /// </summary>
    bool                        firstEnchantBtnClick                ;
    /// <summary>
    /// True when SetProgressbar predicts the hero reaches its MaxLevel with the current slots.
    /// </summary>
    bool                        MaxLevelCheck                       ;
    public bool                 isMaxLevel { get { return MaxLevelCheck; } }

    UserManager.HeroInfo		    hCurrentInfo						;
    public UserManager.HeroInfo CurrentInfo { get { return hCurrentInfo; } }

    /// <summary>
    /// Experience the slotted cards would provide, excluding the hero's own experience; recomputed
    /// from zero by each SetProgressbar call.
    /// </summary>
    float                       AddExp                              ;


    /// <summary>
    /// Account ID of the hero being leveled; -1 until Open is called with a hero.
    /// </summary>
    int                                    nSelectCardIndex = -1;                //선택 카드

	/// <summary>
	/// Lazily creates the panel from the UI/UICardLevelup resource and attaches it under the UI
	/// root. It returns s_inst rather than the new object, relying on OnEnable having run during
	/// Instantiate to assign it; an inactive prefab would leave the result null.
	/// </summary>
	static UICardLevelup Inst
	{
		get
		{
			if( s_inst == null )
			{
				GameObject go = (GameObject)Instantiate(Resources.Load("UI/UICardLevelup",typeof(GameObject)) , Vector3.zero, Quaternion.identity);
				go.name = "UICardLevelup";
				CFunc.UIChildAttach(go);
				go.gameObject.transform.localPosition	= new Vector3(0f , 0f, 0f );
				go.gameObject.transform.localScale		= Vector3.one;				
            }
            return s_inst;
		}
	}



    //인스턴스 가져오기	
    public static UICardLevelup GetInst()
    {
        // Unlike Inst, this never creates the panel and returns null when it is not enabled.
        return s_inst;
    }

    //------------------------------------------------------------
    // 
    // 초기화 시작
    //
    //------------------------------------------------------------
    void OnEnable()
    {
        // Registering here (and not in Awake) is what lets the Inst getter return the freshly
        // instantiated panel.
        s_inst = this;
    }

    //------------------------------------------------------------
    // 
    // 객체 파괴 되기 직전
    //
    //------------------------------------------------------------
    void OnDisable()
    {
        // Clearing here means a disabled or destroyed panel is no longer returned, and the next
        // Inst access builds a new one.
        s_inst = null;
    }



    void Start()
    {

	}



    /// <summary>
    /// Entry point for showing a hero; a null hero leaves the panel as it was.
    /// </summary>
    public void Open( UserManager.HeroInfo pInfo )
    {
        if( pInfo == null )
        { return; }

        // Kept so SetProgressbar can look the hero up again after slots change.
        nSelectCardIndex    = pInfo.MobAccountID;
        SettCardLevelupInfo( nSelectCardIndex );
    }


    //초기화
    private void SettCardLevelupInfo(int MobAccountID)
    {
        // Hides any leftover level-up effect before the labels are refilled, since this method
        // also runs again at the end of ProgressUp.
        LevelupEffect.SetActive(false);
        // The hero is read from user data by account ID; if it or its mob data is missing, the
        // method stops before touching any UI.
        hCurrentInfo = SingletonMono<Managers>.I.UserInfo.GetHero( MobAccountID );

        if( hCurrentInfo == null )
        { return; }

        MobData.MobInfo? mi         = MobData.I.GetMobInfo( hCurrentInfo.MobIndex );
        if( !mi.HasValue )
        { return; }

        DetailTop                   = transform.FindChild("DetailTop");
        DetailTop.FindChild("topname").GetComponent<UILabel>().text		= LangData.Get("Text_89");
        Bg1                         = DetailTop.FindChild("bg1");

        Bg1.FindChild("cardname").GetComponent<UILabel>().text          = LangData.Get("Text_137");
        Bg1.FindChild("name").GetComponent<UILabel>().text              = LangData.Get("Text_Level") + hCurrentInfo.MobLevel.ToString() + " " + LangData.Get( mi.Value.Name );

        Bg2                                                             = DetailTop.FindChild("bg2");
        Bg2.FindChild("current").GetComponent<UILabel>().text									= LangData.Get("Text_138");
        Bg2.FindChild("next").GetComponent<UILabel>().text										= LangData.Get("Text_139");

        // The level shown on the bar is derived from the stored experience for the hero's rating,
        // not taken from MobLevel.
        int     FirstLevel      = TrainingLevelupData.I.GetExpLevel( hCurrentInfo.Rating, hCurrentInfo.MobExp );

        float   CurrentExp      = 0.0f;
        float   PrevExp         = 0.0f;
        float   ProgressValue   = 0.0f;

        // At or above the maximum there is no next threshold, so the percent is forced to 0 and
        // ProgressValue stays 0.
        if( FirstLevel >= hCurrentInfo.MaxLevel )
        {
            FirstLevel = hCurrentInfo.MaxLevel;
            currentPrecent = 0;
        }
        else
        {
            CurrentExp      = TrainingLevelupData.I.GetLevelupRatingRequireExpInfo( hCurrentInfo.Rating, FirstLevel + 1 );
            PrevExp         = TrainingLevelupData.I.GetLevelupRatingRequireExpInfo( hCurrentInfo.Rating, FirstLevel     );
            // Fraction of the way between the current and next level thresholds. Example: PrevExp
            // 100, CurrentExp 300, MobExp 160 gives 60 / 200 = 0.3, shown as 30%.
            ProgressValue   = (hCurrentInfo.MobExp - PrevExp) / (CurrentExp - PrevExp);
            currentPrecent  = ProgressValue * 100;
        }


        progressValue = Bg2.FindChild("LevelBar").FindChild("Fore").GetComponent<UISprite>();
        progressLabel = Bg2.FindChild("Value" ).GetComponent<UILabel>();
        levelLabel1   = Bg2.FindChild("Level1").GetComponent<UILabel>();
        levelLabel2   = Bg2.FindChild("Level2").GetComponent<UILabel>();

        // Before any cards are slotted, both level labels show the current level; SetProgressbar
        // later overwrites levelLabel2 with the predicted level.
        if( hCurrentInfo.MobLevel < hCurrentInfo.MaxLevel )
        {
            levelLabel1.text = LangData.Get("Text_Level") + hCurrentInfo.MobLevel.ToString();
            levelLabel2.text = LangData.Get("Text_Level") + hCurrentInfo.MobLevel.ToString();
        }
        else
        {
            levelLabel1.text = LangData.Get("Text_Max");
            levelLabel2.text = string.Empty;
        }

        progressValue.fillAmount = ProgressValue;
        // Only the label value is floored; the bar above keeps the unrounded fraction.
        currentPrecent                  = Mathf.Floor(currentPrecent);
        progressLabel.text              = currentPrecent.ToString() + "%";

        // Starting level for ProgressUp and for the "current >>> next" confirmation text.
        currentLevel                    = FirstLevel;

        Bg4                             = DetailTop.FindChild("bg4");
        Bg4.FindChild("price").GetComponent<UILabel>().text			            = LangData.Get("Text_Cost");
        // Cost starts at 0 because no slots are counted yet; SetProgressbar sets the real value.
        Bg4.FindChild("Label2").GetComponent<UILabel>().text				    = "0";

        Bg3                             = DetailTop.FindChild("bg3");
        Bg3.FindChild("abil").GetComponent<UILabel>().text						= LangData.Get("Text_141");
        Transform tInfo0                = Bg3.FindChild("info0");
        Transform tInfo1                = Bg3.FindChild("info1");
        
        tInfo0.FindChild("0").GetComponent<UILabel>().text						= LangData.Get("Text_99");
        tInfo0.FindChild("1").GetComponent<UILabel>().text						= LangData.Get("Text_100");
        tInfo0.FindChild("2").GetComponent<UILabel>().text						= LangData.Get("Text_101");
        tInfo0.FindChild("3").GetComponent<UILabel>().text						= LangData.Get("Text_102");
        tInfo0.FindChild("4").GetComponent<UILabel>().text						= LangData.Get("Text_103");

        // The info0 column shows current stats; info1 starts as a copy and is replaced with
        // next-level stats by SetProgressbar.
        tInfo0.FindChild("Label0").GetComponent<UILabel>().text					= hCurrentInfo.Hp.ToString();
        tInfo0.FindChild("Label1").GetComponent<UILabel>().text					= hCurrentInfo.Attack.ToString();
        tInfo0.FindChild("Label2").GetComponent<UILabel>().text					= hCurrentInfo.Defense.ToString();
        tInfo0.FindChild("Label3").GetComponent<UILabel>().text					= hCurrentInfo.CriticalPercent.ToString() + "%";
        tInfo0.FindChild("Label4").GetComponent<UILabel>().text					= hCurrentInfo.CriticalDamage.ToString() + "%";


        tInfo1.FindChild("Label0").GetComponent<UILabel>().text					= hCurrentInfo.Hp.ToString();
        tInfo1.FindChild("Label1").GetComponent<UILabel>().text					= hCurrentInfo.Attack.ToString();
        tInfo1.FindChild("Label2").GetComponent<UILabel>().text					= hCurrentInfo.Defense.ToString();
        tInfo1.FindChild("Label3").GetComponent<UILabel>().text					= hCurrentInfo.CriticalPercent.ToString() + "%";
        tInfo1.FindChild("Label4").GetComponent<UILabel>().text					= hCurrentInfo.CriticalDamage.ToString() + "%";


        Transform   pTipBg              = DetailTop.FindChild("TipBg");
        pTipBg.FindChild("Label").GetComponent<UILabel>().text					= LangData.Get("Text_Tip");
        pTipBg.FindChild("Label1").GetComponent<UILabel>().text					= LangData.Get("Text_142");

        transform.FindChild("EnChantBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_143");
        // The enchant button starts disabled; only SetProgressbar enables it, once at least one
        // slot is filled.
        transform.FindChild("EnChantBtn").GetComponent<UIButton>().isEnabled = false;
        transform.FindChild("EnChantBtn").FindChild("Label").GetComponent<UILabel>().color = CFunc.DisableColor;

        Transform pInfo    = DetailTop.FindChild("UICardItem").FindChild("main");
		Texture pTexture = Resources.Load(CFunc.SetString(new string[] {"Image/Mon/Mon" + mi.Value.Icon }), typeof(Texture)) as Texture;
        
        pInfo.FindChild("Image").GetComponent<UITexture>().mainTexture          = pTexture;
		pInfo.FindChild("Property").GetComponent<UISprite>().spriteName			= CFunc.GetUIMobPropertyTexture(hCurrentInfo.eProperty);
        pInfo.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Level") + hCurrentInfo.MobLevel.ToString();

        // The level text turns red once the level reaches the global basic cap, separately from
        // this hero's own MaxLevel.
        if(hCurrentInfo.MobLevel >=EtcData.MonsterBasicMAXLevel)
        {
            pInfo.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;
        }

        Transform pStar     = pInfo.FindChild("Stars");
        // There are seven star objects named "0" to "6", and the first Rating of them are shown.
        // Example: Rating 4 activates stars 0 to 3 and hides 4 to 6.
        for (int i = 0; i < 7; ++i)
        {
            if (i < hCurrentInfo.Rating)
                pStar.FindChild(i.ToString()).gameObject.SetActive(true);
            else
                pStar.FindChild(i.ToString()).gameObject.SetActive(false);
		}



        if (hCurrentInfo.MobLevel >= hCurrentInfo.MaxLevel)
        {
            transform.FindChild("EnChantBtn").GetComponent<UIButton>().isEnabled = false;
            transform.FindChild("EnChantBtn").FindChild("Label").GetComponent<UILabel>().color = CFunc.DisableColor;
        }
    }

    //슬롯초기화
    private void ResetLevelupSlot()
    {         		
		// DestroyImmediate is used so the slots' childCount drops to 0 at once, letting later
		// loops in the same frame see them as empty.
		for (int i = 0; i < CardlevelupBtns.Length; ++i)
        {
            if (CardlevelupBtns[i].transform.childCount > 0)
            {
				Transform pInfo = CardlevelupBtns[i].transform.GetChild(0);
                if (pInfo)
                { DestroyImmediate((pInfo).gameObject); }  
            }
        }
        // Also clears the selection state kept by the card list, so both views agree that nothing
        // is slotted.
        UICardList.GetInst().ResetSelectCard();
        Bg4.FindChild("Label2").GetComponent<UILabel>().text				    = "0";

        transform.FindChild("EnChantBtn").GetComponent<UIButton>().isEnabled        = false;
        transform.FindChild("EnChantBtn").FindChild("Label").GetComponent<UILabel>().color = CFunc.DisableColor;

        Transform pInfo1 = DetailTop.FindChild("UICardItem").FindChild("main");
        pInfo1.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Level") + hCurrentInfo.MobLevel.ToString();

        if (hCurrentInfo.MobLevel >= EtcData.MonsterBasicMAXLevel)
        {
            pInfo1.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;
        }

        // Restores both level labels to the hero's level, undoing the predicted level that
        // SetProgressbar put in levelLabel2.
        if (hCurrentInfo.MobLevel < hCurrentInfo.MaxLevel)
        {
            levelLabel1.text    = LangData.Get("Text_Level") + hCurrentInfo.MobLevel.ToString();
            levelLabel2.text    = LangData.Get("Text_Level") + hCurrentInfo.MobLevel.ToString();
        }
        else
        {
            levelLabel1.text    = LangData.Get("Text_Max");
            levelLabel2.text    = string.Empty;
        }
    }


    //프로그레스바 설정
    public void SetProgressbar(bool isTutorial = false)
    {
		float renForce = 0f;
        AddExp = 0;

        UserManager.HeroInfo _mInfo = null;
        for (int i = 0; i < CardlevelupBtns.Length; ++i)
        {
            if (CardlevelupBtns[i].transform.childCount > 0)
            {
				Transform pInfo = CardlevelupBtns[i].transform.GetChild(0);
                
                if (pInfo)
                {
                    // The slot child's name must parse as an integer, or int.Parse throws and the
                    // preview is not updated.
                    int cardindex   = int.Parse(pInfo.name);

                    if (!isTutorial)
                    {
                        _mInfo = SingletonMono<Managers>.I.UserInfo.GetHero(cardindex);
                    }
                    else
                    {
                        _mInfo = UICardList.GetInst().Tutorialheros[4];
                    }

                    // Each consumed card provides experience based on its own rating and level,
                    // and the amounts add up across all slots.
                    float AddUpExp = TrainingLevelupData.I.GetLevelupRatingProvideExpInfo( _mInfo.Rating, _mInfo.MobLevel );
                    renForce                                                    += AddUpExp;
                }
            }
        }


        UserManager.HeroInfo hInfo  = SingletonMono<Managers>.I.UserInfo.GetHero( nSelectCardIndex );
        int     UpLevel             = hInfo.MobLevel;

        AddExp                                                                  = renForce;
        // The predicted total is the slotted cards' experience plus the hero's own. Example: cards
        // giving 120 and 80 plus MobExp 160 total 360, which GetExpLevel turns into the predicted
        // level.
        renForce                                                                += hInfo.MobExp;

        if (hInfo != null)
            UpLevel                                                             = TrainingLevelupData.I.GetExpLevel(hInfo.Rating, (int)renForce);

        float   ReqExp          = 0.0f;
        float   PrevReqExp      = 0.0f;
        float   ProgressValue   = 0.0f;

        // If the prediction reaches MaxLevel, it is clamped there and the bar shows 0%, the same
        // as in SettCardLevelupInfo.
        if( UpLevel >= hInfo.MaxLevel )
        {
            MaxLevelCheck       = true;
            UpLevel             = hInfo.MaxLevel;
            nextPercent         = 0;
        }
        else
        {
            MaxLevelCheck       = false;
            ReqExp              = TrainingLevelupData.I.GetLevelupRatingRequireExpInfo(hInfo.Rating, UpLevel + 1);
            PrevReqExp          = TrainingLevelupData.I.GetLevelupRatingRequireExpInfo(hInfo.Rating, UpLevel);
            ProgressValue       = (renForce - PrevReqExp) / (ReqExp - PrevReqExp);
            nextPercent         = ProgressValue * 100;
        }


        nextLevel = UpLevel;
        levelLabel2.text    = LangData.Get("Text_Level") + UpLevel.ToString();

        // The bar uses the unrounded percent, while the label and the value ProgressUp animates to
        // are floored.
        progressValue.fillAmount = nextPercent / 100;
        nextPercent     = Mathf.Floor(nextPercent);
        progressLabel.text  = nextPercent.ToString() + "%";

        bool	checkNum    = false;
        int     count       = 0;

        // Counts the filled slots; the gold cost grows linearly with the count. Example:
        // RequireGold 500 and 3 slots cost 1500.
        for (int i = 0; i < CardlevelupBtns.Length; ++i)
        {
            if (CardlevelupBtns[i].transform.childCount > 0)
            {
				Transform pInfo 	        = CardlevelupBtns[i].transform.GetChild(0);
                if (pInfo)
                {
                    ++count;
                    checkNum                = true;
                }
            }
        }

        int price = TrainingLevelupData.I.GetLevelupInfo(hCurrentInfo.Rating).Value.RequireGold * count;
        Bg4.FindChild("Label2").GetComponent<UILabel>().text                    = price.ToString();

        // The enchant button is enabled only when at least one slot holds a card.
        if (!checkNum)
        {
            transform.FindChild("EnChantBtn").GetComponent<UIButton>().isEnabled    = false;
            Bg4.FindChild("Label2").GetComponent<UILabel>().text                    = "0";
            transform.FindChild("EnChantBtn").FindChild("Label").GetComponent<UILabel>().color = CFunc.DisableColor;
        }
        else
        {
            transform.FindChild("EnChantBtn").GetComponent<UIButton>().isEnabled        = true;
            transform.FindChild("EnChantBtn").FindChild("Label").GetComponent<UILabel>().color = Color.white;
        }

        Transform tInfo1        = Bg3.FindChild("info1");
        // Next-level stats come from the mob table at the predicted level, so the info1 column
        // shows what the hero would have after the level-up.
        MobData.MobInfo mi      = MobData.I.GetMobInfo( hCurrentInfo.MobIndex, nextLevel).Value;

        tInfo1.FindChild("Label0").GetComponent<UILabel>().text                 = mi.Hp.ToString();
        tInfo1.FindChild("Label1").GetComponent<UILabel>().text                 = mi.Attack.ToString();
        tInfo1.FindChild("Label2").GetComponent<UILabel>().text                 = mi.Defense.ToString();
        tInfo1.FindChild("Label3").GetComponent<UILabel>().text                 = mi.CriticalPercent.ToString() + "%";
        tInfo1.FindChild("Label4").GetComponent<UILabel>().text                 = mi.CriticalDamage.ToString() + "%";
    }



    //오토카드
    public void OnBtnAutoCardIn()
    {
        ResetLevelupSlot();
        SingletonMono<Managers>.I.UserInfo.TempHeros.Clear();
		// TempHeros is replaced with a new sorted list and cleared again at the end, so it only
		// holds data during this call.
		SingletonMono<Managers>.I.UserInfo.TempHeros = SingletonMono<Managers>.I.UserInfo.Heros.OrderBy(go => go.Rating).ToList();

		int slotcount = 0;
		for( int i=0; i<SingletonMono<Managers>.I.UserInfo.TempHeros.Count; ++i )
        {
            bool returnBool         = SingletonMono<Managers>.I.UserInfo.CheckSlotExistMob(SingletonMono<Managers>.I.UserInfo.TempHeros[i].MobAccountID);
            if (!returnBool)
            {
                bool exis = UICardList.GetInst().ExistLevelupSlot(SingletonMono<Managers>.I.UserInfo.TempHeros[i].MobAccountID.ToString());
                if (!exis)
                {
					// The limit applies only to heroes not yet in a level-up slot, so the loop
					// stops at the sixth such hero.
					if(slotcount >= 5)
						break;

					UICardList.GetInst().CheckLevelupSlot(true, SingletonMono<Managers>.I.UserInfo.TempHeros[i].MobAccountID);
					++slotcount;
                }
                // Runs for every hero that passes the first check, whether or not it was just
                // added to a slot.
                UICardList.GetInst().CurrentSelectLevelupCard(SingletonMono<Managers>.I.UserInfo.TempHeros[i].MobAccountID.ToString());
            }
		}

		SingletonMono<Managers>.I.UserInfo.TempHeros.Clear();
    }


    //경험치강화
    public void OnBtnEnchant()
    {
		if (firstBtnClick)
		{
            return;
		}

		if (firstEnchantBtnClick)
        {
		    return;
		}

		bool	checkNum	            = false;
        // This array and its -1 fill are not read later in this method; SetAniFinish builds its
        // own.
        int[]   heroIndex               = new int[6];

        for (int i = 0; i < 6; ++i)
        { heroIndex[i] = -1; }

        int count               = 0;
        for (int i = 0; i < CardlevelupBtns.Length; ++i)
        {
            if (CardlevelupBtns[i].transform.childCount > 0)
            {
				Transform pInfo = CardlevelupBtns[i].transform.GetChild(0);
                if (pInfo)
                {
                    ++count;

                    checkNum                                                    = true;
                }
            }
        }

        // Same cost formula as SetProgressbar, recomputed here so the check uses the slots as they
        // are now.
        int price               = TrainingLevelupData.I.GetLevelupInfo(hCurrentInfo.Rating).Value.RequireGold * count;
        if (price > SingletonMono<Managers>.I.UserInfo.Gold)
        {
            // Not enough gold: a Yes answer opens the shop's Charge tab, and either answer ends
            // this attempt.
            PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.NoneGold, LangData.Get("Text_Gold"), LangData.Get("Text_1173"),
                result =>
                {
                    if (result == true)
                    {
                        CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
                        CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                    }
                }
                , string.Empty, string.Empty, string.Empty);
            return;
        }
        

        // With no cards slotted, the price is 0, so the gold check above passes and this notice is
        // shown instead; both answers just close it.
        if (!checkNum)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.SlotReset, LangData.Get("Text_82"), LangData.Get("Text_144"),
                result =>
                {
                    if (result == true)
                    {
                        return;
                    }
                    else
                    {
                        return;
                    }
                }
                , string.Empty, string.Empty, string.Empty);
            return;
        }


        // Confirmation text showing the current level and the level predicted by SetProgressbar,
        // with an NGUI color tag before the level part.
        string showText = LangData.Get("Text_145") +
                          "[00ff00ff]" + LangData.Get("Text_138") + " " + currentLevel + ">>>" +
                          LangData.Get("Text_139") + " " + nextLevel;

        PopupManager.P.ShowPopup(EUtil.MoneyType.Gold, price , EUtil.PopupID.Capture, LangData.Get("Text_89"), showText,
            result =>
            {
                if (result == true)
                {
                    SingletonMono<Managers>.I.Sound.EffectSoundPlay( CM_SOUND.SFX_CardLevelUp );
                    // Set before the animation starts so repeated presses return at the guard
                    // above.
                    firstEnchantBtnClick    = true;
                    SetEffect();
                    SetAni();
                }
            });
	}

	//서버에 보내는 부분을 다른쪽에 가서 해야하는 관계로 뺌
	public void SetAniFinish()
	{
		// In the card list tutorial, only the selected hero's ID is sent. Otherwise, the IDs of
		// the slotted cards are sent once, guarded by firstBtnClick.
		if (CFunc.GetUICM().IsCardListTutorial)
		{
			SingletonMono<Managers>.I.Web.Sendtutorial_herolevelup(CFunc.GetUICM().SelectInfo.MobAccountID);
		}
		else
		{
			if (!firstBtnClick)
			{
				// Slot i's card ID goes into entry i, and empty slots stay -1, so the six request
				// arguments follow the slot positions.
				int[] heroIndex = new int[6] { -1, -1, -1, -1, -1, -1 };
				for (int i = 0; i < CardlevelupBtns.Length; ++i)
				{
					if (CardlevelupBtns[i].transform.childCount > 0)
					{
						Transform pInfo = CardlevelupBtns[i].transform.GetChild(0);
						if (pInfo)
						{
							int cardindex = int.Parse(pInfo.name);
							heroIndex[i] = cardindex;
						}
					}
				}

				SingletonMono<Managers>.I.Web.SendHeroLevelup(CFunc.GetUICM().SelectInfo.MobAccountID, heroIndex[0], heroIndex[1],
							heroIndex[2], heroIndex[3], heroIndex[4], heroIndex[5]);

				// Blocks a duplicate request and further enchant presses until LevelupResult
				// clears it.
				firstBtnClick = true;
			}
		}
	}

    //큰원형 이펙트 스프라이트 추가
    void SetEffect()
    {
        // Spawns the effect prefab under the "point" child at scale 20; if the resource is
        // missing, nothing is shown and the level-up continues.
        Transform effectPos = DetailTop.FindChild("point");

        GameObject prefabEffect = Resources.Load("Effect/scap_upgrades") as GameObject;
        if (prefabEffect == null)
            return;
        GameObject effect = UnityEngine.Object.Instantiate(prefabEffect) as GameObject;

        effect.transform.parent             = effectPos;
        effect.transform.localPosition      = Vector3.zero;
        effect.transform.localScale         = new Vector3(20f, 20f, 20f);
    }

    //카드 사라지기 애니 & 프로그래스 움직이기
    void SetAni()
    {
        // Only filled slots play their move tween, restarted from the beginning; LevelupFail and
        // LevelupResult put them back at the tween's start position.
        for (int i = 0; i < CardlevelupBtns.Length; ++i)
        {
            if (CardlevelupBtns[i].transform.childCount > 0)
            {
                CardlevelupBtns[i].GetComponent<TweenPosition>().enabled    = true;
                CardlevelupBtns[i].GetComponent<TweenPosition>().ResetToBeginning();
            }
        }
    }


    IEnumerator ProgressUp()
    {
		// Animates the bar from the current level to nextLevel, then refreshes the panel. Example:
		// level 3 at 40% to level 5 at 25% fills 40 to 100 at level 3, 0 to 100 at level 4, then 0
		// to 25 at level 5, one percent every 0.01 seconds.
		levelLabel2.text = LangData.Get("Text_Level") + currentLevel.ToString();

		int levelup = nextLevel - currentLevel;

		if (levelup > 0)
		{
			for (int j = currentLevel; j <= nextLevel; ++j)
			{
				levelLabel2.text = LangData.Get("Text_Level") + j.ToString();

				if (j == nextLevel)
				{
					for (float i = 0; i <= nextPercent; ++i)
					{
						progressLabel.text         = i.ToString() + "%";
						progressValue.fillAmount   = i / 100;
						yield return new WaitForSeconds(0.01f);
					}
				}
				else
				{
					for (float i = currentPrecent; i <= 100; ++i)
					{
						progressLabel.text = i.ToString() + "%";
						progressValue.fillAmount = i / 100;
						yield return new WaitForSeconds(0.01f);
					}
					// After a level's bar is full, the next level starts at 0%.
					currentPrecent = 0;
				}
			}
		}
		else
		{
			// No level gained: the bar only moves within the current level, from currentPrecent to
			// nextPercent.
			for (float i = currentPrecent; i <= nextPercent; ++i)
			{
				progressLabel.text          = i.ToString() + "%";
				progressValue.fillAmount    = i / 100;
				yield return new WaitForSeconds(0.01f);
			}
		}

        // Rebuilds every label from the stored hero, which also sets currentLevel and
        // currentPrecent again.
        SettCardLevelupInfo( CFunc.GetUICM().SelectInfo.MobAccountID );

        yield break;
    }

    /// <summary>
    /// Removes the slotted card objects without deleting the heroes from user data, then returns
    /// each slot button to its tween start position and stops the tween.
    /// </summary>
    public void LevelupFail( )
    {
        for (int i = 0; i < CardlevelupBtns.Length; ++i )
        {
            if (CardlevelupBtns[i].transform.childCount > 0)
            {
				Transform pInfo = CardlevelupBtns[i].transform.GetChild(0);
                if (pInfo)
                {
                    int cardindex = int.Parse(pInfo.name);
                    DestroyImmediate((pInfo).gameObject);
                }
            }
			CardlevelupBtns[i].transform.localPosition = CardlevelupBtns[i].GetComponent<TweenPosition>().from;
			CardlevelupBtns[i].GetComponent<TweenPosition>().enabled    = false;
        }
    }

    /// <summary>
    /// Handles a successful level-up: deletes the consumed heroes from user data, clears their slot
    /// objects and resets the slot tweens. Then it shows either the max-level popup or the level-up
    /// effect, refreshes stats and the card list, and clears the flags that block another enchant.
    /// </summary>
    public void LevelupResult( int iBeforeLevel, int IsFirst20LV = 0, int GetOhoo = 0 )
    {
        for (int i = 0; i < CardlevelupBtns.Length; ++i )
        {
            if (CardlevelupBtns[i].transform.childCount > 0)
            {
				Transform pInfo = CardlevelupBtns[i].transform.GetChild(0);
                if (pInfo)
                {
                    int cardindex = int.Parse(pInfo.name);
                    SingletonMono<Managers>.I.UserInfo.DeleteHeros(cardindex);
                    DestroyImmediate((pInfo).gameObject);
                }
            }
			CardlevelupBtns[i].transform.localPosition = CardlevelupBtns[i].GetComponent<TweenPosition>().from;
			CardlevelupBtns[i].GetComponent<TweenPosition>().enabled    = false;
        }

        // currentLevel is reread from the stored hero here, and the level-up effect plays only
        // when the level predicted by SetProgressbar is still above it.
        currentLevel    = hCurrentInfo.MobLevel;


        if( hCurrentInfo.MobLevel >= hCurrentInfo.MaxLevel )
        {
            SingletonMono<Managers>.I.UserInfo.SetBookMaxLevel( hCurrentInfo.MobIndex );
            // Reaching MaxLevel records it with SetBookMaxLevel and opens the max-level popup with
            // the level before the level-up and the two extra values passed through from the
            // caller.
            UIMaxLevelPopup.SetActive( true , hCurrentInfo.MobAccountID, iBeforeLevel, IsFirst20LV, GetOhoo );
        }
        else if (nextLevel - currentLevel > 0)
        {
            LevelupEffect.SetActive(true);
            LevelupEffect.GetComponent<TweenPosition>().enabled = true;
            LevelupEffect.GetComponent<TweenPosition>().ResetToBeginning();
            LevelupEffect.GetComponent<TweenAlpha>().enabled    = true;
            LevelupEffect.GetComponent<TweenAlpha>().ResetToBeginning();
        }

        Bg3                                                                      = DetailTop.FindChild("bg3");
        // Both stat columns show the hero's stored stats again, because the slots are being
        // emptied and there is no preview any more.
        Bg3.FindChild("info0").FindChild("Label0").GetComponent<UILabel>().text  = hCurrentInfo.Hp.ToString();
        Bg3.FindChild("info0").FindChild("Label1").GetComponent<UILabel>().text  = hCurrentInfo.Attack.ToString();
        Bg3.FindChild("info0").FindChild("Label2").GetComponent<UILabel>().text  = hCurrentInfo.Defense.ToString();
        Bg3.FindChild("info0").FindChild("Label3").GetComponent<UILabel>().text  = hCurrentInfo.CriticalPercent.ToString() + "%";
        Bg3.FindChild("info0").FindChild("Label4").GetComponent<UILabel>().text  = hCurrentInfo.CriticalDamage.ToString() + "%";


        Bg3.FindChild("info1").FindChild("Label0").GetComponent<UILabel>().text  = hCurrentInfo.Hp.ToString();
        Bg3.FindChild("info1").FindChild("Label1").GetComponent<UILabel>().text  = hCurrentInfo.Attack.ToString();
        Bg3.FindChild("info1").FindChild("Label2").GetComponent<UILabel>().text  = hCurrentInfo.Defense.ToString();
        Bg3.FindChild("info1").FindChild("Label3").GetComponent<UILabel>().text  = hCurrentInfo.CriticalPercent.ToString() + "%";
        Bg3.FindChild("info1").FindChild("Label4").GetComponent<UILabel>().text  = hCurrentInfo.CriticalDamage.ToString() + "%";

        //-----------------
        //Level 변경
        MobData.MobInfo? mi     = MobData.I.GetMobInfo( hCurrentInfo.MobIndex );
        if( mi.HasValue )
        {
            Bg1.FindChild("name").GetComponent<UILabel>().text = LangData.Get("Text_Level") + hCurrentInfo.MobLevel.ToString() + " " + LangData.Get( mi.Value.Name );
        }

        // The card list is reloaded before the slots are reset, so the consumed heroes deleted
        // above no longer appear in it.
        UICardList.GetInst().ReloadCard();
        ResetLevelupSlot();
        firstBtnClick				= false;
        firstEnchantBtnClick        = false;
        MaxLevelCheck				= false;


        // A hero at MaxLevel cannot level further, so the UI switches to the enchant menu.
        if (hCurrentInfo.MobLevel >= hCurrentInfo.MaxLevel)
        {
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.EnchantMenu, EUtil.MainUIMode.TopMenu);
        }
    }

    /// <summary>
    /// Hides the level-up effect one second after this is called.
    /// </summary>
    public void LevelupEffectEnd()
    {
        StartCoroutine(EndEffect());
    }

    IEnumerator EndEffect()
    {
        yield return new WaitForSeconds(1.0f);
        LevelupEffect.SetActive(false);
    }

    void Update()
    {
    }


    /// <summary>
    /// Reports false when no instance is registered, without creating one.
    /// </summary>
    public static bool GetActive( )
    {
        if( s_inst == null)
		{ return false; }

		return s_inst.gameObject.activeSelf;
    }


    //활성화비활성화
    public static void SetActive(bool bActive)
    {
        UICardLevelup pUICardLevelup	= null;

        if (bActive)
        {
            pUICardLevelup				= Inst;
        }
        else
        {
            pUICardLevelup				= s_inst;

            if (pUICardLevelup)
            {
                if (pUICardLevelup.gameObject.activeSelf)
                {
                    pUICardLevelup.gameObject.SetActive(false);
                }
                Destroy(pUICardLevelup.gameObject);
            }
        }
    }

    /// <summary>
    /// The tutorial skips the gold check and confirmation and starts the same sound, effect and
    /// slot tweens as a confirmed enchant.
    /// </summary>
    public void OnBtnEnchantTutorial()
    {
        SingletonMono<Managers>.I.Sound.EffectSoundPlay( CM_SOUND.SFX_CardLevelUp );
        firstEnchantBtnClick = true;
        SetEffect();
        SetAni();
    }

}
