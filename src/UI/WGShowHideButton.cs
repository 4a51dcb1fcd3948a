/*
 * A button that toggles a target RectTransform between two anchored positions and shows an arrow
 * for the current state. Awake fixes the button's size by orientation and runs the toggle once, so
 * the target starts at showPosition.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Fenratro.UI
{
    /// <summary>
    /// 顯示隱藏按鈕
    /// </summary>
    public class WGShowHideButton : UIWidget
    {
        /// <summary>
        /// 按鈕型態
        /// </summary>
        public enum ShowHideType
        {
            /// <summary>
            /// 水平
            /// </summary>
            Horizontal,
            /// <summary>
            /// 垂直
            /// </summary>
            Vertical
        }

        /// <summary>
        /// 顯示座標
        /// </summary>
        public Vector2 showPosition;
        /// <summary>
        /// 隱藏座標
        /// </summary>
        public Vector2 hidePosition;

        /// <summary>
        /// 類型
        /// </summary>
        public ShowHideType type;

        /// <summary>
        /// 自身按鈕
        /// </summary>
        public Button button;
        /// <summary>
        /// 文字
        /// </summary>
        public Text text;

        /// <summary>
        /// 控制目標
        /// </summary>
        public RectTransform target;

        /// <summary>
        /// Starts false so that the toggle call in Awake turns it to true.
        /// </summary>
        private bool isShow = false;

        protected override void Awake()
        {
            button.onClick.AddListener(OnShowHideClick);
            var rtf = transform as RectTransform;
            if (type == ShowHideType.Horizontal)
            {
                // Horizontal buttons are 20×60 and vertical buttons are 60×20.
                rtf.sizeDelta = new Vector2(20, 60);
            }
            else
            {
                rtf.sizeDelta = new Vector2(60, 20);
            }
            // This first call flips isShow to true, so the initial state is shown.
            OnShowHideClick();
        }

       
        private void OnShowHideClick()
        {
            isShow = !isShow;
            if (isShow)
            {
                target.anchoredPosition = showPosition;
            }
            else
            {
                target.anchoredPosition = hidePosition;
            }
            switch (type)
            {
                case ShowHideType.Horizontal:
                    // Horizontal buttons show "<" while shown and ">" while hidden. Vertical
                    // buttons show "v" while shown and "^" while hidden.
                    text.text = isShow ? "<" : ">";
                    break;
                case ShowHideType.Vertical:
                    text.text = isShow ? "v" : "^";
                    break;
                default:
                    break;
            }
        }
    }
}
