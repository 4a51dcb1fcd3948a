/*
 * Routes resource requests through a linked chain of providers built by Reset, asking each one in
 * turn until one returns a result. Loads, byte reads, scene loads, existence checks and bundle
 * reports stop at the first success, while Unload reaches every provider. A failed lookup is
 * logged and returns null or false rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Ninject;

namespace Fenratro.Resource
{
	/// <summary>
	/// 當找不到需要的資源檔時會丟出此例外
	/// </summary>
	[System.Serializable]
	public class ResourceNotFoundException : Exception
	{
		private string m_ResourceName;
		public override string Message
		{
			get
			{
				return "找不到資源檔 " + m_ResourceName;
			}
		}
		public ResourceNotFoundException(string resourceName)
		{
			m_ResourceName = resourceName;
		}
	}

	/// <summary>
	/// 資源管理員，實作 IResourceProvider
	/// </summary>
	public class ResourceManager : IResourceProvider
	{
		private HashSet<Type> dontCatchType;
		private IChainedResourceProvider provider;

		private AssetBundleResourceProvider assetBundleResourceProvider = null;

		public ResourceManager(ICoroutineRunner runner, [Optional] params Type[] dontCatchType)
		{
			Reset(runner, dontCatchType);
		}

		public void Reset(ICoroutineRunner runner, [Optional] params Type[] dontCatchType)
		{
			assetBundleResourceProvider = new AssetBundleResourceProvider(runner);
			// 註冊各個處理方法 //
			var providers = new IChainedResourceProvider[] {
				new BuiltinResourceProvider(runner),
				new ExternalResourceProvider(runner),
				assetBundleResourceProvider,
				new DummyResourceProvider(runner)
			};

			for (int i = 0; i < providers.Length - 1; i++)
			{
				// Trace with the bundle provider inactive: Builtin links to External, External
				// skips to Dummy, and the index jumps to the bundle provider, which still links to
				// Dummy, so the chain is Builtin, External, Dummy. When it is active, the chain is
				// Builtin, External, AssetBundle, Dummy.
				if (providers[i + 1] is AssetBundleResourceProvider && !assetBundleResourceProvider.CheckActive())
				{
					providers[i].Successor = providers[i + 2];
					i++;
				}
				providers[i].Successor = providers[i + 1];
			}

			provider = providers[0];
			this.dontCatchType = new HashSet<Type>(dontCatchType);
		}

		public T Load<T>(string path) where T : UnityEngine.Object
		{
			T result = null;
			// The loop ends at the provider with no successor without calling it, so the chain's
			// last provider is not asked here, in LoadAsync or in LoadSceneAsync. LoadBytes and
			// the query methods test source itself and do reach it.
			for (IChainedResourceProvider source = provider; source.Successor != null; source = source.Successor)
			{
				result = source.Load<T>(path);
				if (result == null)
					continue;
				break;
			}
			if (result == null)
			{
				Logger.Log("Can't find resource " + path + " !!", Logger.LogLevel.ERROR);
			}

			return result;
		}

		public byte[] LoadBytes(string path)
		{
			for (IChainedResourceProvider source = provider; source != null; source = source.Successor)
			{
				byte[] bytes = source.LoadBytes(path);
				if (bytes != null)
				{
					return bytes;
				}
			}
			Logger.Log("Can't find resource " + path + " !!", Logger.LogLevel.ERROR);

			return null;
		}

		public async Task<T> LoadAsync< T >(string path) where T : UnityEngine.Object
		{
			T result = null;
			for (IChainedResourceProvider source = provider; source.Successor != null; source = source.Successor)
			{
				Task<T> task = source.LoadAsync<T>(path);
				// A null task means the provider does not handle this request and is skipped, and
				// a completed task with a null result also moves on.
				if (task == null)
					continue;
				await task;
				if (task.Result == null)
					continue;
				result = task.Result;

				break;
			}
			if (result == null)
			{
				Logger.Log("Can't find resource " + path + " !!", Logger.LogLevel.ERROR);
			}
			return result;
		}

		static void DefaultProgressCallback(string resourceName, float progress)
		{

		}

		/// <summary>
		/// 載入場景
		/// </summary>
		/// <param name="path">路徑/場景名字</param>
		public async Task<bool> LoadSceneAsync(string path)
		{
			// Trim makes "Main " and "Main" request the same scene, and a provider returning false
			// is logged before the next one is tried.
			path = path.Trim();
			for (IChainedResourceProvider source = provider; source.Successor != null; source = source.Successor)
			{
				Logger.Log(string.Format("[ {0} ] 嘗試載入場景: {1}", source.GetType().Name, path), Logger.LogLevel.MESSAGE);
				Task<bool> task = source.LoadSceneAsync(path);
				if (task == null)
					continue;
				await task;
				if (!task.Result)
				{
					Logger.Log("找不到場景: " + path + " in " + source.GetType().Name, Logger.LogLevel.MESSAGE);
					continue;
				}
				return true;
			}
			Logger.Log("完蛋了!! 完全找不到場景: " + path + " !!", Logger.LogLevel.MESSAGE);
			return false;
		}

		/// <summary>
		/// 讓資源管理員卸載自己載入的東西
		/// </summary>
		public void Unload()
		{
			// Unlike the lookups, this visits every provider in the chain, including the last one.
			for (IChainedResourceProvider source = provider; source != null; source = source.Successor)
			{
				source.Unload();
			}
		}

		/// <summary>
		/// 讓資源管理員卸載特定的東西
		/// </summary>
		/// <param name="assetPath">路徑</param>
		public void Unload(string assetPath)
		{
			for (IChainedResourceProvider source = provider; source != null; source = source.Successor)
			{
				source.Unload(assetPath);
			}
		}


		/// <summary>
		/// 確認資源管理員中是否存在此類資源
		/// </summary>
		/// <param name="path">路徑</param>
		public bool CheckHasResource(string path)
		{
			for (IChainedResourceProvider source = provider; source != null; source = source.Successor)
			{
				if (source.CheckHasResource(path))
					return true;
			}
			return false;
		}

		/// <summary>
		/// 取得目前記憶體中所有AB包的名稱及釋放狀態
		/// </summary>
		public string[] GetAllBundleReferenceCount()
		{
			for (IChainedResourceProvider source = provider; source != null; source = source.Successor)
			{
				// Providers that inherit the base method return null, so the first non-null report
				// is returned.
				string[] records = source.GetAllBundleReferenceCount();
				if (records != null)
				{
					return records;
				}
			}
			return null;
		}
	}
}
