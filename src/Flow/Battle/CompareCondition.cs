/*
 * Provides the compare-against-value logic for general battle conditions, matching what the buff
 * conditions use. Subclasses return one integer from GetProperty, and the operator and value
 * fields decide the status.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    public abstract class CompareCondition : ConditionNode
    {
        [InputField("比較", false)] public Operator op;

        [InputField("值", false)] public int value;

        protected abstract int GetProperty();

        public override Status GetValue()
        {
            int propValue = GetProperty();

            // Example: LessThen with value 3 and property 2 gives Success, and property 3 gives
            // Failure; unhandled operators return Error.
            switch (op)
            {
                case Operator.GreaterThen:
                    return propValue > value ? Status.Success : Status.Failure;
                case Operator.Equal:
                    return propValue == value ? Status.Success : Status.Failure;
                case Operator.LessThen:
                    return propValue < value ? Status.Success : Status.Failure;
                case Operator.NotEqual:
                    return propValue != value ? Status.Success : Status.Failure;
            }

            return Status.Error;
        }
    }
}
