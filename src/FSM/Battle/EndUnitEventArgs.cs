/*
 * Event data holding the seconds to wait before a unit ends.
 */
using System;

namespace Fenratro.FSM.Battle
{
	public class EndUnitEventArgs : EventArgs
	{
		/// <summary>
		/// 結束部隊前等待的秒數
		/// </summary>
		public float AwaitTime;
	}
}
