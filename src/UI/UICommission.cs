/*
 * Serves as the view of the commission board, which has a tab bar, a scrolling commission list, an
 * introduction panel and an empty-state placeholder. Show creates CtrlCommission once, lets it
 * prepare through OnShow, then selects the first tab. The controller answers tab and item events
 * by calling back UpdateCommission and UpdateCommissionIntroduction. Confirmation and failure
 * messages go through the shared message window, and a confirmed choice is passed to
 * ConfirmCommission.
 */
using Fenratro.Controller;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI
{
    public class UICommission : UIForm
    {
        [SerializeField]
        private WGTab tab;
        [SerializeField]
        private WGTabScroll commission;
        [SerializeField]
        private WGCommissionIntroduction commissionIntroduction;
        [SerializeField]
        private List<GameObject> TabNotices;
        [SerializeField]
        private GameObject Empty;

        private CtrlCommission controller;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlCommission(this);
            }

            FSM.SendEvent("UI");
            Input?.Push(this);
            base.Show();
            tab.Show();
            // The controller's OnShow runs before the first tab is turned on.
            controller.OnShow();
            tab.IsOn(0);
            SetInputSelectable(commission.Selectable);
        }

        public override void Hide()
        {
            base.Hide();
            FSM.SendEvent("UI_END");
            Input?.Pop(this);
            OnUIHide?.Invoke();
            OnUIHide = null;
        }

        public void OnTabBtnIsOn(int index, bool isOn)
        {
            if (isOn)
                controller.UpdateCommission(index);
        }

        public void UpdateTabNotice(int index, bool isOn)
        {
            // index must be within TabNotices, one entry per tab.
            TabNotices[index].SetActive(isOn);
        }

        public void UpdateCommission(int dataCount,bool isReset,bool reExecute = true)
        {
            // With no commissions, the list is hidden, the introduction is reset from a new,
            // unfilled info object, and the Empty placeholder is shown.
            if (dataCount <= 0)
            {
                commission.gameObject.SetActive(false);
                CommissionIntroductionInfo commissionIntroductionInfo = new CommissionIntroductionInfo();
                commissionIntroduction.UpdateWidget(commissionIntroductionInfo);
                Empty.SetActive(true);
            }
            else
            {
                Empty.SetActive(false);
                commission.gameObject.SetActive(true);
                commission.UpdateWidget(dataCount, isReset);
                // A reset rebuild also turns on the first item.
                if(isReset)
                {
                    commission.IsOn(0);
                }
                // ExecuteTabIsOn is called by default; pass false to skip it after a rebuild.
                if(reExecute)
                {
                    commission.ExecuteTabIsOn();
                }
            }
        }

        public void OnCommissionBtnUpdated(IScrollItme item) => controller.UpdateCommissionBtn(item);

        public void UpdateCommissionIntroduction(CommissionIntroductionInfo commissionIntroductionInfo) => commissionIntroduction.UpdateWidget(commissionIntroductionInfo);

        public void OnCommissionBtnIsOn(int index, bool isOn)
        {
            if (isOn)
                controller.UpdateIntroduction(index);
        }

        public void OnCommissionBtnPressed() => controller.ExecuteCommission();

        public void OpenConfirmWindow(string message) => UI.OpenMessageWindow(message, ConfirmWindow_OnResult, false);

        private void ConfirmWindow_OnResult(bool result)
        {
            if (result)
            {
                // The hide callback is cleared before confirming, so if ConfirmCommission leads to
                // Hide, no earlier callback runs.
                OnUIHide = null;
                controller.ConfirmCommission();
            }
        }

        public void OpenConditionFailWindow(string message) => UI.OpenMessageWindow(message, null, true);

        public override void OnKeyDown(Key key)
        {
            // LB and RB move the tab selection left or right, and Cancel closes the form. Only the
            // other keys are forwarded to the registered selectables.
            switch (key)
            {
                case Key.LB:
                    tab.Selectable.CurrentSelected = tab.Selectable.FindNavigation(Direction.Left);
                    break;
                case Key.RB:
                    tab.Selectable.CurrentSelected = tab.Selectable.FindNavigation(Direction.Right);
                    break;
                case Key.Cancel:
                    Hide();
                    break;
                default:
                    base.OnKeyDown(key);
                    break;
            }
        }
    }
}
