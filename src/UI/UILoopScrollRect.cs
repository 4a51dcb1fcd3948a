/*
 * Scroll view that keeps only the cells in view. Cells are copies of the template cell, laid one
 * after another along the scroll axis and told their item index through ScrollCellIndex. Each
 * frame the subclass's UpdateItems compares the view with the content: past an edge it adds the
 * next cell there (NewItemAtStart/End), and a cell further than threshold out of view goes back to
 * the pool (DeleteItemAtStart/End). totalCount bounds the indexes (negative: no bound). Clicks,
 * selection and pointer enter/exit on a cell are raised with its index through OnClickItem,
 * OnSelect, OnEnter and OnExit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    /// <summary>
    /// A subclass supplies the axis: GetSize and GetDimension read a length along it, GetVector
    /// turns a length back into a vector along it, and UpdateItems adds or removes cells. Layout
    /// grows in the negative GetVector direction from the content's start.
    /// </summary>
    public abstract class UILoopScrollRect : ScrollRect
    {
        [SerializeField] protected UIScrollCellBase cellTemplate = null;
        /// <summary>
        /// When negative, indexes are unbounded in both directions, so scrolling toward the start
        /// can reach negative item indexes.
        /// </summary>
        public int totalCount = -1;
        public float contentSpacing = 0;

        public Action<int> OnClickItem;
        public Action<int> OnSelect;
        public Action<int> OnEnter;
        public Action OnExit;

        protected GridLayoutGroup m_GridLayout = null;
        protected int directionSign = 0;
        protected float threshold = 0;
        /// <summary>
        /// Cells hold item indexes itemTypeStart up to, but not including, itemTypeEnd. With start
        /// 2 and end 5, items 2, 3 and 4 are live.
        /// </summary>
        protected int itemTypeStart = 0;
        protected int itemTypeEnd = 0;

        private readonly List<UIScrollCellBase> cells = new List<UIScrollCellBase>();
        private readonly Stack<UIScrollCellBase> pool = new Stack<UIScrollCellBase>();
        /// <summary>
        /// Total size of the live cells along the axis, kept by the add and delete methods. It sets
        /// the extent of the content bounds.
        /// </summary>
        private float contentSize = 0;

        protected abstract float GetSize(RectTransform item);

        protected abstract float GetDimension(Vector2 vector);

        protected abstract Vector2 GetVector(float value);

        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        protected override void Awake()
        {
            base.Awake();
            if (content != null)
                m_GridLayout = content.GetComponent<GridLayoutGroup>();
            if (cellTemplate != null)
                cellTemplate.gameObject.SetActive(false);
        }

        protected virtual void LateUpdate()
        {
            if (content == null || cellTemplate == null) return;
            // UpdateItems returns true when it changed the cells. The loop re-lays out and checks
            // again until the view is covered, capped at 1000 passes per frame.
            for (int guard = 0; guard < 1000 && UpdateItems(GetViewBounds(), GetContentBounds()); guard++)
                LayoutCells();
        }

        private Bounds GetViewBounds()
        {
            var view = (RectTransform)transform;
            var bounds = new Bounds(Vector3.zero, Vector3.zero);
            // The view runs from the origin back by its length along the axis, which is the same
            // direction the cells are laid out.
            bounds.Encapsulate(-GetVector(GetDimension(view.rect.size)));
            return bounds;
        }

        private Bounds GetContentBounds()
        {
            var bounds = new Bounds(content.anchoredPosition, Vector3.zero);
            // The content runs from its anchored position back by contentSize, so it covers
            // exactly the live cells.
            bounds.Encapsulate(content.anchoredPosition - GetVector(contentSize));
            return bounds;
        }

        private void LayoutCells()
        {
            // Cells are placed end to end from offset 0. With sizes 100 and 80, the first sits at
            // 0 and the second at -GetVector(100).
            float offset = 0;
            foreach (var cell in cells)
            {
                var rect = (RectTransform)cell.transform;
                rect.anchoredPosition = -GetVector(offset);
                offset += GetSize(rect);
            }
        }

        protected float NewItemAtStart()
        {
            // With a bound set and the first item already live, nothing is added and 0 is
            // returned, which tells UpdateItems to stop.
            if (totalCount >= 0 && itemTypeStart <= 0) return 0;
            itemTypeStart--;
            var cell = GetCell(itemTypeStart);
            cells.Insert(0, cell);
            cell.transform.SetAsFirstSibling();
            float size = GetSize((RectTransform)cell.transform);
            contentSize += size;
            // The new cell pushes the others back by its size in LayoutCells. Moving the content
            // forward by the same amount keeps them where they were on screen.
            content.anchoredPosition += GetVector(size);
            return size;
        }

        protected float NewItemAtEnd()
        {
            // With totalCount 10 and itemTypeEnd already 10, the last item is live, so 0 is
            // returned.
            if (totalCount >= 0 && itemTypeEnd >= totalCount) return 0;
            // The cell takes index itemTypeEnd before it is incremented, which keeps the end
            // exclusive.
            var cell = GetCell(itemTypeEnd);
            itemTypeEnd++;
            cells.Add(cell);
            cell.transform.SetAsLastSibling();
            float size = GetSize((RectTransform)cell.transform);
            contentSize += size;
            return size;
        }

        protected float DeleteItemAtStart()
        {
            if (cells.Count == 0) return 0;
            float size = GetSize((RectTransform)cells[0].transform);
            ReturnCell(0);
            itemTypeStart++;
            contentSize -= size;
            // Mirrors NewItemAtStart: the content moves back by the removed size, so the remaining
            // cells keep their place on screen.
            content.anchoredPosition -= GetVector(size);
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            if (cells.Count == 0) return 0;
            float size = GetSize((RectTransform)cells[cells.Count - 1].transform);
            ReturnCell(cells.Count - 1);
            itemTypeEnd--;
            contentSize -= size;
            return size;
        }

        private UIScrollCellBase GetCell(int index)
        {
            // A pooled cell is reused before a new copy of the template is made under the content.
            var cell = pool.Count > 0 ? pool.Pop() : Instantiate(cellTemplate, content, false);
            cell.gameObject.SetActive(true);
            // The cell is told its item index and owner every time it is taken, including when it
            // is reused from the pool.
            cell.ScrollCellIndex(index, this);
            return cell;
        }

        private void ReturnCell(int i)
        {
            var cell = cells[i];
            cells.RemoveAt(i);
            // The cell hears it is leaving before it is hidden and pooled, so it can drop anything
            // tied to its item.
            cell.ScrollCellReturn();
            cell.gameObject.SetActive(false);
            pool.Push(cell);
        }
    }
}
