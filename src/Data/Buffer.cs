/*
 * Defines a data record whose private fields and public properties carry matching FieldOrder and
 * DisplayName attributes, so each column is described on both. Every property setter follows one
 * pattern: compare the incoming value with the stored one, return early when they are equal, and
 * otherwise store it and raise OnPropertyChanged with the property's name. The effect graph column
 * is read and written through BufferBehaviourConverter. FieldOrder values are sparse and differ
 * from declaration order, so the column order comes from the numbers.
 */
using FileHelpers;
using System;

namespace Fenratro.Data
{
    public class Buffer : Item
    {
        [FieldOrder(5), DisplayName("名稱")]
        private string name;
        [FieldOrder(10), DisplayName("描述")]
        private string desc;
        [FieldOrder(30), DisplayName("圖片")]
        private string iconName;
        [FieldOrder(50), DisplayName("持續作用次數")]
        private int times;
        [FieldOrder(55), DisplayName("是否可疊加(數字=疊加層數)")]
        private int overlay;
        [FieldOrder(60), DisplayName("增益效果"), FieldConverter(typeof(Converter.BufferBehaviourConverter))]
        private Flow.Battle.BufferBehaviourGraph bufferEffect;
        /// <summary>
        /// Starts as an empty string, while name, desc and iconName stay null until they are
        /// assigned.
        /// </summary>
        [FieldOrder(20), DisplayName("備註")]
        private string remark = string.Empty;
        /// <summary>
        /// Defaults to BufferOriented.None until a value is loaded or set.
        /// </summary>
        [FieldOrder(40), DisplayName("效果面向")]
        private BufferOriented oriented = BufferOriented.None;

        [FieldOrder(5), DisplayName("名稱")]
        public string Name
        {
            get => name;
            set
            {
                // The static string.Equals treats two nulls as equal, so assigning null over null
                // raises no notification.
                if (string.Equals(name, value)) return;
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        [FieldOrder(10), DisplayName("描述")]
        public string Desc
        {
            get => desc;
            set
            {
                if (string.Equals(desc, value)) return;
                desc = value;
                OnPropertyChanged(nameof(Desc));
            }
        }
        [FieldOrder(20), DisplayName("備註")]
        public string Remark
        {
            get => remark;
            set
            {
                if (string.Equals(remark, value)) return;
                remark = value;
                OnPropertyChanged(nameof(Remark));
            }
        }
        [FieldOrder(30), DisplayName("圖片")]
        public string IconName
        {
            get => iconName;
            set
            {
                if (string.Equals(iconName, value)) return;
                iconName = value;
                OnPropertyChanged(nameof(IconName));
            }
        }
        [FieldOrder(40), DisplayName("效果面向")]
        public BufferOriented Oriented
        {
            get => oriented;
            set
            {
                if (oriented == value) return;
                oriented = value;
                OnPropertyChanged(nameof(Oriented));
            }
        }
        [FieldOrder(50), DisplayName("持續作用次數")]
        public int Times
        {
            get => times;
            set
            {
                if (this.times == value) return;
                this.times = value;
                OnPropertyChanged(nameof(Times));
            }
        }
        [FieldOrder(55), DisplayName("是否可疊加(數字=疊加層數)")]
        public int Overlay
        {
            get => overlay;
            set
            {
                if (this.overlay == value) return;
                this.overlay = value;
                OnPropertyChanged(nameof(Overlay));
            }
        }
        [FieldOrder(60), DisplayName("增益效果"), FieldConverter(typeof(Converter.BufferBehaviourConverter))]
        public Flow.Battle.BufferBehaviourGraph BufferEffect
        {
            get => bufferEffect;
            set
            {
                // Compares with ==, so assigning a graph that == reports equal raises nothing.
                // Edits made inside the current graph never pass through this setter, so they
                // raise nothing either.
                if (this.bufferEffect == value) return;
                this.bufferEffect = value;
                OnPropertyChanged(nameof(BufferEffect));
            }
        }
    }
}
