/*
 * Loads the product ids from the server before starting the store. The constructor asks the server
 * for product info, stores the reply and initializes the store with every returned id; once the
 * store is ready it reports success.
 */
using System;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4
{
	public abstract class ProductLoaderBase : PurchaseBase
	{
		public ProductLoaderBase(string generateId, Action<IPurchase> success = null, Action<IPurchase> failure = null)
		{
			var purchase = new PurchaseController(generateId, this.Url);
			purchase.GetJudgeProductInfo
			(
				delegate (ProductJson productJson){
					this.ProductJson = productJson;
					
					// An empty list initializes the store with no products and leaves ProductId
					// null.
					var NumProducts = productJson.productList.Length;
					var products = new string[NumProducts];
					for (int i = 0; i < NumProducts; i++)
					{
						products[i] = productJson.productList[i].productId;
					}

					this.Initialize(generateId, success, failure, products);
				},
				delegate () {
					if (failure != null) failure.Invoke(this);
				}
			);
		}

		public ProductJson ProductJson { get; protected set; }

		public override void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			base.OnInitialized(controller, extensions);
			this.Success();
		}
		

		public sealed override void CheckReceipt(Action<PurchaseJson> success, Action failure){}
	}
}
