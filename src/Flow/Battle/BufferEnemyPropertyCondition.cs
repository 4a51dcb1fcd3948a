/*
 * Supplies a battle property of the defender in BattleGlobalVariable.CurrentDamage to the
 * inherited comparison, instead of the buff holder's own unit.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("增益條件/敵方屬性")]
    public class BufferEnemyPropertyCondition : BufferCompareCondition
    {
        [InputField("比較屬性", false)] public BattleProperty Property;

        protected override int GetProperty()
        {
            var dmg = BattleGlobalVariable.CurrentDamage;
            if (dmg?.Defender == null) return 0;

            // HP and MP become truncated percentages, so 0.32 gives 32; other properties come
            // straight from the defender's indexer.
            switch (Property)
            {
                case BattleProperty.HP:
                    var hp = dmg.Defender.HPPercent;
                    return (int)(hp * 100f);
                case BattleProperty.MP:
                    var mp = dmg.Defender.MPPercent;
                    return (int)(mp * 100f);
            }

            return dmg.Defender[Property];
        }
    }
}
