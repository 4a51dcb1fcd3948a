/*
 * Title and value text pair whose text, position, color, alignment, font size and visibility can
 * be set in one call per side. TitleFormat and ValueFromat apply all settings first and toggle
 * visibility last.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGTitleValue : UIWidget
    {
        public Text Title;

        public Text Value;

        //設定標題.
        public void SetTitle(string title)
        {
            this.Title.text = title;
        }

        //設定值.
        public void SetValue(string value)
        {
            Value.text = value;
        }

        /// <summary>
        /// Sets the height and a zero width delta, so with stretched horizontal anchors the width
        /// follows the parent.
        /// </summary>
        public void SetHihgt(int _hight)
        {
            RectTransform _rect = transform as RectTransform;//它是rect transform才轉成功
            _rect.sizeDelta = new Vector2(0, _hight);
        }

        public void TitleFormat(string title, bool isShow, Vector2 pos, Color textcolor,
            TextAnchor ali, int fontsize)
        {
            SetTitle(title);
            Title.rectTransform.anchoredPosition = pos;
            Title.color = textcolor;
            Title.alignment = ali;
            Title.fontSize = fontsize;

            Title.gameObject.SetActive(isShow);
        }

        public void ValueFromat(string value, bool isShow, Vector2 pos, Color textcolor,
             TextAnchor ali, int fontsize)
        {
            SetValue(value);
            Value.rectTransform.anchoredPosition = pos;
            Value.color = textcolor;
            Value.alignment = ali;
            Value.fontSize = fontsize;

            Value.gameObject.SetActive(isShow);
        }
    }
}
