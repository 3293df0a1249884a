/*
 * Drives a sequential event-banner popup that shows one banner at a time from
 * EventBannerData.BannerInfos. Start shows a loading indicator, requests the limited-product list
 * and hides the panel; SetData then clears the loading indicator and shows the banner at curIndex.
 * Each close goes through OnEscapeKey, which records an optional "don't show" choice and advances
 * to the next banner or tears the popup down. The static s_inst tracks the live instance: OnEnable
 * sets it and OnDisable clears it, and the static SetActive/Inst pair creates or destroys the
 * prefab through it.
 */
using UnityEngine;
using System;

public class UIBanner : MonoBehaviour {
    void Start() {
        CFunc.Loading(true);
        SingletonMono<Managers>.I.Web.SendLimitProductList();


        // The panel stays hidden until SetData fills it, so nothing shows while the product list
        // request is pending.
        main = transform.FindChild("main");
        main.gameObject.SetActive(false);

        // Captured once, so banners added to the list later are not counted.
        maxIndex = EventBannerData.BannerInfos.Count;
    }

    public void SetData() {
        CFunc.Loading(false);
        SetBanner(curIndex);
    }

    void SetBanner(int index) {
        // Indexes directly with curIndex, so curIndex must be less than BannerInfos.Count when
        // this runs.
        EventBannerData.BannerInfo item = EventBannerData.BannerInfos[index];

        main.gameObject.SetActive(true);
        main.FindChild("CheckBox").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_826");
        // Reset for each banner so a checked state does not carry over to the next one.
        main.FindChild("CheckBox").GetComponent<UIToggle>().value = false;

        //메인이미지
        string fileName = item.fileName + "_" + CFunc.GetLanguageSubText(CFunc.GetOption().gameOption.Language);
        Texture main01Image = Resources.Load("Data/" + fileName, typeof(Texture)) as Texture;
        main.FindChild("Texture").GetComponent<UITexture>().mainTexture = main01Image;

        // Starts at 0.9 so the tween at the end grows the panel to full size over 0.2 seconds.
        main.localScale = new Vector3(0.9f, 0.9f, 0.9f);

        //BuyNow
        Transform buytmp = main.FindChild("BuyNow");
        buytmp.gameObject.SetActive(false);
        // -1 means the banner has no product; the BuyNow block stays hidden and clicks on a BuyNow
        // link do nothing.
        curProductIndex = item.productIndex;
        if(curProductIndex != -1)
        {
            bool isShop = SingletonMono<Managers>.I.ShopMgr.isShopItem(curProductIndex);
            int buyCount = 1;

            buytmp.gameObject.SetActive(true);
            UILabel currency = buytmp.FindChild("Currency").GetComponent<UILabel>();
            UILabel price = buytmp.FindChild("Price").GetComponent<UILabel>();

            ProductData.ProductDataInfo data = ProductData.GetProduct(curProductIndex).Value;


            ProductData.ProductPriceInfo productPrice = ProductData.GetProductPrice(curProductIndex, EUtil.MarketType.PlayStore).Value;
            if (data.SaleStatus == 2)
            {            

                DateTime tmp_EndSales = Convert.ToDateTime(data.EndSales);

                // The remaining time is split into whole days and leftover hours. For example, 2
                // days 5 hours renders as Text_747 text, " : 2", Text_808 text, " 5", then
                // Text_809 text.
                TimeSpan spanNow = tmp_EndSales - SingletonMono<Managers>.I.TimeEvent.Now;
                int tmp_day = spanNow.Days;
                int tmp_hour = spanNow.Hours;
                    
               buytmp.FindChild("Limit").GetComponent<UILabel>().text = LangData.Get("Text_747") + " : " + tmp_day + LangData.Get("Text_808") + " " + tmp_hour + LangData.Get("Text_809");

            }
            else
            {
                buytmp.FindChild("Limit").GetComponent<UILabel>().text = string.Empty;
            }

            // For constraint type 30 the purchase count comes from the shop's remaining count when
            // the item is a shop item, and otherwise from ConstraintValues. For any other type
            // buyCount stays 1 and the price is always shown.
            if (data.ConstraintType == 30)
            {
                buyCount = 0;

                if (isShop)
                {
                    ShopManager.ShopItem shopData = SingletonMono<Managers>.I.ShopMgr.GetShopItem(curProductIndex);
                    buyCount = shopData.RemainBuyCount;
                }
                else
                {
                    buyCount = data.ConstraintValues;
                }
            }

            if (buyCount > 0)
            {
                //앱스토어 화폐단위 넣어주자
                var tmp_info = SingletonMono<Managers>.I.ShopMgr.GetMarketItem(data.Product_ID);
                if(tmp_info != null)
                {
                    // An empty or "NONE" currency code falls back to the word BUY.
                    if (tmp_info.MarketCurrencyCode.Equals(string.Empty) || tmp_info.MarketCurrencyCode.Equals("NONE"))
                        currency.text = "BUY";
                    else
                        currency.text = tmp_info.MarketCurrencyCode;
                }
                else
                    currency.GetComponent<UILabel>().text = "BUY";

                // With no market entry the price label is left blank while the currency shows BUY.
                price.text = tmp_info != null ? tmp_info.MarketPriceAndCurrency : string.Empty;
            }
            else
            {
                // A banner with nothing left to buy is marked "don't show" and skipped at once.
                // OnEscapeKey calls SetBanner again, so a run of sold-out banners is skipped in
                // one chain. The early return skips the sound and the pop-in tween.
                main.FindChild("CheckBox").GetComponent<UIToggle>().value = true;

                OnEscapeKey();
                return;
            }            
        }
        SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);
        TweenScale.Begin(main.gameObject, 0.2f,  new Vector3(1f, 1f, 1f));
    }

    public void Visible(bool visible) {        
        main.gameObject.SetActive(visible);
    }

    public void OnBtnClick() {
        // Dispatches on the name of the NGUI button that raised the click, so the child object
        // names must match these strings.
        if (UIButton.current.name.Equals("CloseBtn")) {
            OnEscapeKey();
        }
        else if (UIButton.current.name.Equals("Texture")) {
            EventBannerData.BannerInfo data = EventBannerData.BannerInfos[curIndex];

            if (data.linkType == EventBannerData.LinkType.Web) {
                Application.OpenURL(data.url);
            }
            else if (data.linkType == EventBannerData.LinkType.BuyNow) {
                if(curProductIndex != -1)
                {
                    SingletonMono<Managers>.I.ShopMgr.RequestBuy(curProductIndex.ToString());
                }                
            }
            else if (data.linkType == EventBannerData.LinkType.InApp) {
                Debug.Log("=== " + data.linkInAppType);
                switch (data.linkInAppType) {
                    case EventBannerData.LinkyInAppType.ChargeShop:
                        CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
                        CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                        break;
                    case EventBannerData.LinkyInAppType.OhooShop:
                        CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Ohoo;
                        CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                        break;
                    case EventBannerData.LinkyInAppType.PackageShop:
                        CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Package;
                        CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                        break;
                    case EventBannerData.LinkyInAppType.RandomBoxShop:
                        CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.RandomBox;
                        CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                        break;
                    case EventBannerData.LinkyInAppType.RaidCoinShop:
                        CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.RaidCoin;
                        CFunc.GetUICM().SetUICommand(UIManager.UICommand.SpecialShop, EUtil.MainUIMode.TopMenu);
                        break;
                    case EventBannerData.LinkyInAppType.DuelCoinShop:
                        CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.DuelCoin;
                        CFunc.GetUICM().SetUICommand(UIManager.UICommand.SpecialShop, EUtil.MainUIMode.TopMenu);
                        break;
                    case EventBannerData.LinkyInAppType.FunctionShop:
                        CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Function;
                        CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                        break;
                }

                // Only in-app links hide the panel. The index is not advanced, so the current
                // banner is not marked as seen here.
                Visible(false);            
            }
        }
    }
	
	public void OnEscapeKey() {
        // Reads the toggle before advancing, so the "don't show" entry uses the banner that was
        // just closed.
        if (main.FindChild("CheckBox").GetComponent<UIToggle>().value) {
            EventBannerData.SetDontShowList(EventBannerData.BannerInfos[curIndex].index);
        }

		curIndex++;
		// Once the last banner is passed the popup destroys itself, and the daily event popup
		// opens only if RecvDailyEventGift is set.
		if (curIndex == maxIndex) {
			SetActive(false);

			if (SingletonMono<Managers>.I.UserInfo.RecvDailyEventGift) {
				UIEventPopup.SetActive(true, UIEventPopup.NoticeEventType.Daily);
			}
		}
		else {
			SetBanner(curIndex);
		}
	}

	private static UIBanner s_inst;

	private int curIndex;
	private int maxIndex;

	/// <summary>
	/// Holds the product of the banner currently shown and is overwritten by each SetBanner call.
	/// </summary>
	private int curProductIndex = -1;

	public static bool GetActive() {
		if (s_inst == null)
			return false;

		return s_inst.gameObject.activeSelf;
	}

	public static void SetActive(bool bActive) {
        UIBanner acActive = null;

        if (bActive)
        {
            acActive = UIBanner.Inst;
		}
		else {
            acActive = s_inst;
            // Deactivating first triggers OnDisable, which clears s_inst immediately, because
            // Destroy only takes effect later in the frame.
            if (acActive)
            {
                if (acActive.gameObject.activeSelf)
                {
                    acActive.gameObject.SetActive(false);
                }
                Destroy(acActive.gameObject);
            }
		}
	}

	private static UIBanner Inst {
		get {
			if (s_inst == null) {
				// Instantiating the active prefab runs OnEnable, which assigns s_inst, so the
				// getter returns the new instance without setting it here.
				GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIBanner", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				go.name = "UIBanner";
				CFunc.UIChildAttach(go);

				go.gameObject.transform.localPosition = new Vector3(0, 0, 0);
				go.gameObject.transform.localScale = Vector3.one;
			}

			return s_inst;
		}
	}

	public static UIBanner GetInst() {
		return s_inst;
	}

	void OnEnable() {
		s_inst = this;
    }

    void OnDisable()
    {        
		// Clearing the reference whenever the object is disabled means GetActive and GetInst
		// return false and null after a hide as well as after a destroy.
		s_inst = null;
	}

	private Transform main;

	void Update() {
	}
}
