/*
 * Serves as the base for battle graph nodes that output a Status; the manager and entity are
 * fetched by type from the graph on each access. OnFinish calls the onFinish callback if one is
 * set, and that callback is excluded from JSON.
 */
using System;
using Artemis;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    public abstract class BattleNode : OutputNode<Status>
    {
        protected Entity Entity => Graph?.GetVariable<Entity>();

        protected WuxiaBattleManager WuxiaBattleManager => Graph?.GetVariable<WuxiaBattleManager>();

        [JsonIgnore]
        public Action onFinish;

        public override string ToString() => GetType().Name;

        public virtual void OnFinish()
        {
            onFinish?.Invoke();
        }
    }
}
