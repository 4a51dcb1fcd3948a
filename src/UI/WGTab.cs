/*
 * Tab bar: keeps one of its WGTabBtns on. A click on a button, or selecting it with the keys, turns
 * it on; the tab then turns the other buttons off, shows the page at the button's index (when pages
 * are set) and hides the others, makes the button the key selection and raises OnTabIsOn with the
 * index. IsOn(index) turns a button on from code and, when it already is on, raises its events again.
 */
using System.Collections.Generic;
using System.Linq;
using Fenratro.Controller;
using Fenratro.UI.Component;
using UnityEngine;

namespace Fenratro.UI
{
    public class WGTab : UIWidget
    {
        [SerializeField] private InputSelectable selectable;
        [SerializeField] protected List<WGTabBtn> tabBtns = new List<WGTabBtn>();
        [SerializeField] private List<GameObject> pages = new List<GameObject>();

        public WGTabBtn.TabBtnEvent OnTabIsOn = new WGTabBtn.TabBtnEvent();

        private bool isInit;

        public InputSelectable Selectable
        {
            get
            {
                if (selectable == null)
                    selectable = GetComponentInChildren<InputSelectable>(true);
                return selectable;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Init();
        }

        protected void Init()
        {
            if (isInit) return;
            isInit = true;
            if (tabBtns.Count == 0)
                tabBtns.AddRange(FindTabBtns());
            for (int i = 0; i < tabBtns.Count; i++)
            {
                AddTabBtn(tabBtns[i]);
                tabBtns[i].Index = i;
            }
        }

        protected virtual IEnumerable<WGTabBtn> FindTabBtns() => GetComponentsInChildren<WGTabBtn>(true);

        /// <summary>
        /// 讓按鈕歸這個頁籤管: 點選或選到就開啟。
        /// </summary>
        protected virtual void AddTabBtn(WGTabBtn btn)
        {
            btn.Tab = this;
            btn.PointerClick ??= new WGBtn.TriggerEvent();
            btn.Select ??= new WGBtn.TriggerEvent();
            btn.PointerClick.AddListener(eventData => btn.IsOn = true);
            btn.Select.AddListener(eventData => btn.IsOn = true);
            if (Selectable != null && btn.Navigation != null)
                Selectable.AddInputNavigation(btn.Navigation);
        }

        protected virtual WGTabBtn GetTabBtn(int index)
        {
            Init();
            return index >= 0 && index < tabBtns.Count ? tabBtns[index] : null;
        }

        /// <summary>
        /// 開啟第index個頁籤。
        /// </summary>
        public virtual void IsOn(int index)
        {
            var btn = GetTabBtn(index);
            if (btn == null) return;
            if (btn.IsOn)
            {
                NotifyToggleOn(btn);
                btn.Execute();
            }
            else
                btn.IsOn = true;
        }

        public void HideTabBtn(int index) => GetTabBtn(index)?.Hide();

        /// <summary>
        /// 按鈕被開啟時由按鈕通知: 關掉其他按鈕, 切換頁面。
        /// </summary>
        public void NotifyToggleOn(WGTabBtn btn)
        {
            foreach (var other in tabBtns.ToArray())
            {
                if (other != btn && other.IsOn)
                    other.IsOn = false;
            }
            for (int i = 0; i < pages.Count; i++)
            {
                if (pages[i] != null)
                    pages[i].SetActive(i == btn.Index);
            }
            if (Selectable != null && btn.Navigation != null)
                Selectable.SetFirstSelected(btn.Navigation);
            OnTabIsOn.Invoke(btn.Index, true);
        }
    }
}
