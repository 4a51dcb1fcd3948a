/*
 * Builds the inventory tabs for a form. Sort buckets each held item into one list per InvTab,
 * using the item's PropsType and, for medicine, its category. UpdateInventory copies one bucket
 * into the inherited sort list and passes the count to the view. UpdateTabIsNew shows a notice on
 * each tab that holds a new item. OnShow runs Sort, so the other two methods read the buckets from
 * the last Sort.
 */
using System.Collections.Generic;

using Fenratro;
using Fenratro.Data;

namespace Fenratro.UI
{
    public class CtrlInventory : CtrlFormInventory
    {
        #region 繼承

        protected override string conditionFailHintId => string.Empty;

        protected UIInventory view { get => this.baseView as UIInventory; set => this.baseView = value; }

        /// <summary>
        /// One list per tab. The lists are reused between Sort calls, so a caller always sees the
        /// same list objects.
        /// </summary>
        private Utility.EnumArray<InvTab, List<PropsInfo>> sortInv = new Utility.EnumArray<InvTab, List<PropsInfo>>();

        public CtrlInventory(UIFormInventory view) : base(view) { }

        public override void OnShow()
        {
            Sort();
        }

        #endregion

        public enum InvTab
        {
            Gift,
            Paper,
            Mission,
            Other
        }

        /// <summary>
        /// 將背包的資料做一個整理，把膿入sortInv
        /// </summary>
        public void Sort()
        {
            // The first pass creates the lists. Later passes clear them, so items that are no
            // longer held drop out.
            for (int i = 0; i < sortInv.Count; i++)
            {
                if (sortInv[i] == null) sortInv[i] = new List<PropsInfo>();
                else sortInv[i].Clear();
            }
            foreach (var item in GameData.Inventory)
            {
                // Entries with a count of zero are still in GameData.Inventory, but they are
                // skipped so used-up items are not listed.
                if(item.Value.Count == 0)
                {
                    continue;
                }
                string id = item.Key;
                Props props = this.Data.Get<Props>(id);
                // Ids with no Props definition are left out of every tab.
                if (props == null) continue;
                InvTab invTab = InvTab.Other;
                switch (props.PropsType)
                {
                    case PropsType.Present:
                        invTab = InvTab.Gift;
                        break;
                    case PropsType.Book:
                    case PropsType.Formula:
                        invTab = InvTab.Paper;
                        break;
                    case PropsType.Quest:
                        invTab = InvTab.Mission;
                        break;
                    // Herb medicines are filed under the Mission tab, and all other medicines go
                    // to Other.
                    case PropsType.Medicine:
                        if (props.PropsCategory == PropsCategory.Herb)
                            invTab = InvTab.Mission;
                        else
                            invTab = InvTab.Other;
                        break;
                    default:
                        invTab = InvTab.Other;
                        break;
                }
                var propsInfo = new PropsInfo(id);
                // Every item listed here gets the same UseTimeFail_Unavailable status, whatever
                // its type.
                propsInfo.ConditionStatus = PropsInfo.PropsConditionStatus.UseTimeFail_Unavailable;
                sortInv[invTab].Add(propsInfo);
            }
        }


        /// <summary>
        /// 更新道具欄
        /// </summary>
        public void UpdateInventory(int index)
        {
            UpdateTabIsNew();
            // 更新物品欄才會把膿入sort
            sort.Clear();
            // Index 0, 1 and 2 pick Gift, Paper and Mission. Any other index leaves sort empty, so
            // the view gets a count of 0 and the introduction is cleared.
            switch(index)
            {
                case 0:
                    sort.AddRange(sortInv[InvTab.Gift]);
                    break;
                case 1:
                    sort.AddRange(sortInv[InvTab.Paper]);
                    break;
                case 2:
                    sort.AddRange(sortInv[InvTab.Mission]);
                    break;
            }

            view.UpdateProps(sort.Count);
            if (!(sort.Count > 0))
                view.UpdatePropsIntroduction(null);
        }

        /// <summary>
        /// 判定tab的"new"要不要顯示
        /// </summary>
        public void UpdateTabIsNew()
        {
            int showCount = 0;
            // Other is skipped without using a notice slot. If the entries come in declaration
            // order, the slots are 0 Gift, 1 Paper and 2 Mission, which matches UpdateInventory's
            // indices.
            foreach (var item in sortInv)
            {
                if (item.Key == InvTab.Other)
                {
                    continue;
                }

                int newCount = 0;
                foreach (var propsInfo in item.Value)
                {
                    // The ids come from GameData.Inventory during Sort, so this depends on Sort
                    // having run against the current inventory.
                    if (GameData.Inventory[propsInfo.Id].IsNew)
                        newCount++;
                }

                if (newCount > 0)
                    view.UpdateTabNotice(showCount, true);
                else
                    view.UpdateTabNotice(showCount, false);
                showCount++;
            }
        }
    }
}
