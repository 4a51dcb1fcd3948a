/*
 * Event node that holds an ordered list of battle nodes and runs them when its event fires.
 * Evaluating the node itself does nothing and always reports Success. The children go through the
 * node's serialization hooks and are deep-copied when it is cloned. Its display text comes from
 * the display name attribute on its timing enum member.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Fenratro.Data;

namespace Fenratro.Flow.Battle
{
    [Description("事件")]
    [JsonObject]
    public class BattleEventNode : BattleNode, IEventNode, IEnumerable<BattleNode>
    {
        public const string Category = "事件";

        [InputField("發生時機")]
        public BattleEventToggleTime eventType;

        public override Status GetValue() => Status.Success;

        public List<BattleNode> child = new List<BattleNode>();

        public BattleEventNode() { }
        public BattleEventNode(BattleEventToggleTime eventType) { this.eventType = eventType; }

        public virtual void Register() { }
        public virtual void Unregister() { }

        /// <summary>
        /// Children run in list order and their returned statuses are ignored, so a child that
        /// fails does not stop later ones.
        /// </summary>
        public virtual void OnEvent()
        {
            if (child == null) return;

            for (int i = 0; i < child.Count; i++)
            {
                child[i].GetValue();
            }
        }

        public void Add(BattleNode node) => child.Add(node);
        public void Remove(BattleNode node) => child.Remove(node);
        public IEnumerator<BattleNode> GetEnumerator() => child.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => child.GetEnumerator();

        /// <summary>
        /// Each child is processed before the node's own base handling, both here and in the
        /// deserialize hook.
        /// </summary>
        internal override void OnBeforeSerialize(INodeGraph graph)
        {
            foreach (var node in child)
            {
                node.OnBeforeSerialize(graph);
            }
            base.OnBeforeSerialize(graph);
        }
        internal override void OnAfterDeserialize(INodeGraph graph)
        {
            foreach (var node in child)
            {
                node.OnAfterDeserialize(graph);
            }
            base.OnAfterDeserialize(graph);
        }

        /// <summary>
        /// Children are cloned into a fresh list, so the copy and the original share no list. A
        /// null child stays null in the copy.
        /// </summary>
        public override object Clone()
        {
            var ret = base.Clone() as BattleEventNode;
            ret.child = new List<BattleNode>();
            foreach (var node in child)
            {
                ret.child.Add(node?.Clone() as BattleNode);
            }
            return ret;
        }

        /// <summary>
        /// Looks up the DisplayNameAttribute on the enum member. A value with no matching member,
        /// or a member without the attribute, falls back to the enum name.
        /// </summary>
        public override string ToString()
        {
            var attr = (eventType.GetType()?.GetField(eventType.ToString())?.GetCustomAttributes(typeof(DisplayNameAttribute), false));
            if(attr != null && attr.Length > 0)
            {                
                return (attr[0] as DisplayNameAttribute).Name;
            }
            return eventType.ToString();
        }
    }
}
