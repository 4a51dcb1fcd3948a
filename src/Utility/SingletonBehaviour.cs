/*
 * The first read of Instance searches loaded objects for a T component and caches it. While none
 * is found, each read searches again and returns null.
 */
using UnityEngine;

namespace Fenratro.Utility
{
    public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
    {
        private static T _instance;
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = GameObject.FindObjectOfType<T>();
                }

                return _instance;
            }
        }
    }
}
