// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that lists the registered products and answers every purchase as not paid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IPurchasingModule { }
    public class StandardPurchasingModule : IPurchasingModule { public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); } }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition(id)); return this; }
    }

    public class ProductDefinition
    {
        public string id;
        public ProductDefinition(string id) { this.id = id; }
    }
    public class ProductMetadata { public string localizedPriceString, isoCurrencyCode; }
    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get { return true; } }
        /// <summary>
        /// In this stub, hasReceipt is always false and receipt always null. In Unity IAP, a
        /// product the store holds a receipt for reports it here.
        /// </summary>
        public bool hasReceipt { get { return false; } }
        public string receipt { get { return null; } }
    }
    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product WithID(string id) { return list.Find(p => p.definition.id == id); }
    }
    public class PurchaseEventArgs { public Product purchasedProduct { get; private set; } public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; } }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }
    public interface IStoreController { ProductCollection products { get; } void InitiatePurchase(Product product); }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public static class UnityPurchasing
    {
        // Prices the store shows by product id (host-settable); unlisted products show the placeholder.
        public static Dictionary<string, string> prices = new Dictionary<string, string>();
        public static string placeholderPrice = "-", isoCurrencyCode = "USD";

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener };
            foreach (var d in builder.products)
            {
                string price;
                if (!prices.TryGetValue(d.id, out price)) price = placeholderPrice;
                store.products.list.Add(new Product { definition = d, metadata = new ProductMetadata { localizedPriceString = price, isoCurrencyCode = isoCurrencyCode } });
            }
            // OnInitialized runs before Initialize returns. Unity IAP reports initialization
            // later, asynchronously.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();
            public void InitiatePurchase(Product product) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); }
            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }
    }
}
