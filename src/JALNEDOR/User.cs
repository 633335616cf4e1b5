/*
 * Registers or logs in the player against the server through JsonController and keeps the
 * server-issued generateId in PlayerPrefs. Register sends the language, app version and device
 * model and stores the returned id before passing the reply to the caller. Login sends the stored
 * id and stores nothing.
 */
using System;
using UnityEngine;
using JALNEDOR.Json2;

namespace JALNEDOR
{
    /// <summary>ユーザー</summary>
    public class User
    {
        #region クラス変数
        /// <summary>ユーザー固有ID</summary>
        const string GenerateIdKey = "JALNEDOR.User.GenerateId.Key";
        #endregion

        #region プロパティー     

        /// <summary>ユーザー固有ID</summary>
        public string GenerateId
        {
            // Uses null as the fallback when the key is missing.
            get { return PlayerPrefs.GetString(GenerateIdKey, default(string)); }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    // An empty or null value removes the key instead of storing it, and unlike the
                    // store path no Save follows.
                    PlayerPrefs.DeleteKey(GenerateIdKey);
                    return;
                }
                PlayerPrefs.SetString(GenerateIdKey, value);
                PlayerPrefs.Save();
            }
        }

        #endregion    

        /// <summary>登録</summary>
        /// <param name="result">結果</param>
        /// <returns>コントローラ</returns>
        public JsonController Register(Action<UserJson> result = default(Action<UserJson>))
        {
            //終了時処理の追加
            var end = new Action<UserJson>(json => {

                //受信完了後GenerateIDを登録する
                if (json != default(object) && json.user != default(object) && !string.IsNullOrEmpty(json.user.generateId))
                {
                    // Only a reply with a non-empty user.generateId overwrites the stored id, so a
                    // failed or empty reply leaves any earlier id in place.
                    GenerateId = json.user.generateId;
                }

                //戻り値をある場合だけ呼ぶ
                if (result != default(Action<UserJson>))
                {
                    // The caller sees the reply after the id is stored, so reading GenerateId
                    // inside its callback already gives the new value.
                    result.Invoke(json);
                }
            });

            //newすると自動的に送信開始する
            var jsonController = new JsonController(Url.User("Register"), "language", Application.systemLanguage, "appVer", Application.version, "model", SystemInfo.deviceModel);

            //データ受信しwww内容をJsonControllerにバインド出来たら完了
            return jsonController.Start(end);
        }

        /// <summary>ログイン</summary>
        /// <param name="result">結果</param>
        /// <returns>コントローラ</returns>
        public JsonController Login(Action<UserJson> result = default(Action<UserJson>))
        {
            //newすると自動的に送信開始する
            var jsonController = new JsonController(Url.User("Login"), "generateId", GenerateId, "appVer", Application.version, "model", SystemInfo.deviceModel);

            //データ受信しwww内容をJsonControllerにバインド出来たら完了
            return jsonController.Start(result);
        }
    }
}
