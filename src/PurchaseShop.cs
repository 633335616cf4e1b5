/*
 * Drives one shop item button: Initialize fills in its product id and its price and quantity
 * labels, and the button passes the purchase to the shared shop manager.
 */
using UnityEngine;

public class PurchaseShop : MonoBehaviour
{
    [SerializeField]
    PurchaseShopManager purchaseShopManager;
    [SerializeField]
    PurchaseShopManager.BillingProductId billingProductId;
    [SerializeField]
    UILabel getNumText;
    [SerializeField]
    UILabel bonusNumText;
    int priceNum;
    int getNum;
    [SerializeField]
    UISprite iamge;
    [SerializeField]
    UILabel priceNumText;
    /// <summary>
    /// index is cast straight to BillingProductId, so it must follow that enum's order. In Japanese
    /// the label shows the yen price, otherwise the English price with a dollar suffix.
    /// </summary>
    public void Initialize(int index, int priceNum, string priceNum_en,int getNum)
    {
        billingProductId = (PurchaseShopManager.BillingProductId)index;
        this.priceNum = priceNum;
        this.getNum = getNum;
        priceNumText.text = MainManager.set_Language_Japanese ? "￥" + this.priceNum.ToString() : priceNum_en + "$";
        getNumText.text = string.Empty + this.getNum.ToString();
    }

    public void PurchaseButton()
    {
        purchaseShopManager.Purchase(billingProductId);
    }
}
