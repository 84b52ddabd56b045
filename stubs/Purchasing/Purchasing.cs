// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that registers the products it is given and
// answers every purchase unpaid, unless a test made the next one paid (StandardPurchasingModule.NextPurchasePaidForTest).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Products added to a ConfigurationBuilder are copied when Initialize is called. The store
    /// controller then looks them up by id, uses up the one-shot paid flag when a purchase starts,
    /// and registers each new receipt with CrossPlatformValidator so that it validates later.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    /// <summary>Store-specific ids of one product: { id, storeName }.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) byStore[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        internal ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        // The stand-in store has no console listing: the title is the product id.
        public ProductMetadata metadata { get; }
        /// <summary>The receipt of the last paid purchase; null until then.</summary>
        public string receipt { get; internal set; }
        internal Product(string id, ProductType type)
        {
            definition = new ProductDefinition(id, type);
            metadata = new ProductMetadata { localizedTitle = id };
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(Product[] products) { all = products; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        private static bool nextPurchasePaid;

        public static StandardPurchasingModule Instance() => instance;

        /// <summary>Test hook: the next purchase of a registered product is paid.</summary>
        public static void NextPurchasePaidForTest() { nextPurchasePaid = true; }

        internal static bool TakePaid()
        {
            bool paid = nextPurchasePaid;
            nextPurchasePaid = false;
            return paid;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public void AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The storeIDs argument is ignored here, so every store uses the bare id, whereas
            // Unity IAP maps each store's own id from it. A repeated id replaces the earlier
            // product.
            products.RemoveAll(p => p.definition.id == id);
            products.Add(new Product(id, type));
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers on the next frame: OnInitialized with the registered products, or a failure when there are none.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new ProductCollection(builder.products.ToArray());
            EngineLoop.NextFrame(() =>
            {
                if (products.all.Length == 0)
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else
                    listener.OnInitialized(new StoreController(listener, products), new ExtensionProvider());
            });
        }

        private class ExtensionProvider : IExtensionProvider { }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;
            public ProductCollection products { get; }

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            /// <summary>Answers on the next frame: unpaid (PaymentDeclined) unless a test paid for it, then ProcessPurchase with a fresh receipt.</summary>
            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                bool paid = product != null && StandardPurchasingModule.TakePaid();
                EngineLoop.NextFrame(() =>
                {
                    if (product == null)
                    {
                        listener.OnPurchaseFailed(new Product(productId, ProductType.Consumable), PurchaseFailureReason.ProductUnavailable);
                        return;
                    }
                    if (!paid)
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    string transactionId = Guid.NewGuid().ToString("N");
                    product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + transactionId + "\",\"Payload\":\"" + productId + "\"}";
                    CrossPlatformValidator.Issue(product.receipt, new PurchaseReceipt(productId, DateTime.UtcNow, transactionId));
                    // The returned PurchaseProcessingResult is discarded, so Pending has no effect
                    // in this stub; in Unity IAP a pending purchase stays open and is delivered
                    // again until it is confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }
        }
    }
}
