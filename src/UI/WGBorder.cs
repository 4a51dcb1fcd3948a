/*
 * Selection border around a UI element: OnSelect shows the border and tells onSelect which border
 * it is (so the form can clear the others); OnDeSelect hides it. Selecting the element through the
 * event system does the same as OnSelect.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fenratro.UI
{
    public class WGBorder : UIWidget, ISelectHandler
    {
        [SerializeField] private GameObject border;

        public Action<WGBorder> onSelect;

        private GameObject Border => border != null ? border : gameObject;

        public void OnSelect()
        {
            Border.SetActive(true);
            onSelect?.Invoke(this);
        }

        public void OnDeSelect()
        {
            Border.SetActive(false);
        }

        public void OnSelect(BaseEventData eventData) => OnSelect();
    }
}
