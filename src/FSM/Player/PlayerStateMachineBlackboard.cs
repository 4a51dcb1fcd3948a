/*
 * Publishes integer identifiers for the player machine's events, one per event name that
 * PlayerStateMachine declares as a string.
 */
using UnityEngine;

namespace Fenratro.FSM.Player
{
    public class PlayerStateMachineBlackboard : BehaviourMachine.Blackboard
    {
        public static readonly int MOVE = 521758858;
        public static readonly int PATHMOVE = 533116781;
        public static readonly int TURN = 47409635;
        public static readonly int BUSY = 1556330165;
        public static readonly int BUSY_END = 368681051;
    }
}
