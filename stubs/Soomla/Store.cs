// Stand-in for the SOOMLA store plug-in (in-app billing). It keeps the catalogue handed to
// SoomlaStore.Initialize and answers purchases for a market that is not here: a purchase is
// answered unpaid unless a test's own call sets MarketAnswersPaid.
using System;
using System.Collections.Generic;
using System.Globalization;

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

    public abstract class VirtualItem
    {
        public string Name;
        public string Description;
        public string ItemId { get; }

        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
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

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCurrency { }
    public class VirtualCurrencyPack { }
    public class VirtualCategory { }

    public abstract class PurchaseType
    {
        public abstract string GetPrice();
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public string ProductId;
        public double Price;

        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }

        public override string GetPrice()
        {
            return Price.ToString(CultureInfo.InvariantCulture);
        }
    }

    public class MarketItem
    {
        public string ProductId;
        public string MarketPriceAndCurrency;
    }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static Action<List<MarketItem>> OnMarketItemsRefreshFinished;
    }

    public static class SoomlaStore
    {
        internal static readonly Dictionary<string, VirtualGood> Catalogue = new Dictionary<string, VirtualGood>();

        /// <summary>
        /// How the missing market answers a purchase. Only a test's own call sets it; the game and
        /// the example never do, so every purchase there is unpaid.
        /// </summary>
        public static bool MarketAnswersPaid;

        public static bool Initialize(IStoreAssets storeAssets)
        {
            Catalogue.Clear();
            foreach (VirtualGood good in storeAssets.GetGoods())
            {
                Catalogue[good.ItemId] = good;
            }
            // There is no market to ask, so its list of items is empty.
            StoreEvents.OnMarketItemsRefreshFinished?.Invoke(new List<MarketItem>());
            return true;
        }
    }

    public static class StoreInventory
    {
        public static void BuyItem(string itemId)
        {
            if (!SoomlaStore.Catalogue.TryGetValue(itemId, out VirtualGood good))
            {
                throw new InvalidOperationException("Couldn't find a VirtualItem with itemId: " + itemId);
            }
            if (!SoomlaStore.MarketAnswersPaid)
            {
                Console.WriteLine("Store: the market answered the purchase of " + itemId + " unpaid");
                return;
            }
            StoreEvents.OnMarketPurchase?.Invoke(good, string.Empty, new Dictionary<string, string>());
        }
    }
}
