/*
 * Defines a quest record whose stored values sit in private fields tagged with FileHelpers
 * attributes, each paired with a public property that carries the same FieldOrder plus a
 * DisplayName. Every setter returns early when the new value equals the current one; otherwise it
 * stores the value and calls OnPropertyChanged with the property's name, so only real changes are
 * announced. Links to other records are kept as string ids, and each id's LinkTo names a
 * FieldHidden object field. Flow graphs and the reward table go through custom field converters.
 */
using System;
using FileHelpers;
using Fenratro.Data.Converter;
using Fenratro.Flow;
using Fenratro.Utility;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.Data
{
    public class Quest : Item
    {
        /// <summary>
        /// 下一個任務
        /// </summary>
        [FieldOrder(70)]
        [LinkTo("NextQuest")]
        [DisplayName("下一個任務")]
        public string NextQuestId = string.Empty;

        /// <summary>
        /// This id follows the same pattern as NextQuestId. It starts as an empty string, while the
        /// private text fields below start as null.
        /// </summary>
        [FieldOrder(75)]
        [LinkTo("FailQuest")]
        [DisplayName("條件失敗任務")]
        public string FailQuestId = string.Empty;

        /// <summary>
        /// 整備編號
        /// </summary>
        [FieldOrder(100)]
        [LinkTo("Adjustment")]
        [DisplayName("整備編號")]
        public string AdjustmentId = string.Empty;

        /// <summary>
        /// These are the object counterparts of the id fields. FieldHidden keeps them out of the
        /// FileHelpers record, so only the string ids are written and read.
        /// </summary>
        [FieldHidden]
        [Filter]
        public Quest NextQuest;

        [FieldHidden]
        [Filter]
        public Quest FailQuest;

        [Filter]
        [FieldHidden]
        public Adjustment Adjustment;

        /// <summary>
        /// The private field holds the stored value. Name repeats its FieldOrder and adds the
        /// display label.
        /// </summary>
        [FieldOrder(10)]
        private string name;

        [DisplayName("名稱")]
        [FieldOrder(10)]
        public string Name
        {
            get => name;
            set
            {
                // The static string.Equals accepts null on either side. On a fresh quest, name is
                // null, so assigning null returns here with no notification. Assigning "" compares
                // null with "", finds them unequal, and raises the change.
                if (string.Equals(name, value))
                    return;
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        [FieldOrder(15)]
        private string consignorId;

        [DisplayName("委託人ID")]
        [FieldOrder(15)]
        public string ConsignorId
        {
            get => consignorId;
            set
            {
                if (string.Equals(consignorId, value))
                    return;
                consignorId = value;
                OnPropertyChanged(nameof(ConsignorId));
            }
        }

        [FieldOrder(20)]
        private string remark;

        [DisplayName("備註")]
        [FieldOrder(20)]
        public string Remark
        {
            get => remark;
            set
            {
                if (string.Equals(remark, value))
                    return;
                remark = value;
                OnPropertyChanged(nameof(Remark));
            }
        }

        [FieldOrder(30)]
        private QuestType type;

        [DisplayName("類型")]
        [FieldOrder(30)]
        public QuestType Type
        {
            get => type;
            set
            {
                // QuestType is compared by value, so assigning the current type does nothing.
                if (type == value)
                    return;
                type = value;
                OnPropertyChanged(nameof(Type));
            }
        }

        [FieldOrder(50)]
        private string brief;

        [DisplayName("簡要 (追蹤當前任務用)")]
        [FieldOrder(50)]
        public string Brief
        {
            get => brief;
            set
            {
                if (string.Equals(brief, value))
                    return;
                brief = value;
                OnPropertyChanged(nameof(Brief));
            }
        }

        [FieldOrder(55)]
        private string description;

        [DisplayName("描述 (佈告欄. 備戰用)")]
        [FieldOrder(55)]
        public string Description
        {
            get => description;
            set
            {
                if (string.Equals(description, value))
                    return;
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// 是否顯示任務完成提示
        /// </summary>
        [FieldOrder(200)]
        private bool isShowHint;

        [DisplayName("是否顯示任務完成提示")]
        [FieldOrder(200)]
        public bool IsShowHint
        {
            get => isShowHint;
            set
            {
                if (isShowHint == value)
                    return;
                isShowHint = value;
                OnPropertyChanged(nameof(IsShowHint));
            }
        }


        /// <summary>
        /// 顯示條件
        /// </summary>
        [FieldConverter(typeof(BaseFlowGraphConverter)), FieldOrder(1000)]
        private BaseFlowGraph showCondition;

        [DisplayName("顯示條件")]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        [FieldOrder(1000)]
        public BaseFlowGraph ShowCondition
        {
            get => showCondition;
            set
            {
                // The graph is compared with ==, and that comparison alone decides whether a
                // change is reported.
                if (showCondition == value)
                    return;
                showCondition = value;
                OnPropertyChanged(nameof(ShowCondition));
            }
        }

        /// <summary>
        /// 接取條件
        /// </summary>
        [FieldConverter(typeof(BaseFlowGraphConverter)), FieldOrder(2000)]
        private BaseFlowGraph pickUpCondition;

        [DisplayName("接取條件")]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        [FieldOrder(2000)]
        public BaseFlowGraph PickUpCondition
        {
            get => pickUpCondition;
            set
            {
                if (pickUpCondition == value)
                    return;
                pickUpCondition = value;
                OnPropertyChanged(nameof(PickUpCondition));
            }
        }

        /// <summary>
        /// This free text is stored separately from PickUpCondition. Nothing here derives it from
        /// the graph, so the two can drift apart.
        /// </summary>
        [FieldOrder(2100)]
        private string pickUpConditionDescription;

        [DisplayName("接取條件描述")]
        [FieldOrder(2100)]
        public string PickUpConditionDescription
        {
            get => pickUpConditionDescription;
            set
            {
                if (string.Equals(pickUpConditionDescription, value))
                    return;
                pickUpConditionDescription = value;
                OnPropertyChanged(nameof(PickUpConditionDescription));
            }
        }

        /// <summary>
        /// The deadline is held as plain text rather than a date, and nothing here parses or checks
        /// it.
        /// </summary>
        [FieldOrder(2200)]
        private string deadLine;

        [DisplayName("期限(傳書顯示用)")]
        [FieldOrder(2200)]
        public string DeadLine
        {
            get => deadLine;
            set
            {
                if (string.Equals(deadLine, value))
                    return;
                deadLine = value;
                OnPropertyChanged(nameof(DeadLine));
            }
        }

        [FieldOrder(2300)]
        private int schedule;

        [DisplayName("所需日程(0.半日  1.一日 2.不耗)")]
        [FieldOrder(2300)]
        public int Schedule
        {
            get => schedule;
            set
            {
                // Any int is stored. Nothing here limits Schedule to the three codes listed in its
                // label, so a value such as 5 is kept and announced like any other.
                if (schedule == value)
                    return;
                schedule = value;
                OnPropertyChanged(nameof(Schedule));
            }
        }

        /// <summary>
        /// Rewards are keyed by EvaluationLevel. The generic converter is closed over the same
        /// enum, so its key type matches the array's.
        /// </summary>
        [FieldOrder(2400), FieldConverter(typeof(EnumEvaluationRewardArrayConverter<EvaluationLevel>))]
        private EnumArray <EvaluationLevel, EvaluationReward> evaluationReward;

        /// <summary>
        /// 任務獎勵 (編號 : 道具編號, 除了錢用特殊字串表示)
        /// </summary>
        [FieldOrder(2400)]
        [DisplayName("任務獎勵 (編號 : 道具編號, 除了錢用特殊字串表示)")]
        [FieldConverter(typeof(EnumEvaluationRewardArrayConverter<EvaluationLevel>))]
        public EnumArray <EvaluationLevel, EvaluationReward> EvaluationReward
        {
            get => evaluationReward;
            set
            {
                // The array is replaced and announced only when == reports a different value.
                if (evaluationReward == value)
                    return;
                evaluationReward = value;
                OnPropertyChanged(nameof(EvaluationReward));
            }
        }

        /// <summary>
        /// At 2500, this is the highest FieldOrder in the class, so the flag is ordered after every
        /// other stored value.
        /// </summary>
        [FieldOrder(2500)]
        private bool isRepeat;

        [DisplayName("是否可重複")]
        [FieldOrder(2500)]
        public bool IsRepeat
        {
            get => isRepeat;
            set
            {
                if (isRepeat == value)
                    return;
                isRepeat = value;
                OnPropertyChanged(nameof(IsRepeat));
            }
        }
    }
}
