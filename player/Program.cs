// The start: does the Unity player's part and no more. It opens the first scene the way Unity
// would (a "Game" object with the game's own launcher component) and runs frames until the game
// quits or the frame count given as the first argument is reached.
using System;
using System.IO;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);

            var game = new GameObject(Fenratro.GameConfig.MainGameObjectName);
            game.AddComponent<Fenratro.GameLauncher>();

            while (EngineLoop.FrameCount < frames && !EngineLoop.QuitRequested)
                EngineLoop.Frame();
            return 0;
        }
    }
}
