/*
 * Serves as the battle state machine's view. It hides the loading screen on the first turn change,
 * shows floating numbers, unit info, the command menu, hit and heal previews, and the settlement.
 * The form is bound to one BattleStateMachine at a time through its TurnChange event. Initialize
 * rebinds it, and OnDestroy releases it. Menu buttons for potions and weapons go to the
 * controller, which then opens the shared inventory window. Only a confirmed result calls the
 * controller back.
 */
using System;
using System.Collections.Generic;
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.FSM.Battle;
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// 戰鬥介面: 回合與勝負條件, 頭上數字, 單位選單與資訊, 攻擊/治療預測, 結算與載入畫面.
    /// 戰鬥狀態機呼叫這些方法; 選單上的道具與換武器按鈕交給 CtrlBattle 處理.
    /// </summary>
    public class UIBattle : UIForm
    {
        public WgBattleRound battle_round;
        public WGBattleBillBorard billborard;
        public GameObject element;
        public WGBattleUnitMenu unit_menu;
        public WGBattleInfo unit_info;
        public WGAttackInfo attack_info;
        public WGHealInfo heal_info;
        public WGBattleSettlement settlement;
        public WGBattleLoading loading;

        /// <summary>
        /// Created on the first Initialize and kept for later battles.
        /// </summary>
        private CtrlBattle controller;

        /// <summary>
        /// The machine whose TurnChange event this form is subscribed to; held so it can be
        /// unsubscribed later.
        /// </summary>
        private BattleStateMachine fsm;

        public void Initialize(BattleStateMachine fsm)
        {
            if (controller == null)
                controller = new CtrlBattle(this);
            // Unsubscribing from the previous machine first keeps OnTurnChange from being attached
            // twice, or from being left on an old machine when Initialize is called again.
            if (this.fsm != null)
                this.fsm.TurnChange -= OnTurnChange;
            this.fsm = fsm;
            fsm.TurnChange += OnTurnChange;
            // The element panel's visibility follows the game setting each time a battle is
            // initialized.
            element?.SetActive(GameConfig.IsShowElement);
        }

        protected override void OnDestroy()
        {
            // Detaching here keeps the machine from calling into a destroyed form.
            if (fsm != null)
                fsm.TurnChange -= OnTurnChange;
            base.OnDestroy();
        }

        /// <summary>
        /// 載入畫面顯示到第一個回合開始.
        /// </summary>
        public void ShowLoading() => loading?.Show();

        /// <summary>
        /// The round number is ignored. Every turn change hides the loading screen, which is a
        /// no-op once it is already hidden.
        /// </summary>
        private void OnTurnChange(int round) => loading?.Hide();

        public void SendBillborard(BillborardArg arg) => billborard.SendEvent(arg);

        public void SetWinLose(WinLoseType type, Action onFinish, List<BattleDropProp> dropProps)
        {
            // The settlement is reset before it is shown and filled, so nothing from an earlier
            // battle carries over.
            settlement.ResetBattleSettlement();
            settlement.Show();
            settlement.SetWinLose(type, onFinish, dropProps);
        }

        #region 單位資訊
        public void UpdateUnitInfo(WuxiaUnit unit)
        {
            unit_info.UpdateInfo(unit);
            unit_info.Show();
        }

        public void CloseUnitInfo() => unit_info.Hide();

        public void OpenBattleStatus(WuxiaUnit unit)
        {
            var status = UI.Open<UIBattleStatus>();
            status?.UpdateView(unit);
        }
        #endregion

        #region 單位選單
        public void UpdateMenu(WuxiaUnit unit, bool isShowSkill, bool isShowSpecial, bool isShowItem)
        {
            // The controller learns the unit before the menu shows, so the potion and equip
            // buttons act on this unit.
            controller.SetCurrentUnit(unit);
            unit_menu.Show();
            unit_menu.SetUnit(unit, isShowSkill, isShowSpecial, isShowItem);
        }

        public void CloseMenu() => unit_menu.Hide();

        /// <summary>
        /// 選單上開著的道具視窗或屬性列表自己處理取消時回傳 true; 否則收起技能提示, 回傳 false.
        /// </summary>
        public bool CheckUnitMenu()
        {
            var window = UI.Get<UIBattleInventoryWindow>();
            if (window != null && window.isActiveAndEnabled) return true;
            var attributeList = UI.Get<UIAttributeList>();
            if (attributeList != null && attributeList.isActiveAndEnabled) return true;
            unit_menu.HideTip();
            return false;
        }

        public void OnPotionBtnPressed() => controller.ShowMedicine();

        public void OnEquipBtnPressed() => controller.ShowWeapon();

        public void OpenInventoryEmptyWindow(string message) => UI.OpenMessageWindow(message, null, true);

        public void OpenMedicineWindow(InventoryWindowInfo info)
        {
            var window = UI.Open<UIBattleInventoryWindow>();
            if (window == null) return;
            window.SetIsMedicine(true);
            // Cancelling the window calls nothing. Only a true result makes the controller use the
            // medicine.
            window.OpenWindow(info, result => { if (result) controller.OnUseMedicine(); });
        }

        public void OpenWeaponWindow(InventoryWindowInfo info)
        {
            var window = UI.Open<UIBattleInventoryWindow>();
            if (window == null) return;
            window.SetIsMedicine(false);
            // Same flow as the medicine window, with the window set to weapon mode and a confirmed
            // result changing the weapon.
            window.OpenWindow(info, result => { if (result) controller.OnChangeWeapon(); });
        }
        #endregion

        #region 攻擊與治療預測
        public void OpenAttackInfo(int hitRate, int criticalRate, int damage, DamageDirection direction, bool isWeak, WuxiaUnit unit)
        {
            attack_info.Show();
            attack_info.UpdateTarget(hitRate, criticalRate, damage, direction, isWeak, unit);
        }

        public void CloseAttackInfo() => attack_info.Hide();

        public void OpenHealInfo(int hitRate, int criticalRate, int damage, bool isWeak, WuxiaUnit unit)
        {
            heal_info.Show();
            heal_info.UpdateTarget(hitRate, criticalRate, damage, isWeak, unit);
        }

        public void CloseHealInfo() => heal_info.Hide();
        #endregion

        public void OpenAttributeList(int element, Action<int> onSelect, Action onCancel)
        {
            var list = UI.Open<UIAttributeList>();
            // The unit's current element is passed as the starting choice. The list reports a pick
            // through onSelect, or a cancel through onCancel.
            list?.SetOriginElement(element, onSelect, onCancel);
        }
    }
}
