/*
 * Tweened move and rotation of an NPC's model, found through its NpcComponent.
 */
using UnityEngine;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.UI;
using DG.Tweening;
using Fenratro.Utility;
using Fenratro.Flow;

namespace Fenratro.Flow
{
    [Description("動作/移動及轉向/NPC 移動 + 旋轉"), MenuOrder(20907)]
    public class NPCTransformAction : ObjectTransformAction
    {
        [InputField("NPC編號")]
        public string npcId;

        protected override GameObject GetObject()
        {
            // An empty id returns null instead of falling back to the graph's Entity variable, so
            // Start completes without moving anything.
            if (string.IsNullOrEmpty(npcId))
                return null;

            var ntt = GetEntity(npcId);
            if (ntt == null) return null;

            return ntt.GetComponent<NpcComponent>()?.Model;
        }

        public override string ToString()
        {
            return "編號: " + npcId + base.ToString();
        }
    }
}
