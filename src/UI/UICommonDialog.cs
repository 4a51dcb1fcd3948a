/*
 * Shows a modal message with a title and text and reports the player's choice through
 * DialogResult. Either button calls every subscriber once, drops all subscriptions and then
 * destroys the dialog's GameObject, so each dialog instance answers at most one time.
 */
#region

using Fenratro.UI;
using System;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Fenratro.UI
{
    /// <summary>
    /// 訊息視窗介面
    /// </summary>
    public class UICommonDialog : UIForm
    {
        /// <summary>
        /// 對話框正文標題
        /// </summary>
        [DisplayName("對話框標題")]
        [SerializeField]
        private Text textTitle = null;

        /// <summary>
        /// 對話框正文訊息
        /// </summary>
        [DisplayName("對話框訊息")]
        [SerializeField]
        private Text textMessage = null;

        /// <summary>
        /// 確認按鈕
        /// </summary>
        [DisplayName("確認按鈕")]
        [SerializeField]
        private Button buttonConfirm = null;

        /// <summary>
        /// 取消按鈕
        /// </summary>
        [DisplayName("取消按鈕")]
        [SerializeField]
        private Button buttonCancel = null;

        /// <summary>
        /// 從外部/別的分頁跳出來的視窗
        /// </summary>
        private GameObject prefab;

        public string Title
        {
            get { return textTitle.text; }
            set { textTitle.text = value; }
        }

        public string Message
        {
            get { return textMessage.text; }
            set { textMessage.text = value; }
        }

        /// <summary>
        /// Gets true from OnConfirmClick and false from OnCancelClick, and is cleared after it
        /// fires, so a handler never runs twice.
        /// </summary>
        public event Action<bool> DialogResult;

        public void OnConfirmClick()
        {
            if (DialogResult != null)
            {
                DialogResult(true);
                DialogResult = null;
            }
            // The dialog is destroyed even when nobody subscribed, so a click always closes it.
            Destroy(gameObject);
        }

        public void OnCancelClick()
        {
            if (DialogResult != null)
            {
                DialogResult(false);
                DialogResult = null;
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Hides whichever buttons are assigned; a missing reference is skipped by Unity's null
        /// check rather than throwing.
        /// </summary>
        public void DisableButtons()
        {
            if (buttonConfirm) buttonConfirm.gameObject.SetActive(false);
            if (buttonCancel) buttonCancel.gameObject.SetActive(false);
        }
    }
}
