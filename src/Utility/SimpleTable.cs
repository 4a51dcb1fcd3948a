/*
 * Stores values under a pair of keys by combining them into one KeyValuePair dictionary key, and
 * returns DefaultValue for any pair never set. Assigning null removes the pair, so a null entry
 * and a missing one read the same.
 */
using System.Collections.Generic;

namespace Fenratro.Utility
{
    public class SimpleTable<T, U, V>
    {
        private Dictionary<System.Collections.Generic.KeyValuePair<T, U>, V> content =
            new Dictionary<System.Collections.Generic.KeyValuePair<T, U>, V>();
        public V this[T x, U y]
        {
            get
            {
                KeyValuePair<T, U> key = new KeyValuePair<T, U>(x, y);
                if (content.ContainsKey(key))
                {
                    return content[key];
                }
                else
                {
                    return DefaultValue;
                }
            }
            set
            {
                KeyValuePair<T, U> key = new KeyValuePair<T, U>(x, y);
                // For a non-nullable value type V this test is never true, so writing default
                // stores that value instead of removing the pair.
                if (value == null)
                {
                    if (content.ContainsKey(key))
                    {
                        content.Remove(key);
                    }
                }
                else
                {
                    if (!content.ContainsKey(key))
                    {
                        content.Add(key, value);
                    }
                    else
                    {
                        content[key] = value;
                    }
                }
            }
        }

        public V DefaultValue { get; set; }
        /// <summary>
        /// Goes through the indexer, so adding an existing pair overwrites its value.
        /// </summary>
        public void Add(T x, U y, V item)
        {
            this[x, y] = item;
        }
    }
}
