// Stand-in for the in-app billing plug-in (UnityEngine.Purchasing): no store is reached, and it
// answers unpaid. The store starts and lists the products it is given; a purchase is declined
// unless a test's own call sets StandInStore.receiptOfNextPurchase, and even then the receipt
// validator refuses every receipt. The generated key classes hold no key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) byStore[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        internal string For(string store) => byStore.TryGetValue(store, out var id) ? id : null;
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
        internal Product(ProductDefinition d) { definition = d; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs = null)
        {
            products.Add(new ProductDefinition(id, storeIDs?.For(GooglePlay.Name) ?? id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener);
            store.products.list.AddRange(builder.products.Select(d => new Product(d)));
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The store of this machine: it declines every purchase unless a test sets a receipt for the next one.</summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        /// <summary>Set only by a test's own call: the receipt the store hands over for the next purchase.</summary>
        public static string receiptOfNextPurchase;
        readonly IStoreListener listener;
        internal StandInStore(IStoreListener l) { listener = l; }

        public ProductCollection products { get; } = new ProductCollection();
        public void InitiatePurchase(Product product)
        {
            string receipt = receiptOfNextPurchase;
            receiptOfNextPurchase = null;
            if (receipt == null) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
            product.receipt = receipt;
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
        public void RestoreTransactions(Action<bool> callback) => callback(true);
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
}

namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions : Extension.IStoreExtension { void RestoreTransactions(Action<bool> callback); }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception { public IAPSecurityException(string m) : base(m) { } }

    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
    }

    // With no key there is nothing to check a receipt against, so every receipt is refused.
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
        public IPurchaseReceipt[] Validate(string receipt) => throw new IAPSecurityException("Receipt could not be validated: no store key");
    }

    /// <summary>The generated key class: it holds no key.</summary>
    public static class GooglePlayTangle { public static byte[] Data() => new byte[0]; }
    /// <summary>The generated key class: it holds no key.</summary>
    public static class AppleTangle { public static byte[] Data() => new byte[0]; }
}
