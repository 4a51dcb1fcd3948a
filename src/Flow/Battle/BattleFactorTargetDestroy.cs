/*
 * Succeeds only when the battle manager reports every unit id in the comma-separated IDs list as
 * dead.
 */
using System;
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("條件/目標死亡")]
    [Serializable]
    public class BattleFactorTargetDestroy : ConditionNode
    {
        [InputField("部隊ID表(多數用 , 分隔)", false)] public string IDs = string.Empty;

        public override Status GetValue()
        {
            // A graph with no battle manager gives Error.
            if (WuxiaBattleManager == null) return Status.Error;

            // Entries are not trimmed, so ids must be written without spaces around the commas.
            // The first unit still alive ends the loop with Failure.
            string[] ids = IDs.Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                if (WuxiaBattleManager.CheckDead(ids[i]) == false)
                    return Status.Failure;
            }

            return Status.Success;
        }

        public override string ToString()
        {
            string str = "目標 " + IDs;
            str += " 全滅";
            return str;
        }
    }
}
