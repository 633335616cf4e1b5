/*
 * Buys a consumable on Android. Once the store is initialized it starts a new purchase, or, when
 * the product already holds a receipt and a transaction id, sends that existing receipt to the
 * server's buy check instead.
 */
using System;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4.Android.Consumable
{
    public class ProductBuyer : ProductBuyerBase
    {
        public ProductBuyer(string generateId, string productId, Action<IPurchase> success, Action<IPurchase> failure) : base(generateId, productId, success, failure) { }

        public override string Url { get { return JALNEDOR.Url.AndroidConsumable; } }
        public override ProductType ProductType { get { return ProductType.Consumable; } }

        public override void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            base.OnInitialized(controller, extensions);

            if (Product == null || !Product.hasReceipt || string.IsNullOrEmpty(Product.transactionID))
            {
                this.InitiatePurchase();
            }
            else
            {
                this.CheckBuy();
            }
        }
    }
}
