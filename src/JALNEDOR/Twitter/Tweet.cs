/*
 * Posts tweets for one player, holding the player id and four OAuth values that are checked to be
 * non-empty at construction. Plain text goes through StatusUpdate, which hands the status and any
 * extra pairs, along with the id and access token, to a JsonController. Images are first sent by
 * MediaUpload, which builds a signed WWW POST to Api.MediaUpload and runs it as a coroutine on the
 * TweetThread host; the returned media id is then attached to the status. Every outcome reaches
 * the caller as a success flag and the WWW, which is null when the text is rejected locally.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace JALNEDOR.Twitter
{
    /// <summary>ツイートを発信クラス</summary>
    public class Tweet
    {
        #region クラス変数
        string _generateId;// ゲームユーザーのID
        string _consumerKey;// API KEY
        string _consumerSecret;// API SECRET
        string _oauthToken;// アクセストークン
        string _oauthTokenSecret;// アクセストークンシークレット
        #endregion

        #region コンストラクタ
        public Tweet(string generateId, string consumerKey, string consumerSecret, string oauthToken, string oauthTokenSecret)
        {
            // Any empty or null value throws before the fields are set, so a constructed Tweet
            // always holds all five.
            if (string.IsNullOrEmpty(generateId)) { throw new Exception("generateId is null or empty"); }
            if (string.IsNullOrEmpty(consumerKey)) { throw new Exception("consumerKey is null or empty"); }
            if (string.IsNullOrEmpty(consumerSecret)) { throw new Exception("consumerSecret is null or empty"); }
            if (string.IsNullOrEmpty(oauthToken)) { throw new Exception("oauthToken is null or empty"); }
            if (string.IsNullOrEmpty(oauthTokenSecret)) { throw new Exception("oauthTokenSecret is null or empty"); }
            _generateId = generateId;
            _consumerKey = consumerKey;
            _consumerSecret = consumerSecret;
            _oauthToken = oauthToken;
            _oauthTokenSecret = oauthTokenSecret;
        }
        #endregion

        #region 共通メソッド
        /// <summary>API用のリクエスト</summary>
        /// <param name="httpRequestType">Http Request 嗜好</param>
        /// <param name="api">API</param>
        /// <param name="consumerKey">コンシューマキー (API Key)</param>
        /// <param name="consumerSecret">コンシューマシークレット (API Secret)</param>
        /// <param name="oauthToken">アクセストークン</param>
        /// <param name="oauthTokenSecret">アクセストークンシークレット</param>
        /// <returns>インスタンス</returns>
        protected virtual WWW CreateWWW(HttpRequestType httpRequestType, Api api, string consumerKey, string consumerSecret, string oauthToken, string oauthTokenSecret, Dictionary<string, string> parameters)
        {
            //HttpRequestType
            var httpMethod = httpRequestType.ToString().ToUpper();

            //Api
            var apiUrl = api.GetValue();

            //メディアフォーム
            var form = new WWWForm();

            //キー登録
            foreach (var value in parameters)
            {
                // The same pairs that fill the form body are also passed to Signature below.
                form.AddField(value.Key, value.Value);
            }

            //ヘッダ―
            var headers = new Dictionary<string, string>();

            //ヘッダーにあつめる
            var signature = new Signature();
            // httpMethod is the enum name in upper case, for example Post becomes "POST", and it
            // goes with the URL into the signature; passing form data makes WWW send a POST.
            headers["Authorization"] = signature.GetHeaderWithAccessToken(httpMethod, apiUrl, consumerKey, consumerSecret, oauthToken, oauthTokenSecret, parameters);
            return new WWW(apiUrl, form.data, headers);
        }

        /// <summary>リクエスト開始</summary>
        /// <param name="httpRequestType">Http Request 嗜好</param>
        /// <param name="api">API</param>
        /// <param name="parameters">パラメータ</param>
        /// <param name="result">結果</param>
        protected virtual void Request(HttpRequestType httpRequestType, Api api, Dictionary<string, string> parameters, Action<bool, WWW> result)
        {
            // Tweet is not a MonoBehaviour, so the coroutine runs on the TweetThread instance,
            // which that property creates on first use and keeps across scene loads.
            TweetThread.Instance.StartCoroutine(RequestThread(httpRequestType, api, parameters, result));
        }

        /// <summary>リクエスト通信スレッド</summary>
        /// <param name="httpRequestType">Http Request 嗜好</param>
        /// <param name="api">API</param>
        /// <param name="parameters">パラメータ</param>
        /// <param name="result">結果</param>
        /// <returns>コルーチン</returns>
        protected virtual IEnumerator RequestThread(HttpRequestType httpRequestType, Api api, Dictionary<string, string> parameters, Action<bool, WWW> result)
        {
            var www = CreateWWW(httpRequestType, api, _consumerKey, _consumerSecret, _oauthToken, _oauthTokenSecret, parameters);
            yield return www;

            //Error
            var error = www.error;
            var success = string.IsNullOrEmpty(error);

            //XMLエラー
            if (success)
            {
                // A reply that arrived without error can still carry an error element; its text,
                // when it has no '&', becomes the error and turns success to false.
                var groups = Regex.Match(www.text, @"<error>([^&]+)</error>").Groups;
                if (groups.Count > 0 && groups[1] != default(object))
                {
                    error = groups[1].Value;
                }
                success = string.IsNullOrEmpty(error);

                if (success)
                {
                    Debug.Log(GetType().FullName + ".RequestThread.1:Success." + "\n" + System.DateTime.Now.ToString() + "\n" + string.Format("Url:{0}\nText:{1}", www.url, www.text));
                }
                else
                {
                    Debug.LogError(GetType().FullName + ".RequestThread.2:Failure." + "\n" + System.DateTime.Now.ToString() + "\n" + string.Format("Error:{0}", error));
                }
            }
            else
            {
                Debug.LogError(GetType().FullName + ".RequestThread.3:Failure." + "\n" + System.DateTime.Now.ToString() + "\n" + string.Format("Error:{0}\n{1}", error, www.text));
            }

            //Result
            if (result != default(object))
            {
                result.Invoke(success, www);
            }
        }

        /// <summary>ステータス発行</summary>
        /// <param name="result">結果</param>
        /// <param name="parameters">パラメータ</param>
        protected virtual void StatusUpdate(Action<bool,WWW> result, params object[] parameters)
        {
            new Json2.JsonController(Url.Twitter("StatusUpdate"), "generateId", _generateId, "accessToken", _oauthToken, "accessTokenSecret", _oauthTokenSecret, "parameters", parameters).Start((json, www) => {

                //Result
                if (result != default(object))
                {
                    result.Invoke(string.IsNullOrEmpty(www.error), www);
                }
            });
        }

        /// <summary>画像投稿</summary>
        /// <param name="result">結果</param>
        /// <param name="parameters">パラメータ</param>
        protected virtual void MediaUpload(Action<bool, WWW> result, params string[] parameters)
        {
            var dictionary = new Dictionary<string, string>();
            // Reads the arguments as name, value pairs: ("media_data", data) becomes one entry, a
            // trailing odd name is dropped, and a repeated name makes Dictionary.Add throw.
            for (int i = 1, max = parameters.Length; i < max; i += 2)
            {
                dictionary.Add(parameters[i - 1], parameters[i]);
            }
            MediaUpload(dictionary, result);
        }

        /// <summary>画像投稿</summary>
        /// <param name="parameters">パラメータ</param>
        /// <param name="result">結果</param>
        protected virtual void MediaUpload(Dictionary<string, string> parameters, Action<bool, WWW> result)
        {
            // Media upload is the path that uses the signed WWW request built by CreateWWW.
            Request(HttpRequestType.Post, Api.MediaUpload, parameters, result);
        }
        #endregion

        #region 独自メソッド

        /// <summary>ツイート</summary>
        /// <param name="text">内容</param>
        /// <param name="result">結果</param>
        public virtual void TweetText(string text, Action<bool, WWW> result)
        {
            // The params array is empty here, so only the status field is sent.
            _TweetText(text, result);
        }

        /// <summary>ツイート</summary>
        /// <param name="text">内容</param>
        /// <param name="result">結果</param>
        /// <param name="parameters">パラメータ</param>
        protected virtual void _TweetText(string text, Action<bool, WWW> result, params string[] parameters)
        {
            // Length counts UTF-16 units, so 140 is a limit in those units. Rejected text calls
            // result with false and a null WWW instead of sending anything.
            if (string.IsNullOrEmpty(text) || text.Length > 140)
            {
                Debug.LogError(GetType().FullName + "._TweetText.1:Failure." + "\n" + System.DateTime.Now.ToString() + "\n" + string.Format("Error:text[{0}] is empty or too long.", text));

                if (result != default(object))
                {
                    result.Invoke(false, null);
                }

                return;
            }

            var list = new List<string>();
            list.Add("status");
            list.Add(text);
            if (parameters != null)
            {
                // The list stays flat, for example status, text, media_ids, id; as a string array
                // it is passed directly as the object array of StatusUpdate.
                list.AddRange(parameters);
            }
            StatusUpdate(result, list.ToArray());
        }

        /// <summary>画像付きツイート</summary>
        /// <param name="text">内容</param>
        /// <param name="image">画像</param>
        /// <param name="result">結果</param>
        public virtual void TweetImage(string text, byte[] image, Action<bool, WWW> result)
        {
            // The image is sent Base64 encoded as the media_data field; a null image makes Convert
            // throw before any request.
            var base64 = System.Convert.ToBase64String(image);
            MediaUpload((success, www) => {

                if (success)
                {
                    // The upload reply is parsed with JsonUtility into Media, and its
                    // media_id_string is sent as media_ids; the text limit is checked only after
                    // this upload has succeeded.
                    var media = JsonUtility.FromJson<Media>(www.text);
                    _TweetText(text, result, "media_ids", media.media_id_string);
                }
                //Result
                else if (result != default(object))
                {
                    result.Invoke(success, www);
                }
            }, "media_data", base64);
        }
        #endregion
    }
}
