/*
 * Recycling scroll list: a small pool of item slots inside a ScrollRect's content is moved as the
 * content scrolls, so a long data range needs few objects. Awake sizes slots from the prefab,
 * builds or collects the pool and hooks the ScrollRect. Start records world-space bounds used to
 * nudge selected items into view. On each scroll change, slots leaving one end move to the other
 * and are re-indexed. UpdateItem then hides an out-of-range slot or raises OnItemUpdated so the
 * listener fills it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Fenratro.UI.Component;

namespace Fenratro.UI
{
    /// <summary>
    /// 無限滾動清單
    /// </summary>
    public class WGInfiniteScroll : UIWidget
    {
        public enum Direction { Vertical, Horizontal }

        [Serializable]
        public class ItemUpdateEvent : UnityEvent<IScrollItme> { }
        public ItemUpdateEvent OnItemUpdated = new ItemUpdateEvent();
        [NonSerialized] public List<IScrollItme> ItemList = new List<IScrollItme>();

        /// <summary>
        /// Data index given to the first slot after Awake and after every reset.
        /// </summary>
        [SerializeField] private int baseIndex = 0;
        [SerializeField] private RectTransform itemPrefab = null;
        /// <summary>
        /// Used only when the content has no IScrollItme children; otherwise the existing children
        /// form the pool.
        /// </summary>
        [SerializeField, Range(0, 30)] private int instantiateCount = 0;
        [SerializeField] protected Direction direction = Direction.Vertical;

        public bool IsEnable { get => scrollRect.enabled; set => scrollRect.enabled = value; }

        /// <summary>
        /// Number of slots that fit in the content rect, e.g. height 500 / item 100 = 5, clamped to
        /// the pool size.
        /// </summary>
        [NonSerialized] public float DisPlayCount;

        protected UnityEngine.UI.ScrollRect scrollRect = null;
        protected RectTransform rectTransform = null;
        protected int dataCount = 0;
        /// <summary>
        /// Data index of the slot at ItemList[0]; slot i shows index currentItmeIndex + i.
        /// </summary>
        protected int currentItmeIndex = 0;
        protected float itemSize;
        /// <summary>
        /// The vertical value is negated so that, on both axes, moving forward through the list
        /// makes this value fall.
        /// </summary>
        private float anchorPosition => direction == Direction.Vertical ? -rectTransform.anchoredPosition.y : rectTransform.anchoredPosition.x;
        /// <summary>
        /// Scroll offset at which the head slot was last aligned; it moves only in whole itemSize
        /// steps.
        /// </summary>
        private float preFramePosition = 0;

        private float upperBound = 0;
        private float lowerBound = 0;

        protected override void Awake()
        {

            rectTransform = GetComponent<RectTransform>();
            scrollRect = GetComponentInParent<ScrollRect>();
            if (itemPrefab != null)
            {
                if (direction == Direction.Vertical)
                {
                    itemSize = itemPrefab.sizeDelta.y;
                    DisPlayCount = rectTransform.sizeDelta.y / itemSize;
                }
                else
                {
                    itemSize = itemPrefab.sizeDelta.x;
                    DisPlayCount = rectTransform.sizeDelta.x / itemSize;
                }
            }

            scrollRect.horizontal = direction == Direction.Horizontal;
            scrollRect.vertical = direction == Direction.Vertical;
            scrollRect.content = rectTransform;
            scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
            ItemList = GetComponentsInChildren<IScrollItme>().ToList();
            if (ItemList == null || ItemList.Count == 0)
            {
                for (int i = 0; i < instantiateCount; i++)
                {
                    var tmp_cell = itemPrefab.Instantiate();
                    tmp_cell.SetParent(rectTransform, false);
                    tmp_cell.name = i.ToString();
                    // currentItmeIndex is still 0 here because baseIndex is applied later, so with
                    // itemSize 100 copies sit at 0, -100, -200 on y.
                    tmp_cell.anchoredPosition = direction == Direction.Vertical ?
                        new Vector2(0, (-itemSize) * (i + currentItmeIndex)) :
                        new Vector2((itemSize) * (i + currentItmeIndex), 0);
                    var item = tmp_cell.GetComponent<IScrollItme>();
                    ItemList.Add(item);
                    // Copies are activated explicitly because the template is deactivated at the
                    // end of Awake.
                    tmp_cell.gameObject.SetActive(true);
                }
            }

            for (int i = 0; i < ItemList.Count; i++)
            {
                var scrollItem = ItemList[i];
                WGBtn btn = scrollItem.RectTransform.gameObject.GetComponent<WGBtn>();
                if (btn != null)
                {
                    btn.Select.AddListener(eventData => OnItemSelected(scrollItem));
                }
            }

            if (itemPrefab != null)
                itemPrefab.gameObject.SetActive(false);

            currentItmeIndex = baseIndex;
            ScrollSetting();
            // The clamp keeps Start's index (int)DisPlayCount - 1 inside the list.
            if (DisPlayCount > ItemList.Count)
            {
                DisPlayCount = ItemList.Count;
            }
        }

        protected override void Start()
        {
            if (direction == Direction.Vertical)
            {
                upperBound = rectTransform.position.y;
                // Bounds are captured once in world space; e.g. DisPlayCount 5.5 uses the slot at
                // index 4, and at least one slot must be in view.
                lowerBound = ItemList[(int)DisPlayCount - 1].RectTransform.position.y + 1;
            }
            else
            {
                lowerBound = rectTransform.position.x;
                upperBound = ItemList[(int)DisPlayCount - 1].RectTransform.position.x + 1;
            }
        }

        protected override void OnDisable()
        {
            ResetScroll();
        }

        protected void ResetScroll()
        {
            rectTransform.anchoredPosition = new Vector2(0, 0);
            preFramePosition = 0;
            currentItmeIndex = baseIndex;

            // Inactive children are included so hidden slots rejoin the pool, and slots are laid
            // out again from baseIndex.
            ItemList = GetComponentsInChildren<IScrollItme>(true).ToList();

            for (int i = 0; i < ItemList.Count; i++)
            {
                ItemList[i].RectTransform.anchoredPosition = direction == Direction.Vertical ?
                    new Vector2(0, (-itemSize) * (i + currentItmeIndex)) :
                    new Vector2((itemSize) * (i + currentItmeIndex), 0);
            }
        }

        public void OnScrollValueChanged(Vector2 _vector)
        {
            if (ItemList[0] == null || !IsEnable) return;
            // Example with itemSize 100, six slots, and the content scrolled so anchorPosition is
            // -130. The first loop moves two head slots to the tail and sets preFramePosition to
            // -200. The second loop then returns one slot, leaving preFramePosition at -100 and
            // currentItmeIndex at 1.
            while (anchorPosition - preFramePosition < 0)
            {
                preFramePosition -= itemSize;
                var item = ItemList[0];
                ItemList.Remove(item);
                ItemList.Add(item);

                //头部item放置到最后 更新数据
                float newAnchor = itemSize * ItemList.Count + itemSize * currentItmeIndex;
                item.RectTransform.anchoredPosition = direction == Direction.Vertical ?
                    new Vector2(0, -newAnchor) :
                    new Vector2(newAnchor, 0);

                item.Index = currentItmeIndex + ItemList.Count;
                UpdateItem(item);
                currentItmeIndex++;
            }

            while (anchorPosition - preFramePosition > 0)
            {
                preFramePosition += itemSize;
                var item = ItemList[ItemList.Count - 1];
                ItemList.Remove(item);
                ItemList.Insert(0, item);
                // Decrementing before positioning puts the moved slot exactly one step before the
                // previous head.
                currentItmeIndex--;
                float newAnchor = itemSize * currentItmeIndex;
                //尾部item放置到头 更新数据
                item.RectTransform.anchoredPosition = direction == Direction.Vertical ?
                    new Vector2(0, -newAnchor) :
                    new Vector2(newAnchor, 0);

                item.Index = currentItmeIndex;
                UpdateItem(item);
            }
        }

        /// <summary>
        /// 更新滚动视图
        /// </summary>
        /// <param name="dataCount"></param>
        public virtual void UpdateWidget(int dataCount = -1, bool isRest = false)
        {
            if (isRest) ResetScroll();
            // Passing -1 keeps the previous count, so a plain refresh only re-indexes slots from
            // currentItmeIndex and updates each one.
            if (dataCount != -1) this.dataCount = dataCount;
            for (int i = 0; i < ItemList.Count; i++)
            {
                ItemList[i].Index = currentItmeIndex + i;
                UpdateItem(ItemList[i]);
            }
        }

        public void OnItemSelected(IScrollItme item)
        {
            Debug.LogError("View 2:" + rectTransform.position);
            Debug.LogError("Item:" + item.RectTransform.position);
            Debug.LogError("lowerBound:" + lowerBound);
            Debug.LogError("upperBound:" + upperBound);
            var item_pos = direction == Direction.Vertical ? item.RectTransform.position.y : item.RectTransform.position.x;
            if (direction == Direction.Vertical)
            {
                // An item past a captured bound is moved by one item size, not scrolled fully into
                // view.
                if (item_pos > upperBound) Movement(1);
                else if (item_pos < lowerBound) Movement(-1);
            }
            else
            {
                if (item_pos < lowerBound) Movement(-1);
                else if (item_pos > upperBound) Movement(1);
            }
        }

        public virtual void Movement(int value)
        {
            Vector2 m_move = direction == Direction.Vertical ?
                new Vector2(0, itemSize * -value) :
                new Vector2(itemSize * -value, 0);
            // Movement(1) subtracts itemSize along the axis, which brings in the item before the
            // view; -1 brings in the next one.
            rectTransform.anchoredPosition += m_move;
        }

        protected virtual void ScrollSetting() { }

        protected virtual void UpdateItem(IScrollItme item)
        {
            // Only indexes in [0, dataCount) reach OnItemUpdated; this method hides slots but
            // never re-shows them.
            if (item.Index < 0 || item.Index >= dataCount)
            {
                item.Hide();
            }
            else
            {
                OnItemUpdated?.Invoke(item);
            }
        }
    }
}
