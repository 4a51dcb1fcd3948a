/*
 * Provides the base for computer-controlled battle behaviour. Each AI holds the battle state
 * machine and the unit it is currently deciding for. Subclasses override Evaluate to turn the
 * unit's reachable cells into an AICheckInfo with a move end and a walk path. Shared helpers read
 * the state machine's units and cells to list enemies and teammates, find the closest exit cell
 * among the lose conditions, measure the attack angle against a defender's facing, and count the
 * distinct enemies a skill would hit. Current must be set before any helper runs, since all of
 * them read it.
 */
using System.Collections.Generic;
using System.Linq;
using Fenratro.Data;
using Fenratro.FSM.Battle;
using Fenratro.Hexagon;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Battle
{
    public class StrategyInfo
    {
        public SkillData Skill { get; set; }
        public List<WuxiaCell> CellList { get; set; } = new List<WuxiaCell>();
        public WuxiaUnit Target { get; set; }
        public float Score { get; set; }
    }

    public class BattleAI : IBattleAI
    {
        protected BattleStateMachine fsm;
        protected WuxiaUnit current;
        public BattleAI(BattleStateMachine fsm)
        {
            this.fsm = fsm;
        }

        public WuxiaUnit Current { get => current; set => current = value; }

        /// <summary>
        /// The base returns null, meaning no plan. Subclasses also return null when they cannot
        /// choose a move.
        /// </summary>
        public virtual AICheckInfo Evaluate(List<WuxiaCell> moveRange)
        {
            return null;
        }

        public virtual bool GetUseCondition(WuxiaUnit unit, List<WuxiaUnit> enemyList)
        {
            return false;
        }

        protected virtual List<WuxiaUnit> GetEnemyList()
        {

            // Enemy status is decided by the current unit's IsEnemy check against each unit's
            // faction.
            return fsm.WuxiaUnits.FindAll(unit => current.IsEnemy(unit.faction));
        }

        protected virtual List<WuxiaUnit> GetTeammateList()
        {

            // The current unit matches its own faction, so the result includes the current unit
            // itself.
            return fsm.WuxiaUnits.FindAll(unit => current.faction == unit.faction);
        }

        protected virtual WuxiaCell GetNearestExit()
        {

            // Exit candidates come from the lose conditions of type CharacterExit or FactionExit;
            // their IDs are looked up as cell keys below.
            List<WinLoseData> exitList = fsm.BattleManager.BattleWinLose.Lose.FindAll(
                node => node.Type == WinLoseOption.CharacterExit || node.Type == WinLoseOption.FactionExit).ToList();

            if (!exitList.HasData())
            {
                Logger.Log("戰鬥AI有問題：沒有設定逃脫點，無法取得最近的逃脫點");
                return null;
            }

            WuxiaCell nearestExit = null;
            // The first valid exit is accepted whatever its distance, because nearestExit starts
            // null. After that, only a strictly shorter distance replaces it, so ties keep the
            // earlier entry.
            int minDistance = 100;
            foreach (WinLoseData wldata in exitList)
            {
                // Exit IDs with no matching cell are skipped. If every ID is skipped, null is
                // returned without a log message.
                if (!fsm.WuxiaCells.ContainsKey(wldata.ID))
                    continue;

                WuxiaCell target = fsm.WuxiaCells[wldata.ID];
                int distance = HexCoord.Distance(current.Cell.Coord, target.Coord);
                if (nearestExit == null || distance < minDistance)
                {
                    nearestExit = target;
                    minDistance = distance;
                }

            }


            return nearestExit;
        }

        protected List<SkillData> GetAvailablieSkills()
        {

            return current.GetAvailablieSkills();
        }

        /// <summary>
        /// Returns 0 to 180 degrees between the direction from moveCell to the defender and the
        /// defender's facing. Example: 0 means the attacker stands directly behind the defender,
        /// facing the same way; 180 means it is directly in front.
        /// </summary>
        protected float GetAttackAngle(WuxiaCell moveCell, WuxiaUnit unit)
        {
            Vector3 attackDir = unit.Cell.transform.position - moveCell.transform.position;
            Vector3 defenderDir = unit.transform.forward;
            return Vector3.Angle(attackDir, defenderDir);
        }

        /// <summary>
        /// Counts the distinct enemies inside the skill's target area when the skill is aimed from
        /// attackerCell at defenderCell.
        /// </summary>
        protected int GetRangeAttackTotalCount(SkillData skill, WuxiaCell attackerCell, WuxiaCell defenderCell)
        {
            List<WuxiaCell> range = new List<WuxiaCell>();
            switch (skill.Item.TargetArea)
            {
                case TargetArea.Line:
                    range = new List<WuxiaCell>() { defenderCell };
                    break;
                case TargetArea.LineGroup:

                    // The attacker-to-defender direction picks which of the hex lines the group
                    // attack sweeps.
                    HexDirtion direction = attackerCell.Coord.Direction(defenderCell.Coord);
                    range = fsm.BattleManager.GridGenerator.GetLineRange(attackerCell, skill.Item.MinRange, skill.Item.MaxRange, true, direction);

                    break;
                case TargetArea.Fan:
                    range = fsm.BattleManager.GridGenerator.GetCone60Range(attackerCell, defenderCell, skill.Item.MaxRange);
                    break;
                case TargetArea.Ring:
                    range = new List<WuxiaCell>() { defenderCell };
                    break;
                case TargetArea.RingGroup:
                    // The area is built around the attacker's cell with 0 and the skill's
                    // MaxRange, so the aimed cell only matters through the addition below.
                    range = fsm.BattleManager.GridGenerator.GetRingRange(attackerCell, 0, skill.Item.MaxRange);
                    break;
            }

            // If the area is non-empty but misses the aimed cell, that cell is added. Target areas
            // not handled above leave the list empty, so the count is 0.
            if (range.HasData() && !range.Contains(defenderCell)) { range.Add(defenderCell); }

            List<WuxiaUnit> defenderList = new List<WuxiaUnit>();
            for (int index = 0; index < range.Count; index++)
            {
                if (range[index].Unit != null && range[index].Unit.IsEnemy(current.faction))
                {
                    // A unit is counted once even if it appears in several cells of the list. For
                    // example, three cells holding two distinct enemies and one ally give 2.
                    if (!defenderList.Contains(range[index].Unit))
                        defenderList.Add(range[index].Unit);
                }
            }

            return defenderList.Count;

        }
    }
}
