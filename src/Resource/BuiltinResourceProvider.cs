/*
 * Loads assets from Unity's Resources folders and caches each result under the caller's full path,
 * including a null miss, so repeat requests skip Resources entirely.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fenratro;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Resource
{
	public class BuiltinResourceProvider : ObjectResourceProvider
	{
		private Dictionary<string, UnityEngine.Object> Loaded = new Dictionary<string, UnityEngine.Object>();
		private Dictionary<string, ResourceRequest> Loading = new Dictionary<string, ResourceRequest>();

		public BuiltinResourceProvider(ICoroutineRunner runner)
			: base(runner)
		{
		}

		public override T Load<T>(string path)
		{
			// Resources paths carry no extension, so "UI/Icon.png" is loaded as "UI/Icon" but
			// cached under "UI/Icon.png".
			int dotIndex = path.LastIndexOf('.');
			string _path = path;
			if (dotIndex != -1)
			{
				_path = path.Substring(0, dotIndex);
			}

			UnityEngine.Object asset;
			if (Loaded.ContainsKey(path))
			{
				asset = Loaded[path];
				return asset as T;
			}

			asset = Resources.Load<T>(_path);
			Loaded.Add(path, asset);
			return asset as T;
		}

		public override async Task<T> LoadAsync< T > (string path)
		{
			UnityEngine.Object asset;
			if (Loaded.ContainsKey(path))
			{
				asset = Loaded[path];
				return asset as T;
			}

			int dotIndex = path.LastIndexOf('.');
			ResourceRequest request = Resources.LoadAsync< T >(dotIndex != -1 ? path.Substring(0, dotIndex) : path);
			if (request == null)
			{
				Loaded.Add(path, null);
				return null;
			}
			// Another call for the same path may have finished during the await, and
			// Dictionary.Add would throw on the duplicate key, so the cache is checked again.
			await request;
			if (!Loaded.ContainsKey(path))
				Loaded.Add(path, request.asset);
			return request.asset as T;
		}

	}
}
