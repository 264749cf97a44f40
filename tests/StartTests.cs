/*
 * Drives the game from a fresh install or from saved progress, runs typed commands through
 * World.Type and checks their printed output and the resulting game state. Dispose clears the
 * engine after each test, so no scene or recorded exception carries into the next one.
 */
using System;
using SytaVex.Host;
using UnityEngine;
using Xunit;

namespace SytaVex.Tests
{
    /// <summary>
    /// The start: the scenes as the host builds them, the main menu and a level played to its end.
    /// </summary>
    public class StartTests : IDisposable
    {
        public void Dispose()
        {
            Engine.Clear();
        }

        [Fact]
        public void TheStartShowsTheMainMenu()
        {
            World.Start();
            var screen = World.Type("wait 1", "screen");

            foreach (var button in new[] { "bPlay", "bCustom", "bChallenges", "bSetting", "bNoAds", "bPark" })
                Assert.Contains("Button SceneGame/Canvas/Menu/buttons/" + button + "\n", screen);
            Assert.Contains("TextPlayerName: Player", screen);
            // The trailing newline ends the match at the value, so a level of 10 or 12 cannot pass
            // as level 1.
            Assert.Contains("tNumLevel: 1\n", screen);
            Assert.Contains("tDiamons: 0\n", screen);
            Assert.DoesNotContain("MenuRevive", screen);
            World.NoException();
        }

        [Fact]
        public void TheStartKeepsWhatWasSaved()
        {
            // Reset deletes all saved preferences, so it must run before the progress below is
            // written.
            World.Reset();
            DataManager.NextLevel();
            DataManager.AddDiamonds(30);
            Scenes.Load();
            var screen = World.Type("wait 1", "screen");

            Assert.Contains("tNumLevel: 2\n", screen);
            Assert.Contains("tDiamons: 30\n", screen);
            World.NoException();
        }

        [Fact]
        public void ALevelPlayedWithoutATapEndsOnTheReviveScreen()
        {
            var scenes = World.Start();
            // No tap is sent, so the ten waited seconds must cover the countdown, the level start
            // and the player's loss.
            var output = World.Type("click bPlay", "wait 10");

            Assert.Contains("[sound] CountDown", output);
            Assert.Contains("[analytics] Start level-1", output);
            Assert.Contains("[sound] LosePlayer", output);
            Assert.Equal(Game.Status.Revive, scenes.game.status);
            Assert.True(scenes.game.menuRevive.gameObject.activeSelf);
            World.NoException();
        }
    }
}
