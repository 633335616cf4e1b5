// Stand-in for Unity IAP (UnityEngine.Purchasing, legacy IStoreListener API) and the phone's
// store behind it. Initialize answers OnInitialized with the configured products, none owned;
// InitiatePurchase answers OnPurchaseFailed (unpaid); Apple's restore finishes with nothing to give
// back. Only a test's own call to StandInStore.AnswerPurchasesForTest switches it to answer a
// purchase.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductDefinition
    {
        /// <summary>
        /// The one id is kept as storeSpecificId, and Unity's separate id property is missing here.
        /// </summary>
        public ProductDefinition(string id, ProductType type) { storeSpecificId = id; this.type = type; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class Product
    {
        public Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; private set; }
        public bool hasReceipt { get { return receipt != null; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; private set; }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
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

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// The modules passed in are ignored here, while Unity's builder takes its store setup from
        /// them; the products added are all that Initialize ever offers.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.products.Select(d => new Product(d)).ToArray());
            Console.WriteLine("[Store] initialize " + string.Join(",", builder.products.Select(p => p.storeSpecificId)));
            Engine.Later(() => listener.OnInitialized(store, store));
        }
    }

    /// <summary>The phone's store: nothing is ever paid unless a test's own call says so.</summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static bool answerPurchases;
        public static readonly List<string> Log = new List<string>();
        readonly IStoreListener listener;

        /// <summary>For a test only: the next purchases are answered as paid, with a receipt.</summary>
        public static void AnswerPurchasesForTest(bool paid) { answerPurchases = paid; }

        internal StandInStore(IStoreListener listener, Product[] products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            Log.Add("purchase " + product.definition.storeSpecificId);
            Console.WriteLine("[Store] purchase " + product.definition.storeSpecificId + (answerPurchases ? " paid (test)" : " unpaid"));
            if (!answerPurchases)
            {
                Engine.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                return;
            }
            product.transactionID = "test." + Guid.NewGuid().ToString("N");
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"test\"}";
            Engine.Later(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
        }

        /// <summary>
        /// Only logs the confirmation, while Unity's controller finishes the pending transaction
        /// with the store.
        /// </summary>
        public void ConfirmPendingPurchase(Product product) { Log.Add("confirm " + product.definition.storeSpecificId); }

        public T GetExtension<T>() where T : IStoreExtension { return this is T extension ? extension : default(T); }

        /// <summary>Nothing was ever paid here, so the restore gives back no purchase and succeeds.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            Log.Add("restore");
            Console.WriteLine("[Store] restore: nothing to give back");
            Engine.Later(() => callback(true));
        }
    }
}
