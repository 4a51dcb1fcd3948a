/*
 * Starts the battle that BattleStateMachine names in the InitBattleEventArgs it sends with
 * FINISHED: the manager builds the grid, units, schedule and win/lose of BattleID, the mouse
 * drives the cells, and the player's faction opens turn 1 (FINISHED). With no manager the battle
 * ends at once; the battle editor's start (IsEditor) builds nothing.
 */
using Fenratro.Data;

namespace Fenratro.FSM.Battle
{
	public class InitBattle : BattleState
	{
		protected override void OnEnable()
		{
			base.OnEnable();

			InitBattleEventArgs args = fsm.eventArgs as InitBattleEventArgs;
			if (args == null || args.IsEditor)
				return;

			if (fsm.BattleManager == null)
			{
				Game.FSM.SendEvent("BATTLE_END");
				return;
			}

			fsm.BattleManager.BattleID = args.BattleID;
			fsm.BattleManager.InitBattle(fsm, args.BattleID, Game.Data, Game.Resource, fsm.SendBillborard);

			Game.UI.TouchController.OnMouseMove += fsm.OnMouseMove;
			Game.UI.TouchController.OnMouseDown += fsm.OnMouseDown;

			fsm.CurrentFaction = Faction.Player;
			fsm.Turn = 1;
			SendEvent("FINISHED");
		}
	}
}
