// Stand-in for the analytics SDK (GameAnalyticsSDK): each call prints one line.
using System;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void Initialize() => Console.WriteLine("[analytics] initialised");
        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01) =>
            Console.WriteLine("[analytics] " + progressionStatus + " " + progression01);
    }
}
