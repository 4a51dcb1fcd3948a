/*
 * Succeeds once the battle manager counts no units left in the chosen faction.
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
    [Description("條件/陣營全滅")]
    [Serializable]
    public class BattleFactorFactionDefeat : ConditionNode
    {
        [InputField("陣營", false)] public FenratroData.Faction Faction;

        public override Status GetValue()
        {
            // A graph with no battle manager variable gives Error, not Failure.
            if (WuxiaBattleManager == null) return Status.Error;

            int count = WuxiaBattleManager.GetUnitCount(Faction);
            // A count of zero or below counts as the faction being wiped out.
            return count <= 0 ? Status.Success : Status.Failure;
        }

        public override string ToString()
        {
            return $"陣營 {Faction} 全滅";
        }
    }
}
