/*
 * Moves the selected unit along its stored walk path. It marks the path, points the camera at the
 * unit, and starts the move. When the move ends it raises EndMove, then sends FINISHED, or
 * ENDBATTLE if the move decided the result.
 */
using UnityEngine;
using Fenratro.Battle;
using Fenratro.Data;

namespace Fenratro.FSM.Battle
{
	public class UnitMove : BattleState
	{
		public override void OnCellDeselected(WuxiaCell cell)
		{			
			// Path cells keep their WalkPath mark, so hover highlighting and unmarking apply only
			// to cells off the path.
			if (SelectedUnitWalkPath.Contains(cell))
				return;

			cell.UnMark();
		}

		public override void OnCellSelected(WuxiaCell cell)
		{
			if (SelectedUnitWalkPath.Contains(cell))
				return;

			cell.Mark(CellMarkType.Highlighted);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			MarkCells(SelectedUnitWalkPath, CellMarkType.WalkPath);
			SelectedUnit.OnMoveEnd += OnUnitMoveEnd;
			// The path must be non-empty. Its first cell is passed as the start along with the
			// full path.
			WuxiaCell first = SelectedUnitWalkPath[0];
			BattleCamera.Target = SelectedUnit.transform;
			SelectedUnit.Move(first, SelectedUnitWalkPath);
		}

		private void OnUnitMoveEnd()
		{
			// Unsubscribed first, so a later move does not call this handler again.
			SelectedUnit.OnMoveEnd -= OnUnitMoveEnd;
			fsm.OnBattleEvent(BattleEventToggleTime.EndMove);
			if (fsm.WinLose.Type == WinLoseType.None)
			{
				SendEvent(GameStateMachine.FINISHED);	// 移動結束進入選擇攻擊前回復狀態
			}
			else
			{
				SendEvent("ENDBATTLE");	// 移動中有隱藏事件導致戰鬥結算
			}
		}
	}
}
