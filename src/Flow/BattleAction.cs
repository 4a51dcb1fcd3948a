/*
 * Starts a battle by sending a BATTLE event that carries battleId to the game's state machine.
 */
using System;
using Newtonsoft.Json;
using Fenratro.Utility;
using Artemis;
using Fenratro.FSM.Main;

namespace Fenratro.Flow
{
	[Serializable, Description("動作/進入戰鬥"), MenuOrder(2010)]
	public class BattleAction : GameAction
	{
		[InputField("戰鬥編號 (不填會壞掉)", true)]
		public string battleId;

		public override bool GetValue()
		{
			// Outside play mode or with no battle id it returns false and sends nothing.
			if (!UnityEngine.Application.isPlaying || battleId.IsNullOrEmpty())
			{
				return false;
			}
            BattleEventArgs e = new BattleEventArgs();
			e.BattleId = battleId;
            Game.FSM.SendEvent("BATTLE", e);
            return true;
		}

		public override string ToString()
		{
			return string.Format("戰鬥編號 : {0}", battleId);
		}

		public BattleAction()
		{
		}
    }
}
