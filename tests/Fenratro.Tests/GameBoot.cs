using System;
using System.IO;
using Fenratro;
using UnityEngine;

namespace Fenratro.Tests
{
    /// <summary>
    /// Starts the game as the player does: the first scene's "Game" object with the game's own
    /// launcher, then frames. Each test boots a fresh game.
    /// </summary>
    public static class GameBoot
    {
        public static GameObject Start(int frames = 1)
        {
            EngineLoop.Reset();
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            var game = new GameObject(GameConfig.MainGameObjectName);
            game.AddComponent<GameLauncher>();
            Run(frames);
            return game;
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
                EngineLoop.Frame();
        }
    }
}
