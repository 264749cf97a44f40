using System;
using System.IO;
using System.Reflection;
using SytaVex.Host;
using UnityEngine;
using Xunit;

namespace SytaVex.Tests
{
    /// <summary>
    /// Puts the engine stand-in and the saved preferences back to a fresh install.
    /// </summary>
    public static class World
    {
        public static void Reset()
        {
            Engine.Clear();
            PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "sytavex-tests", "PlayerPrefs.json");
            PlayerPrefs.Reload();
            PlayerPrefs.DeleteAll();
            DataManager._configJson = null;
            AdNetwork.rewardedReady = true;
            UnityEngine.Purchasing.UnityPurchasing.approveNextPurchase = false;
            // A fresh install has no store connection yet (InAppManager keeps it in statics).
            foreach (var name in new[] { "m_StoreController", "m_StoreExtensionProvider" })
                typeof(InAppManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>A fresh install started as the host starts it.</summary>
        public static Scenes Start()
        {
            Reset();
            var scenes = Scenes.Load();
            Engine.Step();
            return scenes;
        }

        /// <summary>Runs typed commands as the host does and returns what they printed.</summary>
        public static string Type(params string[] lines)
        {
            var commands = new Commands();
            return Capture(() =>
            {
                foreach (var line in lines) commands.Run(line);
            });
        }

        /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            for (float t = 0; t < seconds; t += Engine.FrameTime)
            {
                if (condition()) return true;
                Engine.Step();
            }
            return condition();
        }

        /// <summary>
        /// True when a beam comes within the given angle of the player's slot, in its turning
        /// direction.
        /// </summary>
        public static bool BeamNear(Game game, float window)
        {
            var slot = game.player.playerSlot;
            foreach (var beam in game.center.GetBeams())
            {
                float angle = beam.left ? beam.transform.eulerAngles.y - slot.angle : slot.angle - beam.transform.eulerAngles.y;
                angle = (angle + 360) % 360;
                if (angle > 0 && angle < window) return true;
            }
            return false;
        }

        /// <summary>Plays as a person would: taps (twice for a double jump) when a beam comes near, until done.</summary>
        public static void PlayUntil(Game game, Func<bool> done, float seconds, bool doubleJump = false)
        {
            for (float t = 0; t < seconds && !done(); t += Engine.FrameTime)
            {
                if (game.status == Game.Status.Playing && game.player.status == Player.Status.Resting && BeamNear(game, 45))
                    World.Type(doubleJump ? new[] { "tap", "wait 0.15", "tap" } : new[] { "tap" });
                else
                    Engine.Step();
            }
        }

        public static void NoException()
        {
            Assert.Empty(Engine.exceptions);
        }

        /// <summary>What the action printed.</summary>
        public static string Capture(Action action)
        {
            var old = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try { action(); }
            finally { Console.SetOut(old); }
            return writer.ToString();
        }
    }
}
