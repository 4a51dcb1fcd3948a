/*
 * Displays a modal message with a confirm button and an optional cancel button. OpenWindow fills
 * in the text and takes input. Either button, or the Submit or Cancel key, reports one result to
 * the OnResult subscribers, hides the window and gives input back.
 */
using Fenratro.Controller;
using System;
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// 訊息視窗: 顯示一段訊息與確認(及取消)按鈕, 按下後回報一次結果並隱藏.
    /// </summary>
    public class UIMessageWindow : UIForm
    {
        [SerializeField]
        private WGText message;

        [SerializeField]
        private GameObject cancelBtn;

        public event Action<bool> OnResult;

        /// <summary>
        /// Read in OpenWindow, so it must be set before that call to hide the cancel button.
        /// </summary>
        public bool IsSingleBtn;

        public void OpenWindow(string message)
        {
            if (this.message != null)
                this.message.Text = message;
            if (cancelBtn != null)
                cancelBtn.SetActive(!IsSingleBtn);
            Input?.Push(this);
        }

        public void OnConfirmBtnPressed() => ExecuteResult(true);

        public void OnCancelBtnPressed() => ExecuteResult(false);

        private void ExecuteResult(bool result)
        {
            // Subscribers are detached before hiding and before the call. A handler that opens
            // another message and subscribes again keeps its new subscription.
            var onResult = OnResult;
            OnResult = null;
            Hide();
            Input?.Pop(this);
            onResult?.Invoke(result);
        }

        public override void OnKeyDown(Key key)
        {
            switch (key)
            {
                case Key.Submit:
                    OnConfirmBtnPressed();
                    break;
                // The Cancel key reports false even when only the confirm button is shown.
                case Key.Cancel:
                    OnCancelBtnPressed();
                    break;
                default:
                    base.OnKeyDown(key);
                    break;
            }
        }
    }
}
