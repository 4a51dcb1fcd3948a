/*
 * A horizontal version of UILoopScrollRect. It gives the base class horizontal item size, axis and
 * offset, and it decides per frame whether to add or remove items at either end. Items are created
 * when the view reaches past the content's edge. Items are deleted when the content reaches past
 * the view by more than threshold.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI {
    [DisallowMultipleComponent]
    [AddComponentMenu("UI/Loop Horizontal Scroll Rect", 50)]
    public class UILoopHorizontalScrollRect : UILoopScrollRect {
        protected override float GetSize(RectTransform item) {
            // Item size along the scroll axis is the spacing plus the grid cell width, or plus the
            // item's preferred width when there is no grid. Example: spacing 10 and cell width 100
            // give 110.
            float size = contentSpacing;
            if (m_GridLayout != null) {
                size += m_GridLayout.cellSize.x;
            } else {
                size += LayoutUtility.GetPreferredWidth(item);
            }

            return size;
        }

        protected override float GetDimension(Vector2 vector) {
            return vector.x;
        }

        protected override Vector2 GetVector(float value) {
            // Offsets are negated on x, so a positive value moves the content left.
            return new Vector2(-value, 0);
        }

        protected override void Awake() {
            base.Awake();

            directionSign = +1;
            // Only logs an error and does not stop. Horizontal sizing assumes a grid with a fixed
            // row count.
            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedRowCount) {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds) {
            bool updated = false;

            // special case: handling right
            if (viewBounds.max.x > contentBounds.max.x) {
                // The view's right edge is past the content, so an item is added at the end. A
                // size of zero or less means nothing was added.
                float size = NewItemAtEnd();
                if (size > 0) {
                    // Threshold grows to 110% of the largest item added. Example: a 100-wide item
                    // sets it to 110. A later delete needs 110 of overhang, and removing 100
                    // leaves 10, so the same item is not recreated on the next frame.
                    if (this.threshold < size) {
                        this.threshold = size * 1.1f;
                    }
                    updated = true;
                }
            } else if (viewBounds.max.x < contentBounds.max.x - threshold) {
                // The content reaches more than threshold past the view's right edge, so the end
                // item can go.
                float size = DeleteItemAtEnd();
                if (size > 0) {
                    updated = true;
                }
            }

            // special case: handling left
            if (viewBounds.min.x < contentBounds.min.x) {
                // The same rule on the left edge, using NewItemAtStart and DeleteItemAtStart.
                float size = NewItemAtStart();
                if (size > 0) {
                    if (this.threshold < size) {
                        this.threshold = size * 1.1f;
                    }
                    updated = true;
                }
            } else if (viewBounds.min.x > contentBounds.min.x + threshold) {
                float size = DeleteItemAtStart();
                if (size > 0) {
                    updated = true;
                }
            }

            // True if any item was added or removed this frame.
            return updated;
        }

    }
}
