/*
 * Defines the action and waiting nodes that a battle flow runs against the battle manager. They
 * cover removing units, playing talks, moving the camera or units, toggling command buttons,
 * editing event and exit cells, changing factions, ending the battle and adding win conditions.
 * Each GetValue checks for a manager, applies its effect and reports a Status. Action nodes finish
 * at once, while the talk and walking nodes return Running and later call OnFinish, whose onFinish
 * callback lets a StepByStepNode resume its next child. Several nodes accept an id written as
 * "party" plus an index and swap it for that party member's id before the lookup.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.Hexagon;
using Fenratro.Resource;
using Fenratro.UI;
using Fenratro.Utility;
using Newtonsoft.Json;
using MoonSharp.Interpreter;

namespace Fenratro.Flow.Battle
{
    [System.Serializable]

    #region (戰鬥流程 動作節點)

    [Description("動作/移除部隊")]
    public class BattleResultRemoveUnit : BattleActionNode
    {
        [InputField("部隊ID")]
        public string UnitID;

        [InputField("是否死亡")]
        public bool IsDead;


        #region 覆寫方法
        /// <summary>
        /// Removes one unit by id through the manager, passing IsDead through unchanged; only a
        /// missing manager gives Error.
        /// </summary>
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            WuxiaBattleManager.RemoveUnit(UnitID, IsDead);
            return Status.Success;
        }

        public override string ToString()
        {
            return "移除部隊 : " + UnitID;
        }
        #endregion
    }

    [System.Serializable]
    [Description("動作/移除格子上的部隊")]
    public class BattleResultRemoveTileUnit : BattleActionNode
    {
        [InputField("格子編號")]
        public List<int> Tiles = new List<int>();

        [InputField("是否死亡")]
        public bool IsDead;
        #region 覆寫方法
        /// <summary>
        /// Removes the unit on each listed tile number in list order, with the same IsDead flag for
        /// all; an empty list does nothing and still returns Success.
        /// </summary>
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            for (int i = 0; i < Tiles.Count; i++)
            {
                WuxiaBattleManager.RemoveUnit(Tiles[i], IsDead);
            }

            return Status.Success;
        }

        public override string ToString()
        {
            string str = "移除格子 : ";

            for (int i = 0; i < Tiles.Count; i++)
            {
                str += Tiles[i] + ", ";
            }

            // Cuts the trailing ", " the loop leaves, e.g. tiles {3, 7} build "3, 7, " and end as
            // "3, 7" before the suffix is added.
            str = str.Substring(0, str.Length - 2);

            return str + " 上的部隊";
        }
        #endregion
    }


    [System.Serializable]
    [Description("等待動作/呼叫對話")]
    public class BattleResultTalk : BattleStepNode
    {
        [InputField("對話編號")]
        public string TalkID;


        #region 覆寫方法
        /// <summary>
        /// Returns Running because the talk plays over time; OnFinish is handed to OpenTalk as its
        /// callback so the flow continues when the talk ends.
        /// </summary>
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            WuxiaBattleManager.OpenTalk(TalkID, OnFinish);

            return Status.Running;
        }

        public override string ToString()
        {
            return "播放對話 : " + TalkID;
        }
        #endregion
    }

    [System.Serializable]
    [Description("等待動作/攝影機移動(鎖定部隊)")]
    public class BattleResultCameraMoveUnit : BattleStepNode
    {
        [InputField("鎖定部隊ID")]
        public string UnitId;


        [InputField("X軸向")]
        public float X;

        [InputField("攝影機距離(4-10)")]
        public float Distance;


        #region 覆寫方法
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            if (WuxiaBattleManager == null) return Status.Error;
            // Looks the unit up by id in the unit generator; a missing unit gives Error and the
            // camera is not moved.
            WuxiaUnit unit = WuxiaBattleManager.UnitGenerator[UnitId];

            if (unit == null)
            {
                return Status.Error;
            }
            // Success is returned right after the camera move starts, so a StepByStepNode goes on
            // to its next child without waiting; the OnFinish passed here only fires onFinish if
            // one was assigned.
            WuxiaBattleManager.CameraMove(unit.transform, X, Distance, OnFinish);

            return Status.Success;
        }

        /// <summary>
        /// Forwards completion to whoever set onFinish; with none set the null check makes this a
        /// no-op.
        /// </summary>
        public override void OnFinish()
        {
            onFinish?.Invoke();
        }

        public override string ToString()
        {
            return "攝影機  移動 目標部隊 : " + UnitId + " 旋轉 : " + X + " 距離 : " + Distance;
        }
        #endregion
    }

    [System.Serializable]
    [Description("等待動作/攝影機移動(鎖定格子)")]
    public class BattleResultCameraMoveCell : BattleStepNode
    {
        /// <summary>
        /// Holds the target cell number as text; it must parse as an integer or GetValue returns
        /// Error.
        /// </summary>
        [InputField("鎖定部隊ID")]
        public string CellNumber;


        [InputField("X軸向")]
        public float X;

        [InputField("攝影機距離(4-10)")]
        public float Distance;


        #region 覆寫方法
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            WuxiaCell cell = null;
            int number;
            if (int.TryParse(CellNumber, out number))
            {

                // The number is registered as an event cell before the cell lookup, so it is added
                // even when no cell is found and Error follows.
                WuxiaBattleManager.AddEventCell(number);
                cell = WuxiaBattleManager.GridGenerator.GetWuxiaCellByNumber(number);
            }
            else
            {
                return Status.Error;
            }

            if (cell == null)
            {
                return Status.Error;
            }

            WuxiaBattleManager.CameraMove(cell.transform, X, Distance, OnFinish);

            return Status.Success;
        }

        public override void OnFinish()
        {
            onFinish?.Invoke();
        }

        public override string ToString()
        {
            return "攝影機  移動 目標格子 : " + CellNumber + " 旋轉 : " + X + " 距離 : " + Distance;
        }
        #endregion
    }

    [System.Serializable]
    [Description("等待動作/設定部隊是否行動完畢")]
    public class BattleResultUnitIsEndAction : BattleStepNode
    {
        [InputField("部隊編號")]
        public string unitID;

        [InputField("行動完畢")]
        public bool IsEndAction;
        #region 覆寫方法
        /// <summary>
        /// Calls OnUnitEnd on the unit when IsEndAction is true and OnTurnStart when it is false; a
        /// missing unit gives Error, otherwise Success is returned at once.
        /// </summary>
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            WuxiaUnit unit = WuxiaBattleManager.UnitGenerator[unitID];
            if (unit == null)
            {
                return Status.Error;
            }
            if (IsEndAction)
            {
                unit.OnUnitEnd();
            } else
            {
                unit.OnTurnStart();
            }

            return Status.Success;
        }

        public override void OnFinish()
        {
            onFinish?.Invoke();
        }

        public override string ToString()
        {
            return "設定部隊 : " + unitID + " 行動完畢 : " + IsEndAction.ToString();
        }
        #endregion
    }

    [System.Serializable]
    [Description("等待動作/部隊會面")]
    public class BattleResultUnitToUnit : BattleStepNode
    {
        /// <summary>
        /// Both ids accept either a unit id or a "partyN" alias resolved in GetValue.
        /// </summary>
        [InputField("移動部隊編號")]
        public string move_id;
        [InputField("移動目標編號")]
        public string target_id;

        /// <summary>
        /// Set in GetValue and read again by OnFinish, so both units stay reachable after the walk
        /// ends; JsonIgnore keeps them out of saved data.
        /// </summary>
        [JsonIgnore]
        public WuxiaUnit mover_unit = null;
        [JsonIgnore]
        public WuxiaUnit target_unit = null;


        #region 覆寫方法
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            string moveId = move_id;
            string targetId = target_id;
            // Resolves a party alias: "party2" leaves "2", which becomes that member's id when the
            // party has more than 2 members; a bad number or out-of-range index only logs, and the
            // alias itself goes to the lookup.
            if (move_id.Contains("party"))
            {
                string partyNumber = move_id.Substring("party".Length,move_id.Length - "party".Length);

                int number = -1;
                Party party = Game.GameData.Party;
                if (int.TryParse(partyNumber,out number))
                {
                    if (number < party.Count)
                    {
                        moveId = party.GetPartyByIndex(number);
                    }
                    else
                    {
                        Logger.LogError($"沒有{number}號 隊友");
                    }
                }
                else
                {
                    Logger.LogError($"使用Part新增隊友戰鬥人員失敗 {moveId}");
                }
            }
            if (target_id.Contains("party"))
            {
                string partyNumber = target_id.Substring("party".Length, target_id.Length - "party".Length);
                int number = -1;
                Party party = Game.GameData.Party;
                if (int.TryParse(partyNumber, out number))
                {
                    if (number < party.Count)
                    {
                        targetId = party.GetPartyByIndex(number);
                    }
                    else
                    {
                        Logger.LogError($"沒有{number}號 隊友");
                    }
                }
                else
                {
                    Logger.LogError($"使用Part新增隊友戰鬥人員失敗 {targetId}");
                }
            }

            mover_unit = WuxiaBattleManager.UnitGenerator[moveId];

            target_unit = WuxiaBattleManager.UnitGenerator[targetId];

            // Failure rather than Error, so a PriorityNode parent moves on to its next child.
            if (mover_unit == null || target_unit == null)
            {
                return Status.Failure;
            }

            // The destination is a cell near the target found with distance argument 1; with none
            // free the node fails.
            WuxiaCell toCell = WuxiaBattleManager.GridGenerator.FindUnitNearCell(target_unit.Cell, 1);

            if (toCell == null)
            {
                return Status.Failure;
            }

            // The hex distance bounds the walkable set, e.g. a destination 4 cells away limits the
            // range search to 4 steps for the mover's faction, and the path is searched inside
            // that set.
            int range = HexCoord.Distance(toCell.Coord, mover_unit.Cell.Coord);

            List<WuxiaCell> cellRange = WuxiaBattleManager.GetCellRange(mover_unit.Cell.Coord, mover_unit.faction, range, true);
            List<WuxiaCell> Path = WuxiaBattleManager.GetWalkPath(mover_unit.Cell, toCell, cellRange);

            if (toCell != null && mover_unit != null)
            {
                // The camera follows the mover; Cell is set to the destination right after the
                // walk starts, so grid queries see the unit there before it arrives.
                Game.MainCamera.Target = mover_unit.transform;
                mover_unit.Move(toCell, Path, OnFinish);                
                mover_unit.Cell = toCell;
            }
            else
            {
                return Status.Failure;
            }

            // Running makes StepByStepNode wait for OnFinish.
            return Status.Running;
        }

        /// <summary>
        /// Runs when the walk ends: clears the mover's moving flag and origin cell, turns the two
        /// units to face each other horizontally, then signals onFinish.
        /// </summary>
        public override void OnFinish()
        {
            mover_unit.Actor.Move = false;
            mover_unit.OriginCell = null;
            mover_unit.transform.LookAtHorizontal(target_unit.transform.position);
            target_unit.transform.LookAtHorizontal(mover_unit.transform.position);
            onFinish?.Invoke();
        }

        public override string ToString()
        {
            return "部隊 : " + move_id + " 移動到部隊 : " + target_id + "旁邊";
        }
        #endregion
    }

    [System.Serializable]
    [Description("等待動作/部隊移動")]
    public class BattleResultMoveUnit : BattleStepNode
    {
        /// <summary>
        /// unitID and CellNumber are comma lists paired by index, e.g. "a,b" with "12,30" sends a
        /// to cell 12 and then b to cell 30. CellNumber needs at least as many entries as unitID,
        /// each an integer, since int.Parse throws otherwise.
        /// </summary>
        [InputField("部隊編號(可多筆)")]
        public string unitID;
        [InputField("移動目標(可多筆)")]
        public string CellNumber;

        /// <summary>
        /// Progress state for the chain of moves; JsonIgnore keeps it out of saved data and
        /// GetValue resets it on every run.
        /// </summary>
        [JsonIgnore]
        public int MoveIndex = 0;
        [JsonIgnore]
        public string[] Ids = null;
        [JsonIgnore]
        public string[] Cns = null;
        /// <summary>
        /// Shared between GetValue and the recursive move_unit calls; it becomes Success only once
        /// every pair has been handled.
        /// </summary>
        [JsonIgnore]
        public Status Status = Status.Running;
        [JsonIgnore]
        public WuxiaUnit currentUnit = null;
        #region 覆寫方法
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;


            Ids = unitID.Split(',');
            Cns = CellNumber.Split(',');
            MoveIndex = 0;
            currentUnit = null;
            Status = Status.Running;
            // If every unit is skipped, move_unit reaches the end within this call and Success is
            // returned; otherwise the first walk is under way and Running is returned.
            move_unit();
            return Status;
        }

        public override void OnFinish()
        {
            onFinish?.Invoke();
        }

        /// <summary>
        /// Handles one pair per call and is itself the completion callback of each walk, so the
        /// chain advances as each unit arrives; missing units or cells are skipped by recursing at
        /// once.
        /// </summary>
        private void move_unit()
        {
            if (MoveIndex >= Ids.Length)
            {
                // After the last pair the final mover's moving flag and origin cell are cleared,
                // and OnFinish runs before Status becomes Success.
                if(currentUnit != null)
                {
                    currentUnit.Actor.Move = false;
                    currentUnit.OriginCell = null;
                }
                OnFinish();
                Status = Status.Success;
            }
            else
            {
                string id = Ids[MoveIndex];
                int cellnumber = int.Parse(Cns[MoveIndex]);

                if (id.Contains("party"))
                {
                    string partyNumber = id.Substring("party".Length, id.Length - "party".Length);

                    int number = -1;
                    Party party = Game.GameData.Party;
                    if (int.TryParse(partyNumber, out number))
                    {
                        if (number < party.Count)
                        {
                            id = party.GetPartyByIndex(number);
                        }
                        else
                        {
                            Logger.LogError($"沒有{number}號 隊友");
                        }
                    }
                    else
                    {
                        Logger.LogError($"使用Part新增隊友戰鬥人員失敗 {id}");
                    }
                }

                // Clears the previous mover's moving flag and origin cell before the next unit
                // starts.
                if(currentUnit != null)
                {
                    currentUnit.Actor.Move = false;
                    currentUnit.OriginCell = null;
                }

                WuxiaUnit unit = WuxiaBattleManager.UnitGenerator[id];
                currentUnit = unit;

                // A missing unit is logged and skipped; a missing cell below is skipped without a
                // log.
                if (unit == null)
                {
                    MoveIndex++;
                    Logger.LogError($"找不到部隊或死亡 編號 : {id} 跳過移動");
                    move_unit();
                    return;
                }

                WuxiaCell toCell = WuxiaBattleManager.GridGenerator[cellnumber];

                if (toCell == null)
                {
                    MoveIndex++;
                    move_unit();
                    return;
                }

                int range = HexCoord.Distance(toCell.Coord, unit.Cell.Coord);

                // The path is searched over every cell on the grid rather than a range around the
                // unit.
                List<WuxiaCell> allCell = WuxiaBattleManager.GetAllCell();
                List<WuxiaCell> Path = WuxiaBattleManager.GetWalkPath(unit.Cell, toCell, allCell);

                if (toCell != null && unit != null)
                {
                    Game.MainCamera.Target = unit.transform;
                    unit.Move(toCell, Path, move_unit);
                    unit.Cell = toCell;
                }

                // The index advances after the walk starts, so when the walk's callback re-enters
                // move_unit it reads the next pair.
                MoveIndex++;
            }
        }

        public override string ToString()
        {
            return "部隊 : " + unitID + " 移動 : " + CellNumber;
        }
        #endregion
    }

    [Description("動作/設定技能按鈕開關")]
    public class SetIsShowSkill : BattleActionNode
    {
        [InputField("開關(打勾開)", true)]
        public bool IsOpen;


        #region 覆寫方法
        /// <summary>
        /// Writes IsOpen into the manager's skill-button flag and succeeds.
        /// </summary>
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;


            WuxiaBattleManager.IsShowSkill = IsOpen;
            return Status.Success;
        }

        public override string ToString()
        {
            return $"設定技能按鈕開關 : {IsOpen}";
        }
        #endregion
    }

    [Description("動作/設定特技按鈕開關")]
    public class SetIsShowSpecial : BattleActionNode
    {
        [InputField("開關(打勾開)", true)]
        public bool IsOpen;


        #region 覆寫方法
        /// <summary>
        /// Writes IsOpen into the manager's special-button flag and succeeds.
        /// </summary>
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;


            WuxiaBattleManager.IsShowSpecial = IsOpen;
            return Status.Success;
        }

        public override string ToString()
        {
            return $"設定特技按鈕開關 : {IsOpen}";
        }
        #endregion
    }

    [Description("動作/設定部隊裝備按鈕開關")]
    public class SetUnitCanEquip : BattleActionNode
    {
        [InputField("部隊編號")]
        public string unitID;

        [InputField("開關(打勾開)", true)]
        public bool IsOpen;


        #region 覆寫方法
        /// <summary>
        /// Sets CanEquip on every unit GetUnitsById returns for the id. Unlike the other nodes
        /// here, a bad or out-of-range party index returns Error instead of falling back to the raw
        /// alias.
        /// </summary>
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            string targetUnitId = unitID;
            if (unitID.Contains("party"))
            {
                string partyNumber = unitID.Substring("party".Length, unitID.Length - "party".Length);

                int number = -1;
                Party party = Game.GameData.Party;
                if (int.TryParse(partyNumber, out number))
                {
                    if (number < party.Count)
                    {
                        targetUnitId = party.GetPartyByIndex(number);
                    }
                    else
                    {
                        Logger.LogError($"沒有{number}號 隊友");
                        return Status.Error;
                    }
                }
                else
                {
                    Logger.LogError($"調整隊友戰鬥人員血量失敗 {unitID}");
                    return Status.Error;
                }
            }

            List<WuxiaUnit> wuxiaUnit = WuxiaBattleManager.GetUnitsById(targetUnitId);
            // A null result gives Error; an empty list succeeds without changing anything.
            if (wuxiaUnit == null) return Status.Error;
            for(int i = 0;i < wuxiaUnit.Count; i++)
            {
                wuxiaUnit[i].CanEquip = IsOpen;
            }

            return Status.Success;
        }

        public override string ToString()
        {
            return $"設定道具按鈕開關 : {IsOpen}";
        }
        #endregion
    }

    [Description("動作/設定道具按鈕開關")]
    public class SetIsShowItem : BattleActionNode
    {
        [InputField("開關(打勾開)", true)]
        public bool IsOpen;


        #region 覆寫方法
        /// <summary>
        /// Writes IsOpen into the manager's item-button flag and succeeds.
        /// </summary>
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            WuxiaBattleManager.IsShowItem = IsOpen;
            return Status.Success;
        }

        public override string ToString()
        {
            return $"設定道具按鈕開關 : {IsOpen}";
        }
        #endregion
    }
    
    [Description("動作/直接結束戰鬥")]
    public class EndBattleAction : BattleActionNode
    {
        [InputField("播放的movieid")]
        public string MovieId;


        #region 覆寫方法
        /// <summary>
        /// Ends the battle through the battle state machine and does not check for a manager.
        /// </summary>
        public override Status GetValue()
        {

            FSM.Battle.EndBattleEventArgs args = new FSM.Battle.EndBattleEventArgs() { MovieId = MovieId};
            // OnEvent is cleared before ENDBATTLE is sent, with MovieId carried in the event args.
            Game.BattleStateMachine.OnEvent = false;
            Game.BattleStateMachine.SendEvent("ENDBATTLE", args);
            return Status.Success;
        }

        public override string ToString()
        {
            return $"直接結束戰鬥，播放 : {MovieId}";
        }
        #endregion
    }

    [System.Serializable]
    [Description("動作/轉換陣營")]
    public class BattlChanageFaction : BattleActionNode
    {
        [InputField("轉換陣營")]
        public Faction faction;

        [InputField("unit編號")]
        public string unitId;


        #region 覆寫方法

        
        
        /// <summary>
        /// Moves the unit with unitId into the chosen faction through the manager; GetTestValue
        /// does the same against a manager passed in, without the null check.
        /// </summary>
        public override Status GetValue() 
        {
            if (WuxiaBattleManager == null) return Status.Error;
            WuxiaBattleManager.UnitChnageFaction(unitId, faction);
            return Status.Success;
        }

        public void GetTestValue(WuxiaBattleManager manager)
        {
            manager.UnitChnageFaction(unitId, faction);
        }
        public override string ToString()
        {
            string toString = "";
            // Faction values other than the three listed give an empty label.
            switch (faction)
            {
                case Faction.Player:
                    toString += $"{unitId}  轉換 玩家陣營 ";
                    break;
                case Faction.Enemy:
                    toString += $"{unitId}  敵方AI陣營  ";
                    break;
                case Faction.Teamofplayer:
                    toString += $"{unitId}  玩家AI陣營  ";
                    break;
            }
            return toString;
        }
        #endregion

    }

    [System.Serializable]
    [Description("動作/新增事件點")]
    public class BattleResultEventPoint : BattleActionNode
    {
        [InputField("事件點編號(用 ','隔開 )")]
        public string tileNumbers;

        #region 覆寫方法
        /// <summary>
        /// Splits on commas and adds each entry that parses as an integer as an event cell,
        /// skipping the rest without notice, e.g. "3, x,12" adds 3 and 12 since int.TryParse
        /// accepts surrounding spaces. GetTestValue repeats this for a given manager.
        /// </summary>
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            string[] tiles = tileNumbers.Split(',');

            for (int i = 0; i < tiles.Length; i++)
            {
                int number;
                if (int.TryParse(tiles[i], out number))
                    WuxiaBattleManager.AddEventCell(number);
            }

            return Status.Success;
        }

        public void GetTestValue(WuxiaBattleManager manager)
        {
            string[] tiles = tileNumbers.Split(',');

            for (int i = 0; i < tiles.Length; i++)
            {
                int number;
                if (int.TryParse(tiles[i], out number))
                    manager.AddEventCell(number);
            }
        }

        public override string ToString()
        {
            return "新增事件點編號 " + tileNumbers;
        }
        #endregion

    }

    [System.Serializable]
    [Description("動作/刪除事件點")]
    public class BattleResultRemoveEventPoint : BattleActionNode
    {
        [InputField("事件點編號(用 ','隔開 )")]
        public string tileNumbers;

        #region 覆寫方法
        /// <summary>
        /// Same comma parsing as adding event points, but each valid number is removed from the
        /// event cells.
        /// </summary>
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            string[] tiles = tileNumbers.Split(',');

            for (int i = 0; i < tiles.Length; i++)
            {
                int number;
                if (int.TryParse(tiles[i], out number))
                    WuxiaBattleManager.RemoveEventCell(number);
            }

            return Status.Success;
        }

        public void GetTestValue(WuxiaBattleManager manager)
        {
            string[] tiles = tileNumbers.Split(',');

            for (int i = 0; i < tiles.Length; i++)
            {
                int number;
                if (int.TryParse(tiles[i], out number))
                    manager.RemoveEventCell(number);
            }
        }

        public override string ToString()
        {
            return "刪除事件點編號 " + tileNumbers;
        }
        #endregion

    }

    [System.Serializable]
    [Description("動作/新增逃出點")]
    public class BattleResultExitPoint : BattleActionNode
    {
        [InputField("逃出點編號(用 ','隔開 )")]
        public string tileNumbers;

        #region 覆寫方法
        /// <summary>
        /// Same comma parsing; each valid number is added as an exit cell and invalid entries are
        /// ignored.
        /// </summary>
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            string[] tiles = tileNumbers.Split(',');

            for (int i = 0; i < tiles.Length; i++)
            {
                int number;
                if (int.TryParse(tiles[i], out number))
                    WuxiaBattleManager.AddExitCell(number);
            }

            return Status.Success;
        }

        public void GetTestValue(WuxiaBattleManager manager)
        {
            string[] tiles = tileNumbers.Split(',');

            for (int i = 0; i < tiles.Length; i++)
            {
                int number;
                if (int.TryParse(tiles[i], out number))
                    manager.AddExitCell(number);
            }
        }

        public override string ToString()
        {
            return "新增逃脫編號 " + tileNumbers;
        }
        #endregion
    }

    [System.Serializable]
    [Description("動作/刪除逃出點")]
    public class BattleResultRemoveExitPoint : BattleActionNode
    {
        [InputField("逃出點編號(用 ','隔開 )")]
        public string tileNumbers;

        #region 覆寫方法
        /// <summary>
        /// Same comma parsing; each valid number is removed from the exit cells.
        /// </summary>
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            string[] tiles = tileNumbers.Split(',');

            for (int i = 0; i < tiles.Length; i++)
            {
                int number;
                if (int.TryParse(tiles[i], out number))
                    WuxiaBattleManager.RemoveExitCell(number);
            }

            return Status.Success;
        }

        public void GetTestValue(WuxiaBattleManager manager)
        {
            string[] tiles = tileNumbers.Split(',');

            for (int i = 0; i < tiles.Length; i++)
            {
                int number;
                if (int.TryParse(tiles[i], out number))
                    manager.RemoveExitCell(number);
            }
        }

        public override string ToString()
        {
            return "刪除逃脫編號 " + tileNumbers;
        }
        #endregion
    }


   

    #region 勝利條件

    [System.Serializable]
    [Description("動作/修改勝利條件說明")]
    public class BattleResultChangeWinTip : BattleActionNode
    {
        [InputField("勝利條件說明")]
        public string WinTip;


        #region 覆寫方法
        /// <summary>
        /// Replaces the win-condition text through SetWinTip; GetTestValue does the same on a
        /// manager passed in.
        /// </summary>
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            WuxiaBattleManager.SetWinTip(WinTip);
            return Status.Success;
        }

        public void GetTestValue(WuxiaBattleManager manager)
        {
            manager.SetWinTip(WinTip);
        }

        public override string ToString()
        {
            return "修改勝利條件說明 : " + WinTip;
        }
        #endregion


    }

    [System.Serializable]
    [Description("動作/修改失敗條件說明")]
    public class BattleResultChangeLoseTip : BattleActionNode
    {
        [InputField("失敗條件說明")]
        public string LoseTip;


        #region 覆寫方法
        /// <summary>
        /// Replaces the lose-condition text through SetLoseTip; GetTestValue does the same on a
        /// manager passed in.
        /// </summary>
        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            WuxiaBattleManager.SetLoseTip(LoseTip);
            return Status.Success;
        }

        public void GetTestValue(WuxiaBattleManager manager)
        {
            manager.SetLoseTip(LoseTip);
        }

        public override string ToString()
        {
            return "修改失敗條件說明 : " + LoseTip;
        }
        #endregion


    }


    /// <summary>
    /// Shared base for the win-condition nodes: WinLoseID is the key each subclass passes to
    /// AddWinNode.
    /// </summary>
    [System.Serializable]
    public abstract class BattleResultWinLose : BattleActionNode
    {
        [InputField("條件編號")]
        public string WinLoseID;
    }


    [System.Serializable]
    [Description("動作/增加勝利條件/陣營全滅")]
    public class BattleResultWinFaction : BattleResultWinLose
    {
        [InputField("選擇陣營")]
        public Faction Faction;




        /// <summary>
        /// 這自身節點對應的資料處理
        /// </summary>
        #region 覆寫方法


        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            // The faction is passed as its integer enum value in text, e.g. a faction whose value
            // is 1 goes in as "1"; the last argument stays empty as in every win node here.
            int faction = (int)Faction;
            WuxiaBattleManager.BattleWinLose.AddWinNode(WinLoseID, WinLoseOption.FactionDefeat, faction.ToString(), "");
            return Status.Success;
        }

        public override string ToString()
        {
            switch (Faction)
            {
                case Faction.Player:
                    return "玩家陣營全滅勝利";
                case Faction.Enemy:
                    return "敵方AI陣營全滅勝利";
                case Faction.Teamofplayer:
                    return "玩家AI陣營全滅勝利";
                default:
                    return "";
            }
        }
        #endregion
    }

    [System.Serializable]
    [Description("動作/增加勝利條件/到達回合數")]
    public class BattleResultWinTurn : BattleResultWinLose
    {
        [InputField("第幾回合")]
        public int Turn;



        /// <summary>
        /// 這自身節點對應的資料處理
        /// </summary>
        #region 覆寫方法


        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            // The turn number is passed as text, e.g. 10 goes in as "10".
            WuxiaBattleManager.BattleWinLose.AddWinNode(WinLoseID, WinLoseOption.Turn, Turn.ToString(), "");
            return Status.Success;
        }

        public override string ToString()
        {
            return "到達 : " + Turn + "回合數勝利";
        }
        #endregion
    }

    [System.Serializable]
    [Description("動作/增加勝利條件/目標死亡")]
    public class BattleResultWinTargetDestroy : BattleResultWinLose
    {
        [InputField("目標ID")]
        public string TargetID;




        /// <summary>
        /// 這自身節點對應的資料處理
        /// </summary>
        #region 覆寫方法


        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            // TargetID is passed unchanged as the condition parameter under the TargetDestroy
            // option.
            WuxiaBattleManager.BattleWinLose.AddWinNode(WinLoseID, WinLoseOption.TargetDestroy, TargetID, "");
            return Status.Success;

        }

        public override string ToString()
        {
            return "目標 : " + TargetID + "死亡勝利";
        }
        #endregion
    }

    [System.Serializable]
    [Description("動作/增加勝利條件/角色到達目標點")]
    public class BattleResultWinCharacterExit : BattleResultWinLose
    {
        [InputField("目標ID")]
        public string TargetID;




        /// <summary>
        /// 這自身節點對應的資料處理
        /// </summary>
        #region 覆寫方法


        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;


            // Registers a CharacterExit condition under WinLoseID with TargetID as its parameter.
            WuxiaBattleManager.BattleWinLose.AddWinNode(WinLoseID, WinLoseOption.CharacterExit, TargetID, "");
            return Status.Success;

        }

        public override string ToString()
        {
            return "目標 : " + TargetID + "到達目標點勝利";
        }
        #endregion
    }

    [System.Serializable]
    [Description("動作/增加勝利條件/陣營到達目標點")]
    public class BattleResultWinFactionExit : BattleResultWinLose
    {
        [InputField("選擇陣營")]
        public Faction Faction;




        /// <summary>
        /// 這自身節點對應的資料處理
        /// </summary>
        #region 覆寫方法


        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            // Same integer-to-text conversion of the faction as the faction-defeat node, under the
            // FactionExit option.
            int faction = (int)Faction;
            WuxiaBattleManager.BattleWinLose.AddWinNode(WinLoseID, WinLoseOption.FactionExit, faction.ToString(), "");
            return Status.Success;
        }

        public override string ToString()
        {
            switch (Faction)
            {
                case Faction.Player:
                    return "玩家陣營到達目標點勝利";
                case Faction.Enemy:
                    return "敵方AI陣營到達目標點勝利";
                case Faction.Teamofplayer:
                    return "玩家AI陣營到達目標點勝利";
                default:
                    return "";
            }
        }
        #endregion
    }

    [System.Serializable]
    [Description("動作/增加勝利條件/直接獲勝")]
    public class BattleResultWin : BattleResultWinLose
    {


        /// <summary>
        /// 這自身節點對應的資料處理
        /// </summary>
        #region 覆寫方法


        public override Status GetValue()
        {
            if (WuxiaBattleManager == null) return Status.Error;

            // Registers a condition with option None and empty parameters.
            WuxiaBattleManager.BattleWinLose.AddWinNode(WinLoseID, WinLoseOption.None, "", "");
            return Status.Success;
        }

        public override string ToString()
        {
            return "直接獲勝";
        }
        #endregion
    }


    #endregion

    #endregion
}
