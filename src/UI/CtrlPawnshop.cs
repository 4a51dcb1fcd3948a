/*
 * Runs the pawnshop screen. Sort fills the list with sellable inventory items of the chosen tab's
 * type and refreshes the view, and UpdateIntroduction records the selected index.
 * UpdatePawnshopDeal adjusts the quantity to pawn and its payout, then ExecutePawning asks for
 * confirmation and ConfirmPawning carries out the sale. The sorted list, selection index and
 * quantity are shared state, so UpdateIntroduction must run before the deal and pawning methods,
 * which index sort with propsIndex. Every price shown or paid is half the item's Price, rounded
 * down by integer division.
 */
using Fenratro.Data;
using Fenratro.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI
{
    public class CtrlPawnshop : CtrlFrom
    {
        #region 暴露的數據

        public enum Status
        {
            PawnshopList,
            PawnshopDeal
        }

        #endregion

        #region 常數

        private const string confirmHintId = "SecondaryInterface1603";

        private const string itemLimitId = "SecondaryInterface1604";

        #endregion

        #region 字段

        private UIPawnshop view;

        private string[] randomTalkId = new string[]
                {"SecondaryInterface0202", "SecondaryInterface0203", "SecondaryInterface0204"};
        #endregion

        #region 屬性

        public Status status { get; private set; } = Status.PawnshopList;

        #endregion

        #region 字段

        protected List<PropsInfo> sort = new List<PropsInfo>();

        /// <summary>
        /// Stays -1 until UpdateIntroduction stores a selection; the deal and pawning methods index
        /// sort with it directly.
        /// </summary>
        protected int propsIndex = -1;

        /// <summary>
        /// Quantity to pawn. UpdatePawnshopDeal keeps it at least 1, and ResetPawnDeal sets it back
        /// to 1.
        /// </summary>
        private int pawnCount = 1;

        private float traitReward = 1f;

        /// <summary>
        /// Set by OperatePawnDeal. Only while it is true does UpdatePawnshopDeal cap the quantity
        /// at the held count.
        /// </summary>
        private bool IsOperated = false;

        #endregion

        public CtrlPawnshop(UIPawnshop view)
        {
            this.view = view;
        }

        public void Refresh()
        {
            // Rebuilds the current tab; because the index is unchanged, the view is told this is
            // not a page change.
            Sort(tabIndex);
        }

        private int tabIndex = 0;

        //排序 排序後call ui刷新
        public void Sort(int index)
        {
            // Compared before tabIndex is overwritten, so it is true only when switching to a
            // different tab.
            bool changePage = tabIndex != index;
            tabIndex = index;
            PropsType type = PropsType.Weapon;
            // Tabs 0 to 4 map to weapon, armor, accessory, medicine and present; any other index
            // keeps the Weapon default.
            switch (index)
            {
                case 0:
                    type = PropsType.Weapon;
                    break;
                case 1:
                    type = PropsType.Armor;
                    break;
                case 2:
                    type = PropsType.Accessories;
                    break;
                case 3:
                    type = PropsType.Medicine;
                    break;
                case 4:
                    type = PropsType.Present;
                    break;
            }

            sort.Clear();
            foreach (var prop in GameData.Inventory)
            {
                // An entry is listed only if it has a nonzero count, a data definition and the
                // tab's type, and has both CanDeals and IsShow set.
                if (prop.Value.Count == 0) continue;

                string id = prop.Key;
                var item = this.Data.Get<Props>(id);
                if (item == null)
                    continue;
                if (item.PropsType != type)
                    continue;
                if (!item.CanDeals)
                    continue;
                if (!item.IsShow)
                    continue;


                var info = new PropsInfo(id);
                info.ConditionStatus = PropsInfo.PropsConditionStatus.UseTimeFail_Unavailable;
                sort.Add(info);
            }

            view.UpdateProps(sort.Count, changePage);
            // With nothing listed, no selection can fill the detail panels, so they are reset to
            // zero counts and the current money.
            if (!(sort.Count > 0))
            {
                var introduction = new ElixirIntroductionInfo();
                introduction.HasMoney = GameData.Money.ToString();
                introduction.HoldCount = "0";
                view.UpdatePropsIntroduction(introduction);
                AlchemyDealInfo deal = new AlchemyDealInfo();
                deal.BuyCount = "0";
                deal.NeedMoney = "0";
                view.UpdateAlchemyDeal(deal);
            }
        }


        #region 控制器方法

        public void UpdatePropBtn(IScrollItme item)
        {
            if (item == null) return;
            var props = sort[item.Index].Item;
            // Pawn price is half the list price with integer division: a Price of 25 shows 12.
            int price = props.Price / 2;
            InventoryData numProps = GameData.Inventory[props.Id];
            var info = new ScrollInfo();
            info.ItemName = props.Name;
            info.ItemIcon =
                this.Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int) props.PropsCategory));
            info.Remark = price.ToString();
            info.IsShowSign = false;
            info.IsConditionPass = true;
            item.UpdateWidget(info);
        }

        public void UpdateIntroduction(int index)
        {
            propsIndex = index;
            // Checks the empty list and the upper bound. On failure it logs and leaves the panel
            // as it was, although propsIndex has already taken the new value.
            if (sort.Count <= 0 || propsIndex >= sort.Count)
            {
                Debug.LogError($"PawnShop 的 Scroll 給出的Index出現問題, Index: {propsIndex}");
                return;
            }

            Props props = sort[propsIndex].Item;


            var info = new ElixirIntroductionInfo();
            info.PropsName = props.Name;
            info.PropsCategory =
                this.Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int) props.PropsCategory));
            info.Description = props.Description;
            info.EffectDescription = props.PropsEffectDescription;
            info.ConditionDescription = GetPropsConditionDescripition(props);
            // The held count is shown as 0 when the inventory has no entry for the item.
            if (GameData.Inventory[props.Id] != null)
                info.HoldCount = GameData.Inventory[props.Id].Count.ToString();
            else info.HoldCount = "0";
            info.HasMoney = GameData.Money.ToString();
            view.UpdatePropsIntroduction(info);
        }

        #endregion

        #region 交易方法,回傳物品清單

        public void OperatePawnDeal()
        {
            IsOperated = true;
        }

        public void ResetPawnDeal()
        {
            // Clears the quantity and the operated flag, then redraws the deal panel by applying a
            // change of 0.
            pawnCount = 1;
            IsOperated = false;
            UpdatePawnshopDeal(0);
        }

        public void UpdatePawnshopDeal(int count)
        {
            // The change is relative, and the result never drops below 1. For example, holding 5
            // with IsOperated true and pawnCount 4, a +1 gives 5; since 5 - 5 <= 0, the count
            // stays 5 and the limit tip is shown. A further +1 gives 6, which is cut back to 5.
            this.pawnCount += count;
            if (this.pawnCount < 1) pawnCount = 1;
            var info = sort[propsIndex];
            var item = info.Item;
            var deal = new AlchemyDealInfo();

            int money = GameData.Money;
            int pawnPrice = item.Price / 2;
            int MaxValue = 0;
            // MaxValue stays 0 when the inventory has no entry for the item; an operated deal then
            // sets the count to 0.
            if (GameData.Inventory[item.Id] != null) MaxValue = GameData.Inventory[item.Id].Count;

            if (MaxValue - pawnCount <= 0 && IsOperated)
            {
                pawnCount = MaxValue;
                deal.TipText = this.Data.Get<Fenratro.Data.StringTable>(itemLimitId).Text;
            }
            else
            {
                deal.TipText = "";
            }

            deal.BuyCount = pawnCount.ToString();
            // The shown total is quantity times the halved price: 3 of an item priced 150 gives 3
            // * 75 = 225.
            deal.NeedMoney = (pawnCount * pawnPrice).ToString();

            view.UpdateAlchemyDeal(deal);
        }

        #endregion

        #region 轉換狀態方法

        /// <summary>
        /// 轉換狀態
        /// </summary>
        /// <param name="status"></param>
        public void ChangeStatus(Status status)
        {
            // Status changes are ignored while the list is empty, so the screen keeps its current
            // state.
            if (sort.Count == 0) return;
            this.status = status;
            view.SetInput(status);
            view.SetStatusCover(status);
        }

        #endregion

        #region 交易視窗有關方法

        /// <summary>
        /// 交易前的確認
        /// </summary>
        public void ExecutePawning()
        {
            // The confirm text is a string table template filled with the item name and the
            // quantity.
            var info = Data.Get<StringTable>(confirmHintId)?.Text;
            info = string.Format(info, sort[propsIndex].Item.Name, pawnCount);
            view.OpenConfirmWindow(info);
        }

        /// <summary>
        /// 交易
        /// </summary>
        public void ConfirmPawning()
        {
            bool traitNameCheck = false;
            // Removes the quantity from the inventory first, then credits the payout to
            // GameData.Money. With a Price of 101 and a count of 2, the payout is 101 / 2 = 50,
            // times 2, times 1, which gives 100.
            GameData.Inventory.Remove(sort[propsIndex].Item.Id,
                    pawnCount);
            float reward = traitNameCheck == true ? traitReward : 1;
            int tradePrice = sort[propsIndex].Item.Price / 2 * pawnCount * (int) (reward);
            GameData.Money = (GameData.Money + tradePrice);

        }

        #endregion
    }
}
