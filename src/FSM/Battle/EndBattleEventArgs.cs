/*
 * Carries into EndBattle the cinematic to play and whether to return to the main menu.
 */
using System;

namespace Fenratro.FSM.Battle
{
	public class EndBattleEventArgs : EventArgs
	{

		public String MovieId;

		public Boolean ReturnMainMenu = false;

	}
}
