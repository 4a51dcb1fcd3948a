/*
 * Succeeds when the BufferInfo unit's moved flag matches IsMoved, so leaving IsMoved false makes
 * the condition pass only for a unit that has not moved.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("增益條件/判斷移動")]
    public class BufferMoveCondition : BufferCondition
    {
        [InputField("是否有移動", false)]
        public bool IsMoved;

        public override Status GetValue()
        {
            var info = Graph?.GetVariable<BufferInfo>("BufferInfo");

            if (info.Unit.IsMoved == IsMoved) return Status.Success;

            return Status.Failure;
        }
    }
}
