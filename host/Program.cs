using System;
using UnityEngine;

namespace SytaVex.Host
{
    /// <summary>
    /// The start: loads the scenes, then runs frames and the commands typed on standard input, one
    /// a line, until quit or the end of input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            AdService.Start();
            Scenes.Load();
            Engine.Step();
            var commands = new Commands();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (!commands.Run(line)) break;
            }
            // As the engine does on quitting.
            PlayerPrefs.Save();
        }
    }
}
