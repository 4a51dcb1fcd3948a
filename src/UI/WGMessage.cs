/*
 * Shows one dialogue line from a MessageInfo: the talker's name, half portrait and text. It also
 * exposes the InputSelectable on the same object.
 */
using Fenratro.Controller;
using UnityEngine;

namespace Fenratro.UI
{
    public class WGMessage : UIWidget
    {
        [SerializeField] private WGText talkerName;
        [SerializeField] private WGImage talkerProtrait;
        [SerializeField] private WGText message;

        private InputSelectable selectable;
        public InputSelectable Selectable
        {
            get
            {
                // The component is looked up once and then cached.
                if(selectable == null)
                    selectable = GetComponent<InputSelectable>();
                return selectable;
            }
        }

        public void UpdateWidget(MessageInfo info)
        {
            talkerName.Text = info.FullName;
            talkerProtrait.Sprite = info.HalfProtrait;
            message.Text = info.Message;

            // The portrait object is hidden when no sprite is given, as happens for lines without
            // a talker portrait.
            if(info.HalfProtrait != null)
            {
                talkerProtrait.gameObject.SetActive(true);
            }
            else
            {
                talkerProtrait.gameObject.SetActive(false);
            }

        }
    }
}
