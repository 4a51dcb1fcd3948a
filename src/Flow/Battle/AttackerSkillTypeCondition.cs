/*
 * Succeeds when the item behind the current damage info's skill has the configured PropsCategory
 * type.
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
    [Description("增益條件/判斷攻擊者招式的武器類型")]
    public class AttackerSkillTypeCondition : BufferCondition
    {
        [InputField("武器類型", false)]
        public FenratroData.PropsCategory Type;

        public override Status GetValue()
        {
            var info = BattleGlobalVariable.CurrentDamageInfo;

            // It reads CurrentDamageInfo, not CurrentDamage, and when no damage info is present it
            // returns Failure rather than Error.
            if (info == null) return Status.Failure;

            return info.Skill.Item.Type == Type ? Status.Success : Status.Failure;
        }
    }
}
