/*
 * An AI-controlled unit player. Play stores the battle state machine it is given, and Update does
 * nothing.
 */
using Fenratro.Data;
using Fenratro.FSM.Battle;
using System;

namespace Fenratro.Battle
{
    public class AiUnitPlayer : UnitPlayer
    {
        private BattleStateMachine fsm;
        private Random _rnd;

        /// <summary>
        /// The random generator is created once for each player instance.
        /// </summary>
        public AiUnitPlayer()
        {
            _rnd = new Random();
        }

        public override void Play(BattleStateMachine fsm)
        {
            this.fsm = fsm;
        }

        public override void Update()
        {
        }
    }
}
