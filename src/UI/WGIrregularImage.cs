/*
 * Makes the image take pointer hits only where its alpha reaches the serialized threshold, which
 * is copied to the Image on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(Image))]
    public class WGIrregularImage : UIWidget
    {
        [SerializeField]
        private float alphaHitTestMinimumThreshold;

        protected override void Awake()
        {
            Image img = GetComponent<Image>();
            if (img != null)
                img.alphaHitTestMinimumThreshold = alphaHitTestMinimumThreshold;
        }
    }
}
