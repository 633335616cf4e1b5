/*
 * Plays stage 1 end to end through PlayerRun. FirstBoard reads the dealt board in one run,
 * PlayerRun.Solve turns it into drag commands, and a new run replays them, so every test relies on
 * the board being the same in each run. The "show" snapshots are then compared for windows,
 * labels, steps and lives, with the server's stage log and the saved prefs checked alongside.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class GameTests
    {
        /// <summary>
        /// Title to stage 1 with the tutorial panel closed, the path most tests start from.
        /// </summary>
        static readonly string[] ToStage1 = { "tap Level1", "tap Stage(Clone)[1]", "tap TutorialClose" };

        static string[] Play(params string[][] parts) { return parts.SelectMany(p => p).ToArray(); }

        /// <summary>
        /// Uses its own run and parses the board from the single snapshot taken after entering
        /// stage 1.
        /// </summary>
        internal static int[][] FirstBoard()
        {
            using (var run = new PlayerRun())
                return PlayerRun.Board(PlayerRun.Shown(run.Start(Play(ToStage1, new[] { "show" }))));
        }

        [Fact]
        public void A_stage_plays_to_its_clear_and_is_recorded()
        {
            var board = FirstBoard();
            // Pins corner values of rows 0 and 2, so a change in the dealt board fails here before
            // the drags are replayed.
            Assert.Equal(new[] { 0, 6, 14, 20 }, new[] { board[0][0], board[0][6], board[2][0], board[2][6] });
            var drags = PlayerRun.Solve(board);
            using (var run = new PlayerRun())
            {
                var output = run.Start(Play(ToStage1, drags, new[] { "show", "tap ClearBack", "show", "tap Back", "show" }));
                var clear = PlayerRun.Shown(output, 1);
                Assert.Contains("Windows open: ClearWindow", clear);
                // Each drag of the solution counts one step.
                Assert.Contains("StepLabel \"" + drags.Length + "\"", clear);
                var time = PlayerRun.Line(clear, "ClearWindowLabel1");
                // On a first clear the Label1 and Label3 lines carry the same value once the label
                // names are swapped.
                Assert.Equal(time.Replace("Label1", "Label3"), PlayerRun.Line(clear, "ClearWindowLabel3"));
                var stages = PlayerRun.Shown(output, 2);
                Assert.Contains("StarNum \"1\"", stages);
                Assert.Contains("Progress \"Clear\"", stages);
                Assert.Contains("\"1/10\"", PlayerRun.Shown(output, 3));
                // Exactly one stage log, carrying stage 1 and the same step count.
                var log = run.Server.Requests.Single(r => r.Path.EndsWith("/History/InsertLogStage"));
                Assert.Equal("1", log.Form["stage_id"]);
                Assert.Equal(drags.Length.ToString(), log.Form["steps"]);
            }
        }

        [Fact]
        public void Fixed_corners_never_move_and_a_swap_over_one_is_refused()
        {
            using (var run = new PlayerRun())
            {
                // A drag from a corner, one onto a corner and one onto itself must all leave the
                // board and the step count untouched; then SetClose2 and SetClose go to the second
                // block, and the later message must set its animator.
                var output = run.Start(Play(ToStage1, new[] { "show", "drag 0 0 1 0", "drag 1 0 6 0", "drag 1 0 1 0", "show",
                    "send Block(Clone)[2] SetClose2", "send Block(Clone)[2] SetClose", "show" }));
                Assert.Equal(PlayerRun.Board(PlayerRun.Shown(output, 1)), PlayerRun.Board(PlayerRun.Shown(output, 2)));
                Assert.Contains("StepLabel \"0\"", PlayerRun.Shown(output, 2));
                var tile = PlayerRun.Shown(output, 3).Split('\n').Where(l => l.Trim().StartsWith("Block(Clone)")).ElementAt(1);
                Assert.EndsWith("animator=Close", tile);
            }
        }

        [Fact]
        public void The_best_time_keeps_the_lower_value()
        {
            var drags = PlayerRun.Solve(FirstBoard());
            using (var run = new PlayerRun())
            {
                // Three pairs of the same swap; each pair undoes itself, so the board stays as
                // dealt but the clear takes longer.
                var waste = Enumerable.Repeat(new[] { "drag 1 1 2 1", "drag 1 1 2 1" }, 3).SelectMany(d => d).ToArray();
                var output = run.Start(Play(ToStage1, drags, new[] { "show", "tap Replay" }, waste, drags, new[] { "show" }));
                var first = PlayerRun.Line(PlayerRun.Shown(output, 1), "ClearWindowLabel1").Split('"')[1];
                var second = PlayerRun.Shown(output, 2);
                Assert.NotEqual(first, PlayerRun.Line(second, "ClearWindowLabel1").Split('"')[1]);
                // The best-time line must still hold the first, faster time.
                Assert.Equal("ClearWindowLabel3 \"" + first + "\"", PlayerRun.Line(second, "ClearWindowLabel3"));
            }
        }

        [Fact]
        public void The_tutorial_opens_once_and_leaving_mid_stage_keeps_the_board_without_a_new_charge()
        {
            using (var run = new PlayerRun())
            {
                var output = run.Start("tap Level1", "tap Stage(Clone)[1]", "show", "tap TutorialClose", "drag 1 0 2 0", "wait 2", "show", "tap Back", "tap Stage(Clone)[1]", "show");
                Assert.Contains("Windows open: TutorialPanel", PlayerRun.Shown(output, 1));
                var left = PlayerRun.Shown(output, 2);
                var back = PlayerRun.Shown(output, 3);
                Assert.DoesNotContain("TutorialPanel", back.Split('\n').Single(l => l.StartsWith("Windows open:")));
                Assert.Equal(PlayerRun.Board(left), PlayerRun.Board(back));
                Assert.Contains("StepLabel \"1\"", back);
                Assert.Equal(PlayerRun.Line(left, "LifeLabel"), PlayerRun.Line(back, "LifeLabel"));
                // Ordinal compare of the whole line, so "TimeLabel \"0:03\"" passes against the
                // "0:02" line and "0:01" fails.
                Assert.True(string.CompareOrdinal(PlayerRun.Line(back, "TimeLabel"), "TimeLabel \"0:02\"") >= 0);
            }
        }

        [Fact]
        public void Without_lives_a_video_is_offered_and_its_reward_gives_lives()
        {
            using (var run = new PlayerRun())
            {
                // An empty start creates the save file. Its indented JSON is then edited as text,
                // so each Replace needs the exact "key": value spacing that Save writes, or
                // nothing changes.
                run.Start();
                var prefs = Path.Combine(run.SaveFolder, "PlayerPrefs.json");
                File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\"lifeKey\": 10", "\"lifeKey\": 0").Replace("\"videoCountKey\": 0", "\"videoCountKey\": 3"));
                var output = run.Start("tap Level1", "tap Stage(Clone)[1]", "show", "wait 2", "tap Video", "wait 3", "show");
                var offer = PlayerRun.Shown(output, 1);
                Assert.Contains("LifeWindow", offer.Split('\n').Single(l => l.StartsWith("Windows open:")));
                // Zero lives out of 35 opens the life window with a video offer; the watched
                // video's reward brings 2 and closes it.
                Assert.Contains("LifeLabel \"0/35\"", offer);
                Assert.Contains("Video", offer);
                var after = PlayerRun.Shown(output, 2);
                Assert.Contains("LifeLabel \"2/35\"", after);
                Assert.DoesNotContain("LifeWindow", after.Split('\n').Single(l => l.StartsWith("Windows open:")));
                Assert.Contains("\"rewardCountKey\": 1", File.ReadAllText(prefs));
            }
        }
    }
}
