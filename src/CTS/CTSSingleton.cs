/*
 * Gives a MonoBehaviour type one lazily created instance: the first Instance read builds a hidden
 * GameObject named after T and attaches T, and in play mode it survives scene loads.
 */
using UnityEngine;

namespace CTS
{
	public class CTSSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;
		private static object _lock = new object();

		public static T Instance
		{
			get
			{
				lock (_lock)
				{
					if (_instance == null)
					{
						GameObject singleton = new GameObject();
                        
						_instance = singleton.AddComponent<T>();
						singleton.name = typeof(T).ToString();
						singleton.hideFlags = HideFlags.HideAndDontSave;

						if (Application.isPlaying)
							DontDestroyOnLoad(singleton);
					}

					return _instance;
				}
			}
		}
	}
}
