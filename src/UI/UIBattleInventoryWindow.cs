/*
 * Battle inventory window that swaps in a battle-specific controller and reports a true or false
 * result through a callback. OpenWindow stores the sorting info and the callback. ExecuteResult
 * invokes the callback and closes; the Cancel key reaches it with false. Close drops the callback,
 * so a later opening does not reuse it.
 */
using Fenratro.Controller;
using Fenratro.Data;
using System;
using UnityEngine;

namespace Fenratro.UI
{
    public class UIBattleInventoryWindow : UIFormInventory
    {
        /// <summary>
        /// Views the base field as the battle controller; the cast yields null if the field holds a
        /// plain CtrlFormInventory.
        /// </summary>
        protected new CtrlBattleFormInventory controller { get => this.inventoryController as CtrlBattleFormInventory; set => this.inventoryController = value; }
        private event System.Action<bool> onResult;

        protected override void Awake()
        {
            base.Awake();
            SetInputSelectable(props.Selectable);
        }

        public override void Show()
        {
            if (controller == null)
            {
                // Created before base.Show, so the base sees a non-null controller and calls
                // OnShow on this one instead of creating a plain CtrlFormInventory.
                controller = new CtrlBattleFormInventory(this);
            }
            base.Show();
            // Pushes this window on the input stack so it receives keys; Close pops it.
            Input?.Push(this);
        }

        public override void Close()
        {
            controller.OnHide();
            onResult = null;
            base.Close();
            Input?.Pop(this);
        }

        public void SetIsMedicine(bool _is_medicine)
        {
            controller.IsMedicine = _is_medicine;
        }

        /// <summary>
        /// 針對戰場的特殊條件（如特殊道具僅能在戰鬥中使用）而設定的排序
        /// 全部都由CtrlFormInventory來處理
        /// </summary>
        public void OpenWindow(InventoryWindowInfo inventoryWindowInfo, Action<bool> onResult = null)
        {
            controller.SetSortInventory(inventoryWindowInfo);
            this.onResult = onResult;
        }

        public void ExecuteResult(bool result)
        {
            onResult?.Invoke(result);
            Close();
        }

        public override void OnKeyDown(Key key)
        {
            if (key == Key.Cancel)
            {
                ExecuteResult(false);
            }
            else
                base.OnKeyDown(key);
        }
    }
}
