/*
 * Reads a nurturance property of the unit held in the graph's BufferInfo variable through that
 * unit's indexer, so the inherited comparison tests the buff holder's own nurturance stat.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("增益條件/自身養成屬性")]
    public class BufferNurturancePropertyCondition : BufferCompareCondition
    {
        [InputField("比較屬性", false)] public NurturanceProperty Property;

        protected override int GetProperty()
        {
            var info = Graph?.GetVariable<BufferInfo>("BufferInfo");

            return info.Unit[Property];
        }
    }
}
