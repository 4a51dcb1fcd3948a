/*
 * Describes a dish as a FileHelpers record: name, remark, description, effect description, a list
 * of effect ids, the IsAll flag, an opening condition graph, a price and an NPC message. Each
 * property guards its setter with an equality check, then stores the value into its private field
 * and calls OnPropertyChanged with its own name. Columns 10 to 70 are backed by the fields at the
 * top; columns 80 and 90 are backed by the initialized fields at the bottom.
 */
using FileHelpers;
using Fenratro.Flow;
using System.Collections.Generic;

namespace Fenratro.Data
{
    using Converter;

    public class Cuisine : Item
    {
        /// <summary>
        /// These fields have no initializers, so until something assigns them the strings and
        /// Effect_x are null and IsAll_x is false.
        /// </summary>
        [FieldOrder(10)]
        private string Name_x;
        [FieldOrder(20)]
        private string Remark_x;
        [FieldOrder(30)]
        private string Description_x;
        [FieldOrder(40)]
        private string EffectDescription_x;
        /// <summary>
        /// StringListConverter turns the single column into a List&lt;string&gt;.
        /// </summary>
        [FieldOrder(50), FieldConverter(typeof(StringListConverter))]
        private List<string> Effect_x;
        [FieldOrder(60)]
        private bool IsAll_x;
        [FieldOrder(70), FieldConverter(typeof(BaseFlowGraphConverter))]
        private BaseFlowGraph Condition_x;

        [DisplayName("料理名稱")]
        [FieldOrder(10)]
        public string Name
        {
            get { return Name_x; }
            set
            {
                // Name_x starts as null, so assigning null is a no-op, while assigning "" stores
                // it and raises a change.
                if (string.Equals(Name_x, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                Name_x = value;
                OnPropertyChanged("Name");
            }
        }

        [DisplayName("備註")]
        [FieldOrder(20)]
        public string Remark
        {
            get { return Remark_x; }
            set
            {
                if (string.Equals(Remark_x, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                Remark_x = value;
                OnPropertyChanged("Remark");
            }
        }

        [DisplayName("料理描述")]
        [FieldOrder(30)]
        public string Description
        {
            get { return Description_x; }
            set
            {
                if (string.Equals(Description_x, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                Description_x = value;
                OnPropertyChanged("Description");
            }
        }

        [DisplayName("效果描述")]
        [FieldOrder(40)]
        public string EffectDescription
        {
            get { return EffectDescription_x; }
            set
            {
                if (string.Equals(EffectDescription_x, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                EffectDescription_x = value;
                OnPropertyChanged("EffectDescription");
            }
        }

        [DisplayName("食堂效果獎勵編號")]
        [FieldOrder(50)]
        [FieldConverter(typeof(StringListConverter))]
        public List<string> Effect
        {
            get { return Effect_x; }
            set
            {
                // List<string> == compares references: a new list with the same items still raises
                // a change, while items added to the current list in place raise none.
                if (Effect_x == value)
                {
                    return;
                }
                Effect_x = value;
                OnPropertyChanged("Effect");
            }
        }

        [DisplayName("有效對象(true : 全員; false : 自身)")]
        [FieldOrder(60)]
        public bool IsAll
        {
            get { return IsAll_x; }
            set
            {
                if (IsAll_x == value)
                {
                    return;
                }
                IsAll_x = value;
                OnPropertyChanged("IsAll");
            }
        }

        [DisplayName("開啟條件")]
        [FieldOrder(70)]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        public BaseFlowGraph Condition
        {
            get { return Condition_x; }
            set
            {
                if (Condition_x == value)
                {
                    return;
                }
                Condition_x = value;
                OnPropertyChanged("Condition");
            }
        }

        [DisplayName("價格")]
        [FieldOrder(80)]
        public int Price
        {
            get { return Price_x; }
            set
            {
                // Price compares as an int, so setting 0 on a fresh Cuisine, whose Price_x starts
                // at 0, raises nothing.
                if (Price_x == value)
                {
                    return;
                }
                Price_x = value;
                OnPropertyChanged("Price");
            }
        }
        [FieldOrder(90)]
        [DisplayName("NPC訊息")]
        public string NPCMessage
        {
            get { return NPCMessage_x; }
            set
            {
                if (string.Equals(NPCMessage_x, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                NPCMessage_x = value;
                OnPropertyChanged("NPCMessage");
            }
        }
        /// <summary>
        /// Unlike the fields above, these are initialized here, so Price starts at 0 and NPCMessage
        /// starts at string.Empty rather than null.
        /// </summary>
        [FieldOrder(80)]
        private int Price_x = 0;
        [FieldOrder(90)]
        private string NPCMessage_x = string.Empty;
    }
}
