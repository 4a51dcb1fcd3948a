/*
 * Wraps a Unity InputField and forwards its validate and value-change events to the two public
 * actions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGInputField : UIWidget
    {
        public Text Title;
        public InputField Input;

        public System.Action<string> OnValueChanged;
        public System.Action<string, int, char> OnValidateInput;

        protected override void Awake()
        {
            Input.onValidateInput += onValidateInput;
            Input.onValueChanged.AddListener(onValueChanged);
        }

        protected virtual char onValidateInput(string text, int charIndex, char addedChar)
        {
            OnValidateInput?.Invoke(text, charIndex, addedChar);
            // The character is returned unchanged, so listeners can only observe the input.
            // Subclasses can override this to alter it.
            return addedChar;
        }

        protected virtual void onValueChanged(string text)
        {
            OnValueChanged?.Invoke(text);
        }

        public void SetTitle(string text)
        {
            Title.text = text;
        }

        public virtual void SetText(string text)
        {
            Input.text = text;
        }


    }
}
