/*
 * Buys a subscription on Android. Without an existing receipt it starts a purchase; with one it
 * asks the server to check the receipt, and if that check reports no auto-renewal it starts a new
 * purchase.
 */
using System;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4.Android.Subscription
{
    public class ProductBuyer : ProductBuyerBase
    {
        public ProductBuyer(string generateId, string productId, Action<IPurchase> success, Action<IPurchase> failure) : base(generateId, productId, success, failure) { }

        public override string Url { get { return JALNEDOR.Url.AndroidSubscription; } }
        public override ProductType ProductType { get { return ProductType.Subscription; } }

        public override void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            base.OnInitialized(controller, extensions);
            if (Product == null || !Product.hasReceipt || string.IsNullOrEmpty(Product.transactionID))
            {
                this.InitiatePurchase();
            }
            else
            {
                // Uses the no-argument overload, so results arrive only through
                // CheckReceiptSuccess and CheckReceiptFailed.
                CheckReceipt();
            }
        }

        protected override void CheckReceiptSuccess(PurchaseJson purchaseJson)
        {
            base.CheckReceiptSuccess(purchaseJson);

            if (!purchaseJson.autoRenewing)
            {
                this.InitiatePurchase();
            }
        }
    }
}
