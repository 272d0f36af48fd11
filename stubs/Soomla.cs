// Stand-in for the Soomla store (Soomla, Soomla.Store), a billing service that is not rebuilt: the
// store holds the goods of the assets it is given, and the market answers a purchase in the next
// frame, unpaid: nothing is granted. Only a test's own call to Market.AnswerPaid makes it pay.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla
{
    public static class SoomlaUtils
    {
        public static void LogError(string tag, string message)
        {
            Debug.Log("ERROR " + tag + ": " + message);
        }

        public static void LogDebug(string tag, string message)
        {
            Debug.Log(tag + ": " + message);
        }
    }
}

namespace Soomla.Store
{
    public class PurchasableVirtualItem
    {
        public string ID { get; private set; }

        public PurchasableVirtualItem(string itemId)
        {
            ID = itemId;
        }
    }

    public class VirtualGood : PurchasableVirtualItem
    {
        public VirtualGood(string itemId) : base(itemId)
        {
        }
    }

    public interface IStoreAssets
    {
        VirtualGood[] GetGoods();
    }

    public static class StoreInfo
    {
        public static List<VirtualGood> Goods = new List<VirtualGood>();
    }

    public static class Market
    {
        internal static bool paid;

        /// <summary>For a test alone: from now on the market answers paid (or unpaid again).</summary>
        public static void AnswerPaid(bool answer)
        {
            paid = answer;
        }
    }

    public static class StoreEvents
    {
        public delegate void Action();

        public static event Action OnSoomlaStoreInitialized;
        public static event System.Action<VirtualGood, int, int> OnGoodBalanceChanged;
#pragma warning disable CS0414 // the stand-in store meets no unexpected error
        public static event System.Action<int> OnUnexpectedStoreError;
#pragma warning restore CS0414
        public static event System.Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static event System.Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;

        internal static void Initialized()
        {
            if (OnSoomlaStoreInitialized != null)
                OnSoomlaStoreInitialized();
        }

        static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        internal static void Buy(VirtualGood good)
        {
            if (OnMarketPurchaseStarted != null)
                OnMarketPurchaseStarted(good);
            Engine.Later(() =>
            {
                if (!Market.paid)
                {
                    Debug.Log("[store] " + good.ID + ": not paid");
                    return;
                }
                int balance;
                balances.TryGetValue(good.ID, out balance);
                balances[good.ID] = ++balance;
                if (OnMarketPurchase != null)
                    OnMarketPurchase(good, "", new Dictionary<string, string>());
                if (OnGoodBalanceChanged != null)
                    OnGoodBalanceChanged(good, balance, 1);
            });
        }

        internal static void Reset()
        {
            OnSoomlaStoreInitialized = null;
            OnGoodBalanceChanged = null;
            OnUnexpectedStoreError = null;
            OnMarketPurchaseStarted = null;
            OnMarketPurchase = null;
            StoreInfo.Goods = new List<VirtualGood>();
            Market.paid = false;
            balances.Clear();
        }
    }

    public static class SoomlaStore
    {
        public static void Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.Goods = new List<VirtualGood>(storeAssets.GetGoods());
            StoreEvents.Initialized();
        }

        /// <summary>
        /// This stub only logs. Soomla's RefreshInventory queries the market for owned goods and
        /// updates their balances, which never happens here.
        /// </summary>
        public static void RefreshInventory()
        {
            Debug.Log("[store] inventory refreshed");
        }
    }

    public static class StoreInventory
    {
        public static void BuyItem(string itemId)
        {
            VirtualGood good = StoreInfo.Goods.Find(g => g.ID == itemId);
            // An unknown id throws ArgumentException here, where Soomla throws its
            // VirtualItemNotFoundException.
            if (good == null)
                throw new ArgumentException("No store good with id " + itemId);
            StoreEvents.Buy(good);
        }
    }
}
