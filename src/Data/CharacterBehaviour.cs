/*
 * Describes a placed character as a FileHelpers record: a remark, a Vector3 position and rotation,
 * the IsTuen flag, talk, animation and scheduler ids, a click type, an interaction name and three
 * flow graphs for interaction, creation and appearance. Each public property wraps a private
 * backing field. Its setter skips the write when the new value equals the stored one; otherwise it
 * stores the value and calls OnPropertyChanged with the property's own name. The backing fields
 * carry the FieldOrder numbers, plus converters where the value is not a plain string or bool, and
 * the matching properties repeat the same numbers.
 */
using System;
using UnityEngine;

namespace Fenratro.Data
{
    using Converter;
    using FileHelpers;
    using Flow;

    public class CharacterBehaviour : Item
    {
        /// <summary>
        /// Vector3 has no flat text form, so Vector3Converter turns the column to and from a
        /// Vector3; the same order 30 is repeated on the Position property.
        /// </summary>
        [FieldOrder(30), FieldConverter(typeof(Vector3Converter))]
        private Vector3 Position_y;
        [FieldOrder(40), FieldConverter(typeof(Vector3Converter))]
        private Vector3 Rotation_y;
        /// <summary>
        /// FileHelpers sorts fields by these numbers, so only their relative order matters and the
        /// jump from 80 to 1000 has no effect of its own.
        /// </summary>
        [FieldOrder(1000), FieldConverter(typeof(EnumConverter<ClickType>))]
        private ClickType ClickType_y;
        /// <summary>
        /// BaseFlowGraphConverter reads each flow graph from its column; the three graph fields sit
        /// at 1300, 2000 and 2100, after InteractiveName_x at 1100.
        /// </summary>
        [FieldOrder(1300), FieldConverter(typeof(BaseFlowGraphConverter))]
        private BaseFlowGraph InteractiveEvent_x;
        [FieldOrder(2000), FieldConverter(typeof(BaseFlowGraphConverter))]
        private BaseFlowGraph CreateCondition_x;
        [FieldOrder(2100), FieldConverter(typeof(BaseFlowGraphConverter))]
        private BaseFlowGraph AppearCondition_x;

        [FieldOrder(20)]
        [DisplayName("備註")]
        public string Remark
        {
            get { return Remark_y; }
            set
            {
                // Ordinal comparison treats null and string.Empty as different: the field starts
                // as string.Empty, so assigning null stores null and raises a change, while
                // assigning "" again does nothing.
                if (string.Equals(Remark_y, value, StringComparison.Ordinal))
                {
                    return;
                }
                Remark_y = value;
                OnPropertyChanged("Remark");
            }
        }
        [FieldOrder(30)]
        [FieldConverter(typeof(Vector3Converter))]
        [DisplayName("位置")]
        public Vector3 Position
        {
            get { return Position_y; }
            set
            {
                // Unity's Vector3 == is approximate and returns true when the vectors differ by
                // less than about 1e-5, so a nudge smaller than that is neither stored nor
                // reported.
                if (Position_y == value)
                {
                    return;
                }
                Position_y = value;
                OnPropertyChanged("Position");
            }
        }
        [FieldOrder(40)]
        [FieldConverter(typeof(Vector3Converter))]
        [DisplayName("旋轉值")]
        public Vector3 Rotation
        {
            get { return Rotation_y; }
            set
            {
                if (Rotation_y == value)
                {
                    return;
                }
                Rotation_y = value;
                OnPropertyChanged("Rotation");
            }
        }
        [FieldOrder(50)]
        [DisplayName("對話是否轉身")]
        public bool IsTuen
        {
            get { return IsTuen_y; }
            set
            {
                if (IsTuen_y == value)
                {
                    return;
                }
                IsTuen_y = value;
                OnPropertyChanged("IsTuen");
            }
        }
        [FieldOrder(60)]
        [DisplayName("對話編號")]
        public string TalkId
        {
            get { return TalkId_y; }
            set
            {
                if  (string.Equals(TalkId_y, value, StringComparison.Ordinal))
                {
                    return;
                }
                TalkId_y = value;
                OnPropertyChanged("TalkId");
            }
        }   
        [DisplayName("動畫名稱(依排程為主)")]
        [FieldOrder(70)]
        public string Animation
        {
            get { return Animation_y; }
            set
            {
                if (string.Equals(Animation_y, value, StringComparison.Ordinal))
                {
                    return;
                }
                Animation_y = value;
                OnPropertyChanged("Animation");
            }
        }

        [DisplayName("排程編號")]
        [FieldOrder(80)]
        public string SchedulerId
        {
            get { return SchedulerId_y; }
            set
            {
                if (string.Equals(SchedulerId_y, value, StringComparison.Ordinal))
                {
                    return;
                }
                SchedulerId_y = value;
                OnPropertyChanged("SchedulerId");
            }
        }
        [FieldOrder(1000)]
        [FieldConverter(typeof(EnumConverter<ClickType>))]
        [DisplayName("點擊的類型")]
        public ClickType ClickType
        {
            get { return ClickType_y; }
            set
            {
                // ClickType is an enum, so == compares the underlying values.
                if (ClickType_y == value)
                {
                    return;
                }
                ClickType_y = value;
                OnPropertyChanged("ClickType");
            }
        }

        [FieldOrder(1100)]
        [DisplayName("互動名稱")]
        public string InteractiveName
        {
            get { return InteractiveName_x; }
            set
            {
                if (string.Equals(InteractiveName_x, value, StringComparison.Ordinal))
                {
                    return;
                }
                InteractiveName_x = value;
                OnPropertyChanged("InteractiveName");
            }
        }
        [FieldOrder(1300)]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        [DisplayName("互動事件")]
        public BaseFlowGraph InteractiveEvent
        {
            get { return InteractiveEvent_x; }
            set
            {
                // Assigning a graph that == reports equal to the current one, such as the same
                // instance, leaves the field alone and raises no change.
                if (InteractiveEvent_x == value)
                {
                    return;
                }
                InteractiveEvent_x = value;
                OnPropertyChanged("InteractiveEvent");
            }
        }
        [FieldOrder(2000)]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        [DisplayName("生成條件")]
        public BaseFlowGraph CreateCondition
        {
            get { return CreateCondition_x; }
            set
            {
                if (CreateCondition_x == value)
                {
                    return;
                }
                CreateCondition_x = value;
                OnPropertyChanged("CreateCondition");
            }
        }
        [FieldOrder(2100)]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        [DisplayName("出現條件")]
        public BaseFlowGraph AppearCondition
        {
            get { return AppearCondition_x; }
            set
            {
                if (AppearCondition_x == value)
                {
                    return;
                }
                AppearCondition_x = value;
                OnPropertyChanged("AppearCondition");
            }
        }

        /// <summary>
        /// These backing fields are declared below the properties, but their FieldOrder values slot
        /// them between the fields declared at the top; the initializers keep the strings non-null
        /// until something assigns them.
        /// </summary>
        [FieldOrder(20)]
        private string Remark_y = string.Empty;
        [FieldOrder(50)]
        private bool IsTuen_y = false;
        [FieldOrder(60)]
        private string TalkId_y = string.Empty;
        [FieldOrder(70)]
        private string Animation_y = string.Empty;
        [FieldOrder(80)]
        private string SchedulerId_y = string.Empty;
        /// <summary>
        /// Order 1100 has no converter, so this column is taken as a plain string.
        /// </summary>
        [FieldOrder(1100)]
        private string InteractiveName_x = string.Empty;
    }
}
