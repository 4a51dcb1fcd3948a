/*
 * The game's static facade: the services GameLauncher creates at boot, reachable from every part
 * of the game.
 */
using System;
using System.Threading.Tasks;
using Fenratro.Components;
using Fenratro.Controller;
using Fenratro.Creator;
using Fenratro.Data;
using Fenratro.Events;
using Fenratro.Features;
using Fenratro.FSM.Battle;
using Fenratro.FSM.Main;
using Fenratro.Platform;
using Fenratro.Resource;
using Fenratro.UI;
using Ninject;
using UnityEngine;
using UnityEngine.Audio;

namespace Fenratro
{
    public static class Game
    {
        public static IKernel Kernel { get; set; }
        public static UpdaterManager Updater { get; set; }
        public static IResourceProvider Resource { get; set; }
        public static IDataProvider Data { get; set; }
        public static IPlatform Platform { get; set; }
        public static IEntityManager EntityManager { get; set; }
        public static EventRouter Event { get; set; }
        public static UIManager UI { get; set; }
        public static InputManager Input { get; set; }
        public static MusicPlayer MusicPlayer { get; set; }
        public static AudioMixer AudioMixer { get; set; }
        public static GameWorldPool WorldPool { get; set; }
        public static GameWorldCreator WorldCreator { get; set; }
        public static ICullingManager Culler { get; set; }
        public static GameCamera MainCamera { get; set; }
        public static GameListener GameListener { get; set; }
        public static MainStateMachine FSM { get; set; }
        public static BattleStateMachine BattleStateMachine { get; set; }
        public static GameData GameData { get; set; }

        /// <summary>
        /// Back to a new game's data, with the world's entities gone (after an ending, or the
        /// system menu's return to the title).
        /// </summary>
        public static void ReBoot()
        {
            EntityManager?.DeleteAllEntities();
            GameData = GameData.GetDefault(Kernel);
        }

        /// <summary>
        /// Applies the display settings of GameConfig (read from, or just written to, Config.json).
        /// </summary>
        public static void OnGameSet()
        {
            string[] size = GameConfig.Resolution.Split('x');
            Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), GameConfig.FullScreen);
            QualitySettings.vSyncCount = GameConfig.vSyncCount;
            int quality = Array.IndexOf(QualitySettings.names, GameConfig.Quality);
            if (quality >= 0)
                QualitySettings.SetQualityLevel(quality, true);
        }

        /// <summary>
        /// Writes the game to SaveData/{filename} through the platform, with a picture of the screen in
        /// its header, then calls onFinish.
        /// </summary>
        public static async Task SaveAsync(string filename, Action onFinish = null)
        {
            Texture2D shot = ScreenCapture.CaptureScreenshotAsTexture();
            GameData.ScreenShotSize = new Vector2(shot.width, shot.height);
            GameData.ScreenShot = Convert.ToBase64String(shot.EncodeToPNG());
            await Platform.SaveFileAsync(GameData, string.Format(GameConfig.SaveFilePath, filename));
            onFinish?.Invoke();
        }

        /// <summary>
        /// Reads SaveData/{filename} back through the platform, makes it the game's data and sends
        /// LOADING, so that the main state machine loads the saved map and position. The data is the
        /// game's before it initialises, since its managers reach it through Game.GameData.
        /// </summary>
        public static async Task LoadAsync(string filename)
        {
            GameData data = await Platform.LoadFileAsync(string.Format(GameConfig.SaveFilePath, filename));
            if (data == null)
                return;
            GameData = data;
            data.Initialize();
            var args = new LoadingEventArgs
            {
                MapId = data.MapId,
                PlayerPosition = data.PlayerPostioion,
                PlayerForward = data.PlayerForward,
                LoadType = LoadType.Custom,
                IsLoadNpcAndEventCube = true
            };
            FSM.SendEvent("LOADING", args);
        }
    }
}
