/*
 * Exercises the library's demos and rules at two levels. LibraryDemoTests drive a whole player
 * through PlayerRun with commands such as scene, set, send, tap and show. They then check the
 * requests its Server recorded, their form fields and answers, the log and the printed screens.
 * LibraryRuleTests call library types directly against RuleTests.InProcess() and step the engine
 * by hand with Engine.Run, so each asynchronous load finishes before the asserts. Requests build
 * up across Start calls of one run, so tests count or skip earlier ones before looking at new
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using JALNEDOR;
using JALNEDOR.Ad;
using JALNEDOR.Json2;
using JALNEDOR.Twitter;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LibraryDemoTests
    {
        /// <summary>
        /// Each demo's request is found by its path suffix and must come back without an error key;
        /// only GeneralSample is also checked for Success in the log.
        /// </summary>
        [Theory]
        [InlineData("UserSample", "/User/Login")]
        [InlineData("GeneralSample", "/General/GetGeneralList")]
        [InlineData("HistorySample", "/History/InsertError")]
        [InlineData("PresentSample", "/Present/LoadPresentHistoryList")]
        public void Each_server_demo_makes_its_request(string demo, string path)
        {
            using (var run = new PlayerRun())
            {
                // A bare start runs first, so any request on the same path made while booting is
                // counted in before and skipped.
                run.Start();
                var before = run.Server.Requests.Count(r => r.Path.EndsWith(path));
                run.Start("scene " + demo);
                // Skip(before) passes the boot-time matches, so First is the request the demo
                // itself made; First throws if the demo made none.
                var request = run.Server.Requests.Where(r => r.Path.EndsWith(path)).Skip(before).First();
                Assert.DoesNotContain("\"error\"", request.Answer);
                if (demo == "GeneralSample") Assert.Contains("Success", run.Log);
            }
        }

        [Fact]
        public void An_account_signs_up_only_with_letters_and_digits_then_logs_in()
        {
            using (var run = new PlayerRun())
            {
                // The first password holds a space and an exclamation mark, so that sign-up must
                // not reach the server: Single on SignUp proves only the abc123 attempt was sent.
                run.Start("scene AccountSample", "set AccountSample _password pass word!", "send AccountSample SignUp",
                    "set AccountSample _password abc123", "send AccountSample SignUp", "send AccountSample Login", "send AccountSample GetAccount");
                var signUp = run.Server.Requests.Single(r => r.Path.EndsWith("/Account/SignUp"));
                Assert.Equal("abc123", signUp.Form["password"]);
                // Login and GetAccount then succeed for the account just created.
                Assert.Contains("\"login\":true", run.Server.Requests.Single(r => r.Path.EndsWith("/Account/Login")).Answer);
                Assert.Contains("\"exists\":true", run.Server.Requests.Single(r => r.Path.EndsWith("/Account/GetAccount")).Answer);
            }
        }

        [Fact]
        public void Set_reaches_the_demo_field_and_a_second_account_signs_up_under_it()
        {
            using (var run = new PlayerRun())
            {
                // The first SignUp uses the field's initial value, which the form carries as name;
                // set then changes _name to bob before the second.
                run.Start("scene AccountSample", "send AccountSample SignUp", "set AccountSample _name bob", "send AccountSample SignUp");
                var signUps = run.Server.Requests.Where(r => r.Path.EndsWith("/Account/SignUp")).ToList();
                Assert.Equal(new[] { "name", "bob" }, signUps.Select(r => r.Form["name"]));
                // The second sign-up is answered as logged in, so a new name is accepted after an
                // earlier account.
                Assert.Contains("\"login\":true", signUps[1].Answer);
            }
        }

        [Fact]
        public void The_incentive_window_is_told_its_judge_and_yes_makes_the_entry_its_last()
        {
            using (var run = new PlayerRun())
            {
                // firstView 0 and interval 0 let the first entry show on its first judge, and last
                // true lets the Yes tap retire it.
                run.Server.Data["incentiveList"][0]["firstView"] = 0;
                run.Server.Data["incentiveList"][0]["interval"] = 0;
                run.Server.Data["incentiveList"][0]["last"] = true;
                var output = run.Start("scene IncentiveSample", "send IncentiveSample Judge", "show", "tap IncentiveYes", "send IncentiveSample Judge", "show");
                // Shown(output, 1) is the first show, printed after the first Judge; Shown(output,
                // 2) comes after the Yes tap and the second Judge.
                var judged = PlayerRun.Shown(output, 1);
                Assert.Contains("Windows open: IncentivePanel", judged);
                Assert.Contains("IncentivePanelLabel2 \"Try our other puzzle game!\"", judged);
                // Tapping Yes opens the entry's store link, which the player logs as OpenURL.
                Assert.Contains("[OpenURL] market://details?id=com.obveza.other", output);
                Assert.Contains("Windows open: none", PlayerRun.Shown(output, 2));
                // Yes saves lastKey 1 under the entry's spot key in PlayerPrefs.json, which is why
                // the second Judge opens no window.
                Assert.Contains("spot:1.lastKey\": 1", System.IO.File.ReadAllText(System.IO.Path.Combine(run.SaveFolder, "PlayerPrefs.json")));
            }
            // A run pointed at an address where nothing answers checks that a failed incentive
            // load is logged instead of judged.
            using (var down = new PlayerRun { Network = "http://127.0.0.1:9" })
            {
                down.Start();
                Assert.Contains("incentiveJson == null", down.Log);
            }
        }

        [Fact]
        public void Queued_requests_run_one_after_another_and_a_failed_one_holds_the_queue_until_restart()
        {
            using (var run = new PlayerRun())
            {
                // The queue gets three URLs: a working one, an unknown /Nothing path that fails,
                // and InsertError after it.
                const string main = "https://gradationpuzzle.example/GradationPuzzle";
                run.Start("scene Json2Sample", "set Json2Sample _url " + main + "/General/GetGeneralList," + main + "/Nothing," + main + "/History/InsertError",
                    "send Json2Sample ClickStart", "send Json2Sample ClickReStart");
                // Paths are taken from the first /Nothing onward, so earlier requests are ignored.
                var paths = run.Server.Requests.Select(r => r.Path).SkipWhile(p => p != "/GradationPuzzle/Nothing").ToList();
                // Exactly two /Nothing requests, ClickStart's failure and ClickReStart's retry
                // that fails again; InsertError is never reached because each failure holds the
                // queue.
                Assert.Equal(new[] { "/GradationPuzzle/Nothing", "/GradationPuzzle/Nothing" }, paths.Where(p => p.EndsWith("Nothing")));
                Assert.DoesNotContain("/GradationPuzzle/History/InsertError", paths);
            }
        }

        [Fact]
        public void The_phone_referrer_is_sent_once_after_registration()
        {
            using (var run = new PlayerRun())
            {
                // The first start registers the user; on the second start the referrer demo sends
                // the generateId from that Register answer.
                run.Start();
                run.Start("scene ReferrerSample");
                var sent = run.Server.Requests.Single(r => r.Path.EndsWith("/Referrer/RegisterUser"));
                Assert.Equal((string)JsonNode.Parse(run.Server.Requests.Single(r => r.Path.EndsWith("/User/Register")).Answer)["user"]["generateId"], sent.Form["generateId"]);
                Assert.Equal("utm_source=standin&utm_medium=invite", sent.Form["referrerType"]);
            }
        }
    }

    /// <summary>
    /// The Engine collection keeps these tests from running in parallel with one another, since
    /// they share the engine and static managers such as JsonManager.
    /// </summary>
    [Collection("Engine")]
    public class LibraryRuleTests
    {
        /// <summary>
        /// Builds one incentive entry: active is always true, the title is t plus the id, and an
        /// empty language sets no language rule.
        /// </summary>
        static JsonObject Entry(int id, int spot, int firstView, int interval, bool last, string language = "")
        {
            return new JsonObject { ["id"] = id, ["spot"] = spot, ["active"] = true, ["language"] = language, ["firstView"] = firstView, ["interval"] = interval,
                ["last"] = last, ["title"] = "t" + id, ["start"] = "2026-01-01 00:00:00", ["end"] = "2030-12-31 23:59:59" };
        }

        [Fact]
        public void Incentive_Judge_keeps_first_view_interval_once_last_and_language_rules()
        {
            using (var server = RuleTests.InProcess())
            {
                // Six spots with one rule each: 11 waits two judges, 12 repeats every third judge,
                // 13 shows once, 14 shows until marked last, 15 excludes English, 16 lists
                // English.
                server.Data["incentiveList"] = new JsonArray(Entry(101, 11, 2, 0, false), Entry(102, 12, 0, 2, false), Entry(103, 13, 0, -1, false),
                    Entry(104, 14, 0, 0, true), Entry(105, 15, 0, 0, false, "!english"), Entry(106, 16, 0, 0, false, "japanese,english"));
                var incentive = new Incentive(null);
                // Three engine steps let the Incentive constructor finish loading the list from
                // the server.
                Engine.Run(3);
                Func<int, bool> judge = spot => incentive.Judge(spot, out IncentiveDto dto);
                // firstView 2 makes the first two judges of spot 11 false; after that, interval 0
                // shows it every time.
                Assert.Equal(new[] { false, false, true, true }, Enumerable.Range(0, 4).Select(_ => judge(11)));
                // interval 2 shows the entry, skips it twice, then shows it again, giving true,
                // false, false, true, false.
                Assert.Equal(new[] { true, false, false, true, false }, Enumerable.Range(0, 5).Select(_ => judge(12)));
                // interval -1 shows the entry once and never again.
                Assert.Equal(new[] { true, false, false }, Enumerable.Range(0, 3).Select(_ => judge(13)));
                Assert.True(incentive.Judge(14, out IncentiveDto last));
                // Last on the judged entry retires spot 14, so the next judge is false.
                incentive.Last(last);
                Assert.False(judge(14));
                // Spot 15 is false and 16 true, so the language here is English, with ! excluding
                // a language and a comma list matching any one of its entries.
                Assert.False(judge(15));
                Assert.True(judge(16));
            }
        }

        [Fact]
        public void A_cleared_queue_is_not_moved_on_by_a_request_still_in_flight()
        {
            using (var server = RuleTests.InProcess())
            {
                const string main = "https://gradationpuzzle.example/GradationPuzzle";
                // GetGeneralList is still in flight when Clear empties the queue; its later
                // completion must not pop /Nothing or start anything.
                JsonManager.Start(main + "/General/GetGeneralList");
                JsonManager.Clear();
                JsonManager.Start(main + "/Nothing");
                JsonManager.Start(main + "/History/InsertError");
                Engine.Run(3);
                // Clearing at the end leaves the static queue empty for the next test.
                JsonManager.Clear();
                // A single /Nothing request shows the in-flight completion did not start it a
                // second time, and the missing InsertError shows the failed /Nothing held the
                // rest.
                Assert.Single(server.Requests, r => r.Path.EndsWith("/Nothing"));
                Assert.DoesNotContain(server.Requests, r => r.Path.EndsWith("/History/InsertError"));
            }
        }

        /// <summary>An ad listener that writes down what it is told.</summary>
        public class Heard : AdEventBase
        {
            /// <summary>
            /// Callback names in the order they arrived.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            public override void OnAdLoaded(params object[] args) { Calls.Add("Loaded"); }
            public override void OnAdFailedToLoad(params object[] args) { Calls.Add("FailedToLoad"); }
            public override void OnAdOpening(params object[] args) { Calls.Add("Opening"); }
            public override void OnAdClosed(params object[] args) { Calls.Add("Closed"); }
            public override void OnAdLeavingApplication(params object[] args) { Calls.Add("LeavingApplication"); }
            /// <summary>
            /// Arguments are joined in the invariant culture, so a decimal amount prints as 1.5
            /// whatever the current culture is.
            /// </summary>
            public override void OnAdRewarded(params object[] args) { Calls.Add("Rewarded " + string.Join(" ", args.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture)))); }
        }

        [Fact]
        public void A_rewarded_video_pays_every_listener_its_amount_in_any_culture()
        {
            using (RuleTests.InProcess())
            {
                // Initialize creates the object that receives the native messages; it is then
                // looked up by its name.
                ApplovinRewardedVideoViewThread.Initialize();
                var listeners = new[] { new GameObject("A").AddComponent<Heard>(), new GameObject("B").AddComponent<Heard>() };
                ApplovinRewardedVideoViewThread.AdEvent = new List<IAdEvent>(listeners);
                var thread = GameObject.Find("_____ApplovinRewardedVideoViewThread");
                var culture = CultureInfo.CurrentCulture;
                // de-DE writes decimals with a comma, so an amount parsed with the current culture
                // would not read as 1.5.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // The culture is restored in finally, so a failing send cannot leave de-DE set for
                // later tests.
                try
                {
                    // The reward info arrives before the hide event; listeners must hear Closed
                    // first and then the reward, each once.
                    thread.SendMessage("onAppLovinEventReceived", "REWARDAPPROVEDINFO|1.5|coins");
                    thread.SendMessage("onAppLovinEventReceived", "HIDDENREWARDED");
                }
                finally { CultureInfo.CurrentCulture = culture; }
                // Both listeners get the same two calls, so every registered listener is paid.
                Assert.All(listeners, l => Assert.Equal(new[] { "Closed", "Rewarded 1.5 coins" }, l.Calls));
                // The listener objects are destroyed so they do not linger in the shared engine.
                foreach (var l in listeners) UnityEngine.Object.Destroy(l.gameObject);
            }
        }

        [Fact]
        public void A_present_taken_moves_from_the_list_to_the_history()
        {
            using (RuleTests.InProcess())
            {
                var present = new Present();
                PresentJson list = null, history = null;
                // Present 1 is taken, and the lists are loaded two steps later: 1 must then appear
                // only in the history, while 2 is still listed.
                present.GetPresent("player", 1);
                Engine.Run(2);
                present.LoadPresentList("player", json => list = json);
                present.LoadPresentHistoryList("player", json => history = json);
                Engine.Run(2);
                Assert.Equal(new[] { 2 }, list.presentList.Select(p => p.id));
                Assert.Equal(new[] { 1 }, history.presentList.Select(p => p.id));
            }
        }

        [Fact]
        public void The_signature_matches_the_worked_OAuth_example()
        {
            // A fixed nonce and timestamp make the signature deterministic, so these keys, tokens,
            // secrets and parameters must produce exactly this value.
            var header = new Signature().GetHeaderWithAccessToken("POST", "https://api.twitter.com/1.1/statuses/update.json",
                "xvz1evFS4wEEPTGEFPHBog", "kAcSOqF21Fu85e7zjz7ZN2U4ZRhfV3WpwPAoE3Z7kBw",
                "370773112-GmHxMAgYyLbNEtIKZeRNFsMKPR9EyMZeS9weJAEb", "LswwdoUaIvS8ltyTt5jkRh4J50vUPVVHtR2YPi5kE",
                new Dictionary<string, string> { { "include_entities", "true" }, { "status", "Hello Ladies + Gentlemen, a signed OAuth request!" } },
                "kYjzVBB8Y0ZFabxSWbWovY3uYSQ2pTgmZeNu2VS4cg", "1318622958");
            Assert.StartsWith("OAuth oauth_consumer_key=\"xvz1evFS4wEEPTGEFPHBog\"", header);
            // The signature appears percent-encoded inside the header.
            Assert.Contains("oauth_signature=\"hCtSmYh%2BiHYCEqBWrE7C7hYmtUk%3D\"", header);
        }

        [Fact]
        public void Twitter_initialises_through_the_server_then_tweets_text_and_an_image()
        {
            using (var server = RuleTests.InProcess())
            {
                var twitter = new TwitterController("player");
                var ready = false;
                // Initialize goes through the server for a request token and opens the authorize
                // URL with it; ready is set by its success callback.
                twitter.Initialize(t => ready = true, t => { });
                Engine.Run(3);
                Assert.True(ready);
                Assert.Contains(Application.OpenedUrls, u => u.StartsWith("https://api.twitter.com/oauth/authorize?oauth_token=request-"));

                var results = new List<bool>();
                // 141 characters is over the limit, so this tweet fails and is reported first;
                // before is counted after it.
                twitter.TweetText(new string('a', 141), (ok, www) => results.Add(ok));
                var before = server.Requests.Count;
                twitter.TweetText("hello", (ok, www) => results.Add(ok));
                twitter.TweetImage("picture", new byte[] { 1, 2, 3 }, (ok, www) => results.Add(ok));
                Engine.Run(5);
                Assert.Equal(new[] { false, true, true }, results);
                var requests = server.Requests.Skip(before).ToList();
                // Parameters travel as one comma-joined list of keys and values.
                Assert.Equal("status,hello", requests.First(r => r.Path.EndsWith("/StatusUpdate")).Form["parameters"]);
                var upload = requests.Single(r => r.Path == "/1.1/media/upload.json");
                // media_data is the image bytes 1, 2, 3 in base64.
                Assert.Equal("AQID", upload.Form["media_data"]);
                Assert.StartsWith("OAuth ", upload.Headers["Authorization"]);
                // The upload is signed with the access token obtained from the request token
                // during Initialize.
                Assert.Contains("oauth_token=\"standin-access-request-", upload.Headers["Authorization"]);
                var image = requests.Last(r => r.Path.EndsWith("/StatusUpdate"));
                // The image tweet passes the upload answer's media_id_string as media_ids.
                Assert.Equal("status,picture,media_ids," + (string)JsonNode.Parse(upload.Answer)["media_id_string"], image.Form["parameters"]);
            }
        }
    }
}
