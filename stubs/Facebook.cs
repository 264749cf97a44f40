// Stand-in for the Facebook SDK (Facebook.Unity): Init calls back at once; each call prints one line.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            Console.WriteLine("[facebook] initialised");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Console.WriteLine("[facebook] app activated");
    }
}
