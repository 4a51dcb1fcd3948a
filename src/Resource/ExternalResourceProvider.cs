/*
 * Loads textures, sprites and raw bytes from files under ExternalDirectory, and while that
 * directory is empty every request returns null.
 */
using System;
using System.IO;
using UnityEngine;

namespace Fenratro.Resource
{
	public class ExternalResourceProvider : ObjectResourceProvider
	{
		private string ExternalDirectory = string.Empty;

		public ExternalResourceProvider(ICoroutineRunner runner)
			: base(runner)
		{
		}

		public override T Load<T>(string path)
		{
			if (string.IsNullOrEmpty(ExternalDirectory))
				return default(T);
			var filename = System.IO.Path.Combine(ExternalDirectory, path);
			Type type = typeof(T);
			// 檢查檔案是否存在
			if (!File.Exists(filename))
				return default(T);

			if (type == typeof(Texture2D) || type == typeof(Sprite))
			{
				var data = File.ReadAllBytes(filename);
				// LoadImage resizes the 2x2 placeholder to the decoded image, so the sprite below
				// covers the whole image with its pivot at the center. Types other than Texture2D
				// and Sprite return null.
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(data);
				if (type == typeof(Sprite))
				{
					return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f)) as T;
				}
				else
				{
					return tex as T;
				}
			}
			return default(T);
		}

		public override byte[] LoadBytes(string path)
		{
			if (string.IsNullOrEmpty(ExternalDirectory))
				return null;
			var filename = System.IO.Path.Combine(ExternalDirectory, path);
			bool isExists = System.IO.File.Exists(filename);
			if (!isExists)
				return null;
			return System.IO.File.ReadAllBytes(filename);
		}
	}
}
