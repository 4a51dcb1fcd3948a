/*
 * Feeds the inherited comparison the BufferInfo unit's HP as a whole percentage: the fraction
 * times 100, truncated, so 0.499 gives 49 and fails Equal 50.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("增益條件/自身氣血")]
    public class BufferSelfHPCondition : BufferCompareCondition
    {
        protected override int GetProperty()
        {
            var info = Graph?.GetVariable<BufferInfo>("BufferInfo");
            var hp = info.Unit.HPPercent;
            return (int)(hp * 100f);
        }
    }
}
