// Stand-in for the Soomla store plug-in (namespaces Soomla, Soomla.Store, Soomla.Analytics), a
// billing service: it answers unpaid. BuyItem completes no purchase and every balance stays 0;
// only a test's own call may set a balance or raise OnItemPurchased.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Analytics { }

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public class VirtualItem
    {
        public string Name;
        public string ItemId;
    }

    public class VirtualCurrency : VirtualItem { }
    public class VirtualCurrencyPack : VirtualItem { }

    public class VirtualGood : VirtualItem
    {
        public PurchaseWithMarket PurchaseType;
    }

    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseWithMarket purchaseType)
        {
            Name = name;
            ItemId = itemId;
            PurchaseType = purchaseType;
        }
    }

    public class PurchaseWithMarket
    {
        public string ProductId;
        public float Price;

        public PurchaseWithMarket(string productId, float price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    public class VirtualCategory
    {
        public string Name;
        public List<string> GoodItemIds;

        public VirtualCategory(string name, List<string> goodItemIds)
        {
            Name = name;
            GoodItemIds = goodItemIds;
        }
    }

    public static class SoomlaStore
    {
        internal static IStoreAssets assets;

        public static void Initialize(IStoreAssets storeAssets)
        {
            assets = storeAssets;
            Engine.Log("store ready: " + storeAssets.GetGoods().Length + " goods");
        }
    }

    public static class StoreInventory
    {
        /// <summary>Owned items by id; nothing here adds to it, only a test's own call.</summary>
        public static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        public static int GetItemBalance(string itemId)
        {
            return balances.TryGetValue(itemId, out var balance) ? balance : 0;
        }

        public static void BuyItem(string itemId)
        {
            Engine.Log("store: " + itemId + " not bought (the store stand-in answers unpaid)");
        }
    }

    public static class StoreEvents
    {
        public static System.Action<VirtualItem, string> OnItemPurchased = delegate { };
    }
}
