/*
 * Displays a modal item picker for a party member. OpenWindow gives the controller the items to
 * sort and show, and stores one result callback. The window takes input on Show. A result from the
 * controller, or a cancel key, calls the callback once and then closes, which clears the callback
 * and gives input back.
 */
using Fenratro.Controller;
using System;

namespace Fenratro.UI
{
    /// <summary>
    /// 選單中為一個角色選道具的視窗 (如裝備), 使用後或取消時回報結果並關閉.
    /// </summary>
    public class UIInventoryWindow : UIFormInventory
    {
        /// <summary>
        /// Casts the shared base field to this window's controller; a different controller type
        /// there reads as null.
        /// </summary>
        protected CtrlInventoryWindow controller { get => inventoryController as CtrlInventoryWindow; set => inventoryController = value; }

        private event Action<bool> onResult;

        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlInventoryWindow(this);
            }
            base.Show();
            Input?.Push(this);
        }

        public override void Close()
        {
            // The controller is told first, then the callback is dropped, so an event raised while
            // closing cannot reach the old caller.
            controller.OnHide();
            onResult = null;
            base.Close();
            Input?.Pop(this);
        }

        /// <summary>
        /// Each call replaces the previous callback, so only the latest caller hears the result.
        /// </summary>
        public void OpenWindow(InventoryWindowInfo inventoryWindowInfo, Action<bool> onResult = null)
        {
            controller.SetSortInventory(inventoryWindowInfo);
            this.onResult = onResult;
        }

        public void ExecuteResult(bool result)
        {
            // The callback runs before Close clears it, so each opening reports at most once.
            onResult?.Invoke(result);
            Close();
        }

        public override void OnKeyDown(Key key)
        {
            // Cancel reports false and closes. Every other key goes to the base handling.
            if (key == Key.Cancel)
                ExecuteResult(false);
            else
                base.OnKeyDown(key);
        }
    }
}
