using System;
using UnityEngine;

namespace SytaVex
{
    /// <summary>
    /// Interstitials, rewarded videos and the banner, through the ad network. Once ads are removed
    /// there is no interstitial and no banner, and at most one interstitial is shown per
    /// interstitial_interval seconds.
    /// </summary>
    public class AdsManager : MonoBehaviour
    {
        private float _lastInterstitial = float.NegativeInfinity;
        private bool _banner;

        void Start()
        {
            if (DataManager.GetAdsShow())
            {
                _banner = true;
                AdNetwork.ShowBanner();
            }
        }

        public bool IsInterstitial()
        {
            return DataManager.GetAdsShow() && Time.time - _lastInterstitial >= DataManager.GetConfig().interstitial_interval;
        }

        /// <summary>
        /// Always ends by calling callback: after the ad closes, or at once when none is shown.
        /// </summary>
        public void ShowInterstitial(Action callback)
        {
            if (IsInterstitial())
            {
                AdNetwork.ShowInterstitial(() =>
                {
                    _lastInterstitial = Time.time;
                    callback();
                });
            }
            else
            {
                callback();
            }
        }

        public bool IsRewardBasedVideo()
        {
            return AdNetwork.rewardedReady;
        }

        /// <summary>
        /// Calls back only when a video was watched.
        /// </summary>
        public void ShowRewarded(Action callback)
        {
            if (IsRewardBasedVideo())
            {
                AdNetwork.ShowRewarded((bool watched) =>
                {
                    if (watched)
                        callback();
                });
            }
        }

        public void HideBanner(bool hide)
        {
            if (hide && _banner)
            {
                _banner = false;
                AdNetwork.HideBanner();
            }
        }
    }
}
