/*
 * Base for skill actions that turn a current int into a new one using the chosen method and value.
 */
using Newtonsoft.Json;
using Fenratro.Utility;
using Artemis;
using Fenratro.FSM.Main;
using Fenratro.Data;

namespace Fenratro.Flow
{
    public abstract class AbilityCalculatorAction : AbilityAction
    {
        [InputField("值", true)]
        public int value = 1;

        [InputField("修改方式", true)]
        public Method method;

        /// <summary>
        /// With current 5 and value 2: Assign gives 2, Add 7, Sub 3, Clear 0; an unhandled method
        /// returns current unchanged.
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
            // The text shows the method's display name followed by the value.
            var method = EnumDisplayName.GetEnumDisplayName(typeof(Method), this.method.ToString("g"));
            return string.Format("{0} {1}", method, value);
        }
    }
}
