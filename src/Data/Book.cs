/*
 * Defines a book record whose columns FileHelpers reads in FieldOrder order, with converters
 * turning cells into string lists and flow graphs. Each column lives in a private field hidden
 * from the debugger and is exposed through a property. Each property setter returns early on an
 * unchanged value and otherwise calls OnPropertyChanged with the property's name. After a row is
 * parsed, OnAfterItemParse turns IconName into a loaded Sprite, and loads a fixed fallback icon
 * name when the first load yields null.
 */
using FileHelpers;
using Fenratro.Data.Converter;
using Fenratro.Flow;
using Fenratro.Resource;
using Fenratro.Utility;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using UnityEngine;

namespace Fenratro.Data
{
    /// <summary>
    /// Implementing IAfterItemParse lets the parser pass a resource provider once the text columns
    /// are filled. Icon is the only value this class sets at that point.
    /// </summary>
    public class Book : Item, IAfterItemParse
    {
        /// <summary>
        /// Each backing field carries the same FieldOrder number as its property (10, 13, 15, 17
        /// ... 110), so a record column and its property always line up. DebuggerBrowsable Never
        /// keeps the debugger showing the properties instead of these duplicates.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(10)]
        private string name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(13)]
        private string remark = string.Empty;

        /// <summary>
        /// Starts as true, so a row or caller that never assigns it leaves the book marked as a
        /// library book.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(15)]
        private bool isLibary = true;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(17)]
        private BookTab bookTab;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(20)]
        private string description;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(25)]
        private string iconName;

        /// <summary>
        /// FieldHidden keeps the Sprite out of the record layout. It has no text column and is
        /// filled only by OnAfterItemParse.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldHidden]
        private Sprite icon;

        /// <summary>
        /// Starts at 5 until data or a caller assigns another count.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(30)]
        private int maxReadTime = 5;

        /// <summary>
        /// StringListConverter turns the cell into the list; tipsCanRead and tipsCanNotRead use the
        /// same converter.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldConverter(typeof(StringListConverter)), FieldOrder(40)]
        private List<string> readEffect;

        /// <summary>
        /// Starts as the literal placeholder text 武學/心法/物品Id, not an id, until a value is assigned.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(50)]
        private string learnSkill = "武學/心法/物品Id";

        /// <summary>
        /// BaseFlowGraphConverter builds a flow graph from the cell text; showCondition at order 75
        /// uses the same converter.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldConverter(typeof(BaseFlowGraphConverter)), FieldOrder(60)]
        private BaseFlowGraph readCondition;

        /// <summary>
        /// Starts as the fixed text 無閱讀條件 until a value is assigned.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(70)]
        private string readConditionDescription = "無閱讀條件";

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(75), FieldConverter(typeof(BaseFlowGraphConverter))]
        private BaseFlowGraph showCondition;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldConverter(typeof(StringListConverter)), FieldOrder(80)]
        private List<string> tipsCanRead;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(90), FieldConverter(typeof(StringListConverter))]
        private List<string> tipsCanNotRead;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(100)]
        private string notReadFinishMovie;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(110)]
        private string readFinishMovie;

        /// <summary>
        /// 書籍名稱
        /// </summary>
        [FieldOrder(10)]
        [DisplayName("書籍名稱")]
        public string Name
        {
            get => name;
            set
            {
                // Static string.Equals compares ordinally and treats two nulls as equal. So
                // reassigning the same text, or null over null, returns before any notification.
                if (string.Equals(name, value))
                {
                    return;
                }
                name = value;
                // The notification uses a literal string, which must be kept in step with the
                // property's name if either is renamed.
                OnPropertyChanged("Name");
            }
        }

        [FieldOrder(13)]
        [DisplayName("備註")]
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

        [DisplayName("是否為藏經閣書籍")]
        [FieldOrder(15)]
        public bool IsLibary
        {
            get => isLibary;
            set
            {
                // A bool compares by value, so only a real toggle raises IsLibary.
                if (isLibary == value)
                {
                    return;
                }
                isLibary = value;
                OnPropertyChanged("IsLibary");
            }
        }

        [DisplayName("書籍分類")]
        [FieldOrder(17)]
        public BookTab BookTab
        {
            get => bookTab;
            set
            {
                if (bookTab == value)
                {
                    return;
                }
                bookTab = value;
                OnPropertyChanged("BookTab");
            }
        }

        [DisplayName("書籍描述")]
        [FieldOrder(20)]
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

        [FieldOrder(25)]
        [DisplayName("Icon 名稱")]
        public string IconName
        {
            get => iconName;
            set
            {
                if (string.Equals(iconName, value))
                {
                    return;
                }
                iconName = value;
                OnPropertyChanged("IconName");
            }
        }

        [Filter]
        [FieldHidden]
        public Sprite Icon
        {
            // Callers can only read Icon; the private setter means it changes only inside this
            // class, through OnAfterItemParse.
            get => icon;
            private set
            {
                // ReferenceEquals bypasses UnityEngine.Object's overloaded ==, so this checks for
                // the same instance rather than Unity's treatment of a destroyed object as equal
                // to null.
                if (ReferenceEquals(icon, value))
                {
                    return;
                }
                icon = value;
                OnPropertyChanged("Icon");
            }
        }

        [FieldOrder(30)]
        [DisplayName("最大閱讀次數")]
        public int MaxReadTime
        {
            get => maxReadTime;
            set
            {
                // Same early return as the other setters: assigning 5 when maxReadTime is already
                // 5 raises nothing.
                if (maxReadTime == value)
                {
                    return;
                }
                maxReadTime = value;
                OnPropertyChanged("MaxReadTime");
            }
        }

        [FieldConverter(typeof(StringListConverter))]
        [DisplayName("閱讀效果獎勵編號")]
        [FieldOrder(40)]
        public List<string> ReadEffect
        {
            get => readEffect;
            set
            {
                // List<string> has no == overload, so this is reference equality. Adding or
                // removing items in the current list raises no ReadEffect notification; only
                // assigning a different list does.
                if (readEffect == value)
                {
                    return;
                }
                readEffect = value;
                OnPropertyChanged("ReadEffect");
            }
        }

        [DisplayName("獲得武學/心法/物品Id")]
        [FieldOrder(50)]
        public string LearnSkill
        {
            get => learnSkill;
            set
            {
                // With the placeholder default, assigning 武學/心法/物品Id again raises nothing, while
                // any other text replaces it and notifies.
                if (string.Equals(learnSkill, value))
                {
                    return;
                }
                learnSkill = value;
                OnPropertyChanged("LearnSkill");
            }
        }

        [DisplayName("閱讀條件")]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        [FieldOrder(60)]
        public BaseFlowGraph ReadCondition
        {
            get => readCondition;
            set
            {
                if (readCondition == value)
                {
                    return;
                }
                readCondition = value;
                OnPropertyChanged("ReadCondition");
            }
        }

        [DisplayName("閱讀條件描述")]
        [FieldOrder(70)]
        public string ReadConditionDescription
        {
            get => readConditionDescription;
            set
            {
                if (string.Equals(readConditionDescription, value))
                {
                    return;
                }
                readConditionDescription = value;
                OnPropertyChanged("ReadConditionDescription");
            }
        }

        [FieldOrder(75)]
        [DisplayName("顯示條件(決定是否可見)")]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        public BaseFlowGraph ShowCondition
        {
            get => showCondition;
            set
            {
                if (showCondition == value)
                {
                    return;
                }
                showCondition = value;
                OnPropertyChanged("ShowCondition");
            }
        }

        [FieldConverter(typeof(StringListConverter))]
        [DisplayName("NPC訊息提示(可閱讀)")]
        [FieldOrder(80)]
        public List<string> TipsCanRead
        {
            get => tipsCanRead;
            set
            {
                // Both tips lists use the same reference check as ReadEffect, so changing their
                // contents in place raises nothing.
                if (tipsCanRead == value)
                {
                    return;
                }
                tipsCanRead = value;
                OnPropertyChanged("TipsCanRead");
            }
        }

        [DisplayName("NPC訊息提示(不可閱讀)")]
        [FieldOrder(90)]
        [FieldConverter(typeof(StringListConverter))]
        public List<string> TipsCanNotRead
        {
            get => tipsCanNotRead;
            set
            {
                if (tipsCanNotRead == value)
                {
                    return;
                }
                tipsCanNotRead = value;
                OnPropertyChanged("TipsCanNotRead");
            }
        }

        [DisplayName("未閱讀完畢Movie編號")]
        [FieldOrder(100)]
        public string NotReadFinishMovie
        {
            get => notReadFinishMovie;
            set
            {
                if (string.Equals(notReadFinishMovie, value))
                {
                    return;
                }
                notReadFinishMovie = value;
                OnPropertyChanged("NotReadFinishMovie");
            }
        }

        [FieldOrder(110)]
        [DisplayName("閱讀完畢Movie編號")]
        public string ReadFinishMovie
        {
            get => readFinishMovie;
            set
            {
                if (string.Equals(readFinishMovie, value))
                {
                    return;
                }
                readFinishMovie = value;
                OnPropertyChanged("ReadFinishMovie");
            }
        }

        public void OnAfterItemParse(IResourceProvider res, IDataProvider data)
        {
            // Guarded by IsNullOrEmpty on IconName. When it holds, Icon keeps what it had, which
            // is null for a newly built row since the field has no initializer.
            if (!IconName.IsNullOrEmpty())
            {
                // IconName is passed as argument 0 to string.Format over GameConfig.IconPath, and
                // the resulting path goes to res.Load<Sprite>.
                Icon = res.Load<Sprite>(string.Format(GameConfig.IconPath, IconName));
                // This comparison uses Unity's overloaded ==, so either a null result or a
                // destroyed Sprite leads to the fallback.
                if (Icon == null)
                {
                    // Retries with the fixed name si010001 through the same path format. If this
                    // load also yields null, Icon stays null because nothing checks it again.
                    Icon = res.Load<Sprite>(string.Format(GameConfig.IconPath, "si010001"));
                }
            }
        }
    }
}
