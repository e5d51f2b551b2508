using UnityEngine;
using Soomla;
using Soomla.Store;

/// <summary>
/// Supplies the store catalog passed to SoomlaStore.Initialize: two currencies and six currency
/// packs, with no goods or categories.
/// </summary>
public class AssetImplementation : IStoreAssets 
{
	  
    /// <summary>
    /// These static initializers use the item id constants declared further down. This works
    /// because const values are fixed at compile time, not set in declaration order.
    /// </summary>
    public static VirtualCurrency GEM_CURRENCY = new VirtualCurrency(
        "gem",						// name
        string.Empty,							// description
        GEM_CURRENCY_ITEMID		// item id
    );
    
    public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency(
	    "coin",						// name
	    string.Empty,						// description
	    COIN_CURRENCY_ITEMID		// item id
    );
    
    /// <summary>
    /// The currency id here is a literal that must match GEM_CURRENCY_ITEMID. Renaming the constant
    /// alone would leave the pack pointing at a missing currency. The gem packs cost 120, 110 and
    /// 100 per gem (3000/25, 5500/50, 10000/100).
    /// </summary>
    public static VirtualCurrencyPack GEM_PACK_1 = new VirtualCurrencyPack(
			"gpack_1",					// name
			"A pack of x gems",			// description
			GEM_PACK_1_ITEMID,	// item id
			25,								// number of currencies in the pack
			"gem_currency",		// the currency associated with this pack
			new PurchaseWithMarket(GEM_PACK_1_ITEMID, 3000.00)	
	);

	public static VirtualCurrencyPack GEM_PACK_2 = new VirtualCurrencyPack(
			"gpack_2",					// name
			"A pack of x gems",			// description
			GEM_PACK_2_ITEMID,	// item id
			50,								// number of currencies in the pack
			"gem_currency",	// the currency associated with this pack
			new PurchaseWithMarket(GEM_PACK_2_ITEMID, 5500.00)
	);
    public static VirtualCurrencyPack GEM_PACK_3 = new VirtualCurrencyPack(
			"gpack_3",					// name
			"A pack of x gems",			// description
			GEM_PACK_3_ITEMID,	// item id
			100,								// number of currencies in the pack
			"gem_currency",	// the currency associated with this pack
			new PurchaseWithMarket(GEM_PACK_3_ITEMID, 10000.00)
	);
	
    /// <summary>
    /// Coin packs use the literal "coin_currency", which must match COIN_CURRENCY_ITEMID. They give
    /// 1500, 1600 and about 1667 coins per unit of price.
    /// </summary>
    public static VirtualCurrencyPack COIN_PACK_1 = new VirtualCurrencyPack(
			"cpack_1",					// name
			"A pack of x coins",			// description
			COIN_PACK_1_ITEMID,	// item id
			3000000,								// number of currencies in the pack
			"coin_currency",	// the currency associated with this pack
			new PurchaseWithMarket(COIN_PACK_1_ITEMID, 2000.00)
	);
	
	public static VirtualCurrencyPack COIN_PACK_2 = new VirtualCurrencyPack(
			"cpack_2",					// name
			"A pack of x coins",			// description
			COIN_PACK_2_ITEMID,	// item id
			8000000,								// number of currencies in the pack
			"coin_currency",	// the currency associated with this pack
			new PurchaseWithMarket(COIN_PACK_2_ITEMID, 5000.00)
	);
	
	public static VirtualCurrencyPack COIN_PACK_3 = new VirtualCurrencyPack(
			"cpack_3",					// name
			"A pack of x coins",			// description
			COIN_PACK_3_ITEMID,	// item id
			15000000,								// number of currencies in the pack
			"coin_currency",	// the currency associated with this pack
			new PurchaseWithMarket(COIN_PACK_3_ITEMID, 9000.00)
	);
	

    public const string GEM_CURRENCY_ITEMID = "gem_currency";
    public const string COIN_CURRENCY_ITEMID = "coin_currency";
	
    /// <summary>
    /// These ids also serve as case labels in IAPController.OnPurchaseDone, so they must stay const
    /// and stay distinct.
    /// </summary>
    public const string GEM_PACK_1_ITEMID = "gem_pack_1";
    public const string GEM_PACK_2_ITEMID = "gem_pack_2";
    public const string GEM_PACK_3_ITEMID = "gem_pack_3";
    public const string COIN_PACK_1_ITEMID = "coin_pack_1";
    public const string COIN_PACK_2_ITEMID = "coin_pack_2";
    public const string COIN_PACK_3_ITEMID = "coin_pack_3";



	public int GetVersion()
	{
		return 0;
	}

	public VirtualCurrency[] GetCurrencies()
	{
		return new VirtualCurrency[]{GEM_CURRENCY, COIN_CURRENCY};
	}

	public VirtualCurrencyPack[] GetCurrencyPacks()
	{
		return new VirtualCurrencyPack[] {GEM_PACK_1, GEM_PACK_2, GEM_PACK_3, COIN_PACK_1, COIN_PACK_2, COIN_PACK_3};
	}

	/// <summary>
	/// This is empty on purpose; the catalog sells only currency packs.
	/// </summary>
	public VirtualGood[] GetGoods()
	{
		return new VirtualGood[]{};
	}

	public VirtualCategory[] GetCategories()
	{
		return new VirtualCategory[]{};
	}
}
