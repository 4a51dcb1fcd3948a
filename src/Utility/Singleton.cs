/*
 * Gives a class one lazily created shared instance. The first read of Instance builds T with its
 * parameterless constructor, and later reads return that same object.
 */
namespace Fenratro.Utility
{
    /// <summary>
    /// 單例模式
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Singleton<T> where T : Singleton<T>, new()
    {
        private static T _instance;
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }

                return _instance;
            }
        }
    }
}
