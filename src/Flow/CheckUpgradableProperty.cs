/*
 * Conditions on single values read from game data. These include one selected upgradable property
 * of an NPC or of the player, the player's money, and an NPC's favorability. Every check returns
 * false outside play mode, and the id-based ones also return false for an empty id. Most of them
 * pass the number to the Comparator's Execute.
 */
using Fenratro.Data;
using Fenratro.Utility;
using System.ComponentModel;
using UnityEngine;

namespace Fenratro.Flow
{
    public abstract class CheckUpgradableProperty : Comparator
    {
        [InputField("角色屬性", true)]
        public CharacterUpgradableProperty property;

        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!Application.isPlaying) return false;
            var id = GetId();
            if (id.IsNullOrEmpty()) return false;
            var character = Game.GameData.Character[id];
            // The value comes from GetUpgradeableProperty, not from the Property table that
            // CheckProperty reads.
            return Execute(character.GetUpgradeableProperty(property));
        }

        public override string ToString()
        {
            var propertyName = EnumDisplayName.GetEnumDisplayName(typeof(CharacterUpgradableProperty), property.ToString("g"));
            return $"檢查編號 : {GetId()} 的 {propertyName} {base.ToString()}";
        }
    }

    [Description("條件/檢查 NPC /檢查 NPC 升級屬性"), MenuOrder(0x432)]
    public class CheckNpcUpgradableProperty : CheckUpgradableProperty
    {
        [InputField("NPC 的 Character 編號", true)]
        public string npcId;

        /// <summary>
        /// The id is whatever was entered in the field, with no check that such a character exists.
        /// </summary>
        protected override string GetId() => npcId;
    }

    [Description("條件/檢查 Player /檢查 Player 升級屬性"), MenuOrder(0x433)]
    public class CheckPlayerUpgradableProperty : CheckUpgradableProperty
    {
        protected override string GetId() => GameConfig.Player;
    }

    [Description("條件/檢查 Player /檢查金錢"), MenuOrder(0x434)]
    public class CheckMoney : Comparator
    {
        /// <summary>
        /// Needs no id; the money total is compared directly.
        /// </summary>
        public override bool GetValue()
        {
            if (!Application.isPlaying) return false;
            return Execute(Game.GameData.Money);
        }
    }

    [Description("條件/檢查 NPC /檢查 NPC 是否可升階"), MenuOrder(0x435)]
    public class CheckFavorabilityCacRankUp : Comparator
    {
        [InputField("NPC編號", true)]
        public string npcId;

        /// <summary>
        /// The result is CanRankUp itself, so any comparator settings on this node have no effect.
        /// </summary>
        public override bool GetValue()
        {
            if (!Application.isPlaying) return false;
            if (npcId.IsNullOrEmpty()) return false;
            var fData = Game.GameData.Community[npcId].Favorability;

            return fData.CanRankUp();
        }

        /// <summary>
        /// The label leaves out base.ToString because no comparison is made.
        /// </summary>
        public override string ToString() => $"檢查編號 : {npcId} 是否可升階";
    }

    [Description("條件/檢查 NPC /檢查 NPC 好感階段"), MenuOrder(0x436)]
    public class CheckFavorabilityRank : Comparator
    {
        [InputField("NPC編號", true)]
        public string npcId;

        public override bool GetValue()
        {
            if (!Application.isPlaying) return false;
            if (npcId.IsNullOrEmpty()) return false;
            var fData = Game.GameData.Community[npcId].Favorability;

            // The favorability Level is the number compared.
            return Execute(fData.Level);
        }

        public override string ToString() => $"檢查編號 : {npcId} 的好感階段";
    }
}
