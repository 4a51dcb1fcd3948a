/*
 * Event arguments that carry a BattleEventToggleTime value.
 */
using UnityEngine;
using Fenratro.Data;

namespace Fenratro.FSM.Battle
{
	public class ToggleTimeEventArgs : System.EventArgs
	{
		public BattleEventToggleTime time;
	}
}
