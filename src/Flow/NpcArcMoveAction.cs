/*
 * Arc move that targets the NPC whose id is entered in the editor.
 */
using DG.Tweening;
using Fenratro.FSM.Player;
using UnityEngine;

namespace Fenratro.Flow
{
    [Description("動作/移動及轉向/Npc弧線移動")]
    [MenuOrder(20910)]
    public class NpcArcMoveAction : CharacterArcMoveAction
    {
        [InputField("NPC 編號", true)]
        public string npcId;
        protected override string GetId() => npcId;
    }
}
