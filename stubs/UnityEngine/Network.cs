// Stand-in for Unity's legacy WWW and WWWForm: real HTTP through HttpClient. The stand-in
// network: when the setting UNITY_NETWORK holds a base address (such as http://127.0.0.1:PORT),
// every request goes there instead, same path and query; without it no request leaves the program.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); }
        }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        static readonly List<Task> pending = new List<Task>();
        readonly Task task;
        byte[] _bytes = new byte[0];
        string _error;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var target = Route(url);
            if (target == null)
            {
                _error = "Cannot resolve destination host (no network)";
                task = Task.CompletedTask;
                return;
            }
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
                foreach (var h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
                    {
                        request.Content.Headers.Remove("Content-Type");
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            task = Send(request);
            lock (pending) pending.Add(task);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
        }

        /// <summary>The address a request really goes to on the stand-in network, or null.</summary>
        static string Route(string url)
        {
            var network = Environment.GetEnvironmentVariable("UNITY_NETWORK");
            if (string.IsNullOrEmpty(network) || !Uri.TryCreate(url, UriKind.Absolute, out var uri)) return null;
            return network.TrimEnd('/') + uri.PathAndQuery;
        }

        /// <summary>Waits for the requests in flight, so that a frame sees them done (the frame loop calls it).</summary>
        internal static void WaitPending()
        {
            Task[] tasks;
            lock (pending) { tasks = pending.ToArray(); pending.Clear(); }
            if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(30));
        }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public string error { get { return isDone ? _error : null; } }
        public byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        /// <summary>
        /// Dispose does nothing in this stub: a request still in flight keeps running to the end,
        /// unlike Unity, where disposing a WWW aborts a download that is still going.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s ?? ""); }
    }
}
