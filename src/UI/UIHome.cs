/*
 * Home menu window with tabs, a community list for choosing which character is shown, and panels
 * for money, basic info, overview, properties and four attributes. Show builds a CtrlHome on first
 * use, hides the resident UI and lets the controller refresh. The panel update methods are called
 * by the controller, while list events and key presses are passed back to it. Hide closes every
 * panel and the tab bar, restores the resident UI, and runs the one-shot OnUIHide callback before
 * clearing it.
 */
using Fenratro.Controller;
using Fenratro.Data;
using System;
using UnityEngine;

namespace Fenratro.UI
{
    public class UIHome : UIFormTab
    {
        [SerializeField]
        private WGText money;
        [SerializeField]
        private WGTabScroll community;
        [SerializeField]
        private WGBasicInfo basicInfo;
        [SerializeField]
        private WGCharacterProperty property;
        [SerializeField]
        private WGFourAttributes fourAttributes;
        [SerializeField]
        private WGOverview overview;

        /// <summary>
        /// Raised through NotifyCharacterChanged so other listeners learn which character is now
        /// shown.
        /// </summary>
        public event Action<CharacterMapping> OnCharacterChanged;
        /// <summary>
        /// Reads and writes the base controller field cast to CtrlHome; it reads as null if that
        /// field holds another type.
        /// </summary>
        protected CtrlHome controller { get => ctrl as CtrlHome; set => ctrl = value; }

        public override void Show()
        {
            // The controller is built only once, with this list of screen types; later calls to
            // Show reuse it.
            if (controller == null)
            {
                Type[] types = new Type[]{
                typeof(UIStatus),
                typeof(UIMartialArts),
                typeof(UIEquip),
                typeof(UIMedicine),
                typeof(UIInventory),
                };
                controller = new CtrlHome(this, types);
            }
            // The resident UI stays hidden while the menu is open and is reopened in Hide.
            UI?.HideResidentUI();
            base.Show();
            controller.OnShow();
        }

        public override void Hide()
        {
            HideCommunity();
            HideBasicInfo();
            HideOverview();
            HideProperty();
            HideFourAttributes();
            tab.Hide();

            base.Hide();
            UI?.OpenResidentUI();
            // The callback is cleared after one use, so a caller such as the party selection
            // screen must set it again each time it opens the menu.
            OnUIHide?.Invoke();
            OnUIHide = null;
        }

        #region WGMoney
        /// <summary>
        /// 更新金錢數量
        /// </summary>
        /// <param name="money"></param>
        public void UpdateMoney(string money) => this.money.Text = money;
        #endregion

        #region WGCommunity
        /// <summary>
        /// 更新社群
        /// </summary>
        /// <param name="dataCount"></param>
        public void UpdateCommunity(int dataCount) => community.UpdateWidget(dataCount, false);

        /// <summary>
        /// Called for each visible row of the community list; the controller fills in the row.
        /// </summary>
        public void OnCommunityBtnUpdated(IScrollItme item) => controller.UpdateCommunityBtn(item);

        public void HideCommunity() => community.Hide();
        #endregion

        #region WGBasicInfo
        public void UpdateBasicInfo(BasicInfo info) => basicInfo.UpdateWidget(info);

        public void HideBasicInfo() => basicInfo.Hide();
        #endregion

        #region WGOverview
        public void UpdateOverview(string id) => overview.UpdateWidget(id);

        public void HideOverview() => overview.Hide();
        #endregion

        #region Property
        /// <summary>
        /// 更新屬性
        /// </summary>
        public void UpdateCharacterProperty() => controller.UpdateCharacterProperty(true);
        /// <summary>
        /// 更新屬性
        /// </summary>
        /// <param name="propertyInfo"></param>
        public void UpdateProperty(PropertyInfo propertyInfo) => property.UpdateWidget(propertyInfo);

        public void HideProperty() => property.Hide();
        #endregion

        #region FourAttributes
        public void UpdateFourAttributes(FourAttributesInfo fourAttributesInfo) => fourAttributes.UpdateWidget(fourAttributesInfo);

        public void HideFourAttributes() => fourAttributes.Hide();
        #endregion

        public void NotifyCharacterChanged(CharacterMapping mapping)
        {
            OnCharacterChanged?.Invoke(mapping);
        }


        public void SelectCharacter(int index) => community.IsOn(index);

        /// <summary>
        /// Only a row being turned on changes the character; turning a row off does nothing here.
        /// </summary>
        public void OnCommunityBtnIsOn(int index, bool isOn)
        {
            if (isOn) controller.ChangeCharacter(index);
        }

        /// <summary>
        /// While the community list is active, LT and RT move its selection left or right and stop
        /// there; otherwise they go to the base handler, as every other key does except Home, which
        /// closes the menu.
        /// </summary>
        public override void OnKeyDown(Key key)
        {
            switch (key)
            {
                case Key.LT:
                    if (community.isActiveAndEnabled)
                    {
                        community.Selectable.CurrentSelected = community.Selectable.FindNavigation(Direction.Left);
                        return;
                    }
                    break;

                case Key.RT:
                    if (community.isActiveAndEnabled)
                    {
                        community.Selectable.CurrentSelected = community.Selectable.FindNavigation(Direction.Right);
                        return;
                    }
                    break;

                case Key.Home:
                    Hide();
                    return;
            }
            base.OnKeyDown(key);
        }
    }
}
