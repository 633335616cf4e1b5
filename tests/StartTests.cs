/*
 * Drives whole player sessions through PlayerRun. Its Start takes commands such as tap, key, pause
 * and show, and the text of each show step is read back with PlayerRun.Shown. The checks cover
 * first registration, a second start that keeps the saved player, rank and stage navigation, the
 * exit dialog, and the pause reminder with its logout. StartRuleTests instead builds the
 * persistent scene twice in this process.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void First_start_registers_and_shows_the_level_select()
        {
            using (var run = new PlayerRun())
            {
                var shown = PlayerRun.Shown(run.Start("show"));
                Assert.Contains("Scene: LevelSelect", shown);
                Assert.Contains("\"Lv.1\"", shown);
                Assert.Contains("\"0/10\"", shown);
                foreach (var need in new[] { "\"5\"", "\"15\"", "\"30\"", "\"50\"" }) Assert.Contains(need, shown);
                // Four Lock lines are expected on a first start, and only one Register request may
                // go out.
                Assert.Equal(4, shown.Split('\n').Count(l => l.Trim() == "Lock"));
                Assert.Contains("\"10/35\"", shown);
                Assert.Contains("BGM_Main playing", shown);
                Assert.Single(run.Server.Requests, r => r.Path.EndsWith("/User/Register"));
            }
        }

        [Fact]
        public void Second_start_meets_the_same_server_with_the_kept_player_and_no_second_bonus()
        {
            // Both Start calls on this run share its save folder and, as the login asserts check,
            // its server.
            using (var run = new PlayerRun { OwnServer = true })
            {
                run.Start("tap RankingButton", "set NameInput value Bob", "tap NameSubmit");
                // The generated id is read from the saved prefs file after the first start, so the
                // later asserts can check that login sends that id and receives it back.
                var id = (string)JsonNode.Parse(File.ReadAllText(Path.Combine(run.SaveFolder, "PlayerPrefs.json")))["JALNEDOR.User.GenerateId.Key"];
                var output = run.Start("show", "tap RankingButton", "show");
                // The log is cut at the first login request. User id 1 with the same generateId
                // shows that the server matched the player registered earlier, and login_bonus
                // false shows that no second bonus was granted.
                var login = run.Log.Substring(run.Log.IndexOf("/User/Login\n", StringComparison.Ordinal));
                Assert.StartsWith("/User/Login\ngenerateId:" + id, login);
                Assert.Contains("Text:{\"user\":{\"id\":1,\"generateId\":\"" + id + "\"", login);
                Assert.Contains("Text:{\"login_bonus\":false", run.Log);
                Assert.Contains("Windows open: none", PlayerRun.Shown(output, 1));
                Assert.Contains("PlayerName \"Bob\"", PlayerRun.Shown(output, 2));
            }
        }

        [Fact]
        public void An_open_rank_leads_to_its_stages_and_a_locked_one_does_nothing()
        {
            using (var run = new PlayerRun())
            {
                // Level2 is tapped while still locked, so the first show must still be
                // LevelSelect.
                var output = run.Start("tap Level2", "show", "tap Level1", "show", "tap Back", "show");
                Assert.Contains("Scene: LevelSelect", PlayerRun.Shown(output, 1));
                var stages = PlayerRun.Shown(output, 2);
                Assert.Contains("Scene: StageSelect", stages);
                Assert.Equal(10, stages.Split('\n').Count(l => l.Trim().StartsWith("Stage(Clone)")));
                Assert.Contains("StarNum \"0\"", stages);
                Assert.Contains("Number \"10\"", stages);
                Assert.Contains("Stage(Clone) at (210,-440)", stages);
                Assert.Contains("Scene: LevelSelect", PlayerRun.Shown(output, 3));
            }
        }

        [Fact]
        public void Escape_opens_the_exit_dialog_and_yes_ends_after_the_logout()
        {
            using (var run = new PlayerRun())
            {
                var output = run.Start("key escape", "show", "tap ExitYes", "show");
                Assert.Contains("Windows open: ExitDialog", PlayerRun.Shown(output, 1));
                // The output must contain the quit call, the show after ExitYes must print
                // nothing, and a GameLogOut request must have gone out.
                Assert.Contains("[Application.Quit]", output);
                Assert.Equal("", PlayerRun.Shown(output, 2));
                Assert.Contains(run.Server.Requests, r => r.Path.EndsWith("/GameLogOut"));
            }
        }

        [Fact]
        public void Pause_schedules_the_reminder_and_logs_out_and_resume_cancels_it()
        {
            using (var run = new PlayerRun())
            {
                var output = run.Start("pause", "show", "resume", "show");
                Assert.Contains("Notifications: #1 'GradationPuzzle'", PlayerRun.Shown(output, 1));
                // 172800 seconds is 48 hours, the delay the reminder must carry when scheduled on
                // pause.
                Assert.Contains("in 172800s", PlayerRun.Shown(output, 1));
                Assert.Contains("Notifications: none", PlayerRun.Shown(output, 2));
                // Single requires exactly one GameLogOut across pause and resume. Its form carries
                // clear_stage 0 and life 10 for a fresh player.
                var logout = run.Server.Requests.Single(r => r.Path.EndsWith("/GameLogOut"));
                Assert.Equal("0", logout.Form["clear_stage"]);
                Assert.Equal("10", logout.Form["life"]);
            }
        }
    }
    /// <summary>
    /// Builds the persistent scene in this process and relies on static instances and environment
    /// variables, so it joins the Engine collection.
    /// </summary>
    [Collection("Engine")]
    public class StartRuleTests
    {
        [Fact]
        public void A_second_copy_of_the_persistent_objects_gives_way_to_the_first()
        {
            using (var server = RuleTests.InProcess())
            {
                try
                {
                    Engine.Build(Player.Scenes.Persistent);
                    Engine.Run(30);
                    var main = MainManager.instance;
                    var user = ORMAccess.instance;
                    var master = ORMAccessMst.instance;
                    var before = server.Requests.Count;
                    // A second build must keep the first instances. It must also send no user,
                    // login or register requests past the count taken above.
                    Engine.Build(Player.Scenes.Persistent);
                    Engine.Run(30);
                    Assert.Same(main, MainManager.instance);
                    Assert.Same(user, ORMAccess.instance);
                    Assert.Same(master, ORMAccessMst.instance);
                    Assert.DoesNotContain(server.Requests.Skip(before), r => r.Path.Contains("/User/") || r.Path.EndsWith("/GameLogIn") || r.Path.EndsWith("/RegisterUser"));

                    // Stages go in as 2 then 1, and the list must come back as 1, 2.
                    user.InsertUserStage(2, 1, StageSelectManager.ProgressType.Challenge, 1);
                    user.InsertUserStage(1, 1, StageSelectManager.ProgressType.Challenge, 1);
                    Assert.Equal(new[] { 1, 2 }, user.GetUserStageList_All().Select(s => s.stage_id));
                    Assert.NotNull(master.GetMstStage(1));
                }
                finally
                {
                    // Every engine object is destroyed and the engine steps once, so the destroys
                    // take effect before the next Engine test builds its scene.
                    foreach (var g in Engine.Objects) UnityEngine.Object.Destroy(g);
                    Engine.Step();
                }
            }
        }
    }
}
