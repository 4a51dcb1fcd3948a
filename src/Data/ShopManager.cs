/*
 * Records which props have been viewed and, for each shop entry, the OpenRound of every period in
 * which it was bought. A purchase marks the entry sold out for the whole matching period, and
 * CheckIsSoldOut reads that mark. HadNewCommodity looks for an unviewed entry that is in a period
 * at the given round and whose Condition allows it.
 */
using System.Collections.Generic;
using Fenratro.UI;
using MessagePack;
using Newtonsoft.Json;

namespace Fenratro.Data
{
    /// <summary>
    /// 商店: 已看過的商品與各商店週期內已售出的商品
    /// </summary>
    public class ShopManager
    {
        [IgnoreMember]
        [JsonIgnore]
        public UIManager UI => Game.UI;

        [IgnoreMember]
        [JsonIgnore]
        public IDataProvider Data => Game.Data;

        [IgnoreMember]
        [JsonIgnore]
        public GameData GameData => Game.GameData;

        /// <summary>
        /// 已看過的物品編號 (Props)
        /// </summary>
        public HashSet<string> IsWatch { get; set; } = new HashSet<string>();

        /// <summary>
        /// 商店編號 -> 已售出的週期 (開放回合)
        /// </summary>
        public Dictionary<string, HashSet<int>> SoldOut { get; set; } = new Dictionary<string, HashSet<int>>();

        public void Watch(string propsId) => IsWatch.Add(propsId);

        public bool IsWatched(string propsId) => IsWatch.Contains(propsId);

        public bool CheckIsSoldOut(string id, ShopPeriod period)
        {
            // A null period is never sold out. For example, with SoldOut["a"] = {5}, a period with
            // OpenRound 5 gives true and one with OpenRound 8 gives false.
            return period != null && SoldOut.TryGetValue(id, out HashSet<int> rounds) && rounds.Contains(period.OpenRound);
        }

        /// <summary>
        /// 本回合販售中的商品是否有還沒看過的
        /// </summary>
        public bool HadNewCommodity(int round)
        {
            Dictionary<string, Shop> shops = Data.Get<Shop>();
            if (shops == null)
                return false;
            foreach (Shop shop in shops.Values)
            {
                if (IsWatched(shop.PropsId) || GetPeriod(shop, round) == null)
                    continue;
                // An entry with no Condition always counts as available.
                if (shop.Condition == null || shop.Condition.GetValue<bool>())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 購買: 扣錢, 放入背包, 該商品於該週期售完
        /// </summary>
        public void Execute(string id, int round)
        {
            Shop shop = Data.Get<Shop>(id);
            if (shop == null)
            {
                Logger.Log("找不到ID: " + id + "的商品, 請檢查Shop.txt");
                return;
            }
            Props props = Data.Get<Props>(shop.PropsId);
            if (props == null)
            {
                Logger.Log("找不到ID: " + shop.PropsId + "的道具, 請檢查Props.txt");
                return;
            }

            GameData.Money -= props.Price;
            GameData.Inventory.Add(props.Id, 1);

            // Money and the item are handled before this step. When no period covers the round,
            // the purchase goes through but no sold-out mark is written.
            ShopPeriod period = GetPeriod(shop, round);
            if (period == null)
                return;
            if (!SoldOut.TryGetValue(id, out HashSet<int> rounds))
            {
                rounds = new HashSet<int>();
                SoldOut.Add(id, rounds);
            }
            rounds.Add(period.OpenRound);
        }

        public UIShop OpenUIShop() => UI.Open<UIShop>();

        private static ShopPeriod GetPeriod(Shop shop, int round)
        {
            if (shop.ShopPeriods == null)
                return null;
            // Returns the first period in list order that contains the round, or null when there
            // is none.
            return shop.ShopPeriods.Find(p => p.CheckInPeriod(round));
        }
    }
}
