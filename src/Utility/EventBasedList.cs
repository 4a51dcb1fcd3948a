/*
 * A List<T> that raises ItemAdded, ItemRemoved or ItemChanged, passing the list and an index, for
 * each change made through its own members. These members hide the List<T> ones rather than
 * override them, so changes made through a List<T> or interface reference raise no events.
 */
using System.Collections.Generic;

namespace Fenratro.Utility
{
	/// <summary>
	/// Item 修改、新增、移除經由事件發佈
	/// </summary>
	[System.Serializable]
	public class EventBasedList<T> : List<T>
	{
		public event System.Action<List<T>, int> ItemChanged;
		public event System.Action<List<T>, int> ItemAdded;
		public event System.Action<List<T>, int> ItemRemoved;

		public new T this[int index]
		{
			get { return base[index]; }
			set
			{
				base[index] = value;
				ItemChanged?.Invoke(this, index);
			}
		}

		// 添加對象（Add method）
		public new void Add(T item)
		{
			base.Add(item);
			int iAdded = Count - 1;
			ItemAdded?.Invoke(this, iAdded);
		}

		// 範圍添加（AddRange method）
		public new void AddRange(IEnumerable<T> collection)
		{
			int countBefore = Count;
			base.AddRange(collection);

			int addedCount = Count - countBefore;
			// This equals countBefore: the new items sit from countBefore onward, and each gets
			// one event in ascending order.
			int iAdded = Count - addedCount;
			for (int i = 0; i < addedCount; ++i)
			{
				ItemAdded?.Invoke(this, iAdded);
				++iAdded;
			}
		}

		// 移除指定對象（Remove method）
		public new bool Remove(T item)
		{
			// The index is read before removal because the item is gone afterwards; with
			// duplicates it is the first match, which is also the one base.Remove takes.
			int iRemoved = IndexOf(item);
			bool isRemoved = base.Remove(item);
			if (isRemoved)
			{
				ItemRemoved?.Invoke(this, iRemoved);
			}
			return isRemoved;
		}

		// 清除指定位置對象（RemoveAt method）
		public new void RemoveAt(int index)
		{
			base.RemoveAt(index);
			ItemRemoved?.Invoke(this, index);
		}

		// 範圍移除（RemoveRange method）
		public new void RemoveRange(int startIndex, int count)
		{
			base.RemoveRange(startIndex, count);
			int iRemoved = startIndex;
			for (int i = 0; i < count; ++i)
			{
				ItemRemoved?.Invoke(this, iRemoved);
				++iRemoved;
			}
		}

		// 移除符合給定規則的對象（RemoveAll method）
		public new int RemoveAll(System.Predicate<T> match)
		{
			// Indices are recorded before removal, so they are original positions: removing
			// positions 1 and 3 of five reports 1 then 3, though the second item had shifted to 2.
			// match runs twice per item, here and inside base.RemoveAll.
			List<int> iRemoved = new List<int>();

			for (int i = 0; i < Count; ++i)
			{
				int iCurrent = i;
				if (match(this[iCurrent]))
				{
					iRemoved.Add(iCurrent);
				}
			}

			base.RemoveAll(match);

			int removedCount = iRemoved.Count;
			for (int i = 0; i < removedCount; ++i)
			{
				ItemRemoved?.Invoke(this, iRemoved[i]);
			}
			return removedCount;
		}

		// 插入對象（Insert method）
		public new void Insert(int index, T item)
		{
			base.Insert(index, item);
			ItemAdded?.Invoke(this, index);
		}

		// 範圍插入（InsertRange method）
		public new void InsertRange(int startIndex, IEnumerable<T> collection)
		{
			int countBefore = Count;
			base.InsertRange(startIndex, collection);

			int addedCount = Count - countBefore;
			int iAdded = startIndex;
			for (int i = 0; i < addedCount; ++i)
			{
				ItemAdded?.Invoke(this, iAdded);
				++iAdded;
			}
		}

		// 清除（Clear method）
		public new void Clear()
		{
			int clearCount = Count;
			// Events fire before base.Clear, so handlers can still read the item at each reported
			// index.
			for (int i = 0; i < clearCount; ++i)
			{
				ItemRemoved?.Invoke(this, i);
			}

			base.Clear();
		}
		
		public override string ToString()
		{
			if (Count == 0)
			{
				return "{ }";
			}

			string res = "{ ";
			foreach (var item in this)
			{
				res += item + ", ";
			}
			res += "}";
			return res;
		}
	}
}
