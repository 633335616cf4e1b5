/*
 * Buys a subscription on iOS. It restores transactions first, then starts a purchase when there is
 * no receipt; otherwise it has the server check the existing receipt and either reports success or
 * buys again when the check shows no active purchase.
 */
using System;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4.iOS.Subscription
{
    public class ProductBuyer : ProductBuyerBase
    {
        public ProductBuyer(string generateId, string productId, Action<IPurchase> success, Action<IPurchase> failure) : base(generateId, productId, success, failure) { }

        public override string Url { get { return JALNEDOR.Url.iOSSubscription; } }
        public override ProductType ProductType { get { return ProductType.Subscription; } }

        public override void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            base.OnInitialized(controller, extensions);
            this.Restore(delegate (bool result) {
                if (result)
                {
                    if (Product == null || !Product.hasReceipt || string.IsNullOrEmpty(Product.transactionID))
                    {
                        this.InitiatePurchase();
                    }
                    else
                    {
                        CheckReceipt(delegate(PurchaseJson purchaseJson) {
                            // By this point the base CheckReceiptSuccess has already stored the
                            // reply, so PurchaseJson matches purchaseJson.
                            if (purchaseJson == null || !purchaseJson.purchaseState)
                            {
                                this.InitiatePurchase();
                            }
                            else
                            {
                                this.Success();
                            }
                        });
                    }
                }
            });

        }

        protected override void CheckReceiptFailed()
        {
            // Escalates only when no reply was stored or the stored reply has error text;
            // otherwise the failure is ignored and IsFailure stays unset.
            if (this.PurchaseJson == null || !string.IsNullOrEmpty(this.PurchaseJson.error))
            {
                base.CheckReceiptFailed();
            }
        }
    }
}
