/*
 * Moves a unit to a random reachable cell. Evaluate picks any cell from moveRange with equal
 * chance and asks the battle manager for a walk path to it from the unit's cell, with no skill or
 * attack target. An empty range gives null.
 */
using System.Collections.Generic;
using System.Linq;
using Fenratro.FSM.Battle;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Battle
{
    public class MoveAI : BattleAI
    {
        private List<SkillTargetData> skillTargetDatas = new List<SkillTargetData>();
        public MoveAI(BattleStateMachine fsm) : base(fsm)
        {
        }

        public override AICheckInfo Evaluate(List<WuxiaCell> moveRange)
        {
            if (!moveRange.HasData()) return null;

            // The integer overload of Random.Range excludes its upper bound, so index runs from 0
            // to Count-1.
            int index = Random.Range(0, moveRange.Count);

            WuxiaCell moveEnd = moveRange[index];
            return new AICheckInfo()
            {
                skill = null,
                attackCell = null,
                moveEnd = moveEnd,
                path = fsm.BattleManager.GetWalkPath(current.Cell, moveEnd, moveRange, current.faction)
            };
        }
    }
}
