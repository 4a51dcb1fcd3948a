/*
 * Game actions that replace every accessory on one character with a comma-separated list of
 * accessory names. The abstract base gets the target id from its subclass: an NPC id field or the
 * player constant. It resolves the entity and requires an AvatarComponent. It then clears all
 * current accessories and attaches each listed name to an attach point read from inside that name.
 * Failures are written to the error log, and the node returns false only when the entity or its
 * avatar is missing.
 */
using Artemis;
using Fenratro.Features;
using Fenratro.Features.Wearing;
using Fenratro.Utility;
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Fenratro.Flow
{
    /// <summary>
    /// 改變配件
    /// </summary>
    public abstract class ChangeAccessoryAction : GameAction
    {
        [InputField("配件名稱 (複數用,隔開)")]
        public string accessory;

        /// <summary>
        /// 獲取對象ID
        /// </summary>
        /// <returns>對象ID</returns>
        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            string id = GetId();
            Entity entity = GetEntity(id);
            if (entity == null)
            {
                Logger.Log(string.Format("沒有ID: {0}的角色, 沒辦法[改變配件]", id), Logger.LogLevel.ERROR);
                return false;
            }
            
            AvatarComponent avatar = null;
            avatar = entity.GetComponent<AvatarComponent>();
            if (avatar == null)
            {
                Logger.Log(string.Format("ID: {0}的角色沒有AvatarComponent, 沒辦法[改變配件]", id), Logger.LogLevel.ERROR);
                return false;
            }

            // Existing accessories are removed before any name is checked. If every listed name is
            // rejected, the character is left with no accessories and the action still returns
            // true.
            avatar.RemoveAllAccessory();

            string[] accessories = accessory.Trim().Split(',');
            for (int i = 0; i < accessories.Length; i++)
            {
                string ac = accessories[i].Trim();
                // A name without the "ac" prefix is logged and skipped. The remaining names in the
                // list are still applied.
                if (!ac.StartsWith("ac"))
                {
                    Logger.Log(string.Format("{0}不是屬於配件, 不能裝在{1}身上", ac, id), Logger.LogLevel.ERROR);
                    continue;
                }
                // The attach point is taken from the fourth character of the name, so a name must
                // have at least four characters. For "ac_3", Substring(3, 1) gives "3", which
                // Enum.Parse accepts as the numeric value of AttachPointType.
                string s_type = ac.Substring(3, 1);
                AttachPointType type = (AttachPointType)Enum.Parse(typeof(AttachPointType), s_type);
                avatar.ChangeAccessory(type, ac, false);
            }
            return true;
        }
        public override string ToString()
        {
            return string.Format("{0} 改變配件", GetId());
        }
    }

    [MenuOrderAttribute(2166)]
    [DescriptionAttribute("動作/外觀/NPC 隱藏武器並裝上配件")]
    public class NpcChangeAccessoryAction : ChangeAccessoryAction
    {
        [InputField("NPC 編號", true)]
        public string npcId;

        protected override string GetId()
        {
            return npcId;
        }
    }

    [DescriptionAttribute("動作/外觀/Player 隱藏武器並裝上配件")]
    [MenuOrderAttribute(2167)]
    public class PlayerChangeAccessoryAction : ChangeAccessoryAction
    {
        protected override string GetId()
        {
            return GameConfig.Player;
        }
    }
}
