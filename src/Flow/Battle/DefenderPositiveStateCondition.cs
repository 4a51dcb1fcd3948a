/*
 * Supplies the value that the current damage's defender holds for the chosen positive state to the
 * inherited comparison. With no defender it yields 0, so Equal 0 succeeds and GreaterThen 0 fails.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("增益條件/判斷防禦者正面狀態")]
    public class DefenderPositiveStateCondition : BufferCompareCondition
    {
        [InputField("比較狀態", false)] public BattlePositiveState prop;

        protected override int GetProperty()
        {
            var dmg = BattleGlobalVariable.CurrentDamage;
            var unit = dmg?.Defender;

            if (unit == null)
                return 0;

            return unit[prop];
        }
    }
}
