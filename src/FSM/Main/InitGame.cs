/*
 * Prepares the game when the main machine first starts. It initialises actor control, warms up the
 * character shader variants and disables the game listener. It then either jumps straight to full
 * loading or loads a random opening scene from an asset bundle. The scene loads asynchronously,
 * and a one-shot sceneLoaded handler finishes the job: it switches the loading screen back to
 * normal, finds or creates the main camera and sends FINISHED. The skip path instead sends LOADING
 * with NPC and event cube loading requested.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Fenratro.Actor;
using Fenratro.Art;
using Fenratro.Components;
using Fenratro.Data;
using Fenratro.Resource;
using Fenratro.UI;
using Fenratro.Utility;

namespace Fenratro.FSM.Main
{
    public class InitGame : MainState
    {
        const string Main = "Main";

        private AsyncOperation op = null;
        private string[] scene_names = new string[]
        {
            "M01_01",
            "M01_02",
            "M01_03",
            "M01_04",
            "M01_05",
            "M01_06",
            "M01_07",
            "M01_08",
            "M02_01",
            "M02_03",
            "M03_02",
            "M03_04",
            "M03_06",
            "M03_07",
            "M06_01",
            "M08_01",
            "M14_01"
        };
        private string load_scene_name = "";

        protected override void OnEnable()
        {
            ActorController.Initial(Resource);

            var warmUpCollection = Resource.Load<ShaderVariantCollection>("CharacterShader/CharacterShader.shadervariants");
            // Warming up compiles the collected shader variants now, so the first later use of
            // character shaders does not stall a frame.
            warmUpCollection.WarmUp();

            if (Game.GameListener != null)
                Game.GameListener.enabled = false;

            if (GameConfig.IsSkipOpening)
                OnSkipOpening();
            else
            {
                // Random.Range with int arguments excludes the upper bound, so with 17 names the
                // index runs from 0 to 16.
                int rnd = UnityEngine.Random.Range(0, scene_names.Length);
                GameData.SetMap(scene_names[rnd]);
                load_scene_name = GameData.MapId;
                StartCoroutine(StartLoading());
            }
        }

        public IEnumerator StartLoading()
        {
            if (string.IsNullOrEmpty(load_scene_name))
                yield break;

            // Subscribed before the load starts so the event cannot be missed; the handler removes
            // itself, so it runs once per load.
            SceneManager.sceneLoaded += SceneManager_sceneLoaded;

            loading = UI.Open<UILoading>();
            loading?.SetPlayType(UILoading.LoadingType.ChangeScene);

            yield return new WaitForSeconds(0.5f);

            // The scene is loaded only from an asset bundle, at the path
            // Scenes/<name>/<name>.unity, for example Scenes/M01_03/M01_03.unity; otherwise just a
            // log line is written and no load starts.
            if (!GameConfig.IsResourcesLoadFromAssetBundle)
            {
                Debug.Log("走錯路拉，檢查config 的 IsResourcesLoadFromAssetBundle : " + GameConfig.IsResourcesLoadFromAssetBundle);
            }
            else{
                //最終用Asset Bundle讀取Scene code
                Game.Resource.LoadSceneAsync(string.Format("Scenes/{0}/{1}", load_scene_name, load_scene_name) + ".unity");
                loading.SetValue(1.0f, 1.0f);
            }
            yield return null;
        }

        private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
            loading?.SetPlayTypeAsync(UILoading.LoadingType.Normal);
            LoadingMainCamera();
            SendEvent("FINISHED");
        }

        /// <summary>
        /// Uses the first active GameCamera found. If there is none, it instantiates the camera rig
        /// prefab; if that prefab is missing, it logs an error and returns without assigning a
        /// camera. The chosen camera becomes both the culling camera and Game.MainCamera.
        /// </summary>
        public void LoadingMainCamera()
        {
            GameCamera[] game_cameras = FindObjectsOfType<GameCamera>();
            GameCamera main_camera = null;
            for (int i = 0; i < game_cameras.Length; ++i)
            {
                if (game_cameras[i].gameObject.activeSelf)
                {
                    main_camera = game_cameras[i];
                    break;
                }
            }
            if (main_camera == null)
            {
                string cameraPath = "Resources/Camera/Camera Rig";
                GameObject cameraAsset = Game.Resource.Load<GameObject>(cameraPath);
                if (cameraAsset == null)
                {
                    Logger.Log(string.Format("找不到路徑: {0} 的prefab", cameraPath), Logger.LogLevel.ERROR);
                    return;
                }
                GameObject camera_go = cameraAsset.Instantiate();
                main_camera = camera_go.GetComponent<GameCamera>();
            }
            main_camera.Initialization();
            Game.Culler.CullingCamera = main_camera.Camera;
            Game.MainCamera = main_camera;
        }

        public void OnSkipOpening()
        {
            LoadingEventArgs args = new LoadingEventArgs();
            args.IsLoadNpcAndEventCube = true;
            SendEvent("LOADING", args);
        }

        /// <summary>
        /// Returns the id of the map whose Scenes and Place, joined by an underscore, equal the
        /// active scene name; for example, Scenes M01 with Place 02 matches scene M01_02. Returns
        /// null when nothing matches.
        /// </summary>
        private string GetCurrentMapId()
        {
            string sceneName = SceneManager.GetActiveScene().name;

            List<Map> maps = Data.Get<Map>().Values.ToList();
            for (int i = 0; i < maps.Count; i++)
            {
                Map map = maps[i];
                if (map.Scenes + "_" + map.Place == sceneName) return map.Id;
            }

            return null;
        }
    }
}
