/*
 * Serves as the view of the shop, which has a commodity list, an introduction panel and the
 * player's money. Show creates CtrlShop once and calls IntiShop, which calls back UpdateShop,
 * UpdateCommodityIntroduction and UpdateHasMoney. A buy runs through ExecuteBuy, then the confirm
 * window; on confirm the controller completes the purchase and the shop is built again to show the
 * new state.
 */
using Fenratro.Controller;
using UnityEngine;

namespace Fenratro.UI
{
    public class UIShop : UIForm
    {
        [SerializeField]
        private WGTabScroll shop;
        [SerializeField]
        private WGCommodityIntroduction commodityIntroduction;
        [SerializeField]
        private WGText hasMoney;

        private CtrlShop controller;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlShop(this);
            }

            FSM.SendEvent("UI");
            GameCamera.Blur(false, 0.5f);
            Input?.Push(this);
            base.Show();
            controller.IntiShop();
            SetInputSelectable(shop.Selectable);
            // The first item is selected only after the selectable is registered, so key input
            // reaches it at once.
            shop.Selectable.SetFirstSelected();
        }

        public override void Hide()
        {
            base.Hide();
            FSM.SendEvent("UI_END");
            GameCamera.Blur(true, 0.1f);
            Input?.Pop(this);
            OnUIHide?.Invoke();
            OnUIHide = null;
        }

        public override void OnKeyDown(Key key)
        {
            // Every key, Cancel included, is forwarded to the selectables first; Cancel then
            // closes the form.
            base.OnKeyDown(key);
            switch (key)
            {
                case Key.Cancel:
                    Hide();
                    break;
            }

        }

        public void UpdateShop(int dataCount)
        {
            shop.UpdateWidget(dataCount);
            // Every rebuild turns the first item on again.
            shop.IsOn(0);
        }

        public void OnShopBtnUpdated(IScrollItme item) => controller.UpdateShopBtn(item);

        public void UpdateCommodityIntroduction(CommodityIntroductionInfo commodityIntroductionInfo) => commodityIntroduction.UpdateWidget(commodityIntroductionInfo);

        public void OpenConfirmWindow(string message) => UI.OpenMessageWindow(message, ConfirmWindow_OnResult, false);

        private void ConfirmWindow_OnResult(bool result)
        {
            if (result)
            {
                controller.ConfirmBuy();
                // The shop is built again after buying, so the list and money reflect the
                // purchase.
                controller.IntiShop();
            }
        }
        public void OpenFinishWindow(string message) => UI.OpenMessageWindow(message, FinishWindow_OnResult, true);

        private void FinishWindow_OnResult(bool result)
        {

        }

        public void OpenInProgressWindow(string message) => UI.OpenMessageWindow(message, null, true);

        public void OnCommodityBtnIsOn(int index, bool isOn)
        {
            if (isOn)
            {
                controller.UpdateIntroduction(index);
            }
        }

        public void OnCommodityBtnPressed()
        {
            controller.ExecuteBuy();
        }

        /// <summary>
        /// The amount is shown as a plain integer with no formatting.
        /// </summary>
        public void UpdateHasMoney(int money)
        {
            hasMoney.Text = money.ToString();
        }
    }
}
