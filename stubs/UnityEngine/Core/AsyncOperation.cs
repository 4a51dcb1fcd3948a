// Stands in for UnityEngine.AsyncOperation and its resource/bundle requests: work that the EngineLoop completes at the end of the next frame.
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		readonly Action work;
		Action<AsyncOperation> handlers;
		bool invoked;

		internal AsyncOperation(Action work)
		{
			this.work = work;
			EngineLoop.AddPending(this);
		}

		public bool isDone { get; private set; }
		public float progress { get; private set; }
		public int priority { get; set; }

		public event Action<AsyncOperation> completed
		{
			add
			{
				if (invoked) value(this);
				else handlers += value;
			}
			remove { handlers -= value; }
		}

		internal virtual void OnComplete() => work?.Invoke();

		/// <summary>
		/// Does all the work in this one call at the end of a frame, with progress jumping from 0
		/// to 1; Unity loads in the background and raises progress as it goes.
		/// </summary>
		internal bool TryComplete()
		{
			try
			{
				OnComplete();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			isDone = true;
			progress = 1f;
			invoked = true;
			var h = handlers;
			handlers = null;
			h?.Invoke(this);
			return true;
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal ResourceRequest(Func<Object> load) : base(null) { this.load = load; }
		readonly Func<Object> load;
		Object loaded;
		bool done;

		internal override void OnComplete() => _ = asset;

		public Object asset
		{
			get
			{
				if (!done) { loaded = load(); done = true; }
				return loaded;
			}
		}
	}

	public class AssetBundleRequest : ResourceRequest
	{
		internal AssetBundleRequest(Func<Object> load) : base(load) { }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest(string path) : base(null) { this.path = path; }
		readonly string path;
		AssetBundle bundle;
		bool done;

		internal override void OnComplete() => _ = assetBundle;

		public AssetBundle assetBundle
		{
			get
			{
				if (!done) { bundle = AssetBundle.LoadFromFile(path); done = true; }
				return bundle;
			}
		}
	}
}
