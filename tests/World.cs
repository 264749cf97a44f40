using System;
using System.IO;
using UnityEngine;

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
