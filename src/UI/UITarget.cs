/*
 * Floating interaction prompt that follows a world target. CtrlTarget supplies the text through
 * UpdateView and a screen position through GetScreenPosition, which is reapplied every LateUpdate.
 * SetTarget hands the target to the controller and stores the click callback that OnCilck invokes.
 */
using System;
using Fenratro.Features;
using UnityEngine;

namespace Fenratro.UI
{
    public class UITarget : UIForm
    {
        [SerializeField] WGText action;
        [SerializeField] WGText remark;

        Action onClick = null;

        CtrlTarget controller;

        protected override void Awake()
        {
            base.Awake();

            controller = new CtrlTarget(this);
        }

        void LateUpdate() => SetPosition();

        public override void Show()
        {
            // If the action label is inactive the prompt hides itself instead of showing.
            if (!action.gameObject.activeSelf)
            {
                Hide();
                return;
            }
            base.Show();
        }

        public override void Hide()
        {
            // The callback is dropped on hide so a later click cannot fire a stale action.
            onClick = null;
            base.Hide();
        }

        public void SetTarget(InteractiveInfo info, Action onClick)
        {
            controller.OnTargetChanged(info);
            this.onClick = onClick;
        }


        public void UpdateView(object sender, string name)
        {
            // sender must be a string array with at least two entries: action text first, remark
            // second.
            var datas = sender as string[];

            action.Text = datas[0];
            remark.Text = datas[1];

            SetPosition();
        }

        void SetPosition() => transform.position = controller.GetScreenPosition();

        public void OnCilck()
        {
            onClick?.Invoke();
        }
    }
}
