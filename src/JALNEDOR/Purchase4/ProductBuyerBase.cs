/*
 * Buyer flow: store callbacks lacking a transaction id or receipt stay pending, and a purchase
 * started by InitiatePurchase is passed on to the server's buy check.
 */
using System;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4
{
	public abstract class ProductBuyerBase : PurchaseBase
	{
		public ProductBuyerBase(string generateId, string productId, Action<IPurchase> success, Action<IPurchase> failure) : base(generateId, productId, success, failure) { }

		public string Receipt { get; protected set; }

		public override PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			if (string.IsNullOrEmpty(e.purchasedProduct.transactionID) || string.IsNullOrEmpty(e.purchasedProduct.receipt))
			{
				return PurchaseProcessingResult.Pending;
			}
			return base.ProcessPurchase(e);
		}

		protected override PurchaseProcessingResult ProcessPurchaseInitiatePurchase(PurchaseEventArgs e)
		{
			// Returning Pending keeps the transaction open; only consumables are later confirmed
			// in CheckBuySuccess.
			this.CheckBuy();
			return base.ProcessPurchaseInitiatePurchase(e);
		}
	}
}
