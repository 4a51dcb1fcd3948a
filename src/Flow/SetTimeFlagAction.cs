/*
 * Stores a future time in a named flag: the round manager's total time plus value.
 */
using System;
using UnityEngine;
using Fenratro.Data;
using Newtonsoft.Json;
using Fenratro.Manager;

namespace Fenratro.Flow
{
	[MenuOrder(2041)]
    [Description("動作/設定時間旗標")]
	public class SetTimeFlagAction : GameAction
	{
		[InputField("旗標名稱(限定英文.數字)")]
		public string flagName;

		[InputField("值(小回合/日夜)")]
		public int value;

		public override bool GetValue()
		{
			if (!Application.isPlaying)
				return false;

			RoundManager rm = Game.GameData.Round;
			if(rm == null)
				return false;

			// With TotalTime 40 and value 6, the flag becomes 46. With no round manager, nothing
			// is written and the node returns false.
			int total = rm.TotalTime + value;
			Game.GameData.Flag[flagName] = total;

			return true;
		}

        public override string ToString()
        {
            return String.Format("設定時間旗標 :  + {0} {1}",flagName??"NULL",value);
        }
	}    
}
