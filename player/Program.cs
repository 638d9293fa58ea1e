using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanterixPlayer
{
    /// <summary>Starts the game and runs frames (60 a second) until it quits or the frame limit given as the first
    /// argument (default 1200, twenty seconds of game time) is reached.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = 1200;
            if (args.Length > 0 && (!int.TryParse(args[0], out frames) || frames < 0))
            {
                Console.Error.WriteLine("usage: dotnet run --project player -- [frames]");
                return 2;
            }
            Game.Start();
            int ran = EngineLoop.Run(frames);
            Console.WriteLine((EngineLoop.QuitRequested ? "Quit" : "Stopped") + $" after {ran} frames in the {SceneManager.GetActiveScene().name} scene.");
            return 0;
        }
    }
}
