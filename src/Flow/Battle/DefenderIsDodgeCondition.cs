/*
 * Compares the current damage's dodge flag against IsDodge, so the default false succeeds when the
 * defender did not dodge.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("增益條件/判斷防禦者是否閃避")]
    public class DefenderIsDodgeCondition : BufferCondition
    {
        [InputField("是否閃避", false)]
        public bool IsDodge = false;

        public override Status GetValue()
        {
            var dmg = BattleGlobalVariable.CurrentDamage;

            // With no current damage the result is Failure, whichever way IsDodge is set.
            if (dmg == null) return Status.Failure;

            if (dmg.IsDodge == IsDodge)
                return Status.Success;
            else
                return Status.Failure;
        }
    }
}
