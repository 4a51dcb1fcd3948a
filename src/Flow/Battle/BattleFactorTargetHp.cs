/*
 * Compares a named unit's remaining HP, as a whole percentage, against the configured value, and
 * renders the test as text.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("條件/戰鬥單位血量")]
    public class BattleFactorTargetHp : CompareCondition
    {
        [InputField("unitID", false)] public string unitId = string.Empty;

        protected override int GetProperty()
        {
            if (WuxiaBattleManager == null) return -1;

            var unit = WuxiaBattleManager.UnitGenerator[unitId];
            if (unit == null) return -1;

            // Rounding up keeps any surviving unit at 1 or more, so 0.004 gives 1 and 0.5 gives
            // 50. A missing manager or unit returns -1, so LessThen 1 succeeds.
            return Mathf.CeilToInt(unit.HPPercent * 100);
        }

        public override string ToString()
        {
            switch (op)
            {
                case Operator.GreaterThen:
                    return $"{unitId} 超過 {value} %血";
                case Operator.Equal:
                    return $"{unitId} 等於 {value} %血";
                case Operator.LessThen:
                    return $"{unitId} 小於 {value} %血";
                case Operator.NotEqual:
                    return $"{unitId} 不等於 {value} %血";
            }

            return string.Empty;
        }
    }
}
