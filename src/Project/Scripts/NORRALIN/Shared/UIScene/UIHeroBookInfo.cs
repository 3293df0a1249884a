/*
 * Shows the detail screen for one hero entry as a single NGUI panel loaded from a Resources
 * prefab, filled from the static mob, buff, skill and production tables, with a 3D model of the
 * hero placed at a shared UI anchor. Callers open and close it through the static SetActive.
 * Opening instantiates the prefab if needed and stores the selected mob index; Unity's Start then
 * localizes the fixed labels and SetCardInfo fills in the stats, skills, buttons and model. Clicks
 * route through OnBtnClick by button name to popups or UI manager commands. The scale slider
 * drives OnScaleValue, which resizes the model around the scale that SetCardInfo recorded. Closing
 * destroys the panel, and OnDisable then destroys the model, hides the description popup and
 * clears the singleton.
 */
using System;
using System.Linq;
using UnityEngine;

public class UIHeroBookInfo : MonoBehaviour
{    
    /// <summary>
    /// Index 0 and index 1 are the two skill buttons; SetCardInfo reads both indexes, so the array
    /// must hold at least two entries.
    /// </summary>
    public UIButton[] activeSkills;
    /// <summary>
    /// SetCardInfo resets this to 0.5, which OnScaleValue maps to a zero offset, so the model
    /// starts at its own scale.
    /// </summary>
    public UIScrollBar ScaleBar;
    public UILabel activeLabel;

    private enum ValueType
    {
        None = -1,
        Attack,
        Defense,
        Hp,
        CriticalPercent,
        CriticalDamage,
        CriticalResist,
        Avoid,
        Accuracy
    }

    /// <summary>
    /// Set by SetActive before Start runs. SetCardInfo uses it for its table lookups, and
    /// OnBtnClick passes it on to the manufacture screen.
    /// </summary>
    private int SelectMobIndex = -1;				// -1이면 예외
    /// <summary>
    /// Model created by SetCardInfo. It is destroyed before a new one is made and again in
    /// OnDisable, so a panel holds at most one.
    /// </summary>
    private GameObject pHero = null;
    private int nTeamNumber = -1;
	/// <summary>
	/// Assigned in OnEnable and cleared in OnDisable, so it is null whenever no enabled panel
	/// exists.
	/// </summary>
	static private UIHeroBookInfo s_inst;
    /// <summary>
    /// Copy of the table entry taken in SetCardInfo; OnBtnClick reads rating, skill and attack
    /// indexes from it, so it is only meaningful after SetCardInfo found the entry.
    /// </summary>
    private MobData.MobInfo pMobInfo;
    /// <summary>
    /// About 0.59 per channel, applied to heroes the user already has recorded; BlackColor (about
    /// 0.05 per channel) renders the others as dark silhouettes.
    /// </summary>
    private Color OriginColor = new Color(150f/255f, 150f/255f, 150f/255f);
    private Color BlackColor = new Color(12f/255f, 12f/255f, 12f/255f);

    /// <summary>
    /// Base scale of the model's body, captured in SetCardInfo; OnScaleValue adds its offset to
    /// this and writes the sum through vScale.
    /// </summary>
    private Vector3 vOriginScale = Vector3.one;
    private Vector3 vScale = Vector3.one;
    
    /// <summary>
    /// Lazily builds the panel from the prefab, but it returns s_inst, so the result depends on
    /// OnEnable having run during Instantiate.
    /// </summary>
    static private UIHeroBookInfo Inst
	{
		get
		{
            if (s_inst == null)
            {
                GameObject go = GameObject.Instantiate(Resources.Load("UI/UIHeroBookInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                go.name = "UIHeroBookInfo";
                // Position and scale are reset after attaching, so the parent's transform does not
                // offset or scale the panel.
                CFunc.UIChildAttach(go);

                go.gameObject.transform.localPosition = Vector3.zero;
                go.gameObject.transform.localScale = Vector3.one;
            }
			return s_inst;
		}
	}

    /// <summary>
    /// Unlike Inst, never creates the panel; it returns null when none is open.
    /// </summary>
    static public UIHeroBookInfo GetInst()
    {
        return s_inst;
    }

    /// <summary>
    /// Registers this object as the singleton each time it is enabled, which is what Inst relies on
    /// right after instantiating.
    /// </summary>
    void OnEnable()
    {
        s_inst = this;
    }

    /// <summary>
    /// Cleanup runs on disable rather than destroy, so the model and the description popup go away
    /// as soon as the panel is hidden.
    /// </summary>
    void OnDisable()
    {
        if (pHero)
        {
            GameObject.DestroyImmediate(pHero);
        }

        UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
        s_inst = null;
    }

    /// <summary>
    /// Reports false when no instance exists, rather than creating one the way Inst would.
    /// </summary>
    static public bool GetActive()
    {
        if (s_inst == null)
            return false;

        return s_inst.gameObject.activeSelf;
    }

    /// <summary>
    /// Single entry point for opening and closing; bActive true creates or reuses the panel, false
    /// tears it down.
    /// </summary>
    static public void SetActive(bool bActive, int SelectMobIndex)
    {
        UIHeroBookInfo Container = null;

        if (bActive)
        {
            // Start runs later, after this call returns, so the index stored on the next line is
            // already set when SetCardInfo reads it; if the panel already existed, Start has run
            // and only the field changes.
            Container = Inst;

            Container.SelectMobIndex = SelectMobIndex;
        }
        else
        {
            Container = s_inst;
            if (Container)
            {
                // Deactivating first fires OnDisable at once, because Destroy itself only takes
                // effect at the end of the frame.
                if (Container.gameObject.activeSelf)
                    Container.gameObject.SetActive(false);
                GameObject.Destroy(Container.gameObject);
            }
        }     
    }

    /// <summary>
    /// The labels are localized first, then the card is filled in; both look up children by name,
    /// so the prefab must contain every child these methods search for.
    /// </summary>
    void Start()
    {
        InitString();
        // 용사 정보 보이기
        SetCardInfo();
    }

    void Update()
    {

    }

    /// <summary>
    /// Each FindChild result is used directly, so a renamed or missing child throws a
    /// NullReferenceException here.
    /// </summary>
    private void InitString()
    {
        Transform DetailTop = this.transform.FindChild("DetailTop");
        DetailTop.FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_105");// "스탯";
        Transform Stat = this.transform.FindChild("Stat");
        Stat.FindChild("StatLabelOrigin").GetComponent<UILabel>().text = LangData.Get("Text_415");// "원본";
        Stat.FindChild("StatLabelMax").GetComponent<UILabel>().text = LangData.Get("Text_416");// "완전체";
        Stat.FindChild("Label0").GetComponent<UILabel>().text = LangData.Get("Text_99");// "HP";
        Stat.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_100");// "공격";
        Stat.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_101");// "방어";
        Stat.FindChild("Label3").GetComponent<UILabel>().text = LangData.Get("Text_102");// "치확";
        Stat.FindChild("Label4").GetComponent<UILabel>().text = LangData.Get("Text_103");// "치피";
        Stat.FindChild("Label5").GetComponent<UILabel>().text = LangData.Get("Text_167");// "치저";
        Stat.FindChild("Label6").GetComponent<UILabel>().text = LangData.Get("Text_168");// "회피";
        Stat.FindChild("Label7").GetComponent<UILabel>().text = LangData.Get("Text_169");// "정확";

        // The second stat column gets the same captions as the first; SetCardInfo fills
        // Value00–Value77 from the base entry and Value0–Value7 from the second lookup.
        Stat.FindChild("Label00").GetComponent<UILabel>().text = LangData.Get("Text_99");// "HP";
        Stat.FindChild("Label11").GetComponent<UILabel>().text = LangData.Get("Text_100");// "공격";
        Stat.FindChild("Label22").GetComponent<UILabel>().text = LangData.Get("Text_101");// "방어";
        Stat.FindChild("Label33").GetComponent<UILabel>().text = LangData.Get("Text_102");// "치확";
        Stat.FindChild("Label44").GetComponent<UILabel>().text = LangData.Get("Text_103");// "치피";
        Stat.FindChild("Label55").GetComponent<UILabel>().text = LangData.Get("Text_167");// "치저";
        Stat.FindChild("Label66").GetComponent<UILabel>().text = LangData.Get("Text_168");// "회피";
        Stat.FindChild("Label77").GetComponent<UILabel>().text = LangData.Get("Text_169");// "정확";

        Transform Cost = this.transform.FindChild("Cost");
        Cost.FindChild("CostLabel").GetComponent<UILabel>().text = LangData.Get("Text_408");// "COST";

        activeLabel.text = LangData.Get("Text_106"); // "액티브";
    }

    /// <summary>
    /// Fills every part of the panel from the entry at SelectMobIndex: buttons by rating, skill
    /// texts, icons, type badges, both stat columns, and finally the 3D model with its color and
    /// scale.
    /// </summary>
    private void SetCardInfo()
    {
        // Closes any skill description left open from an earlier fill.
        UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);

        MobData.MobInfo? mob = MobData.I.GetMobInfo(SelectMobIndex);
        // With no entry found, the method stops before touching the panel, so the prefab's
        // defaults stay visible and pMobInfo keeps its previous or default value.
        if (mob == null) return;

        pMobInfo = mob.Value;

        // DestroyImmediate removes the old model before a new one is parented at the same anchor.
        if (pHero)
        {
            GameObject.DestroyImmediate(pHero);
        }
        Transform BottomBtn = this.transform.FindChild("BottomBtn");
        // Below rating 5 the get button keeps a plain label; from rating 5 up it shows the
        // owned-versus-required piece count when a production entry exists.
        if (pMobInfo.Rating < 5)
        {
            BottomBtn.FindChild("GetBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_409"); // "획득하기";
        }
        else
        {
            TrainingProductionData.TrainingProductionInfo? TrainingProductionInfo = TrainingProductionData.I.GetTrainingProductionInfo(pMobInfo.Index);
            int CurHeroPiece = 0;
            if (TrainingProductionInfo != null)
            {
                CurHeroPiece = SingletonMono<Managers>.I.UserInfo.GetBookHeroPieceCnt(TrainingProductionInfo.Value.MobIndex);
                // For example, 30 pieces owned with RequirValues 50 gives "… (30/50)" in gray with
                // the button disabled; 50 or more turns it green and enabled.
                if (CurHeroPiece >= TrainingProductionInfo.Value.RequirValues)
                {
                    BottomBtn.FindChild("GetBtn").GetComponent<UIButton>().isEnabled = true;
                    BottomBtn.FindChild("GetBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_419") + " (" + CurHeroPiece.ToString() + "/" + TrainingProductionInfo.Value.RequirValues.ToString() + ")";
                    BottomBtn.FindChild("GetBtn").FindChild("Label").GetComponent<UILabel>().color = Color.green;
                }
                else
                {
                    BottomBtn.FindChild("GetBtn").GetComponent<UIButton>().isEnabled = false;
                    BottomBtn.FindChild("GetBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_419") + " (" + CurHeroPiece.ToString() + "/" + TrainingProductionInfo.Value.RequirValues.ToString() + ")";
                    BottomBtn.FindChild("GetBtn").FindChild("Label").GetComponent<UILabel>().color = Color.gray;
                }
                    
            }
            else
            {
                BottomBtn.FindChild("GetBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_409"); // "획득하기";
            }

        }
        this.transform.FindChild("Cost").FindChild("CostValue").GetComponent<UILabel>().text = mob.Value.Cost.ToString();

        BottomBtn.FindChild("TeamBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_392"); // "팀보너스"

        // Rating 5 relabels the same button with the Text_1016 string; OnBtnClick applies the same
        // rating-5 split when it is pressed.
        if (mob.Value.Rating != 5)
        {            
            BottomBtn.FindChild("NextRatingBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_421"); // "다음 진화";
        }
        else
        {
            BottomBtn.FindChild("NextRatingBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1016"); // "제작";
        }

        int iCondition = 0;
        // A null result decides whether the next-rating button is usable below rating 5, and
        // whether it is shown at all from rating 6 up.
        TrainingEvolutionData.EvolutionInfo? EvolutionInfo = TrainingEvolutionData.I.GetEvolutionInfo(SelectMobIndex, out iCondition);

        // Below rating 5 the button is enabled only with an evolution entry; at exactly 5 it is
        // always enabled; from 6 up it is hidden without an entry and shown otherwise.
        if (mob.Value.Rating < 5)
        {
            if (EvolutionInfo == null)
            {
                BottomBtn.FindChild("NextRatingBtn").GetComponent<UIButton>().isEnabled = false;
                BottomBtn.FindChild("NextRatingBtn").FindChild("Label").GetComponent<UILabel>().color = Color.gray;
            }
            else
            {
                BottomBtn.FindChild("NextRatingBtn").GetComponent<UIButton>().isEnabled = true;
                BottomBtn.FindChild("NextRatingBtn").FindChild("Label").GetComponent<UILabel>().color = Color.white;
            }
        }
        else if (mob.Value.Rating == 5)
        {
            BottomBtn.FindChild("NextRatingBtn").GetComponent<UIButton>().isEnabled = true;
            BottomBtn.FindChild("NextRatingBtn").FindChild("Label").GetComponent<UILabel>().color = Color.white;
        }
        else if (mob.Value.Rating >= 6)
        {
            if (EvolutionInfo == null)
            {
                BottomBtn.FindChild("NextRatingBtn").gameObject.SetActive(false);
            }
            else
            {
                BottomBtn.FindChild("NextRatingBtn").gameObject.SetActive(true);
                BottomBtn.FindChild("NextRatingBtn").FindChild("Label").GetComponent<UILabel>().color = Color.white;
            }
        }

        Transform CardInfo = this.transform.FindChild("CardInfo");
        

        // 덱에 따른 리더 스킬 정보
        BuffData.BuffInfo? buff = BuffData.I.GetBuffInfo(pMobInfo.LeaderSkillIndex);
        // The leader skill text is prefixed with the Text_117 string; the Text_118 string is shown
        // when the buff index has no entry.
        if (buff != null)
        {
            string szDesc = LangData.GetBuff(buff.Value.Desc);
            szDesc = string.Format("{0} {1}", LangData.Get("Text_117"), szDesc); // 제 2의 이름

            this.transform.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(szDesc);
        }
        else
        {
            this.transform.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(LangData.Get("Text_118"));
        }

        // 몬스터 패씨브
        if (pMobInfo.PassiveSkillIndexs.Length > 0)
        {
            // Only the first passive skill index is shown; an empty array or a missing buff both
            // fall back to the Text_801 string.
            BuffData.BuffInfo? PassiveBuff = BuffData.I.GetBuffInfo(pMobInfo.PassiveSkillIndexs[0]);
            if (PassiveBuff != null)
            {
                string szDesc = LangData.GetBuff(PassiveBuff.Value.Desc);
                szDesc = string.Format("{0} {1}", LangData.Get("Text_800"), szDesc);

                this.transform.FindChild("PassiveDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(szDesc);
            }
            else
            {
                this.transform.FindChild("PassiveDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(LangData.Get("Text_801"));
            }
        }
        else
        {
            this.transform.FindChild("PassiveDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(LangData.Get("Text_801"));
        }
        

        string strName = LangData.Get(pMobInfo.Name);
        CardInfo.FindChild("Name").GetComponent<UILabel>().text = strName;

        //등급
        string strStarName = CFunc.GetRatingTexture(pMobInfo.Rating);
        // Rating picks the star sprite through CFunc.GetRatingTexture; MakePixelPerfect then
        // resizes the widget to the sprite's native size, so ratings with different star counts
        // are not stretched.
        CardInfo.FindChild("star").GetComponent<UISprite>().spriteName = strStarName;
        CardInfo.FindChild("star").GetComponent<UISprite>().MakePixelPerfect();

        // 고유스킬
        if (mob.Value.SkillIndex0 > -1 && mob.Value.SkillIcon1 > -1) // btn_active01 0번 스킬
        {
            GameObject icon = activeSkills[0].gameObject.transform.FindChild("icon").gameObject;
            icon.gameObject.SetActive(true);
            // The icon number is appended to the folder path, so SkillIcon1 = 12 loads
            // "Image/Skill/12"; a missing texture only logs and leaves the icon as it was.
            Texture tex = Resources.Load("Image/Skill/" + mob.Value.SkillIcon1, typeof(Texture)) as Texture;
            if (tex)
            {
                icon.GetComponent<UITexture>().mainTexture = tex;
            }
            else
            {
                Debug.Log("Image/Skill/" + mob.Value.SkillIcon1.ToString() + " not exist");
            }
        }
        else
        {
            activeSkills[0].gameObject.SetActive(false);
        }

        // 몹 인덱스로 스킬번호 얻어옴
        if (mob.Value.SkillIndex1 > -1 && mob.Value.SkillIcon2 > -1) // btn_active02  1번 스킬
        {
            GameObject icon = activeSkills[1].gameObject.transform.FindChild("icon").gameObject;
            icon.gameObject.SetActive(true);
            
            Texture tex = Resources.Load("Image/Skill/" + mob.Value.SkillIcon2, typeof(Texture)) as Texture;
            if (tex)
            {
                icon.GetComponent<UITexture>().mainTexture = tex;
            }
            else
            {
                Debug.Log("Image/Skill/" + mob.Value.SkillIcon2.ToString() + " not exist");
            }
        }
        else
        {
            activeSkills[1].gameObject.SetActive(false);
        }

        // 기본 정보 표시        
        Transform topInfo = this.transform.FindChild("TopAttribute");

        // Each badge takes its text and its sprite from the paired lookup methods below; unmatched
        // enum values give empty strings.
        topInfo.FindChild("Sub").FindChild("Label").GetComponent<UILabel>().text = GetUIMobSubText(pMobInfo.eSubType);
        topInfo.FindChild("Sub").FindChild("Sprite").GetComponent<UISprite>().spriteName = GetUIMobSubTexture(pMobInfo.eSubType);

        topInfo.FindChild("Main").FindChild("Label").GetComponent<UILabel>().text = GetUIMobMainText(pMobInfo.eMainType);
        topInfo.FindChild("Main").FindChild("Sprite").GetComponent<UISprite>().spriteName = GetUIMobMainTexture(pMobInfo.eMainType);

        topInfo.FindChild("Attribute").FindChild("Label").GetComponent<UILabel>().text = GetUIMobAttrText(pMobInfo.eProperty);
        topInfo.FindChild("Attribute").FindChild("Sprite").GetComponent<UISprite>().spriteName = GetUIMobAttrTexture(pMobInfo.eProperty);

        // Base-entry stats go to the Value00–Value77 column; percentage stats get a "%" suffix.
        int iHp = pMobInfo.Hp;
        int iAttack = pMobInfo.Attack;
        int iDefense = pMobInfo.Defense;
        float CriticalPercent = pMobInfo.CriticalPercent;
        float CriticalDamage = pMobInfo.CriticalDamage;
        float CriticalResist = pMobInfo.CriticalResist;
        float Avoid = pMobInfo.Avoid;
        float Accuracy = pMobInfo.Accuracy;

        Transform stat = this.transform.FindChild("Stat");
        // 영웅. 마스터lv랑 고정값이다. 
        stat.FindChild("Value00").GetComponent<UILabel>().text = iHp.ToString();
        stat.FindChild("Value11").GetComponent<UILabel>().text = iAttack.ToString();
        stat.FindChild("Value22").GetComponent<UILabel>().text = iDefense.ToString();
        stat.FindChild("Value33").GetComponent<UILabel>().text = CriticalPercent.ToString() + "%";
        stat.FindChild("Value44").GetComponent<UILabel>().text = CriticalDamage.ToString() + "%";
        stat.FindChild("Value55").GetComponent<UILabel>().text = CriticalResist.ToString() + "%";
        stat.FindChild("Value66").GetComponent<UILabel>().text = Avoid.ToString() + "%";
        stat.FindChild("Value77").GetComponent<UILabel>().text = Accuracy.ToString() + "%";

        // Second lookup with the extra argument 20 feeds the other column; calling .Value on a
        // null result throws InvalidOperationException.
        MobData.MobInfo MaxMobInfo = MobData.I.GetMobInfo(SelectMobIndex, 20).Value;
        stat.FindChild("Value0").GetComponent<UILabel>().text = MaxMobInfo.Hp.ToString();
        stat.FindChild("Value1").GetComponent<UILabel>().text = MaxMobInfo.Attack.ToString();
        stat.FindChild("Value2").GetComponent<UILabel>().text = MaxMobInfo.Defense.ToString();
        stat.FindChild("Value3").GetComponent<UILabel>().text = MaxMobInfo.CriticalPercent.ToString() + "%";
        stat.FindChild("Value4").GetComponent<UILabel>().text = MaxMobInfo.CriticalDamage.ToString() + "%";
        stat.FindChild("Value5").GetComponent<UILabel>().text = MaxMobInfo.CriticalResist.ToString() + "%";
        stat.FindChild("Value6").GetComponent<UILabel>().text = Avoid.ToString() + "%";
        stat.FindChild("Value7").GetComponent<UILabel>().text = Accuracy.ToString() + "%";


        // The model is parented to the shared UI 3D anchor, and the anchor is moved per hero.
        pHero = SingletonMono<Managers>.I.Mob.CreateHUDHero(pMobInfo.Index);

        Transform gameObjUI3DPoint = CFunc.GetUI3DPoint();
        // The anchor sits at -1.4 plus the entry's UIHeight on Y and -4 on Z; for example,
        // UIHeight 0.4 gives a Y of -1.0.
        gameObjUI3DPoint.transform.localPosition = new Vector3(0f, -1.4f + (pMobInfo.UIHeight), -4);
        pHero.transform.parent = gameObjUI3DPoint;
        pHero.transform.localPosition = Vector3.zero;
        // The collider is resized to radius 2 and height 6 for every hero, independent of the
        // model's own proportions.
        pHero.GetComponent<CapsuleCollider>().radius = 2f;
        pHero.GetComponent<CapsuleCollider>().height = 6f;

        pHero.transform.localScale = new Vector3(1f, 1f, 1f);

        // Recorded before the slider is reset, so OnScaleValue always scales relative to the
        // model's loaded size.
        vOriginScale = pHero.GetComponent<Body>().resourceBody.transform.localScale;

        // Heroes the user has recorded are tinted gray, and all others near-black, across both
        // skinned and static mesh renderers of the body.
        if (SingletonMono<Managers>.I.UserInfo.IsGetHeroBookValue(pMobInfo.Index, EUtil.HeroBookCheckType.Index))
        {
            SkinnedMeshRenderer[] m_arrRDr_SkinnedMesh = pHero.GetComponent<Body>().resourceBody.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer SubRDr in m_arrRDr_SkinnedMesh)
            {
                // sharedMaterial changes the material asset itself, so every object using that
                // material picks up this color.
                SubRDr.sharedMaterial.color = OriginColor;
            }

            MeshRenderer[] m_arrRDr_Mesh = pHero.GetComponent<Body>().resourceBody.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer SubRDr in m_arrRDr_Mesh)
            {
                SubRDr.sharedMaterial.color = OriginColor;
            }
        }
        else
        {
            SkinnedMeshRenderer[] m_arrRDr_SkinnedMesh = pHero.GetComponent<Body>().resourceBody.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer SubRDr in m_arrRDr_SkinnedMesh)
            {
                // material gives each renderer its own instance, so the dark tint stays on this
                // model.
                SubRDr.material.color = BlackColor;
            }

            MeshRenderer[] m_arrRDr_Mesh = pHero.GetComponent<Body>().resourceBody.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer SubRDr in m_arrRDr_Mesh)
            {
                SubRDr.material.color = BlackColor;
            }
        }

        // slider로 크기 조절용
        ScaleBar.value = 0.5f;
    }

    /// <summary>
    /// Shared click handler: it reads which button fired from UIButton.current and dispatches on
    /// the button's object name.
    /// </summary>
    public void OnBtnClick()
    {
        // Any open skill description closes first, so clicking another button replaces it rather
        // than stacking.
        UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
        if (UIButton.current.gameObject.name.Equals("GetBtn"))
        {
            // Below rating 5 the get button opens the hero-book dungeon; at rating 6 or more it
            // only shows an information popup with an empty callback and returns.
            if (pMobInfo.Rating < 5)
            {
                CFunc.GetUICM().SetUICommand(UIManager.UICommand.HeroBookDungeon, EUtil.MainUIMode.TopMenu);
            }
            else
            {
                // 다음 진화 레이팅까지는 연금술로 처리 하고, 다음 진화 레이팅부터는 획득조건만 보여주는 팝업을 출력하도록 처리
                if (pMobInfo.Rating >= 6)
                {
                    PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.HeroBook,
                          LangData.Get("Text_38"),
                          LangData.Get("Text_860"), delegate(bool result)
                          {
                          }, string.Empty, string.Empty, string.Empty);
                    return;
                }

                // At rating 5 with a production entry, the current screen and selected index are
                // stored on the UI manager before switching to the manufacture screen.
                if (TrainingProductionData.I.GetTrainingProductionInfo(pMobInfo.Index) != null) 
                {
                    CFunc.GetUICM().BeforeUI = UIManager.UICommand.HeroBookInfo;
                    CFunc.GetUICM().SelectHeroBookIndex = SelectMobIndex;
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.Manufacture, EUtil.MainUIMode.TopMenu);
                }
                else
                {
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.HeroBookDungeon, EUtil.MainUIMode.TopMenu);
                }
            }
        }
        else if (UIButton.current.gameObject.name.Equals("TeamBtn"))
        {
            // Opens the team effect view in CanUseEffect mode; it does not depend on the selected
            // hero.
            UIHeroBookTeamEffectView.SetActive(true, UIHeroBookTeamEffectView.TeamEffectOpenType.CanUseEffect);
        }
        else if (UIButton.current.gameObject.name.Equals("skill0"))
        {
            // Skill buttons show a popup anchored to the clicked button with the skill's name,
            // description and MP cost; a missing skill entry shows nothing.
            if(pMobInfo.SkillIndex0 > -1)
            {
                SkillData.SkillInfo? skillInfo = SkillData.I.GetSkill(pMobInfo.SkillIndex0);
                if (skillInfo != null)
                {
                    SkillData.SkillInfo info = skillInfo.Value;
                    UIDescPopup.SetActive(true, UIButton.current.gameObject, info.GetName(1), info.GetDesc(1), info.GetMpConsume(), UIDescPopup.PosDir.Right);
                }
            }
        }
        else if (UIButton.current.gameObject.name.Equals("skill1"))
        {
            if (pMobInfo.SkillIndex1 > -1)
            {
                SkillData.SkillInfo? skillInfo = SkillData.I.GetSkill(pMobInfo.SkillIndex1);
                if (skillInfo != null)
                {
                    SkillData.SkillInfo info = skillInfo.Value;
                    UIDescPopup.SetActive(true, UIButton.current.gameObject, info.GetName(1), info.GetDesc(1), info.GetMpConsume(), UIDescPopup.PosDir.Right);
                }
            }
        }
        else if (UIButton.current.name.Equals("attackBtn"))
        {
            // The basic attack popup passes an empty string for the MP cost field.
            SkillData.SkillInfo? skillInfo = SkillData.I.GetSkill(pMobInfo.AttackIndex);
            if (skillInfo != null)
            {
                SkillData.SkillInfo info = skillInfo.Value;
                UIDescPopup.SetActive(true, UIButton.current.gameObject, info.GetName(1), info.GetDesc(1), string.Empty, UIDescPopup.PosDir.Right);
            }
        }   
        else if (UIButton.current.gameObject.name.Equals("NextRatingBtn"))
        {
            // Below rating 5 and from 6 up, this opens the evolution screen; only rating 5 goes
            // through the production checks below.
            if (pMobInfo.Rating != 5)
            {
                CFunc.GetUICM().SetUICommand(UIManager.UICommand.EvolutionInfo, EUtil.MainUIMode.TopMenu);
            }
            else
            {
                TrainingProductionData.TrainingProductionInfo? TrainingProductionInfo 
                    = TrainingProductionData.I.GetTrainingProductionInfo(pMobInfo.Index);

                // Without a production entry the click does nothing.
                if (TrainingProductionInfo == null)
                    return;

                // The checks run in order and each returns after showing its popup, so the first
                // match wins: MobIndex 502, then a piece dungeon, then a shop piece, then the
                // fallback.
                if (TrainingProductionInfo.Value.MobIndex == 502)
                {
                    PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Manufacture, 
                                             LangData.Get("Text_38"),
                                             LangData.Get("Text_902"), delegate(bool result) 
                                             {
                                             }, LangData.Get("Text_1218"), LangData.Get("Text_490"), string.Empty);
                    return;
                }

                // A piece dungeon for this MobIndex offers to open the piece dungeon screen if the
                // user answers yes.
                if (PieceDungeonData.I.GetDungeonMobIndex(TrainingProductionInfo.Value.MobIndex) != null)
                {
                    PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.Manufacture,
                                             LangData.Get("Text_38"),
                                             LangData.Get("Text_802"), delegate(bool result)
                                             {
                                                 if (result)
                                                 {
                                                     CFunc.GetUICM().SetUICommand(UIManager.UICommand.PieceDungeon, EUtil.MainUIMode.TopMenu);
                                                 }
                                             }, LangData.Get("Text_1218"), LangData.Get("Text_490"), string.Empty);
                    return;
                }
                
                // A shop piece check that is not null offers the special shop on the DuelCoin tab.
                if (ProductData.GetPieceCheck(TrainingProductionInfo.Value.PieceIndex) != null)
                {
                    PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.Manufacture,
                                             LangData.Get("Text_38"),
                                             LangData.Get("Text_803"), delegate(bool result)
                                             {
                                                 if (result)
                                                 {
                                                     CFunc.GetUICM().SelectSpecialShopTab = EUtil.ShopTab.DuelCoin;
                                                     CFunc.GetUICM().SetUICommand(UIManager.UICommand.SpecialShop, EUtil.MainUIMode.TopMenu);
                                                 }
                                             }, LangData.Get("Text_20"), LangData.Get("Text_490"), string.Empty);
                    return;
                }

                // Fallback popup offering the special shop; it sets SelectShopTab, where the
                // branch above sets SelectSpecialShopTab.
                PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.Manufacture,
                                         LangData.Get("Text_38"),
                                         LangData.Get("Text_804"), delegate(bool result)
                                         {
                                             if (result)
                                             {
                                                 CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.DuelCoin;
                                                 CFunc.GetUICM().SetUICommand(UIManager.UICommand.SpecialShop, EUtil.MainUIMode.TopMenu);
                                             }
                                         }, LangData.Get("Text_20"), LangData.Get("Text_490"), string.Empty);
                return;
            }
        }
    }

    /// <summary>
    /// Maps the element to its localized name; any value without a case, including any added later,
    /// yields an empty string.
    /// </summary>
    private string GetUIMobAttrText(EUtil.MobProperty eProperty)
    {
        string Name = string.Empty;
        switch (eProperty)
        {
            case EUtil.MobProperty.Free: Name = LangData.Get("Text_122"); break;//프리
            case EUtil.MobProperty.Water: Name = LangData.Get("Text_123"); break;//물
            case EUtil.MobProperty.Fire: Name = LangData.Get("Text_124"); break;//불
            case EUtil.MobProperty.Wind: Name = LangData.Get("Text_125"); break;//바람
            case EUtil.MobProperty.Earth: Name = LangData.Get("Text_126"); break;//땅
        }
        return Name;
    }

    /// <summary>
    /// Sprite names here must match sprites in the atlas; unmatched values give an empty sprite
    /// name.
    /// </summary>
    private string GetUIMobAttrTexture(EUtil.MobProperty eProperty)
    {
        string SpriteName = string.Empty;
        switch (eProperty)
        {
            case EUtil.MobProperty.Free: SpriteName = "icon_Attribute_Unknow"; break;
            case EUtil.MobProperty.Water: SpriteName = "icon_Attribute_water"; break;
            case EUtil.MobProperty.Fire: SpriteName = "icon_Attribute_fire"; break;
            case EUtil.MobProperty.Wind: SpriteName = "icon_Attribute_wind"; break;
            case EUtil.MobProperty.Earth: SpriteName = "icon_Attribute_grand"; break;
        }
        return SpriteName;
    }

    /// <summary>
    /// Role type to localized label, with the same empty-string fallback.
    /// </summary>
    private string GetUIMobMainText(EUtil.MobMainType eMainType)
    {
        string Name = string.Empty;
        switch (eMainType)
        {
            case EUtil.MobMainType.Attack: Name = LangData.Get("Text_127"); break;//공격형
            case EUtil.MobMainType.Defense: Name = LangData.Get("Text_128"); break;//방어형
            case EUtil.MobMainType.Multiple: Name = LangData.Get("Text_129"); break;//다중형
            case EUtil.MobMainType.Support: Name = LangData.Get("Text_130"); break;//보조형
        }
        return Name;
    }

    /// <summary>
    /// Role type to icon sprite name, paired with GetUIMobMainText.
    /// </summary>
    private string GetUIMobMainTexture(EUtil.MobMainType eMainType)
    {
        string SpriteName = string.Empty;
        switch (eMainType)
        {
            case EUtil.MobMainType.Attack: SpriteName = "icon_form_ATT"; break;
            case EUtil.MobMainType.Defense: SpriteName = "icon_form_DEF"; break;
            case EUtil.MobMainType.Multiple: SpriteName = "icon_form_ALL"; break;
            case EUtil.MobMainType.Support: SpriteName = "icon_form_sur"; break;
        }
        return SpriteName;
    }

    /// <summary>
    /// Tribe type to localized label; values without a case yield an empty string.
    /// </summary>
    private string GetUIMobSubText(EUtil.MobSubType eSubType)
    {
        string Name = string.Empty;
        switch (eSubType)
        {
            case EUtil.MobSubType.Human: Name = LangData.Get("Text_131"); break;//인간형
            case EUtil.MobSubType.Animal: Name = LangData.Get("Text_132"); break;//동물형
            case EUtil.MobSubType.Nature: Name = LangData.Get("Text_133"); break;//자연형
            case EUtil.MobSubType.Darkness: Name = LangData.Get("Text_134"); break;//어둠형
            case EUtil.MobSubType.Heaven: Name = LangData.Get("Text_135"); break;//하늘형
        }
        return Name;
    }

    /// <summary>
    /// Tribe type to icon sprite name, paired with GetUIMobSubText.
    /// </summary>
    private string GetUIMobSubTexture(EUtil.MobSubType eSubType)
    {
        string SpriteName = string.Empty;
        switch (eSubType)
        {
            case EUtil.MobSubType.Human: SpriteName = "icon_Tribe_Human"; break;
            case EUtil.MobSubType.Animal: SpriteName = "icon_Tribe_Animal"; break;
            case EUtil.MobSubType.Nature: SpriteName = "icon_Tribe_Nature"; break;
            case EUtil.MobSubType.Darkness: SpriteName = "icon_Tribe_dark"; break;
            case EUtil.MobSubType.Heaven: SpriteName = "icon_Tribe_sky"; break;
        }
        return SpriteName;
    }

    /// <summary>
    /// Maps the slider's 0..1 value to an offset from -0.8 to +0.8 and adds it to every axis of the
    /// recorded scale; for example, 0.25 gives -0.4, so an original scale of 1 becomes 0.6.
    /// </summary>
    public void OnScaleValue()
    {
        float ScaleParam = UIProgressBar.current.value;
        ScaleParam = Mathf.Lerp(-0.8f, 0.8f, ScaleParam);

        vScale.x = vOriginScale.x + (ScaleParam);
        vScale.y = vOriginScale.y + (ScaleParam);
        vScale.z = vOriginScale.z + (ScaleParam);
        // The null check guards slider events that arrive while no model exists.
        if(pHero != null)
            pHero.GetComponent<Body>().resourceBody.transform.localScale = vScale;
    }
}
