/*
 * Defines the record for one elective course, read from a spreadsheet row. It holds the course's
 * name, the teacher's exterior id, its grade, the skills it can teach, an unlock condition and a
 * repeat flag. As in Skill, each column is a property that raises OnPropertyChanged only when its
 * value really changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Fenratro.Flow;
using FileHelpers;
using Fenratro.Data;
using Fenratro.Data.Converter;

namespace Fenratro.Data
{
    /// <summary>
    /// Elective extends Item but, unlike Skill, has no after-parse step of its own.
    /// </summary>
    public class Elective : Item
    {
        public Elective() { }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(10)]
        private string name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(15)]
        private string remark = string.Empty;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(20)]
        private string exteriorId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(30)]
        private string description;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(50), FieldConverter(typeof(EnumConverter<Grade>))]
        private Grade grade;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(1000)]
        private string conditionDescription;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(1005), FieldConverter(typeof(BaseFlowGraphConverter))]
        private BaseFlowGraph condition;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FieldOrder(1010)]
        private bool isRepeat;

        [DisplayName("名稱")]
        [FieldOrder(10)]
        public string Name
        {
            get { return name; }
            set
            {
                if (string.Equals(name, value))
                    return;
                name = value;
                OnPropertyChanged("Name");
            }
        }

        [DisplayName("備註")]
        [FieldOrder(15)]
        public string Remark
        {
            get { return remark; }
            set
            {
                if (string.Equals(remark, value))
                    return;
                remark = value;
                OnPropertyChanged("Remark");
            }
        }

        [DisplayName("授課教師編號 (CharacterExterior 編號)")]
        [FieldOrder(20)]
        public string ExteriorId
        {
            get { return exteriorId; }
            set
            {
                if (string.Equals(exteriorId, value))
                    return;
                exteriorId = value;
                OnPropertyChanged("ExteriorId");
            }
        }

        [DisplayName("描述")]
        [FieldOrder(30)]
        public string Description
        {
            get { return description; }
            set
            {
                if (string.Equals(description, value))
                    return;
                description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// LearnableSkillsId is the raw skill-id text from the sheet. It defaults to an empty
        /// string and is tagged LinkTo("LearnableSkills"), pairing it with the Skill list below.
        /// </summary>
        [DisplayName("可習得招式編號")]
        [FieldOrder(60)]
        [LinkTo("LearnableSkills")]
        public string LearnableSkillsId = string.Empty;

        /// <summary>
        /// The list starts empty, so a reader can iterate it even before any skills have been
        /// linked.
        /// </summary>
        [Filter]
        [FieldHidden]
        public List<Skill> LearnableSkills = new List<Skill>();

        /// <summary>
        /// Grade is declared after LearnableSkillsId but has the lower FieldOrder (50 against 60).
        /// Column position follows FieldOrder, not the order in which properties are declared.
        /// </summary>
        [DisplayName("階段")]
        [FieldOrder(50)]
        [FieldConverter(typeof(EnumConverter<Grade>))]
        public Grade Grade
        {
            get { return grade; }
            set
            {
                if (grade == value)
                    return;
                grade = value;
                OnPropertyChanged("Grade");
            }
        }

        /// <summary>
        /// The condition columns use orders from 1000 upward, so they sort after all the
        /// descriptive columns.
        /// </summary>
        [DisplayName("條件描述")]
        [FieldOrder(1000)]
        public string ConditionDescription
        {
            get { return conditionDescription; }
            set
            {
                if (string.Equals(conditionDescription, value))
                    return;
                conditionDescription = value;
                OnPropertyChanged("ConditionDescription");
            }
        }

        /// <summary>
        /// Condition is a flow graph parsed from the cell by BaseFlowGraphConverter.
        /// ConditionDescription is separate text and is not derived from it.
        /// </summary>
        [DisplayName("條件")]
        [FieldOrder(1005)]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        public BaseFlowGraph Condition
        {
            get { return condition; }
            set
            {
                if (condition == value)
                    return;
                condition = value;
                OnPropertyChanged("Condition");
            }
        }

        /// <summary>
        /// IsRepeat is stored and notified like the other columns. Nothing in this class acts on
        /// it.
        /// </summary>
        [DisplayName("是否重復開啟")]
        [FieldOrder(1010)]
        public bool IsRepeat
        {
            get { return isRepeat; }
            set
            {
                if (isRepeat == value)
                    return;
                isRepeat = value;
                OnPropertyChanged("IsRepeat");
            }
        }
    }
}
