/*
 * Compares the sum of four upgradable properties of the player through the Comparator's Execute.
 * GetValue handles the shared steps in order: it checks for play mode and an id, looks up the
 * character, asks the subclass for the total, and then compares. Each of the three subclasses sums
 * a different group of four CharacterUpgradableProperty values.
 */
using Fenratro.Data;
using Fenratro.Utility;
using System.ComponentModel;
using UnityEngine;

namespace Fenratro.Flow
{
    public abstract class CheckTotalUpgradableProperty : Comparator
    {
        /// <summary>
        /// Returns the number to compare; subclasses add their four properties here.
        /// </summary>
        protected abstract int GetTotalProperty(CharacterInfoData character);

        protected abstract string GetId();
        /// <summary>
        /// Example: Str 10, Vit 12, Dex 8 and Spi 5 give a total of 35, which is handed to Execute.
        /// The check is false outside play mode or with an empty id.
        /// </summary>
        public override bool GetValue()
        {
            if (!Application.isPlaying) return false;
            var id = GetId();
            if (id.IsNullOrEmpty()) return false;
            var character = Game.GameData.Character[id];
            var total = GetTotalProperty(character);
            return Execute(total);
        }

        /// <summary>
        /// Gives only the comparator's text; the subclasses prepend their own label to it.
        /// </summary>
        public override string ToString() => base.ToString();
    }

    [Description("條件/檢查 Player /檢查 Player 四維總和"), MenuOrder(0x437)]
    public class CheckPlayerTotalUpgradableProperty : CheckTotalUpgradableProperty
    {
        protected override string GetId() => GameConfig.Player;

        /// <summary>
        /// Sums Str, Vit, Dex and Spi.
        /// </summary>
        protected override int GetTotalProperty(CharacterInfoData character)
        {
            return character.GetUpgradeableProperty(CharacterUpgradableProperty.Str) +
                character.GetUpgradeableProperty(CharacterUpgradableProperty.Vit) +
                character.GetUpgradeableProperty(CharacterUpgradableProperty.Dex) +
                character.GetUpgradeableProperty(CharacterUpgradableProperty.Spi);
        }

        public override string ToString() => $"檢查編號 : {GetId()} 的四維總和 {base.ToString()}";
    }

    [Description("條件/檢查 Player /檢查 Player 四藝總和"), MenuOrder(0x438)]
    public class CheckPlayerTotalArtProperty : CheckTotalUpgradableProperty
    {
        protected override string GetId() => GameConfig.Player;

        /// <summary>
        /// Sums Zither, Chess, Calligraphy and Painting.
        /// </summary>
        protected override int GetTotalProperty(CharacterInfoData character)
        {
            return character.GetUpgradeableProperty(CharacterUpgradableProperty.Zither) +
                character.GetUpgradeableProperty(CharacterUpgradableProperty.Chess) +
                character.GetUpgradeableProperty(CharacterUpgradableProperty.Calligraphy) +
                character.GetUpgradeableProperty(CharacterUpgradableProperty.Painting);
        }

        public override string ToString() => $"檢查編號 : {GetId()} 的四藝總和 {base.ToString()}";
    }

    [Description("條件/檢查 Player /檢查 Player 四軸總和"), MenuOrder(0x439)]
    public class CheckPlayerTotalPersonalityProperty : CheckTotalUpgradableProperty
    {
        protected override string GetId() => GameConfig.Player;

        /// <summary>
        /// Sums Vibrant, Cultivated, Resolute and Brave.
        /// </summary>
        protected override int GetTotalProperty(CharacterInfoData character)
        {
            return character.GetUpgradeableProperty(CharacterUpgradableProperty.Vibrant) +
                character.GetUpgradeableProperty(CharacterUpgradableProperty.Cultivated) +
                character.GetUpgradeableProperty(CharacterUpgradableProperty.Resolute) +
                character.GetUpgradeableProperty(CharacterUpgradableProperty.Brave);
        }

        public override string ToString() => $"檢查編號 : {GetId()} 的四軸總和 {base.ToString()}";
    }
}
