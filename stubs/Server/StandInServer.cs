// Stand-in for the game's server, which is not here: an HttpListener on 127.0.0.1 (a free port),
// started in-process by the Player and the tests. It answers every path the scripts build with
// JSON in the shapes of their *Json/*Dto classes, worked out from the request and its memory;
// the fixed lists come from data.json. Given a state file, it keeps what it learns (users, logins,
// ranking, accounts, presents taken) there, read at the start and written on each change.
// Purchases are never paid: Buy and CheckReceipt answer purchaseState false. It prints each
// request it gets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandIn
{
    public class ServerRequest
    {
        public string Method, Path, Answer;
        public Dictionary<string, string> Form = new Dictionary<string, string>();
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
        public override string ToString()
        {
            return Method + " " + Path + " " + string.Join(" ", Form.Select(f => f.Key + "=" + (f.Value.Length > 60 ? f.Value.Substring(0, 60) + "..." : f.Value)));
        }
    }

    public class StandInServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly object gate = new object();
        readonly List<ServerRequest> requests = new List<ServerRequest>();
        Dictionary<string, JsonObject> users = new Dictionary<string, JsonObject>();
        Dictionary<string, DateTime> lastLogin = new Dictionary<string, DateTime>();
        Dictionary<string, JsonObject> ranking = new Dictionary<string, JsonObject>();
        List<JsonObject> accounts = new List<JsonObject>();
        Dictionary<string, List<JsonNode>[]> presents = new Dictionary<string, List<JsonNode>[]>();
        int mediaId = 1000;
        readonly string stateFile;
        string savedState;
        static readonly JsonSerializerOptions Indented = new JsonSerializerOptions { WriteIndented = true };

        /// <summary>The fixed lists (general, incentiveList, adList, presents, products, ranking); a test may change them.</summary>
        public JsonObject Data { get; private set; }
        public string BaseAddress { get; private set; }
        /// <summary>Whether each request is printed to standard output.</summary>
        public bool Print = true;

        /// <param name="stateFile">Where what the server learns is kept; null keeps it in memory only.</param>
        public StandInServer(string stateFile = null)
        {
            Data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StandInServer.data.json"))).AsObject();
            this.stateFile = stateFile;
            if (stateFile != null && File.Exists(stateFile))
            {
                var state = JsonNode.Parse(savedState = File.ReadAllText(stateFile));
                users = state["users"].Deserialize<Dictionary<string, JsonObject>>();
                lastLogin = state["lastLogin"].Deserialize<Dictionary<string, DateTime>>();
                ranking = state["ranking"].Deserialize<Dictionary<string, JsonObject>>();
                accounts = state["accounts"].Deserialize<List<JsonObject>>();
                presents = state["presents"].Deserialize<Dictionary<string, List<JsonNode>[]>>();
                mediaId = (int)state["mediaId"];
            }
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseAddress = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseAddress + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        /// <summary>As when the date changes: every player's next GameLogIn is the day's first.</summary>
        public void StartNewDay() { lock (gate) { lastLogin.Clear(); Save(); } }

        void Save()
        {
            if (stateFile == null) return;
            var state = JsonSerializer.Serialize(new { users, lastLogin, ranking, accounts, presents, mediaId }, Indented);
            if (state == savedState) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(stateFile)));
            File.WriteAllText(stateFile, savedState = state);
        }

        /// <summary>Every request received so far.</summary>
        public List<ServerRequest> Requests { get { lock (gate) return requests.ToList(); } }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            var request = new ServerRequest { Method = context.Request.HttpMethod, Path = context.Request.Url.AbsolutePath };
            foreach (string key in context.Request.Headers) request.Headers[key] = context.Request.Headers[key];
            Read(request.Form, context.Request.Url.Query.TrimStart('?'));
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) Read(request.Form, reader.ReadToEnd());
            int status = 200;
            string body;
            lock (gate)
            {
                requests.Add(request);
                if (Print) Console.WriteLine("[Server] " + request);
                JsonObject answer;
                try { answer = Answer(request); }
                catch (Exception e) { answer = new JsonObject { ["error"] = e.Message }; }
                if (answer == null) { status = 404; answer = new JsonObject { ["error"] = "not found" }; }
                Save();
                answer["serverDateTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                body = request.Answer = answer.ToJsonString();
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static void Read(Dictionary<string, string> form, string encoded)
        {
            var values = System.Web.HttpUtility.ParseQueryString(encoded ?? "");
            foreach (string key in values) if (key != null) form[key] = values[key];
        }

        static string Field(ServerRequest r, string key) { return r.Form.TryGetValue(key, out var v) ? v : ""; }
        JsonNode Copy(string list) { return JsonNode.Parse((Data[list] ?? new JsonArray()).ToJsonString()); }

        JsonObject Answer(ServerRequest r)
        {
            var segments = r.Path.Trim('/').Split('/');
            var action = segments.Last();
            var area = segments.Length > 1 ? segments[segments.Length - 2] : "";
            switch (area + "/" + action)
            {
                case "User/Register":
                {
                    var id = Guid.NewGuid().ToString("N");
                    // Registering is the day's first visit: the login bonus starts on a later day.
                    lastLogin[id] = DateTime.Now;
                    users[id] = new JsonObject { ["id"] = users.Count + 1, ["generateId"] = id, ["publicId"] = id.Substring(0, 8), ["language"] = Field(r, "language"), ["appVer"] = Field(r, "appVer"), ["model"] = Field(r, "model") };
                    return new JsonObject { ["user"] = users[id].DeepClone() };
                }
                case "User/Login":
                    return users.TryGetValue(Field(r, "generateId"), out var user) ? new JsonObject { ["user"] = user.DeepClone() } : new JsonObject { ["error"] = "unknown user" };
                case "GradationPuzzleUser/GameLogIn":
                {
                    var id = Field(r, "generate_id");
                    var bonus = !lastLogin.TryGetValue(id, out var last) || last.Date != DateTime.Today;
                    lastLogin[id] = DateTime.Now;
                    return new JsonObject { ["login_bonus"] = bonus };
                }
                case "GradationPuzzleUser/GameLogOut":
                case "History/InsertLogStage":
                case "History/InsertLogAction":
                case "History/InsertError":
                case "Referrer/RegisterUser":
                case "Ad/InsertAdvertisingId":
                    return new JsonObject();
                case "Ranking/RankingUpdate":
                    ranking[Field(r, "generate_id")] = new JsonObject { ["generate_id"] = Field(r, "generate_id"), ["user_name"] = Field(r, "user_name"), ["clear_stage"] = int.Parse(Field(r, "clear_stage")), ["updateDateTime"] = DateTime.Now.ToString("s") };
                    return new JsonObject();
                case "Ranking/GetRanking":
                {
                    var list = Copy("ranking").AsArray().Select(n => n.AsObject()).Concat(ranking.Values.Select(v => v.DeepClone().AsObject()))
                        .OrderByDescending(n => (int)n["clear_stage"]).ToList();
                    var mine = list.FindIndex(n => (string)n["generate_id"] == Field(r, "generate_id"));
                    return new JsonObject
                    {
                        ["rankingList"] = new JsonArray(list.Select(n => (JsonNode)n.DeepClone()).ToArray()),
                        ["userrank"] = mine + 1,
                        ["userpoint"] = mine < 0 ? 0 : (int)list[mine]["clear_stage"],
                    };
                }
                case "General/GetGeneralList": return new JsonObject { ["generalList"] = Copy("general") };
                case "Incentive/GetIncentiveList": return new JsonObject { ["incentiveList"] = Copy("incentiveList") };
                case "Ad/GetAdList": return new JsonObject { ["adList"] = Copy("adList") };
                case "Account/SignUp":
                {
                    if (accounts.Any(a => (string)a["name"] == Field(r, "name"))) return new JsonObject { ["exists"] = true, ["login"] = false };
                    var account = new JsonObject { ["id"] = accounts.Count + 1, ["userId"] = users.TryGetValue(Field(r, "generateId"), out var u) ? (int)u["id"] : 0, ["name"] = Field(r, "name"), ["password"] = Field(r, "password") };
                    accounts.Add(account);
                    return new JsonObject { ["account"] = account.DeepClone(), ["login"] = true, ["exists"] = false };
                }
                case "Account/Login":
                {
                    var account = accounts.FirstOrDefault(a => (string)a["name"] == Field(r, "name") && (string)a["password"] == Field(r, "password"));
                    return new JsonObject { ["account"] = account?.DeepClone(), ["login"] = account != null, ["exists"] = accounts.Any(a => (string)a["name"] == Field(r, "name")) };
                }
                case "Account/GetAccount":
                {
                    var account = accounts.FirstOrDefault(a => (string)a["name"] == Field(r, "name"));
                    if (account == null) return new JsonObject { ["exists"] = false };
                    return new JsonObject { ["account"] = new JsonObject { ["id"] = (int)account["id"], ["userId"] = (int)account["userId"], ["name"] = (string)account["name"] }, ["exists"] = true };
                }
                case "Account/ChangeName":
                case "Account/ChangePassword":
                {
                    var account = accounts.FirstOrDefault(a => (string)a["name"] == Field(r, "name") && (string)a["password"] == Field(r, "password"));
                    if (account == null) return new JsonObject { ["error"] = "wrong name or password", ["login"] = false };
                    if (action == "ChangeName") account["name"] = Field(r, "newName"); else account["password"] = Field(r, "newPassword");
                    return new JsonObject { ["account"] = account.DeepClone(), ["login"] = true, ["exists"] = true };
                }
                case "Present/LoadPresentList":
                case "Present/LoadPresentHistoryList":
                case "Present/GetPresent":
                {
                    var id = Field(r, "generateId");
                    if (!presents.TryGetValue(id, out var lists))
                        presents[id] = lists = new[] { Copy("presents").AsArray().ToList(), new List<JsonNode>() };
                    if (action == "GetPresent")
                    {
                        var ids = Field(r, "presentId").Split(',');
                        foreach (var p in lists[0].Where(p => ids.Contains(p["id"].ToString())).ToList()) { lists[0].Remove(p); lists[1].Add(p); }
                        return new JsonObject();
                    }
                    var list = lists[action == "LoadPresentList" ? 0 : 1];
                    return new JsonObject { ["presentList"] = new JsonArray(list.Select(p => p.DeepClone()).ToArray()) };
                }
                case "TwitterAndroid/RequestUrl":
                {
                    var token = "request-" + Guid.NewGuid().ToString("N").Substring(0, 8);
                    return new JsonObject { ["AuthorizeUri"] = "https://api.twitter.com/oauth/authorize?oauth_token=" + token, ["request_token"] = token };
                }
                case "TwitterAndroid/AccessToken":
                    if (string.IsNullOrEmpty(Field(r, "request_token"))) return new JsonObject { ["error"] = "no request token" };
                    return new JsonObject { ["consumerKey"] = "standin-consumer-key", ["consumerSecret"] = "standin-consumer-secret", ["access_token"] = "standin-access-" + Field(r, "request_token"), ["access_token_secret"] = "standin-access-secret" };
                case "TwitterAndroid/StatusUpdate": return new JsonObject { ["id_str"] = (mediaId++).ToString() };
                // Twitter's upload also returns a numeric media_id and rejects a bad OAuth header
                // with 401. This answers any request with only media_id_string, taken from the
                // same counter as the StatusUpdate ids.
                case "media/upload.json": return new JsonObject { ["media_id_string"] = (mediaId++).ToString() };
                case "AndroidConsumable/GetJudgeProductInfo":
                case "AndroidSubscription/GetJudgeProductInfo":
                case "iOSConsumable/GetJudgeProductInfo":
                case "iOSSubscription/GetJudgeProductInfo":
                    return new JsonObject { ["productList"] = Copy("products") };
                case "AndroidConsumable/Buy":
                case "AndroidSubscription/Buy":
                case "iOSConsumable/Buy":
                case "iOSSubscription/Buy":
                case "AndroidConsumable/CheckReceipt":
                case "AndroidSubscription/CheckReceipt":
                case "iOSConsumable/CheckReceipt":
                case "iOSSubscription/CheckReceipt":
                    return new JsonObject { ["purchaseState"] = false, ["productId"] = Field(r, "productId"), ["transactionId"] = "" };
            }
            if (action == "collect") return new JsonObject();
            return null;
        }
    }
}
