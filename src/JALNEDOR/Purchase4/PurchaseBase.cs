/*
 * Wraps one store session as a small state machine. Initialize registers product ids and starts
 * the store, whose callbacks then arrive here as the IStoreListener. OnInitialized resolves the
 * target Product, after which subclasses choose InitiatePurchase, CheckBuy or CheckReceipt; the
 * latter two ask the server to verify the receipt. _processPurchase holds the one handler the next
 * matching ProcessPurchase will run, and once IsFailure is set, later result handlers throw; the
 * failure callback fires at most once.
 */
using System;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace JALNEDOR.Purchase4
{
    public abstract class PurchaseBase : IStoreListener, IPurchase
    {
        private string _generateId = null;
        private IStoreController _storeController = null;
        private IExtensionProvider _extensions = null;
        private Action<IPurchase> _success = null;
        private Action<IPurchase> _failure = null;

        /// <summary>
        /// Holds the handler for the next accepted ProcessPurchase call; ProcessPurchase clears it
        /// before running it, so each handler that is set runs at most once.
        /// </summary>
        protected Func<PurchaseEventArgs, PurchaseProcessingResult> _processPurchase = null;

        public abstract ProductType ProductType { get; }
        public abstract string Url { get; }

        /// <summary>
        /// Leaves the store uninitialized; a subclass must call Initialize itself once it knows the
        /// product ids.
        /// </summary>
        protected PurchaseBase()
        {

        }

        public PurchaseBase(string generateId, string productId, Action<IPurchase> success, Action<IPurchase> failure)
        {
            this.Initialize(generateId, success, failure, productId);
        }

        public PurchaseBase(string generateId, string[] productId, Action<IPurchase> success, Action<IPurchase> failure)
        {
            this.Initialize(generateId, success, failure, productId);
        }

        public virtual PurchaseJson PurchaseJson { get; protected set; }
        public virtual bool IsFailure { get; protected set; }

        /// <summary>
        /// Records the callbacks, takes the first id as ProductId, registers every id under
        /// ProductType and starts the store; the result comes back through OnInitialized or
        /// OnInitializeFailed. ProductType is read through the derived override even when this runs
        /// from a base constructor, so that override must not rely on derived fields.
        /// </summary>
        protected virtual void Initialize(string generateId, Action<IPurchase> success, Action<IPurchase> failure, params string[] productId)
        {
            this._generateId = generateId;
            this._success = success;
            this._failure = failure;

            if (productId != null && 0 < productId.Length) this.ProductId = productId[0];

            var standardPurchasingModule = StandardPurchasingModule.Instance();
            var configurationBuilder = ConfigurationBuilder.Instance(standardPurchasingModule);

            for (int i = 0, num = productId.Length; i < num; i++)
            {
                configurationBuilder.AddProduct(productId[i], this.ProductType);
            }

            // Set before starting so a purchase delivered before any buy request only uses up this
            // handler and stays pending.
            this._processPurchase = this.ProcessPurchaseInitialize;
            UnityPurchasing.Initialize(this, configurationBuilder);
        }

        public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.Log("OnInitialized");

            this._storeController = controller;
            this._extensions = extensions;

            // Product stays null when ProductId is empty or not among the store's products;
            // subclasses check for that before buying.
            this.Product = this.GetProduct(this.ProductId);
        }
        public virtual void OnInitializeFailed(InitializationFailureReason error)
        {
            this.LogError("OnInitializeFailed(InitializationFailureReason:", error, ")");
            this.IsFailure = true;

            this.Failure();
        }

        protected virtual void InitiatePurchase()
        {
            // Switched before the request so the store's ProcessPurchase for this product reaches
            // ProcessPurchaseInitiatePurchase.
            this._processPurchase = this.ProcessPurchaseInitiatePurchase;
            this._storeController.InitiatePurchase(this.Product);
        }

        protected virtual void CheckBuy()
        {
            var purchase = new PurchaseController(this._generateId, this.Url);
            // Requires Product to be set, since its receipt is sent along; the reply goes to
            // CheckBuySuccess or, when the server gives no reply, to CheckBuyFailed.
            purchase.Buy
            (
                this.ProductId, this.Product.receipt,
                this.CheckBuySuccess, this.CheckBuyFailed
            );
        }
        protected virtual void CheckBuySuccess(PurchaseJson purchaseJson)
        {
            if (this.IsFailure) throw new Exception(DateTime.Now + " : " + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            this.PurchaseJson = purchaseJson;

            if (purchaseJson.purchaseState)
            {
                this.Log("CheckBuySuccess");
                this.Success();

                // Only consumables are confirmed here, closing the transaction the store left
                // pending; other types are not confirmed in this flow.
                if (this.ProductType == ProductType.Consumable)
                {
                    this.ConfirmPendingPurchase();
                }
            }
            else
            {
                // A reply whose purchaseState is false is handled the same as no reply.
                this.CheckBuyFailed();
            }
        }
        protected virtual void CheckBuyFailed()
        {
            this.LogError("CheckBuyFailed");
            this.IsFailure = true;
            this.Failure();
        }
        public virtual void CheckReceipt(Action<PurchaseJson> success = null, Action failure = null)
        {
            this.CheckReceipt(this.ProductId, success, failure);
        }
        public virtual void CheckReceipt(string productId, Action<PurchaseJson> success = null, Action failure = null)
        {
            this.CheckReceipt(productId, success, delegate (CheckReceiptErrorType e) { if (failure != null) failure.Invoke(); });
        }
        public virtual void CheckReceipt(string productId, Action<PurchaseJson> success = null, Action<CheckReceiptErrorType> failure = null)
        {
            // The base CheckReceiptFailed throws; the finally still delivers the error type to the
            // caller before the exception leaves.
            Action<CheckReceiptErrorType> _failure = delegate (CheckReceiptErrorType checkReceiptErrorType) { try { this.CheckReceiptFailed(); } finally { if (failure != null) failure.Invoke(checkReceiptErrorType); } };
            Action<PurchaseJson> _success = delegate (PurchaseJson purchaseJson) { this.CheckReceiptSuccess(purchaseJson); if (success != null) success.Invoke(purchaseJson); };

            if (string.IsNullOrEmpty(productId))
            {
                _failure.Invoke(CheckReceiptErrorType.MarketNotIncluded);
                return;
            }

            // Overwrites Product with the product for the given id, even when that id differs from
            // ProductId.
            Product = this.GetProduct(productId);
            // A missing id, product or receipt fails at once with MarketNotIncluded; only a
            // missing server reply yields CommunicationError.
            if (Product == null || string.IsNullOrEmpty(Product.receipt))
            {
                _failure.Invoke(CheckReceiptErrorType.MarketNotIncluded);
                return;
            }

            var purchase = new PurchaseController(this._generateId, this.Url);
            purchase.CheckReceipt(productId, this.Product.receipt, _success, delegate () { if (_failure != null) _failure.Invoke(CheckReceiptErrorType.CommunicationError); });
        }

        protected virtual void CheckReceiptSuccess(PurchaseJson purchaseJson)
        {
            if (this.IsFailure) throw new Exception(DateTime.Now + " : " + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            this.PurchaseJson = purchaseJson;

            if (purchaseJson.purchaseState)
            {
                this.Log("CheckReceiptSuccess");
            }
        }
        protected virtual void CheckReceiptFailed()
        {
            this.LogError("CheckReceiptFailed");
            this.IsFailure = true;
            this.Failure();

            // The throw comes after Failure, so the failure callback has already run; the
            // try/finally in CheckReceipt passes the error type on before this exception leaves.
            throw new Exception(DateTime.Now + " : " + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
        }

        protected virtual void ConfirmPendingPurchase()
        {
            this._storeController.ConfirmPendingPurchase(this.Product);
        }

        /// <summary>
        /// Uses the Apple store extension and needs _extensions from OnInitialized; result receives
        /// the restore outcome.
        /// </summary>
        public virtual void Restore(Action<bool> result)
        {
            this._extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result);
        }

        public virtual PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            this.Log("ProcessPurchase(PurchaseEventArgs:", e.purchasedProduct.definition.storeSpecificId, ")");
            if (this.IsFailure) throw new Exception(DateTime.Now + " : " + this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
            
            // Callbacks for another product, without a transaction id, or arriving with no handler
            // set stay pending in the store.
            if (this._processPurchase == null || e.purchasedProduct.definition.storeSpecificId != this.ProductId || string.IsNullOrEmpty(e.purchasedProduct.transactionID))
            {
                return PurchaseProcessingResult.Pending;
            }

            this.Product = e.purchasedProduct;
            var processPurchase = this._processPurchase;
            // Cleared before invoking, so a second callback for the same purchase is left pending
            // instead of running the handler twice.
            this._processPurchase = null;

            return processPurchase.Invoke(e);
        }
        /// <summary>
        /// The default handlers keep the transaction pending; subclasses override them to act on
        /// it.
        /// </summary>
        protected virtual PurchaseProcessingResult ProcessPurchaseInitialize(PurchaseEventArgs e)
        {
            return PurchaseProcessingResult.Pending;
        }
        protected virtual PurchaseProcessingResult ProcessPurchaseInitiatePurchase(PurchaseEventArgs e)
        {
            return PurchaseProcessingResult.Pending;
        }
        protected virtual PurchaseProcessingResult ProcessPurchaseRestore(PurchaseEventArgs e)
        {
            return PurchaseProcessingResult.Pending;
        }

        public virtual void OnPurchaseFailed(Product product, PurchaseFailureReason purchaseFailureReason)
        {
            this.LogError("OnPurchaseFailed(Product:", product.definition.storeSpecificId, ", PurchaseFailureReason:", purchaseFailureReason, ")");
            this.IsFailure = true;

            this.Failure();
        }

        protected virtual string ProductId { get; private set; }
        protected virtual Product Product { get; private set; }
        /// <summary>
        /// Reads the store controller, so Products and GetProduct only work after OnInitialized has
        /// stored it.
        /// </summary>
        public virtual Product[] Products{ get{ return this._storeController.products.all; } }

        public virtual Product GetProduct(string productId)
        {
            // Matches on storeSpecificId and skips entries with no definition; returns null when
            // nothing matches.
            if (string.IsNullOrEmpty(productId) || this.Products == null || this.Products.Length == 0) return null;

            for (var i = 0; i < this.Products.Length; i++)
            {
                var product = this.Products[i];
                if (product == null || product.definition == null) continue;
                if (product.definition.storeSpecificId == productId) return product;
            }

            return null;
        }

        protected virtual void Success()
        {
            if (this._success != null) this._success.Invoke(this);
        }
        /// <summary>
        /// Clears _failure after calling it so repeated failures report once, while IsFailure stays
        /// set.
        /// </summary>
        protected virtual void Failure()
        {
            this.IsFailure = true;
            if (this._failure != null)
            {
                this._failure.Invoke(this);
                this._failure = null;
            }
        }

        /// <summary>
        /// One buffer shared by all instances; each call resets it and returns a fresh string, so
        /// callers never hold the buffer.
        /// </summary>
        static StringBuilder _stringBuilder = new StringBuilder();

        private string AppendString(params object[] text)
        {
            _stringBuilder.Length = 0;
            if (this != null)
            {
                _stringBuilder.Append(this.GetType().FullName).Append(" : ");
            }

            for (int i = 0, num = text.Length; i < num; i++)
            {
                // Null arguments print as "null"; e.g. Log("OnInitialized") yields the type's full
                // name, " : ", then "OnInitialized".
                _stringBuilder.Append(text[i] == null ? "null" : text[i]);
            }
            return _stringBuilder.ToString();
        }

        public string Log(params object[] text)
        {
            var error = this.AppendString(text);
            Debug.Log(error);
            return error;
        }

        public string LogError(params object[] text)
        {
            var error = this.AppendString(text);
            Debug.LogError(error);
            return error;
        }
    }
}
