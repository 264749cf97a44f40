/*
 * Checks challenge mode by driving the game through text commands: the challenge grid, the goal
 * rows a challenge shows, and what a clear, a replay or a loss does to saved progress and
 * diamonds. Each test starts a world and, where needed, sets the saved challenge number through
 * DataManager so the wanted challenge is unlocked. It then opens that challenge with
 * StartChallenge and plays until Ended reports one of the final statuses. Dispose calls
 * Engine.Clear after every test.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace SytaVex.Tests
{
    /// <summary>
    /// Challenges: the grid, a challenge's goal rows, completion and progress.
    /// </summary>
    public class ChallengeTests : IDisposable
    {
        public void Dispose()
        {
            Engine.Clear();
        }

        /// <summary>Opens the grid and challenge num, and starts it.</summary>
        static Game StartChallenge(Game game, int num)
        {
            // The waits give each menu transition a second before the next click, and the #num
            // suffix picks the Challenge clone that StartChallenge then checks against
            // numChallenge.
            World.Type("click bChallenges", "wait 1", "click Challenge(Clone)#" + num, "wait 1", "click bStart");
            // These two asserts stop the calling test at once if the clicks did not open the
            // intended challenge in challenge mode.
            Assert.Equal(Game.Mode.Challenge, game.mode);
            Assert.Equal(num, game.menuChallenge.numChallenge);
            return game;
        }

        /// <summary>
        /// WillDiamonds is what a first clear reaches, Winning is what a replay reaches, and Revive
        /// is what a loss reaches, so PlayUntil loops built on this stop on any outcome.
        /// </summary>
        static bool Ended(Game game) => game.status == Game.Status.WillDiamonds || game.status == Game.Status.Winning || game.status == Game.Status.Revive;

        [Fact]
        public void AFirstClearRunsTheDiamondsSavesTheProgressAndOpensTheNextChallenge()
        {
            var game = World.Start().game;
            var grid = World.Type("click bChallenges", "wait 1", "screen");
            // The trailing newline after #1 proves it carries no (off) marker, while #2 and the
            // last entry, #168, are locked on a fresh save.
            Assert.Contains("contentScroll/Challenge(Clone)#1\n", grid);
            Assert.Contains("contentScroll/Challenge(Clone)#2 (off)\n", grid);
            Assert.Contains("contentScroll/Challenge(Clone)#168 (off)\n", grid);
            // No challenge has its done icon before anything is cleared.
            Assert.DoesNotContain("iDone", grid);
            World.Type("click bBack", "wait 1");

            StartChallenge(game, 1);
            var rows = World.Type("screen");
            Assert.Contains("tLabel: simple jump", rows);
            Assert.Contains("tCounter: 10\n", rows);
            Assert.Contains("tNumLevel: 1\n", rows);
            Assert.Contains("tLevel: Chall.", rows);
            // Challenge 1 starts with a single player slot and two beams on the field.
            Assert.Single(game.center.GetPlayerSlot());
            Assert.Equal(2, game.center.GetBeams().Length);

            // Capture keeps the log printed during play so that the validation sound can be found
            // in it.
            var output = World.Capture(() => World.PlayUntil(game, () => Ended(game), 120));
            Assert.Equal(Game.Status.WillDiamonds, game.status);
            Assert.Contains("[sound] ChalengeValidation", output);
            // The status moves from WillDiamonds to Diamonds, and holding for 3 seconds lets the
            // diamonds run finish before the win screen is read.
            World.RunUntil(() => game.status == Game.Status.Diamonds, 2);
            World.Type("hold 3");
            var win = World.Type("screen");
            Assert.Contains("rankingText: Complete", win);
            Assert.Contains("levelText: Challenge 1", win);
            // A first clear saves progress 1 and raises diamonds from 0 to 15.
            Assert.Equal(1, DataManager.GetNumChallenge());
            Assert.Equal(15, DataManager.GetDiamonds());

            // After the win screen, challenge mode returns to the grid rather than to the main
            // menu.
            World.RunUntil(() => game.status == Game.Status.MenuChallenges, 5);
            grid = World.Type("wait 0.5", "screen");
            // Challenge 1 now shows its done icon and #2 has lost its (off) marker.
            Assert.Contains("contentScroll/Challenge(Clone)#1/iDone", grid);
            Assert.Contains("contentScroll/Challenge(Clone)#2\n", grid);
            World.NoException();
        }

        [Fact]
        public void NoTwoBlocksOfThreeGoalChallengesAreAlike()
        {
            var game = World.Start().game;
            World.Type("click bChallenges", "wait 1");
            // From the 41st on, the challenges come four at a time, each block its own set of raised goals.
            var blocks = game.menuChallenges.infos.Skip(40)
                .Select((i, n) => (block: n / 4, goals: (i.nbBeams, i.nbJump, i.nbDoubleJumps, i.nbPoints, i.nbSeconds)))
                .GroupBy(x => x.block, x => x.goals.ToString()).Select(g => string.Join(" ", g)).ToList();
            // Skip(40) leaves 168 - 40 = 128 challenges, and n / 4 puts indices 0-3 in block 0,
            // 4-7 in block 1 and so on, so 128 / 4 = 32 blocks.
            Assert.Equal(32, blocks.Count);
            // Each block is the four goal tuples joined into one string, so Distinct keeps the
            // count at 32 only if no two blocks match exactly.
            Assert.Equal(blocks.Count, blocks.Distinct().Count());
        }

        [Fact]
        public void AReplayEndsWithoutTheDiamondsRunAndKeepsTheProgress()
        {
            var game = World.Start().game;
            // Saved progress 2 means challenge 1 is already cleared, which makes this run a
            // replay.
            DataManager.SetNumChallenge(2);
            StartChallenge(game, 1);
            World.PlayUntil(game, () => Ended(game), 120);

            // A replay ends straight at Winning: no diamonds are added and progress stays at 2
            // instead of dropping to 1.
            Assert.Equal(Game.Status.Winning, game.status);
            Assert.Contains("rankingText: Complete", World.Type("screen"));
            Assert.Equal(0, DataManager.GetDiamonds());
            Assert.Equal(2, DataManager.GetNumChallenge());
            World.NoException();
        }

        [Fact]
        public void AMultiGoalChallengeIsWonOnlyOnceEveryShownRowIsAtZero()
        {
            var game = World.Start().game;
            // Progress 6 is what unlocks challenge 7.
            DataManager.SetNumChallenge(6);
            StartChallenge(game, 7);
            var challenge = game.menuChallenge;
            // Challenge 7 shows a jump row at 10 and a seconds row at 20, and it hides the
            // double-jump row.
            Assert.Equal(10, challenge.jump.GetVal());
            Assert.Equal(20, challenge.seconds.GetVal());
            Assert.False(challenge.doubleJump.gameObject.activeSelf);

            // This stops as soon as either row reaches zero, to show that one finished row alone
            // does not end the challenge.
            World.PlayUntil(game, () => Ended(game) || challenge.jump.GetVal() == 0 || challenge.seconds.GetVal() == 0, 120);
            Assert.Equal(Game.Status.Playing, game.status);
            Assert.True(challenge.jump.GetVal() > 0 || challenge.seconds.GetVal() > 0);

            // Playing on, the win comes only with both shown rows at zero.
            World.PlayUntil(game, () => Ended(game), 120);
            Assert.Equal(Game.Status.WillDiamonds, game.status);
            Assert.Equal(0, challenge.jump.GetVal());
            Assert.Equal(0, challenge.seconds.GetVal());
            World.NoException();
        }

        [Fact]
        public void ALostChallengeReturnsToTheGridAndTheNextOneIsWonOnItsOwnRows()
        {
            var game = World.Start().game;
            // Progress 3 leaves both challenge 2 and challenge 4 open.
            DataManager.SetNumChallenge(3);
            StartChallenge(game, 2);
            // This plays until the double-jump row has dropped to 8 or below, and then the run
            // goes on to a loss.
            World.PlayUntil(game, () => game.menuChallenge.doubleJump.GetVal() <= 8, 60, true);
            Assert.True(World.RunUntil(() => game.menuRevive.bSkip.gameObject.activeInHierarchy, 20));
            // Skipping the revive in challenge mode returns to the challenge grid, whose back
            // button must be on screen.
            World.Type("wait 0.5", "click bSkip");
            Assert.True(World.RunUntil(() => game.status == Game.Status.MenuChallenges, 3));
            Assert.Contains("Button SceneGame/Canvas/MenuChallenges/bBack", World.Type("wait 1", "screen"));

            StartChallenge(game, 4);
            // Challenge 4 has no double-jump row, so the counter left over from challenge 2 must
            // not count.
            Assert.False(game.menuChallenge.doubleJump.gameObject.activeSelf);
            // If the seconds row hits zero while the status is still Playing, the status must
            // become WillDiamonds within 0.1 seconds, so the win is judged on challenge 4's own
            // rows.
            World.PlayUntil(game, () => Ended(game) || game.menuChallenge.seconds.GetVal() == 0, 60);
            World.RunUntil(() => game.status != Game.Status.Playing, 0.1f);
            Assert.Equal(Game.Status.WillDiamonds, game.status);
            World.NoException();
        }
    }
}
