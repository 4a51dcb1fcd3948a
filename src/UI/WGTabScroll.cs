/*
 * Scrolling list of tab buttons: UpdateWidget(dataCount) keeps one cell per data row (the cells
 * already under the content, then copies of the template cell), gives each its row as Index,
 * raises OnItemUpdated for every row so the form fills it, hides the cells past the data and shows
 * the list. Rows are turned on as in WGTab; a click on a row, or Submit, raises OnItemClicked with its
 * index; ExecuteTabIsOn raises the events of the row that is on again.
 */
using System.Collections.Generic;
using System.Linq;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.UI
{
    public class WGTabScroll : WGTab
    {
        [SerializeField] private RectTransform itemPrefab = null;
        [SerializeField] private RectTransform content = null;

        public WGInfiniteScroll.ItemUpdateEvent OnItemUpdated = new WGInfiniteScroll.ItemUpdateEvent();

        [System.Serializable]
        public class ItemClickEvent : UnityEngine.Events.UnityEvent<int> { }
        public ItemClickEvent OnItemClicked = new ItemClickEvent();

        private int dataCount;

        private RectTransform Content => content != null ? content : transform as RectTransform;

        protected override void Awake()
        {
            base.Awake();
            if (itemPrefab != null)
                itemPrefab.gameObject.SetActive(false);
        }

        protected override IEnumerable<WGTabBtn> FindTabBtns()
            => Content.GetComponentsInChildren<WGTabBtn>(true).Where(btn => itemPrefab == null || btn.transform != itemPrefab);

        protected override void AddTabBtn(WGTabBtn btn)
        {
            base.AddTabBtn(btn);
            btn.PointerClick.AddListener(eventData => OnItemClicked.Invoke(btn.Index));
            btn.Submit ??= new Component.WGBtn.TriggerEvent();
            btn.Submit.AddListener(eventData => OnItemClicked.Invoke(btn.Index));
        }

        protected override WGTabBtn GetTabBtn(int index) => index < dataCount ? base.GetTabBtn(index) : null;

        /// <summary>
        /// 更新清單
        /// </summary>
        /// <param name="dataCount">資料筆數</param>
        /// <param name="isReset">回到最上方, 全部按鈕關閉</param>
        public void UpdateWidget(int dataCount, bool isReset = false)
        {
            Init();
            this.dataCount = dataCount;
            if (isReset)
            {
                Content.anchoredPosition = Vector2.zero;
                foreach (var btn in tabBtns)
                    btn.OnNormal(false);
            }
            while (tabBtns.Count < dataCount && itemPrefab != null)
            {
                var cell = itemPrefab.Instantiate();
                cell.SetParent(Content, false);
                cell.name = tabBtns.Count.ToString();
                var btn = cell.GetComponent<WGTabBtn>();
                AddTabBtn(btn);
                tabBtns.Add(btn);
            }
            for (int i = 0; i < tabBtns.Count; i++)
            {
                tabBtns[i].Index = i;
                tabBtns[i].gameObject.SetActive(i < dataCount);
                if (i < dataCount && tabBtns[i] is IScrollItme item)
                    OnItemUpdated.Invoke(item);
            }
            Show();
        }

        /// <summary>
        /// 再執行一次開啟中的按鈕的事件
        /// </summary>
        public void ExecuteTabIsOn()
        {
            var btn = tabBtns.Take(dataCount).FirstOrDefault(b => b.IsOn);
            if (btn == null) return;
            NotifyToggleOn(btn);
            btn.Execute();
        }
    }
}
