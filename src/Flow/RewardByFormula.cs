/*
 * Two reward nodes keyed by a data id. One reports achievement progress to the platform layer; the
 * other runs a configured reward record.
 */
using System;
using UnityEngine;
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.Utility;

namespace Fenratro.Flow
{
    [Description("獎勵/給成就")]
    public class RewardAchievementAction : GameAction
    {
        [InputField("成就編號")]
        public string Achievementid;

        [InputField("值")]
        public int Value;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            // The achievement record supplies MaxValue, so the platform call receives the id, the
            // given Value and that maximum together.
            Fenratro.Data.Achievement achievement = Game.Data.Get<Fenratro.Data.Achievement>(Achievementid);
            if (achievement != null)
                Game.Platform.SetAchievement(Achievementid, Value, achievement.MaxValue);
            
            return true;
        }

        public override string ToString()
        {
            return String.Format("給成就編號 : {0} ; 值 : {1}" , Achievementid, Value);
        }     
    }

    [Description("獎勵/給獎勵")]
    public class RewardAction : GameAction
    {
        [InputField("獎勵編號")]
        public string Rewardid;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            Fenratro.Data.Reward reward = Game.Data.Get<Fenratro.Data.Reward>(Rewardid);

            // A missing reward record is skipped and the node still returns true, so the flow
            // continues either way.
            if (reward != null)
                reward.GetValue();
            return true;
        }

        public override string ToString()
        {
            return String.Format("給獎勵編號 : {0} " , Rewardid);
        }
    }
}
