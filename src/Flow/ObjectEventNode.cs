/*
 * Node that runs its action when an event of an object fires. The object comes from objectNode and
 * the event is memberInfo (an EventInfo). Register subscribes a handler of the event's own delegate
 * type; when the event fires, its arguments are written in order into the nodes of objectListNode
 * (those that take input) and then actionNode is run. Unregister removes the handler again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
    public abstract class ObjectEventNode : ObjectMemberNode<bool>, IEventNode
    {
        [Argument("動作")]
        public ActionNode actionNode;

        [Argument("事件參數")]
        public List<OutputNode> objectListNode = new List<OutputNode>();

        [JsonIgnore]
        private object target;

        [JsonIgnore]
        private Delegate handler;

        public virtual void Register()
        {
            Unregister();
            EventInfo info = memberInfo as EventInfo;
            object obj = objectNode?.GetValue();
            if (info == null || obj == null)
                return;
            handler = CreateHandler(info.EventHandlerType);
            info.AddEventHandler(obj, handler);
            target = obj;
        }

        public virtual void Unregister()
        {
            if (target != null && handler != null)
            {
                (memberInfo as EventInfo)?.RemoveEventHandler(target, handler);
            }
            target = null;
            handler = null;
        }

        protected virtual void OnEvent(object[] args)
        {
            int count = Math.Min(args.Length, objectListNode?.Count ?? 0);
            for (int i = 0; i < count; i++)
            {
                (objectListNode[i] as IInput)?.SetValue(args[i]);
            }
            actionNode?.GetValue();
        }

        public override object Clone()
        {
            var clone = (ObjectEventNode)base.Clone();
            clone.objectListNode = objectListNode == null ? null : new List<OutputNode>(objectListNode);
            clone.target = null;
            clone.handler = null;
            return clone;
        }

        /// <summary>
        /// Builds a delegate of the event's type that hands its arguments to OnEvent as objects.
        /// </summary>
        private Delegate CreateHandler(Type handlerType)
        {
            ParameterExpression[] parameters = handlerType.GetMethod("Invoke").GetParameters()
                .Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            MethodInfo onEvent = typeof(ObjectEventNode).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);
            Expression body = Expression.Call(Expression.Constant(this), onEvent,
                Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object)))));
            return Expression.Lambda(handlerType, body, parameters).Compile();
        }
    }
}
