/*
 * Compares a named integer flag stored among the battle graph's variables against the configured
 * value, and renders the test as readable text.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("條件/戰鬥旗標")]
    public class BattleFactorLocalFlag : CompareCondition
    {
        [InputField("旗標名稱", false)] public string flagName = string.Empty;

        protected override int GetProperty()
        {
            // The flag is read only when the graph is a BattleBehaviourGraph that already holds
            // the name. Otherwise the value is 0, so an unset flag passes Equal 0 and fails
            // GreaterThen 0.
            if (Graph is BattleBehaviourGraph battleGraph)
            {
                if (battleGraph.Variables.ContainsKey(flagName))
                    return Graph.GetVariable<int>(flagName);
            }

            return 0;
        }

        public override string ToString()
        {
            switch (op)
            {
                case Operator.GreaterThen:
                    return $"{flagName} 超過 {value} 值";
                case Operator.Equal:
                    return $"{flagName} 等於 {value} 值";
                case Operator.LessThen:
                    return $"{flagName} 小於 {value} 值";
                case Operator.NotEqual:
                    return $"{flagName} 不等於 {value} 值";
            }

            return string.Empty;
        }
    }
}
