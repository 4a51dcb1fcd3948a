/*
 * Rolls a fresh chance on every evaluation and succeeds with Value percent probability.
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
    [Description("增益條件/判斷機率")]
    public class ProbabilityCondition : BufferCondition
    {
        [InputField("輸入機率(0-100)", false)]
        public int Value;

        public override Status GetValue()
        {
            var result = ProbabilityRandom(Value);
            if (result) return Status.Success;
            return Status.Failure;
        }

        protected bool ProbabilityRandom(float value)
        {
            // The integer overload of Range excludes its upper bound, so rolls run from 1 to 100:
            // Value 30 succeeds on rolls 1 to 30, 0 never succeeds and 100 or more always does.
            int randValue = UnityEngine.Random.Range(1, 101);
            if (randValue <= value)
            {
                return true;
            }
            return false;
        }
    }
}
