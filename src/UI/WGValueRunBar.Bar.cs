/*
 * The bar lengths of WGValueRunBar: a bar holds barMax of the value, so a length is the value's share
 * of barMax times the bar's original size. InitValue sets the maximum and shows the value with no
 * change pending; SetFromValue sizes the current bar (the part of the value past its full bars),
 * SetToValue the bar of the change (a length within one bar).
 */
using UnityEngine;

namespace Fenratro.UI
{
    public partial class WGValueRunBar
    {
        public void InitValue(float value, float max)
        {
            this.max = max;
            ratio = 1f / barMax;
            SetCurrentValue(value);
            SetFromValue(this.value);
            SetToValue(this.value % barMax);
        }

        protected void SetFromValue(float value) => SetSize(FormValue, value % barMax);

        protected void SetToValue(float value) => SetSize(ToValue, Mathf.Clamp(value, 0, barMax));

        private void SetSize(RectTransform bar, float value)
        {
            bar.SetSizeWithCurrentAnchors(axis, value * ratio * originalSize);
        }
    }
}
