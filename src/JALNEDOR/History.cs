/*
 * Posts a spot number, user ID and error text to the history endpoint. The optional callback
 * receives the deserialized reply, or null when the request fails.
 */
using System;
using JALNEDOR.Json2;

namespace JALNEDOR
{
    public class History
    {
        public void InsertError(int spot, string userId, string error, Action<JsonBase> result = null)
        {
            new JsonController(Url.History("InsertError"), "spot", spot, "userId", userId, "error", error).Start<JsonBase>(result);
        }
    }
}
