/*
 * Dialogue window that switches between a message widget and an option widget. A UIDynamic integer
 * "TalkType" selects which one is active. Show creates CtrlTalk on first use, pushes input, sends
 * "UI" and registers both selectables, leaving them disabled until OnMessageEnter or OnOptionEnter
 * turns one on. SetFirstTalk needs the controller, so it must come after Show. Hide clears the
 * widgets, runs the stored callback, sends "UI_END" only when uiEnd was set, pops input and asks
 * the controller to hide talk effects.
 */
using Fenratro.Controller;
using Fenratro.Data;
using System;
using UnityEngine;

namespace Fenratro.UI {

    public class UITalk : UIForm {

        [SerializeField]
        private WGMessage message;
        [SerializeField]
        private WGOption option;

        private Action onViewHided;
        private bool uiEnd;
        private UIDynamic dynamic;
        private CtrlTalk controller;

        protected override void Awake() {
            base.Awake();
            if (dynamic == null)
                dynamic = GetComponent<UIDynamic>();
        }

        public override void Show() {
            if (controller == null) {
                controller = new CtrlTalk(this);
            }
            Input?.Push(this);
            Game.FSM.SendEvent("UI");
            base.Show();
            SetInputSelectable(message.Selectable);
            message.Selectable.enabled = false;
            SetInputSelectable(option.Selectable);
            option.Selectable.enabled = false;
        }

        public override void Hide() {
            message.Hide();
            option.SetAllOptionBtnHide();
            option.Hide();
            base.Hide();
            // The callback runs after base.Hide, before "UI_END" and before input is popped.
            onViewHided?.Invoke();
            if (uiEnd)
                Game.FSM.SendEvent("UI_END");
            Input?.Pop(this);
            controller.HideTalkEffect();
        }

        public void SetFirstTalk(Talk talk, Action onViewHided = null, bool uiEnd = true) {
            // The controller receives the talk before the callback and uiEnd are stored. Both are
            // only read in Hide.
            controller.SetFirstTalk(talk);
            this.onViewHided = onViewHided;
            this.uiEnd = uiEnd;
        }

        public void UpdateMessage(MessageInfo info) {
            message.UpdateWidget(info);
            // If the message state is already active, the selectable is enabled right away.
            // Otherwise only the state changes, and the selectable stays disabled until
            // OnMessageEnter.
            var talkType = dynamic.GetInteger("TalkType");
            if (talkType == (int)TalkType.Message)
                message.Selectable.enabled = true;
            else
                dynamic.SetInteger("TalkType", (int)TalkType.Message);
        }

        public void UpdateOption(OptionInfo info) {
            option.UpdateWidget(info);
            dynamic.SetInteger("TalkType", (int)TalkType.Option);
        }

        public void OnNextBtnPressed() {
            message.Selectable.enabled = false;
            controller.MessageEnterNextTalk();
        }

        public void OnOptionBtnPressed(int index) {
            // The index is stored, but the talk does not advance until OnOptionBtnPressedExit.
            option.Selectable.enabled = false;
            controller.OptionIndex = index;
        }

        public void OnOptionBtnPressedExit() {
            option.SetAllOptionBtnHide();
            // Option buttons are hidden before the controller moves to the talk chosen by
            // OptionIndex.
            controller.OptionEnterNextTalk();
        }

        public void OnMessageEnter() {
            // Exactly one of the two selectables is enabled at a time; each Enter method swaps
            // them and selects the first item.
            message.Selectable.enabled = true;
            option.Selectable.enabled = false;
            message.Selectable.SetFirstSelected();
        }

        public void OnOptionEnter() {
            message.Selectable.enabled = false;
            option.Selectable.enabled = true;
            option.Selectable.SetFirstSelected();
        }

        public void UpdateView (object sender, string name) {
            
        }
    }
}
