/*
 * Compares the same battle property of the current damage's attacker and defender against each
 * other using the configured operator. The inherited value field plays no part.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("增益條件/雙方屬性(HP&MP是絕對值)")]
    public class BufferBothPropertyCondition : BufferCompareCondition
    {
        [InputField("比較屬性(攻擊者 : 防禦者)", false)] public BattleProperty Property;

        /// <summary>
        /// Required by the abstract base but never read, because the overridden GetValue below
        /// reads both sides itself.
        /// </summary>
        protected override int GetProperty() => 0;

        /// <summary>
        /// The attacker is always the left operand, so GreaterThen succeeds when attacker 12 meets
        /// defender 9. HP and MP are raw indexer values here, not percentages.
        /// </summary>
        public override Status GetValue()
        {
            var dmg = BattleGlobalVariable.CurrentDamage;
            if (dmg == null || dmg.Attacker == null || dmg.Defender == null) return Status.Failure;
            int atk = GetAttackerProperty();
            int def = GetDefenderProperty();
            switch (op)
            {
                case Operator.GreaterThen:
                    return atk > def ? Status.Success : Status.Failure;
                case Operator.Equal:
                    return atk == def ? Status.Success : Status.Failure;
                case Operator.LessThen:
                    return atk < def ? Status.Success : Status.Failure;
                case Operator.NotEqual:
                    return atk != def ? Status.Success : Status.Failure;
            }

            return Status.Error;
        }

        protected int GetAttackerProperty()
        {
            var dmg = BattleGlobalVariable.CurrentDamage;
            return dmg.Attacker[Property];
        }

        protected int GetDefenderProperty()
        {
            var dmg = BattleGlobalVariable.CurrentDamage;
            return dmg.Defender[Property];
        }
    }
}
