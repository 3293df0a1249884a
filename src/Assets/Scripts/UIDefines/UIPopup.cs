/*
 * Shows one modal NGUI dialog and reports the player's choice back to PopupManager as a popup ID
 * plus a yes or no result. The static SetActive overloads open it by loading the prefab when no
 * instance exists. They then fill the title, body and button labels and pick which buttons show;
 * passing false closes it instead. The s_inst field is the shared single instance: OnEnable sets
 * it and OnDisable clears it. Button clicks and the escape key destroy the dialog and call
 * PopupManager.P.DelegateDialog with the stored popID.
 */
using UnityEngine;

public class UIPopup : MonoBehaviour
{
    static UIPopup s_inst = null;    
    /// <summary>
    /// Lazily creates the dialog. The getter never assigns s_inst itself; it relies on Unity
    /// running OnEnable inside Instantiate for an active prefab, which sets s_inst before the
    /// return. The instance is attached under the UI root, then placed at z -200 with unit scale.
    /// </summary>
    static UIPopup Inst
    {
        get
        {
            if (s_inst == null)
            {

                GameObject prefab = Instantiate(Resources.Load("UI/UIPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                prefab.name = "UIPopup";
                CFunc.UIChildAttach(prefab);
                prefab.gameObject.transform.localPosition = new Vector3(0, 0, -200.0f);
                prefab.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }

    public GameObject gDecide;
    public GameObject gYes;
    public GameObject gNo;
    public GameObject gPurchase;

    /// <summary>
    /// Set by SetActive before the first frame and read by Start, OnBtnClick and OnEscapekey to
    /// route the result.
    /// </summary>
    EUtil.PopupID popID;
    EUtil.PopType eType;

    void OnEnable()
    {
        s_inst = this;        
    }

    /// <summary>
    /// Clearing s_inst here lets the next Inst call build a fresh dialog. Effects hidden in Start
    /// are shown again whenever the dialog goes away.
    /// </summary>
    void OnDisable()
    {
        CFunc.SetUIEFfectVisible(true);
        s_inst = null;
    }

    // Use this for initialization
    void Start()
    {
        // Start runs after SetActive has returned and stored popID, so the depth choice below sees
        // the requested ID. A network error gets depth 10001 and every other popup gets 100.
        CFunc.SetUIEFfectVisible(false);
        SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);
        if (popID == EUtil.PopupID.NetworkError)
            gameObject.GetComponent<UIPanel>().depth = 10001;
        else
            gameObject.GetComponent<UIPanel>().depth = 100;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnSubmit(string sz)
    {
    }

    /// <summary>
    /// The result depends only on the clicked button's name. "decide", "yes" and "purchase" report
    /// true and "no" reports false; any other name does nothing. Destroy is deferred to the end of
    /// the frame, so the dialog still exists while DelegateDialog runs.
    /// </summary>
    public void OnBtnClick()
    {
        if (UIButton.current.name.Equals("decide"))
        {
            Destroy(this.gameObject);
            PopupManager.P.DelegateDialog(popID, true);
        }
        else if (UIButton.current.name.Equals("yes"))
        {
            Destroy(this.gameObject);
            PopupManager.P.DelegateDialog(popID, true);
        }
        else if (UIButton.current.name.Equals("no"))
        {
            Destroy(this.gameObject);
            PopupManager.P.DelegateDialog(popID, false);
        }
        else if(UIButton.current.name.Equals("purchase"))
        {
            Destroy(this.gameObject);
            PopupManager.P.DelegateDialog(popID, true);
        }
    }

    public static UIPopup GetInst()
    {
        return s_inst;
    }

    /// <summary>
    /// Returns false when no dialog exists, and otherwise the GameObject's own active flag.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null)
            return false;
        return s_inst.gameObject.activeSelf;
    }

    /// <summary>
    /// Purchase confirmation: it shows only the no and purchase buttons, with value as the price.
    /// eType is stored as YesNo, so escape reports false.
    /// </summary>
    public static void SetActive(bool bActive, EUtil.PopupID pID, EUtil.MoneyType purchase, string szTitle, string szSubject,int  value)
    {
        UIPopup tUI = null;
        if (bActive == true)
        {
            tUI = UIPopup.Inst;
            tUI.popID = pID;
            ////title
            tUI.transform.FindChild("Label1").GetComponent<UILabel>().text = szTitle;
            ////subject
            tUI.transform.FindChild("Label2").GetComponent<UILabel>().text = szSubject;
            tUI.eType = EUtil.PopType.YesNo;
            tUI.gDecide.SetActive(false);
            tUI.gYes.SetActive(false);
            tUI.gNo.SetActive(true);
            tUI.gNo.gameObject.transform.Find("Label").GetComponent<UILabel>().text = LangData.Get("Text_1130");
            tUI.gPurchase.gameObject.transform.Find("Label").GetComponent<UILabel>().text = LangData.Get("Text_1129");

            UILabel label = tUI.gPurchase.gameObject.transform.Find("Count").GetComponent<UILabel>();
            label.text = value.ToString();
            // Ohoo prices are tinted blue (RGB 34, 114, 188 out of 255); other types keep the
            // label's current colour.
            if (purchase == EUtil.MoneyType.Ohoo)
                label.color = new Color(34.0f / 255.0f, 114.0f / 255.0f, 188.0f / 255.0f);

            //숫자
            int iconNum = 0;
            // The currency icon is loaded from Image/RewardIcon/ plus this number, so DuelCoin
            // loads Image/RewardIcon/106. Money types not listed keep 0, the same icon as Gold.
            switch (purchase)
            {
                case EUtil.MoneyType.DuelCoin:
                    iconNum = 106;
                    break;
                case EUtil.MoneyType.FriendShipPoint:
                    iconNum = 103;
                    break;
                case EUtil.MoneyType.Gold:
                    iconNum = 0;
                    break;
                case EUtil.MoneyType.Ohoo:
                    iconNum = 1;
                    break;
                case EUtil.MoneyType.RaidCoin:
                    iconNum = 108;
                    break;
                case EUtil.MoneyType.Cash: //상점에서 캐시 클릭시
                    iconNum = 0; // -> 해당 국가 화폐로 변경 
                    break;
            }

            // Cash shows a currency code label instead of an icon.
            if (purchase != EUtil.MoneyType.Cash)
            {
                tUI.gPurchase.gameObject.transform.Find("Texture").gameObject.SetActive(true);
                tUI.gPurchase.gameObject.transform.Find("TextureLabel").gameObject.SetActive(false);

                Texture texture = (Resources.Load(string.Format("Image/RewardIcon/{0}",iconNum), typeof(Texture))) as Texture;
                tUI.gPurchase.gameObject.transform.Find("Texture").GetComponent<UITexture>().mainTexture = texture;
            }
            else
            {
                tUI.gPurchase.gameObject.transform.Find("Texture").gameObject.SetActive(false);
                tUI.gPurchase.gameObject.transform.Find("TextureLabel").gameObject.SetActive(true);

                // Cash details come from the shop's selected product. The code label and price
                // text are replaced only while the shop is open; otherwise the count label keeps
                // value.ToString().
                if (UIShop.GetActive() == true)
                {
                    ProductData.ProductDataInfo PdInfo = ProductData.GetProduct(UIShop.GetInst().SelectIndex).Value;
                    var marketItem = SingletonMono<Managers>.I.ShopMgr.GetMarketItem(PdInfo.Product_ID);

                    tUI.gPurchase.gameObject.transform.Find("TextureLabel").GetComponent<UILabel>().text = marketItem.MarketCurrencyCode;
                    label.text = marketItem.MarketPriceAndCurrency;
                }
            }
        }
        else
        {
            // Deactivating first runs OnDisable at once, clearing s_inst and restoring effects in
            // this frame. A later Inst call in the same frame then builds a new dialog instead of
            // reusing the one being destroyed.
            tUI = UIPopup.GetInst();
            if (tUI)
            {
                if (tUI.gameObject.activeSelf) tUI.gameObject.SetActive(false);
                Destroy(tUI.gameObject);
            }
        }
    }

    /// <summary>
    /// General dialog. Decide shows only the decide button and YesNo shows yes and no. Any other
    /// eType leaves the buttons' visibility as it was, though the purchase button is always hidden.
    /// </summary>
    public static void SetActive(bool bActive, EUtil.PopupID pID, EUtil.PopType eType, string szTitle, string szSubject, string szDecide = "OK", string szYes = "YES", string szNo = "NO")
    {
        UIPopup tUI = null;
        if (bActive == true)
        {
            tUI = UIPopup.Inst;
            tUI.popID = pID;
            tUI.eType = eType;

            tUI.gDecide.gameObject.transform.Find("Label").GetComponent<UILabel>().text = szDecide;
            tUI.gYes.gameObject.transform.Find("Label").GetComponent<UILabel>().text = szYes;
            tUI.gNo.gameObject.transform.Find("Label").GetComponent<UILabel>().text = szNo;
            tUI.gPurchase.SetActive(false);
            switch (eType)
            {
                case EUtil.PopType.Decide:
                    tUI.gDecide.SetActive(true);
                    tUI.gYes.SetActive(false);
                    tUI.gNo.SetActive(false);
                    break;
                case EUtil.PopType.YesNo:
                    tUI.gDecide.SetActive(false);
                    tUI.gYes.SetActive(true);
                    tUI.gNo.SetActive(true);
                    break;
            }
            ////title
            tUI.transform.FindChild("Label1").GetComponent<UILabel>().text = szTitle;
            ////subject
            tUI.transform.FindChild("Label2").GetComponent<UILabel>().text = szSubject;            
        }
        else
        {
            tUI = UIPopup.GetInst();
            if (tUI)
            {
                if (tUI.gameObject.activeSelf) tUI.gameObject.SetActive(false);
                Destroy(tUI.gameObject);
            }
        }
    }
    
    /// <summary>
    /// Yes/no dialog with localized button texts. It hides decide and purchase but does not change
    /// whether yes and no are active.
    /// </summary>
    public static void SetActive(bool bActive, EUtil.PopupID pID, string szTitle, string szSubject)
    {
        UIPopup tUI = null;
        if (bActive == true)
        {
            tUI = UIPopup.Inst;
            tUI.popID = pID;
            tUI.eType = EUtil.PopType.YesNo;
            ////title
            tUI.transform.FindChild("Label1").GetComponent<UILabel>().text = szTitle;
            ////subject
            tUI.transform.FindChild("Label2").GetComponent<UILabel>().text = szSubject;
            tUI.gYes.gameObject.transform.Find("Label").GetComponent<UILabel>().text = LangData.Get("Text_1129");
            tUI.gNo.gameObject.transform.Find("Label").GetComponent<UILabel>().text = LangData.Get("Text_1130");
            tUI.gDecide.SetActive(false);
            tUI.gPurchase.SetActive(false);
        }
        else
        {
            tUI = UIPopup.GetInst();
            if (tUI)
            {
                if (tUI.gameObject.activeSelf) tUI.gameObject.SetActive(false);
                Destroy(tUI.gameObject);
            }
        }
    }
    //키보드 이벤트

    public void OnEscapekey()
    {
        // Decide reports true and YesNo reports false, matching the only button each type shows.
        // Other types ignore the key and leave the dialog open.
        if (eType == EUtil.PopType.Decide)
        {
            PopupManager.P.DelegateDialog(popID, true);
            Destroy(this.gameObject);
        }
        else if (eType == EUtil.PopType.YesNo)
        {
            PopupManager.P.DelegateDialog(popID, false);
            Destroy(this.gameObject);
        }
    }
}
