/*
 * Drives a scrollable grid of the player's hero cards, nine per row, which also serves as the
 * material picker for the level-up, compose, transcendence and evolution panels. A single live
 * instance is kept in s_inst: SetActive(true) loads the prefab and OnEnable registers it, and
 * SetActive(false) destroys it. Open sets slotMode. LoadCard then calls SetSort to filter
 * Managers.I.UserInfo.Heros into tempList by element and mode and to sort it, and fills each row
 * through the scroll view's callback, naming every slot object after its MobAccountID. OnCardClick
 * reads that name back and routes to the mode's selection method, which updates the highlight set
 * SelectedMobIndexList and the other panel's slot buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICardList : MonoBehaviour
{
    // Class Enum {{
    public enum SlotState
    {
        None,		//	0
        Levelup,	//	1
        Compose,	//	2
        Transcendence,		//	3
        Evolution,
        UserInfo
    };
    // } Class Enum 

    // Serialize Field {{
    public UIPanel CardPanel;
    /// <summary>
    /// Element filter buttons. SortSelectButton disables the one matching the current SortSMode so
    /// that it reads as the chosen tab.
    /// </summary>
    public UIButton categoryAllBtn;
    public UIButton categoryWaterBtn;
    public UIButton categoryFirBtn;
    public UIButton categoryWindBtn;
    public UIButton categoryLandBtn;
    public UIButton categoryNoneBtn;
    /// <summary>
    /// The sell-all button and the inventory counter are shown only in the browse modes; LoadCard
    /// hides both while picking materials.
    /// </summary>
    public GameObject AllSellBtn;
    public GameObject CardNum;
    /// <summary>
    /// Dropdown that picks SortFMode. Its child Label shows the sort key and its child Point is
    /// rotated to show the direction.
    /// </summary>
    public Transform SortBtn;
    // } Serialize Field

    // Field {{
    UIDragScrollView SelectSlot;
    /// <summary>
    /// Current mode, set only by Open. Every filter, widget-visibility check and click route reads
    /// it.
    /// </summary>
    SlotState slotMode = SlotState.None;
    /// <summary>
    /// MobAccountIDs whose slots show the Select0/Select1 highlight. It is used as a set, and every
    /// value stored is true. It survives LoadCard rebuilds, so highlights are restored when rows
    /// are filled again.
    /// </summary>
    private IDictionary<int, bool> SelectedMobIndexList = new SortedDictionary<int, bool>();
    /// <summary>
    /// Five placeholder heroes built by LoadTCard for the tutorial list. OnDisable clears it and
    /// Open recreates it.
    /// </summary>
    protected List<UserManager.HeroInfo> _tutorialheros;
    /// <summary>
    /// The registered instance, set in OnEnable and cleared by SetActive(false). GetInst returns
    /// null while no list exists.
    /// </summary>
    private static UICardList s_inst;
    // } Field

    // Property {{
    public List<UserManager.HeroInfo> Tutorialheros {
        get { return _tutorialheros; }
        set { _tutorialheros = value; }
    }
    /// <summary>
    /// Lazily creates the list from the UI/UICardList prefab under the UI root. The getter never
    /// assigns s_inst itself; it returns whatever the new object's OnEnable registered while
    /// Instantiate ran.
    /// </summary>
    static UICardList Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject o = (GameObject)GameObject.Instantiate(Resources.Load("UI/UICardList", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                o.name = "UICardList";
                CFunc.UIChildAttach(o);
                o.gameObject.transform.localPosition = Vector3.zero;
                o.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }
    // } Property

    // Method {{
    // static Method {{
    public static UICardList GetInst()
    {
        return s_inst;
    }
    // } static Method

    // unity override Method {{
    void OnEnable()
    {
        // Registering on enable means the instance enabled most recently becomes s_inst.
        s_inst = this;
    }

    /// <summary>
    /// Drops the tutorial and filtered lists. SetSort and Open recreate them on demand, so
    /// re-enabling needs no matching setup.
    /// </summary>
    void OnDisable() {
        if (_tutorialheros != null) {
            _tutorialheros.Clear ();
            _tutorialheros = null;
        }
        if (tempList != null) {
            tempList.Clear ();
            tempList = null;
        }
    }
    // } unity override Method

    // inner static Method {{
    public static bool GetActive()
    {
        // Returns false when no instance exists; otherwise it returns the object's own active
        // flag.
        if (s_inst == null)
            return false;

        return s_inst.gameObject.activeSelf;
    }

    /// <summary>
    /// True creates the instance if none exists and activates it. False deactivates the object,
    /// destroys it and clears s_inst, so the next true call builds a fresh prefab. False does
    /// nothing when no list is open.
    /// </summary>
    public static void SetActive(bool bActive)
    {
        UICardList inst = null;

        if (bActive)
        {
            inst = Inst;
            inst.gameObject.SetActive(true);
        }
        else
        {
            inst = s_inst;
            if (inst) {
                if (inst.gameObject.activeSelf) {
                    inst.gameObject.SetActive (false);
                }

                Destroy (inst.gameObject);
                s_inst = null;
            }
        }
    }
    // } inner static Method

    // unity life cycle Method {{
    void Awake()
    {

    }

    /// <summary>
    /// Start runs once per instance, so InitString appends the six dropdown items only once;
    /// calling it again would add them a second time.
    /// </summary>
    void Start()
    {
        InitString();
        InitSortBtn();
        // The category buttons reflect the SortSMode that the UI manager kept from an earlier
        // visit.
        SortSelectButton(CFunc.GetUICM().SortSMode);
    }

    void Update()
    {

    }
    // } unity life cycle Method

    public void UpdateInventoryCount()
    {
        // Disables the counter button once capacity reaches EtcData.LimitInventoryCount. The label
        // uses NGUI colour tags: 52 heroes with capacity 50 shows the 52 in red, while 48 of 50
        // shows plain "48 / 50".
        if (Managers.I.UserInfo.CurrentHeroInvenCount >= EtcData.LimitInventoryCount)
        {
            CardNum.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            CardNum.GetComponent<UIButton>().isEnabled = true;
        }
        if (Managers.I.UserInfo.Heros.Count > Managers.I.UserInfo.CurrentHeroInvenCount)
        {
            CardNum.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("[FF0000]{0} [FFFFFF]/ {1}", Managers.I.UserInfo.Heros.Count, Managers.I.UserInfo.CurrentHeroInvenCount);
        }
        else
        {
            CardNum.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("{0} / {1}", Managers.I.UserInfo.Heros.Count, Managers.I.UserInfo.CurrentHeroInvenCount);
        }

    }

    void InitString()
    {
        // Children are found by fixed names such as DetailTop/topname and Label. If the prefab
        // renames them, FindChild returns null and the GetComponent call on it throws.
        transform.FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_146");

        categoryAllBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_147");
        AllSellBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1137");
        UpdateInventoryCount();

        // The item order must match the SortFirstMode enum order, because OnPopupListClick casts
        // the 1-based item number minus one straight to that enum.
        SortBtn.GetComponent<UIDropDownBtn>().items.Add(LangData.Get("Text_919"));
        SortBtn.GetComponent<UIDropDownBtn>().items.Add(LangData.Get("Text_920"));
        SortBtn.GetComponent<UIDropDownBtn>().items.Add(LangData.Get("Text_921"));
        SortBtn.GetComponent<UIDropDownBtn>().items.Add(LangData.Get("Text_922"));
        SortBtn.GetComponent<UIDropDownBtn>().items.Add(LangData.Get("Text_923"));
        SortBtn.GetComponent<UIDropDownBtn>().items.Add(LangData.Get("Text_924"));
        // The dropdown calls OnPopupListClick on this object by method name.
        SortBtn.GetComponent<UIDropDownBtn>().reciever = gameObject;
        SortBtn.GetComponent<UIDropDownBtn>().callFuncName = "OnPopupListClick";
    }

    void InitSortBtn()
    {
        string sortBtnText = string.Empty;
        bool isUp = false;
        // Each sort key uses one label for both directions; only isUp differs between them. A
        // SortFMode outside these six cases leaves the label empty and the arrow at 180 degrees.
        switch (CFunc.GetUICM().SortFMode)
        {
            case UIManager.SortFirstMode.HighCost:
                sortBtnText = LangData.Get("Text_151");	//	코스트
                isUp = true;
                break;
            case UIManager.SortFirstMode.LowCost:
                sortBtnText = LangData.Get("Text_151");	//	코스트
                isUp = false;
                break;
            case UIManager.SortFirstMode.HighLevel:
                sortBtnText = LangData.Get("Text_925");	//	레벨
                isUp = true;
                break;
            case UIManager.SortFirstMode.LowLevel:
                sortBtnText = LangData.Get("Text_925");	//	레벨
                isUp = false;
                break;
            case UIManager.SortFirstMode.HighRating:
                sortBtnText = LangData.Get("Text_152");	//	등급
                isUp = true;
                break;
            case UIManager.SortFirstMode.LowRating:
                sortBtnText = LangData.Get("Text_152");	//	등급
                isUp = false;
                break;
        }

        // The Point arrow is rotated 0 degrees about Z for the High modes and 180 degrees for the
        // Low modes.
        Vector3 v = new Vector3(0, 0, isUp ? 0 : 180);
        SortBtn.FindChild("Label").GetComponent<UILabel>().text = sortBtnText;
        SortBtn.FindChild("Point").localRotation = Quaternion.Euler(v);
    }

    /// <summary>
    /// Updates the team and leader badges on rows that are already built, without reloading or
    /// re-sorting, then reapplies the single selection from SelectInfo. Use it after deck changes.
    /// Use LoadCard when the set of cards or their order changes.
    /// </summary>
    public void RefreshList()
    {
        // 카드 팀 배치 표시
        if (CardPanel)
        {
            foreach (Transform child in CardPanel.transform)
            {
                // Only children whose names contain UIScrollView2ItemIndex are treated as rows.
                // Each row has Slot0 to Slot8, and each slot holds one card object named after its
                // MobAccountID.
                if (child.gameObject.name.Contains("UIScrollView2ItemIndex"))
                {
                    ///	각 행의 주머니들.
                    for (int i = 0; i < 9; i++)
                    {
                        Transform item = child.transform.FindChild(string.Format("Slot{0}", i));
                        Transform obj = item.GetChild(0);

                        // int.Parse throws on a non-numeric name. Empty slots are named -9999,
                        // which parses.
                        int MobAccountID = int.Parse(obj.gameObject.name);
                        Transform main = obj.transform.FindChild("main");
                        { // 팀 배치 표시 해야할 것인가 ?
                            // Any value above -1 is shown as team Num+1, so Num 0 displays "1"
                            // followed by the Text_Team string.
                            int Num = Managers.I.UserInfo.CheckTeamNumber(CFunc.GetUICM().SelectDeck, MobAccountID);
                            Transform equipBg = main.FindChild("EquipBg");
                            if (equipBg) {
								if (Num > -1) {
									equipBg.gameObject.SetActive(true);
									UILabel label = equipBg.FindChild("Label").GetComponent<UILabel>();
									label.text = (Num + 1).ToString() + LangData.Get("Text_Team");
								} else {
									equipBg.gameObject.SetActive(false);
								}
							}
                        }

                        // 리더 배치 표시 해야할 것인가 ?
                        bool isLeader = Managers.I.UserInfo.CheckSlotLeaderMob(CFunc.GetUICM().SelectDeck, MobAccountID);
                        Transform leaderBg = main.FindChild ("LeaderBg");
                        if (leaderBg) {
                            if (isLeader) {
                                leaderBg.gameObject.SetActive (true);
                                leaderBg.FindChild ("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_Leader");
                            } else {
                                leaderBg.gameObject.SetActive (false);
                            }
                        }
                    }
                }
            }
        }

        // Keeps the main card highlighted in single-select mode after the badges change. With no
        // SelectInfo, the selection set is cleared.
        if (CFunc.GetUICM().SelectInfo != null)
            SelectCard(CFunc.GetUICM().SelectInfo.MobAccountID, true);
        else
            SelectCard(-1, true);
    }
    
    /// <summary>
    /// num is the 1-based item picked, so item 1 sets enum value 0. Re-picking the current mode
    /// returns without a reload.
    /// </summary>
    public void OnPopupListClick(int num)
    {
        UIManager.SortFirstMode firstMode = (UIManager.SortFirstMode)(num-1);
        if (CFunc.GetUICM().SortFMode == firstMode)
            return;
        CFunc.GetUICM().SortFMode = firstMode;
        InitSortBtn();
        LoadCard();
    }
    // inner Method {{
    private List<UserManager.HeroInfo> tempList;
    /// <summary>
    /// Rebuilds tempList from Managers.I.UserInfo.Heros in three passes: an element filter by
    /// SortSMode, a mode filter by slotMode, then a sort by SortFMode. The same mode filter is
    /// repeated in every element branch, so a rule change must be made in all six. The hero list is
    /// only read, never reordered.
    /// </summary>
    void SetSort() {
        // 선택된 몬스터 인덱스.
        int SelectedMobAccount = -1;
        // -1 means no main card. The Compose and Transcendence filters also read SelectInfo fields
        // directly, so those modes need a non-null SelectInfo.
        if(CFunc.GetUICM().SelectInfo != null)
            SelectedMobAccount = CFunc.GetUICM().SelectInfo.MobAccountID;

        // 원래 Heros 리스트를 건드리지 않기 위해 임시 리스트 만들고, 정렬.
        if (tempList == null)
            tempList = new List<UserManager.HeroInfo> ();
        tempList.Clear();
    
        // Element filter: All accepts every hero. The other branches keep only heroes whose
        // eProperty matches; Land maps to MobProperty.Earth and None maps to MobProperty.None.
        if (CFunc.GetUICM().SortSMode == UIManager.SortSecondMode.All) {
            for (int i = 0; i < Managers.I.UserInfo.Heros.Count; ++i) {
                // Level-up materials must not be the target card, must be unlocked, and must not
                // already be placed in a slot according to CheckSlotExistMob.
                if (slotMode == SlotState.Levelup) {	/// 레벨업 카드 슬롯 선택이라면
                    if (SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID 
                        && Managers.I.UserInfo.Heros [i].IsLock == 0					/// 락 걸린 경우는 제외.
                        // 이미 올라가 있는 경우는 재료로 사용하지 않는다.
                        && Managers.I.UserInfo.CheckSlotExistMob(Managers.I.UserInfo.Heros [i].MobAccountID) == false) {
                        tempList.Add (Managers.I.UserInfo.Heros [i]);
                    }
                } else if (slotMode == SlotState.Compose) {	/// 진화 카드 슬롯 선택이라면
                    // Compose materials share the target's Rating. For a Rating 3 target, an
                    // unlocked Rating 3 hero at level 20 is listed and one at level 19 is not. For
                    // a Rating 4 target, no hero is listed at all.
                    if (CFunc.GetUICM().SelectInfo.Rating == Managers.I.UserInfo.Heros [i].Rating
                        && SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID
                        && Managers.I.UserInfo.Heros [i].IsLock == 0					/// 락 걸린 경우는 제외.
                        && Managers.I.UserInfo.Heros [i].MobLevel >= 20					/// 20렙 이상
                        && Managers.I.UserInfo.Heros [i].Rating < 4) {					/// 4성 부터는 레벨업.
                        tempList.Add(Managers.I.UserInfo.Heros[i]);
                    }
                } else if (slotMode == SlotState.Evolution) {
                } else if (slotMode == SlotState.Transcendence) {	/// 초월
                    // Transcendence materials share the target's MobIndex, are not the target
                    // itself, and are unlocked. The empty Evolution branch above adds nothing, and
                    // LoadCard returns before calling SetSort in Evolution mode.
                    if (CFunc.GetUICM().SelectInfo.MobIndex == Managers.I.UserInfo.Heros [i].MobIndex	/// 동종 몬스터만.
                        && SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID
                        && Managers.I.UserInfo.Heros [i].IsLock == 0) {				/// 락 걸린 경우는 제외.
                        tempList.Add (Managers.I.UserInfo.Heros [i]);
                    }
                } else {
                    // The browse modes list every hero of the chosen element, including locked
                    // cards and cards in teams.
                    tempList.Add(Managers.I.UserInfo.Heros[i]);
                }
            }
        } else if (CFunc.GetUICM().SortSMode == UIManager.SortSecondMode.Fire) {
            for (int i = 0; i < Managers.I.UserInfo.Heros.Count; ++i) {
                // This branch applies the same mode filter as the All branch, after the element
                // test; the Land, Water, Wind and None branches below repeat it too.
                if (Managers.I.UserInfo.Heros [i].eProperty == EUtil.MobProperty.Fire) {
                    if (slotMode == SlotState.Levelup) {	/// 레벨업 카드 슬롯 선택이라면
                        if (SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID 
                            && Managers.I.UserInfo.Heros [i].IsLock == 0					/// 락 걸린 경우는 제외.
                            // 이미 올라가 있는 경우는 재료로 사용하지 않는다.
                            && Managers.I.UserInfo.CheckSlotExistMob(Managers.I.UserInfo.Heros [i].MobAccountID) == false) {
                            tempList.Add (Managers.I.UserInfo.Heros [i]);
                        }
                    } else if (slotMode == SlotState.Compose) {	/// 진화 카드 슬롯 선택이라면
                        if (CFunc.GetUICM().SelectInfo.Rating == Managers.I.UserInfo.Heros [i].Rating
                            && SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID
                            && Managers.I.UserInfo.Heros [i].IsLock == 0					/// 락 걸린 경우는 제외.
                            && Managers.I.UserInfo.Heros [i].MobLevel >= 20					/// 20렙 이상
                            && Managers.I.UserInfo.Heros [i].Rating < 4) {					/// 4성 부터는 레벨업.
                            tempList.Add(Managers.I.UserInfo.Heros[i]);
                        }
                    } else if (slotMode == SlotState.Evolution) {
                    } else if (slotMode == SlotState.Transcendence) {	/// 초월
                        if (CFunc.GetUICM().SelectInfo.MobIndex == Managers.I.UserInfo.Heros [i].MobIndex	/// 동종 몬스터만.
                            && SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID
                            && Managers.I.UserInfo.Heros [i].IsLock == 0) {				/// 락 걸린 경우는 제외.
                            tempList.Add (Managers.I.UserInfo.Heros [i]);
                        }
                    } else {
                        tempList.Add(Managers.I.UserInfo.Heros[i]);
                    }
                }
            }
        } else if (CFunc.GetUICM().SortSMode == UIManager.SortSecondMode.Land) {
            for (int i = 0; i < Managers.I.UserInfo.Heros.Count; ++i) {
                if (Managers.I.UserInfo.Heros [i].eProperty == EUtil.MobProperty.Earth) {
                    if (slotMode == SlotState.Levelup) {	/// 레벨업 카드 슬롯 선택이라면
                        if (SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID 
                            && Managers.I.UserInfo.Heros [i].IsLock == 0					/// 락 걸린 경우는 제외.
                            // 이미 올라가 있는 경우는 재료로 사용하지 않는다.
                            && Managers.I.UserInfo.CheckSlotExistMob(Managers.I.UserInfo.Heros [i].MobAccountID) == false) {
                            tempList.Add (Managers.I.UserInfo.Heros [i]);
                        }
                    } else if (slotMode == SlotState.Compose) {	/// 진화 카드 슬롯 선택이라면
                        if (CFunc.GetUICM().SelectInfo.Rating == Managers.I.UserInfo.Heros [i].Rating
                            && SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID
                            && Managers.I.UserInfo.Heros [i].IsLock == 0					/// 락 걸린 경우는 제외.
                            && Managers.I.UserInfo.Heros [i].MobLevel >= 20					/// 20렙 이상
                            && Managers.I.UserInfo.Heros [i].Rating < 4) {					/// 4성 부터는 레벨업.
                            tempList.Add(Managers.I.UserInfo.Heros[i]);
                        }
                    } else if (slotMode == SlotState.Evolution) {
                    } else if (slotMode == SlotState.Transcendence) {	/// 초월
                        if (CFunc.GetUICM().SelectInfo.MobIndex == Managers.I.UserInfo.Heros [i].MobIndex	/// 동종 몬스터만.
                            && SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID
                            && Managers.I.UserInfo.Heros [i].IsLock == 0) {				/// 락 걸린 경우는 제외.
                            tempList.Add (Managers.I.UserInfo.Heros [i]);
                        }
                    } else {
                        tempList.Add(Managers.I.UserInfo.Heros[i]);
                    }
                }
            }
        } else if (CFunc.GetUICM().SortSMode == UIManager.SortSecondMode.Water) {
            for (int i = 0; i < Managers.I.UserInfo.Heros.Count; ++i) {
                if (Managers.I.UserInfo.Heros [i].eProperty == EUtil.MobProperty.Water) {
                    if (slotMode == SlotState.Levelup) {	/// 레벨업 카드 슬롯 선택이라면
                        if (SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID 
                            && Managers.I.UserInfo.Heros [i].IsLock == 0					/// 락 걸린 경우는 제외.
                            // 이미 올라가 있는 경우는 재료로 사용하지 않는다.
                            && Managers.I.UserInfo.CheckSlotExistMob(Managers.I.UserInfo.Heros [i].MobAccountID) == false) {
                            tempList.Add (Managers.I.UserInfo.Heros [i]);
                        }
                    } else if (slotMode == SlotState.Compose) {	/// 진화 카드 슬롯 선택이라면
                        if (CFunc.GetUICM().SelectInfo.Rating == Managers.I.UserInfo.Heros [i].Rating
                            && SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID
                            && Managers.I.UserInfo.Heros [i].IsLock == 0					/// 락 걸린 경우는 제외.
                            && Managers.I.UserInfo.Heros [i].MobLevel >= 20					/// 20렙 이상
                            && Managers.I.UserInfo.Heros [i].Rating < 4) {					/// 4성 부터는 레벨업.
                            tempList.Add(Managers.I.UserInfo.Heros[i]);
                        }
                    } else if (slotMode == SlotState.Evolution) {
                    } else if (slotMode == SlotState.Transcendence) {	/// 초월
                        if (CFunc.GetUICM().SelectInfo.MobIndex == Managers.I.UserInfo.Heros [i].MobIndex	/// 동종 몬스터만.
                            && SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID
                            && Managers.I.UserInfo.Heros [i].IsLock == 0) {				/// 락 걸린 경우는 제외.
                            tempList.Add (Managers.I.UserInfo.Heros [i]);
                        }
                    } else {
                        tempList.Add(Managers.I.UserInfo.Heros[i]);
                    }
                }
            }
        } else if (CFunc.GetUICM().SortSMode == UIManager.SortSecondMode.Wind) {
            for (int i = 0; i < Managers.I.UserInfo.Heros.Count; ++i) {
                if (Managers.I.UserInfo.Heros [i].eProperty == EUtil.MobProperty.Wind) {
                    if (slotMode == SlotState.Levelup) {	/// 레벨업 카드 슬롯 선택이라면
                        if (SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID 
                            && Managers.I.UserInfo.Heros [i].IsLock == 0					/// 락 걸린 경우는 제외.
                            // 이미 올라가 있는 경우는 재료로 사용하지 않는다.
                            && Managers.I.UserInfo.CheckSlotExistMob(Managers.I.UserInfo.Heros [i].MobAccountID) == false) {
                            tempList.Add (Managers.I.UserInfo.Heros [i]);
                        }
                    } else if (slotMode == SlotState.Compose) {	/// 진화 카드 슬롯 선택이라면
                        if (CFunc.GetUICM().SelectInfo.Rating == Managers.I.UserInfo.Heros [i].Rating
                            && SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID
                            && Managers.I.UserInfo.Heros [i].IsLock == 0					/// 락 걸린 경우는 제외.
                            && Managers.I.UserInfo.Heros [i].MobLevel >= 20					/// 20렙 이상
                            && Managers.I.UserInfo.Heros [i].Rating < 4) {					/// 4성 부터는 레벨업.
                            tempList.Add(Managers.I.UserInfo.Heros[i]);
                        }
                    } else if (slotMode == SlotState.Evolution) {
                    } else if (slotMode == SlotState.Transcendence) {	/// 초월
                        if (CFunc.GetUICM().SelectInfo.MobIndex == Managers.I.UserInfo.Heros [i].MobIndex	/// 동종 몬스터만.
                            && SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID
                            && Managers.I.UserInfo.Heros [i].IsLock == 0) {				/// 락 걸린 경우는 제외.
                            tempList.Add (Managers.I.UserInfo.Heros [i]);
                        }
                    } else {
                        tempList.Add(Managers.I.UserInfo.Heros[i]);
                    }
                }
            }
        } else if (CFunc.GetUICM().SortSMode == UIManager.SortSecondMode.None) {
            for (int i = 0; i < Managers.I.UserInfo.Heros.Count; ++i) {
                if (Managers.I.UserInfo.Heros [i].eProperty == EUtil.MobProperty.None) {
                    if (slotMode == SlotState.Levelup) {	/// 레벨업 카드 슬롯 선택이라면
                        if (SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID 
                            && Managers.I.UserInfo.Heros [i].IsLock == 0					/// 락 걸린 경우는 제외.
                            // 이미 올라가 있는 경우는 재료로 사용하지 않는다.
                            && Managers.I.UserInfo.CheckSlotExistMob(Managers.I.UserInfo.Heros [i].MobAccountID) == false) {
                            tempList.Add (Managers.I.UserInfo.Heros [i]);
                        }
                    } else if (slotMode == SlotState.Compose) {	/// 진화 카드 슬롯 선택이라면
                        if (CFunc.GetUICM().SelectInfo.Rating == Managers.I.UserInfo.Heros [i].Rating
                            && SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID
                            && Managers.I.UserInfo.Heros [i].IsLock == 0					/// 락 걸린 경우는 제외.
                            && Managers.I.UserInfo.Heros [i].MobLevel >= 20					/// 20렙 이상
                            && Managers.I.UserInfo.Heros [i].Rating < 4) {					/// 4성 부터는 레벨업.
                            tempList.Add(Managers.I.UserInfo.Heros[i]);
                        }
                    } else if (slotMode == SlotState.Evolution) {
                    } else if (slotMode == SlotState.Transcendence) {	/// 초월
                        if (CFunc.GetUICM().SelectInfo.MobIndex == Managers.I.UserInfo.Heros [i].MobIndex	/// 동종 몬스터만.
                            && SelectedMobAccount != Managers.I.UserInfo.Heros [i].MobAccountID
                            && Managers.I.UserInfo.Heros [i].IsLock == 0) {				/// 락 걸린 경우는 제외.
                            tempList.Add (Managers.I.UserInfo.Heros [i]);
                        }
                    } else {
                        tempList.Add(Managers.I.UserInfo.Heros[i]);
                    }
                }
            }
        }       

        // 카드 리스트 정렬.
        if (tempList.Count > 0) {
            // High modes compare f2 against f1 (descending) and Low modes compare f1 against f2
            // (ascending). Costs 3, 7, 5 become 7, 5, 3 under HighCost. List.Sort is not stable,
            // so cards with equal keys may change order between loads.
            if (CFunc.GetUICM().SortFMode == UIManager.SortFirstMode.HighCost) {
                tempList.Sort (delegate(UserManager.HeroInfo f1, UserManager.HeroInfo f2) {
                    return f2.Cost.CompareTo(f1.Cost);
                });
            }
            else if (CFunc.GetUICM().SortFMode == UIManager.SortFirstMode.LowCost) {
                tempList.Sort (delegate(UserManager.HeroInfo f1, UserManager.HeroInfo f2) {
                    return f1.Cost.CompareTo(f2.Cost);
                });
            }
            else if (CFunc.GetUICM().SortFMode == UIManager.SortFirstMode.HighLevel) {
                tempList.Sort (delegate(UserManager.HeroInfo f1, UserManager.HeroInfo f2) {
                    return f2.MobLevel.CompareTo(f1.MobLevel);
                });
            }
            else if (CFunc.GetUICM().SortFMode == UIManager.SortFirstMode.LowLevel) {
                tempList.Sort(delegate(UserManager.HeroInfo f1, UserManager.HeroInfo f2) {
                    return f1.MobLevel.CompareTo(f2.MobLevel);
                });
            }
            else if (CFunc.GetUICM().SortFMode == UIManager.SortFirstMode.HighRating) {
                tempList.Sort (delegate(UserManager.HeroInfo f1, UserManager.HeroInfo f2) {
                    return f2.Rating.CompareTo(f1.Rating);
                });
            }
            else if (CFunc.GetUICM().SortFMode == UIManager.SortFirstMode.LowRating) {
                tempList.Sort(delegate(UserManager.HeroInfo f1, UserManager.HeroInfo f2) {
                    return f1.Rating.CompareTo(f2.Rating);
                });
            }
        }

        // Tells the active compose or transcendence panel whether any material exists, passing
        // true to SetDefaultText when tempList is empty.
        if (tempList.Count > 0) {
            // 카드 리스트가 있을 때 텍스트 전환
            if (slotMode == SlotState.Compose){
                if (UICardCompose.GetActive ()) {
                    UICardCompose.GetInst ().SetDefaultText (false);
                }
            } else if (slotMode == SlotState.Transcendence){
                if (UICardTranscendence.GetActive ()) {
                    UICardTranscendence.GetInst ().SetDefaultText (false);
                }
            }
        } else {
            // 카드 리스트가 없을 때 텍스트 전환
            if (slotMode == SlotState.Compose){
                if (UICardCompose.GetActive ()) {
                    UICardCompose.GetInst ().SetDefaultText (true);
                }
            } else if (slotMode == SlotState.Transcendence){
                if (UICardTranscendence.GetActive ()) {
                    UICardTranscendence.GetInst ().SetDefaultText (true);
                }
            }
        }
    }

    // 카드 리스트 로드 {{
    public void LoadCard()
    {
        // Material-picking modes hide the sell-all button and the inventory counter, and browse
        // modes show them. The activeSelf checks only skip redundant SetActive calls.
        if (slotMode == SlotState.Levelup
            || slotMode == SlotState.Compose
            || slotMode == SlotState.Evolution
            || slotMode == SlotState.Transcendence) {
            if (AllSellBtn.activeSelf == true) {
                AllSellBtn.SetActive (false);
            }
            if (CardNum.activeSelf == true) {
                CardNum.SetActive (false);
            }

        }else {
            if (AllSellBtn.activeSelf == false) {
                AllSellBtn.SetActive (true);
            }
            if (CardNum.activeSelf == false) {
                CardNum.SetActive (true);
            }
        }

        // In the tutorial or in Evolution mode it returns before RemoveAll, so the rows already
        // built stay on screen. In the tutorial, LoadTCard fills the list instead.
        if (CFunc.GetUICM ().IsCardListTutorial == true || slotMode == SlotState.Evolution) {
            return;
        }

        SetSort();
        int SelectedMobAccount = -1;
        if (CFunc.GetUICM ().SelectInfo != null)
            SelectedMobAccount = CFunc.GetUICM ().SelectInfo.MobAccountID;
        // 선택된 몬스터가 있다면 선택 목록에 추가한다.
        if (SelectedMobAccount != -1 && !SelectedMobIndexList.ContainsKey(SelectedMobAccount)) {
            SelectedMobIndexList.Add (SelectedMobAccount, true);
        }

        UIScrollView2 scrollView2 = CardPanel.GetComponent<UIScrollView2>();
        scrollView2.RemoveAll();

        // 카드 아이템 만들기
        GameObject templete = Resources.Load("UI/UICardListItem") as GameObject;
        // The row count is whole rows plus one. 18 cards give 2 full rows and 1 empty row, 20
        // cards give 3 rows with 7 empty slots, and 0 cards give one empty row.
        int count = tempList.Count / 9 + 1;

        // The callback fills one row when the scroll view invokes it. Slot i of row index shows
        // tempList[index*9+i], so row 2, slot 4 shows card 22. It reads tempList at call time
        // rather than a copy.
        scrollView2.Init(count, delegate (UIListItem item, int index) {

            for (int i = 0; i < 9; i++)
            {
                int x = index * 9 + i;

                Transform item1 = item.Target.transform.FindChild(string.Format("Slot{0}", i));
                Transform obj = item1.GetChild(0);
                if (x < tempList.Count)
                {
                    UserManager.HeroInfo info = tempList[x];


                    // Listeners are cleared before adding, so a reused slot object never fires
                    // OnCardClick twice.
                    EventDelegate evt = new EventDelegate();
                    evt.Set(this, "OnCardClick");
                    obj.GetComponent<UIButton>().onClick.Clear();
                    obj.GetComponent<UIButton>().onClick.Add(evt);

                    // .Value throws if GetMobInfo has no entry for the hero's MobIndex.
                    MobData.MobInfo minfo = MobData.I.GetMobInfo(info.MobIndex).Value;

                    Transform main = obj.transform.FindChild("main");
                    main.gameObject.SetActive(true);

                    Texture texture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + minfo.Icon), typeof(Texture)) as Texture;
                    main.FindChild("Image").GetComponent<UITexture>().mainTexture = texture;
                    main.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(info.eProperty);

                    main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Level") + info.MobLevel;

                    // At or above EtcData.MonsterBasicMAXLevel, the Max badge shows and the level
                    // text turns red. Below it, both are reset, because slot objects are reused
                    // across loads.
                    if (info.MobLevel >= EtcData.MonsterBasicMAXLevel)
                    {
                        main.FindChild("Max").gameObject.SetActive(true);
                        main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;
                    }
                    else
                    {
                        main.FindChild("Max").gameObject.SetActive(false);
                        main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.white;
                    }

                    UILabel cost = main.FindChild("Info1").FindChild("Label").GetComponent<UILabel>();
                    cost.text = info.Cost + "";

                    if (info.IsNew)
                        main.FindChild("New").gameObject.SetActive(true);
                    else
                        main.FindChild("New").gameObject.SetActive(false);

					int Num = Managers.I.UserInfo.CheckTeamNumber(CFunc.GetUICM().SelectDeck, info.MobAccountID);
					Transform equipBg = main.FindChild("EquipBg");
					if (equipBg) {
						if (Num > -1) {
							equipBg.gameObject.SetActive(true);
							UILabel label = equipBg.FindChild("Label").GetComponent<UILabel>();
							label.text = (Num + 1).ToString() + LangData.Get("Text_Team");
						} else {
							equipBg.gameObject.SetActive(false);
						}
					}

                    ///	현재 레벨업 슬롯에 선택된 카드인지.
                    if (SelectedMobIndexList.ContainsKey(info.MobAccountID)) {
                        // The highlight comes from SelectedMobIndexList, not from SelectInfo, so
                        // multi-selected level-up materials stay lit across reloads.
                        obj.FindChild("Select0").gameObject.SetActive(true);
                        obj.FindChild("Select1").gameObject.SetActive(true);
                    } else {
                        obj.FindChild("Select0").gameObject.SetActive(false);
                        obj.FindChild("Select1").gameObject.SetActive(false);
                    }
                    // 리더 배치 표시 해야할 것인가 ?
                    bool isLeader = Managers.I.UserInfo.CheckSlotLeaderMob(CFunc.GetUICM().SelectDeck, info.MobAccountID);
                    Transform leaderBg = main.FindChild ("LeaderBg");
                    if (leaderBg) {
                        if (isLeader) {
                            leaderBg.gameObject.SetActive (true);
                            leaderBg.FindChild ("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_Leader");
                        } else {
                            leaderBg.gameObject.SetActive (false);
                        }
                    }

                    ///	별 추가.
                    Transform star = main.FindChild("Stars");
                    // Star children are named 0 to 6. Rating 3 turns on 0, 1 and 2 and turns off 3
                    // to 6; a Rating above 7 shows all seven.
                    for (int starIndex = 0; starIndex < 7; ++starIndex) {
                        if (starIndex < info.Rating) {
                            star.FindChild(starIndex.ToString()).gameObject.SetActive(true);
                        } else {
                            star.FindChild(starIndex.ToString()).gameObject.SetActive(false);
                        }
                    }

                    // The slot name carries the MobAccountID that OnCardClick, SelectCard and the
                    // Select*Card methods parse back.
                    obj.name = info.MobAccountID.ToString();

                } else {
                    // Empty slots get a numeric name so that int.Parse and TryParse in the other
                    // methods still succeed. Hiding main keeps the slot blank.
                    obj.name = (-9999).ToString();	//	카드 없을 때.
                    obj.transform.FindChild("main").gameObject.SetActive(false);
                }
            }
        }, templete);
        
        // Scrolls back to the start and redraws the panel after the rebuild.
        scrollView2.ResetPosition();
        CardPanel.Refresh();
    }
    // } 카드 리스트 로드 

    // 카드 관련 메소드 {{
    public void OnCardClick()
    {
        // Reads the clicked button's name as the MobAccountID. When GetHero finds no hero for that
        // id, the click does nothing.
        int Acnt = int.Parse(UIButton.current.name);
        UserManager.HeroInfo cardInfo = Managers.I.UserInfo.GetHero(Acnt);
        if (cardInfo != null)       /// 카드 정보를 눌렀을 때만 카프 슬롯 갱신.
        {
            if (slotMode == SlotState.Levelup)
            {
                // A card with the same MobIndex as the level-up target that is not yet in a slot
                // first shows a yes/no confirm. Only a yes calls SelectLevelupCard, and the method
                // returns once the popup is shown.
                if (ExistLevelupSlot (Acnt.ToString()) == false && UICardLevelup.GetInst ().CurrentInfo.MobIndex == cardInfo.MobIndex) {
                    PopupManager.P.ShowPopup (EUtil.PopType.YesNo,
                        EUtil.PopupID.None,
                        LangData.Get ("Text_153"),
                        LangData.Get("Text_917"),
                            delegate(bool result) {
                            if(result) {
                                SelectLevelupCard (Acnt.ToString ());
                            } else {
                            }
                        });
                    return;
                }


                if (UICardLevelup.GetActive ()) {
                    // A target already at its MaxLevel gets a notice and no selection.
                    if (UICardLevelup.GetInst ().CurrentInfo.MobLevel >= UICardLevelup.GetInst ().CurrentInfo.MaxLevel) {
                        PopupManager.P.ShowPopup (EUtil.PopType.Decide,
                            EUtil.PopupID.None,
                            LangData.Get ("Text_153"),
                            LangData.Get ("Text_154"),
                            delegate(bool result) {});
                        return;
                    }
                    SelectLevelupCard (UIButton.current.name);
                }
            }
            else if (slotMode == SlotState.Compose)
            {
                SelectComposeCard(UIButton.current.name);
            }
            else if (slotMode == SlotState.Transcendence)
            {
                // A target whose MaxLevel is 30 or more gets a notice instead of the material
                // popup.
                if (UICardTranscendence.GetInst().CurrentInfo.MaxLevel >= 30)
                {
                    PopupManager.P.ShowPopup (EUtil.PopType.Decide,
                        EUtil.PopupID.None,
                        LangData.Get ("Text_153"),
                        LangData.Get ("Text_155"),
                        delegate(bool result) {});
                    return;
                }

                SelectTranscendenceCard(UIButton.current.name);
            }
            else if (slotMode == SlotState.Evolution) {
                SelectEvolution (UIButton.current.name);
            }
            else
            {
                // Browse modes hand the card to the UI manager as SelectInfo and switch to the
                // card info screen.
                CFunc.GetUICM().SelectInfo = cardInfo;
                CFunc.GetUICM().SetUICommand(UIManager.UICommand.SelectCardInfo, EUtil.MainUIMode.TopMenu);
            }
        }

    }

    public void ReloadCard()
    {
        LoadCard();
    }
    // } 카드 관련 메소드 

    // 레벨업 카드 선택 {{
    // 선택 표시.
    public void CurrentSelectLevelupCard(string szMobAccount) {
        // Toggles the highlight of one card without clearing the others (isOneSelect false, toggle
        // on). The level-up slots are not touched.
        int MobAccount = int.Parse(szMobAccount);
        SelectCard(MobAccount, false, true);
    }

    // 튜토리얼 카드 선택.
    public void SelectTutorialLevelupCard() {
        // Takes the fifth tutorial hero, which LoadTCard adds, and places it in level-up slot 0
        // only if that slot is empty. The progress bar is then updated with true, whereas
        // CheckLevelupSlot passes false.
        UserManager.HeroInfo pSelInfo = _tutorialheros [4];
        if (pSelInfo == null)
            return;

        if (UICardLevelup.GetInst().CardlevelupBtns [0].transform.childCount <= 0) {
            var result = MobData.I.GetMobInfo(pSelInfo.MobIndex);
            if (result == null)
                return;

            // 슬롯에 카드 추가
            GameObject obj = Instantiate(Resources.Load("UI/UILevelupCardMob")) as GameObject;
            obj.name = pSelInfo.MobAccountID.ToString();

            Texture texture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + result.Value.Icon), typeof(Texture)) as Texture; // result 몬스터 테이블
            obj.transform.FindChild("img").GetComponent<UITexture>().mainTexture = texture;		///	몬스터 이미지
            obj.transform.FindChild("p").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(pSelInfo.eProperty);	///	속성 이미지

            ///	별 추가.
            for (int i = 0; i < 7; ++i) {
                if (i < pSelInfo.Rating) {
                    obj.transform.FindChild(i.ToString()).gameObject.SetActive(true);
                } else {
                    obj.transform.FindChild(i.ToString()).gameObject.SetActive(false);
                }
            }

            obj.transform.parent = UICardLevelup.GetInst().CardlevelupBtns [0].transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            ///	경험치 프로그래스 바 재조정.
            UICardLevelup.GetInst().SetProgressbar(true);
        }
    }

    // 선택 & 선택 취소
    public void SelectLevelupCard(string szMobAccount)
    {
        // 재료 카드 리스트 클릭 이벤트 처리.
        if (CardPanel)
        {
            // Finds the built slot named szMobAccount; a card not shown in any row is ignored. A
            // selected card is removed from its level-up slot and unhighlighted. An unselected
            // card is added when fewer than 6 slots are filled and the target is not at max level;
            // otherwise a popup reports the full slots or the max level.
            foreach (Transform child in CardPanel.transform)
            {
                if (child.gameObject.name.Contains("UIScrollView2ItemIndex"))
                {
                    // 현재 카드 리스트의 한줄.
                    // 현재 줄에서 슬롯 찾기
                    for (int i = 0; i < 9; i++)
                    {
                        Transform itemPocket = child.transform.FindChild(string.Format("Slot{0}", i));
                        Transform item = itemPocket.GetChild(0);

                        if (item.gameObject.name.Equals(szMobAccount))
                        {
                            // 이미 선택된 카드인지 체크. (재료 카드 리스트)
                            int MobAccount = int.Parse(szMobAccount);
                            if (SelectedMobIndexList.ContainsKey(MobAccount))
                            {
                                // 선택된 카드 --------------------------------
                                // 1. 레벨업 슬롯에서 삭제.
                                CheckLevelupSlot(false, int.Parse(szMobAccount));
                                item.FindChild("Select0").gameObject.SetActive(false);
                                item.FindChild("Select1").gameObject.SetActive(false);
                                // 2 선택 리스트에서 삭제.
                                SelectedMobIndexList.Remove(MobAccount);
                            }
                            else
                            {
                                // 카드 선택안함(타켓)--------------------------------
                                // 레벨업 슬롯 
                                if (CheckInsertCardCount() < 6)
                                {
                                    // 최고 레벨에 이미 다다른 몬스터는 레벨업 재료로 사용할 수 없도록
                                    if (UICardLevelup.GetActive ()) {
                                        // isMaxLevel is read only while the level-up panel is
                                        // active. When the panel is inactive, the card is neither
                                        // inserted nor reported.
                                        if (!UICardLevelup.GetInst().isMaxLevel)
                                        {
                                            InsertLevelupCard(int.Parse(szMobAccount));
                                        }
                                        else
                                        {
                                            PopupManager.P.ShowPopup (EUtil.PopType.Decide,
                                                EUtil.PopupID.Levelup,
                                                LangData.Get ("Text_153"),
                                                LangData.Get ("Text_156"),
                                                delegate(bool result) {});
                                            return;
                                        }
                                    }


                                }
                                else
                                {
                                    Debug.Log("Insert Card => Max Count!!!!");
                                    PopupManager.P.ShowPopup (EUtil.PopType.Decide,
                                        EUtil.PopupID.Levelup,
                                        LangData.Get ("Text_153"),
                                        LangData.Get ("Text_157"),
                                        delegate(bool result) {});
                                    return;
                                }
                            }
                            // Stops at the first slot whose name matches, so each click acts on
                            // one slot only.
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the card to the highlight set without clearing the others, then places it in the first
    /// empty level-up slot.
    /// </summary>
    public void InsertLevelupCard(int MobAccount)
    {
        SelectCard(MobAccount, false);
        CheckLevelupSlot(true, MobAccount);
    }
    // } 레벨업 카드 선택 

    // 진화 선택 {{
    public void SelectComposeCard(string szMobAccount)
    {
        // Clicking the card already in the compose right slot reselects it and rebuilds that slot.
        // Any other card opens UIPopupInfo in material mode with the selected deck and the card's
        // team number.
        int MobAccount = int.Parse(szMobAccount);

        if (UICardCompose.GetInst().iRightCardIndex == MobAccount){
            SelectCard(MobAccount);
            SetComposeSlot(int.Parse(szMobAccount));
        }
        else {
            // OnCardClick has already confirmed that GetHero finds this id.
            var result = Managers.I.UserInfo.GetHero(int.Parse(szMobAccount));

            int deckNum = CFunc.GetUICM().SelectDeck;
            int mobNum = Managers.I.UserInfo.CheckTeamNumber(deckNum, result.MobAccountID);
            // 등급 체크.
            UIPopupInfo.SetActive(true, UIPopupInfo.InfoState.Material, UICardList.SlotState.Compose, deckNum, mobNum, result);
        }
    }

    // 레벨업 (진화) 슬롯에 카드 추가.
    public void InsertComposeCard(int MobAccount)
    {
        // Single-select highlight plus a rebuild of the compose right slot, the same pair as the
        // matching branch of SelectComposeCard.
        SelectCard(MobAccount);
        SetComposeSlot(MobAccount);
    }
    // } 진화 선택 

    // 초월 선택 {{
    public void SelectTranscendenceCard(string szMobAccount)
    {
        // Reselecting the card already in the transcendence slot rebuilds that slot. Any other
        // card must be present in a built row before its material popup opens.
        int MobAccount = int.Parse(szMobAccount);

        // 초월 슬롯의 카드랑 같은 것 선택했다면
        if (UICardTranscendence.GetInst().RightCardIndex == MobAccount)
        {
            SelectCard(MobAccount);
            SetTranscendenceSlot(MobAccount);
        }
        else if (CardPanel)
        {
            foreach (Transform child in CardPanel.transform)
            {
                if (child.gameObject.name.Contains("UIScrollView2ItemIndex"))
                {	/// 줄
                    for (int i = 0; i < 9; i++)
                    {
                        Transform itemPocket = child.transform.FindChild(string.Format("Slot{0}", i));
                        Transform item = itemPocket.GetChild(0);
                        if (item.gameObject.name.Equals(szMobAccount))
                        {
                            var result = Managers.I.UserInfo.GetHero(int.Parse(szMobAccount));
                            // 등급 체크.
                            int wayType = -1;
                            int numberType = -1;
                            // CheckSlotExistMob fills wayType and numberType through out
                            // parameters. They are passed to the popup where compose passes the
                            // deck and team numbers.
                            Managers.I.UserInfo.CheckSlotExistMob(result.MobAccountID, out wayType, out numberType);

                            UIPopupInfo.SetActive(true, UIPopupInfo.InfoState.Material, UICardList.SlotState.Transcendence, wayType, numberType, result);
                            return;
                        }
                    }
                }
            }
        }
    }

    // 초월 슬롯에 카드 추가.
    public void InsertTranscendenceCard(int MobAccount)
    {
        SelectCard(MobAccount);
        SetTranscendenceSlot(MobAccount);
    }
    // } 초월 선택 

    // 진화 선택 {{
    // 선택 & 선택 취소
    public void SelectEvolution(string szMobAccount)
    {
        // Single-select highlight only. The evolution panel receives the id when it is active.
        int MobAccount = int.Parse(szMobAccount);

        SelectCard(MobAccount); // 카드 빛나게만
        if (UICardEvolution.GetActive ()) {
            UICardEvolution.GetInst ().SettCardInfo (int.Parse (szMobAccount));
        }
    }
    // } 진화 선택 
    // } inner Method

    // Global Method {{
    // 이미 슬롯에 올라가 있는 몬스터인지 체크.
    public bool ExistLevelupSlot(string MobAccountID) {
        // Compares against the name of the first child of each level-up slot button, which
        // CheckLevelupSlot set to the MobAccountID.
        for (int i = 0; i < UICardLevelup.GetInst ().CardlevelupBtns.Length; ++i) {
            if (UICardLevelup.GetInst().CardlevelupBtns [i].transform.childCount > 0
                && MobAccountID == UICardLevelup.GetInst().CardlevelupBtns [i].transform.GetChild(0).name) {
                return true;
            }
        }
        return false;
    }

    // 레벨업 (진화) 슬롯에 카드 추가.
    public void SetComposeSlot(int MobAccountID)
    {
        // Does nothing unless the compose panel is active. The old right card is removed with
        // Destroy, which Unity defers to the end of the frame, so for that frame childCount still
        // includes it.
        if (!UICardCompose.GetActive())
            return;

        // 우측 슬롯 체크.
        int childCount = UICardCompose.GetInst().CardComposeBtn.transform.childCount;
        if (childCount > 0){
            Transform childObj = UICardCompose.GetInst().CardComposeBtn.transform.GetChild(0);
            if (childObj){
                Destroy(childObj.gameObject);
            }
        }
        // A failed lookup returns after the old card was already removed, leaving the slot empty.
        UserManager.HeroInfo cInfo = Managers.I.UserInfo.GetHero(MobAccountID);
        if (cInfo == null)
            return;
        var result = MobData.I.GetMobInfo(cInfo.MobIndex);
        if (result == null)
            return;
        
        // 슬롯에 카드 추가
        GameObject obj = Instantiate (Resources.Load ("UI/UIComposeCardMob")) as GameObject;
        obj.name = MobAccountID.ToString();

        Texture texture = Resources.Load (CFunc.SetString("Image/Mon/Mon" + result.Value.Icon), typeof(Texture)) as Texture; // result 몬스터 테이블
        obj.transform.FindChild ("img").GetComponent<UITexture>().mainTexture = texture;		///	몬스터 이미지
        obj.transform.FindChild ("p").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture (cInfo.eProperty);	///	속성 이미지

        obj.transform.FindChild ("Level").FindChild ("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_Level") + cInfo.MobLevel;

        if (cInfo.MobLevel >= EtcData.MonsterBasicMAXLevel)
            obj.transform.FindChild ("Level").FindChild ("Label").GetComponent<UILabel> ().color = Color.red;

        ///	별 추가.
        for (int i = 0; i < 7; ++i) {
            if (i < cInfo.Rating) {
                obj.transform.FindChild (i.ToString ()).gameObject.SetActive (true);
            } else {
                obj.transform.FindChild (i.ToString ()).gameObject.SetActive (false);
            }
        }

        // The panel is told about the new right card before the visual is parented into its slot.
        UICardCompose.GetInst ().SelectCardInfoRight (MobAccountID);

        obj.transform.parent = UICardCompose.GetInst().CardComposeBtn.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// BeforeChildDelete runs before the lookups, so it runs even when they fail and nothing is
    /// added. RightCardIndex is set only after both lookups succeed, and IsVisibleBtn refreshes the
    /// panel once the card is parented.
    /// </summary>
    public void SetTranscendenceSlot(int MobAccountID) {
        if (!UICardTranscendence.GetActive())
            return;

        // 선택 非 활성화버튼
        UICardTranscendence.GetInst().BeforeChildDelete();
        
        UserManager.HeroInfo cInfo = Managers.I.UserInfo.GetHero(MobAccountID);
        if (cInfo == null)
            return;
        var result = MobData.I.GetMobInfo(cInfo.MobIndex);
        if (result == null)
            return;
        
        UICardTranscendence.GetInst ().RightCardIndex = MobAccountID;

        // 슬롯에 카드 추가
        GameObject obj = Instantiate (Resources.Load ("UI/UIComposeCardMob")) as GameObject;
        obj.name = MobAccountID.ToString();

        Texture texture = Resources.Load (CFunc.SetString("Image/Mon/Mon" + result.Value.Icon), typeof(Texture)) as Texture; // result 몬스터 테이블
        obj.transform.FindChild ("img").GetComponent<UITexture>().mainTexture = texture;		///	몬스터 이미지
        obj.transform.FindChild ("p").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture (cInfo.eProperty);	///	속성 이미지

        obj.transform.FindChild ("Level").FindChild ("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_Level") + cInfo.MobLevel;
        if (cInfo.MobLevel >= EtcData.MonsterBasicMAXLevel)
            obj.transform.FindChild ("Level").FindChild ("Label").GetComponent<UILabel> ().color = Color.red;

        ///	별 추가.
        for (int i = 0; i < 7; ++i) {
            if (i < cInfo.Rating) {
                obj.transform.FindChild (i.ToString ()).gameObject.SetActive (true);
            } else {
                obj.transform.FindChild (i.ToString ()).gameObject.SetActive (false);
            }
        }

        obj.transform.parent = UICardTranscendence.GetInst().CardTranscendenceBtn.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;

        // 슬롯버튼 갱신
        UICardTranscendence.GetInst ().IsVisibleBtn ();
    }
    // } 초월 선택 

    // 레벨업 슬롯 카운트 {{
    public int CheckInsertCardCount() {
        // Counts the level-up slot buttons that hold a card. It returns 0 when the panel is
        // inactive, so SelectLevelupCard's limit of 6 is not reached then.
        int Ret = 0;
        if (!UICardLevelup.GetActive())
            return 0;

        for (int i = 0; i < UICardLevelup.GetInst().CardlevelupBtns.Length; ++i) {
            if (UICardLevelup.GetInst().CardlevelupBtns [i].transform.childCount > 0) {
                ++Ret;
            }
        }
        return Ret;
    }
    // } 레벨업 슬롯 카운트 

    // 레벨업 슬롯에 카드 배치 {{ 
    public bool CheckLevelupSlot(bool isIn, int MobAccountID) {
        // With isIn true, it places a new card object in the first empty slot and returns true. It
        // returns false when the panel is inactive, the hero or mob data is missing, or every slot
        // is full. With isIn false, it destroys the card named MobAccountID in whichever slot
        // holds it.
        if (!UICardLevelup.GetActive())
            return false;

        if (isIn) {
            UserManager.HeroInfo cInfo = Managers.I.UserInfo.GetHero (MobAccountID);
            if (cInfo == null)
                return false;

            bool bCheck = true;
            for (int i = 0; i < UICardLevelup.GetInst().CardlevelupBtns.Length; i++) {
                if(UICardLevelup.GetInst().CardlevelupBtns[i].transform.childCount <= 0) {
                    var result = MobData.I.GetMobInfo(cInfo.MobIndex);
                    if (result == null)
                        return false;

                    // 슬롯에 카드 추가
                    GameObject obj = Instantiate(Resources.Load("UI/UILevelupCardMob")) as GameObject;
                    obj.name = MobAccountID.ToString();
                    
                    Texture texture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + result.Value.Icon), typeof(Texture)) as Texture; // result 몬스터 테이블
                    obj.transform.FindChild("img").GetComponent<UITexture>().mainTexture = texture;		///	몬스터 이미지
                    obj.transform.FindChild("p").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(cInfo.eProperty);	///	속성 이미지

                    ///	별 추가.
                    for (int starIndex = 0; starIndex < 7; ++starIndex) {
                        if (starIndex < cInfo.Rating) {
                            obj.transform.FindChild(starIndex.ToString()).gameObject.SetActive(true);
                        } else {
                            obj.transform.FindChild(starIndex.ToString()).gameObject.SetActive(false);
                        }
                    }
                    
                    // Parenting comes last, after naming and star setup; from this point
                    // ExistLevelupSlot and CheckInsertCardCount see the slot as filled.
                    obj.transform.parent = UICardLevelup.GetInst().CardlevelupBtns[i].transform;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;

                    bCheck = false;
                    
                    ///	경험치 프로그래스 바 재조정.
                    UICardLevelup.GetInst().SetProgressbar(false);
                    return true;
                }
            }

            if (bCheck)
                return false;

        } else {
            for (int i = 0; i < UICardLevelup.GetInst().CardlevelupBtns.Length; ++i) {
                Transform savedCardInstance = UICardLevelup.GetInst().CardlevelupBtns[i].transform.FindChild(MobAccountID.ToString());
                if (savedCardInstance) {
                    // DestroyImmediate removes the object at once, so childCount and
                    // CheckInsertCardCount see the freed slot in the same frame.
                    Object.DestroyImmediate(savedCardInstance.gameObject);

                    ///	경험치 프로그래스 바 재조정.
                    UICardLevelup.GetInst().SetProgressbar(false);
                    return true;
                }
            }
        }
        return false;
    }
    // } 레벨업 슬롯에 카드 배치 
    // 슬롯 배치 이펙트 {{ 
    public void SelectCard(int SelectMobAccountID, bool isOneSelect = true, bool isAlreadySelectCheck = false)
    {
        // Drives highlights from SelectedMobIndexList. With isOneSelect (the default) or id -1,
        // the set is cleared, the matching slot is lit and every other slot is dimmed. With
        // isOneSelect false, other slots are left as they are, and isAlreadySelectCheck toggles
        // the matching card instead of forcing it on.
        if (SelectMobAccountID == -1 || isOneSelect) {
            ///	선택된 카드가 없을 때, 또는 여러 카드 중의 하나만 선택해야 할 경우.
            SelectedMobIndexList.Clear();
        }
        if (CardPanel)
        {
            // If no rows exist yet, LoadCard builds them first. LoadCard returns early in tutorial
            // and Evolution modes, so the loop may still find no rows.
            if (CardPanel.transform.childCount == 0) {
                LoadCard ();
            }
            // Unlike RefreshList, this treats every child of the panel as a row, so each child
            // must have Slot0 to Slot8.
            foreach (Transform child in CardPanel.transform)
            {
                ///	각 행의 주머니들.
                for (int i = 0; i < 9; i++)
                {
                    Transform itemPocket = child.transform.FindChild(string.Format("Slot{0}", i));
                    Transform item = itemPocket.GetChild(0);

                    int MobAccountID = -1;
                    // TryParse keeps a non-numeric slot name from throwing, and such slots are
                    // skipped.
                    bool isParse = int.TryParse(item.gameObject.name, out MobAccountID);
                    if (isParse) {
                        if (MobAccountID == SelectMobAccountID)
                        {
                            if (isAlreadySelectCheck)
                            {
                                if (SelectedMobIndexList.ContainsKey(MobAccountID))
                                {
                                    item.FindChild("Select0").gameObject.SetActive(false);
                                    item.FindChild("Select1").gameObject.SetActive(false);
                                    SelectedMobIndexList.Remove(MobAccountID);
                                }
                                else
                                {
                                    item.FindChild("Select0").gameObject.SetActive(true);
                                    item.FindChild("Select1").gameObject.SetActive(true);
                                    SelectedMobIndexList.Add(MobAccountID, true);
                                }
                            }
                            else
                            {
                                if (!SelectedMobIndexList.ContainsKey(MobAccountID)) {
                                    SelectedMobIndexList.Add (MobAccountID, true);
                                }
                                item.FindChild("Select0").gameObject.SetActive(true);
                                item.FindChild("Select1").gameObject.SetActive(true);
                            }

                        }
                        else
                        {
                            if (isOneSelect) {	// 하나만 선택 가능하다면
                                // 기존 선택 리스트 클리어
                                if (SelectedMobIndexList.ContainsKey(MobAccountID))
                                {
                                    SelectedMobIndexList.Remove(MobAccountID);
                                }

                                item.FindChild("Select0").gameObject.SetActive(false);
                                item.FindChild("Select1").gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
        }
    }
        
    /// <summary>
    /// Clears the selection set through SelectCard(-1) in single-select mode.
    /// </summary>
    public void ResetSelectCard() {
        SelectCard(-1);
    }
    // } 슬롯 배치 

    // 레벨 {{ 
    public void Open(UICardList.SlotState eSlotS)
    {
        // slotMode must be set before LoadCard, because both the sell/count visibility and
        // SetSort's filter read it. Outside the tutorial, the list is loaded and the main card
        // highlighted. In the tutorial, LoadTCard builds the five fixed cards.
        slotMode = eSlotS;

        if (!CFunc.GetUICM().IsCardListTutorial) {
            LoadCard();
            if (CFunc.GetUICM().SelectInfo != null)
                SelectCard(CFunc.GetUICM().SelectInfo.MobAccountID);
            else
                SelectCard(-1);
        }else {
            if (_tutorialheros == null) {
                _tutorialheros = new List<UserManager.HeroInfo> ();
            }
            LoadTCard ();
        }
    }
    // } 레벨 

    // Button Method ----------------------------------------

    public void OnBtnClick()
    {
        // Dispatches on the clicked button's object name. Re-clicking the current filter returns
        // without reloading. Otherwise the new SortSMode is stored on the UI manager, where the
        // next Start reads it, and the list is rebuilt.
        if (UIButton.current.name.Equals("allB"))//전체보기
        {
            if(CFunc.GetUICM().SortSMode == UIManager.SortSecondMode.All){
                return;
            }

            CFunc.GetUICM().SortSMode = UIManager.SortSecondMode.All;
            SortSelectButton(CFunc.GetUICM().SortSMode);
            LoadCard();
        }
        else if (UIButton.current.name.Equals("waterB"))
        {
            if(CFunc.GetUICM().SortSMode == UIManager.SortSecondMode.Water){
                return;
            }

            CFunc.GetUICM().SortSMode = UIManager.SortSecondMode.Water;
            SortSelectButton(CFunc.GetUICM().SortSMode);
            LoadCard();
        }
        else if (UIButton.current.name.Equals("fireB"))
        {
            if(CFunc.GetUICM().SortSMode == UIManager.SortSecondMode.Fire){
                return;
            }

            CFunc.GetUICM().SortSMode = UIManager.SortSecondMode.Fire;
            SortSelectButton(CFunc.GetUICM().SortSMode);
            LoadCard();
        }
        else if (UIButton.current.name.Equals("windB"))
        {
            if(CFunc.GetUICM().SortSMode == UIManager.SortSecondMode.Wind){
                return;
            }

            CFunc.GetUICM().SortSMode = UIManager.SortSecondMode.Wind;
            SortSelectButton(CFunc.GetUICM().SortSMode);
            LoadCard();
        }
        else if (UIButton.current.name.Equals("landB"))
        {
            if(CFunc.GetUICM().SortSMode == UIManager.SortSecondMode.Land){
                return;
            }

            CFunc.GetUICM().SortSMode = UIManager.SortSecondMode.Land;
            SortSelectButton(CFunc.GetUICM().SortSMode);
            LoadCard();
        }
        else if (UIButton.current.name.Equals("noneB"))
        {
            if(CFunc.GetUICM().SortSMode == UIManager.SortSecondMode.None){
                return;
            }

            CFunc.GetUICM().SortSMode = UIManager.SortSecondMode.None;
            SortSelectButton(CFunc.GetUICM().SortSMode);
            LoadCard();
        }
    }

    private void SortSelectButton(UIManager.SortSecondMode mode){
        // The button for the given mode is disabled and the others are enabled.
        categoryAllBtn.isEnabled = (mode != UIManager.SortSecondMode.All);
        categoryWaterBtn.isEnabled = (mode != UIManager.SortSecondMode.Water);
        categoryFirBtn.isEnabled = (mode != UIManager.SortSecondMode.Fire);
        categoryWindBtn.isEnabled = (mode != UIManager.SortSecondMode.Wind);
        categoryLandBtn.isEnabled = (mode != UIManager.SortSecondMode.Land);
        categoryNoneBtn.isEnabled = (mode != UIManager.SortSecondMode.None);
    }

    public void SellHeroUpdate()
    {
        {
            // Clears SelectInfo before LoadCard, so the reload adds no main card to the highlight
            // set.
            SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_BuyGoldOhoo);
            UpdateInventoryCount();
            CFunc.GetUICM().SelectInfo = null;
            LoadCard();
        }
    }

    public void AllSellBtnClick()
    {
        // itemdesc 닫기
        UIDescPopup.SetActive (false,null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);

        UISellPopup.SetActive(true);

    }

    public void AddInvenBtnClick()
    {
        // With less Ohoo than EtcData.InventoryBuyPrice, a yes/no popup offers the Ohoo shop tab.
        // Otherwise a priced confirm formats Text_1327 with capacity plus 10 (50 becomes 60), and
        // a yes sends SendAddHeroInven.
        if (SingletonMono<Managers>.I.UserInfo.Ohoo < EtcData.InventoryBuyPrice)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.YesNo,
                EUtil.PopupID.DungeonIn,
                LangData.Get("Text_48"),
                LangData.Get("Text_474"),
                delegate (bool result) {
                if (result)
                {
                    CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Ohoo;
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop,EUtil.MainUIMode.TopMenu);
                }
        });
        }
        else
        {
            string msg = string.Format(LangData.Get("Text_1327"), SingletonMono<Managers>.I.UserInfo.CurrentHeroInvenCount + 10);
            PopupManager.P.ShowPopup(EUtil.MoneyType.Ohoo, EtcData.InventoryBuyPrice, EUtil.PopupID.None, LangData.Get("Text_48"),
                  msg, delegate (bool result) {
                      if (result)
                      {
                SingletonMono<Managers>.I.Web.SendAddHeroInven();
            }
        });
        }
    }

    public void AddInvenUpdate()
    {
        // Plays the reward sound, attaches the ui_non effect at CardNum's origin, then refreshes
        // the counter.
        SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Reward_Effect);

        GameObject eff = (GameObject)GameObject.Instantiate(Resources.Load("Effect/ui_non", typeof(GameObject)));
        eff.name = "effect";
        eff.transform.parent = CardNum.transform;
        eff.transform.localScale = Vector3.one;
        eff.transform.localPosition = Vector3.zero;

        UpdateInventoryCount();
    }
    // } Method

    // Tutorial Temp {{
    public void LoadTCard() {
        // Builds the list from five fixed heroes instead of the user's heroes. Nothing is filtered
        // or sorted, and the New, team and leader badges are hidden.
        UIScrollView2 scrollView2 = CardPanel.GetComponent<UIScrollView2>();
        scrollView2.RemoveAll();

        // Cleared first so that repeated tutorial Open calls do not append a second set.
        // _tutorialheros must already exist, which Open ensures.
        _tutorialheros.Clear ();

        MobData.MobInfo? saveMobInfo;

        // 카드 아이템 만들기
        GameObject templete = Resources.Load("UI/UICardListItem") as GameObject;
        {	// 튜토리얼 전용

            // Each placeholder copies rating, leader skill, avoid, accuracy, element and cost from
            // the MobData entry for its MobIndex. .Value throws if that entry is missing.
            UserManager.HeroInfo sInfo = new UserManager.HeroInfo ();
            // The ids -1 to -5 become the slot names, and the entry at position 4 is the one
            // SelectTutorialLevelupCard places.
            sInfo.MobAccountID = -1; // 덱오브젝트 추적용
            sInfo.AccountID = -1; // 해당 몬스터에서 코드분석으로 사용하지 않음.
            sInfo.MobIndex = 500;
            saveMobInfo = MobData.I.GetMobInfo (sInfo.MobIndex);
            sInfo.Rating = saveMobInfo.Value.Rating;
            sInfo.LeaderSkillIndex = saveMobInfo.Value.LeaderSkillIndex;
            sInfo.Avoid = saveMobInfo.Value.Avoid;
            sInfo.Accuracy = saveMobInfo.Value.Accuracy;
            sInfo.eProperty = saveMobInfo.Value.eProperty;
            sInfo.totalValue = 0;
            sInfo.LeaderSkillIndex = saveMobInfo.Value.LeaderSkillIndex;
            sInfo.Cost = saveMobInfo.Value.Cost;

            _tutorialheros.Add (sInfo);

            UserManager.HeroInfo sInfo2 = new UserManager.HeroInfo ();
            sInfo2.MobAccountID = -2; // 덱오브젝트 추적용
            sInfo2.AccountID = -1; // 해당 몬스터에서 코드분석으로 사용하지 않음.
            sInfo2.MobIndex = 510;
            saveMobInfo = MobData.I.GetMobInfo (sInfo2.MobIndex);
            sInfo2.Rating = saveMobInfo.Value.Rating;
            sInfo2.LeaderSkillIndex = saveMobInfo.Value.LeaderSkillIndex;
            sInfo2.Avoid = saveMobInfo.Value.Avoid;
            sInfo2.Accuracy = saveMobInfo.Value.Accuracy;
            sInfo2.eProperty = saveMobInfo.Value.eProperty;
            sInfo2.totalValue = 0;
            sInfo2.LeaderSkillIndex = saveMobInfo.Value.LeaderSkillIndex;
            sInfo2.Cost = saveMobInfo.Value.Cost;

            _tutorialheros.Add (sInfo2);

            UserManager.HeroInfo sInfo3 = new UserManager.HeroInfo ();
            sInfo3.MobAccountID = -3; // 덱오브젝트 추적용
            sInfo3.AccountID = -1; // 해당 몬스터에서 코드분석으로 사용하지 않음.
            sInfo3.MobIndex = 517;
            saveMobInfo = MobData.I.GetMobInfo (sInfo3.MobIndex);
            sInfo3.Rating = saveMobInfo.Value.Rating;
            sInfo3.LeaderSkillIndex = saveMobInfo.Value.LeaderSkillIndex;
            sInfo3.Avoid = saveMobInfo.Value.Avoid;
            sInfo3.Accuracy = saveMobInfo.Value.Accuracy;
            sInfo3.eProperty = saveMobInfo.Value.eProperty;
            sInfo3.totalValue = 0;
            sInfo3.LeaderSkillIndex = saveMobInfo.Value.LeaderSkillIndex;
            sInfo3.Cost = saveMobInfo.Value.Cost;

            _tutorialheros.Add (sInfo3);

            UserManager.HeroInfo sInfo4 = new UserManager.HeroInfo ();
            sInfo4.MobAccountID = -4; // 덱오브젝트 추적용
            sInfo4.AccountID = -1; // 해당 몬스터에서 코드분석으로 사용하지 않음.
            sInfo4.MobIndex = 507;
            saveMobInfo = MobData.I.GetMobInfo (sInfo4.MobIndex);
            sInfo4.Rating = saveMobInfo.Value.Rating;
            sInfo4.LeaderSkillIndex = saveMobInfo.Value.LeaderSkillIndex;
            sInfo4.Avoid = saveMobInfo.Value.Avoid;
            sInfo4.Accuracy = saveMobInfo.Value.Accuracy;
            sInfo4.eProperty = saveMobInfo.Value.eProperty;
            sInfo4.totalValue = 0;
            sInfo4.LeaderSkillIndex = saveMobInfo.Value.LeaderSkillIndex;
            sInfo4.Cost = saveMobInfo.Value.Cost;

            _tutorialheros.Add (sInfo4);

            UserManager.HeroInfo sInfo5 = new UserManager.HeroInfo ();
            sInfo5.MobAccountID = -5; // 덱오브젝트 추적용
            sInfo5.AccountID = -1; // 해당 몬스터에서 코드분석으로 사용하지 않음.
            sInfo5.MobIndex = 100;
            saveMobInfo = MobData.I.GetMobInfo (sInfo5.MobIndex);
            sInfo5.Rating = saveMobInfo.Value.Rating;
            sInfo5.LeaderSkillIndex = saveMobInfo.Value.LeaderSkillIndex;
            sInfo5.Avoid = saveMobInfo.Value.Avoid;
            sInfo5.Accuracy = saveMobInfo.Value.Accuracy;
            sInfo5.eProperty = saveMobInfo.Value.eProperty;
            sInfo5.totalValue = 0;
            sInfo5.LeaderSkillIndex = saveMobInfo.Value.LeaderSkillIndex;
            sInfo5.Cost = saveMobInfo.Value.Cost;

            _tutorialheros.Add (sInfo5);
        }

        // Five rows are requested, but only positions 0 to 4 hold cards, so the first row shows
        // the five cards and every later slot is empty.
        int count = 5;
        scrollView2.Init(count, delegate (UIListItem item, int index) {

            for (int i = 0; i < 9; i++) {
                int x = index * 9 + i;

                Transform item1 = item.Target.transform.FindChild (string.Format ("Slot{0}", i));
                Transform obj = item1.GetChild (0);
                if (x < 5) {
                    UserManager.HeroInfo info = _tutorialheros [x];

                    EventDelegate evt = new EventDelegate ();
                    evt.Set (this, "OnCardClick");
                    obj.GetComponent<UIButton> ().onClick.Clear ();
                    obj.GetComponent<UIButton> ().onClick.Add (evt);

                    MobData.MobInfo minfo = MobData.I.GetMobInfo (info.MobIndex).Value;

                    Transform main = obj.transform.FindChild ("main");
                    main.gameObject.SetActive (true);

                    Texture texture = Resources.Load (CFunc.SetString("Image/Mon/Mon" + minfo.Icon), typeof(Texture)) as Texture;
                    main.FindChild ("Image").GetComponent<UITexture> ().mainTexture = texture;
                    main.FindChild ("Property").GetComponent<UISprite> ().spriteName = CFunc.GetUIMobPropertyTexture (info.eProperty);

                    main.FindChild ("Level").FindChild ("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_Level") + info.MobLevel;

                    // 빨간 글씨는 최대 레벨 체크
                    if (info.MobLevel >= EtcData.MonsterBasicMAXLevel) {
                        main.FindChild ("Level").FindChild ("Label").GetComponent<UILabel> ().color = Color.red;
                    } else {
                        main.FindChild ("Level").FindChild ("Label").GetComponent<UILabel> ().color = Color.white;
                    }
                    UILabel cost = main.FindChild ("Info1").FindChild ("Label").GetComponent<UILabel> ();
                    cost.text = info.Cost + "";

                    main.FindChild ("New").gameObject.SetActive (false);

					int Num = Managers.I.UserInfo.CheckTeamNumber(CFunc.GetUICM().SelectDeck, info.MobAccountID);
					// Tutorial cards always have their team and leader badges hidden.
					Transform equipBg = main.FindChild("EquipBg");
					if (equipBg) {
						equipBg.gameObject.SetActive(false);
					}

					bool isLeader = Managers.I.UserInfo.CheckSlotLeaderMob(CFunc.GetUICM().SelectDeck, info.MobAccountID);
                    Transform leaderBg = main.FindChild ("LeaderBg");
                    if (leaderBg) {
                        leaderBg.gameObject.SetActive (false);
                    }

                    ///	별 추가.
                    Transform star = main.FindChild ("Stars");
                    for (int starIndex = 0; starIndex < 7; ++starIndex) {
                        if (starIndex < info.Rating) {
                            star.FindChild (starIndex.ToString ()).gameObject.SetActive (true);
                        } else {
                            star.FindChild (starIndex.ToString ()).gameObject.SetActive (false);
                        }
                    }

                    obj.name = info.MobAccountID.ToString ();

                } else {
                    obj.name = (-9999).ToString (); // 카드 없을 때.
                    obj.transform.FindChild ("main").gameObject.SetActive (false);
                }
            }
        }, templete);
        
        scrollView2.ResetPosition();
        CardPanel.Refresh();
    }
    // } Tutorial Temp

    public bool Back()
    {
        // Clears the new-hero flags and closes the sort dropdown. It always returns true.
        SingletonMono<Managers>.I.UserInfo.ClearNewHero();
        SortBtn.GetComponent<UIDropDownBtn>().Close();
        return true;
    }
}
