/*
 * A dictionary meant to be derived from: the indexer, Add and Remove are virtual, so a subclass
 * can create missing entries on read or hook changes, and every access through IDictionary goes
 * through them. The entries live in the protected dictionary.
 */
using System.Collections;
using System.Collections.Generic;

namespace Fenratro.Utility
{
    public class InheritableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IReadOnlyDictionary<TKey, TValue>
    {
        protected Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

        public virtual TValue this[TKey key]
        {
            get => dictionary[key];
            set => dictionary[key] = value;
        }

        public int Count => dictionary.Count;

        public bool IsReadOnly => false;

        public ICollection<TKey> Keys => dictionary.Keys;

        public ICollection<TValue> Values => dictionary.Values;

        IEnumerable<TKey> IReadOnlyDictionary<TKey, TValue>.Keys => dictionary.Keys;

        IEnumerable<TValue> IReadOnlyDictionary<TKey, TValue>.Values => dictionary.Values;

        public Dictionary<TKey, TValue> GetDictionary() => dictionary;

        public virtual void Add(TKey key, TValue value) => dictionary.Add(key, value);

        public virtual bool Remove(TKey key) => dictionary.Remove(key);

        public virtual void Clear() => dictionary.Clear();

        public bool ContainsKey(TKey key) => key != null && dictionary.ContainsKey(key);

        public bool TryGetValue(TKey key, out TValue value) => dictionary.TryGetValue(key, out value);

        public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item);

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).CopyTo(array, arrayIndex);

        public bool Remove(KeyValuePair<TKey, TValue> item) => Contains(item) && Remove(item.Key);

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => dictionary.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
