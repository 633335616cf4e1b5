/*
 * Drives the game through PlayerRun. Each test edits the server's Data, starts the game with
 * scripted commands, then checks the "show" snapshots, the console output, the requests the server
 * recorded and the saved PlayerPrefs file. The ad list is the main lever: one entry at spot 2
 * yields a stage-clear interstitial, while a dead or non-JSON server leaves the saved or default
 * list in force.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class AdTests
    {
        [Fact]
        public void The_banner_loads_three_seconds_after_the_start_and_shows_at_the_bottom()
        {
            using (var run = new PlayerRun())
            {
                // Shown(output, n) takes the n-th snapshot counted from 1, so the banner must be
                // absent at start and present after the 2.5-second wait.
                var output = run.Start("show", "wait 2.5", "show");
                Assert.Contains("Ads on screen: none", PlayerRun.Shown(output, 1));
                Assert.Contains("Ads on screen: AdMob banner (Bottom)", PlayerRun.Shown(output, 2));
            }
        }

        [Fact]
        public void A_clear_on_the_interstitial_rate_shows_an_interstitial_and_logs_its_spot()
        {
            // The drags are computed from a separate run's board, so this relies on stage 1
            // dealing the same board in every run.
            var drags = PlayerRun.Solve(GameTests.FirstBoard());
            using (var run = new PlayerRun())
            {
                run.Server.Data["general"][4]["int1"] = 1;
                run.Server.Data["general"][4]["int2"] = 1;
                // One active entry for spot 2 at percent 100; that spot number is what
                // action_state01 must carry in the logged request.
                run.Server.Data["adList"] = JsonNode.Parse(@"[{ ""id"": 2, ""spot"": 2, ""type"": 0, ""active"": true, ""percent"": 100, ""language"": """" }]");
                var output = run.Start(new[] { "tap Level1", "tap Stage(Clone)[1]", "tap TutorialClose" }.Concat(drags).Concat(new[] { "wait 3", "show" }).ToArray());
                Assert.Contains("[Ad] AdMob interstitial shown", output);
                Assert.Contains("[Ad] AdMob interstitial closed", output);
                var shown = PlayerRun.Shown(output);
                // The LoadWindow must be gone once the interstitial has closed.
                Assert.DoesNotContain("LoadWindow", shown.Split('\n').Single(l => l.StartsWith("Windows open:")));
                var log = run.Server.Requests.Single(r => r.Path.EndsWith("/History/InsertLogAction"));
                Assert.Equal("2", log.Form["action_state01"]);
                Assert.Equal("-1", log.Form["category_type"]);
            }
            // Show at spot 9 finds no entry in the list; the later Show at spot 2 must still bring
            // the interstitial up.
            using (var run = new PlayerRun())
            {
                run.Server.Data["adList"] = JsonNode.Parse(@"[{ ""id"": 2, ""spot"": 2, ""type"": 0, ""active"": true, ""percent"": 100, ""language"": """" }]");
                var output = run.Start("set StageClearInterstitial _spot 9", "send StageClearInterstitial Show", "wait 2",
                    "set StageClearInterstitial _spot 2", "send StageClearInterstitial Show", "wait 3");
                Assert.Contains("[Ad] AdMob interstitial shown", output);
            }
        }

        [Fact]
        public void Without_the_server_the_saved_list_is_used_and_then_the_default_list()
        {
            using (var saved = new PlayerRun())
            using (var fresh = new PlayerRun { Network = "http://127.0.0.1:9" })
            using (var broken = new PlayerRun())
            using (var listener = new HttpListener())
            {
                // Binding port 0 lets the system pick a free port, which is released and then
                // taken by the HttpListener.
                var port = new TcpListener(IPAddress.Loopback, 0);
                port.Start();
                broken.Network = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port;
                port.Stop();
                listener.Prefixes.Add(broken.Network + "/");
                listener.Start();
                // Answers every request with an HTML page and the default 200 status, so the game
                // gets a reply whose body is not JSON.
                Task.Run(() =>
                {
                    var page = Encoding.UTF8.GetBytes("<html>Service Unavailable</html>");
                    for (;;)
                    {
                        var context = listener.GetContext();
                        context.Response.OutputStream.Write(page, 0, page.Length);
                        context.Response.Close();
                    }
                });
                Assert.Contains("Ads on screen: AdMob banner (Bottom)", PlayerRun.Shown(broken.Start("wait 3", "show")));
                // The HTML reply must not be saved as the last ad data.
                Assert.DoesNotContain("AdManager.LastData", File.ReadAllText(Path.Combine(broken.SaveFolder, "PlayerPrefs.json")));

                // The first start reaches the server and saves a list whose only entry is spot 2;
                // the second, on a dead port, must reuse it and so show no banner.
                saved.Server.Data["adList"] = JsonNode.Parse(@"[{ ""id"": 2, ""spot"": 2, ""type"": 0, ""active"": true, ""percent"": 100, ""language"": """" }]");
                saved.Start();
                saved.Network = "http://127.0.0.1:9";
                Assert.Contains("Ads on screen: none", PlayerRun.Shown(saved.Start("wait 3", "show")));
                // With nothing saved and no server, the default list applies and brings the
                // banner.
                Assert.Contains("Ads on screen: AdMob banner (Bottom)", PlayerRun.Shown(fresh.Start("wait 3", "show")));
                // Only saved's first start could reach its server, so exactly one advertising-id
                // upload is recorded.
                Assert.Single(saved.Server.Requests, r => r.Path.EndsWith("/Ad/InsertAdvertisingId"));
            }
        }

        [Theory]
        [InlineData("AdMainSample", "AdMobMediationInterstitialView : OnAdOpening")]
        [InlineData("AppLovinSample", "ApplovinRewardedVideoView : OnAdRewarded 1reward")]
        [InlineData("AdCasualSample", "AdMobMediationBannerView : OnAdOpening")]
        public void Each_ad_demo_writes_its_load_and_show_to_its_log(string demo, string line)
        {
            using (var run = new PlayerRun())
            {
                // Entries for spots 1, 2 and 5, so each demo finds something to load.
                run.Server.Data["adList"] = JsonNode.Parse(@"[{ ""id"": 1, ""spot"": 1, ""type"": 0, ""active"": true, ""percent"": 100 },
                    { ""id"": 2, ""spot"": 2, ""type"": 0, ""active"": true, ""percent"": 100 }, { ""id"": 3, ""spot"": 5, ""type"": 0, ""active"": true, ""percent"": 100 }]");
                var shown = PlayerRun.Shown(run.Start("scene " + demo, "tap Load", "tap Show", "wait 1", "show"));
                var log = PlayerRun.Line(shown, "Log");
                Assert.Contains(": LoadAd", log);
                Assert.Contains(": ShowAd", log);
                Assert.Contains(line, log);
                Assert.Contains("Image turned", shown);
            }
        }
    }
}
