/*
 * Base state for the battle state machine that turns player input into cursor moves and unit
 * selection on a grid where each cell has six neighbor directions. While enabled it pushes itself
 * onto the input stack, and it pops itself when disabled. Selection data lives on the shared
 * BattleStateMachine reached through fsm: the selected unit, the selected cell and the walk path.
 * This lets every derived state see the same selection. Derived states override the virtual input
 * and cell callbacks. OnMove converts a stick direction, taken relative to the camera, into a
 * neighbor index and asks the machine to select that cell.
 */
using System.Collections.Generic;
using System.Linq;
using Fenratro.Battle;
using Fenratro.Controller;
using Fenratro.Flow;
using Fenratro.Components;
using UnityEngine.EventSystems;
using UnityEngine;

namespace Fenratro.FSM.Battle
{
    public class BattleState : GameState<BattleStateMachine>, Fenratro.Controller.IControllable
    {
        /// <summary>
        /// Seconds since the cursor last moved. Update adds to it each frame, and OnMove resets it.
        /// </summary>
        private float timer = 0;

        public BattleStateMachine battleStateMachine;

        internal InputManager Input { get { return Game.Input; } }
        protected WuxiaUnit SelectedUnit
        {
            get { return fsm.NowSelectedUnit; }
            set { fsm.NowSelectedUnit = value; }
        }
        protected IEnumerable<WuxiaUnit> ThisTurnUnits
        {
            get
            {
                // This is rebuilt on every access by filtering the machine's unit list for the
                // current faction. FindNext therefore filters twice.
                return fsm.WuxiaUnits.FindAll(u => u.faction.Equals(fsm.CurrentFaction));
            }
        }
        protected WuxiaBattleManager Manager { get { return fsm.BattleManager; } }
        protected WuxiaBattleGrid Grid { get { return fsm.BattleManager.GridGenerator; } }
        protected WuxiaBattleUnit Unit { get { return fsm.BattleManager.UnitGenerator; } }
        protected WuxiaBattleCursor BattleCursor { get { return fsm.BattleManager.BattleCursor; } }

        [SerializeField]
        public GameCamera BattleCamera
        {
            get { return Game.MainCamera; }
        }

        public BattleState CurrentState
        {
            get { return fsm.enabledState as BattleState; }
        }
        public WuxiaCell SelectedCell { get { return fsm.SelectedCell; } }
        public List<WuxiaCell> SelectedUnitWalkPath {
            get { return fsm.SelectedUnitWalkPath; }
            set { fsm.SelectedUnitWalkPath = value; }
        }

        /// <summary>
        /// The state is pushed on enable and popped on disable, so the input stack follows which
        /// state is enabled. The two calls must stay paired.
        /// </summary>
        protected override void OnEnable()
        {
            Game.Input.Push(this);
        }

        protected override void OnDisable()
        {
            Game.Input.Pop(this);
        }

        /// <summary>
        /// 更新
        /// </summary>
        void Update() {
            timer += Time.deltaTime;
        }

        /// <summary>
        /// Maps a 2D input direction to one of six neighbor indices. The input is negated and
        /// rotated to the camera's flattened forward. Its signed angle around up is then measured
        /// against the grid's forward and bucketed into 60-degree sectors. Example: an angle of 0
        /// gives floor 0, plus 1 is 1, and the flip below turns that into 4.
        /// </summary>
        public virtual void OnMove(Vector2 diretion)
        {
            // 取得反方向
            diretion = -diretion;
            // 建立四元數做計算
            Quaternion Rotation = Quaternion.FromToRotation(Vector3.forward, Vector3.ProjectOnPlane(Camera.main.transform.forward, Vector3.up));
            // 取得該向量與網格前方向量的角度
            float angle = Vector3.SignedAngle(fsm.BattleManager.GridGenerator.transform.forward, Rotation * new Vector3(diretion.x, 0, diretion.y), Vector3.up);
            // 進行角度數的轉換
            int dir = (Mathf.FloorToInt(angle / 60) + 1) % 6;
            // C# remainder keeps the sign of the dividend, so negative angles give -1 to -5 here,
            // and adding 6 brings them into 0 to 5. Example: an angle of -150 gives floor -3, plus
            // 1 is -2, so dir becomes 4 and then flips to 1.
            if (dir < 0)
            {
                dir += 6;
            }
            // 因為邏輯上有些許不同, 這邊進行翻轉
            dir = 5 - dir;
            // The search starts from the selected cell, or from the selected unit's cell when no
            // cell is selected. If both are null, the resulting exception is caught and logged.
            try {
                WuxiaCell cell = fsm.SelectedCell ?? fsm.NowSelectedUnit.Cell;
                WuxiaCell dirCell = fsm.BattleManager.GridGenerator.GetNeighborByDir(cell, dir);
                // When there is no neighbor in that direction, the cursor stays put and the timer
                // keeps running.
                if (dirCell != null)
                {
                    fsm.OnCursorSelected(dirCell);
                    timer = 0;
                }
            } catch(System.Exception e)
            {
                Logger.LogError(e);
            }
        }

        public virtual void OnCellDeselected(WuxiaCell cell)
        {
            cell.UnMark();
        }

        /// <summary>
        /// Highlights the cell and moves the battle cursor onto it. OnCellDeselected removes only
        /// the mark, not the cursor.
        /// </summary>
        public virtual void OnCellSelected(WuxiaCell cell)
        {
            cell.Mark(CellMarkType.Highlighted);
            BattleCursor.SetPosition(cell.transform.position);
        }

        public virtual void OnCellClicked(WuxiaCell cell, PointerEventData.InputButton btn)
        {

        }

        /// <summary>
        /// Unmarks the old unit's cell before moving the selection, then highlights the new unit's
        /// cell and points the camera at it. If no unit can act, SelectedUnit becomes null and
        /// nothing is highlighted.
        /// </summary>
        protected virtual void ChangeUnit(bool isReverse = false)
        {
            if (SelectedUnit != null)
            {
                SelectedUnit.Cell.UnMark();
            }
            SelectedUnit = FindNext(isReverse);
            if (SelectedUnit)
            {
                SelectedUnit.Cell.Mark(CellMarkType.Highlighted);
                BattleCamera.Target = SelectedUnit.transform;
            }
        }

        /// <summary>
        /// Cycles through units of the current faction that have not ended their turn. If the
        /// selection is not in that list, FindIndex gives -1. Moving forward then lands on index 0,
        /// and moving in reverse gives -2, which wraps to the second-to-last unit.
        /// </summary>
        protected WuxiaUnit FindNext(bool isReverse)
        {
            if (ThisTurnUnits == null)
                return null;

            // 過濾掉已行動的
            List<WuxiaUnit> units = new List<WuxiaUnit>(ThisTurnUnits.Where(x => !x.IsEndUnit));

            if (units.Count == 0)
            {
                // 沒有人物可以操作
                return null;
            }

            int index = units.FindIndex(x => x == SelectedUnit);

            index += isReverse ? -1 : 1;
            index %= units.Count;
            // Example with 3 units, index 0, reverse: -1 % 3 is -1 in C#, so adding 3 gives 2, the
            // last unit.
            index = index >= 0 ? index : index + units.Count; // for signed modulo xD

            return units[index];
        }

        /// <summary>
        /// Marks every cell except the one equal to exception. A null list does nothing.
        /// </summary>
        protected void MarkCells(List<WuxiaCell> cells, CellMarkType type, WuxiaCell exception = null)
        {
            if (cells == null)
                return;

            for (int i = 0; i < cells.Count; i++)
            {
                if (cells[i] == exception)
                    continue;
                cells[i].Mark(type);
            }
        }

        protected void UnMarkCells(List<WuxiaCell> cells)
        {
            if (cells == null)
                return;
            
            for (int i = 0; i < cells.Count; i++)
            {
                cells[i].UnMark();
            }
        }

        /// <summary>
        /// Selects the first unit that has not ended its turn and moves the camera and cursor to
        /// it. Unlike ChangeUnit, it neither unmarks an old cell nor highlights the new one.
        /// </summary>
        protected void FirstUnitSelect()
        {
            if (ThisTurnUnits == null)
                return;

            // 過濾掉已行動的
            List<WuxiaUnit> units = new List<WuxiaUnit>(ThisTurnUnits.Where(x => !x.IsEndUnit));
            
            if (units.Count > 0)
            {
                SelectedUnit = units.First();
                BattleCamera.Target = SelectedUnit.transform;
                WuxiaCell cell = SelectedUnit.Cell;
                Manager.BattleCursor.SetPosition(cell.transform.position);
            }
        }

        /// <summary>
        /// These input callbacks do nothing by default, and derived states override the ones they
        /// need.
        /// </summary>
        public virtual void OnKeyUp(Key key) { }
        public virtual void OnKeyDown(Key key) { }
        public virtual void OnKeyHeld(Key key) { }
        public virtual void OnRightAxisMove(Vector2 axis) { }
        public virtual void OnLeftAxisMove(Vector2 axis) { }
        public virtual void OnDPadAxisMove(Vector2 axis) { }
        public virtual void OnThirdAxisMove(float axis) { }
    }
}
