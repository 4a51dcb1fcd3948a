/*
 * Base state machine with one shared EventArgs slot. The overloads that take arguments store the
 * payload before raising the event. The inherited overloads without arguments leave the previous
 * payload in place.
 */
using BehaviourMachine;
using System;

namespace Fenratro.FSM
{
    public abstract class GameStateMachine : StateMachine
    {
        public const string FINISHED = "FINISHED";

        internal EventArgs eventArgs { get; set; }

        public bool SendEvent(int eventId, EventArgs e)
        {
            eventArgs = e;
            return base.SendEvent(eventId);
        }

        public bool SendEvent(string eventName, EventArgs e)
        {
            eventArgs = e;
            return base.SendEvent(eventName);
        }
    }
}
