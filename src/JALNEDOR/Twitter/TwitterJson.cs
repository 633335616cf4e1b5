/*
 * Authorization reply fields; TwitterController copies the consumer and access token pairs and
 * checks the error field inherited from JsonBase.
 */
using System;
using JALNEDOR.Json2;

namespace JALNEDOR.Twitter
{
    [Serializable]
    public class TwitterJson : JsonBase
    {
        public string AuthorizeUri;
        public string request_token;// リクエストトークン
        public string access_token;// アクセストークン
        public string access_token_secret;// アクセストークンシークレット

        public string consumerKey;
        public string consumerSecret;
    }
}
