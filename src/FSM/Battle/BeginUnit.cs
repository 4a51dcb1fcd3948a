/*
 * Gives the player the next unit of the turn that has not acted (the first one when none is
 * selected), runs its BeginUnit buffers and the BeginUnit events, then waits for input
 * (FINISHED). Coming back after those events (fsm.Time already BeginUnit) it only goes on.
 */
using Fenratro.Data;

namespace Fenratro.FSM.Battle
{
	public class BeginUnit : BattleState
	{
		protected override void OnEnable()
		{
			base.OnEnable();

			if (fsm.Time != BattleEventToggleTime.BeginUnit)
			{
				fsm.Time = BattleEventToggleTime.BeginUnit;
				if (SelectedUnit == null || SelectedUnit.IsEndUnit)
					FirstUnitSelect();
				SelectedUnit?.OnBufferEvent(BufferTiming.BeginUnit);
				fsm.OnBattleEvent(BattleEventToggleTime.BeginUnit);
				if (fsm.OnEvent) return;
			}

			SendEvent("FINISHED");
		}
	}
}
