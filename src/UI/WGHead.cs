/*
 * Head portrait button that shows its HeadSelect marker after the base click or submit handling
 * runs. IsOff hides the marker, and nothing here turns other heads off. SetHead ignores a null
 * sprite and keeps the current image.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Fenratro.UI.Component;

namespace Fenratro.UI
{
    public class WGHead : WGBtn
    {
        public GameObject HeadSelect;

        public Image Head;

        public void IsOn()
        {
            this.HeadSelect.SetActive(true);
        }

        public void IsOff()
        {
            this.HeadSelect.SetActive(false);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            this.IsOn();
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);
            this.IsOn();
        }

        public void SetHead(Sprite _sprite)
        {
            if (_sprite == null)
            {
                return;
            }

            this.Head.sprite = _sprite;
        }
    }
}
