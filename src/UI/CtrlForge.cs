/*
 * Runs the blacksmith forge screen. OnShow reads the blacksmith's favorability to set his skill
 * level and price discount, then loads every shown forge entry whose open round has come and
 * sorts it into one list per category tab. As rows scroll into view, UpdateEquipBtn checks each
 * entry against level, money and inventory limits, and stores the result and the matching
 * blacksmith lines on its ForgeInfo.
 * Selecting a row shows its details and marks it watched, which feeds the new-item badges on each
 * tab. ExecuteForge then asks for confirmation or refuses, and ConfirmForge performs the forge and
 * refreshes the list and the money.
 */
using System;
using System.Collections.Generic;
using Fenratro.Data;
using Fenratro.Utility;
using UnityEngine;
using Ninject;

namespace Fenratro.UI
{
    public class CtrlForge : CtrlFrom
    {
        /// <summary>
        /// Declaration order is the tab order. Loops index sort by plain int and pass that index to
        /// the view's tab methods, so reordering members moves entries to other tabs.
        /// </summary>
        private enum Category
        {
            Fight,
            BladeAndSword,
            LongAndShort,
            Qimen,
            Armor
        }

        private const string confirmHintId = "SecondaryInterface0301";
        private const string conditionFailHintId = "SecondaryInterface0302";

        /// <summary>
        /// Each dialog key has a {0} slot filled with 1 through dialogCount. With dialogCount 2
        /// this key yields SecondaryInterface0311 and SecondaryInterface0312.
        /// </summary>
        private const string moneyNotEnoughDialogId = "SecondaryInterface031{0}";
        private const string blacksmithLevelNotEnoughDialogId = "SecondaryInterface032{0}";
        private const string inventorySaturationDialogId = "SecondaryInterface033{0}";
        private const string conditionPassDialogId = "SecondaryInterface034{0}";

        /// <summary>
        /// Number of line keys added for each condition, numbered from 1.
        /// </summary>
        private const int dialogCount = 2;
        private const string blacksmithId = "in0703";
        private UIForge view;
        /// <summary>
        /// Holds one list per Category. The lists are created on the first OnShow, so the other
        /// methods rely on OnShow having run.
        /// </summary>
        private EnumArray<Category, List<ForgeInfo>> sort = new EnumArray<Category, List<ForgeInfo>>();
        /// <summary>
        /// -1 means no tab or entry is selected. OnHide restores it, and UpdateForge treats any
        /// change from the stored value as a new tab.
        /// </summary>
        private int categoryIndex = -1;
        private int equipIndex = -1;
        private int blacksmithLevel = 0;
        private float discount = 1f;
        

        public CtrlForge(UIForge view)
        {
            this.view = view;
        }

        public void OnShow()
        {
            // 鐵匠好感度
            int favorability = GameData.Community[blacksmithId].Favorability.Level;
            // Level tiers by favorability: 0 gives level 0, 1 to 3 give 1, 4 and 5 give 2, and 6
            // and up give 3.
            if (favorability >= 6)
            {
                blacksmithLevel = 3;
            }
            else if (favorability >= 4)
            {
                blacksmithLevel = 2;
            }
            else if (favorability >= 1)
            {
                blacksmithLevel = 1;
            }
            else 
            {
                blacksmithLevel = 0;
            }
            // Discount tiers are separate from level tiers. Below 3 pays full price, 3 and 4 pay
            // 90%, and 5 and up pay 70%. For example, favorability 5 gives level 2 with a 0.7
            // discount.
            if (favorability >= 5)
            {
                discount = 0.7f;
            }
            else if (favorability >= 3)
            {
                discount = 0.9f;
            }
            else
            {
                discount = 1f;
            }
            // 清空list
            for (int i = 0; i < sort.Count; i++)
            {
                // Lists are reused across showings. Clearing them keeps entries from being added
                // twice when the screen is reopened.
                if (sort[i] == null)
                {
                    sort[i] = new List<ForgeInfo>();
                }
                else
                {
                    sort[i].Clear();
                }
            }
            var showed = GameData.Forge.Showed;
            for (int i = 0; i < showed.Count; i++)
            {
                // 將showed重新分類
                ForgeInfo _info = new ForgeInfo();
                _info.Id = showed[i];
                // Initialize resolves the Forge record and its Props, and the category switch
                // below reads Equip from it.
                _info.Initialize();
                if (_info.Item.OpenRound > GameData.Round.CurrentRound)
                    continue;
                var kind = _info.Equip.PropsCategory;
                // Armor is the fallback, so any PropsCategory not named in the switch goes to the
                // armor tab.
                Category category = Category.Armor;
                switch (kind)
                {
                    case PropsCategory.Fist:
                    case PropsCategory.Leg:
                        category = Category.Fight;
                        break;
                    case PropsCategory.Sword:
                    case PropsCategory.Blade:
                        category = Category.BladeAndSword;
                        break;
                    case PropsCategory.Long:
                    case PropsCategory.Short:
                        category = Category.LongAndShort;
                        break;
                    case PropsCategory.DualWielding:
                    case PropsCategory.Special:
                        category = Category.Qimen;
                        break;
                }
                sort[category].Add(_info);
            }
            for (int i = 0; i < sort.Count; i++)
            {
                // Tabs with no entries are hidden by index. This loop only hides tabs and never
                // shows one again.
                if (sort[i].Count == 0)
                    view.HideTabBtn(i);
            }
            view.UpdateMoney(GameData.Money.ToString());
            view.UpdateBlacksmithLevel(blacksmithLevel);
        }

        public void OnHide()
        {
            categoryIndex = -1;
            equipIndex = -1;
            blacksmithLevel = 0;
            discount = 1f;
        }

        public void UpdateForge(int index)
        {
            // Badges are refreshed before the list is redrawn.
            UpdateTabIsNew();
            // True only when the stored entry is the first one. -1, meaning nothing picked, gives
            // false.
            bool isClosed = equipIndex == 0;
            // The first call after OnHide always counts as a new tab, because categoryIndex is -1.
            bool isNewSort = categoryIndex != index;
            categoryIndex = index;
            view.UpdateEquip(sort[categoryIndex].Count, isNewSort, isClosed);
        }

        public void UpdateTabIsNew()
        {
            for (int i = 0; i < sort.Count; i++)
            {
                int count = 0;
                // A tab gets its badge when at least one of its entries has a Forge id not yet in
                // the watched set.
                foreach (var forgeInfo in sort[i])
                {
                    var watchDt = GameData.Forge.IsWatch;
                    if (!watchDt.Contains(forgeInfo.Item.Id))
                        count++;
                }
                if (count > 0)
                    view.UpdateTabNotice(i, true);
                else
                    view.UpdateTabNotice(i, false);
            }
        }

        public void UpdateEquipBtn(IScrollItme item)
        {
            ForgeInfo info = sort[categoryIndex][item.Index];
            Forge forge = info.Item;
            Props props = info.Equip;
            // Dialog is rebuilt on every redraw, so the conditions follow the current money,
            // inventory and level.
            info.Dialog.Clear();

            // Each failing check appends its own two line keys, so Dialog can hold several failure
            // reasons at once. The random pick in UpdateIntroduction draws from all of them.
            if (blacksmithLevel < forge.Level)
            {
                info.IsConditionPass = false;
                for (int i = 1; i < dialogCount + 1; i++)
                {
                    info.Dialog.Add(string.Format(blacksmithLevelNotEnoughDialogId, i));
                }
            }
            if (GameData.Money < props.Price)
            {
                info.IsConditionPass = false;
                for (int i = 1; i < dialogCount + 1; i++)
                {
                    info.Dialog.Add(string.Format(moneyNotEnoughDialogId, i));
                }
            }
            InventoryData inventoryData = GameData.Inventory[props.Id];
            if (inventoryData != null)
            {
                // Holding 99 or more of the product blocks forging. No inventory entry counts as
                // none held.
                if (inventoryData.Count >= 99)
                {
                    info.IsConditionPass = false;
                    for (int i = 1; i < dialogCount + 1; i++)
                    {
                        info.Dialog.Add(string.Format(inventorySaturationDialogId, i));
                    }
                }
            }
            // Dialog was cleared above, so it is empty only when every check passed. Only then
            // does IsConditionPass become true and the pass lines get added.
            if (info.Dialog.Count <= 0)
            {
                info.IsConditionPass = true;
                for (int i = 1; i < dialogCount + 1; i++)
                {
                    info.Dialog.Add(string.Format(conditionPassDialogId, i));
                }
            }

            ForgeScrollInfo _info = new ForgeScrollInfo();
            _info.ItemName = props.Name;
            _info.ItemIcon = Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int)props.PropsCategory));
            // The shown price is the discounted price truncated to an int: a price of 155 at 0.7
            // is 108.5, shown as 108.
            _info.Remark = ((int)(props.Price * discount)).ToString();
            // IsNew comes from the watched state, while IsShowSign marks special forge entries.
            _info.IsNew = !GameData.Forge.IsWatched(forge.Id);
            _info.IsShowSign = forge.IsSpecial;
            _info.IsConditionPass = info.IsConditionPass;
            if (item == null)
                return;
            item.UpdateWidget(_info);
        }

        public void UpdateIntroduction(int index)
        {
            equipIndex = index;
            var forgeInfos = sort[categoryIndex];
            if (forgeInfos.Count <= 0 || equipIndex >= forgeInfos.Count)
            {
                Debug.LogError(string.Format("Forge 的 Scroll 給出的Index出現問題, Index: {0}", equipIndex));
                return;
            }

            // Reads the Dialog keys last built by UpdateEquipBtn, so the row must have been drawn
            // before it is selected.
            ForgeInfo info = forgeInfos[equipIndex];
            Forge forge = info.Item;
            Props props = info.Equip;
            EquipIntroductionInfo introduction = new EquipIntroductionInfo()
            {
                PropsName = props.Name,
                PropsCategory = Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int)props.PropsCategory)),
                Level = forge.Level,
                HoldCount = GameData?.Inventory[props.Id] == null ? "0" : GameData?.Inventory[props.Id].Count.ToString(),
                ConditionDescription = GetPropsConditionDescripition(props),
                EffectDescription = props.PropsEffectDescription,
                BlacksmithDialog = StringTool.Replace(this.Data.Get<StringTable>(info.Dialog.Random())?.Text, true) // 鐵匠對白
            };
            view.UpdateEquipIntroduction(introduction);
            // Watching the entry and then re-running UpdateTabIsNew clears a tab's badge once
            // every entry in that tab has been opened.
            GameData.Forge.Watch(forge.Id);
            UpdateTabIsNew();
        }

        public void ExecuteForge()
        {
            // Uses the result stored by UpdateEquipBtn rather than checking the conditions again.
            if (!sort[categoryIndex][equipIndex].IsConditionPass)
            {
                string text = this.Data.Get<StringTable>(conditionFailHintId)?.Text;
                view.OpenConditionFailWindow(text);
                return;
            }
            string str = this.Data.Get<StringTable>(confirmHintId)?.Text;
            // The confirm text has a {0} slot for the product name.
            str = string.Format(str, sort[categoryIndex][equipIndex].Equip.Name);
            view.OpenConfirmWindow(str);
        }

        public void ConfirmForge()
        {
            ForgeInfo forgeInfo = sort[categoryIndex][equipIndex];
            Forge item = forgeInfo.Item;
            GameData.Forge.Execute(item.Id);
            // Entries with a count restriction leave the list after forging. Other entries stay
            // available for further forging.
            if (item.IsRestrictionCount)
                sort[categoryIndex].Remove(forgeInfo);
            // Passes the possibly shortened count with the tab marked unchanged and isClosed set,
            // then shows the money left after Execute.
            view.UpdateEquip(sort[categoryIndex].Count, false, true);
            view.UpdateMoney(GameData.Money.ToString());
        }
    }
}
