/*
 * Builds and runs a limited-product shop window. A lazily created singleton opens on one of three
 * tabs, asks the web layer for the limit product list, and fills a grid with one row for each
 * product whose category matches the tab. Each row is named after its product index, so the
 * duplicate check, DataUpdate and the click handlers can find a row from its GameObject name.
 * UpdateData fills the buy button and purchase-limit label from the static price table and the
 * server-side shop item. It runs when a row is created, and again when the once-per-second
 * countdown in OnUpdateTime finds a timer below zero; purchases check the user's balance, show a
 * shortage or confirm popup, and on confirmation send the buy request.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;

public class UISpecialShop : MonoBehaviour 
{
	/// <summary>
	/// Set by OnEnable and cleared by OnDisable, so it is non-null only while an instance is
	/// enabled. GetActive and GetInst read it without creating anything.
	/// </summary>
	private static UISpecialShop s_inst = null;

	/// <summary>
	/// Root whose ScrollView and Label children are looked up by name in Start and SetScrollView.
	/// </summary>
	public Transform tTop;

	public UIButton Tab1;
	public UIButton Tab2;
	public UIButton Tab3;

	UIPanel scrollView;
	UIGrid grid;

	private static Action<bool> bcq;
	private static Action<bool> bcr;
	private static Action<bool> bcs;
	private static Action<bool> bct;

	/// <summary>
	/// Loads the prefab and attaches it under the UI root when no instance is enabled. The value
	/// returned comes from OnEnable assigning s_inst while Instantiate runs, not from the local go.
	/// </summary>
	static UISpecialShop Inst
	{
		get
		{
			if(s_inst == null)
			{
				GameObject go = (GameObject)Instantiate(Resources.Load("UI/UISpecialShop", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				
				go.name = "UISpecialShop";
				CFunc.UIChildAttach(go);
				
				go.gameObject.transform.localPosition = new Vector3(0, 0, 0);
				go.gameObject.transform.localScale = Vector3.one;		
			}
			
			return s_inst;
		}
	}

	/// <summary>
	/// Image position used only for product index 507 in SetItem.
	/// </summary>
	Vector3 vPosTwo = new Vector3(-129, -1f, 0f);

	private void OnEnable()
	{
		s_inst = this;
	}

	/// <summary>
	/// Stops the timer tick, resets the top bar to the same flags the sticker tab uses, and clears
	/// s_inst so the next Inst call loads a new prefab.
	/// </summary>
	private void OnDisable()
	{
		CancelInvoke ("OnUpdateTime");

		CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true, true, true, false, false, false);

		s_inst = null;
	}

	public static bool GetActive()
	{		
		if( s_inst == null )
		{
			return false;
		}
		
		return s_inst.gameObject.activeSelf;
	}

	public void ActiveEnable(bool b)
	{
		gameObject.SetActive(b);
	}

	/// <summary>
	/// Tab to show. SetActive writes it right after Inst, and Start, which runs later, opens that
	/// tab. SetScrollView also filters by it, and the purchase callback stores it.
	/// </summary>
	private EUtil.ShopTab _tab = EUtil.ShopTab.DuelCoin;

	/// <summary>
	/// Showing creates or reuses the instance and sets the tab, but only Start applies the tab, so
	/// calling this on an already running instance stores the tab without redrawing. Hiding
	/// deactivates and then destroys the GameObject, which fires OnDisable.
	/// </summary>
	public static void SetActive(bool bActive, EUtil.ShopTab tab)
	{
		UISpecialShop UISpecialShop = null;
		if( bActive == true )
		{
			UISpecialShop = UISpecialShop.Inst;
			UISpecialShop._tab = tab;
		}
		else
		{         			
			UISpecialShop = UISpecialShop.s_inst;
		
			// The bool cast uses Unity's overloaded truth test, so a destroyed instance that is
			// not yet nulled is skipped.
			if( (bool)UISpecialShop )
			{
				if (UISpecialShop.gameObject.activeSelf == true)
				{
					UISpecialShop.gameObject.SetActive(false);
				}	
				Destroy(UISpecialShop.gameObject);
			}
		}
	}
	
	public static UISpecialShop GetInst()
	{
		return UISpecialShop.s_inst;
	}

	/// <summary>
	/// The panel and grid must be cached before ChangeTab, because its coroutine uses both. The
	/// timer tick first fires one second after start.
	/// </summary>
	void Start()
	{
		scrollView = tTop.FindChild ("ScrollView").GetComponent<UIPanel>();
		grid = scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();

		InvokeRepeating ("OnUpdateTime", 1.0f, 1f);

		CFunc.Loading (true);

		Managers.I.Web.SendLimitProductList ();

		InitString ();

		ChangeTab (_tab);
	}

	void Update()
	{
	}

	void InitString()
	{
		Tab1.transform.FindChild ("Label").GetComponent<UILabel>().text = LangData.Get ("Text_566");			// 주화 교환소
		Tab2.transform.FindChild ("Label").GetComponent<UILabel>().text = LangData.Get ("Text_568");			// RAID 코인
		Tab3.transform.FindChild ("Label").GetComponent<UILabel>().text = LangData.Get ("Text_Sticker");		// 스티커 뽑기
	}

	/// <summary>
	/// Shared handler for the three tab buttons. It dispatches on the clicked button's GameObject
	/// name, so the buttons must be named Tab1 to Tab3 exactly; any other name does nothing.
	/// </summary>
	public void OnBtnClick()
	{		
		if( UIButton.current.gameObject.name.Equals("Tab1") == true )
		{
			ChangeTab (EUtil.ShopTab.DuelCoin);
		}
		else if(UIButton.current.gameObject.name.Equals("Tab2") == true )
		{
			ChangeTab (EUtil.ShopTab.RaidCoin);
		}		
		else if(UIButton.current.gameObject.name.Equals("Tab3") == true )
		{
			ChangeTab(EUtil.ShopTab.StickerGacya);
		}
	}

	/// <summary>
	/// The current tab's button is disabled so it can't be pressed again, and the other two stay
	/// clickable. Each tab sets its own top bar flags; a tab with no case keeps the previous flags.
	/// </summary>
	void ChangeTab(EUtil.ShopTab tab)
	{
		_tab = tab;

		Tab1.isEnabled = !(tab == EUtil.ShopTab.DuelCoin);
		Tab2.isEnabled = !(tab == EUtil.ShopTab.RaidCoin);
		Tab3.isEnabled = !(tab == EUtil.ShopTab.StickerGacya);

		switch ( tab )
		{
			case EUtil.ShopTab.DuelCoin:
				CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true, true, false, false, true, false);
				break;
			case EUtil.ShopTab.RaidCoin:
				CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true, true, false, true, false, false);
				break;
			case EUtil.ShopTab.StickerGacya:
				CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true, true, true, false, false, false);
				break;
		}
		
		StartCoroutine (SetScrollView ());
	}
	
	/// <summary>
	/// Clears the grid, then adds matching rows one every 0.05 s. DestroyImmediate empties the grid
	/// at once, so CheckGrid starts from no children; with Destroy the old rows would remain until
	/// frame end and every product would be skipped as a duplicate.
	/// </summary>
	IEnumerator SetScrollView()
	{
		for (int i = grid.transform.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(grid.transform.GetChild(i).gameObject);
		}
		
		int itotalCnt = 0;
		
		for (int i = 0; i < ProductData.ProductDataInfos.Count; i++)
		{
			ProductData.ProductDataInfo pInfo = ProductData.ProductDataInfos[i];

			// A product is listed only if it belongs to the current tab, has SaleStatus above zero
			// and has no row with its index name yet, so a repeated index in the table yields one
			// row.
			if (pInfo.ShopCategory != _tab) continue;			
			if (pInfo.SaleStatus <= 0) continue;			
			if (!CheckGrid(pInfo.ProductIndex.ToString())) continue;
			
			SetItem(grid, pInfo);
			
			// The layout is rebuilt after each row so the list grows visibly during the pauses.
			grid.Reposition();
			scrollView.GetComponent<UIScrollView>().ResetPosition();
			scrollView.Refresh();
			
			yield return new WaitForSeconds(0.05f);
			
			itotalCnt++;
		}

		// itotalCnt counts only rows actually added; with none, the top label shows the empty-list
		// text.
		if (itotalCnt == 0)
		{
			tTop.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1153");
		}
		else
		{
			tTop.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
		}
	}
	
	/// <summary>
	/// Returns true when no grid child has the given name, meaning the product has no row yet.
	/// </summary>
	bool CheckGrid(string name)
	{
		for( int a = 0; a < grid.transform.childCount; a++ )
		{
			if (grid.transform.GetChild(a).gameObject.name.Equals(name) == true )
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Runs once per second and ticks down the free and reset timers of every item in the shared
	/// ShopMgr list, including items with no row. A timer above zero is decremented and is not
	/// redrawn when it reaches zero. A timer below zero acts as a signal: it is set to 0, and duel
	/// or raid coin products get their row redrawn through DataUpdate. Example: a reset timer of -1
	/// triggers one redraw, becomes 0, then stays 0.
	/// </summary>
	void OnUpdateTime()
	{
		for( int a = 0; a < Managers.I.ShopMgr.ShopItems.Count; a++ )
		{
			if( Managers.I.ShopMgr.ShopItems[a].FreeRemainTime > 0 )
			{
				Managers.I.ShopMgr.ShopItems[a].FreeRemainTime --;
			}
			else if( Managers.I.ShopMgr.ShopItems[a].FreeRemainTime < 0 )
			{
				// Zeroed before the redraw, so UpdateData sees FreeRemainTime 0 and the
				// ConstraintType 1 or 2 rows show the Text_846 label.
				Managers.I.ShopMgr.ShopItems[a].FreeRemainTime = 0;

				ProductData.ProductDataInfo? _pInfo = ProductData.GetProduct(Managers.I.ShopMgr.ShopItems[a].Index);
				if (_pInfo != null)
				{
					if (_pInfo.Value.ShopCategory == EUtil.ShopTab.DuelCoin || _pInfo.Value.ShopCategory == EUtil.ShopTab.RaidCoin)
					{
						DataUpdate(Managers.I.ShopMgr.ShopItems[a].Index);
					}
				}			
			}

			if( Managers.I.ShopMgr.ShopItems[a].ResetRemainTime > 0 )
			{
				Managers.I.ShopMgr.ShopItems[a].ResetRemainTime --;
			}
			else if( Managers.I.ShopMgr.ShopItems[a].ResetRemainTime < 0 )
			{
				// Unlike the free timer, the redraw runs while ResetRemainTime is still negative,
				// so UpdateData treats the limit as reset: type 70 enables the button and type 10
				// shows the full ConstraintValues count.
				ProductData.ProductDataInfo? _pInfo = ProductData.GetProduct(Managers.I.ShopMgr.ShopItems[a].Index);
				if (_pInfo != null) 
				{
					if (_pInfo.Value.ShopCategory == EUtil.ShopTab.DuelCoin || _pInfo.Value.ShopCategory == EUtil.ShopTab.RaidCoin)
					{
						DataUpdate(Managers.I.ShopMgr.ShopItems[a].Index);
					}
				}
				Managers.I.ShopMgr.ShopItems[a].ResetRemainTime = 0;
			}
		}
	}

	/// <summary>
	/// Creates one row from the UISpecialShopItem prefab, names it after the product index, parents
	/// it to the grid and fills the name, description and icon. UpdateData then sets the price,
	/// button and limit, and the sale-end timer and deco title are set last.
	/// </summary>
	void SetItem(UIGrid grid, ProductData.ProductDataInfo pInfo)
	{
		bool isServerDataCheck = false;		
		isServerDataCheck = Managers.I.ShopMgr.isShopItem(pInfo.ProductIndex);
		
		ShopManager.ShopItem item = Managers.I.ShopMgr.GetShopItem(pInfo.ProductIndex);
		
		GameObject go = (GameObject)Instantiate(Resources.Load("UI/UISpecialShopItem")) as GameObject;
		go.name = pInfo.ProductIndex.ToString();
		Transform Left = go.transform.FindChild("Left");
		Transform Right = go.transform.FindChild("Right");
		
		go.transform.parent = grid.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		
		Right.FindChild("Name").GetComponent<UILabel>().text = LangData.Get(pInfo.Name);
		Right.FindChild("Desc").GetComponent<UILabel>().text = LangData.Get(pInfo.Desc0);
		// The description starts hidden; SetDescClick swaps it with the name.
		Right.FindChild("Desc").gameObject.SetActive(false);
		
		// Rows of product type 401 get their image from the piece lookup in UpdateData instead.
		if( pInfo.ProductType != 401 )
		{
			Texture tex = Resources.Load(CFunc.SetString("Image/Shop/" + pInfo.Icon), typeof(Texture)) as Texture;
			Left.FindChild("Image").GetComponent<UITexture>().mainTexture = tex;			
			Left.FindChild("Image").GetComponent<UITexture>().MakePixelPerfect();
		}

		if( pInfo.ProductIndex == 507 )
		{
			Left.FindChild("Image").localPosition = vPosTwo;
		}
		
		Left.FindChild("bg0").GetComponent<UISprite>().spriteName = "shop_item_back01";
		
		UpdateData(isServerDataCheck, go, pInfo);
		
		// Date
		Transform t = Right.FindChild("t");
		
		// SaleStatus 1 hides the countdown and 2 shows the time left until EndSales; other
		// positive values leave t as the prefab set it.
		if (pInfo.SaleStatus == 1)
		{
			t.gameObject.SetActive(false);
		}
		else if (pInfo.SaleStatus == 2)
		{
			t.gameObject.SetActive(true);
			
			// Parsed with Convert.ToDateTime, which uses the current culture, and compared with
			// the game clock from TimeEvent. Example: 1 day 5 h 30 min left gives days, Text_808,
			// hours and Text_809; 5 h 30 min left gives Text_962 formatted with 5 and 30.
			DateTime endTime = System.Convert.ToDateTime(pInfo.EndSales);
			TimeSpan span = endTime - Managers.I.TimeEvent.Now;
			int requiredDays = span.Days;
			int requiredHours = span.Hours;
			int requiredMinutes = span.Minutes;
			string text = string.Empty;
			
			if (requiredDays > 0)
			{
				text = requiredDays + LangData.Get("Text_808") + " " + requiredHours + LangData.Get("Text_809");
			}
			else
			{
				text = string.Format(LangData.Get("Text_962"), requiredHours, requiredMinutes);
			}
			
			t.FindChild("timeLabel").GetComponent<UILabel>().text = LangData.Get("Text_747") + " : " + text;
		}
		
		Transform tt = Left.FindChild("tt");
		
		// DecoType 1 puts the Desc1 title on the tt badge; any other value hides the badge.
		if( pInfo.DecoType == 1 )
		{
			tt.FindChild("title").GetComponent<UILabel>().text = LangData.Get(pInfo.Desc1);
		}
		else
		{
			tt.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Redraws the row whose name equals the index. It does nothing until Start has cached the
	/// panel, and GetProduct must find the index because .Value is read directly.
	/// </summary>
	public void DataUpdate(int index)
	{
		if( scrollView )
		{
			foreach( Transform trans in grid.transform)
			{
				if (trans.gameObject.name.Equals(index.ToString()) == true)
				{
					bool isServerDataCheck = false;					
					ProductData.ProductDataInfo pInfo = ProductData.GetProduct(index).Value;
					
					isServerDataCheck = Managers.I.ShopMgr.isShopItem(pInfo.ProductIndex);
					
					ShopManager.ShopItem item = Managers.I.ShopMgr.GetShopItem(pInfo.ProductIndex);
					
					UpdateData(isServerDataCheck, trans.gameObject, pInfo);
				}
			}
		}			
	}
	
	/// <summary>
	/// Called when a row is created and again on every redraw, so each call clears the button
	/// handlers before adding them back and sets each element it shows.
	/// </summary>
	void UpdateData(bool isServerDataCheck, GameObject go, ProductData.ProductDataInfo pInfo)
	{
		ShopManager.ShopItem item = Managers.I.ShopMgr.GetShopItem(pInfo.ProductIndex);
		
		Transform Left = go.transform.FindChild("Left");
		Transform Right = go.transform.FindChild("Right");
		
		UIButton btn = Right.FindChild("BuyBtn").GetComponent<UIButton>();		

		Transform icon = btn.transform.FindChild("Icon");
		Transform iconLabel = btn.transform.FindChild("IconLabel");
		Transform price = btn.transform.FindChild("Price");
		
		// Price always comes from the PlayStore entry; .Value requires a price row for the
		// product.
		ProductData.ProductPriceInfo priceInfo = ProductData.GetProductPrice (pInfo.ProductIndex, EUtil.MarketType.PlayStore).Value;
		
		// Sets icon, tint and text per currency. Gold and other types match no case and keep the
		// prefab's button look.
		switch (priceInfo.MoneyType)
		{
		case EUtil.MoneyType.DuelCoin:
		{
			iconLabel.gameObject.SetActive(false);
			Texture tex = Resources.Load (CFunc.SetString ("Image/RewardIcon/106"), typeof(Texture)) as Texture;
			icon.GetComponent<UITexture> ().mainTexture = tex;
			icon.GetComponent<UITexture> ().MakePixelPerfect ();
			icon.localScale = new Vector3 (0.6f, 0.6f, 1f);
			price.GetComponent<UILabel> ().color = new Color (0.8901961f, 0.6431373f, 0f);
			price.GetComponent<UILabel>().text = CFunc.T((int)priceInfo.SellPrice);
		}
			break;
		
		case EUtil.MoneyType.RaidCoin:
		{
			iconLabel.gameObject.SetActive(false);
			Texture tex = Resources.Load (CFunc.SetString ("Image/RewardIcon/108"), typeof(Texture)) as Texture;
			icon.GetComponent<UITexture> ().mainTexture = tex;
			icon.GetComponent<UITexture> ().MakePixelPerfect ();
			icon.localScale = new Vector3 (0.6f, 0.6f, 1f);
			price.GetComponent<UILabel> ().color = new Color (1, 0f, 227f / 255f);
			price.GetComponent<UILabel>().text = CFunc.T((int)priceInfo.SellPrice);
			// Raid coin rows hide the card frame here, but the product type 401 branch below turns
			// it back on.
			Left.FindChild("UICardItem").gameObject.SetActive(false);
		}
			break;
		
		case EUtil.MoneyType.Ohoo:
		{
			icon.gameObject.SetActive(true);
			iconLabel.gameObject.SetActive(false);
			Texture tex = Resources.Load (CFunc.SetString ("Image/RewardIcon/1"), typeof(Texture)) as Texture;
			icon.GetComponent<UITexture> ().mainTexture = tex;
			icon.GetComponent<UITexture> ().MakePixelPerfect ();
			icon.localScale = new Vector3 (0.6f, 0.6f, 1f);
			price.GetComponent<UILabel> ().color = new Color (0f, 128f / 255f, 1f);
			price.GetComponent<UILabel>().text = CFunc.T((int)priceInfo.SellPrice);
		}
			break;
		
		// Real-money rows show the store currency code and localized price from ShopMgr's market
		// item. An empty or NONE code falls back to BUY, and a missing item shows placeholder
		// text.
		case EUtil.MoneyType.Cash:
		{
			icon.gameObject.SetActive(false);
			iconLabel.gameObject.SetActive(true);			
			
            MarketItem mItem = Managers.I.ShopMgr.GetMarketItem(pInfo.Product_ID);
						
			if ((object)mItem != null) 
			{
				if( mItem.MarketCurrencyCode.Equals(string.Empty) == true || mItem.MarketCurrencyCode.Equals("NONE") == true )
				{
					iconLabel.GetComponent<UILabel>().text = "BUY";
				}
				else
				{
					iconLabel.GetComponent<UILabel>().text = mItem.MarketCurrencyCode;
				}

				price.GetComponent<UILabel>().text = mItem.MarketPriceAndCurrency;
			}
			else
			{
				iconLabel.GetComponent<UILabel>().text = "BUY";
				price.GetComponent<UILabel>().text = "NULL DATA!!";
			}
		}
			break;
		}
		
		// Type 401 rows show a piece image and a monster card, found via RefIndex, then the
		// training production info, then the mob info. A missing training entry is logged with its
		// RefIndex.
		if( pInfo.ProductType == 401 )
		{
			TrainingProductionData.TrainingProductionInfo? TInfo = TrainingProductionData.I.GetTrainingProductionPieceIndexInfo(pInfo.RefIndex);
			if (TInfo == null) 
			{
				Debug.LogError("pInfo.RefIndex : " + pInfo.RefIndex);	
			}
			MobData.MobInfo mInfo = MobData.I.GetMobInfo(TInfo.Value.MobIndex).Value;
			Texture tex = Resources.Load(CFunc.SetString("Image/Piece/Piece_" + mInfo.Index), typeof(Texture)) as Texture;
			Left.FindChild("Image").GetComponent<UITexture>().mainTexture = tex;	
			
			Left.FindChild("UICardItem").gameObject.SetActive(true);
			
			Texture tex1 = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mInfo.Icon), typeof(Texture)) as Texture;
			Left.FindChild("UICardItem").FindChild("cardimg").GetComponent<UITexture>().mainTexture = tex1;	
			Left.FindChild("UICardItem").FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mInfo.eProperty);						
		}
		else
		{
			Texture tex = Resources.Load(CFunc.SetString("Image/Shop/" + pInfo.Icon), typeof(Texture)) as Texture;
			Left.FindChild("Image").GetComponent<UITexture>().mainTexture = tex;			
			Left.FindChild("Image").GetComponent<UITexture>().MakePixelPerfect();
			
			Left.FindChild("UICardItem").gameObject.SetActive(false);
		}
		
		// Clearing before adding keeps one handler per button across redraws. Both handlers find
		// their row through the clicked button's grandparent.
		EventDelegate ed1 = new EventDelegate();
		btn.onClick.Clear();
		ed1.Set(this, "SetItemClick");
		btn.onClick.Add(ed1);
		
		//Button
		UIButton descBtn = Right.FindChild("DescBtn").GetComponent<UIButton>();
		descBtn.onClick.Clear();
		EventDelegate ed5 = new EventDelegate();
		ed5.Set(this, "SetDescClick");
		descBtn.onClick.Add(ed5);
		
		// ConstraintType 1 and 2 behave the same: the price shows only while the server item has
		// FreeRemainTime left, and Text_846 otherwise. Type 70 follows the reset timer. Types 10,
		// 30 and 40 show a remaining-count label and disable the button at zero or below. Any
		// other type hides the limit label.
		if( pInfo.ConstraintType == 1 )
		{
			Left.FindChild("LimitLabel").GetComponent<UILabel>().text = string.Empty;
			Left.FindChild("Limitbg").gameObject.SetActive(false);
			
			if( isServerDataCheck == false )
			{			
				btn.transform.FindChild("Icon").gameObject.SetActive(false);
				price.GetComponent<UILabel>().text = LangData.Get("Text_846");
			}
			else
			{
				if (item.FreeRemainTime > 0)
				{
					btn.transform.FindChild("Icon").gameObject.SetActive(true);
					price.GetComponent<UILabel>().text = priceInfo.SellPrice.ToString ();
				}
				else
				{
					btn.transform.FindChild("Icon").gameObject.SetActive(false);
					price.GetComponent<UILabel>().text = LangData.Get("Text_846");
				}
			}
		}	
		else if( pInfo.ConstraintType == 2 )
		{
			Left.FindChild("LimitLabel").GetComponent<UILabel>().text = string.Empty;
			Left.FindChild("Limitbg").gameObject.SetActive(false);
			
			if( isServerDataCheck == false )
			{	
				btn.transform.FindChild("Icon").gameObject.SetActive(false);
				price.GetComponent<UILabel>().text = LangData.Get("Text_846");
			}
			else
			{
				if (item.FreeRemainTime > 0)
				{
					btn.transform.FindChild("Icon").gameObject.SetActive(true);
					price.GetComponent<UILabel>().text = priceInfo.SellPrice.ToString ();
				}
				else
				{
					btn.transform.FindChild("Icon").gameObject.SetActive(false);
					price.GetComponent<UILabel>().text = LangData.Get("Text_846");
				}
			}
		}	
		else if( pInfo.ConstraintType == 70 )
		{
			Left.FindChild("LimitLabel").GetComponent<UILabel>().text = LangData.Get("Text_666");
			Left.FindChild("Limitbg").gameObject.SetActive(true);
			
			// The button is enabled when the server has no record of the item or its reset timer
			// is negative, and disabled otherwise, including a timer of exactly 0.
			if( isServerDataCheck == false )
			{
				btn.isEnabled = true;
			}
			else if (item.ResetRemainTime < 0)
			{
				btn.isEnabled = true;
			}
			else
			{
				btn.isEnabled = false;
			}
		}
		else if( pInfo.ConstraintType == 10 )
		{
			// The count is the server's RemainBuyCount, or the full ConstraintValues when the
			// server has no record or the reset timer is negative. The cycle converts
			// ConstraintResetCycle from hours with integer division: 168 gives 7, 36 gives 1, and
			// anything under 24 gives 0.
			int timeCnt = 0;
		
			if( isServerDataCheck == true )
			{
				timeCnt = item.RemainBuyCount;
				
				if( pInfo.ConstraintType == 10 &&
				   item.ResetRemainTime < 0 )
				{
					timeCnt = pInfo.ConstraintValues;
				}
			}
			else
			{
				timeCnt = pInfo.ConstraintValues;
			}
			
			int cycle = pInfo.ConstraintResetCycle / 24;

			Left.FindChild("LimitLabel").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_667"), cycle, timeCnt);		
			Left.FindChild("Limitbg").gameObject.SetActive(true);
			
			if( timeCnt <= 0 )
			{
				btn.isEnabled = false;
			}
			else
			{
				btn.isEnabled = true;
			}
		}	
		else if( pInfo.ConstraintType == 30 )
		{
			// Types 30 and 40 differ only in label text, and neither restores the count on a
			// reset.
			int timeCnt = 0;
		
			if( isServerDataCheck == true )
			{
				timeCnt = item.RemainBuyCount;
			}
			else
			{
				timeCnt = pInfo.ConstraintValues;
			}
			
			Left.FindChild("LimitLabel").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_668"), timeCnt);
			Left.FindChild("Limitbg").gameObject.SetActive(true);
			
			if( timeCnt <= 0 )
			{
				btn.isEnabled = false;
			}
			else
			{
				btn.isEnabled = true;
			}
		}	
		else if( pInfo.ConstraintType == 40 )
		{
			int timeCnt = 0;
		
			if( isServerDataCheck == true )
			{
				timeCnt = item.RemainBuyCount;
			}
			else
			{
				timeCnt = pInfo.ConstraintValues;
			}
			
			Left.FindChild("LimitLabel").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_689"), timeCnt);		
			Left.FindChild("Limitbg").gameObject.SetActive(true);
			
			if( timeCnt <= 0 )
			{
				btn.isEnabled = false;
			}
			else
			{
				btn.isEnabled = true;
			}
		}
		else
		{
			Left.FindChild("LimitLabel").GetComponent<UILabel>().text = string.Empty;
			Left.FindChild("Limitbg").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Toggles a row between name and description, using the button's normalSprite as the state:
	/// info00 means the name is showing. The background sprite and normalSprite change together so
	/// state and look stay matched. The row is the button's grandparent, through DescBtn and Right.
	/// </summary>
	public void SetDescClick()
	{		
		Transform t = UIButton.current.transform.parent.parent;
		
		Transform Right = t.FindChild("Right");
		
		string sString = Right.FindChild("DescBtn").GetComponent<UIButton>().normalSprite;
		
		if( sString.Equals("button_shop_info00") == true )
		{
			Right.FindChild("Name").gameObject.SetActive(false);
			Right.FindChild("Desc").gameObject.SetActive(true);
		
			Right.FindChild("DescBtn").FindChild("Background").GetComponent<UISprite>().spriteName = "button_shop_info01";
			Right.FindChild("DescBtn").GetComponent<UIButton>().normalSprite = "button_shop_info01";
		}
		else
		{			
			Right.FindChild("Name").gameObject.SetActive(true);
			Right.FindChild("Desc").gameObject.SetActive(false);
			
			Right.FindChild("DescBtn").FindChild("Background").GetComponent<UISprite>().spriteName = "button_shop_info00";
			Right.FindChild("DescBtn").GetComponent<UIButton>().normalSprite = "button_shop_info00";
		}
	}

	/// <summary>
	/// Parses the product index from the row name, reached from BuyBtn through Right, so rows must
	/// keep the numeric name SetItem gave them. When the balance is short, a popup for that
	/// currency is shown; for gold and Ohoo, a yes answer opens the regular shop on the matching
	/// tab. Otherwise a confirm popup with the price is shown, and a yes answer sends the purchase.
	/// </summary>
	public void SetItemClick()
	{
		int iIndex = int.Parse(UIButton.current.transform.parent.parent.gameObject.name);

		Debug.Log ("SetItemClick ==> " + iIndex);

		ProductData.ProductPriceInfo PInfo = ProductData.GetProductPrice(iIndex, EUtil.MarketType.PlayStore).Value;
		
		// Cash and other money types never fail this test and go straight to the confirm popup.
		if ((PInfo.MoneyType == EUtil.MoneyType.DuelCoin && PInfo.SellPrice > Managers.I.UserInfo.DuelCoin)
		    || (PInfo.MoneyType == EUtil.MoneyType.RaidCoin && PInfo.SellPrice > Managers.I.UserInfo.RaidCoin)
		    || (PInfo.MoneyType == EUtil.MoneyType.Gold && PInfo.SellPrice > Managers.I.UserInfo.Gold)
		    || (PInfo.MoneyType == EUtil.MoneyType.Ohoo && PInfo.SellPrice > Managers.I.UserInfo.Ohoo))
		{
			if ((PInfo.MoneyType == EUtil.MoneyType.DuelCoin && PInfo.SellPrice > Managers.I.UserInfo.DuelCoin))
			{
				//	Duel 주화 부족 메시지
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_48"), LangData.Get("Text_746"), result => 
				{
				});
			}
			else if ((PInfo.MoneyType == EUtil.MoneyType.RaidCoin && PInfo.SellPrice > Managers.I.UserInfo.RaidCoin))
			{
				//	RAID 주화 부족 메시지
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_48"), LangData.Get("Text_745"), result => 
				{
				});
			}	
			else if (PInfo.MoneyType == EUtil.MoneyType.Gold && PInfo.SellPrice > Managers.I.UserInfo.Gold)
			{
				// 보유한 골드가 부족하며, 상점 으로 이동하는 메시지
				PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.NoneGold, LangData.Get("Text_48"), LangData.Get("Text_1173"), result => 
				{
					if (result)
					{
						CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
						CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
					}
				});
			}			
			else if (PInfo.MoneyType == EUtil.MoneyType.Ohoo && PInfo.SellPrice > Managers.I.UserInfo.Ohoo)
			{
				// 보유한 오 가 부족하며, 상점 으로 이동하는 메시지
				PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.DungeonIn, LangData.Get("Text_48"), LangData.Get("Text_474"), result => 
				{
					if (result)
					{
						CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Ohoo;
						CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
					}
				});
			}
		}
		else
		{
			ProductData.ProductDataInfo? PInfo2 = ProductData.GetProduct(iIndex);
			string message = string.Format("{0}\n{1}", LangData.Get(PInfo2.Value.Name), LangData.Get("Text_742"));
			
			PopupManager.P.ShowPopup(PInfo.MoneyType, (int)PInfo.SellPrice, EUtil.PopupID.Shop, LangData.Get("Text_20"), message, result => 
			{
				if (result == true)
				{
					// Stores the current tab in the UI manager and clears CommonShop before
					// sending the buy request.
					CFunc.GetUICM().SelectSpecialShopTab = _tab;				
					Managers.I.ShopMgr.CommonShop = false;
					
					Managers.I.Web.SendBuyProduct(iIndex,0);
				}
			});
		}
	}

	public void OnBannerClick()
	{
		Application.OpenURL("http://m.naver.com");
	}

	/// <summary>
	/// Only re-shows the banner when it is active; this shop stays open.
	/// </summary>
	public void Back()
	{
		if (UIBanner.GetActive ()) {
			UIBanner.GetInst ().Visible (true);		
		}
	}
}
