/*
 * Text billboard: SetBillBoard shows a line of text, SetAlpha fades it (1 is opaque), and
 * ResetBillboard clears and hides it, back to full opacity for its next line.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGTextBillboard : UIWidget
    {
        [SerializeField] private Text text;

        private Text Label
        {
            get
            {
                if (text == null) text = GetComponentInChildren<Text>(true);
                return text;
            }
        }

        public void SetBillBoard(string text)
        {
            Label.text = text;
            gameObject.SetActive(true);
        }

        public void SetAlpha(float alpha)
        {
            Color color = Label.color;
            color.a = Mathf.Clamp01(alpha);
            Label.color = color;
        }

        public void ResetBillboard()
        {
            Label.text = string.Empty;
            SetAlpha(1);
            gameObject.SetActive(false);
        }
    }
}
