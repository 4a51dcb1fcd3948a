/*
 * Runs the computer-controlled side's turn. When enabled, AITurn starts an async loop that takes
 * this turn's units one at a time. For each unit it marks the reachable cells and asks one of
 * three IBattleAI strategies, chosen from the unit's states, for an AICheckInfo plan. The plan's
 * path is walked up to the unit's Move value. Unless the unit is restricted, the skill's range and
 * affected cells are then marked, defenders are gathered, and an attack, heal or buff event is
 * created and processed. Each stage waits by polling flags (fsm.OnEvent, unit.IsMoving,
 * isPlayAbility), and once no units remain the loop sends ENDTURN to the state machine.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Fenratro.Battle;
using System.Collections.Generic;
using BehaviourMachine;
using Fenratro.Data;
using Fenratro.Utility;
using Fenratro;
using Fenratro.UI;
using Fenratro.FSM.Battle;

namespace Fenratro.FSM.Battle
{
    /// <summary>
    /// Plan returned by an IBattleAI's Evaluate: the AI turn walks path and then uses skill against
    /// attackCell, with moveEnd taking the place of attackCell when the attack cell is the unit's
    /// starting cell.
    /// </summary>
    public class AICheckInfo
    {
        //技能資訊
        public SkillData skill;
        //移動到此處
        public WuxiaCell moveEnd;
        //要攻擊的區塊撒
        public WuxiaCell attackCell;
        //路徑
        public List<WuxiaCell> path;
    }
    /// <summary>
    /// Battle state for the AI side's turn; all work happens in the async loop started from
    /// OnEnable, and the three cell-event overrides are empty so clicks on cells do nothing while
    /// it runs.
    /// </summary>
    public class AITurn : BattleState
    {
        /// <summary>
        /// The strategies are created once per component on first enable and reused for every unit;
        /// GetBattleAI rebinds their Current unit before each use.
        /// </summary>
        IBattleAI fearAI;
        IBattleAI baseAI;
        IBattleAI moveAI;
        protected override void OnEnable()
        {
            if (baseAI == null)
                baseAI = new BaseAI(fsm);
            if (fearAI == null)
                fearAI = new FearAI(fsm);
            if (moveAI == null)
                moveAI = new MoveAI(fsm);
            base.OnEnable();
            // disable is cleared before the loop starts so that a state entered again after
            // OnDisable plays its turn; the loop is fire-and-forget, so OnEnable returns at once.
            disable = false;
            SimlpeAIAsync();
        }
        /// <summary>
        /// Set by OnDisable and read at only one point per unit in the loop, so a disabled state
        /// stops before the next unit acts and never sends ENDTURN.
        /// </summary>
        bool disable;
        protected override void OnDisable()
        {
            disable = true;
        }


        /// <summary>
        /// Picks by priority: a unit with MoveAgain, movements left and IsAction set gets moveAI;
        /// otherwise a unit under Fear gets fearAI; every other unit gets baseAI. The chosen
        /// instance's Current is overwritten, so one strategy object serves one unit at a time.
        /// </summary>
        IBattleAI GetBattleAI(WuxiaUnit unit, List<WuxiaUnit> enemyList)
        {
            if (unit[BattleLiberatedState.MoveAgain] > 0 &&
                unit.Number_Of_Movements > 0 &&
                unit.IsAction
                )
            {
                moveAI.Current = unit;
                return moveAI;
            }
            else if (unit[BattleRestrictedState.Fear] > 0)
            {
                fearAI.Current = unit;
                return fearAI;
            }
            else
            {
                baseAI.Current = unit;
                return baseAI;
            }

        }



        public override void OnCellDeselected(WuxiaCell cell)
        {

        }

        public override void OnCellSelected(WuxiaCell cell)
        {
        }

        public override void OnCellClicked(WuxiaCell cell, PointerEventData.InputButton btn)
        {
        }

        async void SimlpeAIAsync()
        {
            // ListIN is a copy, so removing processed units leaves ThisTurnUnits untouched;
            // ListOUT holds every other unit in fsm.WuxiaUnits.
            List<WuxiaUnit> ListIN = new List<WuxiaUnit>(ThisTurnUnits);
            List<WuxiaUnit> ListOUT = fsm.WuxiaUnits.Except(ListIN).ToList();

            while (ListIN.Count > 0)
            {


                // Holds back the next unit until any running battle event ends, checking again
                // after each short pause.
                while (fsm.OnEvent)
                {
                    Debug.Log("AI回合，等待事件結束");
                    await 0.1f;
                }
                Manager.OnBufferEvent(BufferTiming.BeginUnit);
                await 0.25f;
                WuxiaUnit unit = ListIN[0];


                Game.GameListener.target = unit.transform;

                // Checked after the waits so that a state disabled during them stops here, before
                // anything is marked or moved.
                if (disable) return;
                BattleCamera.Target = unit.transform;
                var move_range = ShowMoveRange(unit);
                await 0.1f;
                IBattleAI battleAI = GetBattleAI(unit, ListOUT);
                // move_range begins with the unit's own cell, so the strategy can choose to stay
                // put; a null result means the unit takes no action.
                var result = battleAI.Evaluate(move_range);
                // With no plan the unit skips its action: marks are cleared, it leaves the list
                // without an IsEndUnit check, ReCover is called, and both end-of-unit events fire,
                // the buffer event without the death check used below.
                if (result == null)
                {
                    foreach (var c in move_range)
                    {
                        c.UnMark();
                    }
                    ListIN.RemoveAt(0);

                    unit.ReCover();
                    fsm.OnBattleEvent(BattleEventToggleTime.EndUnit);
                    unit.OnBufferEvent(BufferTiming.EndUnit);
                    continue;

                }
                // If the chosen attack cell is where the unit stands now, it is retargeted to
                // moveEnd, because the unit is about to leave that cell.
                if (result.skill != null)
                    if (result.attackCell == unit.Cell)
                    {
                        result.attackCell = result.moveEnd;
                    }

                //移動
                var path = result?.path;
                // walkPath keeps path cells until Move steps are used up: each cell is added
                // first, and the loop breaks right after adding once length is 0. Example: Move 2
                // and a five-cell path give walkPath c0, c1, c2, with only c0 and c1 marked
                // WalkPath.
                List<WuxiaCell> walkPath = new List<WuxiaCell>();
                int length = unit[BattleProperty.Move];
                foreach (var c in move_range)
                {
                    c.UnMark();
                }
                if (path.HasData())
                {
                    foreach (var c in path)
                    {
                        walkPath.Add(c);
                        if (length == 0)
                        {
                            break;
                        }
                        c.Mark(CellMarkType.WalkPath);
                        length--;
                    }

                    // The unit moves along walkPath from its first cell, and the loop yields until
                    // IsMoving turns false, so the skill below is aimed from the unit's new cell.
                    unit.Move(walkPath[0], walkPath);
                    while (unit.IsMoving)
                    {
                        await 0;
                    }
                    foreach (var c in walkPath)
                    {
                        c.UnMark();
                    }
                    unit.Actor.Move = false;
                }

                //攻擊跟使用技能          
                if (unit[BattleRestrictedState.Daze] > 0 ||
                    unit[BattleRestrictedState.Seal] > 0 ||
                    unit.IsAction)
                {
                    // Dazed or sealed units, and units whose IsAction is set, end their action
                    // here without using the skill.
                    unit.OnUnitEnd();
                }
                else if (result.attackCell != null)
                {
                    var defenderCell = result.attackCell;
                    // The range is computed from unit.Cell after the move and is shown only
                    // briefly before being unmarked.
                    var attackInRange = ShowAttackRange(result.skill, unit.Cell);
                    await 0.1f;
                    foreach (var c in attackInRange)
                    {
                        c.UnMark();
                    }

                    // Empty when defenderCell lies outside the range, which leaves defenders empty
                    // and skips the ability unless it is a summon.
                    var attackArea = GetTargetInRange(result.skill, attackInRange, unit.Cell, defenderCell);
                    await 0.1f;
                    foreach (var c in attackArea)
                    {
                        c.UnMark();
                    }
                    List<WuxiaUnit> defenders = new List<WuxiaUnit>();
                    //對象修正，可能因為移動導致技能可以擊中更多對象
                    //依照順序排列（對象會按照距離排序，因此可以確保攻擊順序）
                    for (int i = 0; i < attackArea.Count; i++)
                    {
                        // Each unit is added at most once, and only if CheckSkillUnit accepts it
                        // for this skill and attacker.
                        if (attackArea[i].Unit != null)
                        {
                            if (this.fsm.BattleManager.CheckSkillUnit(attackArea[i], result.skill, unit))
                            {
                                if (!defenders.Contains(attackArea[i].Unit))
                                    defenders.Add(attackArea[i].Unit);
                            }
                        }
                    }

                    // Summon skills play even with no defenders; any other skill with nobody to
                    // hit is skipped, and the unit still ends.
                    if (defenders.Count > 0 || result.skill.Item.DamageType == DamageType.Summon)
                        PlayAbility(result.skill, defenderCell, unit, defenders);
                    //等待攻擊表演結束
                    while (isPlayAbility)
                    {
                        await 0;
                    }
                    // isPlayAbility is false here either because processing finished or because no
                    // ability was played.
                    unit.OnUnitEnd();
                }
                else
                {
                    unit.OnUnitEnd();
                }

                // The unit leaves the list only once IsEndUnit is set, which PlayAbility does;
                // otherwise ListIN[0] is still this unit and it takes another pass through the
                // loop.
                if (unit.IsEndUnit)
                    ListIN.RemoveAt(0);
                // The EndUnit battle event fires after every pass, but the unit's own EndUnit
                // buffers run only if it survived.
                fsm.OnBattleEvent(BattleEventToggleTime.EndUnit);
                if (!unit.IsDead)
                    unit.OnBufferEvent(BufferTiming.EndUnit);
            }
            // After the last unit, pending events may finish before ENDTURN hands control back to
            // the state machine.
            await 0.1f;
            while (fsm.OnEvent)
            {
                Debug.Log("AI回合，等待事件結束");
                await 0.1f;
            }
            fsm.SendEvent("ENDTURN");
        }
        /// <summary>
        /// 顯示角色的移動範圍
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        List<WuxiaCell> ShowMoveRange(WuxiaUnit unit)
        {
            // A unit with no movements left gets only its own cell, unmarked; otherwise the
            // reachable cells for its faction and movement count are marked, and its own cell is
            // inserted first.
            if (unit.Number_Of_Movements == 0) return new List<WuxiaCell>() { unit.Cell };
            List<WuxiaCell> walk_range = this.fsm.BattleManager.GetCellRange(unit.Cell.Coord, unit.faction, unit.Number_Of_Movements, false);
            walk_range.Insert(0, unit.Cell);
            foreach (var c in walk_range)
            {
                c.Mark(CellMarkType.WalkRange);
            }
            return walk_range;
        }
        /// <summary>
        /// 顯示技能攻擊範圍範圍
        /// </summary>
        /// <param name="skill"></param>
        /// <param name="attacker"></param>
        /// <returns></returns>
        List<WuxiaCell> ShowAttackRange(SkillData skill, WuxiaCell attacker)
        {
            List<WuxiaCell> attackInRange = new List<WuxiaCell>();
            // Line and LineGroup take straight lines in all directions, while LineCharge passes
            // false where they pass true. Fan takes rings from 1 to MaxRange, ignoring MinRange.
            // Any other area leaves the list empty, so nothing can be targeted.
            switch (skill.Item.TargetArea)
            {
                case TargetArea.Line:
                    attackInRange = fsm.BattleManager.GridGenerator.GetLineRange(attacker, skill.Item.MinRange, skill.Item.MaxRange, true, Hexagon.HexDirtion.all);
                    break;
                case TargetArea.LineGroup:
                    attackInRange = fsm.BattleManager.GridGenerator.GetLineRange(attacker, skill.Item.MinRange, skill.Item.MaxRange, true, Hexagon.HexDirtion.all);
                    break;
                case TargetArea.LineCharge:
                    //目標點要可以通過，預估方向線性路徑為通過
                    attackInRange = fsm.BattleManager.GridGenerator.GetLineRange(attacker, skill.Item.MinRange, skill.Item.MaxRange, false, Hexagon.HexDirtion.all);
                    break;
                case TargetArea.Fan:
                    attackInRange = fsm.BattleManager.GridGenerator.GetRingRange(attacker, 1, skill.Item.MaxRange);
                    break;
                case TargetArea.Ring:
                case TargetArea.RingGroup:
                    attackInRange = fsm.BattleManager.GridGenerator.GetRingRange(attacker, skill.Item.MinRange, skill.Item.MaxRange);
                    break;
                default:
                    break;

            }
            foreach (var c in attackInRange)
            {
                c.Mark(CellMarkType.AbilityRange);
            }
            return attackInRange;
        }
        /// <summary>
        /// 取得範圍內的攻擊對象
        /// </summary>
        /// <param name="skill"></param>
        /// <param name="attackInRange"></param>
        /// <param name="attacker"></param>
        /// <param name="defender"></param>
        public List<WuxiaCell> GetTargetInRange(SkillData skill, List<WuxiaCell> attackInRange, WuxiaCell attacker, WuxiaCell defender)
        {
            List<WuxiaCell> attackArea = new List<WuxiaCell>();
            // A defender outside attackInRange yields an empty list, which the AI loop treats as
            // having no targets.
            if (attackInRange.Contains(defender))
            {
                // Line and Ring spread around the defender's cell by AOE, LineGroup and LineCharge
                // take the whole line from the attacker toward the defender, Fan uses
                // GetCone60Range, and RingGroup takes every cell of the attacker's ring range
                // wherever the defender is.
                switch (skill.Item.TargetArea)
                {
                    case TargetArea.Line:
                        attackArea = fsm.BattleManager.GridGenerator.GetRingRange(defender, 0, skill.Item.AOE);
                        break;
                    case TargetArea.LineGroup:
                        var dir1 = attacker.Coord.Direction(defender.Coord);
                        attackArea = fsm.BattleManager.GridGenerator.GetLineRange(attacker, skill.Item.MinRange, skill.Item.MaxRange, true, dir1);
                        break;
                    case TargetArea.LineCharge:
                        var dir2 = attacker.Coord.Direction(defender.Coord);
                        attackArea = fsm.BattleManager.GridGenerator.GetLineRange(attacker, skill.Item.MinRange, skill.Item.MaxRange, false, dir2);
                        break;
                    case TargetArea.Fan:
                        attackArea = fsm.BattleManager.GridGenerator.GetCone60Range(attacker, defender, skill.Item.MaxRange);
                        break;
                    case TargetArea.Ring:
                        // With AOE 0 a Ring skill hits only the chosen cell.
                        if (skill.Item.AOE > 0)
                            attackArea = fsm.BattleManager.GridGenerator.GetRingRange(defender, 0, skill.Item.AOE);
                        else
                            attackArea = new List<WuxiaCell>() { defender };
                        break;
                    case TargetArea.RingGroup:
                        attackArea = fsm.BattleManager.GridGenerator.GetRingRange(attacker, skill.Item.MinRange, skill.Item.MaxRange);
                        break;
                    default:
                        break;
                }
                if (attackArea.HasData())
                {
                    // The chosen cell is always included, even when the shape's cells leave it
                    // out.
                    if (!attackArea.Contains(defender))
                        attackArea.Add(defender);
                    foreach (var c in attackArea)
                    {
                        c.Mark(CellMarkType.AbilityTarget);
                    }
                }

            }
            return attackArea;
        }

        /// <summary>
        /// Shared by PlayAbility and the AI loop: it is set before processing starts, Perform
        /// clears it when BattleManager.Process completes, and the loop polls it in between.
        /// </summary>
        bool isPlayAbility = false;

        /// <summary>
        /// Faces the attacker toward the target cell and queues one battle event by damage type.
        /// Heals and MP recovery become heal events, buffs become buff events, and everything else,
        /// summons and throws included, becomes an attack event. It then marks the unit as done and
        /// starts processing without waiting.
        /// </summary>
        void PlayAbility(SkillData skill,WuxiaCell point, WuxiaUnit attacker,List<WuxiaUnit> defenders)
        {

            // Set before Perform starts so that the caller's wait loop sees it even if processing
            // ends quickly.
            isPlayAbility = true;

            attacker.FaceTo(point.transform.position);
            switch (skill.Item.DamageType)
            {
                case DamageType.Damage:
                case DamageType.Throwing:
                    fsm.BattleManager.CreateAttackEvent(attacker, point, defenders, skill);
                    break;
                case DamageType.Heal:
                case DamageType.MpRecover:
                    fsm.BattleManager.CreateHealEvent(attacker, point, defenders, skill);
                    break;
                case DamageType.Buff:
                    fsm.BattleManager.CreateBuffEvent(attacker, point, defenders, skill);
                    break;
                case DamageType.Summon:
                    //召喚跟攻擊一樣先用批量表演

                    fsm.BattleManager.CreateAttackEvent(attacker, point, defenders, skill);
                    break;
                default:
                    fsm.BattleManager.CreateAttackEvent(attacker, point, defenders, skill);
                    break;
            }
            attacker.IsEndUnit = true;
            Perform();
        }

        void OnAbilityFinish()
        {
            isPlayAbility = false;
        }
        /// <summary>
        /// async void, so PlayAbility returns at once and completion is reported only through
        /// isPlayAbility.
        /// </summary>
        async void Perform()
        {
            await fsm.BattleManager.Process();
            OnAbilityFinish();
        }
    }
}
