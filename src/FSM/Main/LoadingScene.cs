/*
 * Loads a scene from the asset bundle by name, so Town becomes Scenes/Town/Town.unity. It reports
 * finished from Unity's sceneLoaded event rather than when the coroutine ends.
 */
using System.Collections;

using Artemis.Interface;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Fenratro.FSM.Main
{
    class LoadingScene : LoadingItem
    {
        string sceneName;

        public LoadingScene(float weights, string sceneName) : base(weights){
            this.sceneName = sceneName;
        }

        private AsyncOperation op = null;
        public override IEnumerator StartLoading()
        {
            // An empty name ends at once without raising OnLoadingFinish.
            if (string.IsNullOrEmpty(sceneName)) yield break;
            SceneManager.sceneLoaded += SceneManager_sceneLoaded;
            
            if (GameConfig.IsResourcesLoadFromAssetBundle == false)
            {
            }
            else
            {
                Game.Resource.LoadSceneAsync($"Scenes/{sceneName}/{sceneName}.unity");
            }
        }

        private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode)
        {
            OnLoadingFinish?.Invoke();
            // The handler unsubscribes after its first call, so only one loaded scene is counted.
            SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
        }

    }
}
