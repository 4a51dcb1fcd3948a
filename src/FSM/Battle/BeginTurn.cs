/*
 * Opens the current faction's turn: its units start their turn (actions, cooldowns, BeginTurn
 * buffers), the BeginTurn events run (BeginAITurn for a computer faction), then the player's
 * faction waits for input (HUMAN) and any other faction plays by AI (AI). Coming back after
 * those events (fsm.Time already BeginTurn) it only goes on.
 */
using Fenratro.Battle;
using Fenratro.Data;

namespace Fenratro.FSM.Battle
{
	public class BeginTurn : BattleState
	{
		protected override void OnEnable()
		{
			base.OnEnable();

			bool isHuman = fsm.CurrentFaction == Faction.Player;
			if (fsm.Time != BattleEventToggleTime.BeginTurn)
			{
				fsm.Time = BattleEventToggleTime.BeginTurn;
				SelectedUnit = null;
				foreach (WuxiaUnit unit in ThisTurnUnits)
				{
					unit.OnTurnStart();
					unit.OnBufferEvent(BufferTiming.BeginTurn);
				}
				fsm.OnBattleEvent(isHuman ? BattleEventToggleTime.BeginTurn : BattleEventToggleTime.BeginAITurn);
				if (fsm.OnEvent) return;
			}

			SendEvent(isHuman ? BattleStateMachine.HUMAN : BattleStateMachine.AI);
		}
	}
}
