/*
 * Flow node that picks one action from a list by an integer taken from another node and returns
 * that action's result.
 */
using System.Collections.Generic;

namespace Fenratro.Flow
{
    /// <summary>
    /// 根據輸入值執行動作
    /// </summary>
    [Description("流程控制/Switch")]
    public class SwitchAction : ActionNode
    {

        [Argument("選項")]
        public OutputNode<int> indexNode;

        [Argument("動作")]
        public List<ActionNode> actionNodeList = new List<ActionNode>();

        public override bool GetValue()
        {
            if (indexNode == null)
            {
                return false;
            }

            int index = indexNode.GetValue();

            // With three actions, index 2 runs the third, while 3 or -1 returns false; a missing
            // index node or a null slot also gives false, so false alone cannot be told apart from
            // an action that returned false.
            if (index >= actionNodeList.Count || index < 0)
            {
                return false;
            }

            var wrapNode = actionNodeList[index];

            if (wrapNode != null)
            {
                return wrapNode.GetValue();
            }

            return false;
        }
    }
}
