// Stand-in for the Soomla store (Soomla.Store): in-app billing that is never reached, so a purchase is never paid by itself;
// a test pays one with StoreInventory.CompletePurchase, which raises StoreEvents.OnMarketPurchase as the market would.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		VirtualCurrencyPack[] GetCurrencyPacks();
	}

	public static class SoomlaStore
	{
		internal static IStoreAssets assets;

		public static void Initialize(IStoreAssets storeAssets) { assets = storeAssets; }
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
	}

	public static class StoreInventory
	{
		// The market's payment screen: it never answers here.
		public static void BuyItem(string itemId) { }

		// Host hook for tests: the market reports the item paid, with its receipt.
		public static void CompletePurchase(string itemId, string originalJson, string signature)
		{
			PurchasableVirtualItem item = Array.Find(SoomlaStore.assets.GetCurrencyPacks(), p => p.ItemId == itemId);
			StoreEvents.OnMarketPurchase(item, string.Empty, new Dictionary<string, string> { { "originalJson", originalJson }, { "signature", signature } });
		}
	}

	public class VirtualItem
	{
		public string ItemId;

		public VirtualItem(string name, string description, string itemId) { ItemId = itemId; }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public class PurchasableVirtualItem : VirtualItem
	{
		public PurchasableVirtualItem(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public PurchaseWithMarket PurchaseType;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseWithMarket purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
	}

	public class VirtualGood { }

	public class VirtualCategory { }

	public class PurchaseWithMarket
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
	}

	// The market never sends its price texts, so they stay empty (the shop screens then show "BUY").
	public class MarketItem
	{
		public string ProductId;
		public double Price;
		public string MarketCurrencyCode = string.Empty;
		public string MarketPriceAndCurrency = string.Empty;

		public MarketItem(string productId, double price) { ProductId = productId; Price = price; }
	}
}
