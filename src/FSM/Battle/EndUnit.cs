/*
 * Ends one unit's action in the battle state machine. On entry it records and fires the EndUnit
 * timing, closes the menus, and then either ends the selected unit's turn or starts it again when
 * its InfiniteAction value is positive. Unless a battle event has taken over, OnUnitEnd then waits
 * for any delay, checks win or lose, and sends ENDTURN or FINISHED. CheckIsEndTurn decides whether
 * the faction's turn is over.
 */
using UnityEngine;
using Fenratro.Battle;
using Fenratro.Data;

namespace Fenratro.FSM.Battle
{
	public class EndUnit : BattleState
	{
		protected override void OnEnable()
		{
			base.OnEnable();

			// fsm.Time is set first so that OnEvent.OnEventFinish can send ENDUNIT and re-enter
			// this state after the event.
			fsm.Time = BattleEventToggleTime.EndUnit;
			fsm.OnBattleEvent(BattleEventToggleTime.EndUnit);

			fsm.UI.CloseMenu();
			fsm.UI.CloseUnitInfo();
			
			
			if (SelectedUnit != null)
			{
				// A positive InfiniteAction value gives the unit another action instead of ending
				// it.
				if (SelectedUnit[BattleLiberatedState.InfiniteAction] <= 0)
				{
					SelectedUnit?.OnUnitEnd();
					SelectedUnit?.OnTurnEnd();
                    SelectedUnit.OnBufferEvent(BufferTiming.EndUnit);
                }
				else
                {
					SelectedUnit?.OnTurnStart();
                }
			}

			// While an event runs, progression stops here and resumes when the event finishes.
			if (fsm.OnEvent) return;
			OnUnitEnd();
		}

		public async void OnUnitEnd()
		{
			if (fsm.eventArgs is EndUnitEventArgs eventArg)
			{
				await eventArg.AwaitTime;
			}

			fsm.WinLose.CheckWinLose(BattleEventToggleTime.EndTurn);
			if (fsm.WinLose.Type != WinLoseType.None)
			{
				SendEvent("ENDTURN");
				return;
			}

			if (CheckIsEndTurn())
			{
				SendEvent("ENDTURN");
				SelectedUnit = null;
			}
			else
			{
				if (SelectedUnit == null)
					FirstUnitSelect();

				if (SelectedUnit.IsEndUnit)
                {
					SelectedUnit = FindNext(false);
                }

				SendEvent("FINISHED");
			}
		}

		public bool CheckIsEndTurn()
		{
			// Stays true when the faction has no units, so the turn ends.
			bool result = true;

			for (int i = 0; i < fsm.WuxiaUnits.Count; ++i)
			{
				if (fsm.WuxiaUnits[i].faction == fsm.CurrentFaction)
				{
					if (fsm.WuxiaUnits[i].IsEndUnit == false)
					{
						result = false;
						break;
					}
				}
			}

			return result;
		}
	}
}
