/*
 * Base widget that wraps a UI Graphic. Subclasses override graphic, which is null here, and
 * RaycastTarget and Color forward to it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGGraphic : UIWidget
    {
        protected virtual Graphic graphic => null;

        /// <summary>
        /// 接受点击事件
        /// </summary>
        public bool RaycastTarget
        {
            // Skips the write when the value is unchanged.
            set
            {
                if (graphic.raycastTarget == value) return;
                graphic.raycastTarget = value;
            }
        }

        public Color Color
        {
            get => graphic.color;
            set => graphic.color = value;
        }

    }
}
