/*
 * Branching flow node that evaluates a boolean condition node, then runs the true or false action
 * node and returns that node's result.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.Flow
{
    [DescriptionAttribute("流程控制/If Else")]
    public class IfElseAction : ActionNode
    {
        [Argument("條件")]
        public OutputNode<bool> conditionNode;

        [Argument("成立")]
        public ActionNode trueNode;

        [Argument("不成立")]
        public ActionNode falseNode;

        /// <summary>
        /// Holds the last evaluated condition. JsonIgnore keeps it out of the saved graph.
        /// </summary>
        [JsonIgnore]
        private bool result = false;

        /// <summary>
        /// Returns false when there is no condition or the chosen branch is empty, so a caller
        /// cannot tell a missing branch from a branch that returned false.
        /// </summary>
        public override bool GetValue()
        {
            if (conditionNode != null)
            {
                result = conditionNode.GetValue();
                if (result == true)
                {
                    if (trueNode != null)
                    {
                        return trueNode.GetValue();
                    }
                    else
                        return false;
                }
                else
                {
                    if (falseNode != null)
                    {
                        return falseNode.GetValue();
                    }
                    else
                        return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
