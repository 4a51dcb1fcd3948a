/*
 * Shows a character's equipped items and builds the inventory list for one equipment slot.
 * OnCharacterChanged must run first, because it stores the mapping that SortInventory and
 * UpdateEquip read. ShowEquip turns a Props into a PropsIntroductionInfo and hands it to the view
 * method for its slot. SortInventory filters GameData.Inventory by slot category and by who may
 * use each item, then opens either a props window or an empty-inventory hint. UpdateEquip redraws
 * the slot last passed to SortInventory.
 */
using System;
using Fenratro.Data;
using Fenratro.Utility;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class CtrlEquip : CtrlFrom
    {
        /// <summary>
        /// String table key for the text shown when no item fits the slot.
        /// </summary>
        private const string inventoryEmptyHintId = "SecondaryInterface0501";

        private CharacterMapping mapping;

        private EquipType equipType;

        private UIEquip view;

        public CtrlEquip(UIEquip view) 
        {
            this.view = view;
        }

        public void OnCharacterChanged(CharacterMapping mapping)
        {
            this.mapping = mapping;
            // Character data is keyed by InfoId, while the CanUseID check in SortInventory
            // compares against mapping.Id.
            CharacterEquipData equip = GameData.Character[mapping.InfoId].Equip;
            foreach (EquipType type in Enum.GetValues(typeof(EquipType)))
            {
                ShowEquip(type, equip.GetEquip(type));
            }
        }

        public void ShowEquip(EquipType type, Props props)
        {
            PropsIntroductionInfo info = null;
            // An empty slot passes null to the view.
            if (props != null)
            {
                info = new PropsIntroductionInfo();
                info.PropsName = props.Name;
                // The icon path is built from the numeric category value.
                info.PropsCategory = Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int)props.PropsCategory));
                info.Description = props.Description;
                info.EffectDescription = props.PropsEffectDescription;
            }

            // EquipType values other than these three update nothing.
            switch (type)
            {
                case EquipType.Weapon:
                    view.UpdateWeapon(info);
                    break;
                case EquipType.Cloth:
                    view.UpdateArmor(info);
                    break;
                case EquipType.Jewelry:
                    view.UpdateAccessories(info);
                    break;
            }
        }

        public void SortInventory(EquipType equipType)
        {
            this.equipType = equipType;
            List<PropsInfo> list = new List<PropsInfo>();
            foreach (var item in GameData.Inventory)
            {
                string key = item.Key;
                Props props = Data.Get<Props>(key);
                // Inventory keys with no Props entry are skipped.
                if (props == null)
                {
                    continue;
                }

                // Slot N covers categories strictly between N*100 and N*100+100; for slot 2 that
                // is 201..299, and 200 itself is excluded.
                int min = (int)equipType * 100;
                int current = (int)props.PropsCategory;
                if (current > min && current < min + 100)
                {
                    var checkPossession = false;
                    // A null or empty CanUseID lets any character own the item; otherwise the
                    // character's Id must be in the list.
                    if (props.CanUseID != null)
                    {
                        if(props.CanUseID.Count == 0)
                        {
                            checkPossession = true;
                        }
                        else
                        {
                            for (int i = 0; i < props.CanUseID.Count; i++)
                            {
                                string id = props.CanUseID[i];
                                if (!id.IsNullOrEmpty() && id == mapping.Id)
                                {
                                    checkPossession = true;
                                    break;
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        checkPossession = true;
                    }

                    if (checkPossession)
                    {
                        // Items the character cannot use yet are still listed, marked UnSatisfied.
                        bool isEquip = GameData.Inventory.CheckCanUse(key, mapping.InfoId);
                        PropsInfo info = new PropsInfo(key);
                        info.ConditionStatus =
                            isEquip ? PropsInfo.PropsConditionStatus.Normal : PropsInfo.PropsConditionStatus.UnSatisfied;

                        list.Add(info);
                    }
                }
            }


            if (list.Count <= 0) 
            {
                // A missing string entry yields null text.
                view.OpenInventoryEmptyWindow(Data.Get<StringTable>(inventoryEmptyHintId)?.Text);


            }
            else
            {
                var info = new InventoryWindowInfo();
                info.Sort = list;
                info.Mapping = mapping;
                view.OpenPropsWindow(info);
            }


        }

        public void UpdateEquip()
        {
            // Before any SortInventory call, equipType holds the enum's default value.
            ShowEquip(equipType, GameData.Character[mapping.InfoId].Equip.GetEquip(equipType));
        }
    }
}
