/*
 * A popup selector: a button toggles a UILoopScrollRect list, and clicking an item closes the
 * list, updates the label and raises OnSelectChange when the index differs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI {

    public class UIPoupList : UIWidget {
        public Action<int> OnSelectChange;

        public UILoopScrollRect uiLoopScrollRect;

        public Button button;
        public Text text;
        public int SelectIndex { get; private set; }

        private void Start() {
            uiLoopScrollRect.gameObject.SetActive(false);
            button.onClick.AddListener(() => uiLoopScrollRect.gameObject.SetActive(!uiLoopScrollRect.gameObject.activeSelf));
            uiLoopScrollRect.OnClickItem += OnClickItem;
            // SelectIndex is still 0 here, so this call only sets the label and hides the list.
            // OnSelectChange is not raised at start.
            OnClickItem(0);
            SelectIndex = 0;
        }

        public void OnClickItem(int index) {
            SetPopupCell(index, null);
            uiLoopScrollRect.gameObject.SetActive(false);
            // Clicking the current item again still refreshes the label and closes the list, but
            // raises no event.
            if (SelectIndex == index)
                return;
            SelectIndex = index;
            OnSelectChange?.Invoke(SelectIndex);
        }

        /// <summary>
        /// The label is "Cell " plus the index. Subclasses can override this to show real content.
        /// </summary>
        public virtual void SetPopupCell(int index, params object[] list) {
            var desc = "Cell " + index;
            if (text != null) {
                text.text = desc;
            }
        }

        // Update is called once per frame
        private void Update() {
        }
    }
}
