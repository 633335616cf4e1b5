/*
 * Lets a player tweet through Tweet once four credentials are known, and obtains them when they
 * are not. The consumer key and secret and the access token and secret are cached in fields and
 * stored in PlayerPrefs. Their keys are the runtime type's full name plus the property name, so
 * subclasses keep separate values. The constructor builds Tweet at once when all four are stored;
 * otherwise Initialize must succeed first, running Authorize to open a request URL and load an
 * access token before it stores the values and builds Tweet.
 */
using System;
using UnityEngine;

namespace JALNEDOR.Twitter
{
    /// <summary>Twitter API v1.1 Requests or Response 実装クラス</summary>
    public class TwitterController
    {
        #region クラス変数
        protected Authorize _authorize = default(Authorize);
        protected Tweet _tweet = default(Tweet);

        #endregion

        #region クラス変数
        /// <summary>コントロールキー</summary>
        string _consumerKey = default(string);

        /// <summary>コントロールシークレット</summary>
        string _consumerSecret = default(string);
        
        /// <summary>アクセストークン</summary>
        string _accessToken = default(string);

        /// <summary>アクセストークンシークレット</summary>
        string _accessTokenSecret = default(string);
        #endregion

        #region プロパティー

        /// <summary>初期化</summary>
        /// <param name="generateId">ユーザー固有ID</param>
        public TwitterController(string generateId)
        {
            // GenerateId is set before IsInitialize is read, since the Tweet built here takes it.
            GenerateId = generateId;

            // IsInitialize reads all four properties, which fills the caches from PlayerPrefs
            // along the way.
            if (IsInitialize)
            {
                _tweet = new Tweet(GenerateId, ConsumerKey, ConsumerSecret, AccessToken, AccessTokenSecret);
            }
        }

        /// <summary>ユーザー固有ID</summary>
        protected virtual string GenerateId { get; set; }

        /// <summary>Twitter初期化確認</summary>
        public virtual bool IsInitialize { get { return !string.IsNullOrEmpty(ConsumerKey) && !string.IsNullOrEmpty(ConsumerSecret) && !string.IsNullOrEmpty(AccessToken) && !string.IsNullOrEmpty(AccessTokenSecret); } }

        /// <summary>コントロールキー</summary>
        protected virtual string ConsumerKey { get { return LoadString(GetType().FullName + ".ConsumerKey", ref _consumerKey); } set { _consumerKey = SaveString(GetType().FullName + ".ConsumerKey", value); } }

        /// <summary>コントロールシークレット</summary>
        protected virtual string ConsumerSecret { get { return LoadString(GetType().FullName + ".ConsumerSecret", ref _consumerSecret); } set { _consumerSecret = SaveString(GetType().FullName + ".ConsumerSecret", value); } }

        /// <summary>アクセストークン</summary>
        protected virtual string AccessToken { get { return LoadString(GetType().FullName + ".AccessToken", ref _accessToken); } set { _accessToken = SaveString(GetType().FullName + ".AccessToken", value); } }

        /// <summary>アクセストークンシークレット</summary>
        protected virtual string AccessTokenSecret { get { return LoadString(GetType().FullName + ".AccessTokenSecret", ref _accessTokenSecret); } set { _accessTokenSecret = SaveString(GetType().FullName + ".AccessTokenSecret", value); } }
        #endregion

        #region 共通メソッド

        /// <summary>ローカル文字列読み込み</summary>
        /// <param name="key">キー</param>
        /// <param name="value">キャッシュ用変数</param>
        /// <param name="default">デフォルト値</param>
        /// <returns>取得結果</returns>
        protected virtual string LoadString(string key, ref string value, string @default = default(string))
        {
            // PlayerPrefs is read only while the cache is null or empty; once a non-empty value is
            // cached, later changes to the stored key are not seen through this getter.
            if (string.IsNullOrEmpty(value))
            {
                value = PlayerPrefs.GetString(key, @default);
            }
            return value;
        }

        /// <summary>ローカル文字列保存</summary>
        /// <param name="key">キー</param>
        /// <param name="value">登録値</param>
        /// <returns>登録値</returns>
        protected virtual string SaveString(string key, string value)
        {
            // Saves at once so the credentials are written to disk; each setter keeps the returned
            // value as its field cache.
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
            return value;
        }
        #endregion

        #region Twitter系メソッド

        /// <summary>Twitterの初期化</summary>
        /// <param name="success">成功時の処理</param>
        /// <param name="failure">失敗時の処理</param>
        public virtual void Initialize(Action<TwitterController> success, Action<TwitterController> failure)
        {
            //初期化されていたら
            if (IsInitialize)
            {
                // Stored credentials skip authorization entirely, and success is called
                // synchronously here.
                _tweet = new Tweet( GenerateId, ConsumerKey, ConsumerSecret, AccessToken, AccessTokenSecret);

                //成功時の処理
                if (success != default(Action<TwitterController>))
                {
                    success(this);
                }
                return;
            }

            //設定情報
            _authorize = new Authorize();

            //Openその後Url取得
            _authorize.OpenRequestUrl(authorize => {

                //Url取得後AccessTokenのロード(これで必要なものは全て揃った)
                authorize.LoadAccessToken(twitterJson => {

                    //おかしかったらエラー
                    if (twitterJson == default(object) || !string.IsNullOrEmpty(twitterJson.error))
                    {
                        //失敗時の処理
                        if (failure != default(Action<TwitterController>))
                        {
                            // A null reply, or one whose error field is set, fails without
                            // touching the stored credentials.
                            failure(this);
                        }
                        return;
                    }

                    //キーのロード
                    ConsumerKey = twitterJson.consumerKey;
                    // Each setter stores its value through SaveString; all four must be set before
                    // Tweet is built below, whose constructor throws if any of them is empty.
                    ConsumerSecret = twitterJson.consumerSecret;
                    
                    //アクセストークンのロード
                    AccessToken = twitterJson.access_token;
                    AccessTokenSecret = twitterJson.access_token_secret;

                    //解析Request
                    _tweet = new Tweet( GenerateId, ConsumerKey, ConsumerSecret, AccessToken, AccessTokenSecret);

                    //成功時の処理
                    if (success != default(Action<TwitterController>))
                    {
                        success(this);
                    }
                });

                //失敗
            }, authorize => {
                //失敗時の処理
                if (failure != default(Action<TwitterController>))
                {
                    // A failed OpenRequestUrl reports the same way as a failed token load.
                    failure(this);
                }
            });
        }

        /// <summary>再度認証設定したい時はこれを呼び出して初期化する</summary>
        public void CleanCache()
        {
            // Each setter writes the default into PlayerPrefs and the field cache, so the next
            // property read goes back to PlayerPrefs; the existing Tweet object is left as it is.
            ConsumerKey = default(string);
            ConsumerSecret = default(string);
            AccessToken = default(string);
            AccessTokenSecret = default(string);
        }

        /// <summary>ツイートする</summary>
        public virtual void TweetText(string text, Action<bool, WWW> result)
        {
            // _tweet is null until the constructor or Initialize finds all four credentials.
            _tweet.TweetText(text, result);
        }

        /// <summary>画像付きツイートをする</summary>
        public virtual void TweetImage(string text, byte[] image, Action<bool, WWW> result)
        {
            _tweet.TweetImage(text, image, result);
        }
        #endregion
    }
}
