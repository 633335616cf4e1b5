/*
 * Start asks ProductLoader for the product list. On success, it fills each shop item with its
 * index, server price, fixed dollar price and volume. products stays null until then, so Purchase
 * does nothing before the list arrives. Purchase sends the chosen product's id to ProductBuyer
 * behind the loading window, and on success adds that product's volume to the player's lives.
 */
using System.Collections.Generic;
using JALNEDOR.Purchase4;
using JALNEDOR.Purchase4.Android.Consumable;
using UnityEngine;

/// <summary>
/// The shop: its items take the server's products, and a purchase goes through the store as a
/// consumable; a paid purchase adds the item's lives.
/// </summary>
public class PurchaseShopManager : MonoBehaviour
{
    /// <summary>One per item, in shop order.</summary>
    public enum BillingProductId
    {
        Life10,
        Life35,
    }

    /// <summary>Dollar prices of the items, in shop order.</summary>
    static readonly string[] priceEnglish = { "0.99", "2.99" };

    [SerializeField]
    List<PurchaseShop> shopList;
    [SerializeField]
    UILabel messageLabel;

    ProductDto[] products;

    void Start()
    {
        messageLabel.text = string.Empty;
        ProductLoader loader = null;
        // loader is declared first so the success callback can read its ProductJson.
        loader = new ProductLoader(MainManager.instance.user.GenerateId,
            purchase =>
            {
                products = loader.ProductJson.productList;
                for (int i = 0; i < shopList.Count && i < products.Length; i++)
                {
                    shopList[i].Initialize(i, products[i].price, priceEnglish[i], products[i].volume);
                }
            },
            purchase =>
            {
                messageLabel.text = MainManager.set_Language_Japanese ? "商品を読み込めませんでした" : "The items could not be loaded.";
            });
    }

    public void Purchase(BillingProductId billingProductId)
    {
        // The enum value indexes products, so the enum order must match the order of the server's
        // list.
        if (products == null || (int)billingProductId >= products.Length)
        {
            return;
        }
        ProductDto product = products[(int)billingProductId];
        messageLabel.text = string.Empty;
        MainManager.instance.LoadWindowOpen();
        new ProductBuyer(MainManager.instance.user.GenerateId, product.productId,
            purchase =>
            {
                MainManager.instance.LoadWindowClose();
                MainManager.instance.life += product.volume;
                messageLabel.text = MainManager.set_Language_Japanese ? "購入しました" : "Thank you for your purchase.";
            },
            purchase =>
            {
                MainManager.instance.LoadWindowClose();
                messageLabel.text = MainManager.set_Language_Japanese ? "購入できませんでした" : "The purchase did not go through.";
            });
    }
}
