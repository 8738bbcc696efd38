using UnityEngine;
using Soomla.Store;

/// <summary>
/// ストアアセット.
/// </summary>
public class StoreAssets : IStoreAssets
{
	/// <summary>
	/// Version of the asset definition handed to SOOMLA. It stays at 0 whatever the asset list
	/// holds.
	/// </summary>
	public int GetVersion()
	{
		return 0;
	}
	
	/// <summary>
	/// The giri shutter product ID.
	/// </summary>
	private static readonly string GIRI_SHUTTER_PRODUCT_ID = "com.dalrenix.duriantrain.shutter";

	/// <summary>
	/// The giri shutter good.
	/// </summary>
	public static readonly VirtualGood GIRI_SHUTTER_GOOD = new SingleUseVG (
		                                                      "Giri Giri Shutter", "<discription>", "giri_giri_shutter",
		                                                      new PurchaseWithMarket (
			                                                      GIRI_SHUTTER_PRODUCT_ID, 100.0)
	                                                      );
	
	/// <summary>
	/// The pm5 product ID.
	/// </summary>
	private static readonly string PM5_PRODUCT_ID = "com.dalrenix.duriantrain.1sec";

	/// <summary>
	/// The pm5 good.
	/// </summary>
	public static readonly VirtualGood PM5_GOOD = new SingleUseVG (
		                                                      "Plus Minus 5sec", "<discription>", "pm5",
		                                                      new PurchaseWithMarket (
			                                                      PM5_PRODUCT_ID, 100.0)
	                                                      );

	/// <summary>
	/// Gets the currencies.
	/// </summary>
	/// <returns>The currencies.</returns>
	public VirtualCurrency[] GetCurrencies ()
	{
		// The store has no currencies, currency packs or categories, only the two single-use
		// goods.
		return new VirtualCurrency[]{};	
	}
	
	/// <summary>
	/// Gets the goods.
	/// </summary>
	/// <returns>The goods.</returns>
	public VirtualGood[] GetGoods ()
	{
		return new VirtualGood[]{
			GIRI_SHUTTER_GOOD,
			PM5_GOOD
		};
	}
	
	/// <summary>
	/// Gets the currency packs.
	/// </summary>
	/// <returns>The currency packs.</returns>
	public VirtualCurrencyPack[] GetCurrencyPacks ()
	{
		return new VirtualCurrencyPack[]{};
	}
	
	/// <summary>
	/// Gets the categories.
	/// </summary>
	/// <returns>The categories.</returns>
	public VirtualCategory[] GetCategories ()
	{
		return new VirtualCategory[]{};
	}
}
