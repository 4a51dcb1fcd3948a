/*
 * A provider that finds nothing: Load always returns null and CheckHasResource always returns
 * false, so requests pass on to the next provider.
 */
using UnityEngine;

namespace Fenratro.Resource
{
	public class EditorResourceProvider : ObjectResourceProvider
	{
		private const string Prefix = "Assets/";

		public EditorResourceProvider(ICoroutineRunner runner)
			: base(runner)
		{
		}

		public override T Load<T>(string path)
		{
			return null;
		}
		public override bool CheckHasResource(string path)
		{
			return false;
		}
	}
}
