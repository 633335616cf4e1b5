/*
 * Buys a consumable on iOS. After the store starts it first restores previous transactions, then
 * either starts a new purchase or, when the product already carries a receipt and a transaction
 * id, sends that receipt to the server's buy check.
 */
using System;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4.iOS.Consumable
{
    public class ProductBuyer : ProductBuyerBase
    {
        public ProductBuyer(string generateId, string productId, Action<IPurchase> success, Action<IPurchase> failure) : base(generateId, productId, success, failure) { }

        public override string Url { get { return JALNEDOR.Url.iOSConsumable; } }
        public override ProductType ProductType { get { return ProductType.Consumable; } }

        public override void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            base.OnInitialized(controller, extensions);
            // Only a true result continues; on false nothing further happens and neither callback
            // fires.
            this.Restore(delegate (bool result) {
                if (result)
                {
                    // Product was resolved in OnInitialized and is read only when the restore
                    // callback runs.
                    if (Product == null || !Product.hasReceipt || string.IsNullOrEmpty(Product.transactionID))
                    {
                        this.InitiatePurchase();
                    }
                    else
                    {
                        this.CheckBuy();
                    }
                }
            });

        }


    }
}
