/*
 * Holds an ordered list of child nodes that can be enumerated and edited through Add and Remove.
 * It forwards the serialization hooks and cloning into each child, so a whole subtree is handled
 * together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [JsonObject]
    public abstract class CollectionNode<T> : BattleNode, IEnumerable<T> where T : OutputNode
    {
        [Argument("子節點")]
        public List<T> child = new List<T>();

        public void Add(T node) => child.Add(node);

        public void Remove(T node) => child.Remove(node);

        public IEnumerator<T> GetEnumerator() => child.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// A collection node always reports Success, whatever its children hold.
        /// </summary>
        public override Status GetValue() => Status.Success;

        internal override void OnAfterDeserialize(INodeGraph graph)
        {
            // Children are restored before the base hook runs, and on saving they are prepared
            // before it in the same way.
            for (int i = 0; i < child.Count; i++)
            {
                child[i].OnAfterDeserialize(graph);
            }

            base.OnAfterDeserialize(graph);
        }

        internal override void OnBeforeSerialize(INodeGraph graph)
        {
            for (int i = 0; i < child.Count; i++)
            {
                child[i].OnBeforeSerialize(graph);
            }

            base.OnBeforeSerialize(graph);
        }

        public override object Clone()
        {
            var clone = base.Clone() as CollectionNode<T>;

            // Replaces the copy's child list with clones of each child, so edits to the copy's
            // children leave the original's untouched.
            clone.child = new List<T>();
            foreach (var node in child)
            {
                clone.child.Add(node.Clone() as T);
            }

            return clone;
        }
    }
}
