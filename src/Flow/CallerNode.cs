/*
 * Action node that triggers another node's output only for its side effects. It calls
 * IOutput.GetValue on callNode through reflection, discards the result, then runs the base action.
 */
using System.Reflection;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
    [Description("呼叫")]
    public class CallerNode : ActionNode
    {
        [JsonIgnore] private MethodInfo info;

        [Argument("呼叫","單純呼叫用，可以塞任何東西...")]
        public OutputNode callNode;

        public CallerNode()
        {
            info = typeof(IOutput).GetMethod("GetValue");
        }

        public override bool GetValue()
        {
            if (info != null && callNode != null)
            {
                info.Invoke(callNode, null);
            }
            return base.GetValue();
        }
    }
}
