/*
 * The boot component on the first scene's "Game" object. It reads Config.json into GameConfig,
 * creates the game's services in dependency order, binds them in the Ninject kernel and sets them
 * on the Game facade, then makes the new-game data. Each frame it pumps the services that need it.
 */
using System.IO;
using Artemis;
using Fenratro.Controller;
using Fenratro.Creator;
using Fenratro.Data;
using Fenratro.Events;
using Fenratro.Features;
using Fenratro.FSM.Main;
using Fenratro.Platform;
using Fenratro.Resource;
using Fenratro.UI;
using Newtonsoft.Json;
using Ninject;
using UnityEngine;
using UnityEngine.Audio;

namespace Fenratro
{
    public class GameLauncher : MonoBehaviour
    {
        // The main state machine's states (FSM/Main) and, after each, the events it answers and
        // the states they lead to (the transitions lived in the first scene).
        private static readonly string[][] mainStates =
        {
            new[] { "InitGame", "FINISHED", "Title", "LOADING", "Loading" },
            new[] { "Title", "FINISHED", "Movie" },
            new[] { "Movie", "FINISHED", "MainMenu" },
            new[] { "MainMenu", "LOADING", "Loading", "MOVIE", "Movie" },
            new[] { "Loading", "FINISHED", "InGame", "CINEMATIC", "InCinematic", "BATTLE", "InBattle", "NURTURANCE", "InNurturance", "MAINMENU", "MainMenu" },
            new[] { "InGame", "UI", "UIOpen", "UINURTURANCE", "UINurturanceOpen", "LOADING", "Loading", "CINEMATIC", "InCinematic", "BATTLE", "InBattle", "NURTURANCE", "InNurturance", "ENDGAME", "EndGame" },
            new[] { "UIOpen", "UI_END", "InGame", "UI_RETURNMENU", "MenuEndGame", "LOADING", "Loading" },
            new[] { "UINurturanceOpen", "UINURTURANCE_END", "InGame", "LOADING", "Loading", "NURTURANCE", "InNurturance", "UI", "UIOpen", "ENDGAME", "EndGame" },
            new[] { "InCinematic", "CINEMATIC_END", "InGame", "LOADING", "Loading", "BATTLE", "InBattle", "ENDGAME", "EndGame", "CINEMATIC", "InCinematic" },
            new[] { "InNurturance", "NURTURANCE_END", "InGame", "LOADING", "Loading" },
            new[] { "InBattle", "LOADING", "Loading", "BATTLE_END", "InGame", "UI_RETURNMENU", "MenuEndGame", "CINEMATIC", "InCinematic" },
            new[] { "EndGame", "FINISHED", "Loading", "CINEMATIC", "InCinematic" },
            new[] { "MenuEndGame", "FINISHED", "Loading" },
        };

        /// <summary>
        /// Kept after Awake so that Update can step the entity world every frame.
        /// </summary>
        private EntityWorld world;

        private void Awake()
        {
            // This object carries the updater, the platform and the state machine, so it has to
            // outlive scene loads.
            DontDestroyOnLoad(gameObject);
            // Without Config.json nothing is read, and OnGameSet applies whatever GameConfig
            // already holds.
            if (File.Exists(GameConfig.ConfigName))
                JsonConvert.DeserializeObject<GameConfig>(File.ReadAllText(GameConfig.ConfigName));
            Game.OnGameSet();

            // Services are built in dependency order. Resources need the updater, data needs
            // resources, and the bindings made here are what the platform's Inject and UIManager's
            // resolution draw on, so they must exist first.
            Game.Updater = gameObject.AddComponent<UpdaterManager>();
            IKernel kernel = new StandardKernel();
            Game.Kernel = kernel;
            kernel.Bind<UpdaterManager>().ToConstant(Game.Updater);
            kernel.Bind<ICoroutineRunner>().ToConstant(Game.Updater);

            Game.Resource = new ResourceManager(Game.Updater);
            kernel.Bind<IResourceProvider>().ToConstant(Game.Resource);

            Game.Data = new DataManager(Game.Resource);
            kernel.Bind<IDataProvider>().ToConstant(Game.Data);

            Game.Platform = CreatePlatform(kernel);
            kernel.Bind<IPlatform>().ToConstant(Game.Platform);

            world = new EntityWorld();
            world.InitializeAll();
            // Only components that implement IGameComponent hear that they were added or removed.
            // The as-cast skips the rest.
            world.EntityManager.AddedComponentEvent += (entity, component) => (component as IGameComponent)?.OnEnabled(entity);
            world.EntityManager.RemovedComponentEvent += (entity, component) => (component as IGameComponent)?.OnDisabled(entity);
            kernel.Bind<EntityWorld>().ToConstant(world);
            Game.EntityManager = new EntityManager(world);
            kernel.Bind<IEntityManager>().ToConstant(Game.EntityManager);

            Game.Event = new EventRouter(Game.Resource, Game.Updater, world);
            kernel.Bind<EventRouter>().ToConstant(Game.Event);

            // UIManager is the one service the kernel constructs, in singleton scope, so its
            // constructor dependencies come from the bindings above.
            kernel.Bind<UIManager>().ToSelf().InSingletonScope();
            Game.UI = kernel.Get<UIManager>();
            Game.Input = new InputManager();
            Game.AudioMixer = new AudioMixer();
            Game.MusicPlayer = new MusicPlayer(Game.Resource, Game.Updater);
            Game.WorldPool = new GameWorldPool();
            Game.WorldCreator = new GameWorldCreator();
            Game.Culler = new CullingManager();

            // The new-game data is made once every service it could reach through the kernel is
            // bound.
            Game.GameData = GameData.GetDefault(kernel);
            // The state machine comes last because activating it starts InitGame, so every service
            // is already set when a state first runs.
            CreateMainStateMachine();
        }

        /// <summary>
        /// Adds the machine and its states to this object while it is inactive, so that no state
        /// wakes on its own; activating it again enables the machine, which enables InitGame.
        /// </summary>
        private void CreateMainStateMachine()
        {
            gameObject.SetActive(false);
            Game.FSM = gameObject.AddComponent<MainStateMachine>();
            foreach (string[] row in mainStates)
            {
                // The component type is MainState's namespace plus the row's first entry; for
                // example, "Title" becomes the Title class in that namespace. Every row[0] must
                // name a class there, or GetType gives AddComponent no type.
                var state = (MainState)gameObject.AddComponent(typeof(MainState).Assembly.GetType(typeof(MainState).Namespace + "." + row[0]));
                state.enabled = false;
                // The rest of a row is event/state pairs, so each row has odd length. The Title
                // row of 3 entries gives one transition (FINISHED to Movie), and the Loading row
                // of 11 gives five.
                for (int i = 1; i < row.Length; i += 2)
                    state.transitions.Add(new BehaviourMachine.Transition(row[i], row[i + 1]));
            }
            // InitGame is the component added for the first row, and GetComponent finds it on this
            // same object.
            Game.FSM.startState = GetComponent<InitGame>();
            gameObject.SetActive(true);
        }

        private IPlatform CreatePlatform(IKernel kernel)
        {
            // The Steam platform is tried first. It is injected before Initialize, so its injected
            // members are already set when Initialize runs.
            PlatformBase platform = gameObject.AddComponent<SteamPlatform>();
            kernel.Inject(platform);
            if (platform.Initialize())
                return platform;
            // If Steam fails, its component is removed and the standalone platform is returned,
            // whatever its own Initialize reports.
            Destroy(platform);
            platform = gameObject.AddComponent<StandalonePlatform>();
            platform.Initialize();
            return platform;
        }

        private void Update()
        {
            // Input is read before events are routed, then world creation and the entity systems
            // run, each once per frame.
            Game.Input.Update();
            Game.Event.Update();
            Game.WorldCreator.Update();
            world.Update();
        }
    }
}
