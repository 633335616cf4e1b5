/*
 * Drives the whole player through PlayerRun for the out-of-game screens: settings, the daily login
 * bonus, server texts and the update notice, the ReviewWindow after a clear, and the ranking. Each
 * Start is a fresh launch on the same save folder and server, so whatever one Start writes to
 * PlayerPrefs.json is what the next one reads. Checks read the printed screens picked with
 * PlayerRun.Shown, the saved prefs and the requests the server recorded.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
    public class OutGameTests
    {
        /// <summary>
        /// Returns the single Windows open line of a printed screen; Single throws if there is none
        /// or more than one.
        /// </summary>
        static string Windows(string shown) { return shown.Split('\n').Single(l => l.StartsWith("Windows open:")); }

        [Fact]
        public void Settings_are_kept_under_their_keys_and_used_on_the_next_start()
        {
            using (var run = new PlayerRun())
            {
                // All four toggles are switched off and the language is changed in one launch; the
                // next Start checks that these settings survived the restart.
                run.Start("tap SettingButton", "tap BGMButton", "tap SEButton", "tap EffectButton", "tap NotifictionButton", "tap LanguageButton");
                var output = run.Start("show", "tap SettingButton", "show", "pause", "show");
                var start = PlayerRun.Shown(output, 1);
                Assert.DoesNotContain("BGM_Main playing", start);
                var settings = PlayerRun.Shown(output, 2);
                Assert.Contains("BGMButton animator=DeffaultOff", settings);
                Assert.Contains("NotifictionButton animator=DeffaultOff", settings);
                Assert.Contains("LanguageButton \"日本語\"", settings);
                Assert.Contains("NotificationLabel \"通知\"", settings);
                // SE is off, so tapping SettingButton plays no button sound.
                Assert.DoesNotContain("SE_Button playing", settings);
                // Pausing schedules no notifications because the bell setting is off.
                Assert.Contains("Notifications: none", PlayerRun.Shown(output, 3));
                var prefs = File.ReadAllText(Path.Combine(run.SaveFolder, "PlayerPrefs.json"));
                foreach (var key in new[] { "BGMKey", "SEKey", "EffectKey", "BellKey" }) Assert.Contains("\"" + key + "\": 0", prefs);
            }
        }

        [Fact]
        public void The_first_login_of_a_day_gives_the_bonus_up_to_the_cap_once()
        {
            using (var run = new PlayerRun())
            {
                Assert.Contains("Windows open: none", PlayerRun.Shown(run.Start("show")));
                var prefs = Path.Combine(run.SaveFolder, "PlayerPrefs.json");
                // Life is raised to 30 in the save, so the bonus would go past the cap of 35.
                File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\"lifeKey\": 10", "\"lifeKey\": 30"));
                run.Server.StartNewDay();
                var bonus = PlayerRun.Shown(run.Start("show"));
                Assert.Contains("LoginBonusWindow", Windows(bonus));
                // The bonus stops at the cap: 30 plus the bonus shows as 35/35.
                Assert.Contains("LifeLabel \"35/35\"", bonus);
                Assert.Contains("\"videoCountKey\": 3", File.ReadAllText(prefs));
                // A third start on the same day opens no bonus window, so the bonus is given once
                // per day.
                Assert.Contains("Windows open: none", PlayerRun.Shown(run.Start("show")));
                Assert.All(run.Server.Requests.Where(r => r.Path.EndsWith("/GameLogIn")), r => Assert.Equal("0", r.Form["login"]));
            }
        }

        [Fact]
        public void The_server_texts_reach_the_exit_dialog_and_a_newer_version_opens_the_notice()
        {
            using (var run = new PlayerRun())
            {
                var exit = PlayerRun.Shown(run.Start("key escape", "show"));
                Assert.Contains("ExitDialogLabel1 \"Quit\"", exit);
                Assert.Contains("ExitDialogLabel2 \"Do you want to quit the game?\"", exit);
                Assert.DoesNotContain("UpdateWindow", Windows(exit));

                // A newer version string with int4 at 1 must open UpdateWindow without an
                // UpdateLater button.
                run.Server.Data["general"][0]["string1"] = "1.0.1";
                run.Server.Data["general"][0]["int4"] = 1;
                var notice = PlayerRun.Shown(run.Start("show"));
                Assert.Contains("UpdateWindow", Windows(notice));
                Assert.Contains("UpdateText \"A new version is available.\"", notice);
                Assert.Contains("UpdateTitle \"Notice\"", notice);
                Assert.DoesNotContain("UpdateLater", notice);
            }
        }

        [Fact]
        public void The_review_window_opens_on_a_due_clear_until_it_is_answered()
        {
            // These are the drags that solve the first board; they are replayed for each clear.
            var drags = PlayerRun.Solve(GameTests.FirstBoard());
            using (var run = new PlayerRun())
            {
                // With general[3] int2 set to 1, the window is due on the first clear.
                run.Server.Data["general"][3]["int2"] = 1;
                var stage = new[] { "tap Level1", "tap Stage(Clone)[1]", "tap TutorialClose" };
                // The player clears once, answers Yes, replays and clears again; the second clear
                // must not reopen the window.
                var output = run.Start(stage.Concat(drags).Concat(new[] { "show", "tap ReviewYes", "tap Replay" }).Concat(drags).Concat(new[] { "show" }).ToArray());
                var first = PlayerRun.Shown(output, 1);
                Assert.Contains("ReviewWindow", Windows(first));
                Assert.Contains("ReviewWindowLabel1 \"Please rate us\"", first);
                var second = PlayerRun.Shown(output, 2);
                Assert.Contains("Opened URLs: market://details?id=com.obveza.gradationpuzzle", second);
                Assert.Contains("ClearWindow", Windows(second));
                Assert.DoesNotContain("ReviewWindow", Windows(second));
            }
        }

        [Fact]
        public void The_ranking_lists_the_server_players_and_the_player_once_named()
        {
            using (var run = new PlayerRun())
            {
                var list = new JsonArray();
                // 112 players with clear_stage falling from 200, so list order matches rank order.
                for (var i = 0; i < 112; i++)
                    list.Add(new JsonObject { ["generate_id"] = "p" + i, ["user_name"] = "P" + i, ["clear_stage"] = 200 - i, ["updateDateTime"] = "2026-12-01T10:00:00" });
                run.Server.Data["ranking"] = list;
                var output = run.Start("tap RankingButton", "show", "set NameInput value Bob", "tap NameSubmit", "show");
                var ranks = PlayerRun.Shown(output, 1).Split('\n').Where(l => l.Trim().StartsWith("Rank \"")).Select(l => l.Trim().Split('"')[1]).ToList();
                Assert.Equal(112, ranks.Count);
                var expected = new[] { "1st", "2nd", "3rd", "4th", "11th", "12th", "13th", "21st", "22nd", "101st", "111th", "112th" };
                // The number in each expected ordinal picks its row, checking suffixes including
                // 11th to 13th and 111th.
                Assert.Equal(expected, expected.Select(e => ranks[int.Parse(new string(e.TakeWhile(char.IsDigit).ToArray())) - 1]));
                // Before naming, the player has no rank.
                Assert.Contains("UserRank \"Your rank:\\nOut of range\"", PlayerRun.Shown(output, 1));
                var named = PlayerRun.Shown(output, 2);
                Assert.Contains("PlayerName \"Bob\"", named);
                // Named with 0 clears, the player ranks 113th, below all 112 server players.
                Assert.Contains("UserRank \"Your rank:113th\"", named);
                Assert.Contains("UserPoint \"Number cleared:0\"", named);
                Assert.Equal("Bob", run.Server.Requests.Single(r => r.Path.EndsWith("/RankingUpdate")).Form["user_name"]);
            }
        }

        [Fact]
        public void A_failed_ranking_request_leaves_the_error_label()
        {
            using (var run = new PlayerRun { Network = "http://127.0.0.1:9" })
            {
                // The Ranking scene still opens after a failed request, but shows only the error
                // label and no rows.
                var shown = PlayerRun.Shown(run.Start("tap RankingButton", "show"));
                Assert.Contains("Scene: Ranking", shown);
                Assert.Contains("ErrorLabel \"Could not get the ranking.\"", shown);
                Assert.DoesNotContain("RankingRow(Clone)", shown);
            }
        }
    }
}
