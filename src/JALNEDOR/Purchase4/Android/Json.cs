/*
 * Parses an Android store receipt in two steps: Receipt turns the inherited Payload string into a
 * Payload, whose json string is parsed again into Json. Each step runs on first read and is then
 * cached.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace JALNEDOR.Purchase4.Android
{
    public class Json
    {
        public bool autoRenewing;
        public string orderId;
        public string packageName;
        public string productId;
        public long purchaseTime;
        public string developerPayload;
        public string purchaseToken;
    }
    public class Payload
    {
        public string json;
        public string signature;

        public Json _json;
        public Json Json
        {
            get
            {
                if (this._json == null)
                {
                    // Parsed only while the cache is null, so later changes to the json string are
                    // not reflected.
                    this._json = JsonUtility.FromJson<Json>(this.json);
                }
                return this._json;
            }
        }
    }
    public class Receipt : JALNEDOR.Purchase4.Receipt
    {
        public Receipt() : base() { }

        private Payload _payloadData = null;
        public Payload PayloadData
        {
            get
            {
                if (this._payloadData == null)
                {
                    this._payloadData = JsonUtility.FromJson<Payload>(Payload);
                }
                return this._payloadData;
            }
        }
    }
}
