/*
 * Shows the menu's inventory page. Each tab asks the controller to list that tab's items, and a
 * notice object per tab can be switched on or off. Show opens on the first tab: it fills tab 0 and
 * then selects it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// 選單中的背包頁: 以分頁列出禮物、書信、任務道具, 分頁上標示有新道具.
    /// </summary>
    public class UIInventory : UIFormInventory
    {
        [SerializeField]
        private WGTab tab;

        [SerializeField]
        private List<GameObject> tabNotices;

        /// <summary>
        /// Casts the shared base field to this page's controller. If that field holds another
        /// controller type, this reads as null.
        /// </summary>
        protected CtrlInventory controller { get => inventoryController as CtrlInventory; set => inventoryController = value; }

        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlInventory(this);
            }
            base.Show();
            tab?.Show();
            // Tab 0 is filled directly and then selected, so the list has content even if
            // selecting the tab does not raise OnTabBtnIsOn.
            controller.UpdateInventory(0);
            tab?.IsOn(0);
        }

        /// <summary>
        /// Only the tab being turned on reloads the list; the tab being turned off is ignored.
        /// </summary>
        public void OnTabBtnIsOn(int index, bool isOn)
        {
            if (isOn)
                controller.UpdateInventory(index);
        }

        public void UpdateTabNotice(int index, bool isOn)
        {
            // An index past the list, or a null entry, is ignored.
            if (tabNotices != null && index < tabNotices.Count && tabNotices[index] != null)
                tabNotices[index].SetActive(isOn);
        }
    }
}
