/*
 * Fill bar with a value label. Awake stores the bar's original length on the chosen axis.
 * SetValue(value, max) stores max and its reciprocal, which is 0 when max is not positive.
 * SetValue(value) clamps the value to 0..max, then sets fillAmount on a Filled image or otherwise
 * resizes the rect. Example: max 200, value 50 and length 300 give width 50 × 0.005 × 300 = 75 and
 * the label "50 /  200".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGFilled : MonoBehaviour
    {
        [SerializeField]
        protected RectTransform filled;

        [SerializeField]
        protected WGText display;

        [SerializeField]
        protected RectTransform.Axis axis;

        protected float value;

        protected float max;

        protected float ratio;

        protected float originalSize;

        protected virtual void Awake()
        {
            if (axis == RectTransform.Axis.Vertical)
                originalSize = filled.sizeDelta.y;
            else
                originalSize = filled.sizeDelta.x;

            ImageFilled = filled.GetComponent<Image>();
        }

        public virtual void SetValue(float value, float max)
        {
            this.max = max;
            ratio = max > 0 ? 1 / max : 0;
            SetValue(value);
        }

        /// <summary>
        /// Until the two-argument overload has run, max is 0 and any value clamps to 0.
        /// </summary>
        public virtual void SetValue(float value)
        {
            this.value = Mathf.Clamp(value, 0, max);

            if (ImageFilled != null && ImageFilled.type == Image.Type.Filled)
            {
                ImageFilled.fillAmount = this.value/max;
            }
            else
            {
                var width = this.value * ratio * originalSize;
                filled.SetSizeWithCurrentAnchors(axis, width);
            }
            display.Text = string.Format("{0} /  {1}", this.value, max);
        }

        protected Image ImageFilled = null;
    }
}
