// Stand-in for Unity's Dropdown (Unity UI): options and the chosen value; a click opens a list of item toggles to click.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            public string m_Text;

            public OptionData() { }
            public OptionData(string text) => m_Text = text;

            public string text { get => m_Text; set => m_Text = value; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> m_Options = new List<OptionData>();
        public int m_Value;
        public Text m_CaptionText;
        public DropdownEvent m_OnValueChanged = new DropdownEvent();

        [NonSerialized] GameObject list, blocker;

        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged ??= new DropdownEvent(); set => m_OnValueChanged = value; }

        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        void RefreshShownValue()
        {
            if (m_CaptionText != null)
                m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text : "";
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        // Opens the list as a child "Dropdown List" holding "Item i: text" objects with a Toggle each
        // (the current one on); clicking one chooses it. A blocker under the root canvas closes the list.
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || list != null) return;
            var canvas = GetComponentInParent<Canvas>();
            if (canvas == null) return;
            // Unity copies the dropdown's template for the list and its items; this stub builds
            // bare objects and needs no template.
            list = new GameObject("Dropdown List");
            list.transform.SetParent(transform, false);
            for (int i = 0; i < m_Options.Count; i++)
            {
                var item = new GameObject("Item " + i + ": " + m_Options[i].text);
                item.transform.SetParent(list.transform, false);
                item.AddComponent<Text>().text = m_Options[i].text;
                var toggle = item.AddComponent<Toggle>();
                toggle.SetIsOnWithoutNotify(i == m_Value);
                int index = i;
                toggle.onValueChanged.AddListener(_ => { value = index; Hide(); });
            }
            blocker = CreateBlocker(canvas.rootCanvas);
        }

        public void Hide()
        {
            if (list == null) return;
            // Unity fades the list out and destroys it after a delay; here it goes at once.
            Destroy(list);
            list = null;
            if (blocker != null) DestroyBlocker(blocker);
            blocker = null;
            Select();
        }

        protected virtual GameObject CreateBlocker(Canvas rootCanvas)
        {
            // Unity's blocker also gets a Canvas, a raycaster and an Image stretched over the root
            // canvas; this one has only the Button.
            var go = new GameObject("Blocker");
            go.transform.SetParent(rootCanvas.transform, false);
            go.AddComponent<Button>().onClick.AddListener(Hide);
            return go;
        }

        protected virtual void DestroyBlocker(GameObject blocker) => Destroy(blocker);

        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
        public virtual void OnCancel(BaseEventData eventData) => Hide();
    }
}
