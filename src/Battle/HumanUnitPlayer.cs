/*
 * A human-controlled unit player whose Play and Update methods do nothing.
 */
using Fenratro.FSM.Battle;

namespace Fenratro.Battle
{
    internal class HumanUnitPlayer : UnitPlayer
    {
        public override void Play(BattleStateMachine fsm)
        {
        }

        public override void Update()
        {
        }
    }
}
