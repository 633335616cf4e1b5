using System;
using JALNEDOR.Json2;
using UnityEngine;

namespace JALNEDOR.Twitter
{
    /// <summary>
    /// Sign-in through the game's server: it gives the authorisation address, which is opened, and
    /// then the tokens.
    /// </summary>
    public class Authorize
    {
        string _requestToken;

        public void OpenRequestUrl(Action<Authorize> success, Action<Authorize> failure)
        {
            new JsonController(Url.Twitter("RequestUrl")).Start<TwitterJson>(json =>
            {
                if (json == null || !string.IsNullOrEmpty(json.error) || string.IsNullOrEmpty(json.AuthorizeUri))
                {
                    if (failure != null) failure(this);
                    return;
                }
                _requestToken = json.request_token;
                Application.OpenURL(json.AuthorizeUri);
                if (success != null) success(this);
            });
        }

        /// <summary>Answers the tokens, or null when the request failed.</summary>
        public void LoadAccessToken(Action<TwitterJson> result)
        {
            new JsonController(Url.Twitter("AccessToken"), "request_token", _requestToken).Start<TwitterJson>(json =>
            {
                if (result != null) result(json);
            });
        }
    }
}
