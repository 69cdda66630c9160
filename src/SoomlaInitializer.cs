/*
 * Describes the store catalog given to the Soomla store: four single-use coin packs, each bought
 * through the platform market. It declares no currencies, currency packs or categories, and it
 * reports version 0.
 */
using UnityEngine;
using Soomla.Store;


public class SoomlaInitializer : IStoreAssets {

	public const string COINS1_ITEM_ID = "coins1";
	public const string COINS2_ITEM_ID = "coins2";
	public const string COINS3_ITEM_ID = "coins3";
	public const string COINS4_ITEM_ID = "coins4";

	/// <summary>
	/// Each market product id is passed both as the good's id argument and to PurchaseWithMarket,
	/// so both refer to the same string.
	/// </summary>
	public const string COINS1_PRODUCT_ID = "coinpack0";
	public const string COINS2_PRODUCT_ID = "coinpack1";
	public const string COINS3_PRODUCT_ID = "coinpack2";
	public const string COINS4_PRODUCT_ID = "coinpack3";

	/** Virtual Goods **/
	
	public static VirtualGood COINSPACK1 = new SingleUseVG(
		"Coin Pack 1",
		"50,000 coins",
		COINS1_PRODUCT_ID,
		new PurchaseWithMarket(COINS1_PRODUCT_ID, 0.99));

	public static VirtualGood COINSPACK2 = new SingleUseVG(
		"Coin Pack 2",
		"115,000 coins",
		COINS2_PRODUCT_ID,
		new PurchaseWithMarket(COINS2_PRODUCT_ID, 1.99));

	public static VirtualGood COINSPACK3 = new SingleUseVG(
		"Coin Pack 3",
		"250,000 coins",
		COINS3_PRODUCT_ID,
		new PurchaseWithMarket(COINS3_PRODUCT_ID, 3.99));

	public static VirtualGood COINSPACK4 = new SingleUseVG(
		"Coin Pack 4",
		"415,000 coins",
		COINS4_PRODUCT_ID,
		new PurchaseWithMarket(COINS4_PRODUCT_ID, 5.99));


	public int GetVersion()
	{
		return 0;
	}
	
	
	public VirtualCurrency[] GetCurrencies()
	{
		return new VirtualCurrency[]{};
	}
	
	
	/// <summary>
	/// Returns a new array on each call, but the array holds the same four static good instances.
	/// </summary>
	public VirtualGood[] GetGoods() {
		return new VirtualGood[] {
			COINSPACK1,COINSPACK2,COINSPACK3,COINSPACK4
		};
	}
	
	
	public VirtualCurrencyPack[] GetCurrencyPacks()
	{
		return new VirtualCurrencyPack[]{
		};
	}
	
	
	public VirtualCategory[] GetCategories() 
	{
		return new VirtualCategory[]{
		};
	}
}
