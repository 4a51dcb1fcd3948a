/*
 * Tests whether the current damage's defender carries the buff with id buffid, and succeeds when
 * that presence matches IsExist.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("增益條件/防禦者是否存在指定buff")]
    public class DefendeHasBufferCondition : BufferCondition
    {
        public override Status GetValue()
        {
            var dmg = BattleGlobalVariable.CurrentDamage;
            var unit = dmg != null ? dmg.Defender : null;

            // A missing defender fails even when IsExist is false, so having no unit never counts
            // as the buff being absent.
            if (unit == null)
                return Status.Failure;
            else if (unit.HasBuffer(buffid) == IsExist)
                return Status.Success;
            else
                return Status.Failure;
        }

        [InputField("指定的buff id", false)]
        public string buffid = string.Empty;

        [InputField("是否存在", false)]
        public bool IsExist = true;
    }
}
