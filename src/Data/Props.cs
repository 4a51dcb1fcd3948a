/*
 * Defines an item record parsed column by column through FileHelpers. Enum columns go through
 * EnumConverter, list columns through StringListConverter, the use condition through
 * BaseFlowGraphConverter, and the effect column through CustomEffectListConverter. That last
 * converter is parameterised by PropsEffectType and PropsEffect. Each private field backs a
 * property that returns early on an unchanged value and otherwise raises OnPropertyChanged with
 * its name. Unlike Book, Icon here stays a plain string, and OnAfterItemParse does nothing, so no
 * resource is loaded after parsing.
 */
using FileHelpers;
using Fenratro.Data.Converter;
using Fenratro.Flow;
using Fenratro.Resource;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using UnityEngine;

namespace Fenratro.Data
{
    /// <summary>
    /// 道具表
    /// </summary>
    public class Props : Item, IAfterItemParse
    {
        /// <summary>
        /// Field and property FieldOrder numbers match pairwise, so each column's value lands in
        /// the field behind the property of the same number. DebuggerBrowsable Never hides the
        /// fields so the debugger shows only the properties.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(10)]
        private string name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(15)]
        private string remark = string.Empty;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(20)]
        private string description;

        /// <summary>
        /// EnumConverter&lt;PropsType&gt; turns the cell text into the enum; the category and
        /// use-time columns use the same converter with their own enum types.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldConverter(typeof(EnumConverter<PropsType>)), FieldOrder(30)]
        private PropsType propsType;

        /// <summary>
        /// Starts as PropsCategory.Fist through an explicit initializer rather than being left to
        /// the field's zero value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(40), FieldConverter(typeof(EnumConverter<PropsCategory>))]
        private PropsCategory propsCategory = PropsCategory.Fist;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(50)]
        private string model;

        /// <summary>
        /// Holds the icon name only as text; unlike Book, no Sprite is loaded from it here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(60)]
        private string icon;

        /// <summary>
        /// Plain int column with no range check, so zero or negative prices are stored as given.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(70)]
        private int price;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldConverter(typeof(EnumConverter<PropsUseTime>)), FieldOrder(80)]
        private PropsUseTime useTime;

        /// <summary>
        /// canDeals and isShow have no initializers, so they start false until a row or caller sets
        /// them.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(90)]
        private bool canDeals;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(95)]
        private bool isShow;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(100), FieldConverter(typeof(StringListConverter))]
        private List<string> buffList;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldConverter(typeof(BaseFlowGraphConverter)), FieldOrder(110)]
        private BaseFlowGraph condition;

        /// <summary>
        /// conditionDescription and propsEffectDescription are free text stored separately from the
        /// graph and effect list, and nothing here derives them from those values.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(115)]
        private string conditionDescription;

        /// <summary>
        /// CanUseID is a public field, not a property, so it has no backing field and raises no
        /// change notification. Its FieldOrder 116 places its column between conditionDescription
        /// at 115 and propsEffect at 120.
        /// </summary>
        [FieldOrder(116)]
        [DisplayName("可使用的NPC編號")]
        [FieldConverter(typeof(StringListConverter))]
        public List<string> CanUseID;

        /// <summary>
        /// The converter's type arguments pair the PropsEffectType enum with PropsEffect, whose
        /// Create overloads map each enum value to a subclass.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldConverter(typeof(CustomEffectListConverter<PropsEffectType, PropsEffect>)), FieldOrder(120)]
        private List<PropsEffect> propsEffect;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(130)]
        private string propsEffectDescription;

        /// <summary>
        /// 物品名稱
        /// </summary>
        [FieldOrder(10)]
        [DisplayName("物品名稱")]
        public string Name
        {
            get => name;
            set
            {
                // Static string.Equals compares ordinally and treats null and null as equal, so
                // reassigning the same name raises nothing.
                if (string.Equals(name, value))
                {
                    return;
                }
                name = value;
                OnPropertyChanged("Name");
            }
        }

        [DisplayName("備註")]
        [FieldOrder(15)]
        public string Remark
        {
            get => remark;
            set
            {
                if (string.Equals(remark, value))
                {
                    return;
                }
                remark = value;
                OnPropertyChanged("Remark");
            }
        }

        [FieldOrder(20)]
        [DisplayName("描述")]
        public string Description
        {
            get => description;
            set
            {
                if (string.Equals(description, value))
                {
                    return;
                }
                description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Only PropsType carries Filter in this class, and the attribute sits on the property
        /// alone, not on its backing field.
        /// </summary>
        [FieldConverter(typeof(EnumConverter<PropsType>))]
        [FieldOrder(30)]
        [Filter]
        [DisplayName("大分類")]
        public PropsType PropsType
        {
            get => propsType;
            set
            {
                // Enum values compare by value, so setting the same PropsType twice notifies only
                // on the first change.
                if (propsType == value)
                {
                    return;
                }
                propsType = value;
                OnPropertyChanged("PropsType");
            }
        }

        [FieldOrder(40)]
        [DisplayName("小分類")]
        [FieldConverter(typeof(EnumConverter<PropsCategory>))]
        public PropsCategory PropsCategory
        {
            get => propsCategory;
            set
            {
                if (propsCategory == value)
                {
                    return;
                }
                propsCategory = value;
                OnPropertyChanged("PropsCategory");
            }
        }

        [FieldOrder(50)]
        [DisplayName("模型")]
        public string Model
        {
            get => model;
            set
            {
                if (string.Equals(model, value))
                {
                    return;
                }
                model = value;
                OnPropertyChanged("Model");
            }
        }

        [FieldOrder(60)]
        [DisplayName("圖示")]
        public string Icon
        {
            get => icon;
            set
            {
                if (string.Equals(icon, value))
                {
                    return;
                }
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        [FieldOrder(70)]
        [DisplayName("價格")]
        public int Price
        {
            get => price;
            set
            {
                // Int comparison: setting Price from 10 to 10 returns early, while 10 to 11 stores
                // the value and notifies.
                if (price == value)
                {
                    return;
                }
                price = value;
                OnPropertyChanged("Price");
            }
        }

        [FieldConverter(typeof(EnumConverter<PropsUseTime>))]
        [FieldOrder(80)]
        [DisplayName("使用時機")]
        public PropsUseTime UseTime
        {
            get => useTime;
            set
            {
                if (useTime == value)
                {
                    return;
                }
                useTime = value;
                OnPropertyChanged("UseTime");
            }
        }

        [FieldOrder(90)]
        [DisplayName("是否可以買賣")]
        public bool CanDeals
        {
            get => canDeals;
            set
            {
                if (canDeals == value)
                {
                    return;
                }
                canDeals = value;
                OnPropertyChanged("CanDeals");
            }
        }

        [FieldOrder(95)]
        [DisplayName("是否要顯示在背包")]
        public bool IsShow
        {
            get => isShow;
            set
            {
                if (isShow == value)
                {
                    return;
                }
                isShow = value;
                OnPropertyChanged("IsShow");
            }
        }

        [FieldOrder(100)]
        [FieldConverter(typeof(StringListConverter))]
        [DisplayName("附加狀態(裝備者本身)")]
        public List<string> BuffList
        {
            get => buffList;
            set
            {
                // BuffList uses reference equality, so changing items in the current list raises
                // no notification; only a new list instance does.
                if (buffList == value)
                {
                    return;
                }
                buffList = value;
                OnPropertyChanged("BuffList");
            }
        }

        [FieldConverter(typeof(BaseFlowGraphConverter))]
        [DisplayName("使用條件")]
        [FieldOrder(110)]
        public BaseFlowGraph Condition
        {
            get => condition;
            set
            {
                // The graph is compared with ==, and a different graph instance is stored and
                // announced.
                if (condition == value)
                {
                    return;
                }
                condition = value;
                OnPropertyChanged("Condition");
            }
        }

        [DisplayName("使用條件描述")]
        [FieldOrder(115)]
        public string ConditionDescription
        {
            get => conditionDescription;
            set
            {
                if (string.Equals(conditionDescription, value))
                {
                    return;
                }
                conditionDescription = value;
                OnPropertyChanged("ConditionDescription");
            }
        }

        [FieldConverter(typeof(CustomEffectListConverter<PropsEffectType, PropsEffect>))]
        [DisplayName("使用效果")]
        [FieldOrder(120)]
        public List<PropsEffect> PropsEffect
        {
            get => propsEffect;
            set
            {
                // Replacing the list notifies, but editing an effect object inside it, such as its
                // Value, raises nothing for PropsEffect.
                if (propsEffect == value)
                {
                    return;
                }
                propsEffect = value;
                OnPropertyChanged("PropsEffect");
            }
        }

        [DisplayName("使用效果描述")]
        [FieldOrder(130)]
        public string PropsEffectDescription
        {
            get => propsEffectDescription;
            set
            {
                if (string.Equals(propsEffectDescription, value))
                {
                    return;
                }
                propsEffectDescription = value;
                OnPropertyChanged("PropsEffectDescription");
            }
        }

        /// <summary>
        /// An empty virtual hook lets Props satisfy IAfterItemParse without post-parse work. A
        /// derived item can override it to use res and data.
        /// </summary>
        public virtual void OnAfterItemParse(IResourceProvider res, IDataProvider data)
        {
        }
    }
}
