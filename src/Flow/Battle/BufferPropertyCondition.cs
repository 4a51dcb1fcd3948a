/*
 * Supplies a battle property of the unit in the graph's BufferInfo variable to the inherited
 * comparison, with HP and MP turned into whole percentages.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("增益條件/自身戰鬥屬性")]
    public class BufferPropertyCondition : BufferCompareCondition
    {
        [InputField("比較屬性", false)] public BattleProperty Property;

        protected override int GetProperty()
        {
            var info = Graph?.GetVariable<BufferInfo>("BufferInfo");

            // HP and MP are read as fractions, scaled by 100 and truncated, so 0.755 becomes 75;
            // every other property comes raw from the indexer.
            switch (Property)
            {
                case BattleProperty.HP:
                    var hp = info.Unit.HPPercent;
                    return (int)(hp * 100f);
                case BattleProperty.MP:
                    var mp = info.Unit.MPPercent;
                    return (int)(mp * 100f);
            }

            return info.Unit[Property];
        }
    }
}
