/*
 * Gender choice button that turns on its GenderSelect marker after the base button handles a click
 * or a submit. IsOff is never called from within the class.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Fenratro.UI.Component;

namespace Fenratro.UI
{
    public class WGGender : WGBtn
    {
        public GameObject GenderSelect;

        public void IsOn()
        {
            GenderSelect.SetActive(true);
        }

        public void IsOff()
        {
            GenderSelect.SetActive(false);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            IsOn();
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);
            IsOn();
        }
    }
}
