/*
 * Keeps one open form at a time out of the types in forms, indexed by tab position, and forwards
 * every key and axis input to it.
 */
using System;
using Fenratro.Controller;
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// 分頁表單的控制器: 每個分頁對應一個 UIForm 型別, 切換分頁時隱藏目前的表單並打開新的,
    /// 按鍵與搖桿輸入轉給目前的表單.
    /// </summary>
    public class CtrlFormTab : CtrlFrom
    {
        protected Type[] forms;

        protected UIForm current;

        public CtrlFormTab(Type[] forms)
        {
            this.forms = forms;
        }

        public virtual void ShowForm(int index)
        {
            // An index outside forms is ignored, and the current form stays open.
            if (index < 0 || index >= forms.Length) return;
            UIForm form = UI.Get(forms[index]);
            // When the chosen tab's form is already current, it is not hidden before being opened
            // again.
            if (current != null && current != form)
                current.Hide();
            current = UI.Open(forms[index]);
        }

        public virtual void HideForm()
        {
            current?.Hide();
            // While current is null, the input methods below do nothing.
            current = null;
        }

        public void OnKeyDown(Key key) => current?.OnKeyDown(key);

        public void OnKeyUp(Key key) => current?.OnKeyUp(key);

        public void OnKeyHeld(Key key) => current?.OnKeyHeld(key);

        public void OnRightAxisMove(Vector2 axis) => current?.OnRightAxisMove(axis);

        public void OnLeftAxisMove(Vector2 axis) => current?.OnLeftAxisMove(axis);

        public void OnDPadAxisMove(Vector2 axis) => current?.OnDPadAxisMove(axis);

        public void OnThirdAxisMove(float axis) => current?.OnThirdAxisMove(axis);
    }
}
