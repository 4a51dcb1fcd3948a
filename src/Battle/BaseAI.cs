/*
 * Chooses one action per turn for a computer-controlled battle unit, returning an AICheckInfo with
 * skill, attack cell, destination and walk path, or null to idle. Evaluate splits the unit's
 * available skills by damage type and tries them in a fixed priority: healing, MP recovery,
 * summoning, buffs, then damage or throwing attacks, and finally a plain move toward the closest
 * enemy. Each stage first refills the shared skillTargetDatas list through GetSkillTargets or
 * GetSummonTargets, both of which clear it, and then hands that list to a selector method. A
 * selector must therefore run right after its own stage's fill. Attack choice mixes random draws
 * with kill, multi-hit and lowest-HP rules.
 */
using System;
using System.Collections.Generic;
using Fenratro.Data;
using Fenratro.Data.Converter;
using Fenratro.Flow;
using Fenratro.FSM.Battle;
using Fenratro.Hexagon;
using Fenratro.Manager;
using Fenratro.Utility;
using UnityEngine;

using static Fenratro.Hexagon.HexCoord;
using Logger = Fenratro.Logger;
using System.Linq;
using LogLevel = Fenratro.Logger.LogLevel;

namespace Fenratro.Battle
{
    /// <summary>
    /// Relies on the base class for current, fsm and the skill, enemy and teammate queries; this
    /// class only decides which of them to act on.
    /// </summary>
    public class BaseAI : BattleAI
    {
        // 玩家目標列表
        List<SkillTargetData> skillTargetDatas = new List<SkillTargetData>();
        public BaseAI(BattleStateMachine fsm) : base(fsm) { }

        // 行動判斷
        public override AICheckInfo Evaluate(List<WuxiaCell> moveRange)
        {
            // Both checks below use the skills returned here, so a unit with moves but no usable
            // skill still idles rather than walking.
            var skillDataList = GetAvailablieSkills();

            // 無移動範圍或技能, 發呆
            if (!moveRange.HasData() || !skillDataList.HasData())
            {
                return null;
            }

            // 敵方目標
            var enemyList = GetEnemyList();
            // An empty enemy list also ends the turn here, which is why the fallback move further
            // down can assume at least one enemy exists.
            if (enemyList == null || enemyList.Count == 0)
            {
                return null;
            }

            // 友方目標
            var teammateList = GetTeammateList();

            // 依照不同類型的技能取得對應目標列表
            // 治療技能
            var healSkillList = skillDataList.Where(x => x.Item.DamageType == DamageType.Heal).ToList();

            // 恢復精力技能
            var mpSkillList = skillDataList.Where(x => x.Item.DamageType == DamageType.MpRecover).ToList();

            // 召叫技能
            var summonSkillList = skillDataList.Where(x => x.Item.DamageType == DamageType.Summon).ToList();

            // Buff技能
            var buffSkillList = skillDataList.Where(x => x.Item.DamageType == DamageType.Buff).ToList();

            // 攻擊技能
            var attackSkillList = skillDataList.Where(x => x.Item.DamageType == DamageType.Damage || x.Item.DamageType == DamageType.Throwing).ToList();

            // 優先使用回復技能 
            if (healSkillList.Count > 0)
            {
                // 生命值未滿5成玩家單位
                var lowHpList = teammateList.Where(x => x.HPPercent < 0.5).OrderBy(x => x.HPPercent).ToList();
                // 取得技能及目標
                GetSkillTargets(healSkillList, lowHpList, moveRange);

                foreach (var data in healSkillList)
                {
                    var skillAmount = data.GetPredictionDamage(current.GetFormulaProperty(), current.info, 0, current);
                }
                // 可使用回復技能
                if (skillTargetDatas.Count > 0)
                {
                    // No entry is passed, so OtherSkill picks from the entries aimed at the first
                    // listed target. Because lowHpList is sorted lowest first, that is the weakest
                    // teammate the first heal skill can reach, for example 0.2 ahead of 0.4.
                    return OtherSkill(moveRange);
                }
            }

            // 優先使用恢復精力技能
            if (mpSkillList.Count > 0)
            {
                // 精力值未滿5成玩家單位
                var lowMpList = teammateList.Where(x => x.MPPercent < 0.5).OrderBy(x => x.MPPercent).ToList();
                // 取得技能及目標
                GetSkillTargets(mpSkillList, lowMpList, moveRange);

                foreach (var data in mpSkillList)
                {
                    var skillAmount = data.GetPredictionDamage(current.GetFormulaProperty(), current.info, 0, current);
                }
                // 可使用恢復精力技能
                if (skillTargetDatas.Count > 0)
                {
                    // Same rule as healing: the first listed target is the teammate with the
                    // lowest MP fraction that the first MP skill can reach.
                    return OtherSkill(moveRange);
                }
            }

            // 召喚技能
            if (summonSkillList.Count > 0)
            {
                // Summon entries carry an empty cell instead of a unit, and the caster's own cell
                // as the only move cell.
                GetSummonTargets(summonSkillList);

                // 可使用召喚技能
                if (skillTargetDatas.Count > 0)
                {
                    // Each free cell of each summon skill is one entry, so a skill with more free
                    // cells in range is more likely to be drawn.
                    var data = skillTargetDatas.Random();
                    return OtherSkill(moveRange, data);
                }
            }

            // Buff技能
            if (buffSkillList.Count > 0)
            {
                // Buffs consider every teammate regardless of HP or MP, and one entry is drawn at
                // random.
                GetSkillTargets(buffSkillList, teammateList, moveRange);
                // 可使用BUFF技能
                if (skillTargetDatas.Count > 0)
                {
                    var data = skillTargetDatas.Random();
                    return OtherSkill(moveRange, data);
                }
            }

            if (attackSkillList.Count > 0)
            {
                GetSkillTargets(attackSkillList, enemyList, moveRange);
                if (skillTargetDatas.Count > 0)
                {
                    // Unity's integer Range excludes the upper bound, so chance is 1 to 99 and the
                    // nearest-target branch is taken for 70 of those 99 values.
                    int chance = UnityEngine.Random.Range(1, 100);
                    // 以機率決定是否以最近目標的邏輯判斷
                    if (chance <= 70)
                    {
                        return NearestAttackSkill(skillTargetDatas, moveRange);
                    }
                    // 以機率選擇不同目標
                    else
                    {
                        // 以選擇的單位跟攻擊距離內的移動格子位置計算夾角
                        // 夾角越大代表在同一個可移動位置攻擊到同個單位的機率越低

                        // 設定夾角比較參考點位
                        for (int i = 0; i < skillTargetDatas.Count; i++)
                        {
                            // 重新排列可移動格子順序為以總角度值
                            var cellList = skillTargetDatas[i].moveCells.OrderBy<WuxiaCell, float>(x => GetAttackAngle(x, skillTargetDatas[i].targetUnit)).ToList();
                            // Cells end up in ascending order of GetAttackAngle, so the first cell
                            // is the one with the smallest value for that target.
                            skillTargetDatas[i].moveCells = cellList;
                        }


                        // 可擊殺目標
                        var killList = skillTargetDatas.Where(x => x.data.GetPredictionDamage(current.GetFormulaProperty(), current.info, 0, current) >= x.targetUnit.HP).ToList();
                        if (killList.Count > 0)
                        {
                            // 可擊殺目標
                            var data = killList.Random();
                            // Picks one killable entry at random and moves to its first cell after
                            // the angle sort.
                            return new AICheckInfo
                            {
                                skill = data.data,
                                attackCell = data.targetUnit.Cell,
                                moveEnd = data.moveCells.FirstOrDefault(),
                                path = fsm.BattleManager.GetWalkPath(current.Cell, data.moveCells.FirstOrDefault(), moveRange, current.faction),
                            };
                        }
                        else
                        {
                            //進退目標
                            var rangeTargetList = new List<SkillTargetData>();
                            // 重新排列可移動格子順序讓可進退目標可置於第一筆
                            for (int i = 0; i < skillTargetDatas.Count; ++i)
                            {
                                // rangeTargetList holds the same SkillTargetData objects, so
                                // reassigning moveCells below also changes the entries in
                                // skillTargetDatas.
                                rangeTargetList.Add(skillTargetDatas[i]);
                                // The descending sort is stable, so cells with equal
                                // GetRangeAttackTotalCount keep the angle order set just above.
                                var cellList = skillTargetDatas[i].moveCells.OrderByDescending<WuxiaCell, int>(x => GetRangeAttackTotalCount(skillTargetDatas[i].data, x, skillTargetDatas[i].targetUnit.Cell)).ToList();
                                rangeTargetList[i].moveCells = cellList;
                            }
                            // Keeps only entries whose best cell yields a count above 1, then
                            // ranks them by predicted damage times that count. For example, damage
                            // 40 with count 3 scores 120 and beats damage 50 with count 2 at 100.
                            var orderTargetList = rangeTargetList.Where(x => GetRangeAttackTotalCount(x.data, x.moveCells.FirstOrDefault(), x.targetUnit.Cell) > 1).OrderByDescending(x => (x.data.GetPredictionDamage(current.GetFormulaProperty(), current.info, 0, current) * GetRangeAttackTotalCount(x.data, x.moveCells.FirstOrDefault(), x.targetUnit.Cell))).ToList();
                            // 可以進退攻擊
                            if (orderTargetList.Count() > 0)
                            {
                                var data = orderTargetList.FirstOrDefault();
                                return new AICheckInfo
                                {
                                    skill = data.data,
                                    attackCell = data.targetUnit.Cell,
                                    moveEnd = data.moveCells.FirstOrDefault(),
                                    path = fsm.BattleManager.GetWalkPath(current.Cell, data.moveCells.FirstOrDefault(), moveRange, current.faction),
                                };
                            }
                            else
                            {
                                // 無法使用進退
                                // 直接以最大傷害為原則攻擊
                                return AttackSkill(skillTargetDatas, moveRange);
                            }
                        }
                    }
                }
            }
            // 目標距離過遠或技能無法使用則移動
            if (!current.IsMoved && enemyList.Count > 0)
            {

                // Only used when no attack stage produced an action and the unit has not moved yet
                // this turn; otherwise the turn is left idle.
                return MoveAction(enemyList, moveRange);
            }

            return null;
        }

        // 取得技能可攻擊目標格子
        internal void GetSkillTargets(List<SkillData> skillList, List<WuxiaUnit> targetList, List<WuxiaCell> moveRange)
        {
            // Clearing first keeps one stage's entries from leaking into the next stage's Count
            // check in Evaluate.
            skillTargetDatas.Clear();
            for (int j = 0; j < targetList.Count; ++j)
            {
                // Logs the unit ID of each candidate target before the search.
                Debug.LogError("目標判定 : " + targetList[j].UnitID);
            }

            // Entries are added skill by skill, and for each skill in the order of targetList,
            // which is what makes the first entry meaningful to OtherSkill.
            for (int i = 0; i < skillList.Count; i++)
            {
                for (int j = 0; j < targetList.Count; j++)
                {
                    // 取得檢查：移動範圍內可以移動位置、且到目標單位是否可以施放技能
                    var skillTargetCoords = moveRange.Where(cell => (cell.Unit == null || cell.Unit.UnitID == current.UnitID) && fsm.BattleManager.IsUnitAttackable(skillList[i], cell, targetList[j].Cell));

                    // 檢查取得適合目標列表是否有數量時往下一個目標判斷
                    if (skillTargetCoords.Count() == 0)
                    {
                        continue;
                    }

                    // 加入可被攻擊目標與計算後格子位置資料
                    var skillTargetData = new SkillTargetData { data = skillList[i], moveCells = skillTargetCoords.ToList(), targetUnit = targetList[j] };
                    skillTargetDatas.Add(skillTargetData);
                }
            }
        }

        // 取得召喚技能施放位置，固定只有一個施放位置為自身所在格子
        internal void GetSummonTargets(List<SkillData> skillList)
        {
            skillTargetDatas.Clear();

            for (int i = 0; i < skillList.Count; i++)
            {
                // The caster never moves for a summon, so every entry of this skill shares this
                // one-element list.
                List<WuxiaCell> moveCells = new List<WuxiaCell>();
                moveCells.Add(current.Cell);

                // 取得技能範圍內沒有單位的格子
                List<WuxiaCell> targetCells = fsm.BattleManager.GridGenerator.GetRingRange(current.Cell, 1, skillList[i].Item.MaxRange).Where(x => x.Unit == null).ToList();

                // 檢查取得適合目標列表是否有數量時往下一個目標判斷
                if (targetCells.Count == 0)
                {
                    continue;
                }

                // 加入可被攻擊目標與計算後格子位置資料
                for (int j = 0; j < targetCells.Count; j++)
                {
                    // 格子上已有單位時略過
                    if (targetCells[j].Unit != null)
                    {
                        continue;
                    }

                    // 加入可被攻擊目標與計算後格子位置資料
                    var skillTargetData = new SkillTargetData { data = skillList[i], moveCells = moveCells, targetUnit = targetCells[j].Unit, targetCell = targetCells[j] };
                    skillTargetDatas.Add(skillTargetData);
                }
            }
        }

        /// <summary>
        /// 附近無單位無法攻擊則移動至最近目標後停格
        /// </summary>
        /// <param name="enemyList"></param>
        /// <param name="moveRange"></param>
        /// <returns></returns>
        internal AICheckInfo MoveAction(List<WuxiaUnit> enemyList, List<WuxiaCell> moveRange)
        {
            Logger.Log("目標皆在移動攻擊範圍外", LogLevel.MESSAGE);
            // 與移動範圍內敵方單位位置最短距離
            var target = enemyList.OrderBy(enemy => Distance(current.Cell.Coord, enemy.Cell.Coord)).FirstOrDefault();

            // 依移動範圍內與敵方單位距離排序比較，以號碼小：在同個位置剛好有多個單行時優先以號碼小為過路目標
            var cells = moveRange.Where(cell => cell.Unit == null || cell.Unit.UnitID == current.UnitID).OrderBy(cell => Distance(cell.Coord, target.Cell.Coord));
            var order_cells = cells.ToList();
            var target_cell = order_cells.FirstOrDefault();
            // 第一筆資料為自己所在位置時判斷序號小的現在位置
            if (target_cell == current.Cell)
            {
                // If the unit already stands on the closest cell, the second-closest is chosen so
                // it still makes a move; with only one candidate it stays put.
                if (order_cells.Count() > 1)
                {
                    target_cell = order_cells.ElementAt(1);
                }
            }
            return new AICheckInfo
            {
                moveEnd = target_cell,
                path = fsm.BattleManager.GetWalkPath(current.Cell, target_cell, moveRange, current.faction),
            };
        }

        /// <summary>
        ///  以最大CD回合技能優先使用
        /// </summary>
        /// <param name="moveRange"></param>
        /// <param name="skill"></param>
        /// <returns></returns>
        internal AICheckInfo OtherSkill(List<WuxiaCell> moveRange, SkillTargetData skill = null)
        {
            var data = skill;
            if (skill == null)
            {
                // 以最大CD回合技能優先使用
                data = skillTargetDatas.Where(x => x.targetUnit == skillTargetDatas.FirstOrDefault().targetUnit).OrderByDescending(x => x.data.MaxCD).FirstOrDefault();
            }

            // 隨機取得一個有效格子位置
            var r = UnityEngine.Random.Range(0, data.moveCells.Count());
            // Unity's integer Range excludes the upper bound, so r always indexes a valid cell of
            // a non-empty list.
            var cell = data.moveCells[r];

            return new AICheckInfo
            {
                skill = data.data,
                attackCell = data.targetUnit == null ? data.targetCell : data.targetUnit.Cell,
                moveEnd = cell,
                path = fsm.BattleManager.GetWalkPath(current.Cell, cell, moveRange, current.faction),
            };
        }

        /// <summary>
        ///  以最近目標優先攻擊
        /// </summary>
        /// <param name="dataList"></param>
        /// <param name="moveRange"></param>
        /// <returns></returns>
        internal AICheckInfo NearestAttackSkill(List<SkillTargetData> dataList, List<WuxiaCell> moveRange)
        {
            // Sorting is only used to find the smallest distance; ties are resolved by the random
            // draw below.
            var NearestList = dataList.OrderBy(x => Distance(current.Cell.Coord, x.targetUnit.Cell.Coord)).ToList();
                        
            // Every entry whose target sits at that smallest distance is a candidate, so two
            // enemies two hexes away are equally likely.
            var RandomTarget = dataList.Where(x => Distance(current.Cell.Coord, x.targetUnit.Cell.Coord) == Distance(current.Cell.Coord,NearestList.FirstOrDefault().targetUnit.Cell.Coord)).ToList().Random();
             
            // 取得該目標的所有技能資料
            var targetData = dataList.Where(x => x.targetUnit == RandomTarget.targetUnit).ToList();

            // 隨機取得一個技能資料
            var skillData = targetData.Random();

            // In this branch moveCells are still in moveRange order, so the first reachable cell
            // is used.
            return new AICheckInfo
            {
                skill = skillData.data,
                attackCell = skillData.targetUnit.Cell,
                moveEnd = skillData.moveCells.FirstOrDefault(),
                path = fsm.BattleManager.GetWalkPath(current.Cell, skillData.moveCells.FirstOrDefault(), moveRange, current.faction),
            };
        }


        /// <summary>
        /// Falls back to the lowest-HP target and the skill with the highest predicted damage on
        /// it.
        /// </summary>
        internal AICheckInfo AttackSkill( List<SkillTargetData> dataList , List<WuxiaCell> moveRange)
        {
            // The sort is stable, so among equal HP the earliest entry in dataList gives the
            // target.
            var lowhpList = dataList.OrderBy(x => (x.targetUnit.HP)).ToList();
            // Only entries for that one unit are kept and ordered by predicted damage, highest
            // first.
            var targetData = dataList.Where(x => x.targetUnit == lowhpList.FirstOrDefault().targetUnit).ToList().OrderByDescending(x=>(x.data.GetPredictionDamage(current.GetFormulaProperty(), current.info, 0, current))); 

            return new AICheckInfo
            {
                skill = targetData.FirstOrDefault().data,
                attackCell = targetData.FirstOrDefault().targetUnit.Cell,
                moveEnd = targetData.FirstOrDefault().moveCells.FirstOrDefault(),
                path = fsm.BattleManager.GetWalkPath(current.Cell, targetData.FirstOrDefault().moveCells.FirstOrDefault(), moveRange, current.faction),
            };
        }
    }


    /// <summary>
    /// Holds one candidate pairing of a skill with a unit or cell, plus the cells the caster may
    /// stand on to use it.
    /// </summary>
    public class SkillTargetData
    {
        public SkillData data = new SkillData();
        /// <summary>
        /// Sorted in place by Evaluate before use, since the selectors always take the first cell.
        /// </summary>
        public List<WuxiaCell> moveCells = new List<WuxiaCell>();
        public WuxiaUnit targetUnit = new WuxiaUnit();
        /// <summary>
        /// Stays null for entries built by GetSkillTargets; only summon entries set it.
        /// </summary>
        public WuxiaCell targetCell = null;
    }
}
