/*
 * Variant of WGInfiniteScroll that clamps movement and sizes its content to hold every item along
 * the scroll direction.
 */
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGLimitedScroll : WGInfiniteScroll
    {
        protected override void ScrollSetting()
        {
            scrollRect.movementType = ScrollRect.MovementType.Clamped;
        }

        public override void UpdateWidget(int dataCount = -1, bool isRest = false)
        {
            // E.g. an itemSize of 80 and 5 items give a length of 400 before the base refresh.
            var size = rectTransform.sizeDelta;
            if (direction == Direction.Vertical)
                size.y = itemSize * dataCount;
            else
                size.x = itemSize * dataCount;
            rectTransform.sizeDelta = size;
            base.UpdateWidget(dataCount, isRest);
        }
    }
}
