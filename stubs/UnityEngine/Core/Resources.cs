// Stands in for UnityEngine.Resources, TextAsset and AssetBundle: assets read from the Resources folder next to the program (prefabs as plain JSON, text files as TextAsset, blank placeholders for missing art).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly HashSet<string> textExtensions = new HashSet<string> { ".txt", ".json", ".bytes", ".csv", ".lua", ".xml", ".html", ".htm", ".yaml", ".fnt", ".md" };
		static readonly HashSet<string> artTypes = new HashSet<string>
		{
			"Sprite", "Texture", "Texture2D", "Texture3D", "Cubemap", "RenderTexture", "AudioClip", "Material", "AnimationClip", "Mesh",
			"RuntimeAnimatorController", "AnimatorOverrideController", "Avatar", "VideoClip", "Shader", "Font", "PhysicMaterial",
			"TerrainData", "AudioMixer", "AudioMixerSnapshot", "Motion", "GUISkin", "ShaderVariantCollection",
		};

		internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static void ClearCache() => cache.Clear();

		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			var type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim('/');
			foreach (var file in FindFiles(path))
			{
				var ext = Path.GetExtension(file).ToLowerInvariant();
				if (ext == ".prefab" && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
				{
					var go = (GameObject)Cached(file, () => PrefabLoader.Load(file));
					Object asset = typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
					if (asset != null) return asset;
				}
				else if (textExtensions.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset)))
					return Cached(file, () => new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) });
			}
			// A missing art asset gives a blank, cached placeholder named after the path, where
			// Unity's Resources.Load returns null.
			if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine") && artTypes.Contains(type.Name) && !type.IsAbstract)
				return Cached("art:" + type.FullName + ":" + path, () =>
				{
					var placeholder = (Object)Activator.CreateInstance(type, true);
					placeholder.name = Path.GetFileName(path);
					return placeholder;
				});
			return null;
		}

		static Object Cached(string key, Func<Object> create)
		{
			if (!cache.TryGetValue(key, out var asset) || asset == null)
				cache[key] = asset = create();
			return asset;
		}

		static IEnumerable<string> FindFiles(string path)
		{
			var parts = path.Split('/');
			var dir = Root;
			for (int i = 0; i < parts.Length - 1 && dir != null; i++)
				dir = Find(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i], Path.GetFileName);
			if (dir == null || !Directory.Exists(dir)) yield break;
			var last = parts[parts.Length - 1];
			var files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (var f in files)
				if (Path.GetFileNameWithoutExtension(f) == last) yield return f;
			foreach (var f in files)
				if (Path.GetFileNameWithoutExtension(f) != last && string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)) yield return f;
		}

		static string Find(string[] entries, string name, Func<string, string> key)
		{
			string loose = null;
			foreach (var e in entries)
			{
				if (key(e) == name) return e;
				if (string.Equals(key(e), name, StringComparison.OrdinalIgnoreCase)) loose = e;
			}
			return loose;
		}

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(() => Load(path, type));

		/// <summary>
		/// Nothing is unloaded here and the cache is kept, while Unity frees assets that are no
		/// longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(null);
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this(string.Empty) { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? string.Empty); }
		internal TextAsset(byte[] bytes) { data = bytes; }

		public byte[] bytes => data;

		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		public override string ToString() => text;
	}

	public class AssetBundle : Object
	{
		readonly HashSet<string> assets = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		// A bundle file here is plain JSON, the list of the asset paths it holds (its scenes load empty, as
		// every scene does); anything else fails as Unity's loading does for a file it can't read.
		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path))
			{
				Debug.LogError($"Unable to open archive file: {path}");
				return null;
			}
			try
			{
				var bundle = new AssetBundle { name = Path.GetFileName(path) };
				bundle.assets.UnionWith(Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(File.ReadAllText(path)));
				return bundle;
			}
			catch (Exception)
			{
				Debug.LogError($"Unable to read asset bundle '{path}'");
				return null;
			}
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(path);

		public bool Contains(string name) => assets.Contains(name);
		// An asset the bundle holds is read as Resources reads one, from its path under Assets/ (a scene is no asset).
		public T LoadAsset<T>(string name) where T : Object =>
			assets.Contains(name) ? Resources.Load<T>(Path.ChangeExtension(name.Substring(name.IndexOf('/') + 1), null)) : null;
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest(() => LoadAsset<T>(name));
		/// <summary>
		/// The argument is ignored and only the bundle is marked destroyed, while Unity with true
		/// also destroys the assets loaded from it.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
	}
}
