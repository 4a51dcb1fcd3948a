/*
 * Passes when the current map id equals any of the comma-separated ids in mapId.
 */
using Fenratro.Utility;
using System;
using UnityEngine;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
	[Description("條件/檢查當前地圖編號"), MenuOrder(1001)]
	public class CheckMapId : ConditionNode
	{
		[InputField("地圖編號 (複數用,隔開)", true)]
		public string mapId;

		public override bool GetValue()
		{
			if (!Application.isPlaying)
			{
				return false;
			}
			// Each entry is trimmed, so "A, B" matches "B"; empty entries from ",," are skipped.
			string[] mapIdArray = mapId.Trim().Split(',');
			for (int i = 0; i < mapIdArray.Length; i++)
			{
				if (!mapIdArray[i].IsNullOrEmpty() && Game.GameData.MapId == mapIdArray[i].Trim())
					return true;
			}
			return false;
		}

		public override string ToString()
		{
			return "檢查當前地圖符合 : " + mapId;
		}
	}
}
