/*
 * Forwards each drag on this object to the onDrag callback, if one is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

namespace Fenratro.UI
{
    public class UIOnDrag : MonoBehaviour, IDragHandler
    {
        public Action<PointerEventData> onDrag;

        public void OnDrag(PointerEventData eventData)
        {
            onDrag?.Invoke(eventData);
        }

    }

}
