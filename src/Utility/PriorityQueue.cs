/*
 * Keeps items in two parallel lists sorted by ascending priority, so Dequeue and Peek always read
 * the lowest priority at index 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Utility
{
    public class PriorityQueue<T>
    {
        private List<T> items;
        private List<int> priorities;

        public PriorityQueue()
        {
            items = new List<T>();
            priorities = new List<int>();
        }

        public int Count { get => items.Count; }

        public int Enqueue(T item_, int priority_)
        {
            for (int i = 0; i < priorities.Count; i++)
            {
                // Inserting before the first strictly greater priority places an item behind
                // existing equal priorities, giving first-in-first-out order among ties; with
                // priorities [1, 3, 3], enqueueing 2 returns 1, and enqueueing 3 returns 3.
                if (priorities[i] > priority_)
                {
                    items.Insert(i, item_);
                    priorities.Insert(i, priority_);
                    return i;
                }
            }
            items.Add(item_);
            priorities.Add(priority_);
            return items.Count - 1;
        }

        public T Dequeue()
        {
            // On an empty queue this index throws ArgumentOutOfRangeException.
            T ret = items[0];
            priorities.RemoveAt(0);
            items.RemoveAt(0);
            return ret;
        }

        public T Peek()
        {
            return items[0];
        }

        public int PeekPriority()
        {
            return priorities[0];
        }
    }
}
