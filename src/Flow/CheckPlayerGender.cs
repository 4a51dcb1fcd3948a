/*
 * Checks the player's exterior gender: with isMale ticked it passes on Male, unticked it passes on
 * Female.
 */
using Newtonsoft.Json;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Flow
{
	[Description("條件/檢查玩家性別"), MenuOrder(1002)]
	public class CheckPlayerGender : ConditionNode
	{
		[InputField("是否為男性(打勾 = 男性, 沒打勾 = 女性)", true)]
		public bool isMale;

		public override bool GetValue()
		{
			if (!Application.isPlaying)
			{
				return false;
			}
			// The player's exterior data is looked up by the id in GameConfig.Player.
			Data.Gender gender = Game.GameData.Exterior[GameConfig.Player].Gender;
			if (isMale)
			{
				return gender == Data.Gender.Male;
			}
			else
			{
				return gender == Data.Gender.Female;
			}
		}
		public override string ToString()
		{
			return "檢查玩家性別 : 是否為" + ((isMale) ? "男性" : "女性");
		}
	}
}
