/*
 * Describes an evaluation record: a name, a remark, a description, per-EvaluationPoint info and
 * per-EvaluationLevel rewards. Each is exposed through a property that raises OnPropertyChanged
 * only when the value differs. The two EnumArray columns are read and written through dedicated
 * converters, and the small EvaluationPointInfo and EvaluationReward classes hold the element data
 * for those arrays.
 */
using FileHelpers;
using MessagePack;
using Newtonsoft.Json;
using Fenratro.Utility;
using Fenratro.Data.Converter;
using System;

namespace Fenratro.Data
{
    public class Evaluation : Item
    {
        [FieldOrder(10), DisplayName("名稱")]
        private string name;
        [FieldOrder(15), DisplayName("備註")]
        private string remark;
        [FieldOrder(20), DisplayName("描述 (記事本用)")]
        private string description;
        [FieldOrder(30), DisplayName("評價點資訊"), FieldConverter(typeof(EnumEvaluationPointArrayConverter<EvaluationPoint>))]
        private EnumArray<EvaluationPoint, EvaluationPointInfo> evaluationPointInfo;
        [FieldOrder(40), DisplayName("評價獎勵 (編號 : 道具編號, 除了錢用特殊字串表示)"),FieldConverter(typeof(EnumEvaluationRewardArrayConverter<EvaluationLevel>))]
        private EnumArray<EvaluationLevel, EvaluationReward> evaluationReward;

        [FieldOrder(10), DisplayName("名稱")]
        public string Name
        {
            get => name;
            set
            {
                if (string.Equals(name, value)) return;
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        [FieldOrder(15), DisplayName("備註")]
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
        [FieldOrder(20), DisplayName("描述 (記事本用)")]
        public string Description
        {
            get => description;
            set
            {
                if (string.Equals(description, value)) return;
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }
        [FieldOrder(30), DisplayName("評價點資訊"), FieldConverter(typeof(EnumEvaluationPointArrayConverter<EvaluationPoint>))]
        public EnumArray<EvaluationPoint, EvaluationPointInfo> EvaluationPointInfo
        {
            get => evaluationPointInfo;
            set
            {
                // Changing an element inside the current array bypasses this setter, so only
                // replacing the whole array can raise a notification.
                if (evaluationPointInfo == value) return;
                evaluationPointInfo = value;
                OnPropertyChanged(nameof(EvaluationPointInfo));
            }
        }
        [FieldOrder(40), DisplayName("評價獎勵 (編號 : 道具編號, 除了錢用特殊字串表示)"),FieldConverter(typeof(EnumEvaluationRewardArrayConverter<EvaluationLevel>))]
        public EnumArray<EvaluationLevel, EvaluationReward> EvaluationReward
        {
            get => evaluationReward;
            set
            {
                if (evaluationReward == value) return;
                evaluationReward = value;
                OnPropertyChanged(nameof(EvaluationReward));
            }
        }
    }

    // 評價
    public class EvaluationPointInfo
    {
        [DisplayName("描述")]
        public string Description;

        [DisplayName("分數")]
        public int Value;
    }

    // 評價獎勵
    public class EvaluationReward
    {
        [DisplayName("編號")]
        public string Id;

        [DisplayName("數量")]
        public int Count;
    }
}
