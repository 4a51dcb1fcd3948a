/*
 * Treats a flag's value as a last round and checks whether the round total is still within it.
 */
using Fenratro.Manager;
using Fenratro.Utility;

namespace Fenratro.Flow
{
	[Description("條件/檢查時間旗標"), MenuOrder(1041)]
	public class CheckTimeFlag : ConditionNode
    {

        [InputField("旗標名稱(限定英文.數字)", true)]
        public string flagName;

        [InputField("回合內", true)]
        public bool inRound;

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
            {
                return false;
            }
            RoundManager round = Game.GameData.Round;
            if (round == null)
            {
                return false;
            }
            int currentRound = round.TotalTime;
            int flag = Game.GameData.Flag[flagName];
            // A zero flag counts as never set, so only the outside-round check passes.
            if (flag == 0) return !inRound;
            // With flag 10, round 10 counts as in round and round 11 as outside.
            return inRound ? (currentRound <= flag) : 
                             (currentRound > flag);
        }

		public override string ToString()
		{
			return "檢查時間旗標 : " + (flagName ?? "NULL") + " " + ((inRound) ? "回合內" : "回合外");
		}
	}
}
