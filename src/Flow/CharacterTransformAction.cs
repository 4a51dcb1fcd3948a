/*
 * Concrete instant-placement actions: one targets an NPC by an entered id, and the other always
 * targets the player.
 */
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Utility;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.Flow
{

    [MenuOrder(20905), Description("動作/移動及轉向/NPC 瞬移 + 瞬轉")]
    public class NpcTransformAction : CharaacterTransformAction
    {
        [InputField("NPC 編號")] public string npcId;
        protected override string GetId() => npcId;
    }

    [MenuOrder(20906), Description("動作/移動及轉向/Player 瞬移 + 瞬轉(限定演出用)")]
    public class PlayerTransformAction : CharaacterTransformAction
    {
        protected override string GetId() => GameConfig.Player;
    }
}
