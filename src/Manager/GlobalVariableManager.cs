/*
 * Process-wide store of named integer variables, reached through the static Singleton. The indexer
 * adds an entry or overwrites it on write.
 */
using System.Collections.Generic;

namespace Fenratro.Manager
{
    public class GlobalVariableManager
    {
        public static GlobalVariableManager Singleton
        {
            get { return instance; }
        }

        private static readonly GlobalVariableManager instance = new GlobalVariableManager();

        public Dictionary<string, int> Data { get; set; }

        public int this[string key]
        {
            // An unknown key reads as -1, so a stored -1 cannot be told apart from a missing key.
            get { return Data.ContainsKey(key) ? Data[key] : -1; }
            set
            {
                if (!Data.ContainsKey(key))
                    Data.Add(key, value);
                else
                    Data[key] = value;
            }
        }

        public GlobalVariableManager()
        {
            Data = new Dictionary<string, int>();
        }
    }
}
