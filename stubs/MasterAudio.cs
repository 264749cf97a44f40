// Stand-in for the audio package (DarkTonic.MasterAudio): each custom event prints one line.
using System;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        public static void FireCustomEvent(string customEventName, Transform originObject) => Console.WriteLine("[sound] " + customEventName);
    }
}
