// Stand-in for the rating prompt package (PaperPlaneTools): showing it prints one line.
using System;

namespace PaperPlaneTools
{
    public class RateBox
    {
        public static RateBox Instance { get; } = new RateBox();
        public void Show() => Console.WriteLine("[ratebox] shown");
    }
}
