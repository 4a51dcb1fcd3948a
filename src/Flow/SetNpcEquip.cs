/*
 * Has a character use an inventory item, finding the character either directly or through an NPC's
 * CharacterInfo id.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using Fenratro.Data;
using Fenratro.Components;
using Fenratro.UI;
using Fenratro.Events;
using Fenratro.Utility;
namespace Fenratro.Flow
{

[Description("動作/NPC 設定/NPC使用道具")]
[MenuOrder(2087)]
public class SetNpcEquip : GameAction {

    [InputField("NPC編號", false)]    
    public string NpcId;

    [InputField("道具編號", false)]
    public string propsId;
    public override bool GetValue() {
        if (!Application.isPlaying || NpcId.IsNullOrEmpty())
            return false;

        var props = Game.Data.Get<Props>(propsId);

        // The test is a substring match: any id that contains the player id is looked up directly
        // in the character table.
        if(NpcId.Contains(GameConfig.Player))
        {
            var info = Game.GameData.Character[NpcId];
            Game.GameData.Inventory.UseProps(propsId, info);

        }else
        {
            var npc = Game.Data.Get<Npc>(NpcId);
            if (npc == null)
                return false;
            // Other NPCs use the character info their Npc record points to, so
            // SetNpcChatacterInfoAction changes which character the item is used on.
            var info = Game.GameData.Character[npc.CharacterInfoId];
            Game.GameData.Inventory.UseProps(propsId, info);
        }             

        return true;
    }
    public override string ToString() {
        return $"Npc : {NpcId} 使用道具 : {propsId}";
    }
}
}
