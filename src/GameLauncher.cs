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
        private EntityWorld world;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            if (File.Exists(GameConfig.ConfigName))
                JsonConvert.DeserializeObject<GameConfig>(File.ReadAllText(GameConfig.ConfigName));
            Game.OnGameSet();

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
            world.EntityManager.AddedComponentEvent += (entity, component) => (component as IGameComponent)?.OnEnabled(entity);
            world.EntityManager.RemovedComponentEvent += (entity, component) => (component as IGameComponent)?.OnDisabled(entity);
            kernel.Bind<EntityWorld>().ToConstant(world);
            Game.EntityManager = new EntityManager(world);
            kernel.Bind<IEntityManager>().ToConstant(Game.EntityManager);

            Game.Event = new EventRouter(Game.Resource, Game.Updater, world);
            kernel.Bind<EventRouter>().ToConstant(Game.Event);

            kernel.Bind<UIManager>().ToSelf().InSingletonScope();
            Game.UI = kernel.Get<UIManager>();
            Game.Input = new InputManager();
            Game.AudioMixer = new AudioMixer();
            Game.MusicPlayer = new MusicPlayer(Game.Resource, Game.Updater);
            Game.WorldPool = new GameWorldPool();
            Game.WorldCreator = new GameWorldCreator();
            Game.Culler = new CullingManager();

            Game.GameData = GameData.GetDefault(kernel);
        }

        private IPlatform CreatePlatform(IKernel kernel)
        {
            PlatformBase platform = gameObject.AddComponent<SteamPlatform>();
            kernel.Inject(platform);
            if (platform.Initialize())
                return platform;
            Destroy(platform);
            platform = gameObject.AddComponent<StandalonePlatform>();
            platform.Initialize();
            return platform;
        }

        private void Update()
        {
            Game.Input.Update();
            Game.Event.Update();
            Game.WorldCreator.Update();
            world.Update();
        }
    }
}
