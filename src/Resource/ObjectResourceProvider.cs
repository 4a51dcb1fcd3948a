/*
 * Base for chained providers: each holds a successor link, and the default members report nothing
 * (a null task, false or null records), so the manager moves past the provider.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace Fenratro.Resource
{
	/**
	資源提供者的抽象類別。
	*/
	public abstract class ObjectResourceProvider : IChainedResourceProvider, IResourceProvider
	{

		protected ICoroutineRunner runner;

		public IChainedResourceProvider Successor { get; set; }

		public ObjectResourceProvider(ICoroutineRunner runner)
		{
			this.runner = runner;
		}

		public abstract T Load<T>(string path) where T : UnityEngine.Object;
		

		public virtual byte[] LoadBytes(string path)
		{
			// The bytes come from a TextAsset, and Unity's object truth test treats a missing or
			// destroyed asset as false.
			TextAsset asset = Load<TextAsset>(path);
			if (asset)
				return asset.bytes;
			else
				return null;
		}

		public virtual async Task<T> LoadAsync< T > (string path) where T : UnityEngine.Object
		{
			// Providers without real asynchronous loading log an error and fall back to the
			// synchronous Load.
			Logger.Log(GetType ().Name + " 並未實作非同步載入 !! path = " + path, Logger.LogLevel.ERROR);
			await Task.CompletedTask;
			return Load<T> (path);
		}

		public virtual Task < bool > LoadSceneAsync (string path)
		{
			return null;
		}

		public virtual void Unload(string path)
		{

		}

		public virtual bool CheckHasResource(string path)
		{
			return false;
		}

		public virtual string[] GetAllBundleReferenceCount()
		{
			return null;
		}

		public virtual void Unload()
		{

		}
		public virtual void Reset(ICoroutineRunner runner, params System.Type[] dontCatchType)
		{

		}
	}
}
