/*
 * Compares Game.GameData.Emotion with the inherited value and operator; it fails outside play
 * mode.
 */
using Newtonsoft.Json;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Flow
{
	[Description("條件/檢查玩家疲勞值"), MenuOrder(1003)]
    public class CheckEmotion : Comparator
    {
		public override bool GetValue()
		{
			if (!Application.isPlaying)
			{
				return false;
			}
			int emotion = Game.GameData.Emotion;
			return Execute(emotion);
		}

		public override string ToString() => string.Format("檢查玩家疲勞值 (Emotion) 是否 {0}", base.ToString());
    }
}
