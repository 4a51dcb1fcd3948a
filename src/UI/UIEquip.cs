/*
 * Equipment screen with three slot widgets. It refreshes when the home screen changes character,
 * and it opens the inventory to pick gear for a slot. Show creates CtrlEquip on first use and
 * subscribes to UIHome.OnCharacterChanged. Hide removes that subscription, so events only arrive
 * while the screen is shown. A successful pick in the inventory window refreshes both the
 * equipment and the home screen's character properties.
 */
using Fenratro.Controller;
using Fenratro.Data;
using UnityEngine;

namespace Fenratro.UI {

    public class UIEquip : UIForm {

        [SerializeField]
        private WGPropsIntroduction weapon;

        [SerializeField]
        private WGPropsIntroduction armor;

        [SerializeField]
        private WGPropsIntroduction accessories;

        private CtrlEquip controller;

        private UIHome home;

        private WGTab tab;

        protected override void Awake() {
            base.Awake();
            tab = GetComponent<WGTab>();
            SetInputSelectable(GetComponent<InputSelectable>());
        }

        public override void Show() {
            if (controller == null) {
                controller = new CtrlEquip(this);
            }
            base.Show();
            // home is looked up again on every Show and can be null. Hide unsubscribes from the
            // same instance.
            home = UI.Get<UIHome>();
            if (home != null)
                home.OnCharacterChanged += Home_OnCharacterChanged;
        }

        public override void Hide() {
            if (home != null)
                home.OnCharacterChanged -= Home_OnCharacterChanged;
            base.Hide();
        }

        private void Home_OnCharacterChanged(CharacterMapping mapping) {
            controller.OnCharacterChanged(mapping);
            // After a character change the tab goes back to its first page, so the view does not
            // show the previous character's selection.
            tab.IsOn(0);
        }

        public void UpdateWeapon(PropsIntroductionInfo propsIntroductionInfo) => weapon.UpdateWidget(propsIntroductionInfo);

        public void UpdateArmor(PropsIntroductionInfo propsIntroductionInfo) => armor.UpdateWidget(propsIntroductionInfo);

        public void UpdateAccessories(PropsIntroductionInfo propsIntroductionInfo) => accessories.UpdateWidget(propsIntroductionInfo);

        public void OnWeaponBtnPressed() => controller.SortInventory(EquipType.Weapon);

        /// <summary>
        /// The armor button maps to EquipType.Cloth, and the accessories button maps to
        /// EquipType.Jewelry.
        /// </summary>
        public void OnArmorBtnPressed() => controller.SortInventory(EquipType.Cloth);

        public void OnAccessoriesBtnPressed() => controller.SortInventory(EquipType.Jewelry);

        public void OpenPropsWindow(InventoryWindowInfo inventoryWindowInfo) {
            var window = UI.Open<UIInventoryWindow>();
            window.OpenWindow(inventoryWindowInfo, PropsWindow_OnResult);
        }

        /// <summary>
        /// Nothing is refreshed when the window returns false. A true result refreshes the
        /// equipment, then the character properties on home.
        /// </summary>
        private void PropsWindow_OnResult(bool result) {
            if (result) {
                controller.UpdateEquip();
                home.UpdateCharacterProperty();
            }
        }

        public void OpenInventoryEmptyWindow(string message) => UI.OpenMessageWindow(message);
    }
}
