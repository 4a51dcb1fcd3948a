/*
 * Runs the pawnshop screen, where the player picks an item from tabbed lists and sells a chosen
 * amount of it. The view forwards every click and key to a CtrlPawnshop controller, which it
 * creates on the first Show. The controller switches between two states: PawnshopList, where the
 * item list takes input and left/right change tabs, and PawnshopDeal, where left/right change the
 * amount. Holding an amount key speeds up the change through heldTime, which Update grows each
 * frame. After a confirmed sale, the ResetScroll flag makes the next list update scroll back to
 * the top.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.UI.Component;
using Fenratro.Utility;
using Fenratro.Controller;
using Fenratro.Events;

namespace Fenratro.UI
{
    public class UIPawnshop : UIForm
    {
        [SerializeField] private WGTab tab;
        [SerializeField] private WGTabScroll props;
        [SerializeField] private WGElixirIntroduction propsIntroduction;
        [SerializeField] private WGAlchemyDeal itemdeal;
        [SerializeField] private GameObject empty;
        [SerializeField] private GameObject ListCover;
        [SerializeField] private GameObject QuantityCover;

        /// <summary>
        /// IsAddBtnDown and IsSubBtnDown share the single heldTime counter, so releasing either key
        /// resets the speed-up for both.
        /// </summary>
        bool IsAddBtnDown = false;
        float heldTime = 0;
        bool IsSubBtnDown = false;

        /// <summary>
        /// Set only after a confirmed sale and cleared by UpdateProps, so it forces exactly one
        /// scroll reset.
        /// </summary>
        private bool ResetScroll = false;

        /// <summary>
        /// The selected tab for key navigation; Show sets it back to 0, and the key handlers keep
        /// it within the tab's navigation count.
        /// </summary>
        int tabindex = 0;

        CtrlPawnshop controller = null;

        protected override void Awake()
        {
            base.Awake();
        }


        /// <summary>
        /// Creates the controller lazily and keeps it for later opens, then sends the FSM "UI"
        /// event, blurs the camera and pushes this form onto the input stack, in the reverse order
        /// of Hide.
        /// </summary>
        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlPawnshop(this);
            }

            Game.FSM.SendEvent("UI");

            Game.MainCamera.Blur(false, 0.5f, null, 1.5f);
            
            Input?.Push(this);
            
            base.Show();
            tab.Show();
            SetInputSelectable(props.Selectable);
            tabindex = 0;
            // Turns on the first tab and then the first item, so the list and its introduction are
            // filled as soon as the screen opens.
            tab.IsOn(tabindex);
            props.IsOn(0);
        }

        /// <summary>
        /// OnUIHide is called once and then cleared, so a callback set for one opening never fires
        /// on a later close.
        /// </summary>
        public override void Hide()
        {
            tab.Hide();
            base.Hide();
            Game.FSM.SendEvent("UI_END");
            Game.MainCamera.Blur(true, 0.1f, null,1.5f);
            Input?.Pop(this);

            OnUIHide?.Invoke();
            OnUIHide = null;
        }

        /// <summary>
        /// Any tab toggle sends the screen back to list mode, but only the tab that is turning on
        /// sorts the list.
        /// </summary>
        public void OnTabBtnIsOn(int index, bool isOn)
        {
            controller.ChangeStatus(CtrlPawnshop.Status.PawnshopList);
            if (isOn)
            {
                //當按到PropsTab時
                controller.Sort(index);
            }
        }
        public void OnMouseClick()
        {
            if (controller.status == CtrlPawnshop.Status.PawnshopList)
                controller.ChangeStatus(CtrlPawnshop.Status.PawnshopDeal);
        }

        #region input key

        /// <summary>
        /// Cancel steps back from deal mode to list mode and closes the shop only when already in
        /// list mode.
        /// </summary>
        public override void OnKeyDown(Key key)
        {
            base.OnKeyDown(key);
            switch (key)
            {
                case Key.Cancel:
                    {
                        if (controller.status == CtrlPawnshop.Status.PawnshopDeal)
                            controller.ChangeStatus(CtrlPawnshop.Status.PawnshopList);
                        else
                            Hide();
                        break;
                    }
                case Key.LeftAxisRight:
                case Key.DPadRight:
                    if (controller.status == CtrlPawnshop.Status.PawnshopList)
                    {
                        // Stops at the last tab; for example, with 3 tabs and tabindex 2, pressing
                        // right does nothing.
                        if (tabindex + 1 >= tab.Selectable.InputNavigations.Count)
                            return;
                        tabindex++;
                        tab.IsOn(tabindex);
                    }
                    else if (controller.status == CtrlPawnshop.Status.PawnshopDeal)
                    {
                        OnAddBtnDown();
                    }
                    break;
                case Key.LeftAxisLeft:
                case Key.DPadLeft:
                    if (controller.status == CtrlPawnshop.Status.PawnshopList)
                    {
                        if (tabindex - 1 < 0)
                            return;
                        tabindex--;
                        tab.IsOn(tabindex);
                    }
                    else if (controller.status == CtrlPawnshop.Status.PawnshopDeal)
                    {
                        OnSubBtnDown();
                    }
                    break;
                case Key.Submit:
                    if (controller.status == CtrlPawnshop.Status.PawnshopList)
                        controller.ChangeStatus(CtrlPawnshop.Status.PawnshopDeal);
                    else if (controller.status == CtrlPawnshop.Status.PawnshopDeal)
                    {
                        OnDealBtnPressed();    
                    }
                    break;
                // X and Y are received but do nothing on this screen.
                case Key.X:
                    break;
                case Key.Y:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Covers the half that is not active: in list mode the quantity panel is covered, and in
        /// deal mode the item list is covered.
        /// </summary>
        public void SetStatusCover(CtrlPawnshop.Status status)
        {
            switch (status)
            {
                case CtrlPawnshop.Status.PawnshopList:
                    ListCover.SetActive(false);
                    QuantityCover.SetActive(true);
                    break;
                case CtrlPawnshop.Status.PawnshopDeal:
                    ListCover.SetActive(true);
                    QuantityCover.SetActive(false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Releasing left or right ends a hold; key-ups in list mode are ignored unless a hold is active.
        /// </summary>
        public override void OnKeyUp(Key key)
        {
            switch (key)
            {
                case Key.LeftAxisLeft:
                case Key.DPadLeft:
                    {
                        if (controller.status == CtrlPawnshop.Status.PawnshopDeal || IsSubBtnDown)
                        {
                            OnSubBtnUp();
                        }
                        break;
                    }
                case Key.LeftAxisRight:
                case Key.DPadRight:
                    {
                        if (controller.status == CtrlPawnshop.Status.PawnshopDeal || IsAddBtnDown)
                        {
                            OnAddBtnUp();
                        }
                        break;
                    }
                default:
                    break;
            }
        }
        #endregion

        #region props
        /// <summary>
        /// A pending ResetScroll overrides the caller's isReset. A non-empty list hides the empty
        /// placeholder and selects the first entry, which also refreshes the introduction through
        /// OnPropBtnIsOn.
        /// </summary>
        public void UpdateProps(int dataCount,bool isReset)
        {
            if (ResetScroll)
                isReset = true;
            props.UpdateWidget(dataCount,isReset);
            ResetScroll = false;
            if (dataCount > 0)
            {
                if (empty != null)
                    empty?.SetActive(false);
                props.IsOn(0);
            }
            else
            {
                if (empty != null)
                    empty?.SetActive(true);
            }
        }

        public void OnPropsBtnUpdated(IScrollItme item)
        {
            controller.UpdatePropBtn(item);
        }

        public void UpdatePropsIntroduction(ElixirIntroductionInfo propsIntroductionInfo)
        {
            //更新物品介紹
            propsIntroduction.UpdateWidget(propsIntroductionInfo);
        }
        #endregion

        #region pawnshop deal

        public void UpdateAlchemyDeal(AlchemyDealInfo itemdealinfo)
        {
            itemdeal.UpdateWidget(itemdealinfo);
        }
        
        public void OpenConfirmWindow(string message)
        {
            UI.OpenMessageWindow(
                message,
                ConfirmWindow_OnResult,
                false);
        }
        /// <summary>
        /// Cancelling does nothing. Confirming arms the scroll reset, goes back to list mode,
        /// completes the sale and then refreshes the data in that order.
        /// </summary>
        void ConfirmWindow_OnResult(bool result)
        {
            if (result)
            {
                ResetScroll = true;
                controller.ChangeStatus(CtrlPawnshop.Status.PawnshopList);
                controller.ConfirmPawning();
                controller.Refresh();
            }
        }

        /// <summary>
        /// Choosing a different item shows its introduction and resets the pending deal, so an
        /// amount is never carried over to another item.
        /// </summary>
        public void OnPropBtnIsOn(int index, bool isOn)
        {
            if (isOn)
            {
                controller.UpdateIntroduction(index);
                controller.ResetPawnDeal();
            }
        }

        public void OnTabBtnPressed()
        {
            controller.ChangeStatus(CtrlPawnshop.Status.PawnshopDeal);
        }

        /// <summary>
        /// The first press always moves the amount by exactly one step; any larger steps from
        /// holding the key come from Update.
        /// </summary>
        public void OnAddBtnDown()
        {
            IsAddBtnDown = true;
            controller.OperatePawnDeal();
            controller.UpdatePawnshopDeal(1);
        }
        /// <summary>
        /// Clears the hold and reports a step of 0 to the controller.
        /// </summary>
        public void OnAddBtnUp()
        {
            IsAddBtnDown = false;
            heldTime = 0;
            controller.UpdatePawnshopDeal((int)heldTime);
        }
        public void OnSubBtnDown()
        {
            IsSubBtnDown = true;
            controller.OperatePawnDeal();
            controller.UpdatePawnshopDeal(-1);
        }
        public void OnSubBtnUp()
        {
            IsSubBtnDown = false;
            heldTime = 0;
            controller.UpdatePawnshopDeal((int)heldTime);
        }
        public void OnDealBtnPressed()
        {
            controller.ExecutePawning();
        }

        #endregion

        /// <summary>
        /// In deal mode the item list stops taking input, so left and right reach the amount
        /// handlers instead of the list.
        /// </summary>
        public void SetInput(CtrlPawnshop.Status status)
        {
            switch (status)
            {
                case CtrlPawnshop.Status.PawnshopList:
                    {
                        SetInputSelectable(props.Selectable);
                        break;
                    }
                case CtrlPawnshop.Status.PawnshopDeal:
                    {
                        RemoveInputSelectable(props.Selectable);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Each frame adds fixedDeltaTime × 1.5, capped at 3, and sends the truncated value as the
        /// step. With a fixedDeltaTime of 0.02 that is 0.03 per frame, so the step stays 0 for
        /// about 34 frames, then becomes 1, then 2, and stays at 3 from there on.
        /// </summary>
        void Update()
        {
            if (IsAddBtnDown)
            {
                heldTime += Time.fixedDeltaTime * 1.5f;
                heldTime = heldTime > 3 ? 3 : heldTime;
                controller.UpdatePawnshopDeal((int)heldTime);
            }
            if (IsSubBtnDown)
            {
                heldTime += Time.fixedDeltaTime * 1.5f;
                heldTime = heldTime > 3 ? 3 : heldTime;
                // The sign is flipped so holding subtract lowers the amount at the same speed.
                controller.UpdatePawnshopDeal(-(int)heldTime);
            }
        }
    }
}
