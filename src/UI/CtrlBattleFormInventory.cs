/*
 * Drives the battle item window. SetSortInventory takes the list and mapping that CtrlBattle
 * builds and sizes the view's list. ConfirmUseProps applies the entry at propsIndex, to the battle
 * unit when IsMedicine is set and otherwise to the character record keyed by the mapping's InfoId,
 * then reports success to the view.
 */
using System.Linq;
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.UI
{
    public class CtrlBattleFormInventory : CtrlFormInventory
    {
        protected UIBattleInventoryWindow view
        {
            get { return this.m_View as UIBattleInventoryWindow; }
            set { m_View = value; }
        }

        public bool IsMedicine = false;

        public CtrlBattleFormInventory(UIBattleInventoryWindow view) : base(view)
        {
            this.view = view;
        }

        public void SetSortInventory(InventoryWindowInfo inventoryWindowInfo)
        {
            this.sort = inventoryWindowInfo.Sort;
            this.mapping = inventoryWindowInfo.Mapping;


            view.UpdateProps(sort.Count);
        }

        public override void ConfirmUseProps()
        {
            // The as cast yields null for any other mapping type, so the medicine path relies on
            // the WuxiaUnitMapping that CtrlBattle builds.
            WuxiaUnitMapping mapping = this.mapping as WuxiaUnitMapping;


            if(IsMedicine == true)
               GameData.Inventory.UseProps(sort[propsIndex].Item.Id, mapping.Unit);
            else
                GameData.Inventory.UseProps(sort[propsIndex].Item.Id, GameData.Character[this.mapping.InfoId]);

            view.ExecuteResult(true);
        }
    }
}
