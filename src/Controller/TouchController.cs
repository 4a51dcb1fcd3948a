/*
 * Forwards pointer events on a UI Image to callbacks, using screen coordinates. Down and up report
 * position and button, right-button drags report a time-scaled delta, and scroll reports the
 * vertical wheel delta. Enter and exit track whether the pointer is over the object, and Update
 * calls OnMove only while it is.
 */
namespace Fenratro.Controller {
    using UnityEngine;
    using System;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;

    using Fenratro.Data;

    public partial class TouchController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IScrollHandler, IPointerEnterHandler, IPointerExitHandler {
        private void Awake() {
            // SetTouchController needs an Image on this same GameObject.
            image = gameObject.GetComponent<Image>();
        }

        void Start(){
            
        }

        public void SetTouchController(bool used) {
            // raycastTarget decides whether the Image receives pointer events at all.
            image.raycastTarget = used;
        }

        Image image;
        public Action<float, float> OnTouchDragRightButton;
        public Action<float> OnTouchScroll;
        public Action<float, float> OnMouseMove;
        public Action<float, float, PointerEventData.InputButton> OnMouseDown;
        public Action<float, float, PointerEventData.InputButton> OnMouseUp;

        public void OnPointerDown(PointerEventData data) {
            OnMouseDown?.Invoke(data.position.x, data.position.y, data.button);
        }

        public void OnPointerUp(PointerEventData data) {
            OnMouseUp?.Invoke(data.position.x, data.position.y, data.button);
        }

        public void OnDrag(PointerEventData eventData) {
            Vector2 dir = eventData.delta;
            PointerEventData.InputButton button = eventData.button;
            
            if (button != PointerEventData.InputButton.Right)
                return;
            // Only right-button drags are forwarded, with the pixel delta multiplied by
            // Time.deltaTime.
            OnTouchDragRightButton?.Invoke(dir.x * Time.deltaTime, dir.y * Time.deltaTime);
        }

        public void OnScroll(PointerEventData eventData) {
            OnTouchScroll?.Invoke(eventData.scrollDelta.y);
        }
        
        bool _MouseIn = false;

        public void OnPointerEnter(PointerEventData eventData)
        {
            _MouseIn = true;
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            _MouseIn = false;
        }
        float preX = 0f;
        float preY = 0f;
        
        private void Update()
        {
            if (!_MouseIn)
                return;
            OnMove();
        }

        private void OnDestroy()
        {
            // Drops the drag and scroll subscribers when the object is destroyed.
            OnTouchDragRightButton = null;
            OnTouchScroll = null;
        }
    }
}
