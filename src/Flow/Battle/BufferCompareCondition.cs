/*
 * Compares one integer read from the buff context against a configured value and maps the outcome
 * to Success or Failure. Subclasses supply only that integer through GetProperty.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    public abstract class BufferCompareCondition : BufferCondition
    {
        [InputField("比較", false)] public Operator op;

        [InputField("值", false)] public int value;

        protected abstract int GetProperty();

        public override Status GetValue()
        {
            int propValue = GetProperty();

            // Example: op GreaterThen, value 50 and property 60 give Success; an operator outside
            // the four handled cases falls through to Error.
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
