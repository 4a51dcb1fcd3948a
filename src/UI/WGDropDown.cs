/*
 * Wraps a WGOptionDropDown. dropList holds the option strings, and a change of selection is
 * reported as text and index through both OnSelectValue and OnDropDownChanged. Init must run
 * first: it creates dropList, gives the dropdown its menu animator and subscribes to value
 * changes. UpdateDropList replaces dropList and rebuilds the options from it in the same order, so
 * an option index is also an index into dropList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fenratro.UI {

    public class WGDropDown : UIWidget {

        [Serializable]
        public class DropDownEvent : UnityEvent<string, int> {
        }

        public DropDownEvent OnDropDownChanged = new DropDownEvent();

        public Action<string, int> OnSelectValue;

        public Text dropTitle;
        public WGOptionDropDown drop;

        [SerializeField]
        private Animator MenuAnimator;

        protected string selectText;
        protected List<string> dropList;

        public void SetCurrent(string name) {
            // Looks up the option whose text equals name and falls back to index 0.
            int val = drop.options.FindIndex(s => s.text == name);
            if (val < 0)
                val = 0;//未找到默認值
            drop.value = val;
        }

        public void SetCurrent(int val) {
            drop.value = val;
        }

        /// <summary>
        /// 初始化下拉選單
        /// </summary>
        /// <param name="controller"></param>
        public override void Init(UIController controller) {
            dropList = new List<string>();
            drop.dropDownAni = MenuAnimator;
            // The listener ignores the passed value and reads drop.value inside OnDropValueChange.
            drop.onValueChanged.AddListener(a => {
                OnDropValueChange(drop);
            });
        }

        /// <summary>
        /// 設置抬頭
        /// </summary>
        /// <param name="drop"></param>
        public void SetTitle(string drop = "") {
            dropTitle.text = drop;
        }

        /// <summary>
        /// 值改變觸發的方法
        /// </summary>
        /// <param name="drop"></param>
        public virtual void OnDropValueChange(Dropdown drop) {
            selectText = "";
            var index = drop.value;
            // Looks up the selected text by index, which relies on dropList matching the options
            // from UpdateDropList.
            selectText = dropList[index];
            OnSelectValue?.Invoke(selectText, index);
            OnDropDownChanged?.Invoke(selectText, index);
        }

        /// <summary>
        /// 更新 下拉數據
        /// </summary>
        /// <param name="list"></param>
        private void UpdateDrop(List<string> list) {
            drop.ClearOptions();
            var opt = new List<Dropdown.OptionData>();
            for (int i = 0; i < list.Count; i++) {
                opt.Add(new Dropdown.OptionData(list[i]));
            }
            drop.AddOptions(opt);
        }

        /// <summary>
        /// 修改下拉列表值
        /// </summary>
        /// <param name="list"></param>
        public virtual void UpdateDropList(List<string> res) {
            // The incoming list is copied, so later changes to res do not reach dropList.
            dropList.Clear();
            dropList.AddRange(res.ToArray());
            // selectText is the first entry, or "" when the list is empty.
            selectText = dropList.Count > 0 ? dropList[0] : "";
            UpdateDrop(dropList);
        }
    }
}
