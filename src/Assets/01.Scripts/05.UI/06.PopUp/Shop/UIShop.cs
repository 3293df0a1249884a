/*
 * Runs a shop popup in NGUI as a single scene instance. The popup is created from the "UI/UIShop"
 * resource on demand and destroyed when it is closed. For the selected tab it builds one row per
 * product-sheet entry, working through the entries over several frames. Prices, purchase limits
 * and free-item timers on each row come from ProductData and the ShopManager state. A one-second
 * repeating tick counts down the shared ShopItems timers and refreshes the affected rows. Each
 * row's GameObject is named with its product index, and that name is how click handlers,
 * DataUpdate, UpdateTimeString and CheckGrid find a row again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIShop : MonoBehaviour 
{
	#region public 선언부 // public

    /// <summary>
    /// The current live instance. OnEnable sets it and OnDestroy clears it, and every static
    /// accessor reads it.
    /// </summary>
    static UIShop s_inst = null;
    static System.Action<bool> bco;

    /// <summary>
    /// Parent transform that holds the "Label" used for the empty-tab message and the "ScrollView"
    /// panel, which contains the "Grid".
    /// </summary>
    public Transform tTop;
    /// <summary>
    /// OnBtnClick matches tab buttons by GameObject name ("Tab2" to "Tab6"), so renaming these
    /// objects in the prefab breaks tab switching. The mapping is Tab2 Package, Tab3 RandomBox,
    /// Tab4 Charge, Tab5 Ohoo, Tab6 Function.
    /// </summary>
    public UIButton Tab2;
    public UIButton Tab3;
    public UIButton Tab4;
    public UIButton Tab5;
    public UIButton Tab6;

    public bool IsWebLoaded
    {
        get { return _isWebLoaded; }
    }

    /// <summary>
    /// 선택된 아이템의 index(상품시트)
    /// </summary>
    public int SelectIndex { get { return _SelectIndex; } }
	#endregion 

	#region protected 선언부 // protected
	#endregion
 
	#region private 선언부 // private    
    /// <summary>
    /// Tab whose products are listed. SetActive stores it before Start runs, and SetData applies it
    /// later.
    /// </summary>
    private EUtil.ShopTab _tab = EUtil.ShopTab.Package;
    /// <summary>
    /// Assigned only in Start, so ChangeTab, SetData and SetScrollView must not run before Start.
    /// </summary>
    private UIPanel scrollView;
    private UIGrid grid;
    private bool _isWebLoaded = false;
    private int _SelectIndex = 0;
    /// <summary>
    /// Creates the popup the first time it is needed. The getter depends on the new copy's OnEnable
    /// running during Instantiate and setting s_inst, so the prefab has to be saved active or this
    /// returns null.
    /// </summary>
    static private UIShop Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject goUI = Instantiate(Resources.Load("UI/UIShop", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                goUI.name = "UIShop";
                CFunc.UIChildAttach(goUI);
                goUI.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                goUI.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }

    /// <summary>
    /// Local positions for a row's product image. SetItem picks vPosTwo for product types 1001 and
    /// 1003 and vPosOne for every other type.
    /// </summary>
    private Vector3 vPosOne = new Vector3(-167, -12, 0);
    private Vector3 vPosTwo = new Vector3(-129, -1, 0);
    #endregion
	#region Useful Callback function // 자주 사용하는 콜백함수

	void OnEnable()
	{
        s_inst = this;
        // Calls OnUpdateTime by name after 1 second and then every second. This is the only shown
        // place where the ShopItems timers are counted down.
        InvokeRepeating("OnUpdateTime", 1, 1);
    }


    void OnDisable()
    {
        // Stops the countdown, so this class does not advance the timers while the popup is
        // hidden. It also restores the top bar to the same flag pattern that the Package tab uses.
        CancelInvoke("OnUpdateTime");
        CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true, true, true, false, false, false);
    }

    void OnDestroy()
    {
        // Clears the static reference only if it still points here, so a newer instance that is
        // already registered keeps its slot.
        if (s_inst == this)
            s_inst = null;
    }

    public static bool GetActive()
    {
        if (s_inst == null)
            return false;
        // Reports activeSelf, so after SetActive(false) this already returns false even though
        // Destroy only removes the object at the end of the frame.
        return s_inst.gameObject.activeSelf;
    }

    /// <summary>
    /// Only hides or shows the existing instance, keeping its rows and state. It never creates one,
    /// so the call does nothing when no shop exists.
    /// </summary>
    public static void ActiveEnable(bool b)
    {
        if(s_inst == null)
        {
            return;
        }
        UIShop.s_inst.gameObject.SetActive(b);
    }

    /// <summary>
    /// Opening goes through Inst, which creates the popup if needed, then activates it and records
    /// the tab. The tab is only recorded here; the list is drawn later, when SetData calls
    /// ChangeTab. Closing deactivates first, so OnDisable stops the tick and resets the top bar,
    /// and then destroys the object.
    /// </summary>
    public static void SetActive(bool bActive, EUtil.ShopTab tab)
    {
        UIShop go = null;
        if (bActive)
        {
            go = UIShop.Inst;
            go.gameObject.SetActive(true);
            go._tab = tab;
        }
        else
        {
            go = UIShop.s_inst;
            if (go)
            {
                if (go.gameObject.activeSelf)
                {
                    go.gameObject.SetActive(false);
                }
                Destroy(go.gameObject);
            }
        }
    }

    public static UIShop GetInst()
    {
        return UIShop.s_inst;
    }

    void Start () 
	{
        // Clears the empty-tab message so it does not show while the first list is still loading.
        tTop.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
        scrollView = tTop.FindChild("ScrollView").GetComponent<UIPanel>();
        grid = scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();

        // 현재 로딩이 돌고 있다면 새로 읽기 불가.
        CFunc.Loading(true);
        // Asks the web layer for the product list after turning on the loading indicator. The rows
        // are not built here; they appear once SetData is called.
        SingletonMono<Managers>.I.Web.SendLimitProductList();

        InitString();
    }

    public void SetData()
    {
        // Draws the stored tab first, then refreshes the "New" marks on every tab button.
        ChangeTab(_tab);
        SetNewMark();
    }


    // Update is called once per frame
    void Update () 
	{

    }
    #endregion

    #region Custom Function // 사용자 구현 함수
    void InitString()
    {
        // Tab captions come from LangData keys, so changing the text means editing the language
        // sheet.
        Tab2.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1147");
        Tab3.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_861");
        Tab4.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1150");
        Tab5.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1109");
        Tab6.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1152");
    }
    
    public void OnBtnClick()
    {
        // UIButton.current is the button NGUI is dispatching a click for, so this handler only
        // works when it is wired to the tab buttons' onClick.
        if (UIButton.current.gameObject.name.Equals("Tab2"))
        {
            ChangeTab(EUtil.ShopTab.Package);
        }
        else if (UIButton.current.gameObject.name.Equals("Tab3"))
        {
            ChangeTab(EUtil.ShopTab.RandomBox);
        }
        else if (UIButton.current.gameObject.name.Equals("Tab4"))
        {
            ChangeTab(EUtil.ShopTab.Charge);
        }
        else if (UIButton.current.gameObject.name.Equals("Tab5"))
        {
            ChangeTab(EUtil.ShopTab.Ohoo);
        }
        else if(UIButton.current.gameObject.name.Equals("Tab6"))
        {
            ChangeTab(EUtil.ShopTab.Function);
        }
    }

    void ChangeTab(EUtil.ShopTab tab)
    {
        this._tab = tab;
        // The active tab's button is disabled so it looks selected and cannot be clicked again;
        // every other tab button stays enabled.
        Tab2.isEnabled = (tab == EUtil.ShopTab.Package ? false : true);
        Tab3.isEnabled = (tab == EUtil.ShopTab.RandomBox ? false : true);
        Tab4.isEnabled = (tab == EUtil.ShopTab.Charge ? false : true);
        Tab5.isEnabled = (tab == EUtil.ShopTab.Ohoo ? false : true);
        Tab6.isEnabled = (tab == EUtil.ShopTab.Function ? false : true);
        // Each tab sets its own six-flag visibility pattern on the HUD top bar. Package, Ohoo and
        // Function share the pattern that OnDisable also restores.
        switch(tab)
        {
            case EUtil.ShopTab.Package:
                CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true, true, true, false, false, false);
                break;
            case EUtil.ShopTab.RandomBox:
                CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true, true, false, false, false, true);
                break;
            case EUtil.ShopTab.Charge:
                CFunc.GetHUDC().TopInfos.SetVisibleTopValue(false, true, true, false, false, true);
                break;
            case EUtil.ShopTab.Ohoo:
                CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true, true, true, false, false, false);
                break;
            case EUtil.ShopTab.Function:
                CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true, true, true, false, false, false);
                break;
        }
        // Rebuilding the list runs as a coroutine, so rows appear over several frames rather than
        // all at once.
        StartCoroutine(SetScrollView());
    }

    /// <summary>
    /// Rebuilds the price and limit area of the one row whose name equals index. Rows from other
    /// tabs are not in the grid, so for them only the tab marks refresh. index must be a product
    /// known to ProductData, because GetProduct(index).Value is read without a HasValue check.
    /// </summary>
    public void DataUpdate(int index)
    {
        if (grid)
        {
            foreach (Transform cTrans in grid.transform)
            {
                if (cTrans.gameObject.name.Equals(index.ToString()))
                {
                    bool isData = false;
                    ProductData.ProductDataInfo pInfo = ProductData.GetProduct(index).Value;
                    isData = SingletonMono<Managers>.I.ShopMgr.isShopItem(pInfo.ProductIndex);
                    ShopManager.ShopItem items = SingletonMono<Managers>.I.ShopMgr.GetShopItem(pInfo.ProductIndex);
                    UpdateData(isData, cTrans.gameObject, pInfo);
                }
            }
        }
        // Runs even when the grid is missing or no row matched, so the tab "New" badges always
        // follow the latest ShopManager state.
        SetNewMark();
    }

    public void SetNewMark()
    {
        // The Package tab never shows a badge. The other four show one when ShopManager reports a
        // free product in that category.
        Tab2.transform.FindChild("New").gameObject.SetActive(false);
        Tab3.transform.FindChild("New").gameObject.SetActive(SingletonMono<Managers>.I.ShopMgr.IsHaveFreeProduct(EUtil.ShopTab.RandomBox));
        Tab4.transform.FindChild("New").gameObject.SetActive(SingletonMono<Managers>.I.ShopMgr.IsHaveFreeProduct(EUtil.ShopTab.Charge));
        Tab5.transform.FindChild("New").gameObject.SetActive(SingletonMono<Managers>.I.ShopMgr.IsHaveFreeProduct(EUtil.ShopTab.Ohoo));
        Tab6.transform.FindChild("New").gameObject.SetActive(SingletonMono<Managers>.I.ShopMgr.IsHaveFreeProduct(EUtil.ShopTab.Function));
    }

    IEnumerator SetScrollView()
    {
        for (int i = grid.transform.childCount - 1; i >= 0; i--)
        {
            // DestroyImmediate is needed here. Destroy is deferred to the end of the frame, so old
            // rows would still be children: CheckGrid would then skip their product indexes, and
            // Reposition would lay out stale rows.
            GameObject.DestroyImmediate(grid.transform.GetChild(i).gameObject);
        }
        int itotalCnt = 0;
        // 소팅 후 Product Sheet 정보로 출력
        for(int i = 0; i < ProductData.ProductDataInfos.Count; i++)
        {
	        // Rows follow the order of ProductData.ProductDataInfos, which the Korean comment
	        // above says is already sorted.
	        ProductData.ProductDataInfo pInfo = ProductData.ProductDataInfos[i];
            // 현재 상점 종류인지 확인
            // 판매중인지 확인
            // 중복된 것이 있는지 확인(삭제)
            if (pInfo.ShopCategory == this._tab && pInfo.SaleStatus > 0 && CheckGrid(pInfo.ProductIndex.ToString()))
            {
                // A row is added only when its category equals the current tab, its SaleStatus is
                // positive, and no row with the same index exists yet. The grid and scroll view
                // are then re-laid out and the coroutine waits 0.05 s. For example, 10 matching
                // products take about 0.5 s to fill in.
                SetItem(grid, pInfo);
                grid.Reposition();
                scrollView.GetComponent<UIScrollView>().ResetPosition();
                scrollView.Refresh();
                yield return new WaitForSeconds(0.05f);
                itotalCnt++;
            }
        }
        // 탭 그리드에 아이템이 하나도 없을 경우 "상품이 없습니다" 문구 출력
        if (itotalCnt == 0)
        {
            // If nothing matched, the top label shows the "no products" text; otherwise it is
            // cleared.
            tTop.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1153");
        }
        else
        {
            tTop.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
        }
    }

    /// <summary>
    /// Returns true when no grid child has this name. That means a product index not yet listed, so
    /// a sheet entry repeated under the same index appears only once.
    /// </summary>
    bool CheckGrid(string name)
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            if (grid.transform.GetChild(i).gameObject.name.Equals(name))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Called once per second while the shop is enabled. It walks the shared ShopManager.ShopItems
    /// list and handles two counters per item. For each counter, a positive value counts down, zero
    /// means idle, and a negative value signals a reset that still has to be shown.
    /// </summary>
    void OnUpdateTime()
    {
        for(int i = 0; i<SingletonMono<Managers>.I.ShopMgr.ShopItems.Count; i++)
        {
            // 2. 무료상품을 구매했을 때. 리셋 비쥬얼 변화.
            #region 무료상품 리셋타임
            if (SingletonMono<Managers>.I.ShopMgr.ShopItems[i].FreeRemainTime > 0)
            {
                // Counting down from 3 shows 2, 1 and 0 on successive ticks. At 0 neither branch
                // runs again until another value is written.
                SingletonMono<Managers>.I.ShopMgr.ShopItems[i].FreeRemainTime--;

                // 값 리셋이 되기 전까지 인디케이터 시간 업데이트
                UpdateTimeString(SingletonMono<Managers>.I.ShopMgr.ShopItems[i].Index, SingletonMono<Managers>.I.ShopMgr.ShopItems[i].FreeRemainTime);
            }
                // 값이 리셋 되면 시간은 0 으로 유지되는데 -1 로 변경하여 조건을 수행한다.
            else if (SingletonMono<Managers>.I.ShopMgr.ShopItems[i].FreeRemainTime < 0)
            {
                // 리셋되면 다시 0 으로 바꾼다.
                SingletonMono<Managers>.I.ShopMgr.ShopItems[i].FreeRemainTime = 0;
                // The counter is set to 0 before DataUpdate. UpdateData treats 0 and negative
                // alike for free items, so the row still shows the free state. DuelCoin and
                // RaidCoin products are skipped because this shop's tabs never list them.
                System.Nullable<ProductData.ProductDataInfo> pInfo = ProductData.GetProduct(SingletonMono<Managers>.I.ShopMgr.ShopItems[i].Index);
                if (pInfo.HasValue && pInfo.Value.ShopCategory != EUtil.ShopTab.DuelCoin && pInfo.Value.ShopCategory != EUtil.ShopTab.RaidCoin)
                    DataUpdate(SingletonMono<Managers>.I.ShopMgr.ShopItems[i].Index);
            }
            #endregion
            #region 제한action 리셋타임
            // Second counter, for purchase-limit resets. It counts down silently, with no label
            // update per second.
            if (SingletonMono<Managers>.I.ShopMgr.ShopItems[i].ResetRemainTime > 0)
            {
                SingletonMono<Managers>.I.ShopMgr.ShopItems[i].ResetRemainTime--;
            }
            else if(SingletonMono<Managers>.I.ShopMgr.ShopItems[i].ResetRemainTime < 0)
            {
                // DataUpdate runs before the counter is set back to 0 on purpose. UpdateData
                // re-enables type-70 buttons and restores the full type-10 count only while
                // ResetRemainTime is still negative, so reversing the order would leave the row
                // showing the old limit.
                System.Nullable<ProductData.ProductDataInfo> pInfo = ProductData.GetProduct(SingletonMono<Managers>.I.ShopMgr.ShopItems[i].Index);
                if (pInfo.HasValue && pInfo.Value.ShopCategory != EUtil.ShopTab.DuelCoin && pInfo.Value.ShopCategory != EUtil.ShopTab.RaidCoin)
                    DataUpdate(SingletonMono<Managers>.I.ShopMgr.ShopItems[i].Index);
                SingletonMono<Managers>.I.ShopMgr.ShopItems[i].ResetRemainTime = 0;
            }
            #endregion
        }
    }
    
    /// <summary>
    /// Shows the "t" timer block on the row named index, with a yellow remaining-time text built
    /// from Sec by CFunc.SecToFullTime. The sprite is only reassigned when it differs, which avoids
    /// redundant NGUI updates on every tick.
    /// </summary>
    void UpdateTimeString(int index, int Sec)
    {
        if(grid)
        {
            foreach(Transform cTrans in grid.transform)
            {
                if(cTrans.gameObject.name.Equals(index.ToString()))
                {
                    Transform trigText = cTrans.transform.FindChild("Right").FindChild("t");
                    trigText.gameObject.SetActive(true);
                    if(!trigText.FindChild("time").GetComponent<UISprite>().spriteName.Equals("shop_item_etc04"))
                        trigText.FindChild("time").GetComponent<UISprite>().spriteName = "shop_item_etc04";
                    trigText.FindChild("timeLabel").GetComponent<UILabel>().color = Color.yellow;
                    trigText.FindChild("timeLabel").GetComponent<UILabel>().text = LangData.Get("Text_741") + " : " + CFunc.SecToFullTime(Sec, 1);
                }
            }
        }
    }

	/// <summary>
	/// Builds one product row from the "UI/UIShopItem" prefab. The row's name is set to the product
	/// index; DataUpdate, UpdateTimeString, CheckGrid and SetItemClick rely on that name, so it
	/// must stay unique within the grid.
	/// </summary>
	void SetItem(UIGrid grid, ProductData.ProductDataInfo pInfo)
	{
        bool isServerData = false;
        isServerData = SingletonMono<Managers>.I.ShopMgr.isShopItem(pInfo.ProductIndex);
		GameObject goItem = Instantiate(Resources.Load("UI/UIShopItem")) as GameObject;
		goItem.name = pInfo.ProductIndex.ToString();
		Transform ttLeft = goItem.transform.FindChild("Left");
		Transform ttRight = goItem.transform.FindChild("Right");
		// Re-parenting resets nothing on its own, so position and scale are set explicitly to keep
		// the grid layout consistent.
		goItem.transform.parent = grid.transform;
		goItem.transform.localPosition = Vector3.zero;
		goItem.transform.localScale = Vector3.one;

        // Right Infomation //
        ttRight.FindChild("Name").GetComponent<UILabel>().text = LangData.Get( pInfo.Name );
        ttRight.FindChild("Desc").GetComponent<UILabel>().text = LangData.Get( pInfo.Desc0 );
		// A row starts by showing its name with the description hidden. SetDescClick swaps the
		// two.
		ttRight.FindChild("Desc").gameObject.SetActive(false);

		// Left Information //
		Texture texAvatar = Resources.Load(CFunc.SetString("Image/Shop/" + pInfo.Icon), typeof(Texture)) as Texture;
		ttLeft.FindChild("Image").GetComponent<UITexture>().mainTexture = texAvatar;
        if(pInfo.ProductType != 1001 && pInfo.ProductType != 1003)
        {
            ttLeft.FindChild("Image").localPosition = vPosOne;
        }
        else
        {
            ttLeft.FindChild("Image").localPosition = vPosTwo;
        }
        
        // MakePixelPerfect runs after the texture and position are set, so the image takes the new
        // texture's native size.
        ttLeft.FindChild("Image").GetComponent<UITexture>().MakePixelPerfect();
		if(_tab == EUtil.ShopTab.Package)
		{
			ttLeft.FindChild("bg0").GetComponent<UISprite>().spriteName = "shop_item_back00";
		}
		else if(_tab == EUtil.ShopTab.RandomBox)
		{
			ttLeft.FindChild("bg0").GetComponent<UISprite>().spriteName = "shop_item_back01";
		}
		else if(_tab == EUtil.ShopTab.Charge || _tab == EUtil.ShopTab.Ohoo)
		{
			ttLeft.FindChild("bg0").GetComponent<UISprite>().spriteName = "shop_item_back00";
		}
        else if(_tab == EUtil.ShopTab.Function)
        {
            ttLeft.FindChild("bg0").GetComponent<UISprite>().spriteName = "shop_item_back02";
        }
		
		// The buy button, price, icon and limit label are filled by the same routine that
		// DataUpdate uses for later refreshes.
		UpdateData(isServerData, goItem, pInfo);
		
		// 이벤트 아이템 Label.
        Transform trigText = ttRight.FindChild("t");
		// SaleStatus 1 hides the timer block. Status 2 shows time left until EndSales. For
		// example, 2 days 5 hours gives "2" + Text_808 + " 5" + Text_809, while 0 days 5 hours 30
		// minutes passes 5 and 30 into the Text_962 format. Other positive statuses leave the
		// block as the prefab has it.
		if(pInfo.SaleStatus == 1)
		{
			trigText.gameObject.SetActive(false);
		}
		else if(pInfo.SaleStatus == 2)
		{
			trigText.gameObject.SetActive(true);

            DateTime endDate = System.Convert.ToDateTime(pInfo.EndSales);
            TimeSpan span = endDate - SingletonMono<Managers>.I.TimeEvent.Now;
            int Day = span.Days;
            int Hour = span.Hours;
            int Min = span.Minutes;
            string strTime = string.Empty;
            if (Day > 0)
            {
                strTime = Day + LangData.Get("Text_808") + " " + Hour + LangData.Get("Text_809");
            }
            else
            {
                strTime = string.Format(LangData.Get("Text_962"), Hour, Min);
            }
            trigText.FindChild("timeLabel").GetComponent<UILabel>().text = LangData.Get("Text_747")+ " : " + strTime;
        }
		// For ConstraintType 2 items that are still cooling down, this runs after the sale label,
		// so the free-item countdown replaces any sale text in the same "t" block.
		if(pInfo.ConstraintType == 2)
		{
			ShopManager.ShopItem items = SingletonMono<Managers>.I.ShopMgr.GetShopItem(pInfo.ProductIndex);
			if(items != null)
			{
				if(items.FreeRemainTime > 0)
				{
					trigText.gameObject.SetActive(true);
					trigText.FindChild("time").GetComponent<UISprite>().spriteName = "shop_item_etc04";
					trigText.FindChild("timeLabel").GetComponent<UILabel>().color = Color.yellow;
					trigText.FindChild("timeLabel").GetComponent<UILabel>().text = LangData.Get("Text_741") + " : " + CFunc.SecToFullTime(items.FreeRemainTime, 1);
				}
			}
		}

        // 장식
        Transform trigDeco = ttLeft.FindChild("tt");
        // Only DecoType 1 shows the decoration title, taken from Desc1; every other value hides
        // the decoration.
        if (pInfo.DecoType == 1)
        {
            trigDeco.FindChild("title").GetComponent<UILabel>().text = LangData.Get(pInfo.Desc1);
        }
        else
        {
            trigDeco.gameObject.SetActive(false);
        }
        
    }

	/// <summary>
	/// Fills the buy area of one row. ShopMgr's record is dereferenced only when isServerDataCheck
	/// is true, so this relies on isShopItem being true implying that GetShopItem returns non-null.
	/// </summary>
	void UpdateData(bool isServerDataCheck, GameObject go, ProductData.ProductDataInfo pInfo)
	{
		ShopManager.ShopItem items = SingletonMono<Managers>.I.ShopMgr.GetShopItem(pInfo.ProductIndex);
		Transform ttLeft = go.transform.FindChild("Left");
		Transform ttRight = go.transform.FindChild("Right");
		
		UIButton btnBuy = ttRight.FindChild("BuyBtn").GetComponent<UIButton>();
		Transform trigIcon = btnBuy.transform.FindChild("Icon");
		Transform trigIconLbl = btnBuy.transform.FindChild("IconLabel");
		Transform trigPrice = btnBuy.transform.FindChild("Price");
		
		System.Nullable<ProductData.ProductPriceInfo> getPriceInfo = ProductData.GetProductPrice(pInfo.ProductIndex, EUtil.MarketType.PlayStore);
		
		// If the product has no PlayStore price, the method stops here. No click handlers are
		// attached, and the limit label is left as it was.
		if(!getPriceInfo.HasValue)
		{
			Debug.Log("Price Info is NULL " + pInfo.ProductIndex);
			return;
		}
		ProductData.ProductPriceInfo pPInfo = getPriceInfo.Value;
		#region 가격 아이콘.
		// Gold and Ohoo set an icon texture plus a price colour. FriendShipPoint sets only the
		// icon and keeps the label's current colour. Cash hides the icon and shows the store's
		// currency code instead, falling back to "BUY" when the code is empty, "NONE", or the
		// market item is missing.
		switch(pPInfo.MoneyType)
		{
		case EUtil.MoneyType.Gold:
			{
				trigIcon.gameObject.SetActive(true);
				trigIconLbl.gameObject.SetActive(false);
				Texture tex = Resources.Load(CFunc.SetString("Image/RewardIcon/0"), typeof(Texture)) as Texture;
				trigIcon.GetComponent<UITexture>().mainTexture = tex;
				trigPrice.GetComponent<UILabel>().color = new Color(0.8901961f, 0.6431373f, 0f);
                trigIcon.GetComponent<UITexture>().MakePixelPerfect();
                trigIcon.localScale = new Vector3(0.6f, 0.6f, 1);
                break;
			}
		case EUtil.MoneyType.Ohoo:
			{
				trigIcon.gameObject.SetActive(true);
				trigIconLbl.gameObject.SetActive(false);
				Texture tex = Resources.Load(CFunc.SetString("Image/RewardIcon/1"), typeof(Texture)) as Texture;
				trigIcon.GetComponent<UITexture>().mainTexture = tex;
				trigPrice.GetComponent<UILabel>().color = new Color(0f, 0.5019608f, 1f);
                trigIcon.GetComponent<UITexture>().MakePixelPerfect();
                trigIcon.localScale = new Vector3(0.6f, 0.6f, 1);
                break;
			}
            case EUtil.MoneyType.FriendShipPoint:
                {
                    trigIcon.gameObject.SetActive(true);
                    trigIconLbl.gameObject.SetActive(false);
                    Texture tex = Resources.Load(CFunc.SetString("Image/RewardIcon/103"), typeof(Texture)) as Texture;
                    trigIcon.GetComponent<UITexture>().mainTexture = tex;
                    trigIcon.GetComponent<UITexture>().MakePixelPerfect();
                    trigIcon.localScale = new Vector3(0.6f, 0.6f, 1);
                    break;
                }
            case EUtil.MoneyType.Cash:
			{
				trigIcon.gameObject.SetActive(false);
				trigIconLbl.gameObject.SetActive(true);
				Soomla.Store.MarketItem m = SingletonMono<Managers>.I.ShopMgr.GetMarketItem(pInfo.Product_ID);
				if(m != null)
				{
					if(m.MarketCurrencyCode.Equals(string.Empty) || m.MarketCurrencyCode.Equals("NONE"))
						trigIconLbl.GetComponent<UILabel>().text = "BUY";
					else
						trigIconLbl.GetComponent<UILabel>().text = m.MarketCurrencyCode;
				}
				else
				{
					trigIconLbl.GetComponent<UILabel>().text = "BUY";
				}
				break;
			}
		default:
			break;
		}
		#endregion
		#region 가격.
		// Cash prices use the store's preformatted price string. Every other money type formats
		// SellPrice, truncated to int, through CFunc.T.
		if(pPInfo.MoneyType == EUtil.MoneyType.Cash)
		{
			Soomla.Store.MarketItem m = SingletonMono<Managers>.I.ShopMgr.GetMarketItem(pInfo.Product_ID);
			if(m != null)
			{
				trigPrice.GetComponent<UILabel>().text = m.MarketPriceAndCurrency;
			}
			else
			{
				trigPrice.GetComponent<UILabel>().text = "NULL DATA!!";
			}
		}
		else
		{
			trigPrice.GetComponent<UILabel>().text = CFunc.T((int)pPInfo.SellPrice);
		}
		#endregion
		
		EventDelegate ed = new EventDelegate();
		// The handler list is cleared before adding, so repeated refreshes through DataUpdate do
		// not attach SetItemClick more than once. EventDelegate binds by method name, so renaming
		// SetItemClick or SetDescClick breaks these buttons.
		btnBuy.onClick.Clear();
		ed.Set(this, "SetItemClick");
		btnBuy.onClick.Add(ed);
		
		#region Left Information //
		UIButton btnDesc = ttRight.FindChild("DescBtn").GetComponent<UIButton>();
		btnDesc.onClick.Clear();
		EventDelegate ed1 = new EventDelegate();
		ed1.Set(this, "SetDescClick");
		btnDesc.onClick.Add(ed1);
		
		// Types 1 and 2 use identical logic. With no server record, or with FreeRemainTime at or
		// below 0, the row shows the yellow free text and hides the icon. While time remains, it
		// shows the raw SellPrice with the icon.
		if(pInfo.ConstraintType == 1) // 무료 스킵(일일)
		{
			ttLeft.FindChild("LimitLabel").GetComponent<UILabel>().text = string.Empty;
			ttLeft.FindChild("Limitbg").gameObject.SetActive(false);
			
			// 1. 아이템 데이터가 생성되지 않았을 때.
			if(!isServerDataCheck)
			{
				btnBuy.transform.FindChild("Icon").gameObject.SetActive(false);
				trigPrice.GetComponent<UILabel>().color = Color.yellow;
                trigPrice.GetComponent<UILabel>().text = LangData.Get("Text_846");
			}
			else
			{
				// 시간 제한이 초과되지 않았을 때.
				if(items.FreeRemainTime > 0)
				{
					ttRight.FindChild("BuyBtn").FindChild("Icon").gameObject.SetActive(true);
					trigPrice.GetComponent<UILabel>().text = pPInfo.SellPrice.ToString();
				}
				else
				{
					ttRight.FindChild("BuyBtn").FindChild("Icon").gameObject.SetActive(false);
					trigPrice.GetComponent<UILabel>().color = Color.yellow;
                    trigPrice.GetComponent<UILabel>().text = LangData.Get("Text_846");
                }
            }
		}
		else if(pInfo.ConstraintType == 2) // 무료 스킵(일일)
		{
			ttLeft.FindChild("LimitLabel").GetComponent<UILabel>().text = string.Empty;
			ttLeft.FindChild("Limitbg").gameObject.SetActive(false);

			// 1. 아이템 데이터가 생성되지 않았을 때.
			if(!isServerDataCheck)
			{
				btnBuy.transform.FindChild("Icon").gameObject.SetActive(false);
				trigPrice.GetComponent<UILabel>().color = Color.yellow;
                trigPrice.GetComponent<UILabel>().text = LangData.Get("Text_846");
            }
			else
			{
				// 시간 제한이 초과되지 않았을 때.
				if(items.FreeRemainTime > 0)
				{
					ttRight.FindChild("BuyBtn").FindChild("Icon").gameObject.SetActive(true);
					trigPrice.GetComponent<UILabel>().text = pPInfo.SellPrice.ToString();
				}
				else
				{
					ttRight.FindChild("BuyBtn").FindChild("Icon").gameObject.SetActive(false);
					trigPrice.GetComponent<UILabel>().color = Color.yellow;
                    trigPrice.GetComponent<UILabel>().text = LangData.Get("Text_846");
                }
            }
		}
		else if(pInfo.ConstraintType == 70) // 일일제한
		{
			// Type 70 enables the button when there is no server record or when ResetRemainTime is
			// negative, meaning a reset is pending. Otherwise the button stays disabled until the
			// next reset.
			ttLeft.FindChild("LimitLabel").GetComponent<UILabel>().text = LangData.Get("Text_666");
			ttLeft.FindChild("Limitbg").gameObject.SetActive(true);

			if(!isServerDataCheck)
			{
				btnBuy.isEnabled = true;
			}
			else
			{
				if(items.ResetRemainTime < 0)
				{
					btnBuy.isEnabled = true;
				}
				else
				{
					btnBuy.isEnabled = false;
				}
			}
		}
		else if(pInfo.ConstraintType == 10) // 1일 구매가능횟수.
		{
			int iBuyCount = 0;
			if(isServerDataCheck)
			{
				iBuyCount = items.RemainBuyCount;
                // A negative ResetRemainTime means the period has rolled over, so the full
                // ConstraintValues is shown instead of the server's remaining count.
                if (pInfo.ConstraintType == 10 && items.ResetRemainTime < 0 ) {
                    iBuyCount = pInfo.ConstraintValues;
                }
			}
			else
			{
				iBuyCount = pInfo.ConstraintValues;
			}
			// ConstraintResetCycle is divided by 24 with integer division, so 48 shows 2 and 36
			// shows 1.
			int iReset = pInfo.ConstraintResetCycle / 24;
			ttLeft.FindChild("LimitLabel").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_667"), iReset, iBuyCount);
			ttLeft.FindChild("Limitbg").gameObject.SetActive(true);
			
			// Zero or a negative count disables the button. In branches 10, 30, 40 and 70 the
			// button is always set explicitly, while the other types leave isEnabled as it was.
			if(iBuyCount <= 0)
			{
				btnBuy.isEnabled = false;
			}
			else
			{
				btnBuy.isEnabled = true;
			}
		}
		else if(pInfo.ConstraintType == 30) // 누적 구입 가능 회수.
		{
			// Type 30 has no reset handling. The server's remaining count is shown until it
			// reaches 0.
			int iBuyCount = 0;
			if(isServerDataCheck)
			{
				iBuyCount = items.RemainBuyCount;
			}
			else
			{
				iBuyCount = pInfo.ConstraintValues;
			}
			ttLeft.FindChild("LimitLabel").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_668"), iBuyCount);
			ttLeft.FindChild("Limitbg").gameObject.SetActive(true);
			
			if(iBuyCount <= 0)
			{
				btnBuy.isEnabled = false;
			}
			else
			{
				btnBuy.isEnabled = true;
			}
		}
		else if(pInfo.ConstraintType == 40) // 일일 구입 가능 횟수.
		{
			int iBuyCount = 0;
			if(isServerDataCheck)
			{
				iBuyCount = items.RemainBuyCount;
			}
			else
			{
				iBuyCount = pInfo.ConstraintValues;
			}
			ttLeft.FindChild("LimitLabel").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_689"), iBuyCount);
			ttLeft.FindChild("Limitbg").gameObject.SetActive(true);
			
			if(iBuyCount <= 0)
			{
				btnBuy.isEnabled = false;
			}
			else
			{
				btnBuy.isEnabled = true;
			}
		}
		else
		{
			// Any other constraint type hides the limit badge.
			ttLeft.FindChild("LimitLabel").GetComponent<UILabel>().text = string.Empty;
			ttLeft.FindChild("Limitbg").gameObject.SetActive(false);
		}
		#endregion
	}
    
    /// <summary>
    /// The clicked button's parent's parent is the row. The button's current normalSprite stores
    /// whether the description is showing, so the toggle has no separate state field.
    /// </summary>
    public void SetDescClick()
    {
        Transform t = UIButton.current.transform.parent.parent;
        Transform ttRight = t.FindChild("Right");
        string spriteName = ttRight.FindChild("DescBtn").GetComponent<UIButton>().normalSprite;
        if (spriteName.Equals("button_shop_info00"))
        {
            ttRight.FindChild("Name").gameObject.SetActive(false);
            ttRight.FindChild("Desc").gameObject.SetActive(true);
            ttRight.FindChild("DescBtn").FindChild("Background").GetComponent<UISprite>().spriteName = "button_shop_info01";
            ttRight.FindChild("DescBtn").GetComponent<UIButton>().normalSprite = "button_shop_info01";
        }
        else
        {
            ttRight.FindChild("Name").gameObject.SetActive(true);
            ttRight.FindChild("Desc").gameObject.SetActive(false);
            ttRight.FindChild("DescBtn").FindChild("Background").GetComponent<UISprite>().spriteName = "button_shop_info00";
            ttRight.FindChild("DescBtn").GetComponent<UIButton>().normalSprite = "button_shop_info00";
        }
    }

    public void SetItemClick()
	{
		// Recovers the product index from the row name that SetItem assigned. Price and product
		// data are then read with .Value, so a name without sheet data throws here.
		int iIndex = int.Parse(UIButton.current.transform.parent.parent.gameObject.name);
        // Stored before any checks, so SelectIndex reports the last clicked product even if a
        // popup is later cancelled.
        _SelectIndex = iIndex;
        Debug.Log("SetItemClick ==> " + iIndex);
		ProductData.ProductPriceInfo pPriceInfo = ProductData.GetProductPrice(iIndex, EUtil.MarketType.PlayStore).Value;
		ProductData.ProductDataInfo pDataInfo = ProductData.GetProduct(iIndex).Value;
		ShopManager.ShopItem items = SingletonMono<Managers>.I.ShopMgr.GetShopItem(pDataInfo.ProductIndex);
		bool isServerDataCheck = SingletonMono<Managers>.I.ShopMgr.isShopItem(pDataInfo.ProductIndex);
		bool isBuy = false;
        // NGUI colour tags show the product name in green above a white Text_742 line in the
        // confirmation popup.
        string strLabel = string.Format("[33FF99]{0}\n[FFFFFF]{1}", LangData.Get(pDataInfo.Name), LangData.Get("Text_742"));

        // For types 1 and 2, a claimable free item (no server record, or the timer has run out)
        // skips the balance checks below entirely.
        if (pDataInfo.ConstraintType == 1) // 무료 스킵(일일)
		{
			if(!isServerDataCheck || items.FreeRemainTime <= 0)
			{
				isBuy = true;
			}
		}
		else if(pDataInfo.ConstraintType == 2) // 타임 골드
		{
			if(!isServerDataCheck || items.FreeRemainTime <= 0)
			{
				isBuy = true;
			}
		}

        if(isBuy)
        {
            // A Product_ID other than "-1" sends the index to ShopMgr.RequestBuy without
            // confirmation. "-1" instead asks Yes/No first and then buys through the web layer.
            // The second argument is 1 on the RandomBox tab and 0 on the others.
            if (!pDataInfo.Product_ID.Equals("-1"))
            {
                Debug.Log("One SetItemClick ==> " + iIndex);
                SingletonMono<Managers>.I.ShopMgr.RequestBuy(iIndex.ToString());
            }
            else
            {
                PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.Shop,
                                                       LangData.Get("Text_20")
                                                       , strLabel
                                                       , delegate (bool result) 
                                                       {
                                                           if (result)
                                                           {
                                                               SingletonMono<Managers>.I.ShopMgr.CommonShop = true;
                                                               // 채팅 상자일때는 전용 Request
                                                               if (_tab == EUtil.ShopTab.RandomBox)
                                                               {
                                                                   SingletonMono<Managers>.I.Web.SendBuyProduct(iIndex, 1);
                                                               }
                                                               else
                                                               {
                                                                   SingletonMono<Managers>.I.Web.SendBuyProduct(iIndex, 0);
                                                               }
                                                           }
                                                       }
                                                       , string.Empty, string.Empty, string.Empty);
            }
        }
        else if (pPriceInfo.MoneyType == EUtil.MoneyType.Gold && pPriceInfo.SellPrice > SingletonMono<Managers>.I.UserInfo.Gold)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.NoneGold, LangData.Get("Text_48")
																	, LangData.Get("Text_1173")
                                                                    , delegate (bool result)
                                                                    {
                                                                        if (result)
                                                                        {
                                                                            ChangeTab(EUtil.ShopTab.Charge);
                                                                        }
                                                                    }
                                                                    , string.Empty, string.Empty, string.Empty);
        }
        else if(pPriceInfo.MoneyType == EUtil.MoneyType.Ohoo && pPriceInfo.SellPrice > SingletonMono<Managers>.I.UserInfo.Ohoo)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.DungeonIn, LangData.Get("Text_48")
																	, LangData.Get("Text_474")
                                                                    , delegate (bool result)
                                                                    {
                                                                        if (result)
                                                                        {
                                                                            ChangeTab(EUtil.ShopTab.Ohoo);
                                                                        }
                                                                    }
                                                                    , string.Empty, string.Empty, string.Empty);
        }
        else if(pPriceInfo.MoneyType == EUtil.MoneyType.FriendShipPoint && pPriceInfo.SellPrice > SingletonMono<Managers>.I.UserInfo.FriendShipPoint)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_48"), LangData.Get("Text_748"), delegate (bool result)
            {
            }, string.Empty, string.Empty, string.Empty);
        }
        else if (pDataInfo.ProductType == 1101)
        {
            // 닉네임 변경은 외부 연동
            UINickPopup.SetActive(true, pPriceInfo.ProductIndex, pPriceInfo.SellPrice);
        }
        else if (!pDataInfo.Product_ID.Equals("-1"))
        {
            Debug.Log("Two SetItemClick ==> " + iIndex);
            SingletonMono<Managers>.I.ShopMgr.RequestBuy(iIndex.ToString());
        }
        else
        {
            // The default route shows a confirmation popup carrying the money type and price. On
            // Yes it sets CommonShop and then sends the same web purchase used by the free route.
            PopupManager.P.ShowPopup(pPriceInfo.MoneyType, (int)pPriceInfo.SellPrice, EUtil.PopupID.Shop,
				                                       LangData.Get("Text_20")
				                                       , strLabel
				                                       , delegate(bool result)
				{
				    if (result)
				    {
					    SingletonMono<Managers>.I.ShopMgr.CommonShop = true;
					    // 채팅 상자일때는 전용 Request
					    if (_tab == EUtil.ShopTab.RandomBox)
						    SingletonMono<Managers>.I.Web.SendBuyProduct(iIndex, 1);
					    else
						    SingletonMono<Managers>.I.Web.SendBuyProduct(iIndex, 0);
				    }
				});
        }

        
    }

	public void OnBannerClick()
	{
	}
	
	/// <summary>
	/// Only re-shows the banner when it is active; it does not close or hide the shop.
	/// </summary>
	public void Back()
    {
		if(UIBanner.GetActive())
		{
			UIBanner.GetInst().Visible(true);
		}
    }
	#endregion
}
