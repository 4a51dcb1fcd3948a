/*
 * Two skill actions change stats of the character named by the graph's CharacterId variable. One
 * rewrites a property's Base through the inherited Execute. The other turns the same calculation
 * into experience for an upgradable property, then runs the character's upgrade step. Both return
 * false outside play mode or when no character id is set.
 */
using Newtonsoft.Json;
using Fenratro.Utility;
using Artemis;
using Fenratro.FSM.Main;
using Fenratro.Data;

namespace Fenratro.Flow
{
    [Description("技能動作/提升屬性(數值)")]
    public class CharacterPropertyAbilityAction : AbilityCalculatorAction
    {
        [InputField("角色屬性", true)]
        public CharacterProperty property;

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
            {
                return false;
            }
            string characterId = (string)Graph?.GetVariable("CharacterId");
            if (characterId.IsNullOrEmpty())
            {
                return false;
            }
            CharacterInfoData characterInfoData = Game.GameData.Character[characterId];
            CharacterExteriorData characterExteriorData = Game.GameData.Exterior[characterId];
            // With a Base of 10, Add with value 3 gives 13, while Assign with value 3 gives 3.
            characterInfoData.Property[property].Base = Execute(characterInfoData.Property[property].Base);
            return true;
        }
        public override string ToString()
        {
            string property = EnumDisplayName.GetEnumDisplayName(typeof(CharacterProperty), this.property.ToString("g"));
            return string.Format("設定技能提升屬性 {0} {1}", property, base.ToString());
        }
    }

    [Description("技能動作/提升升級屬性(經驗)")]
    public class CharacterUpgradablePropertyAbilityAction : AbilityCalculatorAction
    {

        [InputField("角色升級屬性", true)]
        public CharacterUpgradableProperty property;

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
            {
                return false;
            }
            string characterId = (string)Graph?.GetVariable("CharacterId");
            if (characterId.IsNullOrEmpty())
            {
                return false;
            }
            CharacterInfoData characterInfoData = Game.GameData.Character[characterId];
            CharacterExteriorData characterExteriorData = Game.GameData.Exterior[characterId];
            // Execute starts from 0 here, so Add 5 gives 5 exp, Sub 5 gives -5, Assign gives the
            // value and Clear gives 0.
            int exp = Execute(0);
            characterInfoData.AddUpgradeablePropertyExp(property, exp);
            // Runs after the exp is added, so the upgrade step sees the new amount.
            characterInfoData.UpgradeProperty(false);
            return true;
        }
        public override string ToString()
        {
            string property = EnumDisplayName.GetEnumDisplayName(typeof(CharacterUpgradableProperty), this.property.ToString("g"));
            return string.Format("設定技能提升升級屬性 {0} {1}", property, base.ToString());
        }
    }
}
