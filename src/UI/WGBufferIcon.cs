/*
 * Buff icon widget that stores a buff id, shows its sprite and shows a stack count. A count of 0
 * hides the count badge; any other count is shown with text looked up in the string table.
 */
using UnityEngine;
using UnityEngine.UI;
using Fenratro.Data;
using Fenratro.Events;
using DG.Tweening;

namespace Fenratro.UI
{
    public class WGBufferIcon : UIWidget
    {
        public Image Icon;
        public string bufferid { get; private set; }

        [SerializeField] private Text Overlay;
        [SerializeField] private GameObject OverlayIcon;
        public void SetBufferId(string id)
        {
            bufferid = id;
        }

        public void SetBufferOverlay(int overlay)
        {
            string str = "";
            if (overlay == 0)
            {
                OverlayIcon.SetActive(false);
            }
            else
            {
                OverlayIcon.SetActive(true);
                // The count is zero-padded into a table key, so 3 looks up "Repeat_03".
                str = string.Format("Repeat_{0:00}", overlay);
                Overlay.text = Data.Get<StringTable>(str).Text;
            }
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
        /// <summary>
        /// A null sprite keeps the previous one, but the widget is still activated.
        /// </summary>
        public void SetIcon(Sprite _icon)
        {
            if (_icon != null)
                Icon.sprite = _icon;
            gameObject.SetActive(true);
        }
    }
}
