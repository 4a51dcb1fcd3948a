// Stand-in for Unity's InputField (Unity UI): editable text shown in its Text; SimulateType types into it for the console player.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        public string m_Text = "";
        public Text m_TextComponent;
        public OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnValidateInput onValidateInput { get; set; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged ??= new OnChangeEvent(); set => m_OnValueChanged = value; }

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                UpdateLabel();
                onValueChanged.Invoke(m_Text);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
        }

        // There is no keyboard focus to give: the player's typing comes through SimulateType.
        public void ActivateInputField()
        {
        }

        // Types the characters as a user would: the field is selected (which selects all its text, so the first
        // accepted character replaces it), each character goes through onValidateInput ('\0' drops it) and each
        // accepted one raises onValueChanged. False when the field is inactive or not interactable.
        public bool SimulateType(string typed)
        {
            if (!IsActive() || !IsInteractable()) return false;
            Select();
            bool replaceAll = true;
            foreach (var added in typed ?? "")
            {
                var c = onValidateInput != null ? onValidateInput(m_Text, replaceAll ? 0 : m_Text.Length, added) : added;
                if (c == '\0') continue;
                text = (replaceAll ? "" : m_Text) + c;
                replaceAll = false;
            }
            return true;
        }
    }
}
