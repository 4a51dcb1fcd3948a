/*
 * Conditions that compare one CharacterProperty's Base value of a character through the
 * Comparator's Execute. Subclasses only supply the character id, taken either from a field for an
 * NPC or from GameConfig.Player. The check is false outside play mode or when the id is empty.
 */
using Fenratro.Data;
using Fenratro.Utility;
using System.ComponentModel;
using UnityEngine;

namespace Fenratro.Flow
{
    public abstract class CheckProperty : Comparator
    {
        [InputField("角色屬性", true)]
        public CharacterProperty property;

        protected abstract string GetId();

        public override bool GetValue()
        {
            // In the editor the condition is false without touching game data.
            if (!Application.isPlaying) return false;
            var id = GetId();
            if (id.IsNullOrEmpty()) return false;
            var character = Game.GameData.Character[id];
            // Only the Base part of the property is compared.
            return Execute(character.Property[property].Base);
        }
        public override string ToString()
        {
            // The enum's display name, looked up by its "g" name string, is used in the label
            // rather than the raw identifier.
            var propertyName = EnumDisplayName.GetEnumDisplayName(typeof(CharacterProperty), property.ToString("g"));
            return $"檢查編號 : {GetId()} 的 {propertyName} {base.ToString()}";
        }
    }

    [Description("條件/檢查 NPC /檢查 NPC 次級屬性"), MenuOrder(0x42E)]
    public class CheckNpcProperty : CheckProperty
    {
        [InputField("NPC 的 Character 編號", true)]
        public string npcId;

        protected override string GetId() => npcId;
    }

    [Description("條件/檢查 Player /檢查 Player 次級屬性"), MenuOrder(0x430)]
    public class CheckPlayerProperty : CheckProperty
    {
        protected override string GetId() => GameConfig.Player;
    }
}
