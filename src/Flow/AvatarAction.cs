/*
 * Weapon on/off actions for NPCs and the player. The shared base sets the avatar flag on each
 * entity, and these subclasses also write the same flag into the matching exterior record in game
 * data.
 */
using Artemis;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Features.Wearing;
using Fenratro.Flow;
using Fenratro.UI;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.Flow
{

    [Description("動作/外觀/NPC 武器開關"), MenuOrder(2160)]
    public class NpcWeaponActiveAction : WeaponActiveAction
    {
        /// <summary>
        /// Accepts one id or several separated by commas. The base class splits and trims them, and
        /// an empty entry resolves to the graph's Entity variable.
        /// </summary>
        [InputField("NPC 編號 (複數用,隔開)", false)]
        public string npcId;

        protected override string GetId() => npcId;

        protected override void WriteToExterior(Entity owner)
        {
            // The exterior key comes from the NPC's own ExteriorId, not from the entity id. An
            // entity without an NpcComponent is skipped here, even though the base class has
            // already set its avatar flag.
            var npc = owner?.GetComponent<NpcComponent>();
            if (npc == null)
                return;
            CharacterExteriorData data = Game.GameData.Exterior[npc.Npc.ExteriorId];
            if (data != null)
                data.IsWeaponActive = isActive;
        }
    }

    [Description("動作/外觀/Player 武器開關"),MenuOrder(2161)]
    public class PlayerWeaponActiveAction : WeaponActiveAction
    {
        protected override string GetId() => GameConfig.Player;

        protected override void WriteToExterior(Entity owner)
        {
            // The player's exterior is keyed directly by the player id. A missing record leaves
            // only the avatar flag changed.
            CharacterExteriorData data = Game.GameData.Exterior[GameConfig.Player];
            if (data != null)
                data.IsWeaponActive = isActive;
        }
    }
}
