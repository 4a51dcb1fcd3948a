/*
 * Keeps a working copy of one character's four upgradeable levels and a pool of unspent points
 * while the attributes window is open, and sends display strings to the view. SetFourAttributes
 * must run first: it stores infoId, reads the four levels from GameData.Character and pushes them
 * to the view together with the current point count. The Calculate* entry points record which
 * attribute and which direction, then ExecuteCalculate moves one point between the pool and that
 * attribute. The character is only changed when SetFourAttributeResult copies the working values
 * back.
 */
using Fenratro.Data;

namespace Fenratro.UI {
    public class CtrlFourAttributesWindow : CtrlFrom {
        private string infoId;

        private const string Description = "Description_";

        private int str;
        private int vit;
        private int dex;
        private int spr;

        /// <summary>
        /// Unspent points. Only ExecuteCalculate changes it: an add takes one from the pool and a
        /// subtract gives one back.
        /// </summary>
        private int point;

        /// <summary>
        /// The last attribute and direction requested, stored so that ExecuteCalculate can run
        /// without arguments and can be called again to repeat the same step.
        /// </summary>
        private CharacterUpgradableProperty fourAttributes;

        private bool isAdd;

        private UIFourAttributesWindow view;

        public CtrlFourAttributesWindow(UIFourAttributesWindow view) {
            this.view = view;
        }

        public void SetFourAttributes(string infoId) {
            this.infoId = infoId;
            var characterInfo = GameData.Character[infoId];
            str = characterInfo.GetUpgradeablePropertyLevel(CharacterUpgradableProperty.Str);
            vit = characterInfo.GetUpgradeablePropertyLevel(CharacterUpgradableProperty.Vit);
            dex = characterInfo.GetUpgradeablePropertyLevel(CharacterUpgradableProperty.Dex);
            spr = characterInfo.GetUpgradeablePropertyLevel(CharacterUpgradableProperty.Spi);
            FourAttributesInfo info = new FourAttributesInfo() {
                Str = str.ToString(),
                Vit = vit.ToString(),
                Dex = dex.ToString(),
                Spr = spr.ToString(),
                Point = point.ToString(),
                IsEdit = true
            };
            view.UpdateFourAttributes(info);
        }

        /// <summary>
        /// Needs infoId from an earlier SetFourAttributes call. This writes only the four levels;
        /// the point pool is not saved to the character.
        /// </summary>
        public void SetFourAttributeResult() {
            var characterInfo = GameData.Character[infoId];
            characterInfo.SetUpgradeablePropertyLevel(CharacterUpgradableProperty.Str, str);
            characterInfo.SetUpgradeablePropertyLevel(CharacterUpgradableProperty.Vit, vit);
            characterInfo.SetUpgradeablePropertyLevel(CharacterUpgradableProperty.Dex, dex);
            characterInfo.SetUpgradeablePropertyLevel(CharacterUpgradableProperty.Spi, spr);
        }

        public void SetStrDescription() => SetDescription(CharacterUpgradableProperty.Str);

        public void SetVitDescription() => SetDescription(CharacterUpgradableProperty.Vit);

        public void SetDexDescription() => SetDescription(CharacterUpgradableProperty.Dex);

        public void SetSprDescription() => SetDescription(CharacterUpgradableProperty.Spi);

        private void SetDescription(CharacterUpgradableProperty property) {
            // The lookup key is the prefix plus the enum name, so Spi gives "Description_Spi". If
            // there is no table entry, the view receives null.
            var text = Data.Get<StringTable>(string.Format("{0}{1}", Description, property.ToString()))?.Text;
            view.UpdateDescription(text);
        }

        public void CalculateStr(bool isAdd) => Calculate(CharacterUpgradableProperty.Str, isAdd);

        public void CalculateVit(bool isAdd) => Calculate(CharacterUpgradableProperty.Vit, isAdd);

        public void CalculateDex(bool isAdd) => Calculate(CharacterUpgradableProperty.Dex, isAdd);

        public void CalculateSpr(bool isAdd) => Calculate(CharacterUpgradableProperty.Spi, isAdd);

        private void Calculate(CharacterUpgradableProperty fourAttributes, bool isAdd) {
            this.fourAttributes = fourAttributes;
            this.isAdd = isAdd;
            ExecuteCalculate();
        }

        public void ExecuteCalculate() {
            // An add is refused when the pool is empty. A subtract is not checked here. Example:
            // point 2, str 5, CalculateStr(true) gives value 1, point 1 and str 6.
            if (isAdd && point <= 0) return;
            int value = isAdd ? 1 : -1;
            // The pool moves opposite to the attribute, so the pool plus the handled attribute
            // stays the same. The pool changes even when the default branch runs.
            point -= value;
            switch (fourAttributes) {
                case CharacterUpgradableProperty.Str:
                    str += value;
                    view.UpdateStr(str.ToString(), point.ToString());
                    break;

                case CharacterUpgradableProperty.Vit:
                    vit += value;
                    view.UpdateVit(vit.ToString(), point.ToString());
                    break;

                case CharacterUpgradableProperty.Dex:
                    dex += value;
                    view.UpdateDex(dex.ToString(), point.ToString());
                    break;

                case CharacterUpgradableProperty.Spi:
                    spr += value;
                    view.UpdateSpr(spr.ToString(), point.ToString());
                    break;

                default:
                    break;
            }
        }
    }
}
