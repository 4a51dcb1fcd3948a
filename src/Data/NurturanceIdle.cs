/*
 * Picks one idle entry at random. Random gathers every NurturanceIdle from Game.Data whose add and
 * random conditions both pass, then RandomByWeights draws one by weight and returns its Id.
 */
using FileHelpers;
using Fenratro.Flow;

namespace Fenratro.Data
{
    using Converter;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
	public class NurturanceIdle : Item
    {
        [DisplayName("備註")]
        [FieldOrder(10)]
        public string Description;

        [FieldOrder(20)]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        [DisplayName("加入條件")]
        public BaseFlowGraph AddCondition;

        /// <summary>
        /// 該培養有一定的機率選擇，這部分會使用亂數抽快
        /// <para>但使用亂數抽卡需要一個條件為該卡是否有被選中，這部分就需要有個判斷式去判斷</para>
        /// <para>所以有該欄位去判斷</para>
        /// </summary>
        [DisplayName("亂數條件")]
        [FieldOrder(30)]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        public BaseFlowGraph RandomCondition;

        [FieldOrder(40)]
        [DisplayName("權重")]
        public int Weights
        {
            get { return Weights_x; }
            set
            {
                if (Weights_x == value)
                {
                    return;
                }
                Weights_x = value;
                OnPropertyChanged("Weights");
            }
        }
        /// <summary>
        /// Defaults to 1, so entries left unset share the draw evenly.
        /// </summary>
        [FieldOrder(40)]
        private int Weights_x = 1;

        /// <summary>
        /// 檢查當前可以觸發的閒置事件，並依照權重隨機抽出一個
        /// </summary>
        public static string Random()
        {
            var ranlist = GetRandomList();
            return RandomByWeights(ranlist);
        }

        protected static List<NurturanceIdle> GetRandomList()
        {
            var list = Game.Data.Get<NurturanceIdle>().Values.ToList();

            var ranlist = new List<NurturanceIdle>();
            for (int i = 0; i < list.Count; i++)
            {
                var idle = list[i];
                // A missing graph counts as passing; only a graph whose value is false excludes
                // the entry.
                var canAdd = (idle.AddCondition == null) || idle.AddCondition.GetValue<bool>();
                var canRanger = (idle.RandomCondition == null) || idle.RandomCondition.GetValue<bool>();
                if (canAdd && canRanger)
                {
                    ranlist.Add(idle);
                }
            }
            return ranlist;
        }

        protected static string RandomByWeights(List<NurturanceIdle> ranlist)
        {
            int limit = 0;
            for (int i = 0; i < ranlist.Count; i++)
            {
                limit += ranlist[i].Weights;
            }
            // Unity's int Range excludes the max, so roll lies in 1..limit. With weights 1 and 3,
            // limit is 4: roll 1 picks the first entry, and rolls 2 to 4 pick the second.
            var roll = UnityEngine.Random.Range(1, limit + 1);
            var weightSum = 0;
            for (int i = 0; i < ranlist.Count; i++)
            {
                weightSum += ranlist[i].Weights;
                // A zero weight leaves weightSum unchanged, so such an entry is never returned.
                if (roll <= weightSum)
                {
                    return ranlist[i].Id;
                }
            }
            // Reached when the list is empty: limit is 0, Range(1, 1) returns 1 and no entry is
            // checked.
            return "";
        }

    }
}
