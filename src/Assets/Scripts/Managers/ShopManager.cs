using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

// 상점 : 서버가 주는 상품별 구매 제한(ShopItems)과 스토어(Soomla) 결제
public class ShopManager : MonoBehaviour
{
	public class ShopItem
	{
		public int Index;				// ProductIndex
		public int ConstraintType;
		public int RemainBuyCount;
		public int FreeRemainTime;		// 무료까지 남은 초
		public int ResetRemainTime;		// 제한 초기화까지 남은 초
	}

	public List<ShopItem> ShopItems = new List<ShopItem>();
	public bool isLoaded;
	public bool CommonShop;				// 구매가 일반 상점(UIShop)에서인지, 특별 상점(UISpecialShop)에서인지

	public void Initialize()
	{
		ShopItems.Clear();
		isLoaded = false;
	}

	public void Delete()
	{
		ShopItems.Clear();
		StoreEvents.OnMarketPurchase -= OnMarketPurchase;
	}

	// 테이블의 결제 상품으로 스토어를 연다.
	public void SetupShop()
	{
		UICashAssets assets = new UICashAssets();
		assets.Init();
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		SoomlaStore.Initialize(assets);
		isLoaded = true;
	}

	// 스토어 결제 (itemId 는 ProductIndex)
	public void RequestBuy(string itemId)
	{
		StoreInventory.BuyItem(itemId);
	}

	// 결제가 끝나면 영수증을 서버로
	void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
	{
		SingletonMono<Managers>.I.Web.SendBuyproduct_Inapp(pvi.ItemId, (int)EUtil.MarketType.PlayStore, extra["originalJson"], extra["signature"]);
	}

	public MarketItem GetMarketItem(string productId)
	{
		if (UICashAssets.vPack != null)
		{
			foreach (VirtualCurrencyPack pack in UICashAssets.vPack)
			{
				if (pack.PurchaseType.MarketItem.ProductId == productId)
				{
					return pack.PurchaseType.MarketItem;
				}
			}
		}
		return null;
	}

	public ShopItem GetShopItem(int productIndex)
	{
		return ShopItems.Find(item => item.Index == productIndex);
	}

	public bool isShopItem(int productIndex)
	{
		return GetShopItem(productIndex) != null;
	}

	// 무료로 살 수 있는 상품(무료 스킵, 타임 골드)이 탭(None 이면 모두)에 있는지
	public bool IsHaveFreeProduct(EUtil.ShopTab tab)
	{
		foreach (ProductData.ProductDataInfo pInfo in ProductData.ProductDataInfos.Values)
		{
			if ((tab == EUtil.ShopTab.None || pInfo.ShopCategory == tab) && (pInfo.ConstraintType == 1 || pInfo.ConstraintType == 2))
			{
				ShopItem item = GetShopItem(pInfo.ProductIndex);
				if (item == null || item.FreeRemainTime <= 0)
				{
					return true;
				}
			}
		}
		return false;
	}
}
