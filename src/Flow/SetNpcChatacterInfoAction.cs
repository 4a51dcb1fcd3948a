/*
 * Points an NPC's data record at another CharacterInfo id.
 */
using Newtonsoft.Json;
using UnityEngine;
using Fenratro.Data;
using Fenratro.Components;
using Fenratro.UI;
using Fenratro.Events;
using Fenratro.Utility;
namespace Fenratro.Flow
{
[Description("動作/NPC 設定/修改NPC的CharacterInfo")]
[MenuOrder(2086)]
public class SetNpcChatacterInfoAction : GameAction {
    [InputField("NPC 編號")]
    public string NpcId;

    [InputField("ChatacterInfo 編號")]
    public string InfoId;

    public override bool GetValue() {
        // Edit mode or an empty NPC id returns false; an unknown NPC id still returns true with
        // nothing changed.
        if (!Application.isPlaying || NpcId.IsNullOrEmpty())
            return false;
        
        var npc = Game.Data.Get<Npc>(NpcId);
        if (npc != null)
            npc.CharacterInfoId = InfoId;
        return true;
    }

    public override string ToString() {
        return $"修改Npc : {NpcId} 的角色資訊為 : {InfoId}";
    }
}
}
