// Stand-in for the shop's billing service (the Soomla store API that src/IAPController.cs and
// src/AssetImplementation.cs call). It is a plain stand-in: no store, no money. It keeps the
// assets it is given, raises the store's events, and never takes a payment: a purchase is started
// and then cancelled, unless a test itself sets SoomlaStore.TestPays.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    /// <summary>What the game hands to SoomlaStore.Initialize: its currencies, packs and goods.</summary>
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualGood[] GetGoods();
        VirtualCategory[] GetCategories();
    }

    public abstract class VirtualItem
    {
        public string Name;
        public string Description;
        public string ItemId;

        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId) { }
    }

    /// <summary>How an item is paid for.</summary>
    public abstract class PurchaseType
    {
    }

    /// <summary>Paid for with real money in the market.</summary>
    public class PurchaseWithMarket : PurchaseType
    {
        public string ProductId;
        public double Price;

        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount,
                                   string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }
    }

    public class VirtualGood : PurchasableVirtualItem
    {
        public VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class EquippableVG : VirtualGood
    {
        public EquippableVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class UpgradeVG : VirtualGood
    {
        public UpgradeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCategory
    {
        public string Name;
        public List<string> GoodItemIds = new List<string>();
    }

    /// <summary>Thrown when an item id is not among the store's assets.</summary>
    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string itemId)
            : base("No virtual item with id '" + itemId + "' in the store's assets.") { }
    }

    /// <summary>
    /// The store's events. Plain static delegate fields (null when nobody listens), so that a test
    /// can also set one back to null.
    /// </summary>
    public static class StoreEvents
    {
        public delegate void Action();

        public static System.Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static System.Action<PurchasableVirtualItem> OnMarketRefund;
        public static System.Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static System.Action<EquippableVG> OnGoodEquipped;
        public static System.Action<EquippableVG> OnGoodUnEquipped;
        public static System.Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
        public static Action OnBillingSupported;
        public static Action OnBillingNotSupported;
        public static System.Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static System.Action<PurchasableVirtualItem> OnItemPurchaseStarted;
        public static System.Action<string> OnUnexpectedErrorInStore;
        public static System.Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static System.Action<VirtualGood, int, int> OnGoodBalanceChanged;
        public static System.Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static Action OnRestoreTransactionsStarted;
        public static System.Action<bool> OnRestoreTransactionsFinished;
        public static Action OnSoomlaStoreInitialized;
        public static Action OnIabServiceStarted;
        public static Action OnIabServiceStopped;
    }

    public static class SoomlaStore
    {
        /// <summary>
        /// For tests only: when true, StoreInventory.BuyItem completes the purchase (raises
        /// OnMarketPurchase) instead of cancelling it. Default false; no game code sets it.
        /// </summary>
        public static bool TestPays;

        internal static IStoreAssets Assets;

        /// <summary>Keeps the assets and raises OnSoomlaStoreInitialized.</summary>
        public static bool Initialize(IStoreAssets storeAssets)
        {
            Assets = storeAssets;
            Console.WriteLine("[billing] store initialized");
            StoreEvents.OnSoomlaStoreInitialized?.Invoke();
            return true;
        }

        public static void StartIabServiceInBg()
        {
            Console.WriteLine("[billing] billing service started");
            StoreEvents.OnIabServiceStarted?.Invoke();
        }

        public static void StopIabServiceInBg()
        {
            Console.WriteLine("[billing] billing service stopped");
            StoreEvents.OnIabServiceStopped?.Invoke();
        }

        internal static PurchasableVirtualItem FindPurchasable(string itemId)
        {
            if (Assets == null)
                return null;
            foreach (VirtualCurrencyPack pack in Assets.GetCurrencyPacks() ?? new VirtualCurrencyPack[0])
                if (pack != null && pack.ItemId == itemId)
                    return pack;
            foreach (VirtualGood good in Assets.GetGoods() ?? new VirtualGood[0])
                if (good != null && good.ItemId == itemId)
                    return good;
            return null;
        }
    }

    public static class StoreInventory
    {
        /// <summary>
        /// Throws VirtualItemNotFoundException (its message names the id) for an id that the kept
        /// assets lack. Otherwise raises OnMarketPurchaseStarted and then OnMarketPurchaseCancelled,
        /// since this stand-in takes no payment; only when a test has set SoomlaStore.TestPays does
        /// it raise OnMarketPurchase instead of cancelling.
        /// </summary>
        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem item = SoomlaStore.FindPurchasable(itemId);
            if (item == null)
                throw new VirtualItemNotFoundException(itemId);

            StoreEvents.OnMarketPurchaseStarted?.Invoke(item);
            Console.WriteLine("[billing] purchase of " + itemId + (SoomlaStore.TestPays ? " paid" : " cancelled: this stand-in takes no payment"));
            if (SoomlaStore.TestPays)
                StoreEvents.OnMarketPurchase?.Invoke(item, string.Empty, new Dictionary<string, string>());
            else
                StoreEvents.OnMarketPurchaseCancelled?.Invoke(item);
        }
    }
}
