/*
 * Compares the current damage's defender faction with the faction of the unit in the graph's
 * BufferInfo variable. IsSameFaction picks whether a match or a mismatch counts as Success.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("增益條件/判斷防禦者是否同陣營")]
    public class DefenderIsSameFactionCondition : BufferCondition
    {
        [InputField("是否同陣營", false)]
        public bool IsSameFaction = true;

        public override Status GetValue()
        {
            var dmg = BattleGlobalVariable.CurrentDamage;
            var info = Graph?.GetVariable<BufferInfo>("BufferInfo");

            // Without a current damage the check fails for either setting of IsSameFaction.
            if (dmg == null || dmg.Defender == null || info == null) return Status.Failure;

            if (IsSameFaction == true && dmg.Defender.faction == info.Unit.faction)
                return Status.Success;
            else if (IsSameFaction == false && dmg.Defender.faction != info.Unit.faction)
                return Status.Success;
            else
                return Status.Failure;
        }
    }
}
