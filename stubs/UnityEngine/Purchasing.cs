// Stand-in for Unity IAP (UnityEngine.Purchasing): there is no app store here. The store answers every purchase
// not paid (OnPurchaseFailed). Only a test's own call, AppStore.PayDuring, makes it answer paid (ProcessPurchase),
// and only for the purchases made inside that call.
using System;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public class ProductDefinition
    {
        public string id { get; }

        internal ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }

        internal Product(string id) { definition = new ProductDefinition(id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type) => this;
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new AppStore(listener);
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The app store's side of the stand-in.</summary>
    public class AppStore : IStoreController, IExtensionProvider
    {
        private static bool paying;
        private readonly IStoreListener listener;

        internal AppStore(IStoreListener listener) { this.listener = listener; }

        public void InitiatePurchase(string productId)
        {
            var product = new Product(productId);
            if (paying) listener.ProcessPurchase(new PurchaseEventArgs(product));
            else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        /// <summary>Test side: the purchases made while buying runs are answered paid; the ones after it, not paid.</summary>
        public static void PayDuring(Action buying)
        {
            paying = true;
            try { buying(); }
            finally { paying = false; }
        }
    }
}
