// Stand-in for the AppsFlyer SDK (global namespace): each call prints one line.
using System;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) => Console.WriteLine("[appsflyer] key set");
    public static void setAppID(string appID) => Console.WriteLine("[appsflyer] app id " + appID);
    public static void init(string devKey, string gameObjectName) => Console.WriteLine("[appsflyer] started");
}
