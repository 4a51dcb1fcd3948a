/*
 * Base for actions that apply a chosen edit method and a value to an integer supplied by the
 * caller, returning the result.
 */
using Fenratro.Data;
using Fenratro.Utility;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
    public abstract class CalculatorAction : GameAction
    {
        [InputField("修改方式")]
        public Method method;

        [InputField("值")]
        public int value = 1;

        /// <summary>
        /// Returns the new value without storing it. With current 5 and value 3, Add gives 8, Sub
        /// gives 2, Assign gives 3 and Clear gives 0. Any other method value returns current
        /// unchanged.
        /// </summary>
        public int Execute(int current)
        {
            switch (method)
            {
                case Method.Assign:
                    return value;

                case Method.Add:
                    return current += value;

                case Method.Sub:
                    return current -= value;

                case Method.Clear:
                    return 0;
            }
            return current;
        }

        public override string ToString()
        {
            // The method part of the label uses the enum's display name rather than its code name.
            var methodStr = EnumDisplayName.GetEnumDisplayName(typeof(Method), method.ToString("g"));
            return $"{methodStr} {value}";
        }
    }
}
