using System;

namespace Fenratro.FSM.Battle
{
	public class InitBattleEventArgs : EventArgs
	{
		public string BattleID;

		/// <summary>
		/// 戰鬥編輯器開啟, 不建立戰鬥
		/// </summary>
		public bool IsEditor = false;
	}
}
