/*
 * Output nodes that return a random int or float between a lower and an upper node, or 0 when
 * either bound node is missing.
 */
using System.ComponentModel;
using UnityEngine;

namespace Fenratro.Flow
{
    [Description("亂數/Integer")]
    public class IntegerRandomNode : OutputNode<int>
    {
        [Argument("上限")]
        public OutputNode<int> maxNode;
        [Argument("下限")]
        public OutputNode<int> minNode;

        public override int GetValue()
        {
            if (maxNode == null || minNode == null) return 0;

            // Unity's integer Range excludes the upper bound: a min of 1 and a max of 4 give 1, 2
            // or 3.
            return UnityEngine.Random.Range(minNode.GetValue(), maxNode.GetValue());
        }
    }

    [Description("亂數/Float")]
    public class FloatRandomNode : OutputNode<float>
    {
        [Argument("上限")]
        public OutputNode<float> maxNode;
        [Argument("下限")]
        public OutputNode<float> minNode;

        public override float GetValue()
        {
            if (maxNode == null || minNode == null) return 0;

            // The float overload of Range includes both bounds.
            return UnityEngine.Random.Range(minNode.GetValue(), maxNode.GetValue());
        }
    }
}
