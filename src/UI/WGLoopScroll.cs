/*
 * Infinite scroll whose content wraps around, so moving past either end continues from the other
 * end. Movement shifts the content by whole items and wraps the anchored position. UpdateItem maps
 * out-of-range item indices back into 0..dataCount-1, and the previous/next arrows only show when
 * there are more items than fit.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Fenratro.UI
{
    public class WGLoopScroll : WGInfiniteScroll
    {
        [SerializeField]
        GameObject previous;

        [SerializeField]
        GameObject next;

        protected override void OnDisable()
        {
            base.OnDisable();
            previous.SetActive(false);
            next.SetActive(false);
        }

        protected override void ScrollSetting()
        {
            // Unrestricted movement lets the content leave its bounds; Movement handles the
            // wrapping instead.
            scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
        }

        public override void Movement(int value)
        {
            Vector2 offset = direction == Direction.Vertical ?
                new Vector2(0, itemSize * -value) :
                new Vector2(itemSize * -value, 0);
            // Each step moves by one item height or width per unit of value, with a negative sign,
            // so value 1 moves y by -itemSize.
            rectTransform.anchoredPosition += offset;

            if (direction == Direction.Vertical)
            {
                // Example with itemSize 100 and dataCount 5: bottom is 400. A y of 500 snaps to 0,
                // and a y of -100 snaps to 400.
                float bottom = itemSize * (dataCount - 1);
                float top = 0;

                if (rectTransform.anchoredPosition.y > bottom)
                {
                    rectTransform.anchoredPosition = Vector2.zero;
                }
                else if (rectTransform.anchoredPosition.y < top)
                {
                    rectTransform.anchoredPosition = new Vector2(0, bottom);
                }
            }
            else
            {
                float left = itemSize * (dataCount - 1);
                float right = 0;

                // Horizontal content moves in negative x: with the same sizes, x below -400 snaps
                // to 0, and x above 0 snaps to -400.
                if (rectTransform.anchoredPosition.x < -left)
                {
                    rectTransform.anchoredPosition = Vector2.zero;
                }
                else if (rectTransform.anchoredPosition.x > right)
                {
                    rectTransform.anchoredPosition = new Vector2(-left, 0);
                }
            }
        }

        public override void UpdateWidget(int dataCount = -1, bool isRest = false)
        {
            base.UpdateWidget(dataCount, isRest);
            // The argument is tested, not the field. Arrows and scrolling are enabled only when
            // the count is non-zero and above DisPlayCount.
            bool isEnable = dataCount == 0 || dataCount <= DisPlayCount ? false : true;
            IsEnable = isEnable;
            previous.SetActive(isEnable);
            next.SetActive(isEnable);
        }

        protected override void UpdateItem(IScrollItme scrollItem)
        {
            int newIndex = -1;
            int index = scrollItem.Index;
            // Wrapping applies only when there are more items than the display holds. With
            // dataCount 5: -1 maps to 4, -5 to 0, -7 to 3, and 7 to 2.
            if (dataCount > DisPlayCount)
            {
                if (index < 0)
                {
                    var remainder = index % dataCount;

                    newIndex = remainder == 0 ? 0 : dataCount + remainder;
                }
                else if (index >= dataCount)
                {
                    newIndex = index % dataCount;
                }
                else
                {
                    newIndex = index;
                }
            }
            else
            {
                newIndex = index;
            }

            scrollItem.Index = newIndex;
            base.UpdateItem(scrollItem);
        }

    }

}
