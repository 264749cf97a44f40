// Stand-in for the haptics package (MoreMountains.NiceVibrations): each haptic prints one line.
using System;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { LightImpact, MediumImpact, HeavyImpact }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type) => Console.WriteLine("[haptic] " + type);
    }
}
