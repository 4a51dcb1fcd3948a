/*
 * The selected unit's turn menu, between WaitInput and its actions: the unit menu opens with the
 * unit's skills and its walk range is marked until it has moved. A click in the range walks there
 * (SelectedUnitWalkPath, MOVE), a skill of the menu shows its range (ABILITYRANGE), rest ends the
 * unit (ENDUNIT), and cancel undoes the walk or gives the cursor back (CANAEL).
 */
using System.Collections.Generic;
using Fenratro.Battle;
using Fenratro.Controller;
using Fenratro.Data;
using UnityEngine.EventSystems;

namespace Fenratro.FSM.Battle
{
	public class UnitMenu : InputState
	{
		private List<WuxiaCell> walkRange = new List<WuxiaCell>();

		protected override void OnEnable()
		{
			base.OnEnable();
			fsm.UI.UpdateMenu(SelectedUnit, Manager.IsShowSkill, Manager.IsShowSpecial, Manager.IsShowItem);
			fsm.UI.unit_menu.SkillClick = OnSkillClick;
			fsm.UI.unit_menu.RestClick = OnRestClick;
			ShowWalkRange();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			UnMarkCells(walkRange);
			walkRange.Clear();
			fsm.UI.unit_menu.SkillClick = null;
			fsm.UI.unit_menu.RestClick = null;
		}

		private void ShowWalkRange()
		{
			UnMarkCells(walkRange);
			walkRange.Clear();
			if (SelectedUnit.IsMoved || SelectedUnit.Number_Of_Movements <= 0)
				return;
			walkRange = Manager.GetCellRange(SelectedUnit.Coord, SelectedUnit.faction, SelectedUnit.Number_Of_Movements);
			MarkCells(walkRange, CellMarkType.WalkRange);
		}

		private void OnSkillClick(SkillData skill)
		{
			SendEvent(BattleStateMachine.ABILITYRANGE, new UnitAbilityRangeEventArgs { selectedUnit = SelectedUnit, skill = skill });
		}

		private void OnRestClick()
		{
			SelectedUnit.ReCover();
			SendEvent(BattleStateMachine.ENDUNIT);
		}

		public override void OnKeyDown(Key key)
		{
			base.OnKeyDown(key);
			switch (key)
			{
				case Key.Submit:
					OnCellClicked(SelectedCell, PointerEventData.InputButton.Left);
					break;
				case Key.Cancel:
					OnCellClicked(SelectedCell, PointerEventData.InputButton.Right);
					break;
			}
		}

		public override void OnCellClicked(WuxiaCell cell, PointerEventData.InputButton btn)
		{
			if (btn == PointerEventData.InputButton.Right)
			{
				if (fsm.UI.CheckUnitMenu())
					return;
				if (SelectedUnit.IsMoved)
				{
					SelectedUnit.BackToOriginCell();
					ShowWalkRange();
					return;
				}
				fsm.UI.CloseMenu();
				SelectedUnit = null;
				SendEvent(BattleStateMachine.CANAEL);
			}
			else if (cell != null && cell.Unit == null && walkRange.Contains(cell))
			{
				SelectedUnitWalkPath = Manager.GetWalkPath(SelectedUnit.Cell, cell, walkRange, SelectedUnit.faction);
				SendEvent(BattleStateMachine.MOVE);
			}
		}
	}
}
