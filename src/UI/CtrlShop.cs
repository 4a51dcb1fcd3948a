/*
 * Runs the shop screen. IntiShop builds the list of goods on sale this round from the Shop table,
 * and UpdateShopBtn fills each scroll row. UpdateIntroduction shows a selected item, marks it
 * watched and remembers how many the player holds. ExecuteBuy uses that selection to refuse or ask
 * for confirmation, and ConfirmBuy records the purchase for the round the list was built in.
 * UpdateIntroduction must run before ExecuteBuy and ConfirmBuy, because they read the index and
 * held count it stores.
 */
using Fenratro.Data;
using System.Collections.Generic;
using UnityEngine;
using Fenratro.Utility;
using Ninject;

namespace Fenratro.UI
{
    public class CtrlShop : CtrlFrom
    {
        private const string pinchedForMoneyId = "SecondaryInterface0402";
        private const string propsMaxId = "SecondaryInterface0403";

        private const string confirmHintId = "SecondaryInterface0401";
        private const string soldOutId = "SecondaryInterface0407";


        /// <summary>
        /// Index of the selected item in shopInfos. ExecuteBuy and ConfirmBuy read it.
        /// </summary>
        private int commodityIndex;
        //選中商品的持有數量
        private int holdCount = 0;
        //背包道具統管
        private const int maxCommodityCount = 99;
        private UIShop view;
        /// <summary>
        /// Taken when the list is built and passed to Execute, so a purchase is recorded against
        /// the round the list belongs to.
        /// </summary>
        private int current_round = 0;

        List<ShopInfo> shopInfos = new List<ShopInfo>();

        public CtrlShop(UIShop view)
        {
            this.view = view;
        }

        public void IntiShop()
        {
            // 根據回合數製作商店列表
            shopInfos.Clear();
            // Copies the table's values into a list so they can be indexed.
            var shops = new List<Fenratro.Data.Shop>(Data.Get<Fenratro.Data.Shop>().Values);
            current_round = GameData.Round.CurrentRound;
            view.UpdateHasMoney(GameData.Money);
            for (int i = 0; i < shops.Count; i++)
            {
                Shop item = shops[i];
                // Items without periods are never offered.
                if (item.ShopPeriods == null || item.ShopPeriods.Count == 0)
                    continue;

                for (int j = 0; j < item.ShopPeriods.Count; j++)
                {
                    ShopPeriod period = item.ShopPeriods[j];
                    // Only periods that hold the current round count.
                    if (period.CheckInPeriod(current_round))
                    {
                        bool condition = true;
                        if (item.Condition != null)
                        {
                            // The condition is evaluated as a bool. An item with no condition is
                            // always offered.
                            condition = item.Condition.GetValue<bool>();
                        }
                        if (condition)
                        {
                            ShopInfo info = new ShopInfo();
                            info.Id = item.Id;
                            // Sold-out items stay listed but are marked as not passing. Sold-out
                            // state is looked up per item and period.
                            if (GameData.Shop.CheckIsSoldOut(item.Id, period))
                                info.IsConditionPass = false;
                            else
                                info.IsConditionPass = true;
                            info.Initialize();
                            shopInfos.Add(info);
                            // Stops at the first matching period, so an item appears once even if
                            // several periods cover the round.
                            break;
                        }
                    }
                }
            }
            view.UpdateShop(shopInfos.Count);
        }

        public void UpdateShopBtn(IScrollItme item)
        {
            ShopInfo info = shopInfos[item.Index];
            Fenratro.Data.Shop shop = info.Item;
            Props commodity = info.Commodity;
            ScrollInfo _info = new ScrollInfo();
            _info.ItemName = commodity?.Name;
            _info.ItemIcon = Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int)commodity.PropsCategory));
            // Remark is the plain price. IsShowSign here marks items not yet watched.
            _info.Remark = commodity.Price.ToString();
            _info.IsConditionPass = info.IsConditionPass;
            _info.IsShowSign = !GameData.Shop.IsWatched(commodity.Id);
            if (item == null)
                return;
            item.UpdateWidget(_info);
        }

        public void UpdateIntroduction(int index)
        {
            commodityIndex = index;
            if (shopInfos.Count <= 0 || index >= shopInfos.Count)
            {
                Debug.LogError(string.Format("Alchemy 的 Scroll 給出的Index出現問題, Index: {0}", index));
                return;
            }

            ShopInfo info = shopInfos[index];
            Shop shop = info.Item;
            Props commodity = info.Commodity;
            

            CommodityIntroductionInfo com = new CommodityIntroductionInfo()
            {
                PropsName = commodity.Name,
            };
         
            // Watching clears the item's sign the next time its row is redrawn.
            GameData.Shop.Watch(commodity.Id);
            // No inventory entry counts as zero held. ExecuteBuy checks this cached count.
            if (GameData.Inventory[commodity.Id] != null)
            {
                holdCount = GameData.Inventory[commodity.Id].Count;
            }
            else
            {
                holdCount = 0;
            }
            com.HoldCount = holdCount.ToString();

            com.Description = commodity.Description;
            com.PropsCategory = Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int)commodity.PropsCategory));

            view.UpdateCommodityIntroduction(com);
        }
        public void ExecuteBuy()
        {
            string hint = "";
            // Checks run in order and only the first failure is shown. Holding 99 of a sold-out
            // item shows the limit message, not the sold-out one. The money check compares against
            // the plain Price.
            if (holdCount >= maxCommodityCount)
            {
                hint = this.Data.Get<StringTable>(propsMaxId)?.Text;
                view.OpenFinishWindow(hint);
            }
            else if (!shopInfos[commodityIndex].IsConditionPass)
            {
                hint = this.Data.Get<StringTable>(soldOutId)?.Text;
                view.OpenFinishWindow(hint);
            }
            else if (GameData.Money < shopInfos[commodityIndex].Commodity.Price)
            {
                hint = this.Data.Get<StringTable>(pinchedForMoneyId)?.Text;
                view.OpenFinishWindow(hint);
            }
            else
            {
                hint = this.Data.Get<StringTable>(confirmHintId)?.Text;
                hint = string.Format(hint, shopInfos[commodityIndex].Commodity.Name);
                view.OpenConfirmWindow(hint);
            }
        }

        public void ConfirmBuy()
        {
            // Only records the purchase. The list, money display and held count are not refreshed
            // here.
            GameData.Shop.Execute(shopInfos[commodityIndex].Item.Id, current_round);
        }
    }
}
