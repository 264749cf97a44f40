/*
 * Checks rules that need no scene: saved values surviving a prefs reload, challenge progress that
 * only rises, config defaults and overrides, and the ad manager's interstitial spacing and
 * rewarded callbacks. The constructor resets the world before each test and Dispose clears the
 * engine after it. The assembly attribute turns off parallel runs, since every test class here
 * shares the static World, Engine and DataManager state.
 */
using System;
using SytaVex;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SytaVex.Tests
{
    /// <summary>
    /// The scripts' own rules that need no scene: saved values and the ads' rules.
    /// </summary>
    public class RulesTests : IDisposable
    {
        public RulesTests()
        {
            // Each test starts from a reset world without loading any scene.
            World.Reset();
        }

        public void Dispose()
        {
            Engine.Clear();
        }

        [Fact]
        public void SavedValuesSurviveAReloadAndChallengeProgressOnlyRises()
        {
            // SetNumChallenge(2) after 4 keeps 4; Engine.Step and PlayerPrefs.Reload then show the
            // values were written to prefs.
            DataManager.AddDiamonds(30);
            DataManager.SetNumChallenge(4);
            DataManager.SetNumChallenge(2);
            DataManager.NextLevel();
            Engine.Step();
            PlayerPrefs.Reload();

            Assert.Equal(30, DataManager.GetDiamonds());
            Assert.Equal(4, DataManager.GetNumChallenge());
            Assert.Equal(2, DataManager.GetLevel());
            // On a fresh save character 0 is unlocked and character 3 is not.
            Assert.True(DataManager.IsUnlockNumCharacter(0));
            Assert.False(DataManager.IsUnlockNumCharacter(3));
        }

        [Fact]
        public void ConfigFallsBackOnDefaultsAndReviveIsForced()
        {
            // With no config json, the defaults apply: an interval of 30 and a bench price of 150.
            DataManager._configJson = null;
            var config = DataManager.GetConfig();
            Assert.Equal(30, config.interstitial_interval);
            Assert.Equal(150, config.bench.price);

            // A given config overrides interval and tree price, revive stays true although it is
            // set false, and keys it leaves out, such as swing, keep their default of 200.
            DataManager.SetConfig("{\"data\":{\"revive\":false,\"interstitial_interval\":5,\"tree\":{\"price\":7}}}");
            config = DataManager.GetConfig();
            Assert.True(config.revive);
            Assert.Equal(5, config.interstitial_interval);
            Assert.Equal(7, config.tree.price);
            Assert.Equal(200, config.swing.price);
            // Clearing the json again gives later tests the defaults.
            DataManager._configJson = null;
        }

        [Fact]
        public void InterstitialsAreSpacedAndStopOnceAdsAreRemoved()
        {
            var ads = new GameObject("AdsManager").AddComponent<AdsManager>();
            int calls = 0;

            // The first interstitial shows; the second comes within the interval, so no ad shows
            // but its callback still runs, which makes 2 calls.
            Assert.True(ads.IsInterstitial());
            var output = World.Capture(() => ads.ShowInterstitial(() => calls++));
            Assert.Contains("[ads] interstitial", output);
            Assert.False(ads.IsInterstitial());
            output = World.Capture(() => ads.ShowInterstitial(() => calls++));
            Assert.DoesNotContain("[ads]", output);
            Assert.Equal(2, calls);

            // After interval + 1 seconds interstitials are allowed again, and buying ad removal
            // turns them off.
            Engine.Run(DataManager.GetConfig().interstitial_interval + 1);
            Assert.True(ads.IsInterstitial());
            DataManager.BuyAdsShow();
            Assert.False(ads.IsInterstitial());
        }

        [Fact]
        public void RewardedCallsBackOnlyWhenAVideoWasWatched()
        {
            var ads = new GameObject("AdsManager").AddComponent<AdsManager>();
            int rewards = 0;
            // The first call rewards once with a video ready; with rewardedReady false no video is
            // offered and no reward is given, so rewards stays at 1.
            ads.ShowRewarded(() => rewards++);
            AdNetwork.rewardedReady = false;
            Assert.False(ads.IsRewardBasedVideo());
            ads.ShowRewarded(() => rewards++);
            AdNetwork.rewardedReady = true;
            Assert.Equal(1, rewards);
        }
    }
}
