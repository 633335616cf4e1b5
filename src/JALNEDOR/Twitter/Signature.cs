/*
 * Builds the Authorization header for a Twitter request signed with the user's access token. The
 * short overload makes a random nonce and the current Unix time and passes them to the long one.
 * The long one can also be called with fixed values to get a repeatable header. The base string
 * joins the upper-cased method, the encoded URL and the encoded, sorted parameter string. The key
 * is the two encoded secrets joined with &.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace JALNEDOR.Twitter
{
    /// <summary>OAuth 1.0a Authorization header, signed with HMAC-SHA1.</summary>
    public class Signature
    {
        public string GetHeaderWithAccessToken(string httpMethod, string url, string consumerKey, string consumerSecret, string oauthToken, string oauthTokenSecret, Dictionary<string, string> parameters)
        {
            // The "N" format gives 32 hex digits with no dashes.
            var nonce = Guid.NewGuid().ToString("N");
            // Whole seconds since 1970 in UTC.
            var timestamp = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            return GetHeaderWithAccessToken(httpMethod, url, consumerKey, consumerSecret, oauthToken, oauthTokenSecret, parameters, nonce, timestamp);
        }

        public string GetHeaderWithAccessToken(string httpMethod, string url, string consumerKey, string consumerSecret, string oauthToken, string oauthTokenSecret, Dictionary<string, string> parameters, string nonce, string timestamp)
        {
            var oauth = new Dictionary<string, string>
            {
                { "oauth_consumer_key", consumerKey },
                { "oauth_nonce", nonce },
                { "oauth_signature_method", "HMAC-SHA1" },
                { "oauth_timestamp", timestamp },
                { "oauth_token", oauthToken },
                { "oauth_version", "1.0" },
            };

            // Every oauth and request parameter, encoded, sorted by key and joined.
            var all = oauth.Concat(parameters ?? new Dictionary<string, string>())
                .Select(p => new KeyValuePair<string, string>(Encode(p.Key), Encode(p.Value)))
                .OrderBy(p => p.Key, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal);
            // Values end up encoded twice in the base string, here and again when parameterString
            // is encoded; a space becomes %20, then %2520.
            var parameterString = string.Join("&", all.Select(p => p.Key + "=" + p.Value));
            var baseString = httpMethod.ToUpper() + "&" + Encode(url) + "&" + Encode(parameterString);
            // With an empty token secret, the key ends in &.
            var key = Encode(consumerSecret) + "&" + Encode(oauthTokenSecret);

            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(key)))
            {
                // The signature is added only after signing, so it is not part of its own base
                // string.
                oauth["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            }

            // Only the oauth_ entries go in the header, sorted, with each value quoted; request
            // parameters are signed but not listed here.
            return "OAuth " + string.Join(", ", oauth.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => Encode(p.Key) + "=\"" + Encode(p.Value) + "\""));
        }

        /// <summary>Percent-encoding of RFC 3986: only letters, digits and -._~ stay.</summary>
        static string Encode(string value)
        {
            var sb = new StringBuilder();
            // Works on UTF-8 bytes, so é becomes %C3%A9. A null value encodes as empty.
            foreach (var b in Encoding.UTF8.GetBytes(value ?? string.Empty))
            {
                var c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
                {
                    sb.Append(c);
                }
                else
                {
                    sb.Append('%').Append(b.ToString("X2"));
                }
            }
            return sb.ToString();
        }
    }
}
