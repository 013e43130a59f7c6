/*
 * Describes the store catalog passed to SoomlaStore.Initialize. It holds one lifetime good bought
 * through the market under a single product id and one category that lists it. The currency and
 * currency pack lists are empty.
 */
using UnityEngine;
using Soomla;
using Soomla.Store;
using System.Collections.Generic;

public class StoreAssets : IStoreAssets
{
    /// <summary>
    /// This one id names the good, its category entry and its market purchase, so all three stay
    /// matched only while they share it.
    /// </summary>
    public const string SPECIAL_BUNDLE_PRODUCT_ID = "lorrorix.slr.specialbundle";

    public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory("General"
                                                        , new List<string>(new string[]{
            SPECIAL_BUNDLE_PRODUCT_ID
        }));

    //product not consumabe or like
    public static VirtualGood SPECIAL_BUNDLE = new LifetimeVG(
        "Super Little Runner Special Bundle",
        "A special bundle of three unique characters.",  //desc
        SPECIAL_BUNDLE_PRODUCT_ID,
        new PurchaseWithMarket(SPECIAL_BUNDLE_PRODUCT_ID, 1.99f)
        );

    public int GetVersion()
    {
        return 0;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] {
        };
    }

    public VirtualGood[] GetGoods()
    {
        return new VirtualGood[]{
            SPECIAL_BUNDLE
        };
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return new VirtualCurrencyPack[] {
        };
    }

    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[]{
            GENERAL_CATEGORY
        };
    }
}
