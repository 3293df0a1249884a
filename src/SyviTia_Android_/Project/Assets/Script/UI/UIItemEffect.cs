/*
 * Shows a popup after the player receives an item, either as one item's stat panel or as a
 * random-box card pick. SetActive(true) builds the popup through Inst and copies the item index,
 * effect type and random-box flag onto it before Start runs. Start then either fills the info
 * panel through InitData or shows the open button. EndAni and PlusNum later reveal the confirm
 * button. OnBtnClick and OnEscapeKey run the same close path: they remove the effect objects,
 * switch to another menu or play the next random box, and then destroy the popup.
 */
using UnityEngine;

public class UIItemEffect : MonoBehaviour {

    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so it only refers to an instance that is currently
    /// enabled.
    /// </summary>
    static private UIItemEffect s_inst = null;
    public Transform conBtn = null;
    public Transform openBtn = null;
    public Transform info = null;
    /// <summary>
    /// These three fields are written by SetActive right after instantiation and are read later by
    /// Start and the close handlers.
    /// </summary>
    bool IsRandomBox = false;
    int itemIndex = -1;
    EUtil.RandomBoxEffectType e;
    /// <summary>
    /// Running total fed by PlusNum; the open button is swapped for the confirm button when it
    /// reaches 5.
    /// </summary>
    int Num = 0;

    /// <summary>
    /// Creates the prefab when no instance is enabled. It returns s_inst because the new object's
    /// OnEnable assigns it during Instantiate; if the prefab were saved inactive, this would return
    /// null.
    /// </summary>
    static private UIItemEffect Inst {
        get {
            if (s_inst == null) {
                GameObject uiItemEffectObject = (GameObject)Instantiate(Resources.Load("UI/UIItemEffect", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                uiItemEffectObject.name = "UIItemEffect";
                CFunc.UIChildAttach(uiItemEffectObject);
                // Set after UIChildAttach so the position and scale are relative to the new
                // parent.
                uiItemEffectObject.gameObject.transform.localPosition = new Vector3(0f, 0f, -200f);
                uiItemEffectObject.gameObject.transform.localScale = Vector3.one;
            }

            return s_inst;
        }
    }

    void OnEnable() {
        s_inst = this;
    }

    void OnDisable() {
        s_inst = null;
    }

    static public UIItemEffect GetInst() {
        return s_inst;
    }

    /// <summary>
    /// Returns false when no instance exists, so callers need no null check.
    /// </summary>
    static public bool GetActive() {
        if (s_inst == null) return false;
        return s_inst.gameObject.activeSelf;
    }

    // Use this for initialization
    void Start () {
        // The confirm button stays hidden until EndAni or PlusNum shows it.
        conBtn.gameObject.SetActive(false);
        conBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_48");
        openBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_981");
        // Start runs after SetActive has returned, so IsRandomBox and itemIndex already hold the
        // caller's values here.
        if(IsRandomBox == false) {
            openBtn.gameObject.SetActive(false);
            InitData();
        }
        else {
            info.gameObject.SetActive(false);
            openBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the info panel for the item at itemIndex in the user's inventory: name, image, rating
    /// star and up to five stat labels named "0" to "4".
    /// </summary>
    void InitData() {
        Item item = Managers.I.UserInfo.GetItem(itemIndex);
        EUtil.ItemRating rating = item.Rating;
        info.FindChild("Name").GetComponent<UILabel>().text = LangData.Get(item.Name);
        // item image
        Texture sticker = Resources.Load(CFunc.SetString("Image/Item/" + item.Index + "_0"), typeof(Texture)) as Texture;
        info.FindChild("Image").GetComponent<UITexture>().mainTexture = sticker;
        // star
        UISprite sprStar = info.FindChild("Star").GetComponent<UISprite>();
        sprStar.spriteName = CFunc.GetRatingSpriteName(rating); sprStar.MakePixelPerfect();

        string itemAbility = string.Empty;

        // init
        for (int i=0; i<5; i++)
            info.FindChild(i.ToString()).GetComponent<UILabel>().text = string.Empty;

        // item stat
        for (int i=0; i<item.AbilitySets.Count; i++)
        {
            info.FindChild(i.ToString()).gameObject.SetActive(true);
            itemAbility = CFunc.ItemRateColor(item.AbilitySets[i].Rarity);
            // PercentInc values and the five accuracy, avoid and critical stats get a "%" suffix,
            // so an AddValue of 5 shows as "+5%". Any other value shows as "+5".
            if (item.AbilitySets[i].AddType == EUtil.ItemAddType.PercentInc ||
                item.AbilitySets[i].StatCategory == EUtil.ItemAbility.Accuracy ||
                item.AbilitySets[i].StatCategory == EUtil.ItemAbility.Avoid ||
                item.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriDamage ||
                item.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriPercent ||
                item.AbilitySets[i].StatCategory == EUtil.ItemAbility.CriResist)
            {
                info.FindChild(i.ToString()).GetComponent<UILabel>().text = string.Format("{0}{1} +{2}%", itemAbility, CFunc.GetItemAbility(item.AbilitySets[i].StatCategory), item.AbilitySets[i].AddValue);
            }
            else
            {
                info.FindChild(i.ToString()).GetComponent<UILabel>().text = string.Format("{0}{1} +{2}", itemAbility, CFunc.GetItemAbility(item.AbilitySets[i].StatCategory), item.AbilitySets[i].AddValue);
            }
        }

        // Passive sets always start at label "2", whatever the number of active sets, so the first
        // passive set goes to label "2".
        for (int i=0; i<item.PassiveAbilitySets.Count; i++)
        {
            info.FindChild((i+2).ToString()).gameObject.SetActive(true);
            itemAbility = CFunc.ItemRateColor(item.PassiveAbilitySets[i].Rarity);
            if (item.PassiveAbilitySets[i].AddType == EUtil.ItemAddType.PercentInc ||
                item.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.Accuracy ||
                item.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.Avoid ||
                item.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriDamage ||
                item.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriPercent ||
                item.PassiveAbilitySets[i].StatCategory == EUtil.ItemAbility.CriResist)
            {
                info.FindChild((i + 2).ToString()).GetComponent<UILabel>().text = string.Format("{0}{1} +{2}%", itemAbility, CFunc.GetItemAbility(item.PassiveAbilitySets[i].StatCategory), item.PassiveAbilitySets[i].AddValue);
            }
            else
            {
                info.FindChild((i + 2).ToString()).GetComponent<UILabel>().text = string.Format("{0}{1} +{2}", itemAbility, CFunc.GetItemAbility(item.PassiveAbilitySets[i].StatCategory), item.PassiveAbilitySets[i].AddValue);
            }
        }
        info.FindChild("Bg0").GetComponent<UISprite>().spriteName = "item_box";
    }

    // Update is called once per frame
    void Update () {
        
    }

    #region public function

    /// <summary>
    /// In random-box mode the confirm button comes from PlusNum instead.
    /// </summary>
    public void EndAni() {
        if(IsRandomBox == false)
            conBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Adds i to Num and returns the new total. The buttons swap only when the total equals 5
    /// exactly; for example, five calls of PlusNum(1) swap them on the fifth call.
    /// </summary>
    public int PlusNum(int i) {
        Num += i;
        if(Num == 5) {
            openBtn.gameObject.SetActive(false);
            conBtn.gameObject.SetActive(true);
        }
        return Num;
    }

    /// <summary>
    /// With bActive true, this creates or reuses the instance and passes in the parameters. With
    /// bActive false, it removes the current instance if one exists, and the other parameters are
    /// ignored.
    /// </summary>
    static public void SetActive(bool bActive, bool IsRandomBox, int itemIndex, EUtil.RandomBoxEffectType e) {
        UIItemEffect uiItemEffect = null;
        if (bActive) {
            uiItemEffect = UIItemEffect.Inst;
            uiItemEffect.itemIndex = itemIndex;
            uiItemEffect.e = e;
            uiItemEffect.IsRandomBox = IsRandomBox;
        } else {
            uiItemEffect = s_inst;
            if (uiItemEffect) {
                // Deactivating first makes OnDisable clear s_inst at once, because Destroy only
                // takes effect at the end of the frame.
                if (uiItemEffect.gameObject.activeSelf)
                    uiItemEffect.gameObject.SetActive(false);
                Destroy(uiItemEffect.gameObject);
            }
        }
    }

    /// <summary>
    /// Dispatches on the name of the clicked NGUI button: "conformBtn" closes the popup, "openBtn"
    /// reveals the cards, and "replay" does nothing.
    /// </summary>
    public void OnBtnClick() {
        if (UIButton.current.gameObject.name.Equals("conformBtn")) {
            if (IsRandomBox == false) {
                // Single-item close: Shop effects return to the special shop, and every other
                // effect type opens mailbox tab 1.
                CFunc.GetUICM().backButton.SetActive(true);
                if (e == EUtil.RandomBoxEffectType.Shop) {
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.SpecialShop, EUtil.MainUIMode.TopMenu);
                }
                else {
                    CFunc.GetUICM().SelectPostBoxTab = 1;
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.MailBox, EUtil.MainUIMode.TopMenu);
                }
                GameObject stickerEffect = GameObject.Find("StickerEffect");
                if (stickerEffect != null)
                    Destroy(stickerEffect);
            }
            else {
                // Random-box close removes the card objects: "scap_st5" and "scap_op1" to
                // "scap_op5".
                GameObject obj = GameObject.Find("scap_st5");
                if (obj != null)
                    Destroy(obj);
                for (int i = 1; i <= 5; i++) {
                    GameObject obj1 = GameObject.Find("scap_op" + i);
                    if (obj1 != null)
                        Destroy(obj1);
                }
                GameObject stickerEffect = GameObject.Find("StickerEffect");
                if (stickerEffect != null)
                    Destroy(stickerEffect);

                if (e == EUtil.RandomBoxEffectType.Shop) {
                    // After a Shop random box, another round plays until the play count reaches
                    // the max. At that point both counters reset to 0 and the shop opens on its
                    // random-box tab. For example, with a max of 3 and a count of 3, the shop
                    // opens.
                    if (Managers.I.EffectMgr.RandomBoxPlayCount >= Managers.I.EffectMgr.RandomBoxMaxCount) {
                        CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.RandomBox;
                        CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                        Managers.I.EffectMgr.RandomBoxPlayCount = 0;
                        Managers.I.EffectMgr.RandomBoxMaxCount = 0;
                        CFunc.GetUICM().backButton.SetActive(true);
                    }
                    else
                        Managers.I.EffectMgr.RandomBoxPlay();
                } else {
                    CFunc.GetUICM().SelectPostBoxTab = 1;
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.MailBox, EUtil.MainUIMode.TopMenu);
                    CFunc.GetUICM().backButton.SetActive(true);
                }
            }
            // Removing the popup also clears s_inst through OnDisable.
            Destroy(gameObject);
        }
        else if (UIButton.current.gameObject.name.Equals("openBtn")) {
            GameObject obj = GameObject.Find("scap_st5");
            // Calls SetCard on each PickEvent under "scap_st5", which is expected to exist while
            // the open button is showing.
            PickEvent[] pickEvent = obj.GetComponentsInChildren<PickEvent>();
            foreach (PickEvent p in pickEvent) {
                p.SetCard();
            }
        }
        else if (UIButton.current.gameObject.name.Equals("replay")) {
            // The replay button is handled elsewhere and takes no action here.
            return;
        }
    }

    /// <summary>
    /// The back key follows the visible button. When confirm is showing, it runs the same close as
    /// a confirm click; when open is showing, it reveals the cards. When neither is showing, for
    /// example during the animation, it does nothing.
    /// </summary>
    public void OnEscapeKey() {
        if (conBtn.gameObject.activeSelf) {
            if (IsRandomBox == false) {
                CFunc.GetUICM().backButton.SetActive(true);
                if (e == EUtil.RandomBoxEffectType.Shop) {
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.SpecialShop, EUtil.MainUIMode.TopMenu);
                }
                else {
                    CFunc.GetUICM().SelectPostBoxTab = 1;
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.MailBox, EUtil.MainUIMode.TopMenu);
                }
                GameObject stickerEffect = GameObject.Find("StickerEffect");
                if (stickerEffect != null)
                    Destroy(stickerEffect);
            }
            else {
                GameObject obj = GameObject.Find("scap_st5");
                if (obj != null)
                    Destroy(obj);
                for (int i = 1; i <= 5; i++) {
                    GameObject obj1 = GameObject.Find("scap_op" + i);
                    if (obj1 != null)
                        Destroy(obj1);
                }
                GameObject stickerEffect = GameObject.Find("StickerEffect");
                if (stickerEffect != null)
                    Destroy(stickerEffect);

                if (e == EUtil.RandomBoxEffectType.Shop) {
                    // Same play-count check and counter reset as the confirm path.
                    if (Managers.I.EffectMgr.RandomBoxPlayCount >= Managers.I.EffectMgr.RandomBoxMaxCount) {
                        CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.RandomBox;
                        CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                        Managers.I.EffectMgr.RandomBoxPlayCount = 0;
                        Managers.I.EffectMgr.RandomBoxMaxCount = 0;
                        CFunc.GetUICM().backButton.SetActive(true);
                    }
                    else
                        Managers.I.EffectMgr.RandomBoxPlay();
                }
                else {
                    CFunc.GetUICM().SelectPostBoxTab = 1;
                    CFunc.GetUICM().SetUICommand(UIManager.UICommand.MailBox, EUtil.MainUIMode.TopMenu);
                    CFunc.GetUICM().backButton.SetActive(true);
                }
            }
            Destroy(gameObject);
        }
        else if (openBtn.gameObject.activeSelf) {
            // Same card reveal as a click on the open button.
            GameObject obj = GameObject.Find("scap_st5");
            PickEvent[] pickEvent = obj.GetComponentsInChildren<PickEvent>();
            foreach (PickEvent p in pickEvent) {
                p.SetCard();
            }
        }
    }
    #endregion
}
