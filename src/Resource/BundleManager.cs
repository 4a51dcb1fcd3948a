/*
 * Loads and unloads asset bundles from disk using the dependency sheet, keeping a
 * reference-counted entry for each loaded bundle name. A load first loads or re-references the
 * bundle's dependencies and then the bundle itself, and an unload decrements the dependencies and
 * then the bundle. Synchronous and asynchronous loads lock the same dictionary, and an
 * asynchronous load registers its pending request before awaiting so later callers reuse it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Fenratro;
using Fenratro.Utility;
using Newtonsoft.Json;
using System.Text;
using MessagePack;
using Fenratro.Data;
using System.Threading;

namespace Fenratro.Resource
{
	public class BundleManagerBySheet : IBundleManager
	{
		private static BundleManagerBySheet _bundleManager = null;
		private AssetBundleSheet bundleSheet;
		public readonly string AssetBundlePath = GameConfig.AssetBundlePath;
		Dictionary<string, LoadedBundleReference> loaded = new Dictionary<string, LoadedBundleReference>();
		Dictionary<string, AssetBundleCreateRequest> awaiters = new Dictionary<string, AssetBundleCreateRequest>();

		private BundleManagerBySheet()
		{
			if (File.Exists(GameConfig.AssetBundleSheet))
			{
				byte[] json = File.ReadAllBytes(GameConfig.AssetBundleSheet);
				// The sheet is read as JSON when its first byte is '{' and otherwise as
				// LZ4-compressed MessagePack with the contractless resolver. A missing file leaves
				// the sheet null, and the public load and unload methods then return early.
				if (json[0] == '{')
					bundleSheet = JsonConvert.DeserializeObject<AssetBundleSheet>(Encoding.UTF8.GetString(json));
				else
					bundleSheet = LZ4MessagePackSerializer.Deserialize<AssetBundleSheet>(json , MessagePack.Resolvers.ContractlessStandardResolverAllowPrivate.Instance);
			}
			else
			{
				Logger.Log(GameConfig.AssetBundleSheet + "檔案不存在，此為正式遊戲必要檔案。在編輯器中看到此訊息可不理會。", Logger.LogLevel.ERROR);
				bundleSheet = null;
			}
		}

		/// <summary>
		/// 取得 BundleManager 單體類別實體
		/// </summary>
		public static BundleManagerBySheet Instance()
		{
			// When the sheet failed to load, the instance is discarded and null is returned, so
			// every later call tries to read the sheet file again.
			if (_bundleManager == null)
			{
				_bundleManager = new BundleManagerBySheet();
			}

			if (_bundleManager.bundleSheet == null)
			{
				_bundleManager = null;
			}

			return _bundleManager;
		}

		public string GetBundleName(string path)
		{
			if (bundleSheet == null)
				return null;

			string bundleName = bundleSheet.GetBundleName(path);
			if (!bundleName.IsNullOrEmpty())
			{
				// Example: a path mapped to "image_ui_main" with Language "cht" returns
				// "image_ui_main_cht"; any other language leaves the name unchanged.
				if (bundleName.Contains("config") || bundleName.Contains("image_ui"))
				{
					switch (GameConfig.Language)
					{
						case "chs":
							bundleName += "_chs";
							break;
						case "cht":
							bundleName += "_cht";
							break;
					}
				}
			}
			return bundleName;
		}

		/// <summary>
		/// 讀取物件必須的資料包
		/// </summary>
		/// <param name="bundleName">主要的 Asset Bundle 名稱</param>
		void LoadAllDependencies(string bundleName)
		{
			string[] bundles = bundleSheet.GetAllDependencies(bundleName);
			if (bundles == null)
				return;

			foreach (var _bundle in bundles)
			{
				string bundle = LanguageDependencyName(_bundle);

				if (loaded.ContainsKey(bundle))
				{
					// AddReference ignores its argument, so ReferencedBy records only the parent
					// that first caused the load, and later parents just raise the count.
					loaded[bundle].AddReference(bundleName);
				}
				else
				{
					AssetBundle subBundle = AssetBundle.LoadFromFile(AssetBundlePath + bundle);
					if (subBundle != null)
					{
						LoadedBundleReference loadedBundleReference = new LoadedBundleReference(subBundle);
						loadedBundleReference.ReferencedBy.Add(bundleName);
						loaded.Add(bundle, loadedBundleReference);
					}
				}
			}
		}

		/// <summary>
		/// 設定資源語言，目前暫時只有系統字會用到。
		/// </summary>
		/// <param name="bundle">相依的 Asset Bundle 名稱</param>
		string LanguageDependencyName(string bundle)
		{
			// The marker here is "image_ui_" with a trailing underscore, so a dependency named
			// exactly "image_ui" keeps its name.
			if (!bundle.IsNullOrEmpty() && (bundle.Contains("config") || bundle.Contains("image_ui_")))
			{
				switch (GameConfig.Language)
				{
					case "chs":
						bundle += "_chs";
						break;
					case "cht":
						bundle += "_cht";
						break;
				}
			}
			return bundle;
		}

		public AssetBundle LoadBundle(string bundleName)
		{
			if (bundleSheet == null)
				return null;

			lock (loaded)
			{
				LoadAllDependencies(bundleName);
				if (loaded.ContainsKey(bundleName))
				{
					loaded[bundleName].AddReference(bundleName);
				}
				else
				{
					AssetBundle bundle = AssetBundle.LoadFromFile(AssetBundlePath + bundleName);
					if (bundle != null)
					{
						loaded.Add(bundleName, new LoadedBundleReference(bundle));
					}
				}
			}
			LoadedBundleReference loadedReference;
			return loaded.TryGetValue(bundleName, out loadedReference) ? loadedReference.Bundle : null;
		}

		public async Task<AssetBundle> LoadBundleAsync(string bundleName)
		{
			System.DateTime beginTime = System.DateTime.Now;
			if (bundleSheet == null)
				return null;

			var dependency = bundleSheet.GetAllDependencies(bundleName);

			int count = dependency.Length;
			// Each dependency is loaded to completion, one at a time in sheet order, before the
			// main bundle is requested.
			for (int i = 0; i < count; i++)
			{
				await LoadAsync(LanguageDependencyName(dependency[i]));
			}
			return await LoadAsync(bundleName);
		}

		private async Task<AssetBundle> LoadAsync(string bundleName)
		{
			if (bundleName.IsNullOrEmpty())
				return null;

			System.DateTime beginTime = System.DateTime.Now;
			AssetBundle bundle = null;
			LoadedBundleReference bundleReference = null;
			Dictionary<string, LoadedBundleReference> loaded = this.loaded;
			bool _locked = false;
			try
			{
				// The ref flag becomes true only once the monitor is held, so the finally block
				// releases only a lock that was actually taken. Await is not allowed inside a lock
				// statement, so explicit Monitor calls are used instead.
				Monitor.Enter(loaded, ref _locked);
				if (this.loaded.ContainsKey(bundleName))
				{
					bundleReference = this.loaded[bundleName];
					bundleReference.AddReference(bundleName);
					// An entry whose Bundle is still null belongs to a load in progress, so the
					// caller falls through and awaits that same request instead of starting a
					// second file load.
					if (bundleReference.Bundle != null)
					{
						bundle = bundleReference.Bundle;
						return bundle;
					}
				}
				else
				{
					AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(AssetBundlePath + bundleName);
					bundleReference = new LoadedBundleReference(bundleName, request);
					// The entry is registered before the await with a reference count of one, so
					// concurrent callers find it and share the request.
					this.loaded.Add(bundleName, bundleReference);
				}
			}
			finally
			{
				if (_locked)
					Monitor.Exit(loaded);
			}
			loaded = null;

			if (bundleReference != null)
			{
				await bundleReference.BundleRequest;
			}
			// SetBundle copies the finished request's bundle into the entry and clears the
			// request, so a later call does nothing.
			bundleReference.SetBundle();
			bundle = bundleReference.Bundle;
			return bundle;
		}

		public void UnloadALL()
		{
			HashSet<string> unloaded = new HashSet<string>();
			// Keys are collected first and removed after the loop, because changing a dictionary
			// while enumerating it throws.
			foreach (var item in loaded)
			{
				if (item.Value.ReferenceCount == 0)
				{
					item.Value.Bundle.Unload(true);
					unloaded.Add(item.Key);
				}
			}
			foreach (var item in unloaded)
			{
				loaded.Remove(item);
			}
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// 卸載資料包
		/// </summary>
		/// <param name="bundleName">資料包名稱</param>
		private void _unloadBundle(string bundleName, bool unloadAllLoadedObjects = true)
		{
			if (loaded.ContainsKey(bundleName))
			{
				// SubReference returns true only when the count reaches zero, so the bundle is
				// unloaded and its entry removed when the last holder releases it. Unknown names
				// are ignored.
				if (loaded[bundleName].SubReference(bundleName))
				{
					loaded[bundleName].Bundle.Unload(unloadAllLoadedObjects);
					loaded.Remove(bundleName);
				}
			}
		}

		/// <summary>
		/// 卸載資料包
		/// </summary>
		/// <param name="bundleName">資料包名稱</param>
		public void UnloadBundle(string bundleName, bool unloadAllLoadedObjects = true)
		{
			if (bundleSheet == null)
				return;

			lock (loaded)
			{
				// 卸載相依性的包 //
				string[] bundles = bundleSheet.GetAllDependencies(bundleName);

				foreach (var bundle in bundles)
				{
					_unloadBundle(bundle, unloadAllLoadedObjects);
				}
				// 卸載自身 //
				_unloadBundle(bundleName, unloadAllLoadedObjects);
			}
		}

		public string[] GetAllBundleReferenceCount()
		{
			List<string> records = new List<string>();
			foreach (var item in loaded)
			{
				string message = string.Format("名稱 : {0} 被使用次數 = {1}\r\n", item.Key, item.Value.ReferenceCount);
				foreach (var referrer in item.Value.ReferencedBy)
				{
					message += string.Format("\t{0}\r\n", referrer);
				}
				records.Add(message);
			}
			records.Sort();
			return records.ToArray();
		}
	}

	/// <summary>
	/// Tracks one loaded bundle: how many loads hold it, which parent first caused it, and, for
	/// asynchronous loads, the pending request until SetBundle stores the result. Both constructors
	/// start the count at one.
	/// </summary>
	class LoadedBundleReference
	{
		public int ReferenceCount { get; private set; }

		public List<string> ReferencedBy { get; private set; }

		public AssetBundleCreateRequest BundleRequest;

		private string bundleName = "";

		AssetBundle _bundle = null;
		public AssetBundle Bundle
		{
			get { return _bundle; }
			set { _bundle = value; }
		}

		public LoadedBundleReference(string bundleName, AssetBundleCreateRequest bundleRequest)
		{
			_bundle = null;
			this.BundleRequest = bundleRequest;
			this.ReferenceCount = 1;
			this.ReferencedBy = new List<string>();
			this.bundleName = bundleName;
		}

		public LoadedBundleReference(AssetBundle bundle)
		{
			_bundle = bundle;
			this.ReferenceCount = 1;
			this.ReferencedBy = new List<string>();
			this.bundleName = _bundle.name;
		}

		internal void SetBundle()
		{
			if (BundleRequest != null)
			{
				_bundle = BundleRequest.assetBundle;
				BundleRequest = null;
			}
		}

		internal void AddReference(string parent)
		{
			ReferenceCount++;
		}

		internal bool SubReference(string parent)
		{
			ReferenceCount--;
			if (ReferenceCount == 0)
			{
				return true;
			}
			return false;
		}
	}
}
