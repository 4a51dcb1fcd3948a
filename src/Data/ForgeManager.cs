/*
 * Tracks which forge recipes are opened (Showed, in opening order) and which have been viewed
 * (IsWatch). Open adds recipe ids. HadNewDrawing reports an opened, unviewed recipe whose
 * OpenRound has been reached. Execute looks up the Forge row and its Props row, takes the Props
 * price from Money, adds one item to the inventory, and drops a count-restricted recipe from
 * Showed.
 */
using System.Collections.Generic;
using Fenratro.UI;
using MessagePack;
using Newtonsoft.Json;

namespace Fenratro.Data
{
    /// <summary>
    /// 鍛造: 已開啟的鍛造圖與已看過的鍛造圖
    /// </summary>
    public class ForgeManager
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
        /// 已開啟的鍛造編號
        /// </summary>
        public List<string> Showed { get; set; } = new List<string>();

        /// <summary>
        /// 已看過的鍛造編號
        /// </summary>
        public HashSet<string> IsWatch { get; set; } = new HashSet<string>();

        public void Open(string[] id)
        {
            for (int i = 0; i < id.Length; i++)
            {
                Open(id[i]);
            }
        }

        public void Open(string id)
        {
            // A repeated id is only logged, so Showed holds each id once.
            if (Showed.Contains(id))
            {
                Logger.Log("已經給過ID:" + id + "的鍛造, 請檢查在哪裡給過了");
                return;
            }
            Showed.Add(id);
        }

        public void Watch(string id) => IsWatch.Add(id);

        public bool IsWatched(string id) => IsWatch.Contains(id);

        /// <summary>
        /// 已開放 (開啟回合已到) 的鍛造圖中是否有還沒看過的
        /// </summary>
        public bool HadNewDrawing(int round)
        {
            for (int i = 0; i < Showed.Count; i++)
            {
                if (IsWatched(Showed[i]))
                    continue;
                Forge forge = Data.Get<Forge>(Showed[i]);
                // An opened id with no Forge row is skipped. For example, OpenRound 3 counts at
                // round 3 but not at round 2.
                if (forge != null && forge.OpenRound <= round)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 鍛造: 扣錢, 放入背包; 限制數量的鍛造圖用過即移除
        /// </summary>
        public void Execute(string id)
        {
            Forge forge = Data.Get<Forge>(id);
            if (forge == null)
            {
                Logger.Log("找不到ID: " + id + "的鍛造, 請檢查Forge.txt");
                return;
            }
            Props props = Data.Get<Props>(forge.PropsId);
            if (props == null)
            {
                Logger.Log("找不到ID: " + forge.PropsId + "的道具, 請檢查Props.txt");
                return;
            }

            // The cost is the Price of the crafted Props, not a value from the Forge row.
            GameData.Money -= props.Price;
            GameData.Inventory.Add(props.Id, 1);

            // Only Showed loses the id; its viewed mark in IsWatch stays.
            if (forge.IsRestrictionCount)
                Showed.Remove(id);
        }

        public UIForge OpenUIForge() => UI.Open<UIForge>();
    }
}
