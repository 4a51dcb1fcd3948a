/*
 * Inventory window that lets the player pick an item and reports the outcome to a caller's
 * callback. Show creates the controller on first use and pushes the window onto the input stack.
 * OpenWindow then passes the sort info to that controller, so it must come after Show.
 * ExecuteResult fires the callback and closes, and Close clears the callback, so each OpenWindow
 * reports at most once.
 */
using UnityEngine;
using System;

using Fenratro.Controller;
using Fenratro.Data;
namespace Fenratro.UI
{
	public class UIGiftInvertoryWindow : UIFormInventory
	{
		protected CtrlGiftInvertoryWindow controller { get { return inventoryController as CtrlGiftInvertoryWindow; } set { inventoryController = value; } }

		private event Action<bool, string> onResult;

		#region MonoBehaviour Methods

		protected override void Awake()
		{
			base.Awake();

			// set input selectable
			SetInputSelectable(props.Selectable);
		}

		#endregion


		#region Event Method

		public override void Show()
		{
			if(controller == null)
			{
				controller = new CtrlGiftInvertoryWindow(this);
			}

			base.Show();
			Input?.Push(this);
		}

		public override void Close()
		{
			controller.OnHide();
			onResult = null;
			base.Close();
			Input?.Pop(this);
        }

        #endregion


        #region Public Method

        public void OpenWindow(InventoryWindowInfo inventoryWindowInfo, Action<bool, string> onResult = null)
		{
			controller.SetSortInventory(inventoryWindowInfo);
			this.onResult = onResult;
		}

		public void ExecuteResult(bool _result, string _used_props_id)
		{
			onResult?.Invoke(_result, _used_props_id);
			Close();
		}

      

        public override void OnKeyDown(Key _key)
        {
            switch (_key)
            {
                case Key.Cancel:
                    // Cancel reports failure with an empty item id and closes the window.
                    ExecuteResult(false, "");
                    break;
                default:
                    base.OnKeyDown(_key);
                    break;
            }
        }

        public void OpenConfirmWindow(string message)
         => this.UI.OpenMessageWindow(message, ConfirmWindow_OnResult);
    private void ConfirmWindow_OnResult(bool result)
    {
      // Declining leaves the window open. Confirming uses the item, then has the controller report
      // the result.
      if (result)
      {

        controller.UseProps();

        controller.ExecuteResult();
      }
    }
    #endregion
  }

}
