// Stand-in for Unity's EventSystem (Unity UI): the selected object, and a pointer-click driver for the console player.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static GameObject hovered;

        [NonSerialized] GameObject selected;
        [NonSerialized] bool selecting;

        public static EventSystem current => systems.Count > 0 ? systems[0] : null;

        public GameObject currentSelectedGameObject => selected;
        public bool alreadySelecting => selecting;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!systems.Contains(this)) systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        // Deselects the old object and selects the new one through their ISelectHandler/IDeselectHandler components.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting || selected == this.selected) return;
            selecting = true;
            try
            {
                ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
                this.selected = selected;
                ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            }
            finally { selecting = false; }
        }

        // A left click on target as Unity's input module makes it: pointer enter (target and its parents),
        // down and up on the first object upwards that handles them, then click on the first click handler.
        // Refused (false) when target is inactive or the clicked Selectable is not interactable; true when a
        // click handler received the click.
        public static bool Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return false;
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            var selectable = (clickHandler ?? target).GetComponent<Selectable>();
            if (selectable != null && !selectable.IsInteractable()) return false;

            var es = current;
            var p = target.transform.position;
            var data = new PointerEventData(es)
            {
                button = PointerEventData.InputButton.Left, position = new Vector2(p.x, p.y),
                eligibleForClick = true, clickCount = 1, rawPointerPress = target
            };
            Hover(target, data);

            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != es.currentSelectedGameObject)
                es.SetSelectedGameObject(null, data);
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);

            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            bool clicked = data.pointerPress != null && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target)
                && ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            return clicked;
        }

        // Moves the pointer onto target: exit for the objects it leaves, enter for the ones it comes over.
        static void Hover(GameObject target, PointerEventData data)
        {
            data.pointerEnter = hovered;
            if (hovered == target) return;
            var common = hovered == null ? null : CommonRoot(hovered.transform, target.transform);
            for (var t = hovered == null ? null : hovered.transform; t != null && t != common; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
            hovered = target;
            data.pointerEnter = target;
            for (var t = target.transform; t != null && t != common; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
        }

        static Transform CommonRoot(Transform a, Transform b)
        {
            for (var x = a; x != null; x = x.parent)
                for (var y = b; y != null; y = y.parent)
                    if (x == y) return x;
            return null;
        }
    }
}
