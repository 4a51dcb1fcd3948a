/*
 * Runs an action a given number of times, writing the iteration number into an optional counter
 * node before each run.
 */
using System.ComponentModel;

namespace Fenratro.Flow
{
    [Description("流程控制/For 迴圈")]
    public class ForLoopAction : ActionNode
    {
        [Argument("執行次數")]
        public OutputNode<int> countNode;
        [Argument("<計數器")]
        public ValueNode<int> counterNode;
        [Argument("動作")]
        public ActionNode actionNode;

        public override bool GetValue()
        {
            if (countNode == null || actionNode == null) return false;
            // The count is evaluated again on every pass; for a count of 3 the counter takes 0, 1
            // and 2. A count of zero or less runs nothing, yet the node still returns true.
            for (int i = 0; i < countNode.GetValue(); i++)
            {
                if (counterNode != null) counterNode.value = i;
                actionNode.GetValue();
            }
            return true;
        }
    }
}
