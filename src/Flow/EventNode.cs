/*
 * Graph nodes that run a list of actions when a named event on an entity's InteractiveComponent
 * fires. The constructor looks up that event by name and creates a MultiAction to hold the
 * actions. Register must then find the Entity variable in the Graph and its InteractiveComponent,
 * and wrap the component as objectNode before the base registration runs. Add together with
 * IEnumerable lets the actions be listed with collection-initializer syntax.
 */
using Fenratro.Features;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using UnityEngine;

namespace Fenratro.Flow
{
    [Newtonsoft.Json.JsonObject]
    public abstract class EventNode : ObjectEventNode, IEnumerable<ActionNode>
    {
        /// <summary>
        /// eventName must match an event declared on InteractiveComponent; Type.GetEvent returns
        /// null when none matches.
        /// </summary>
        public EventNode(string eventName)
        {
            actionNode = new MultiAction();
            memberInfo = typeof(InteractiveComponent).GetEvent(eventName);
        }

        /// <summary>
        /// When the graph has no entity or the entity lacks the component, nothing is registered
        /// and no error is raised.
        /// </summary>
        public override void Register()
        {
            var entity = Graph.GetVariable<Artemis.Entity>();
            var iComp = entity?.GetComponent<InteractiveComponent>();
            if (iComp != null)
            {
                objectNode = new VariableNode<InteractiveComponent>(iComp);
                base.Register();
            }
        }

        /// <summary>
        /// The node itself always reports true.
        /// </summary>
        public override bool GetValue() => true;

        /// <summary>
        /// Add and Remove assume actionNode is still the MultiAction created in the constructor.
        /// </summary>
        public void Add(ActionNode item) => (actionNode as MultiAction).Add(item);

        public void Remove(ActionNode item) => (actionNode as MultiAction).Remove(item);

        public IEnumerator<ActionNode> GetEnumerator() => (actionNode as MultiAction).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => (actionNode as MultiAction).GetEnumerator();
    }

    [Newtonsoft.Json.JsonObject]
    public abstract class GameEventNode<T> : EventNode
    {
        /// <summary>
        /// Not serialized; the constructor creates it again and appends it to objectListNode.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ValueNode<T> node;

        public GameEventNode(string eventName) : base(eventName)
        {
            node = new ValueNode<T>();
            objectListNode.Add(node);
        }
    }

    [MenuOrder(0xBB8)]
    [Description("事件/點擊")]
    public class ClickNode : EventNode
    {
        /// <summary>
        /// Each subclass below only fixes the event name for the base constructor and the label
        /// shown in ToString.
        /// </summary>
        public ClickNode() : base("ClickEvent")
        {
        }
        public override string ToString() => $"<點擊> \n{actionNode.ToString()}";
    }

    [MenuOrder(0xBB9)]
    [Description("事件/玩家進入")]
    public class PlayerEnterNode : EventNode
    {
        public PlayerEnterNode() : base("PlayerEnterEvent")
        {
        }
        public override string ToString() => $"<玩家進入> \n{actionNode.ToString()}";
    }

    [MenuOrder(0xBBA)]
    [Description("事件/玩家離開")]
    public class PlayerLeaveNode : EventNode
    {
        public PlayerLeaveNode() : base("PlayerLeaveEvent")
        {
        }
        public override string ToString() => $"<玩家離開> \n{actionNode.ToString()}";
    }

    [MenuOrder(0xBBB)]
    [Description("事件/玩家進入Collider")]
    public class TriggerEnterNode : EventNode
    {
        public TriggerEnterNode() : base("TriggerEnterEvent")
        {
        }
        public override string ToString() => $"<玩家進入Collider> \n{actionNode.ToString()}";
    }

    [MenuOrder(0xBBC)]
    [Description("事件/玩家離開Collider")]
    public class TriggerExitNode : EventNode
    {
        public TriggerExitNode() : base("TriggerExitEvent")
        {
        }
        public override string ToString() => $"<玩家離開Collider> \n{actionNode.ToString()}";
    }
}
