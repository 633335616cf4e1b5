/*
 * Wraps the account endpoints. Each method builds a JsonController for Url.Account with an action
 * name followed by name/value pairs, starts it with the optional callback and returns the
 * controller. SignUp and ChangePassword first run CheckPassword on the new password. When the
 * check fails, they call the callback with null and return null without sending a request. SignUp
 * parses its reply itself; the others leave that to Start<T>.
 */
using UnityEngine;
using System;
using System.Linq;
using JALNEDOR.Json2;

namespace JALNEDOR
{
    public class Account
    {
        /// <summary>
        /// パスワードチェック
        /// </summary>
        public bool CheckPassword(string password)
        {
            // Exactly a-z, A-Z and 0-9, one character per entry, so each password character is
            // looked up as a one-character string.
            string [] authenticString =
                {
                    "a","b","c","d","e","f","g","h","i","j","k","l","m","n","o","p","q","r","s","t","u","v","w","x","y","z",//小文字
                    "A","B","C","D","E","F","G","H","I","J","K","L","M","N","O","P","Q","R","S","T","U","V","W","X","Y","Z",//大文字
                    "0","1","2","3","4","5","6","7","8","9",//数値
                };
            // The first character missing from the table ends the check: "ab12" passes, while
            // "ab-12" fails at '-'.
            for (int i = 0, imax = password.Length; i < imax; i++)
            {
                if (!authenticString.Contains(password[i].ToString()))
                {
                    return false;
                }
            }
            // An empty password never enters the loop and so passes.
            return true;
        }

        /// <param name="generateId">端末固有のID</param>
        /// <param name="name">プレイヤー名</param>
        /// <param name="password">パスワード（[a-zA-Z0-9]のみ許容）</param>
        /// <param name="result">コールバック</param>
        public JsonController SignUp<T>(string generateId, string name, string password, Action<T> result = null) where T : AccountJson
        {
            // A rejected password reports null to the callback synchronously and returns null
            // instead of a controller, so callers must handle a null return.
            if (!CheckPassword(password))
            {
                if (result != null)
                {
                    result(null);
                }
                return null;
            }
            return new JsonController(Url.Account("SignUp"), "generateId" , generateId, "name", name, "password", password)
                .Start((json, www) => { 
                    if (result != null)
                    {
                        // The reply text is deserialized here with Newtonsoft.Json. Any request
                        // error yields null rather than a T that carries the error.
                        result(string.IsNullOrEmpty(www.error) ? Newtonsoft.Json.JsonConvert.DeserializeObject<T>(www.text) : null);
                    }
                });
        }

        /// <param name="generateId">端末固有のID</param>
        /// <param name="name">プレイヤー名</param>
        /// <param name="password">パスワード（[a-zA-Z0-9]のみ許容）</param>
        /// <param name="result">コールバック</param>
        public JsonController Login<T>(string generateId, string name, string password, Action<T> result = null) where T : JsonBase
        {
            // T only has to derive from JsonBase, and the password is sent without the local
            // character check.
            return new JsonController(Url.Account("Login"), "generateId" , generateId, "name", name, "password", password)
                .Start<T>(result);
        }

        /// <param name="generateId">端末固有のID</param>
        /// <param name="name">プレイヤー名</param>
        /// <param name="result">コールバック</param>
        public JsonController GetAccount<T>(string generateId, string name, Action<T> result = null) where T : AccountJson
        {
            return new JsonController(Url.Account("GetAccount"), "generateId" , generateId, "name", name)
                .Start<T>(result);
        }

        /// <param name="generateId">端末固有のID</param>
        /// <param name="name">プレイヤー名</param>
        /// <param name="password">パスワード</param>
        /// <param name="newName">新しいプレイヤー名</param>
        /// <param name="result">コールバック</param>
        public JsonController ChangeName<T>(string generateId, string name, string password, string newName, Action<T> result = null) where T : AccountJson
        {
            return new JsonController(Url.Account("ChangeName"), "generateId" , generateId, "name", name, "password", password, "newName", newName)
                .Start<T>(result);
        }

        /// <param name="generateId">端末固有のID</param>
        /// <param name="name">プレイヤー名</param>
        /// <param name="password">パスワード</param>
        /// <param name="newPassword">新しいパスワード（[a-zA-Z0-9]のみ許容）</param>
        /// <param name="result">コールバック</param>
        public JsonController ChangePassword<T>(string generateId, string name, string password, string newPassword, Action<T> result = null) where T : AccountJson
        {
            // Only the new password is checked; the current one is sent as given.
            if (!CheckPassword(newPassword))
            {
                if (result != null)
                {
                    result(null);
                }
                return null;
            }
            return new JsonController(Url.Account("ChangePassword"), "generateId" , generateId, "name", name, "password", password, "newPassword", newPassword)
                .Start<T>(result);
        }
    }
}
