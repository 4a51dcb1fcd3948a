/*
 * Base component for one side of a battle, numbered by PlayerNumber; subclasses take that side's
 * turn in Play.
 */
using UnityEngine;
using Fenratro.FSM.Battle;

namespace Fenratro.Battle
{
    public abstract class UnitPlayer : MonoBehaviour
    {
        public int PlayerNumber;

        public abstract void Play(BattleStateMachine fsm);

        public abstract void Update();
    }
}
