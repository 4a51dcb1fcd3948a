/*
 * A dictionary that raises ItemAdded, ItemRemoved or ItemChanged, passing the dictionary and the
 * key, for each change made through it.
 */
using System;
using System.Collections.Generic;

namespace Fenratro.Utility
{
	/// <summary>
	/// Item 修改、新增、移除經由事件發佈
	/// </summary>
	public class EventBasedDictionary<TKey, TValue> : InheritableDictionary<TKey, TValue>
	{
		public event Action<IDictionary<TKey, TValue>, TKey> ItemChanged;
		public event Action<IDictionary<TKey, TValue>, TKey> ItemAdded;
		public event Action<IDictionary<TKey, TValue>, TKey> ItemRemoved;

		public override TValue this[TKey key]
		{
			get => base[key];
			set
			{
				bool exists = ContainsKey(key);
				base[key] = value;
				if (exists)
					ItemChanged?.Invoke(this, key);
				else
					ItemAdded?.Invoke(this, key);
			}
		}

		public override void Add(TKey key, TValue value)
		{
			base.Add(key, value);
			ItemAdded?.Invoke(this, key);
		}

		public override bool Remove(TKey key)
		{
			// Raised before removal, so handlers can still read the value.
			if (!ContainsKey(key))
				return false;
			ItemRemoved?.Invoke(this, key);
			return base.Remove(key);
		}

		public override void Clear()
		{
			foreach (TKey key in new List<TKey>(Keys))
				ItemRemoved?.Invoke(this, key);
			base.Clear();
		}
	}
}
