/*
 * Loads the subscription product list from the Android subscription endpoint and initializes the
 * store with every returned id as a subscription.
 */
using System;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4.Android.Subscription
{
    public class ProductLoader : ProductLoaderBase
    {
        public ProductLoader(string generateId, Action<IPurchase> success, Action<IPurchase> failure) : base(generateId, success, failure) { }

        public override string Url { get { return JALNEDOR.Url.AndroidSubscription; } }
        public override ProductType ProductType { get { return ProductType.Subscription; } }
    }
}
