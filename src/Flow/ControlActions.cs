/*
 * Action nodes for the flow graph. They cover finishing a timed action, a debug message, a list of
 * actions run in order, a list where each condition gates the actions after it, and a branch that
 * holds a condition and two targets. Each node does its work in GetValue. The two list nodes reach
 * their children only through that call, so a child runs only when its container's GetValue runs.
 */
using Fenratro.Data;
using Fenratro.Events;
using Fenratro.Features;
using Fenratro.Utility;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

namespace Fenratro.Flow
{
    [DescriptionAttribute("執行動作/結束動作")]
    public class FinishNode : ActionNode
    {
        [Argument("結束動作")]
        public TimedActionNode timedActionNode;

        /// <summary>
        /// Ends the linked timed action first, if one is set, and then returns whatever the base
        /// ActionNode gives.
        /// </summary>
        public override bool GetValue()
        {
            if (timedActionNode != null)
            {
                timedActionNode.OnFinish();
            }
            return base.GetValue();
        }
    }

    [DescriptionAttribute("執行動作/除錯訊息")]
    public class DebugAction : GameAction
    {
        [InputField]
        public string debugMessage;

        public override bool GetValue()
        {
            return true;
        }
        public override string ToString() => $"除錯訊息:{debugMessage}";
    }

    [DescriptionAttribute("執行動作/複數動作")]
    [Newtonsoft.Json.JsonObject]
    public class MultiAction : ActionNode, IEnumerable<ActionNode>
    {
        [Argument("動作")]
        public List<ActionNode> actionListNode = new List<ActionNode>();

        public void Add(ActionNode item) => actionListNode.Add(item);

        public void Remove(ActionNode item) => actionListNode.Remove(item);

        /// <summary>
        /// Runs every action in list order and ignores their results. The return value is the base
        /// one, not a combination of the children's.
        /// </summary>
        public override bool GetValue()
        {
            foreach (ActionNode node in actionListNode)
            {
                node.GetValue();
            }
            return base.GetValue();
        }

        public IEnumerator<ActionNode> GetEnumerator() => actionListNode?.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => actionListNode?.GetEnumerator();

        /// <summary>
        /// Builds one line per action, each ending in a newline. An empty list gives an empty
        /// string and a null list gives null.
        /// </summary>
        public override string ToString()
        {
            if (actionListNode == null) return default;
            string str = string.Empty;
            for (int i = 0; i < actionListNode.Count; i++)
            {
                str += $"{actionListNode[i]}\n";
            }
            return str;
        }
    }

    [DescriptionAttribute("執行動作/邏輯動作")]
    [Newtonsoft.Json.JsonObject]
    public class MultiLogicaAction : ActionNode, IEnumerable<OutputNode<bool>>
    {
        [Argument("動作")]
        public List<OutputNode<bool>> listNode = new List<OutputNode<bool>>();

        public void Add(OutputNode<bool> item) => listNode.Add(item);

        public void Remove(OutputNode<bool> item) => listNode.Remove(item);

        /// <summary>
        /// Each condition sets the flag that gates the actions after it, up to the next condition.
        /// isTrue starts false, so actions before the first condition never run. For [C1 true, A1,
        /// C2 false, A2], A1 runs and A2 does not. Entries that are neither a condition nor an
        /// action are passed over.
        /// </summary>
        public override bool GetValue()
        {
            bool isTrue = false;
            for (int i = 0; i < listNode.Count; i++)
            {
                OutputNode<bool> node = listNode[i];
                if (node is ConditionNode condition)
                {
                    isTrue = condition.GetValue();
                }
                else if (node is ActionNode action)
                {
                    if (isTrue)
                    {
                        action.GetValue();
                    }
                }
            }
            return base.GetValue();
        }

        public IEnumerator<OutputNode<bool>> GetEnumerator() => listNode?.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => listNode?.GetEnumerator();

        public override string ToString()
        {
            if (listNode == null) return default;
            string str = string.Empty;
            for (int i = 0; i < listNode.Count; i++)
            {
                str += $"{listNode[i]}\n";
            }
            return str;
        }
    }

    [MenuOrder(2120)]
    [Description("動作/排程/分歧")]    
    public class BranchAction : GameAction
    {
        [Argument("條件")]
        public OutputNode<bool> conditionNode;
        /// <summary>
        /// Only these two indices are written to JSON for the true and false targets. Both start at
        /// -1.
        /// </summary>
        [Argument("成立")]
        public int trueNodeIndex = -1;
        [Argument("失敗")]
        public int falseNodeIndex = -1;

        /// <summary>
        /// The node references are JsonIgnore, so after the node is read from JSON they stay null
        /// until something sets them.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ActionNode trueNode;
        [Newtonsoft.Json.JsonIgnore]
        public ActionNode falseNode;

        public override bool GetValue()
        {
            return true;
        }

        public override string ToString()
        {
            return $"{conditionNode}";
        }
    }

}
