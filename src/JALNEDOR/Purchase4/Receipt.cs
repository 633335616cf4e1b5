/*
 * Plain data holder for store name, transaction ID and payload strings.
 */
using UnityEngine;
using UnityEngine.Purchasing;
namespace JALNEDOR.Purchase4
{
    public class Receipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }
}
