/*
 * Compares a named entry of the game-wide flag table, not the graph's own variables, against the
 * configured value, and renders the test as text.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("條件/全域旗標")]
    public class BattleFactorGlobalFlag : CompareCondition
    {
        [InputField("旗標名稱", false)] public string flagName = string.Empty;

        protected override int GetProperty()
        {
            // A name that is absent reads as 0, so Equal 0 also succeeds for flags never written;
            // checking the key first avoids a missing-key exception from the indexer.
            if (Game.GameData.Flag.ContainsKey(flagName))
            {
                return Game.GameData.Flag[flagName];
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
