/*
 * Actions that switch one or more characters between holding the weapon in hand and wearing it.
 * The base splits the subclass's id string on commas and trims each id. For each id it looks up
 * the entity, sets IsHandheld on its AvatarComponent if there is one, and calls WriteToExterior so
 * the subclass stores the same flag in the exterior data kept in GameData. An id with no entity is
 * logged and skipped without stopping the loop, and the action returns true in play mode whatever
 * was found.
 */
using Artemis;
using UnityEngine;
using Fenratro.Features;
using Fenratro.Data;
using Fenratro.Utility;
using Newtonsoft.Json;
using Fenratro.Features.Wearing;
using System;

namespace Fenratro.Flow
{
    /// <summary>
    /// 改變武器裝備狀態
    /// </summary>
    public abstract class ChangeWeaponPointAction : GameAction
    {
        [InputField("手持/佩帶 (打勾是手持)", true)]
        public bool isHandheld;

        protected abstract string GetId();

        protected abstract void WriteToExterior(Entity owner);

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            // Each piece is trimmed again before the lookup, so an NPC id of "n1, n2" resolves
            // "n1" and "n2".
            string[] ids = GetId().Trim().Split(',');
            if (ids == null)
                return false;
            for (int i = 0; i < ids.Length; i++)
            {
                Entity owner = GetEntity(ids[i].Trim());
                if (owner == null)
                {
                    Logger.Log(string.Format("沒有ID: {0}的角色, 沒辦法[改變武器放置位置]", ids[i]), Logger.LogLevel.ERROR);
                    continue;
                }
                AvatarComponent avatarComponent = owner.GetComponent<AvatarComponent>();
                if (avatarComponent != null)
                    avatarComponent.IsHandheld = isHandheld;
                // This runs even when the entity has no AvatarComponent, so the stored exterior
                // flag can change while the live avatar does not.
                WriteToExterior(owner);
            }
            return true;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", GetId(), isHandheld ? "手持武器" : "佩帶武器");
        }
    }

    [DescriptionAttribute("動作/外觀/NPC 變更武器裝備狀態")]
    [MenuOrderAttribute(2162)]
    public class NpcChangeWeaponPointAction : ChangeWeaponPointAction
    {
        [InputField("NPC 編號 (複數用,隔開)")]
        public string npcId;

        protected override string GetId()
        {
            return npcId;
        }

        protected override void WriteToExterior(Entity owner)
        {
            NpcComponent npcComponent = owner?.GetComponent<NpcComponent>();
            if (npcComponent == null)
                return;
            // The exterior entry is keyed by the NPC's ExteriorId, not by the id typed into the
            // node. If the lookup gives null, nothing is written.
            CharacterExteriorData exterior = Game.GameData.Exterior[npcComponent.Npc.ExteriorId];
            if (exterior != null)
                exterior.IsWeaponHandheld = isHandheld;
        }
    }

    [DescriptionAttribute("動作/外觀/Player 變更武器裝備狀態")]
    [MenuOrderAttribute(2163)]
    public class PlayerChangeWeaponPointAction : ChangeWeaponPointAction
    {
        protected override string GetId()
        {
            return GameConfig.Player;
        }

        protected override void WriteToExterior(Entity owner)
        {
            // The owner argument is ignored. The flag is always written to the exterior entry
            // keyed by the player constant.
            CharacterExteriorData exterior = Game.GameData.Exterior[GameConfig.Player];
            if (exterior != null)
                exterior.IsWeaponHandheld = isHandheld;
        }
    }
}
