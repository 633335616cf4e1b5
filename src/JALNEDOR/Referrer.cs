/*
 * Sends an install referrer type, read through an Android Java plugin, to the server once per
 * install. SendReferrerTypeUser reads the value and posts it with the given generateId to the
 * Referrer RegisterUser endpoint. On a non-null reply it clears the value in the plugin and sets a
 * PlayerPrefs flag that blocks later sends.
 */
using System;
using UnityEngine;

namespace JALNEDOR
{
    public class Referrer
    {
        private const string IsSendReferrerTypeKey = "JALNEDOR.Referrer.ReferrerManager.IsSendReferrerTypeKey";

        private bool IsSendReferrerType
        {
            // Stored as 0 or 1 under a fixed key. Save runs right after each write so the flag
            // survives an immediate shutdown.
            get => PlayerPrefs.GetInt(IsSendReferrerTypeKey, 0) == 1;
            set
            {
                PlayerPrefs.SetInt(IsSendReferrerTypeKey, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public void SendReferrerTypeUser(string generateId)
        {
            var referrerType = GetReferrerType();
            // An empty type, which is what a failed Java call returns, also means nothing is sent.
            if (string.IsNullOrEmpty(referrerType) || IsSendReferrerType)
            {
                return;
            }

            Action<Json2.JsonBase> success = delegate (Json2.JsonBase json)
            {
                // A null reply counts as a failed request, so the flag stays unset and a later
                // call tries again.
                if (json == null)
                {
                    Debug.LogError("ReferrerManager.SendReferrerTypeUser.RemoveReferrerType : 通信失敗");
                }
                else
                {
                    try
                    {
                        RemoveReferrerType();
                    }
                    catch (System.Exception exception)
                    {
                        Debug.LogError("ReferrerManager.SendReferrerTypeUser.RemoveReferrerType\n" + exception.Message + '\n' + exception.StackTrace);
                    }
                    finally
                    {
                        // The flag is set in finally, so the send counts as done even if clearing
                        // the plugin value throws.
                        Debug.Log("ReferrerManager.SendReferrerTypeUser : Success");

                        IsSendReferrerType = true;
                    }
                }
            };

            var param = new object[] { "referrerType", referrerType, "generateId", generateId };
            var jsonController = new Json2.JsonController(Url.Referrer("RegisterUser"), param);
            jsonController.Start(success);
        }

        private string GetReferrerType()
        {
            // Starts empty so that a failed JNI call, such as on a platform without the Java
            // class, returns empty.
            var referrerType = string.Empty;

            try
            {
                using (var javaClass = new AndroidJavaClass("com.obveza.referrer.ReferrerReceiver"))
                {
                    referrerType = javaClass.CallStatic<string>("getReferrerType");
                }
            }
            catch (System.Exception exception)
            {
                Debug.Log("ReferrerManager.GetReferrerType : " + exception);
            }

            return referrerType;
        }

        private void RemoveReferrerType()
        {
            try
            {
                using (var javaClass = new AndroidJavaClass("com.obveza.referrer.ReferrerReceiver"))
                {
                    javaClass.CallStatic("removeReferrerType");
                }
            }
            catch (System.Exception exception)
            {
                Debug.Log("ReferrerManager.RemoveReferrerType : " + exception);
            }
        }
    }
}
