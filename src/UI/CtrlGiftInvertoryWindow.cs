/*
 * Drives the gift window in two steps. ConfirmUseProps does not use the item; it fills a string
 * table template with the selected item's name and the recipient's surname plus name, looked up by
 * the mapping's ExteriorId, and opens a confirm window. ExecuteResult then hands the selected
 * item's ID to the view.
 */
using Fenratro.Data;
using UnityEngine;

namespace Fenratro.UI
{
    public class CtrlGiftInvertoryWindow : CtrlFormInventory
    {
        private const string confirmHintId = "SecondaryInterface1502";

        /// <summary>
        /// The as cast gives null when the view passed to the constructor is not a
        /// UIGiftInvertoryWindow.
        /// </summary>
        protected UIGiftInvertoryWindow view
        {
            get { return this.m_View as UIGiftInvertoryWindow; }
            set { m_View = value; }
        }

        public CtrlGiftInvertoryWindow(UIFormInventory view) : base(view)
        {
        }

        public void SetSortInventory(InventoryWindowInfo inventoryWindowInfo)
        {
            this.sort = inventoryWindowInfo.Sort;
            this.mapping = inventoryWindowInfo.Mapping;

            view.UpdateProps(sort.Count);
        }

        public override void ConfirmUseProps()
        {
            var hint = Data.Get<StringTable>(confirmHintId)?.Text;
            var name = GameData.Exterior[this.mapping.ExteriorId].SurName +
                       GameData.Exterior[this.mapping.ExteriorId].Name;
            hint = string.Format(hint, sort[propsIndex].Item.Name, name);
            view.OpenConfirmWindow(hint);
        }

        public void ExecuteResult()
        {
            this.view.ExecuteResult(true, sort[propsIndex].Item.Id);
        }
    }
}
