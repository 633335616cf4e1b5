/*
 * Deserializable purchase record. Its millisecond timestamps are counted from the Unix epoch in
 * UTC, as Java's currentTimeMillis is, and are exposed as local DateTime values.
 */
using JALNEDOR.Json2;
using System;
using UnityEngine;

namespace JALNEDOR.Purchase4
{
    [Serializable]
    public class PurchaseJson : JsonBase
    {
        public bool purchaseState;
        public string transactionId;
        public string productId;
        public bool autoRenewing;
        public long startTimeMillis;
        public long expiryTimeMillis;

        /// <summary>
        /// Adds the milliseconds to the UTC epoch and then converts to the device's time zone. For
        /// example, 3600000 gives one hour past the epoch, shifted by the local offset.
        /// </summary>
        private DateTime JavaToCSharp(long timeMillis)
        {
            var origin = Jan1st1970.AddMilliseconds(timeMillis);
            return origin.ToLocalTime();
        }

        public PurchaseJson()
        {

        }

        #region Statics
        public static readonly System.DateTime Jan1st1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        #endregion

        public System.DateTime StartTime
        {
            get
            {
                return JavaToCSharp(startTimeMillis);
            }
        }

        public System.DateTime ExpiryTime
        {
            get
            {
                return JavaToCSharp(expiryTimeMillis);
            }
        }
    }

}
