/*
 * An input field holding a float Value. It is updated from typed text and by dragging horizontally
 * on the title.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fenratro.UI {
    public class WGFloatInputField : WGInputField {

        public float Value { get; private set; } = 0f;

        protected override void Awake() {
            base.Awake();
            Title.gameObject.AddComponent<UIOnDrag>().onDrag += OnTitleDrag;
        }

        protected override void onValueChanged(string text) {
            var result = Value;
            // If parsing fails, Value keeps its previous number, but the raw text is still passed
            // to listeners.
            if (float.TryParse(text, out result))
                Value = result;
            OnValueChanged?.Invoke(text);
        }

        public void OnTitleDrag(PointerEventData eventData) {
            // Each pixel of horizontal drag changes Value by 0.1. Example: dragging 20 pixels
            // right adds 2.
            Value += eventData.delta.x * 0.1f;
            Input.text = Value.ToString();
        }

        public override void SetText(string text) {
            Input.text = text;
            var result = Value;
            if (float.TryParse(text, out result))
                Value = result;
        }
    }
}
