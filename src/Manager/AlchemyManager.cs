/*
 * Tracks which alchemy recipes the player has learned and which of those have been viewed, and
 * performs a craft by granting the product and charging money. Learned keeps insertion order and
 * logs and skips duplicates. IsWatch is a set, so HadNewAlchemy can simply compare counts. The
 * service properties are excluded from MessagePack and JSON, and the serialization constructor
 * restores both collections.
 */
using System.Collections.Generic;
using Fenratro.Data;
using System;
using Fenratro.UI;
using MessagePack;
using Newtonsoft.Json;
using Fenratro.Flow;

namespace Fenratro.Manager
{
    public class AlchemyManager
    {
        [IgnoreMember]
        [JsonIgnore]
        public UIManager UI { get { return Game.UI; } }
        [IgnoreMember]
        [JsonIgnore]
        public IDataProvider Data { get { return Game.Data; } }
        [IgnoreMember]
        [JsonIgnore]
        public GameData GameData { get { return Game.GameData; } }

        public List<string> Learned { get; private set; }

        public HashSet<string> IsWatch { get; private set; }

        public AlchemyManager() {
            Learned = new List<string>();
            IsWatch = new HashSet<string>();
        }

        /// <summary>
        /// MessagePack uses this constructor when loading. A missing watched set becomes empty,
        /// while learned is stored as given.
        /// </summary>
        [SerializationConstructor]
        public AlchemyManager(List<string> learned, HashSet<string> iswatch)
        {
            Learned = learned;
            iswatch = iswatch ?? new HashSet<string>();
            IsWatch = iswatch;
        }

        /// <summary>
        /// 學會藥方
        /// </summary>
        /// <param name="id">藥方Id</param>
        public void Learn(string[] id) {
            for (int i = 0; i < id.Length; i++) {
                Learn(id[i]);
            }
        }

        public void Learn(String id) {
            if (Learned.Contains(id)) {
                Logger.Log("已經給過ID:" + id + "的煉藥藥方, 請檢查在哪裡給過了");
                return;
            }

            Learned.Add(id);
        }

        /// <summary>
        /// Only learned ids are added. An id that is already watched passes the check, but adding
        /// it to the set again changes nothing.
        /// </summary>
        public void Watch(string Id)
        {
            if (!Learned.Contains(Id) && !IsWatch.Contains(Id))
                return;

            IsWatch.Add(Id);
        }

        public bool IsWatched(string Id) {
            return IsWatch.Contains(Id);
        }

        /// <summary>
        /// Relies on watched ids being a subset of learned ones, which Watch keeps true. For
        /// example, 5 learned and 3 watched reports new recipes.
        /// </summary>
        public bool HadNewAlchemy() {
            if (IsWatch.Count < Learned.Count)
                return true;

            return false;
        }

        /// <summary>
        /// Checks in order that the recipe is learned, its data exists and its product item exists.
        /// Any failure logs and returns before anything changes. Then count items are added through
        /// a RewardProps action and Price × count is deducted. For example, a price of 30 and a
        /// count of 4 costs 120.
        /// </summary>
        public void Execute(string id, int count) {
            if (!Learned.Contains(id)) {
                Logger.Log("沒學過ID: " + id + "的煉藥, 不可以執行煉藥");
                return;
            }

            Data.Alchemy alchemy = Data.Get<Data.Alchemy>(id);
            if (alchemy == null)
            {
                Logger.Log("找不到ID: " + id + "的煉藥, 請檢查Alchemy.txt");
                return;
            }

            Props item = Data.Get<Props>(alchemy.PropsId);
            if (item == null)
            {
                Logger.Log("找不到ID: " + alchemy.PropsId + "的道具, 請檢查Props.txt");
                return;
            }

            RewardProps act = new RewardProps();
            act.method = Method.Add;
            act.propsId = alchemy.PropsId;
            act.value = count;
            act.GetValue();

            GameData.Money -=  item.Price * count;
        }

        public UIAlchemy OpenUIAlchemy()
        {
            return UI.Open<UIAlchemy>();
        }
    }
}
