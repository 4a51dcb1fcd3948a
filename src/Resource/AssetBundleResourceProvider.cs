/*
 * Loads assets and scenes from asset bundles through a bundle manager fetched once in the
 * constructor. A call first puts the path under "Assets/", asks the manager which bundle holds
 * that path, loads that bundle, and only then reads the asset or opens the scene. When one of
 * these steps finds nothing, the call returns null or false instead of throwing. The Unload calls
 * release one bundle or all of them, and ToString lists the manager's reference-count entries.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Fenratro.Resource
{
    public class AssetBundleResourceProvider : ObjectResourceProvider
    {
        /// <summary>
        /// AssetBundle資源管理者
        /// </summary>
        private IBundleManager assetbundles;

        /// <summary>
        /// The runner goes to the base class, and the manager comes from a shared instance rather
        /// than from the caller.
        /// </summary>
        public AssetBundleResourceProvider(ICoroutineRunner runner) : base(runner)
        {
            assetbundles = BundleManagerBySheet.Instance();
        }

        /// <summary>
        /// Reports whether the manager was obtained, the same test that Load and LoadAsync make
        /// before any work.
        /// </summary>
        public bool CheckActive()
        {
            if (assetbundles == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 依路徑讀取資源
        /// In AssetBundle
        /// @param path 路徑
        /// @return 加載的資源
        /// </summary>
        public override T Load<T>(string path)
        {
            if (assetbundles == null)
            {
                Logger.Log("BundleManager 初始化出了問題", Logger.LogLevel.ERROR, "white");
                return null;
            }
            string assetPath = string.Empty;
            // Only the exact prefixes "Assets/" and "assets/" are recognised, so "UI/Icon.png"
            // becomes "Assets/UI/Icon.png" while "ASSETS/x" would get a second prefix.
            if (!path.StartsWith("Assets/") && !path.StartsWith("assets/"))
            {
                assetPath = "Assets/" + path;
            }
            else
            {
                assetPath = path;
            }

            string bundleName = assetbundles.GetBundleName(assetPath);
            if (string.IsNullOrEmpty(bundleName))
                return null;

            AssetBundle bundle = assetbundles.LoadBundle(bundleName);
            if (bundle == null)
                return null;

            // A bundle can load and still not hold this path, so membership is checked before
            // reading.
            if (!bundle.Contains(assetPath))
                return null;

            //prefab 讀取時 若是繼承自 MonoBehaviour 先讀出 GameObj 再讀出 特定component
            T result = null;
            // For a prefab requested as a MonoBehaviour type, the root GameObject is loaded and
            // the component taken from it; GetComponent gives null when the root has none.
            if (assetPath.EndsWith(".prefab") && typeof(MonoBehaviour).IsAssignableFrom(typeof(T)))
            {
                result = bundle.LoadAsset<GameObject>(assetPath).GetComponent<T>();
            }
            else
            {
                result = bundle.LoadAsset<T>(assetPath);
            }

            return result;
        }

        /// <summary>
        /// 開啟一個異步讀取
        /// In AssetBundle
        /// @param assetPath assetbundle 的路徑
        /// @return 異步讀取
        /// </summary>
        public override async Task<T> LoadAsync<T>(string path)
        {
            if (assetbundles == null)
            {
                Logger.Log("BundleManager 初始化出了問題", Logger.LogLevel.ERROR, "white");
                return null;
            }
            string assetPath = string.Empty;
            if (!path.StartsWith("Assets/") && !path.StartsWith("assets/"))
            {
                assetPath = "Assets/" + path;
            }
            else
            {
                assetPath = path;
            }

            string bundleName = assetbundles.GetBundleName(assetPath);
            if (bundleName == null) return null;
            var loadTask = assetbundles.LoadBundleAsync(bundleName);
            if (loadTask == null) return null;
            // Waits for the bundle task; a null result means the bundle could not be loaded.
            await loadTask;
            if (loadTask.Result == null) return null;
            if (loadTask.Result.Contains(assetPath) == false) return null;

            //prefab 讀取時 若是繼承自 MonoBehaviour 先讀出 GameObj 再讀出 特定component
            if (assetPath.EndsWith(".prefab") && typeof(MonoBehaviour).IsAssignableFrom(typeof(T)))
            {
                // Same prefab-to-component route as Load, but awaited, and a null GameObject gives
                // null instead of a component lookup.
                var goRequest = loadTask.Result.LoadAssetAsync<GameObject>(assetPath);
                if (goRequest == null) return null;
                await goRequest;
                var go = goRequest.asset as GameObject;
                return go == null ? null : go.GetComponent<T>();
            }

            var request = loadTask.Result.LoadAssetAsync<T>(assetPath);
            if (request == null) return null;
            await request;

            // The cast yields null if the loaded asset is not a T.
            return request.asset as T;
        }

        public override async Task<bool> LoadSceneAsync(string path)
        {
            //路徑冷處理
            if (!path.StartsWith("Assets/", System.StringComparison.OrdinalIgnoreCase))
            {
                path = "Assets/" + path;
            }

            var bundleName = assetbundles.GetBundleName(path);
            if (bundleName == null)
            {
                Logger.Log("AssetBundleResourceProvider bundleName == null");
                return false;
            }
            var request = assetbundles.LoadBundleAsync(bundleName);
            if (request == null)
            {
                Logger.Log("AssetBundleResourceProvider request == null");
                return false;
            }

            // The bundle must be loaded before SceneManager can find a scene stored in it.
            await request;

            if (request.Result == null)
            {
                Logger.Log("AssetBundleResourceProvider request.Result == null");
                return false;
            }

            //load scene
            //LoadSceneMode.Additive 會產生兩個 AudioListener
            var sceneRequest = SceneManager.LoadSceneAsync(path, LoadSceneMode.Single);
            if (sceneRequest == null)
            {
                Logger.Log("AssetBundleResourceProvider sceneRequest == null");
                return false;
            }

            await sceneRequest;

            // Returns the operation's done flag after waiting on it.
            return sceneRequest.isDone;
        }

        public override void Unload(string assetPath)
        {
            // This check uses Contains, so a path with "Assets/" anywhere in it gets no prefix.
            if (!assetPath.Contains("Assets/") && !assetPath.StartsWith("assets/"))
            {
                assetPath = "Assets/" + assetPath;
            }

            var bundleName = assetbundles.GetBundleName(assetPath);
            // A path that no bundle claims is ignored without a message.
            if (string.IsNullOrEmpty(bundleName))
            {
                return;
            }
            assetbundles.UnloadBundle(bundleName, true);
        }

        public override string[] GetAllBundleReferenceCount()
        {
            return assetbundles.GetAllBundleReferenceCount();
        }

        public override string ToString()
        {
            // Builds one line per reference-count entry, each ending in CRLF; an empty array gives
            // an empty string.
            string str = string.Empty;
            string[] bundles = GetAllBundleReferenceCount();
            for (int i = 0; i < bundles.Length; i++)
            {
                str += bundles[i] + "\r\n";
            }
            return str;
        }

        public override void Unload()
        {
            // The null-conditional skips the call when the manager was never obtained.
            assetbundles?.UnloadALL();
        }
    }
}
