/*
 * Generic base for states that exposes the owning machine as its concrete type T. Its SendEvent
 * overloads store the arguments on the machine before raising the event, so the next state can
 * read them in its OnEnable.
 */
using BehaviourMachine;
using System;
using Fenratro.Utility;

namespace Fenratro.FSM
{
    public abstract class GameState<T> : StateBehaviour where T : GameStateMachine
    {
        /// <summary>
        /// This is null when the owning machine is not a T.
        /// </summary>
        internal T fsm { get { return base.fsm as T; } }
        
        public bool SendEvent(int eventId, EventArgs e)
        {
            fsm.eventArgs = e;
            return base.SendEvent(eventId);
        }

        public bool SendEvent(string eventName, EventArgs e)
        {
            fsm.eventArgs = e;
            return base.SendEvent(eventName);
        }

        protected virtual void OnEnable() { }

        protected virtual void OnDisable() { }
    }
}
