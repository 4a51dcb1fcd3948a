/*
 * Holds the battle machine still while a battle event runs. Entering sets fsm.OnEvent, which
 * EndUnit checks so that it stops its own progression. Every input handler is empty, so all input
 * is ignored. OnEventFinish clears the flag, checks win or lose for the recorded fsm.Time, and
 * sends the transition back to the phase that the event interrupted.
 */
using UnityEngine;
using Fenratro.Controller;
using Fenratro.Data;

namespace Fenratro.FSM.Battle
{
	public class OnEvent : BattleState
	{
		protected override void OnEnable()
		{
			fsm.OnEvent = true;
		}

		protected override void OnDisable()
		{
		}

		public override void OnKeyUp(Key key)
		{
		}

		public override void OnKeyDown(Key key)
		{
		}

		public override void OnKeyHeld(Key key)
		{
		}

		public override void OnRightAxisMove(Vector2 axis)
		{
		}

		public override void OnLeftAxisMove(Vector2 axis)
		{
		}

		public override void OnDPadAxisMove(Vector2 axis)
		{
		}

		public override void OnThirdAxisMove(float axis)
		{
		}




		public void OnEventFinish()
		{
			fsm.OnEvent = false;
            // A decided outcome takes priority over resuming, so the machine goes straight to
            // ENDBATTLE.
            fsm.WinLose.CheckWinLose(fsm.Time);
            if (fsm.WinLose.Type != WinLoseType.None)
            {
                SendEvent("ENDBATTLE");
                return;
            }

            switch (fsm.Time)
            {
                case BattleEventToggleTime.BeginBattle:
                    SendEvent("BEGINBATTLE");
                    break;
                case BattleEventToggleTime.BeginTurn:
                    SendEvent("BEGINTURN");
                    break;
                case BattleEventToggleTime.BeginUnit:
                    SendEvent("BEGINUNIT");
                    break;
                case BattleEventToggleTime.EndBattle:
                    SendEvent("ENDBATTLE");
                    break;
                case BattleEventToggleTime.EndTurn:
                // AI turn ends resume through the same ENDTURN transition.
                case BattleEventToggleTime.EndAITurn:
                    SendEvent("ENDTURN");
                    break;
                case BattleEventToggleTime.EndUnit:
                    SendEvent("ENDUNIT");
                    break;
                // Other timings send nothing, so the machine stays in this state.
                default:
                    break;
            }
        }
	}
}
