// Stand-in for Unity IAP (billing): products from catalog.txt; every purchase is answered unpaid.
// Only a test's own call to UnityPurchasing.PayForTest makes the store pay.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal List<string> ids = new List<string>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) { ids.Add(id); return this; }
    }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
    }

    public class ProductMetadata
    {
        public decimal localizedPrice;
        public string isoCurrencyCode;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        public Product[] all;
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public static class UnityPurchasing
    {
        static IStoreListener listener;
        static Store store;
        static readonly HashSet<string> paidForTest = new HashSet<string>();

        /// <summary>Offers the added products that the catalog prices (lines of: id price currency).</summary>
        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            listener = storeListener;
            // Prices and currencies come from catalog.txt beside the program, not from a store as
            // in Unity IAP, and a missing file throws out of Initialize.
            var catalog = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "catalog.txt"))
                .Select(l => l.Split(' ')).Where(p => p.Length == 3).ToDictionary(p => p[0]);
            var products = builder.ids.Where(catalog.ContainsKey).Select(id => new Product
            {
                definition = new ProductDefinition { id = id, storeSpecificId = id },
                metadata = new ProductMetadata { localizedPrice = decimal.Parse(catalog[id][1], System.Globalization.CultureInfo.InvariantCulture), isoCurrencyCode = catalog[id][2] }
            });
            store = new Store { products = new ProductCollection { all = products.ToArray() } };
            // The listener hears OnInitialized before Initialize returns, whereas Unity IAP
            // answers asynchronously later.
            listener.OnInitialized(store, store);
        }

        /// <summary>For a test's own call only: the store pays for the next purchase of the product.</summary>
        public static void PayForTest(string productId) => paidForTest.Add(productId);

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public ProductCollection products { get; set; }
            public void InitiatePurchase(Product product)
            {
                if (paidForTest.Remove(product.definition.id))
                {
                    // The returned result is ignored, so no purchase is held back and delivered
                    // again, as Unity does for one answered Pending.
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    return;
                }
                Console.WriteLine("[store] purchase of " + product.definition.id + " not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
            /// <summary>
            /// Reports failure at once and restores nothing, whereas Unity replays earlier
            /// purchases through ProcessPurchase.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => callback(false);
        }
    }
}
