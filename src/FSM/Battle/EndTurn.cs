/*
 * Closes the current faction's turn: its units end their turn (EndTurn buffers), the EndTurn
 * events run (EndAITurn for a computer faction), then the next faction that has units opens its
 * turn (BEGINTURN); when the order comes back round to the player's faction the turn count
 * rises. Coming back after those events (fsm.Time already at this end) it only goes on. A battle
 * already won or lost (EndUnit and AITurn end the turn for it) ends here (ENDBATTLE).
 */
using Fenratro.Battle;
using Fenratro.Data;

namespace Fenratro.FSM.Battle
{
	public class EndTurn : BattleState
	{
		protected override void OnEnable()
		{
			base.OnEnable();

			if (fsm.WinLose.Type != WinLoseType.None)
			{
				SendEvent(BattleStateMachine.ENDBATTLE);
				return;
			}

			BattleEventToggleTime time = fsm.CurrentFaction == Faction.Player ? BattleEventToggleTime.EndTurn : BattleEventToggleTime.EndAITurn;
			if (fsm.Time != time)
			{
				fsm.Time = time;
				foreach (WuxiaUnit unit in ThisTurnUnits)
				{
					unit.OnTurnEnd();
					unit.OnBufferEvent(BufferTiming.EndTurn);
				}
				fsm.OnBattleEvent(time);
				if (fsm.OnEvent) return;
			}

			NextFaction();
			SendEvent(BattleStateMachine.BEGINTURN);
		}

		private void NextFaction()
		{
			Faction faction = fsm.CurrentFaction;
			for (int i = 0; i < (int)Faction.Count; i++)
			{
				faction = (Faction)(((int)faction + 1) % (int)Faction.Count);
				if (faction == Faction.Player)
					fsm.Turn++;
				if (fsm[faction] != null && fsm[faction].Count > 0)
					break;
			}
			fsm.CurrentFaction = faction;
		}
	}
}
