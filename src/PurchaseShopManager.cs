using UnityEngine;

public class PurchaseShopManager : MonoBehaviour
{
    public enum BillingProductId
    {
        Life1,
    }

    public void Purchase(BillingProductId billingProductId)
    {
    }
}
