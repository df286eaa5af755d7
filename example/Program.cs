// The host's part of the client (what the Unity player does): level name, start address and
// preferences file, the start layout, then the engine stand-in's frame loop fed by the console.
using System;
using System.IO;
using Assets.Views;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// The optional argument is the address the game is started from, e.g. a private game's
        /// link carrying ?GameId=id.
        /// </summary>
        public static void Main(string[] args)
        {
            EngineHost.LevelName = "Main";
            if (args.Length > 0)
            {
                EngineHost.StartUrl = args[0];
            }
            EngineHost.PrefsFile = Path.Combine(Environment.CurrentDirectory, "PlayerPrefs.json");
            StartLayout.Build();
            EngineHost.Run(Console.In, Console.Out);
        }
    }
}
