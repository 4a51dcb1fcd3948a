/*
 * Text widget: shows a string on its UnityEngine.UI.Text (assigned, or the first one found on it or
 * its children). Callers pass display text already parsed; mod_Text sets the same text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGText : WGGraphic
    {
        [SerializeField] private Text text;

        protected override Graphic graphic => Label;

        private Text Label
        {
            get
            {
                if (text == null) text = GetComponentInChildren<Text>(true);
                return text;
            }
        }

        public string Text
        {
            get => Label.text;
            set => Label.text = value;
        }

        public string mod_Text
        {
            get => Text;
            set => Text = value;
        }
    }
}
