/*
 * Sends purchase requests to the server. Each method posts the generateId and call-specific fields
 * to the stored base URL plus an endpoint name, then turns the reply into a typed result: it calls
 * failure when no reply object comes back and success otherwise. The returned JsonController lets
 * callers hold on to the request.
 */
using UnityEngine;
using System;
using JALNEDOR.Json2;
using JALNEDOR;

namespace JALNEDOR.Purchase4
{
    public class PurchaseController
    {
        /// <summary>
        /// Set once in the constructor; a separate controller is needed for another user or
        /// endpoint group.
        /// </summary>
        protected string _generateId = null;
        protected string _url = null;

        public PurchaseController(string generateId, string url)
        {
            this._generateId = generateId;
            this._url = url;
        }

        //商品情報取得
        public virtual JsonController GetJudgeProductInfo(Action<ProductJson> success, Action failure)
        {
            // The endpoint name is appended with no separator, so the base URL must already end
            // where the name should follow.
            string url = this._url + "GetJudgeProductInfo";
            // Arguments go as a flat list of alternating keys and values.
            var jsonController = new JsonController(
                url,
                new object[]{
                    "generateId", this._generateId
                }
            );
            return jsonController.Start<ProductJson> (
                delegate (ProductJson json){
                    // A null reply is the only failure signal here; any non-null reply goes to
                    // success whatever it contains.
                    if (json == null)
                    {
                        if (failure != null) failure.Invoke();
                    }
                    else
                    {
                        if (success != null) success.Invoke(json);
                    }
                }, 0
            );
        }

        //購入
        public virtual JsonController Buy(string productId, string receipt, string language, string appVer, string model, Action<PurchaseJson> success, Action failure)
        {
            string url = this._url + "Buy";
            var jsonController = new JsonController(
                url,
                new object[]{
                    "generateId", this._generateId,
                    "receipt", receipt,
                    "productId", productId,
                    "language", language,
                    "appVer", appVer,
                    "model", model
                }
            );
            return jsonController.Start<PurchaseJson>(
                delegate (PurchaseJson json){
                    if (json == null)
                    {
                        if (failure != null) failure.Invoke();
                    }
                    else
                    {
                        if (success != null) success.Invoke(json);
                    }
                }, 0
            );
        }
        public virtual JsonController Buy(string productId, string receipt, Action<PurchaseJson> success, Action failure)
        {
            // Fills language, app version and device model from the running app; e.g.
            // Application.systemLanguage gives an enum name such as "Japanese".
            return this.Buy(productId, receipt, Application.systemLanguage.ToString(), Application.version, SystemInfo.deviceModel, success, failure);
        }

        //レシートチェック
        public virtual JsonController CheckReceipt(string productId, string receipt, Action<PurchaseJson> success, Action failure)
        {
            string url = this._url + "CheckReceipt";
            var jsonController = new JsonController(
                url,
                new object[]{
                    "generateId", this._generateId,
                    "productId", productId,
                    "receipt", receipt
                }
            );
            return jsonController.Start<PurchaseJson>(
                delegate (PurchaseJson json){
                    if (json == null)
                    {
                        if (failure != null) failure.Invoke();
                    }
                    else
                    {
                        if (success != null) success.Invoke(json);
                    }
                }, 0
            );
        }
    }
}
