/*
 * Shows a value out of a maximum as a slider fill plus a "value /  max" text.
 */
using UnityEngine;
using Fenratro.Data;
using UnityEngine.UI;
namespace Fenratro.UI
{
    public class WGFilledMark : UIWidget
    {
        [SerializeField]
        protected Slider bar;

        [SerializeField]
        protected WGText display;

        protected float value;
        protected float max;
        /// <summary>
        /// Stores max first and then reuses the one-argument overload, so later single-value
        /// updates keep this max.
        /// </summary>
        public virtual void SetValue(float value, float max)
        {
            this.max = max;
            SetValue(value);
        }

        /// <summary>
        /// Clamps to 0..max before drawing. For example, value 150 with max 100 gives a full bar
        /// and the text "100 /  100". Until the two-argument form has been called, max is 0.
        /// </summary>
        public virtual void SetValue(float value)
        {
            this.value = Mathf.Clamp(value, 0, max);
            bar.value = this.value / max;
            display.Text = $"{this.value} /  {max}";
        }
    }
}
