/*
 * Succeeds only when the unit in the graph's BufferInfo variable is the defender of
 * BattleGlobalVariable.CurrentDamage, compared with ==; any other unit gives Failure.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("增益條件/判斷增益者是否為防禦者")]
    public class BufferDefenderCondition : BufferCondition
    {
        public override Status GetValue()
        {
            var info = Graph?.GetVariable<BufferInfo>("BufferInfo");
            var dmg = BattleGlobalVariable.CurrentDamage;

            if (dmg == null) return Status.Failure;
            if (info.Unit == dmg.Defender) return Status.Success;

            return Status.Failure;
        }
    }
}
