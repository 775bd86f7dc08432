// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that lists the configured products, answers every purchase as declined at the next frame and pays only when a test calls UnityPurchasing.DeliverPurchase.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum ProductType { Consumable, NonConsumable, Subscription }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, bool availableToPurchase)
        {
            this.definition = definition;
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get; private set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> items;

        internal ProductCollection(List<Product> items)
        {
            this.items = items;
        }

        public Product WithID(string id)
        {
            foreach (Product p in items)
            {
                if (p.definition.id == id)
                {
                    return p;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> idByStore = new Dictionary<string, string>();

        public void Add(string id, string store)
        {
            idByStore[store] = id;
        }

        internal string ForStore(string store)
        {
            string id;
            return idByStore.TryGetValue(store, out id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return idByStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        private ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string store = Application.platform == RuntimePlatform.Android ? GooglePlay.Name : AppleAppStore.Name;
            string storeId = storeIDs == null ? null : storeIDs.ForStore(store);
            products.RemoveAll(p => p.definition.id == id);
            // Every product is marked available here; in Unity IAP that flag comes from the
            // store's answer about the product.
            products.Add(new Product(new ProductDefinition(id, storeId ?? id), true));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static IStoreListener listener;
        private static StoreController controller;

        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            Debug.Log("UnityPurchasing: initialize with " + builder.products.Count + " product(s)");
            if (builder.products.Count == 0)
            {
                storeListener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            listener = storeListener;
            controller = new StoreController(storeListener, new List<Product>(builder.products));
            // OnInitialized runs before Initialize returns here; Unity IAP calls it
            // asynchronously, once the store has answered.
            storeListener.OnInitialized(controller, new ExtensionProvider());
        }

        /// <summary>Test-only: acts as the store reporting a completed payment for productId; the host never calls it.</summary>
        public static PurchaseProcessingResult DeliverPurchase(string productId)
        {
            if (listener == null)
            {
                throw new InvalidOperationException("UnityPurchasing is not initialized");
            }
            Product product = controller.products.WithID(productId)
                ?? new Product(new ProductDefinition(productId, productId), false);
            Debug.Log("UnityPurchasing: payment received for " + productId);
            // The result is only passed back; Unity IAP keeps a Pending purchase open and delivers
            // it again until ConfirmPendingPurchase is called.
            return listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener owner;

            public StoreController(IStoreListener owner, List<Product> items)
            {
                this.owner = owner;
                products = new ProductCollection(items);
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                if (product == null)
                {
                    Debug.Log("UnityPurchasing: purchase of no product ignored");
                    return;
                }
                if (products.WithID(product.definition.id) == null)
                {
                    Debug.Log("UnityPurchasing: " + product.definition.id + " is not a configured product");
                    owner.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                Debug.Log("UnityPurchasing: payment for " + product.definition.storeSpecificId + " declined");
                EngineLoop.NextFrame(() => owner.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }
        }

        private class ExtensionProvider : IExtensionProvider
        {
            private readonly AppleExtensions apple = new AppleExtensions();

            public T GetExtension<T>()
            {
                if (apple is T)
                {
                    return (T)(object)apple;
                }
                return default(T);
            }
        }

        private class AppleExtensions : IAppleExtensions
        {
            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("UnityPurchasing: restore transactions, nothing to restore");
                if (callback != null)
                {
                    // Success is reported at once and nothing is replayed; on the App Store, Unity
                    // IAP first calls ProcessPurchase for each restored purchase.
                    callback(true);
                }
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    internal class IAPSecurityException : Exception
    {
    }
}
