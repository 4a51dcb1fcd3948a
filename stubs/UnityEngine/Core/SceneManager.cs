// Stands in for UnityEngine.SceneManagement: scene loads that complete on the next frame with an empty scene (scenes are not written).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal int handle;
		internal string sceneName, scenePath;

		public string name => sceneName;
		public string path => scenePath;

		public GameObject[] GetRootGameObjects()
		{
			var list = new List<GameObject>();
			if (handle == SceneManager.active.handle)
				foreach (var g in EngineLoop.LiveObjects())
					if (g.transform.parent == null && !g.dontDestroyOnLoad) list.Add(g);
			return list.ToArray();
		}

		public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
		public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
		public override bool Equals(object other) => other is Scene s && s.handle == handle;
		public override int GetHashCode() => handle;
	}

	public static class SceneManager
	{
		internal static Scene active;
		static int lastHandle;

		static SceneManager() => ResetScenes();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => active;

		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

		/// <summary>
		/// Every scene name loads here, while Unity logs an error and returns null for a scene that
		/// is not in the build.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) =>
			new AsyncOperation(() => Loaded(sceneName, mode));

		static void Loaded(string sceneName, LoadSceneMode mode)
		{
			var scene = new Scene { handle = ++lastHandle, sceneName = Path.GetFileNameWithoutExtension(sceneName), scenePath = sceneName };
			if (mode == LoadSceneMode.Single)
			{
				foreach (var g in EngineLoop.LiveObjects())
					if (!g.destroyed && g.transform.parent == null && !g.dontDestroyOnLoad)
						EngineLoop.DestroyNow(g);
				active = scene;
			}
			sceneLoaded?.Invoke(scene, mode);
		}

		internal static void ResetScenes()
		{
			lastHandle = 1;
			active = new Scene { handle = 1, sceneName = "Main", scenePath = "Assets/Scenes/Main.unity" };
			sceneLoaded = null;
		}
	}
}
