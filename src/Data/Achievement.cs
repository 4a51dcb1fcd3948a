/*
 * Holds one achievement record of name, description and maximum value. Each value lives in a
 * private field whose FieldOrder (10, 20 or 30) matches its property's, and each property raises
 * OnPropertyChanged only when the assigned value differs from the stored one.
 */
using FileHelpers;
using System;

namespace Fenratro.Data
{
    /// <summary>
    /// 事件達成資料
    /// </summary>
    public class Achievement : Item
    {
        /// <summary>
        /// Strings are compared ordinally, so a case-only edit such as "a" to "A" counts as a
        /// change and notifies.
        /// </summary>
        [FieldOrder(10)]
        private string mName;

        /// <summary>
        /// 成就名稱
        /// </summary>
        [DisplayName("成就名稱")]
        [FieldOrder(10)]
        public string Name { get => mName; set { if (String.Equals(mName, value, StringComparison.Ordinal)) return; mName = value; OnPropertyChanged(nameof(Name)); } }

        [FieldOrder(20)]
        private string mDesc;

        /// <summary>
        /// 描述
        /// </summary>
        [DisplayName("描述")]
        [FieldOrder(20)]
        public string Desc { get => mDesc; set { if (String.Equals(mDesc, value, StringComparison.Ordinal)) return; mDesc = value; OnPropertyChanged(nameof(Desc)); } }

        [FieldOrder(30)]
        private int mMaxValue;

        /// <summary>
        /// 最大值
        /// </summary>
        [DisplayName("最大值")]
        [FieldOrder(30)]
        public int MaxValue { get => mMaxValue; set { if (mMaxValue == value) return; mMaxValue = value; OnPropertyChanged(nameof(MaxValue)); } }

    }
}
