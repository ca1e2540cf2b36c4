// Stands in for UnityEngine.Purchasing (Unity IAP), the billing service, in its plain shape.
// It answers unpaid: a purchase fails with PurchaseFailureReason.PaymentDeclined, unless a test's own
// call set UnityPurchasing.NextPurchasePays; restore finds nothing. Every answer comes at once
// (the listener is called before the call returns).
//
// Host knobs (public static on UnityPurchasing, reset by HostReset):
//   Prices            - product id -> localized price string; an id not in it costs DefaultPrice.
//   DefaultPrice      - "$0.99".
//   NextPurchasePays  - true makes the next InitiatePurchase go through (ProcessPurchase); it turns false again.
//   DeclineReason     - the reason an unpaid purchase fails with (PaymentDeclined; UserCancelled for a cancel).
//   StoreAvailable    - false makes Initialize answer OnInitializeFailed(PurchasingUnavailable).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Subscription is not declared here, unlike the real ProductType.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Definitions = new List<ProductDefinition>();

        /// <summary>
        /// The module is ignored; the real builder takes its store settings from it.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }
        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        public static Dictionary<string, string> Prices = new Dictionary<string, string>();
        public static string DefaultPrice = "$0.99";
        public static bool NextPurchasePays;
        public static PurchaseFailureReason DeclineReason = PurchaseFailureReason.PaymentDeclined;
        public static bool StoreAvailable = true;

        static void HostReset()
        {
            Prices = new Dictionary<string, string>();
            DefaultPrice = "$0.99";
            NextPurchasePays = false;
            DeclineReason = PurchaseFailureReason.PaymentDeclined;
            StoreAvailable = true;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (!StoreAvailable)
            {
                EngineHost.Record("purchasing", "store unavailable");
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }
            var products = builder.Definitions.Select(d => new Product(d,
                new ProductMetadata(Prices.TryGetValue(d.id, out var price) ? price : DefaultPrice))).ToArray();
            EngineHost.Record("purchasing", "store initialized with " + products.Length + " products");
            var store = new Store(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId) => InitiatePurchase(products.WithID(productId));

            public void InitiatePurchase(Product product)
            {
                if (product == null || !products.all.Contains(product))
                {
                    EngineHost.Record("purchasing", "unknown product");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                }
                else if (NextPurchasePays)
                {
                    NextPurchasePays = false;
                    EngineHost.Record("purchasing", "paid " + product.definition.id);
                    // The returned PurchaseProcessingResult is discarded, so Pending acts like
                    // Complete; in Unity IAP a Pending purchase stays open until
                    // ConfirmPendingPurchase, which this IStoreController lacks, and is delivered
                    // again on a later start.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    EngineHost.Record("purchasing", "declined " + product.definition.id + ": " + DeclineReason);
                    listener.OnPurchaseFailed(product, DeclineReason);
                }
            }

            public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

            public void RestoreTransactions(Action<bool> callback)
            {
                EngineHost.Record("purchasing", "restore: nothing to restore");
                callback?.Invoke(true);
            }
        }
    }
}
