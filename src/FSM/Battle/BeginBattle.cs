/*
 * Runs the battle's BeginBattle events, then opens the first turn (BEGINTURN). Coming back to
 * this state after those events (fsm.Time already BeginBattle) it only goes on.
 */
using Fenratro.Data;

namespace Fenratro.FSM.Battle
{
	public class BeginBattle : BattleState
	{
		protected override void OnEnable()
		{
			base.OnEnable();

			if (fsm.Time != BattleEventToggleTime.BeginBattle)
			{
				fsm.Time = BattleEventToggleTime.BeginBattle;
				fsm.OnBattleEvent(BattleEventToggleTime.BeginBattle);
				if (fsm.OnEvent) return;
			}

			SendEvent(BattleStateMachine.BEGINTURN);
		}
	}
}
