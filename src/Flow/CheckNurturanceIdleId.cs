/*
 * Passes when the game's current nurturance idle id equals id.
 */
using Fenratro.Utility;
using UnityEngine;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
	[Description("條件/檢查當前養成待機編號"), MenuOrder(1004)]
	public class CheckNurturanceIdleId : ConditionNode
	{
		[InputField("養成ID")]
		public string id;

		public override bool GetValue()
		{
			if (!Application.isPlaying)
			{
				return false;
			}
			// An empty idle id in game data is replaced with a default before comparing, so this
			// check also writes game state.
			if (Game.GameData.NurturanceIdleId.IsNullOrEmpty())
			{
				Game.GameData.NurturanceIdleId = "Ni0001";
			}
			if(Game.GameData.NurturanceIdleId == id)
				return true;
			else
				return false;
		}

		public override string ToString()
		{
			return "檢查當前養成待機編號 : 是否為" + id;
		}
	}
}
