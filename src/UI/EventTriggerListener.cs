/*
 * Wraps Unity's EventTrigger so that pointer and selection events call plain delegates, each
 * receiving the GameObject the component sits on and a parameter object set by the caller. Get
 * returns the component already on a GameObject or adds one, so repeated calls hand back the same
 * listener and its delegates. Each override invokes its delegate only if one is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fenratro.UI
{
    public class EventTriggerListener : EventTrigger
    {
        public delegate void VoidDelegate(GameObject go, object parameter);

        public VoidDelegate onClick;

        public VoidDelegate onDown;

        public VoidDelegate onEnter;

        public VoidDelegate onExit;

        public VoidDelegate onUp;

        public VoidDelegate onSelect;

        public VoidDelegate onUpdateSelect;

        /// <summary>
        /// Passed unchanged to every delegate; the same value goes with every event kind.
        /// </summary>
        public object parameter;

        /// <summary>
        /// Because the delegates are public fields shared through this one component, assigning
        /// with = replaces a handler set earlier through another Get call, while += adds to it.
        /// </summary>
        public static EventTriggerListener Get(GameObject go)
        {
            var listener = go.GetComponent<EventTriggerListener>();
            if (listener == null)
            {
                listener = go.AddComponent<EventTriggerListener>();
            }

            return listener;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            this.onClick?.Invoke(this.gameObject, this.parameter);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            this.onDown?.Invoke(this.gameObject, this.parameter);
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            this.onEnter?.Invoke(this.gameObject, this.parameter);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            this.onExit?.Invoke(this.gameObject, this.parameter);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            this.onUp?.Invoke(this.gameObject, this.parameter);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            this.onSelect?.Invoke(this.gameObject, this.parameter);
        }

        public override void OnUpdateSelected(BaseEventData eventData)
        {
            this.onUpdateSelect?.Invoke(this.gameObject, this.parameter);
        }
    }
}
