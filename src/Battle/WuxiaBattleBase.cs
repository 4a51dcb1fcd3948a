/*
 * Base for battle components that work with the manager: Initialized stores it in a protected
 * field for subclasses, so overrides must call the base method to keep that field set.
 */
using UnityEngine;
using Fenratro.Flow.Battle;
using FileHelpers;
using Fenratro.Data;
using Fenratro.FSM.Battle;
using Fenratro.Flow;
using Fenratro.Resource;
using Newtonsoft.Json;
using MoonSharp.Interpreter;

namespace Fenratro.Battle
{
    public abstract class WuxiaBattleBase : MonoBehaviour
    {
        protected WuxiaBattleManager manager;

        public virtual void Initialized(WuxiaBattleManager manager)
        {
            this.manager = manager;
        }
    }
}
