/*
 * Loads the consumable product list from the iOS consumable endpoint and initializes the store
 * with those ids as consumables.
 */
using System;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4.iOS.Consumable
{
    public class ProductLoader : ProductLoaderBase
    {
        public ProductLoader(string generateId, Action<IPurchase> success, Action<IPurchase> failure) : base(generateId, success, failure) { }

        public override string Url { get { return JALNEDOR.Url.iOSConsumable; } }
        public override ProductType ProductType { get { return ProductType.Consumable; } }
    }
}
