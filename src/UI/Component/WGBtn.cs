/*
 * Forwards Unity UI pointer, selection, submit and cancel events to inspector-assigned
 * UnityEvents, so other widgets can react to a button without subclassing it.
 */
#region

using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

#endregion

namespace Fenratro.UI.Component
{
    /// <summary>
    ///     WGButton
    /// </summary>
    public class WGBtn : UIWidget, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, ISelectHandler, IDeselectHandler, ISubmitHandler, ICancelHandler
    {
        public TriggerEvent PointerEnter;
        public TriggerEvent PointerExit;
        public TriggerEvent PointerClick;
        public TriggerEvent PointerDown;
        public TriggerEvent PointerUp;

        public TriggerEvent Select;
        public TriggerEvent Deselect;
        public TriggerEvent Submit;
        public TriggerEvent Cancel;

        /// <summary>
        /// Pointer events are dropped while the cursor is hidden, so only navigation events reach
        /// listeners then; select, deselect, submit and cancel are always forwarded.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            if (!Cursor.visible)
                return;
            PointerEnter?.Invoke(eventData);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            if (!Cursor.visible)
                return;
            PointerExit?.Invoke(eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (!Cursor.visible)
                return;
            PointerDown?.Invoke(eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (!Cursor.visible)
                return;
            PointerUp?.Invoke(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!Cursor.visible)
                return;
            PointerClick?.Invoke(eventData);
        }

        /// <summary>
        /// Every handler is virtual, and a subclass that overrides one replaces its forwarding
        /// unless it calls base.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData)
        {
            Select?.Invoke(eventData);
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            Deselect?.Invoke(eventData);
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Submit?.Invoke(eventData);
        }

        public virtual void OnCancel(BaseEventData eventData)
        {
            Cancel?.Invoke(eventData);
        }


        /// <summary>
        /// Serializable so Unity can show it in the inspector and wire each event there.
        /// </summary>
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }
    }
}
