/*
 * Favorability entry widget with two separate calls. One toggles a locked look, and the other sets
 * title and content text, styled by whether the entry is current.
 */
using Fenratro.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGFavorability : UIWidget
    {

        [SerializeField]
        private Text title;
        [SerializeField]
        private Text content;
        [SerializeField]
        private GameObject mask;
        [SerializeField]
        private GameObject lock_bg;

        /// <summary>
        /// 是否狀態鎖定
        /// </summary>
        /// <param name="_is_lock"></param>
        public void LockFavorability(bool _is_lock)
        {
            // Locking hides the content and shows the mask and lock background; unlocking reverses
            // all three so they stay in step.
            content.gameObject.SetActive(!_is_lock);
            mask.SetActive(_is_lock);
            lock_bg.SetActive(_is_lock);
        }

        /// <summary>
        /// 設定元件
        /// </summary>
        /// <param name="_iscurrent"></param>
        /// <param name="_title"></param>
        /// <param name="_content"></param>
        public void SetFavorability(bool _iscurrent, string _title, string _content)
        {
            // Current entries get a 40-point title and others 36-point, each with its own colour.
            // Colour channels are 0–255 values divided by 255 to fit Unity's 0–1 range.
            if (_iscurrent)
            {
                title.color = new Color(173 / 255f, 13 / 255f, 0);
                title.fontSize = 40;
                title.text = _title;
                content.text = _content;
            }
            else
            {
                title.color = new Color(111 / 255f, 68 / 255f, 28 / 255f);
                title.fontSize = 36;
                title.text = _title;
                content.text = _content;
            }
        }
    }
}
