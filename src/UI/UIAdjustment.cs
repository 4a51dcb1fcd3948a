/*
 * Serves as the view of the adjustment screen, which shows a list of member portraits plus a
 * community list that opens when a portrait is clicked. Show creates CtrlAdjustment once; button
 * and hover events are forwarded to it, and it calls back into the Update* methods to fill the
 * widgets. Two input groups are registered: this form's own selectable for the portraits, and the
 * Community scroll. ChangeStaus enables one group and disables the other, so base key forwarding
 * reaches only the active one. SetAdjustment and the other controller calls need Show to have run
 * first, or controller is still null.
 */
using Fenratro.Controller;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class UIAdjustment : Fenratro.UI.UIForm
    {
        public WGText MemberLimit;

        public WGText AdjustmentName;
        public WGText AdjustmentDescription;
        public WGImage RecommendationElement;
        public WGImage OpposeElement;
        public List<WGAdjustProtraitBtn> AdjustProtraits;
        public WGMemberProperty MemberProperty;
        public WGTabScroll Community;

        private Fenratro.Controller.InputSelectable selectable;
        /// <summary>
        /// Looks up the InputSelectable on this object on first use and caches it.
        /// </summary>
        public Fenratro.Controller.InputSelectable Selectable
        {
            get
            {
                if (selectable == null)
                    selectable = base.GetComponent<Fenratro.Controller.InputSelectable>();
                return selectable;
            }
        }

        private CtrlAdjustment controller;

        public override void Show()
        {
            // The controller is created once and reused across later Show and Hide calls.
            if (controller == null)
            {
                controller = new CtrlAdjustment(this);
            }

            FSM.SendEvent("CINEMATIC_END");
            UINurturance UI_Nurturance = UI.Get<UINurturance>();
            if (UI_Nurturance != null && UI_Nurturance.IsActive())
            {
                UI_Nurturance.Hide();
            }
            // This runs after the nurturance form is hidden, so the "UI" event follows
            // CINEMATIC_END and that hide.
            FSM.SendEvent("UI");
            GameCamera.Blur(false, 0.5f);
            // The form is pushed so that it receives input; Hide pops it.
            Input?.Push(this);
            base.Show();
            SetInputSelectable(this.Selectable);
            // Both groups are registered for key forwarding. Community is then hidden, and because
            // base forwarding skips inactive objects, it gets no keys until UpdateCommunity fills
            // it.
            SetInputSelectable(Community.Selectable);
            Community.Hide();
            UI.HideResidentUI();
        }

        public override void Hide()
        {
            base.Hide();
            Input?.Pop(this);
            // The callback runs once and is then cleared, so it does not fire again on a later
            // Hide.
            OnUIHide?.Invoke();
            OnUIHide = null;
        }

        public void SetAdjustment(string id)
        {
            // This needs Show to have run first, because the controller is created there.
            controller.InitAdjustment(id);
            ChangeStaus(Staus.Select_Member);
        }

        public void UpdateAdjustment(AdjustmentInfo info)
        {
            MemberLimit.Text = info.MemberLimit;
            AdjustmentName.Text = info.Name;
            AdjustmentDescription.Text = info.Description;
            RecommendationElement.Sprite = info.RecommendationElement;
            OpposeElement.Sprite = info.OpposeElement;
        }

        public void UpdateAdjustProtraitBtn(List<AdjustProtraitBtnInfo> infos)
        {
            // The loop follows infos.Count, so AdjustProtraits needs at least that many buttons.
            for (int i = 0; i < infos.Count; i++)
            {
                AdjustProtraitBtnInfo info = infos[i];
                AdjustProtraits[i].UpdateAdjustProtraitBtnInfo(info);
            }
        }

        public void HideMemberProperty()
        {
            MemberProperty.gameObject.SetActive(false);
        }

        public void UpdateMemberProperty(MemberPropertyInfo info)
        {
            MemberProperty.gameObject.SetActive(true);
            MemberProperty.UpdateMemberProperty(info);
        }

        public void OnAdjustProtraitBtnHover(int index)
        {
            controller.UpdateMemberProperty(index);
        }

        public void OnAdjustProtraitBtnClick(int index)
        {
            controller.ShowCommunity(index);
        }

        public void UpdateCommunity(int dataCount)
        {
            Community.UpdateWidget(dataCount);

            ChangeStaus(Staus.Select_Community);
        }

        public void OnCommunityBtnUpdated(IScrollItme item) => controller.UpdateCommunityBtn(item);

        public void OnCommunityBtnIsOn(int index, bool isOn)
        {
            // Only the item turning on triggers a refresh; the item turning off is ignored.
            if (isOn)
                controller.UpdateCommunityProperty(index);
        }

        public void OnCommunityBtnClick(int index)
        {
            controller.UpdateMemberInfo(index);
        }

        public void HideCommunity()
        {
            Community.Hide();
            // Moves input back to the portraits after the community list closes.
            ChangeStaus(Staus.Select_Member);
        }

        public void OnSubmitClick()
        {
            controller.ConfirmAdjustment();
        }

        public void OpenConfirmWindow(string message) => UI.OpenMessageWindow(message, ConfirmWindow_OnResult, false);

        private void ConfirmWindow_OnResult(bool result)
        {
            // On confirm, this leaves the UI state, sets the camera blur back, and lets the
            // controller close the screen. On cancel, the adjustment stays open.
            if (result)
            {
                FSM.SendEvent("UI_END");
                GameCamera.Blur(true, 0.1f);
                controller.CloseAdjustment();
            }
        }

        public void OpenConditionFailWindow(string message) => UI.OpenMessageWindow(message, null, true);

        public void OpenHome() => controller.OpenHome();

        public enum Staus
        {
            Select_Member,
            Select_Community
        }
        /// <summary>
        /// SetFirstSelected runs only after the wait, once the enabled flags have been swapped.
        /// Because the method is async void, callers do not wait for it, and two quick calls can
        /// each select after their own delay.
        /// </summary>
        public async void ChangeStaus(Staus staus)
        {
            switch (staus)
            {
                case Staus.Select_Member:
                    this.Selectable.enabled = true;
                    Community.Selectable.enabled = false;
                    await 0.1f;
                    this.Selectable.SetFirstSelected();
                    break;
                case Staus.Select_Community:
                    this.Selectable.enabled = false;
                    Community.Selectable.enabled = true;
                    await 0.1f;
                    Community.Selectable.SetFirstSelected();
                    break;
            }
        }
        /// <summary>
        /// Runnable from the inspector's context menu; it shows the form and starts the controller
        /// with id "test" without calling ChangeStaus.
        /// </summary>
        [ContextMenu("test_adjustment")]
        public void test_adjustment()
        {
            Show();
            controller.InitAdjustment("test");
        }
    }
}
