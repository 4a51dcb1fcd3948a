/*
 * Returns whatever status is configured, so a graph branch can be forced to Success, Failure or
 * Error for testing; ToString shows that fixed status.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("除錯用/條件")]
    public class ConditionDebugNode : ConditionNode
    {
        [InputField("回傳狀態", false)]
        public Status status;

        public override Status GetValue()
        {
            // 回傳固定狀態
            return status;
        }

        public override string ToString() => "ConditionDebugNode : " + status.ToString();
    }
}
