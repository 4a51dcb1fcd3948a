/*
 * Drives the general inventory window. SetSortInventory stores the list and mapping and sizes the
 * view's list, and ConfirmUseProps runs the base class's use logic before reporting success to the
 * view.
 */
using Fenratro.Data;

namespace Fenratro.UI
{
    public class CtrlInventoryWindow : CtrlFormInventory
    {
        protected UIInventoryWindow view
        {
            get { return this.m_View as UIInventoryWindow; }
            set { m_View = value; }
        }

        public CtrlInventoryWindow(UIFormInventory view) : base(view)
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
            base.ConfirmUseProps();
            view.ExecuteResult(true);
        } 
    }
}
