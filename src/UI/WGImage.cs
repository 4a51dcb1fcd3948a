/*
 * Image-backed WGGraphic whose Sprite setter also shows or hides the widget.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGImage : WGGraphic
    {
        [SerializeField] private Image image;

        protected override Graphic graphic => image;


        protected override void Awake()
        {
            // Falls back to the first Image on this object or its children when none is assigned.
            if (image == null) image = GetComponentInChildren<Image>();
        }

        public Sprite Sprite
        {
            set
            {
                image.sprite = value;
                // A null sprite hides the widget, and any other sprite shows it.
                if (value == null) Hide(); else Show();
            }
        }

        public float FillValue
        {
            set
            {
                image.fillAmount = value;
            }
        }

    }
}
