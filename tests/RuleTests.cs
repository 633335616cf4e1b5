/*
 * Checks single game rules inside the test process: version ordering, how AdManager picks an ad
 * for a spot, and that an AdLauncher opening on enable for a spot with no view logs no exception.
 * Engine tests first call InProcess to get a fresh StandInServer and save folder, and dispose that
 * server when they finish.
 */
using System;
using System.Linq;
using JALNEDOR;
using JALNEDOR.Ad;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Environment variables and the engine's static instances are shared by the whole process, so
    /// the classes in this collection never run alongside another collection.
    /// </summary>
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection { }

    /// <summary>Tests that run the stand-in engine in this process: one at a time.</summary>
    [Collection("Engine")]
    public class RuleTests
    {
        /// <summary>This process's network and save folder, for the tests that run the engine here.</summary>
        internal static StandInServer InProcess()
        {
            var server = new StandInServer { Print = false };
            Environment.SetEnvironmentVariable("UNITY_NETWORK", server.BaseAddress);
            // A new GUID on every call gives each test an empty save folder, so prefs written by
            // one test cannot leak into the next.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gp-rules-" + Guid.NewGuid().ToString("N")));
            return server;
        }

        /// <summary>
        /// Parts compare as numbers, so 1.10 beats 1.9. A longer version with equal leading parts
        /// is greater. A non-numeric part gives -2, and an empty target gives -1.
        /// </summary>
        [Theory]
        [InlineData("1.0.0", "1.0.0", 0)]
        [InlineData("1.10", "1.9", 1)]
        [InlineData("1.0.1", "1.1.0", -1)]
        [InlineData("1.0.0.1", "1.0.0", 1)]
        [InlineData("1.0", "1.0.0", -1)]
        [InlineData("1.x", "1.0", -2)]
        [InlineData("", "1.0", -1)]
        public void CompareVersion_orders_versions_part_by_part(string target, string compare, int expected)
        {
            Assert.Equal(expected, ApplicationExtensions.CompareVersion(target, compare));
        }

        [Fact]
        public void AdManager_Judge_picks_by_spot_language_and_share()
        {
            using (var server = InProcess())
            {
                server.Data["adList"] = System.Text.Json.Nodes.JsonNode.Parse(@"[
                    { ""id"": 1, ""spot"": 7, ""type"": 0, ""active"": true, ""percent"": 30, ""language"": """" },
                    { ""id"": 2, ""spot"": 7, ""type"": 1, ""active"": true, ""percent"": 100, ""language"": """" },
                    { ""id"": 3, ""spot"": 7, ""type"": 2, ""active"": true, ""percent"": 100, ""language"": ""korean"" },
                    { ""id"": 4, ""spot"": 8, ""type"": 0, ""active"": false, ""percent"": 100, ""language"": """" },
                    { ""id"": 5, ""spot"": 10, ""type"": 0, ""active"": true, ""percent"": 100, ""language"": ""!korean"" }
                ]");
                AdManager.Initialize();
                Engine.Run(5);
                Assert.Equal(AdStatus.Loaded, AdManager.AdStatus);

                // Id 1 has weight 30, so over 4000 draws its share has a standard deviation near
                // 0.0072, and the 0.26 to 0.34 band spans about five deviations each way. Every
                // pick must be id 1 or 2, so the korean-only ad for spot 7 is never chosen here.
                var picks = Enumerable.Range(0, 4000).Select(_ => AdManager.Judge(7).id).ToList();
                var first = picks.Count(id => id == 1) / 4000.0;
                Assert.InRange(first, 0.26, 0.34);
                Assert.Equal(4000, picks.Count(id => id == 1 || id == 2));
                // Spot 8 holds only an inactive ad and spot 9 holds none, so both give null. The
                // ad for spot 10, marked !korean, is still picked.
                Assert.Null(AdManager.Judge(8));
                Assert.Null(AdManager.Judge(9));
                Assert.Equal(5, AdManager.Judge(10).id);
            }
        }

        [Fact]
        public void A_launcher_opening_on_enable_with_no_view_for_its_spot_loads_without_throwing()
        {
            using (InProcess())
            {
                var go = new GameObject("Launcher");
                // The object stays inactive until spot 99 and the private open-on-enable flag are
                // set, so OnEnable first runs on activation.
                go.SetActive(false);
                var launcher = go.AddComponent<AdLauncher>();
                launcher._spot = 99;
                typeof(AdLauncher).GetField("_onEnableOpen", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(launcher, true);
                var error = Console.Error;
                var log = new System.IO.StringWriter();
                // The finally restores the real error stream even if activation throws.
                Console.SetError(log);
                try { go.SetActive(true); }
                finally { Console.SetError(error); }
                Assert.DoesNotContain("Exception", log.ToString());
                UnityEngine.Object.Destroy(go);
            }
        }
    }
}
