/*
 * Forwards Unity pointer clicks on this object to the assignable onClick delegate, doing nothing
 * when none is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fenratro.UI
{
    public class UIOnPointClick : MonoBehaviour, IPointerClickHandler
    {
        public Action<PointerEventData> onClick;
        public void OnPointerClick(PointerEventData eventData)
        {
            onClick?.Invoke(eventData);
        }
    }
}
