using System;
using System.IO;
using System.Threading;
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
            // The player has no synchronization context; without this, xunit would wait for the
            // game's own async void work (it runs on the frames) after each test.
            SynchronizationContext.SetSynchronizationContext(null);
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
