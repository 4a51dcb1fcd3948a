/*
 * Drives the alchemy screen for the recipes the player has learned. The screen works as two
 * panels. The recipe list takes keys in the AlchemyList state, and the quantity panel takes them
 * in AlchemyDeal. SetInput and SetStatusCover are the view hooks that mark which panel is live.
 * Picking a recipe refreshes its introduction and resets the quantity. Refining goes through a
 * confirm window, and a confirmed refine reloads the whole screen through IntiAlchemy. The
 * controller is created on the first Show and kept for later showings.
 */
using Fenratro.Controller;
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// 煉丹介面: 列出已學會的丹方, 選一項後調整數量並花錢煉製. 輸入全轉給 CtrlAlchemy,
    /// 它在丹方列表 (AlchemyList) 與數量調整 (AlchemyDeal) 兩個狀態間切換.
    /// </summary>
    public class UIAlchemy : UIForm
    {
        [SerializeField] private WGTabScroll elixir;
        [SerializeField] private WGElixirIntroduction elixirIntroduction;
        [SerializeField] private WGAlchemyDeal alchemyDeal;
        [SerializeField] private GameObject empty;
        [SerializeField] private GameObject ListCover;
        [SerializeField] private GameObject QuantityCover;

        /// <summary>
        /// Created once on the first Show and reused, so the controller's state outlives hiding and
        /// showing again.
        /// </summary>
        private CtrlAlchemy controller;

        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlAlchemy(this);
            }
            // The "UI" event and the blur are undone in Hide by "UI_END" and the opposite blur, so
            // Show and Hide must come in pairs.
            Game.FSM.SendEvent("UI");
            Game.MainCamera.Blur(false, 0.5f, null, 1.5f);
            // Pushing onto the input stack routes keys to OnKeyDown until Hide pops it.
            Input?.Push(this);
            base.Show();
            // Runs after base.Show, so the controller fills widgets that are already showing.
            controller.IntiAlchemy();
        }

        public override void Hide()
        {
            base.Hide();
            Game.FSM.SendEvent("UI_END");
            Game.MainCamera.Blur(true, 0.1f, null, 1.5f);
            Input?.Pop(this);
            // Handlers are cleared after the call, so each subscription fires on only one hiding.
            OnUIHide?.Invoke();
            OnUIHide = null;
        }

        /// <summary>
        /// With dataCount 0, the empty marker shows and no entry is selected. With 3, the first
        /// entry is selected.
        /// </summary>
        public void UpdateElixir(int dataCount)
        {
            elixir.UpdateWidget(dataCount, true);
            if (empty != null)
                empty.SetActive(dataCount <= 0);
            if (dataCount > 0)
                elixir.IsOn(0);
        }

        public void OnElixirBtnUpdated(IScrollItme item) => controller.UpdateElixirBtn(item);

        /// <summary>
        /// Only a selection reacts; deselection is ignored. Each newly chosen recipe starts from a
        /// fresh quantity panel.
        /// </summary>
        public void OnElixirBtnIsOn(int index, bool isOn)
        {
            if (isOn)
            {
                controller.UpdateIntroduction(index);
                controller.ResetAlchemyDeal();
            }
        }

        public void UpdateElixirIntroduction(ElixirIntroductionInfo info) => elixirIntroduction.UpdateWidget(info);

        public void UpdateAlchemyDeal(AlchemyDealInfo info) => alchemyDeal.UpdateWidget(info);

        public void OnAddBtnDown() => controller.UpdateAlchemyDeal(1);

        public void OnSubBtnDown() => controller.UpdateAlchemyDeal(-1);

        public void OnDealBtnPressed() => controller.ExecuteRefining();

        public void OpenConfirmWindow(string message) => UI.OpenMessageWindow(message, ConfirmWindow_OnResult);

        /// <summary>
        /// A cancel does nothing. A confirm refines and then calls IntiAlchemy, so the list and
        /// counts reflect what was spent and made.
        /// </summary>
        private void ConfirmWindow_OnResult(bool result)
        {
            if (result)
            {
                controller.ConfirmRefining();
                controller.IntiAlchemy();
            }
        }

        /// <summary>
        /// The recipe list's Selectable takes input only in the list state. Outside it, the list is
        /// removed so navigation cannot move the selection.
        /// </summary>
        public void SetInput(CtrlAlchemy.Status status)
        {
            if (status == CtrlAlchemy.Status.AlchemyList)
                SetInputSelectable(elixir.Selectable);
            else
                RemoveInputSelectable(elixir.Selectable);
        }

        /// <summary>
        /// Covers the panel that is not active: the list is covered while adjusting the quantity,
        /// and the quantity panel is covered while browsing the list.
        /// </summary>
        public void SetStatusCover(CtrlAlchemy.Status status)
        {
            if (ListCover != null) ListCover.SetActive(status == CtrlAlchemy.Status.AlchemyDeal);
            if (QuantityCover != null) QuantityCover.SetActive(status == CtrlAlchemy.Status.AlchemyList);
        }

        public override void OnKeyDown(Key key)
        {
            // The base handler sees every key before the state-specific handling below.
            base.OnKeyDown(key);
            switch (key)
            {
                // Cancel backs out one step: from the quantity panel to the list, and from the
                // list it closes the screen.
                case Key.Cancel:
                    if (controller.status == CtrlAlchemy.Status.AlchemyDeal)
                        controller.ChangeStatus(CtrlAlchemy.Status.AlchemyList);
                    else
                        Hide();
                    break;
                // Submit moves forward: from the list into the quantity panel, and from there it
                // starts refining.
                case Key.Submit:
                    if (controller.status == CtrlAlchemy.Status.AlchemyList)
                        controller.ChangeStatus(CtrlAlchemy.Status.AlchemyDeal);
                    else
                        OnDealBtnPressed();
                    break;
                // Right adds 1 and left subtracts 1, but only in the quantity state. In the list
                // state these keys do nothing here.
                case Key.LeftAxisRight:
                case Key.DPadRight:
                    if (controller.status == CtrlAlchemy.Status.AlchemyDeal)
                        OnAddBtnDown();
                    break;
                case Key.LeftAxisLeft:
                case Key.DPadLeft:
                    if (controller.status == CtrlAlchemy.Status.AlchemyDeal)
                        OnSubBtnDown();
                    break;
            }
        }
    }
}
