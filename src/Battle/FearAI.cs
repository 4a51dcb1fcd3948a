/*
 * Makes a unit flee. Evaluate finds the nearest enemy and asks GetMoveCell for an empty reachable
 * cell that leads away from it, then requests a walk path there with no skill or attack target. An
 * empty move range or no enemies gives null.
 */
using System.Collections.Generic;
using Fenratro.FSM.Battle;
using Fenratro.Hexagon;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Battle
{
    public class FearAI : BattleAI
    {

        private List<SkillTargetData> skillTargetDatas = new List<SkillTargetData>();
        public FearAI(BattleStateMachine fsm) : base(fsm)
        {
        }

        /// <summary>
        /// 逃跑邏輯: 挑選跟自己最遠的目標, 如果沒有就逃離最近的敵人
        /// </summary>
        /// <param name="moveRange"></param>
        /// <returns></returns>
        public override AICheckInfo Evaluate(List<WuxiaCell> moveRange)
        {
            if (!moveRange.HasData()) return null;

            List<WuxiaUnit> enemyList = GetEnemyList();

            if (enemyList == null || enemyList.Count == 0) return null;

            // Distance ties keep the enemy listed first, because GetNearestUnit only replaces its
            // choice on a strictly shorter distance.
            WuxiaUnit target = GetNearestUnit(Current, enemyList);
            WuxiaCell moveEnd = GetMoveCell(Current.Cell, target.Cell, moveRange);
            return new AICheckInfo()
            {
                skill = null,
                attackCell = null,
                moveEnd = moveEnd,
                path = fsm.BattleManager.GetWalkPath(current.Cell, moveEnd, moveRange, current.faction)
            };
        }

        private WuxiaCell GetMoveCell(WuxiaCell target, WuxiaCell anchor, List<WuxiaCell> list)
        {
            // target is the fleeing unit's cell and anchor the enemy's cell, so this is the
            // direction from the enemy towards the fleeing unit, that is, away from the enemy.
            HexDirtion direction = anchor.Coord.Direction(target.Coord);

            WuxiaCell moveCell = null;
            int distance = int.MinValue;
            for (int index = 0; index < list.Count; index++)
            {
                if (list[index].Unit != null)
                    continue;

                HexDirtion newDirection = target.Coord.Direction(list[index].Coord);
                // Example: if the enemy-to-self direction is D, an empty cell three steps from
                // self in direction D beats one at one step in D, and cells in other directions
                // are ignored here.
                if (newDirection == direction)
                {
                    int newdist = HexCoord.Distance(target.Coord, list[index].Coord);
                    if (newdist > distance)
                    {
                        distance = newdist;
                        moveCell = list[index];
                    }
                }
            }
            // The distance is reset so the fallback scan below compares distances from the enemy,
            // not the ones measured from self above.
            distance = int.MinValue;

            // If no empty cell lies in the flee direction, the cell farthest from the enemy is
            // chosen instead. The result is null only when every listed cell is occupied.
            if (moveCell == null)
            {
                for (int index = 0; index < list.Count; index++)
                {
                    if (list[index].Unit != null)
                        continue;

                    int newdist = HexCoord.Distance(anchor.Coord, list[index].Coord);
                    if (newdist > distance)
                    {
                        distance = newdist;
                        moveCell = list[index];
                    }
                }
            }

            return moveCell;
        }


        private WuxiaUnit GetNearestUnit(WuxiaUnit target, List<WuxiaUnit> list)
        {
            // Starting at int.MaxValue lets the first unit in the list always be taken, so a
            // non-empty list never returns null.
            WuxiaUnit closeUnit = null;
            int length = int.MaxValue;
            for (int index = 0; index < list.Count; index++)
            {
                int newLen = HexCoord.Distance(target.Coord, list[index].Coord);

                if (newLen < length)
                {
                    length = newLen;
                    closeUnit = list[index];
                }
            }

            return closeUnit;
        }
    }
}
