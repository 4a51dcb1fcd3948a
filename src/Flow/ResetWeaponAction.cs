/*
 * Actions that reset the weapon appearance of one or more characters. The base splits the
 * subclass's id string on commas, trims each id and calls ResetWeapon on the AvatarComponent of
 * every entity it finds. A missing entity is reported with Debug.LogError and skipped. An entity
 * without an avatar is passed over silently. The action returns true in play mode whatever
 * happened.
 */
using Artemis;
using Fenratro.Features;
using Fenratro.Utility;
using Newtonsoft.Json;
using System;
using UnityEngine;
using Fenratro.Features.Wearing;

namespace Fenratro.Flow
{
    /// <summary>
    /// 重置武器
    /// </summary>
    public abstract class ResetWeaponAction : GameAction
    {

        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            // Trimming both the whole string and each piece means "n1, n2 " resolves to "n1" and
            // "n2".
            string[] ids = GetId().Trim().Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                Entity owner = GetEntity(ids[i].Trim());
                if (owner == null)
                {
                    Debug.LogError(string.Format("沒有ID: {0}的角色, 沒辦法[重置武器外觀]", ids[i]));
                    continue;
                }
                AvatarComponent avatarComponent = owner.GetComponent<AvatarComponent>();
                if (avatarComponent != null)
                    avatarComponent.ResetWeapon();
            }
            return true;
        }
        public override string ToString()
        {
            return string.Format("{0} 重置武器外觀", GetId());
        }
    }

    [DescriptionAttribute("動作/外觀/NPC 重置武器")]
    [MenuOrderAttribute(2164)]
    public class NpcResetWeaponAction : ResetWeaponAction
    {
        [InputField("NPC 編號 (複數用,隔開)")]
        public string npcId;

        protected override string GetId()
        {
            return npcId;
        }
    }

    [DescriptionAttribute("動作/外觀/Player 重置武器")]
    [MenuOrderAttribute(2165)]
    public class PlayerResetWeaponAction : ResetWeaponAction
    {
        protected override string GetId()
        {
            return GameConfig.Player;
        }
    }
}
