/*
 * Builds the battle item menus for the acting unit. SetCurrentUnit stores the unit. ShowMedicine
 * or ShowWeapon then filter GameData.Inventory by item category and by which units may use each
 * item, and tag each entry with whether its use condition passes. The list and a mapping of the
 * unit go to a UIBlackScreen-style view window on the UIBattle view, or an empty-inventory hint
 * opens when nothing qualifies. OnUseMedicine flags the unit's actor and sends FINISHED to the
 * battle state machine, and OnChangeWeapon forwards to the unit.
 */
using System.Collections.Generic;
using System.Linq;
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.FSM.Battle;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.UI
{
    public class CtrlBattle : CtrlFrom
    {
        /// <summary>
        /// String table key for the hint that ShowMedicine and ShowWeapon open when no item
        /// qualifies.
        /// </summary>
        private const string inventoryEmptyHintId = "SecondaryInterface0501";

        public System.Action<int, Props, int> UpdateProps;
        
        public System.Action<bool, bool> UpdateInvBtn;
        
        public System.Action<int, int> UpdateTotal;
        
        private UIBattle view;

        /// <summary>
        /// Acting unit set by SetCurrentUnit. ShowMedicine, ShowWeapon, OnUseMedicine and
        /// OnChangeWeapon all dereference it, so it must be set before any of them runs.
        /// </summary>
        private WuxiaUnit current_unit = null;

        public CtrlBattle(UIBattle view)
        {
            this.view = view;
        }

        public void SetCurrentUnit(WuxiaUnit _unit)
        {
            this.current_unit = _unit;
        }

        /// <summary>
        /// 顯示物品視窗
        /// </summary>
        public void ShowMedicine()
        {
            // Id and InfoId both take the unit ID. Id is matched against each item's CanUseID
            // list, InfoId goes to the inventory condition check, and Unit carries the battle unit
            // itself to the window.
            var mapping = new WuxiaUnitMapping()
            {
                Id = this.current_unit.UnitID,
                InfoId = this.current_unit.UnitID,
                ExteriorId = this.current_unit.ExteriorId,
                Unit = this.current_unit
            };
            
            var result = new List<PropsInfo>();
            // Only the inventory keys are read here; item definitions come from the data table,
            // and keys with no definition are skipped.
            foreach (var pair in GameData.Inventory)
            {
                var propsId = pair.Key;

                var props = this.Data.Get<Props>(propsId);
                if (props == null)
                {
                    continue;
                }

                if (props.PropsCategory != PropsCategory.Elixir)
                {
                    continue;
                }

                var isCanUse = false;

                // 限定使用者
                if (props.CanUseID != null)
                {
                    if (props.CanUseID.Count == 0)
                    {
                        isCanUse = true;
                    }
                    else
                    {
                        for (var idIndex = 0; idIndex < props.CanUseID.Count; idIndex++)
                        {
                            var unitId = props.CanUseID[idIndex];

                            if (!unitId.IsNullOrEmpty())
                            {
                                if (unitId == mapping.Id)
                                {
                                    isCanUse = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    isCanUse = true;
                }

                if (isCanUse)
                {
                    // Items that fail the inventory condition check are still listed, marked
                    // UseTimeFail_Unavailable rather than dropped.
                    var isConditionPass = GameData.Inventory.CheckCanUse(propsId, mapping.InfoId);
                    var p = new PropsInfo(propsId);
                    p.ConditionStatus = isConditionPass
                        ? PropsInfo.PropsConditionStatus.OK_Use
                        : PropsInfo.PropsConditionStatus.UseTimeFail_Unavailable;
                    result.Add(p);
                }
            }

            if (result.Count <= 0)
            {
                // The ?. leaves the text null when the string entry is missing; in either case the
                // empty-hint window opens and the item window does not.
                string emutyObject = Data.Get<StringTable>(inventoryEmptyHintId)?.Text;
                this.view.OpenInventoryEmptyWindow(emutyObject);
                return;
            }

            // Packs the list and mapping in the shape that the inventory window controllers'
            // SetSortInventory methods read back.
            var data = new InventoryWindowInfo();
            data.Sort = result;
            data.Mapping = mapping;

            this.view.OpenMedicineWindow(data);
        }

        /// <summary>
        /// 給予BattleUnit使用物品的事件
        /// </summary>
        public void OnUseMedicine()
        {
            // The Buffer flag is set first, so it is already in place when the battle state
            // machine handles the FINISHED event that follows.
            this.current_unit.Actor.Buffer = true;

            Game.BattleStateMachine.SendEvent("FINISHED",
                new EndUnitEventArgs()
                {
                    AwaitTime = 0.8f
                }
            );
        }

        /// <summary>
        /// 顯示武器
        /// </summary>
        public void ShowWeapon()
        {
            var mapping = new WuxiaUnitMapping()
            {
                Id = this.current_unit.UnitID,
                InfoId = this.current_unit.UnitID,
                ExteriorId = this.current_unit.ExteriorId,
                Unit = this.current_unit
            };
            
            var result = new List<PropsInfo>();
            foreach (var pair in GameData.Inventory)
            {
                var propsId = pair.Key;
                var props = this.Data.Get<Props>(propsId);
                if (props == null)
                {
                    continue;
                }

                // Categories are read as numbers strictly between startIndex and startIndex +
                // length. With 100 and 100, values 101 through 199 pass, while 100 and 200 are
                // skipped.
                int startIndex = 100;
                int length = 100;
                int number = (int) props.PropsCategory;
                if (number <= startIndex || number >= startIndex + length)
                {
                    continue;
                }

                var isCanUse = false;

                // 限定使用者
                if (props.CanUseID != null)
                {
                    if (props.CanUseID.Count == 0)
                    {
                        isCanUse = true;
                    }
                    else
                    {
                        for (var idIndex = 0; idIndex < props.CanUseID.Count; idIndex++)
                        {
                            var unitId = props.CanUseID[idIndex];

                            if (!unitId.IsNullOrEmpty())
                            {
                                if (unitId == mapping.Id)
                                {
                                    isCanUse = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    isCanUse = true;
                }


                if (isCanUse)
                {
                    // As in ShowMedicine, an item that fails the condition check is kept but
                    // marked UseTimeFail_Unavailable.
                    var isConditionPass = GameData.Inventory.CheckCanUse(propsId, mapping.InfoId);
                    var p = new PropsInfo(propsId);
                    p.ConditionStatus = isConditionPass
                        ? PropsInfo.PropsConditionStatus.OK_Use
                        : PropsInfo.PropsConditionStatus.UseTimeFail_Unavailable;
                    result.Add(p);
                }
            }

            if (result.Count <= 0)
            {
                string emutyObject = Data.Get<StringTable>(inventoryEmptyHintId)?.Text;
                this.view.OpenInventoryEmptyWindow(emutyObject);
                return;
            }

            var data = new InventoryWindowInfo();
            data.Sort = result;
            data.Mapping = mapping;

            this.view.OpenWeaponWindow(data);
        }

        /// <summary>
        /// 換武器的方法
        /// </summary>
        public void OnChangeWeapon()
        {
            current_unit.OnChangeWeapon();
        }
    }
}
