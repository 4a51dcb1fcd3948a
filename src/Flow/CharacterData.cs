/*
 * Actions that edit a character's exterior record in game data: the name, the portrait and model,
 * the description, and a portrait prefix swap for identity. Each one looks the record up by the
 * entered Exterior id on every access. Outside play mode each returns false.
 */
using System;
using System.Collections.Generic;

using Fenratro.Data;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
    [MenuOrder(2300),Description("動作/變更CharacterEcterior/變更姓名")]
    public class ChangCharactereName : GameAction
    {
        [InputField("Exterior編號")]
        public string id;  

        [InputField("姓")]
        public string surName;

        [InputField("名")]
        public string name;

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
                return false;

            // Both surname and given name are overwritten, including with empty or null values.
            Game.GameData.Exterior[id].SurName = surName;
            Game.GameData.Exterior[id].Name = name;


            return true;
        }
    }

    [Description("動作/變更CharacterEcterior/變更立繪與模型"), MenuOrder(2301)]
    public class ChangeCharacterProtraitAndModel : GameAction
    {
        [InputField("Exterior編號")]
        public string id;

        [InputField("是否改變立繪")]
        public bool isChangeProtrait;

        [InputField("立繪", false)]
        public string protrait;

        [InputField("是否改變模型")]
        public bool isChangeModel;
        
        [InputField("模型", false)]
        public string model;  


        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
                return false;

            // Each part changes only when its flag is set, so an unticked part keeps its current
            // value whatever string is entered.
            if (isChangeProtrait) Game.GameData.Exterior[id].Protrait = protrait;
            if (isChangeModel) Game.GameData.Exterior[id].Model = model;

            return true;
        }
    }

    [Description("動作/變更CharacterEcterior/變更角色描述") ,MenuOrder(2302)]
    public class ChangeCharacterDescription : GameAction
    {
        [InputField("Exterior編號")]
        public string id;

        [InputField("描述", false)]
        public string description;

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
                return false;

            Game.GameData.Exterior[id].Description = description;

            return true;
        }
    }

    [Description("動作/變更CharacterEcterior/變更角色身分"), MenuOrder(2303)]
    public class ChangeCharacterIdentity : GameAction
    {
        /// <summary>
        /// Each identity maps to a two-character portrait prefix in GetValue.
        /// </summary>
        public enum Identity
        {
            [DisplayName("平民")]Civilian,
            [DisplayName("裸體")]Nude,
            [DisplayName("學生")]Student
        }


        [InputField("Exterior編號")]
        public string id;

        [InputField("轉換身分")]
        public Identity Type;

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
                return false;

            // Drops the first two characters of the current portrait and keeps the rest. The
            // portrait must have at least two characters, or Remove throws.
            var str = Game.GameData.Exterior[id].Protrait.Remove(0, 2);

            // The kept suffix gets the prefix for the chosen identity. For example, "ndA01"
            // switched to Civilian becomes "ciA01". A value outside the three cases leaves the
            // portrait untouched.
            switch (Type)
            {
                case Identity.Civilian:
                    Game.GameData.Exterior[id].Protrait = "ci" + str;
                    break;
                case Identity.Nude:
                    Game.GameData.Exterior[id].Protrait = "nd" + str;
                    break;
                case Identity.Student:
                    Game.GameData.Exterior[id].Protrait = "in" + str;
                    break;
            }
            return true;
        }
    }
}
