/*
 * Supplies the store catalog as Soomla IStoreAssets: one virtual currency and currency packs built
 * from ProductData, with no goods or categories. Init must run before GetCurrencyPacks, which
 * otherwise returns null.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;

public class UICashAssets : IStoreAssets
{
	public const string CURRENCY_ITEM_ID = "currency_Ohoo";

	public static VirtualCurrency OHOO_CURRENCY = new VirtualCurrency("Ohoo", string.Empty, "currency_Ohoo");

	public static VirtualCurrencyPack[] vPack = null;

	public void Init()
	{
		int num = 0;
		List<ProductData.ProductDataInfo> list = new List<ProductData.ProductDataInfo>();
		// Products whose Product_ID is "-1" are skipped; num counts the rest and sizes the pack
		// array.
		foreach (ProductData.ProductDataInfo current in ProductData.ProductDataInfos.Values)
		{
			if (!current.Product_ID.Equals("-1"))
			{
				list.Add(current);
				num++;
			}
		}
		// With no purchasable products, vPack keeps whatever value it held before.
		if (num <= 0)
		{
			return;
		}
		UICashAssets.vPack = new VirtualCurrencyPack[num];
		for (int i = 0; i < list.Count; i++)
		{
			ProductData.ProductDataInfo productDataInfo = list[i];
			string name = LangData.Get(productDataInfo.Name);
			string itemId = productDataInfo.ProductIndex.ToString();
			string productId = productDataInfo.Product_ID;
			int quantity = productDataInfo.Quantity;
			// The price comes from the PlayStore entry; .Value throws an InvalidOperationException
			// if no such entry exists.
			ProductData.ProductPriceInfo? productPrice = ProductData.GetProductPrice(productDataInfo.ProductIndex, EUtil.MarketType.PlayStore);
			ProductData.ProductPriceInfo value = productPrice.Value;
			// Each pack grants Quantity units of the Ohoo currency and uses ProductIndex as its
			// item ID.
			VirtualCurrencyPack virtualCurrencyPack = new VirtualCurrencyPack(name, string.Empty, itemId, quantity, "currency_Ohoo", new PurchaseWithMarket(productId, (double)value.SellPrice));
			UICashAssets.vPack[i] = virtualCurrencyPack;
		}
	}

	public int GetVersion()
	{
		return 0;
	}

	public VirtualCurrency[] GetCurrencies()
	{
		return new VirtualCurrency[]
		{
			UICashAssets.OHOO_CURRENCY
		};
	}

	public VirtualGood[] GetGoods()
	{
		return new VirtualGood[0];
	}

	public VirtualCurrencyPack[] GetCurrencyPacks()
	{
		return UICashAssets.vPack;
	}

	public VirtualCategory[] GetCategories()
	{
		return new VirtualCategory[0];
	}
}
