using System;
using System.IO;
using System.Threading;
using Fenratro;
using Fenratro.Features;
using Fenratro.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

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
            // As in the player, the game's awaits resume on the frame loop.
            SynchronizationContext.SetSynchronizationContext(EngineLoop.MainThreadContext);
            EngineLoop.Reset();
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            var game = new GameObject(GameConfig.MainGameObjectName);
            game.AddComponent<GameLauncher>();
            Run(frames);
            return game;
        }

        /// <summary>Runs frames until the game's task is done (its awaits resume on the frames).</summary>
        public static void RunUntil(System.Threading.Tasks.Task task, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !task.IsCompleted; i++)
            {
                EngineLoop.Frame();
                if (!task.IsCompleted)
                    Thread.Sleep(1);
            }
            task.GetAwaiter().GetResult();
        }

        public static string State => Game.FSM.enabledState?.stateName;

        /// <summary>Runs frames until the main state machine is in the given state.</summary>
        public static void RunUntil(string state, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames && State != state; i++)
                EngineLoop.Frame();
        }

        /// <summary>From the main menu, New game and the registration entered, until free roam at the school gate.</summary>
        public static void NewGame()
        {
            Assert.True(EventSystem.Click(UnityEngine.Object.FindObjectOfType<UIMain>().transform.Find("Buttons/BtnNewGame").gameObject));
            UnityEngine.Object.FindObjectOfType<UIRegistration>().EnterGame();
            RunUntil("InGame");
        }

        /// <summary>Clicks a widget of a form through the event system, as the player's click does, then runs frames.</summary>
        public static void Click(Component form, string path, int frames = 30)
        {
            Assert.True(EventSystem.Click(form.transform.Find(path).gameObject));
            Run(frames);
        }

        /// <summary>Clicks an NPC or event cube of the world, as the player's Submit near it does.</summary>
        public static void ClickEntity(string id)
        {
            Game.EntityManager.GetEntity(id).GetComponent<InteractiveComponent>().OnClick();
            Run(2);
        }

        /// <summary>Boots, passes the title with a key and waits for the main menu, as a player does.</summary>
        public static void BootToMainMenu()
        {
            Start();
            RunUntil("Title");
            Run(120);
            UnityEngine.Input.SetKeyDown(KeyCode.Space);
            RunUntil("MainMenu");
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
                EngineLoop.Frame();
        }
    }
}
