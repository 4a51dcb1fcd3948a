/*
 * Updates a named game flag by applying the inherited calculation to its current value and storing
 * the result under the same name.
 */
using System;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Flow
{
	[MenuOrder(2040)]
    [Description("動作/設定旗標")]
	public class SetFlagAction : CalculatorAction
	{
		[InputField("旗標名稱(限定英文.數字)")]
		public string flagName;


		public override bool GetValue()
		{
			if (!Application.isPlaying)
				return false;

			Game.GameData.Flag[flagName] = Execute(Game.GameData.Flag[flagName]);

			return true;
		}

        public override string ToString()
        {
            string content = EnumDisplayName.GetEnumDisplayName(typeof(Method), method.ToString("g"));
            // The label shows the flag name, or NULL when unset, followed by the base class text.
            return String.Format("設定旗標 :  + {0} {1}",flagName??"NULL",base.ToString());
        }
	}    
}
