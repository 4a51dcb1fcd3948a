/*
 * A selectable scroll cell that forwards its input events to the owning UILoopScrollRect's
 * callbacks, tagged with the data index it currently shows. The scroll rect binds a cell with
 * ScrollCellIndex and releases it with ScrollCellReturn. While a cell is released, its events
 * reach only the base Button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class UIScrollCellBase : Button
    {    //不能用wire但 Hierarchy中要開好 物件下面都設定好後再拉取

        public UILoopScrollRect scrollRect;

        public Button cellBtn;
        public Text text;

        /// <summary>
        /// The data index bound by ScrollCellIndex. It is passed to the scroll rect's callbacks,
        /// and it is not the cell's position in the hierarchy.
        /// </summary>
        private int realIndex = -1;

        public virtual void ScrollCellIndex(int idx, UILoopScrollRect scrollrect)
        {
            realIndex = idx;
            scrollRect = scrollrect;
        }

        /// <summary>
        /// Clearing scrollRect stops a cell that is no longer bound from raising OnClickItem,
        /// OnSelect, OnEnter or OnExit.
        /// </summary>
        public virtual void ScrollCellReturn()
        {
            scrollRect = null;
        }

        /// <summary>
        /// Empty hook for subclasses to render the object passed in.
        /// </summary>
        public virtual void SetCellView(object param)
        {

        }

        #region 交互事件

        /// <summary>
        /// Keyboard or gamepad submit reports the same click as a pointer click, through
        /// OnClickItem.
        /// </summary>
        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);

            if (scrollRect != null)
                scrollRect.OnClickItem?.Invoke(realIndex);

            Debug.Log(gameObject.name + " 被點到");
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);

            if (scrollRect != null)
                scrollRect.OnClickItem?.Invoke(realIndex);

            Debug.Log(gameObject.name + " 被點到");
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);

            if (scrollRect != null)
                scrollRect.OnSelect?.Invoke(realIndex);

            Debug.Log(gameObject.name + " 被滑進");
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);

            if (scrollRect != null)
                scrollRect.OnEnter?.Invoke(realIndex);

            Debug.Log(gameObject.name + " 被滑進");
        }

        /// <summary>
        /// OnExit carries no index, unlike the other callbacks.
        /// </summary>
        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);

            if (scrollRect != null)
                scrollRect.OnExit?.Invoke();

            Debug.Log(gameObject.name + " 被滑出");
        }

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);
        }
        #endregion
    }
}
