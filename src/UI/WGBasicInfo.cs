/*
 * Shows a character's portrait, full name and element sprite from a BasicInfo, and hides the
 * widget when given null.
 */
using UnityEngine;
using WGUI = UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGBasicInfo : UIWidget
    {
        [SerializeField] private WGImage protrait;
        [SerializeField] private WGText fullName;
        [SerializeField] private WGImage element;

        public void UpdateWidget(BasicInfo info)
        {
            if (info != null)
            {
                fullName.Text = info.FullName;
                element.Sprite = info.Element;
                protrait.Sprite = info.Protrait;
                Show();
            }
            else
            {
                Hide();
            }
        }
    }

    /// <summary>
    /// Plain data carrier filled by callers and read by UpdateWidget.
    /// </summary>
    public class BasicInfo
    {
        public string FullName;
        public Sprite Element;
        public Sprite Protrait;
    }
}
