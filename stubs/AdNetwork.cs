// Stand-in for the ad network behind AdsManager: an ad is shown by printing one line, and counts
// as closed and, for a video, as watched.
using System;

public static class AdNetwork
{
    /// <summary>Whether a rewarded video has loaded; a test may take it away.</summary>
    public static bool rewardedReady = true;

    public static void ShowInterstitial(Action closed)
    {
        Console.WriteLine("[ads] interstitial shown and closed");
        closed();
    }

    public static void ShowRewarded(Action<bool> closed)
    {
        Console.WriteLine("[ads] rewarded video watched");
        closed(true);
    }

    public static void ShowBanner() => Console.WriteLine("[ads] banner shown");
    public static void HideBanner() => Console.WriteLine("[ads] banner hidden");
}
