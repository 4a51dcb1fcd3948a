/*
 * Holds a battle's win and lose conditions and settles the outcome. Conditions are added or
 * replaced by ID. CheckWinLose(time) tests every win condition and then every lose condition
 * against the manager stored by Initialized, and it records the first match in Type. Once Type
 * leaves None, later checks return at once, so the result stays fixed.
 */
using Fenratro.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Battle
{
    public class WuxiaBattleWinLose : WuxiaBattleBase
    {
        /// <summary>
        /// Any node with the same ID is removed first, so an ID appears at most once and the new
        /// node goes to the end of the list. Removing an unknown ID does nothing.
        /// </summary>
        public void AddWinNode(string id, WinLoseOption option, string value1, string value2)
        {
            var d = new WinLoseData(id, option, value1, value2);
            RemoveWinNode(id);
            AddWinNode(d);
        }

        private void AddWinNode(WinLoseData node)
        {
            Win.Add(node);
        }

        public void RemoveWinNode(string id)
        {
            var data = Win.Find(d => d.ID == id);
            Win.Remove(data);
        }

        public void AddLoseNode(string id, WinLoseOption option, string value1 = "", string value2 = "")
        {
            var d = new WinLoseData(id, option, value1, value2);
            RemoveLoseNode(id);
            AddLoseNode(d);
        }

        private void AddLoseNode(WinLoseData node)
        {
            Lose.Add(node);
        }

        public void RemoveLoseNode(string id)
        {
            var data = Lose.Find(d => d.ID == id);
            Lose.Remove(data);
        }

        public void CheckWinLose(BattleEventToggleTime time)
        {
            // Win is tested before Lose, so if both hold in the same check the battle counts as
            // won.
            if (Type != WinLoseType.None)
                return;
            Type = WinLoseType.None;
            if (Win != null)
            {
                foreach (var d in Win)
                {
                    if (CheckWinLose(manager, d))
                    {
                        Type = WinLoseType.Win;
                        return;
                    }
                }
            }
            if (Lose != null)
            {
                foreach (var d in Lose)
                {
                    if (CheckWinLose(manager, d))
                    {
                        Type = WinLoseType.Lose;
                        return;
                    }
                }
            }
        }

        public List<WinLoseData> Win = new List<WinLoseData>();

        public List<WinLoseData> Lose = new List<WinLoseData>();

        public WinLoseType Type { get; set; } = WinLoseType.None;

        public bool CheckWinLose(WuxiaBattleManager manager, WinLoseData node)
        {
            if (node == null)
                return false;
            bool val = false;
            switch (node.Type)
            {
                // A None condition is always met, so one in either list settles the battle on the
                // next check.
                case WinLoseOption.None:
                    val = true;
                    break;

                case WinLoseOption.FactionDefeat:
                    // Value1 is unboxed to int and then cast to Faction; the condition holds once
                    // that faction has no units left.
                    if (manager.GetUnitCount((Faction)(int)node.Value1) <= 0)
                    {
                        val = true;
                    }
                    break;

                case WinLoseOption.Turn:
                    // Met from the named turn on: a Value1 of 10 holds on turn 10 and on every
                    // later turn.
                    if (manager.Turn >= (int)node.Value1)
                    {
                        val = true;
                    }
                    break;

                case WinLoseOption.TargetDestroy:
                    val = manager.CheckDead((string)node.Value1);
                    break;

                case WinLoseOption.FactionExit:
                    if (manager.ExitCells.Count > 0)
                    {
                        // Compares the faction's integer, as text, with Value1, so a unit of
                        // faction 2 on any exit cell matches a Value1 of "2".
                        for (int i = 0; i <= manager.ExitCells.Count - 1; i++)
                        {
                            int cellNumber = manager.ExitCells[i];
                            WuxiaCell wuxiaCell = manager.GridGenerator[cellNumber];
                            if (wuxiaCell != null && wuxiaCell.Unit != null && ((int)wuxiaCell.Unit.faction).ToString() == (string)node.Value1) val = true;
                        }
                    }
                    break;

                case WinLoseOption.CharacterExit:
                    var unit = manager.UnitGenerator[node.Value1.ToString()];
                    // Looks the unit up by Value1 as text; the condition holds when the unit's
                    // current cell number is one of the exit cells.
                    if (unit != null && manager.ExitCells.Exists(i => i.Equals(unit.Cell.CellNumber))) val = true;
                    break;
            }
            return val;
        }
    }
}
