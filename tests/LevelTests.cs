/*
 * Plays level 1 from the main menu's play button and checks each way it can end. A win runs the
 * diamonds and advances the saved level. A loss reaches the revive screen and is then either
 * revived by a rewarded video in the same round, or skipped back to the menu, where interstitials
 * are spaced out. LoseALevel is the shared setup for the loss cases, and Dispose calls
 * Engine.Clear after every test.
 */
using System;
using UnityEngine;
using Xunit;

namespace SytaVex.Tests
{
    /// <summary>
    /// A level to its end: won with the diamonds run, lost and revived or skipped, and the
    /// interstitials between games.
    /// </summary>
    public class LevelTests : IDisposable
    {
        public void Dispose()
        {
            Engine.Clear();
        }

        [Fact]
        public void AWonLevelEndsAtLevelTwoWithTheDiamondsAdded()
        {
            var scenes = World.Start();
            var game = scenes.game;
            World.Type("click bPlay");
            // PlayUntil stops on either outcome, so a loss fails the next assert instead of
            // running into the time limit.
            World.PlayUntil(game, () => game.status == Game.Status.WillDiamonds || game.status == Game.Status.Revive, 120);
            Assert.Equal(Game.Status.WillDiamonds, game.status);

            World.RunUntil(() => game.status == Game.Status.Diamonds, 2);
            // The output of the 3-second hold is kept so the diamond sound can be checked after
            // the level has moved on.
            var output = World.Type("hold 3");
            Assert.Equal(Game.Status.Winning, game.status);
            // Winning level 1 shows the rank 1st and the level's label on the win screen.
            Assert.Contains("Text SceneGame/Canvas/MenuWin/rankingText: 1st", World.Type("screen"));
            Assert.Contains("levelText: Level 1\n", World.Type("screen"));
            World.RunUntil(() => game.status == Game.Status.Menu, 5);

            // The saved level goes from 1 to 2, and the diamonds run adds 15 to a fresh total of
            // 0.
            Assert.Equal(2, DataManager.GetLevel());
            Assert.Equal(15, DataManager.GetDiamonds());
            Assert.Contains("[sound] Diamond", output);
            World.NoException();
        }
    
        /// <summary>Plays without a tap until the revive screen is shown.</summary>
        static Game LoseALevel()
        {
            var game = World.Start().game;
            World.Type("click bPlay");
            // RunUntil only lets time pass with no input, so the player fails, and the revive
            // screen counts as shown once its skip button is active.
            Assert.True(World.RunUntil(() => game.menuRevive.bSkip.gameObject.activeInHierarchy, 20));
            Assert.Equal(Game.Status.Revive, game.status);
            // Half a second more passes before the callers click the revive screen's buttons.
            Engine.Run(0.5f);
            return game;
        }

        [Fact]
        public void ALostLevelRevivedByVideoGoesBackToPlayInTheSameRound()
        {
            var game = LoseALevel();
            // The round and the current beams are recorded so they can be compared after the
            // revive.
            int round = game.center.round;
            var oldBeams = game.center.GetBeams();
            // With 0 lives saved, the life button shows 0 and the video is the way to revive.
            Assert.Contains("Text SceneGame/Canvas/MenuRevive/bReviveLife/textLife: 0", World.Type("screen"));

            var output = World.Type("click bRiveveRewardVideo");
            Assert.Contains("[ads] rewarded video watched", output);
            // A revive resets the player to resting at height 0 and replaces the beams rather than
            // reusing them.
            Assert.Equal(Game.Status.WillPlaying, game.status);
            Assert.Equal(Player.Status.Resting, game.player.status);
            Assert.Equal(0, game.player.transform.position.y);
            Assert.DoesNotContain(oldBeams[0], game.center.GetBeams());

            // Play resumes in the same round, and the old beam is destroyed within a second;
            // Unity's == null is true for destroyed objects.
            Assert.True(World.RunUntil(() => game.status == Game.Status.Playing, 3));
            Assert.Equal(round, game.center.round);
            World.RunUntil(() => oldBeams[0] == null, 1);
            Assert.True(oldBeams[0] == null);
            World.NoException();
        }

        [Fact]
        public void SkippingReturnsToTheMenuWithAnInterstitialOnlyOncePerInterval()
        {
            var game = LoseALevel();
            // The first skip logs the level failure and shows an interstitial before the menu.
            var output = World.Type("click bSkip", "wait 1");
            Assert.Contains("[analytics] Fail level-1", output);
            Assert.Contains("[ads] interstitial", output);
            Assert.Equal(Game.Status.Menu, game.status);

            // A second loss straight after falls inside the interstitial interval, which defaults
            // to 30 in RulesTests, so the failure is logged but no interstitial shows.
            World.Type("click bPlay");
            Assert.True(World.RunUntil(() => game.menuRevive.bSkip.gameObject.activeInHierarchy, 20));
            Engine.Run(0.5f);
            output = World.Type("click bSkip", "wait 1");
            Assert.Contains("[analytics] Fail level-1", output);
            Assert.DoesNotContain("[ads] interstitial", output);
            Assert.Equal(Game.Status.Menu, game.status);
            World.NoException();
        }
    }
}
