/*
 * Forge screen. It shows money, blacksmith level markers, a tab strip of equipment groups, an
 * equipment list with a detail panel, and an animated stove. It creates its CtrlForge on the first
 * Show and forwards tab, list and button events to it; the controller pushes data back through the
 * Update methods. Forging goes through a confirm window. A positive answer calls ConfirmForge and
 * plays the stove's pressed animation.
 */
using Fenratro.Controller;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI
{
    public class UIForge : UIForm
    {
        [SerializeField] private WGText money = null;

        /// <summary>
        /// One object per level marker, shown from the start of the array up to the current level.
        /// </summary>
        [SerializeField] private GameObject[] blacksmithLevel = null;

        [SerializeField] private WGTab tab = null;

        [SerializeField] private WGTabScroll equip = null;

        [SerializeField] private WGEquipIntroduction equipIntroduction = null;

        [SerializeField] private UIDynamic stove = null;

        [SerializeField] private List<GameObject> TabNotices = null;

        private CtrlForge controller;

        protected override void Awake()
        {
            base.Awake();
            // Makes the equipment list the selectable target for input navigation.
            SetInputSelectable(equip.Selectable);
        }

        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlForge(this);
            }
            Game.FSM.SendEvent("UI");
            Input?.Push(this);
            base.Show();
            tab.Show();
            controller.OnShow();
            // Comes after controller.OnShow, so selecting the first tab can ask the controller for
            // equipment data.
            tab.IsOn(0);
            // The stove starts in its normal animation state each time the screen opens.
            stove?.Play(GameConfig.Normal);
        }

        public override void Hide()
        {
            base.Hide();
            // Unlike the elective screen, leaving the forge always sends UI_END.
            Game.FSM.SendEvent("UI_END");
            Input?.Pop(this);

            OnUIHide?.Invoke();
            // Cleared after invoking, so a hide callback fires only once.
            OnUIHide = null;
        }

        public void UpdateMoney(string money) => this.money.Text = money;

        /// <summary>
        /// Shows markers with index below level. Example: level 2 with 5 markers shows the first
        /// two. A level of 0 or less hides all markers.
        /// </summary>
        public void UpdateBlacksmithLevel(int level)
        {
            for (int i = 0; i < blacksmithLevel.Length; i++)
            {
                if (i < level)
                    blacksmithLevel[i].SetActive(true);
                else
                    blacksmithLevel[i].SetActive(false);
            }
        }

        public void HideTabBtn(int index) => tab.HideTabBtn(index);

        public void OnTabBtnIsOn(int index, bool isOn)
        {
            if (isOn)
                controller.UpdateForge(index);
        }

        /// <summary>
        /// On reset the first row is selected. With reExecute, which is the default, the list's
        /// ExecuteTabIsOn is called as well.
        /// </summary>
        public void UpdateEquip(int dataCount, bool isReset, bool reExecute = true)
        {
            equip.UpdateWidget(dataCount, isReset);
            if (isReset)
            {
                equip.IsOn(0);
            }
            if (reExecute)
            {
                equip.ExecuteTabIsOn();
            }
        }

        public void UpdateTabNotice(int index, bool isOn)
        {
            // The index must fall within TabNotices, or the list indexer throws.
            TabNotices[index].SetActive(isOn);
        }

        public void OnEquipBtnUpdated(IScrollItme item) => controller.UpdateEquipBtn(item);

        public void UpdateEquipIntroduction(EquipIntroductionInfo equipIntroductionInfo)
            => equipIntroduction.UpdateWidget(equipIntroductionInfo);

        public void OnEquipBtnIsOn(int index, bool isOn)
        {
            if (isOn)
                controller.UpdateIntroduction(index);
        }

        public void OnEquipBtnPressed() => controller.ExecuteForge();

        public void OpenConfirmWindow(string message)
            => this.UI.OpenMessageWindow(message, ConfirmWindow_OnResult, false);

        private void ConfirmWindow_OnResult(bool result)
        {
            if (result)
            {
                controller.ConfirmForge();
                stove.Play(GameConfig.Pressed);
            }
        }

        public void OpenConditionFailWindow(string message)
            => this.UI.OpenMessageWindow(message, null, true);

        public override void OnKeyDown(Key key)
        {
            switch (key)
            {
                case Key.LB:  // Left
                    tab.Selectable.CurrentSelected = tab.Selectable.FindNavigation(Direction.Left);
                    break;

                case Key.RB:  // Right
                    tab.Selectable.CurrentSelected = tab.Selectable.FindNavigation(Direction.Right);
                    break;

                // Cancel always closes the forge.
                case Key.Cancel:  // Back
                    Hide();
                    break;

                default:
                    base.OnKeyDown(key);
                    break;
            }
        }
    }
}
