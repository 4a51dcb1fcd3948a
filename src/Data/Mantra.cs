using FileHelpers;
using Fenratro.Data.Converter;
using Fenratro.Flow;
using Fenratro.Resource;
using Fenratro.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Data
{
    /// <summary>
    /// 心法資料
    /// </summary>
    [Serializable]
    [DelimitedRecord("\t")]
    public class Mantra : Item, IAfterItemParse
    {
        [FieldOrder(10)]
        private string mName;
        /// <summary>
        /// 名稱
        /// </summary>
        [DisplayName("名稱")]
        [FieldOrder(10)]
        public string Name { get => mName; set { if (String.Equals(mName, value, StringComparison.Ordinal)) return; mName = value; OnPropertyChanged(nameof(Name)); } }

        [FieldOrder(20)]
        private string mDescription;
        /// <summary>
        /// 描述
        /// </summary>
        [DisplayName("描述")]
        [FieldOrder(20)]
        public string Description { get => mDescription; set { if (String.Equals(mDescription, value, StringComparison.Ordinal)) return; mDescription = value; OnPropertyChanged(nameof(Description)); } }

        [FieldOrder(30)]
        private string mRemark = string.Empty;
        [FieldOrder(30)]
        [DisplayName("備註")]
        public string Remark { get => mRemark; set { if (String.Equals(mRemark, value, StringComparison.Ordinal)) return; mRemark = value; OnPropertyChanged(nameof(Remark)); } }

        #region Properties

        [FieldOrder(40)]
        private string mIconName;
        /// <summary>
        /// 圖片名稱
        /// </summary>
        [DisplayName("圖片")]
        [FieldOrder(40)]
        public string IconName { get => mIconName; set { if (String.Equals(mIconName, value, StringComparison.Ordinal)) return; mIconName = value; OnPropertyChanged(nameof(IconName)); } }

        [FieldHidden]
        private Sprite mIcon;

        [Filter]
        [FieldHidden]
        public Sprite Icon { get => mIcon; private set { if (ReferenceEquals(mIcon, value)) return; mIcon = value; OnPropertyChanged(nameof(Icon)); } }

        [FieldOrder(50)]
        private CharacterUpgradablePropertyTable mRequireAttribute = CharacterUpgradablePropertyTable.Str;
        /// <summary>
        /// 基本功需求四維
        /// </summary>
        [DisplayName("基本功需求四維")]
        [FieldOrder(50)]
        public CharacterUpgradablePropertyTable RequireAttribute
        {
            get => mRequireAttribute;
            set
            {
                if (mRequireAttribute == value) 
                    return;
                mRequireAttribute = value;
                OnPropertyChanged(nameof(RequireAttribute));
            }
        }

        [FieldOrder(60)]
        private int mRequireValue;
        /// <summary>
        /// 基本功需求值
        /// </summary>
        [DisplayName("基本功需求值")]
        [FieldOrder(60)]
        public int RequireValue { get => mRequireValue; set { if (mRequireValue == value) return; mRequireValue = value; OnPropertyChanged(nameof(RequireValue)); } }

        [FieldOrder(70), FieldConverter(typeof(MantraEffectDescriptionListConverter))]
        private List<MantraEffectDescription> mMantraRunEffectDescription;

        /// <summary>
        /// 運行效果描述
        /// </summary>
        [DisplayName("運行效果描述")]
        [FieldOrder(70)]
        [FieldConverter(typeof(MantraEffectDescriptionListConverter))]
        public List<MantraEffectDescription> MantraRunEffectDescription
        {
            get => mMantraRunEffectDescription;
            set
            {
                if (mMantraRunEffectDescription == value)
                    return;
                mMantraRunEffectDescription = value;
                OnPropertyChanged(nameof(MantraRunEffectDescription));
            }
        }

        [FieldOrder(80), FieldConverter(typeof(MantraEffectDescriptionListConverter))]
        private List<MantraEffectDescription> mMantraPracticeEffectDescription;

        /// <summary>
        /// 修練效果描述
        /// </summary>
        [DisplayName("修練效果描述")]
        [FieldOrder(80)]
        [FieldConverter(typeof(MantraEffectDescriptionListConverter))]
        public List<MantraEffectDescription> MantraPracticeEffectDescription
        {
            get => mMantraPracticeEffectDescription;
            set
            {
                if (mMantraPracticeEffectDescription == value)
                    return;
                mMantraPracticeEffectDescription = value;
                OnPropertyChanged(nameof(MantraPracticeEffectDescription));
            }
        }



        [FieldOrder(90), FieldConverter(typeof(MantraPropertyEffectListConverter))]
        private List<MantraPropertyEffect> mMantraPropertyEffects;
        /// <summary>
        /// 心法基礎屬性效果
        /// </summary>
        [DisplayName("內功運行效果")]
        [FieldOrder(90)]
        [FieldConverter(typeof(MantraPropertyEffectListConverter))]
        public List<MantraPropertyEffect> MantraPropertyEffects
        {
            get => mMantraPropertyEffects;
            set
            {
                if (mMantraPropertyEffects == value)
                    return;
                mMantraPropertyEffects = value;
                OnPropertyChanged(nameof(MantraPropertyEffects));
            }
        }

        [FieldOrder(100), FieldConverter(typeof(MantraBufferEffectListConverter))]
        private List<MantraBufferEffect> mBufferEffects;
        /// <summary>
        /// 內功Buff情報
        /// </summary>
        [DisplayName("特殊效果(buffer)")]
        [FieldOrder(100)]
        [FieldConverter(typeof(MantraBufferEffectListConverter))]
        public List<MantraBufferEffect> BufferEffects
        {
            get => mBufferEffects;
            set
            {
                if (mBufferEffects == value)
                    return;
                mBufferEffects = value;
                OnPropertyChanged(nameof(BufferEffects));
            }
        }
        [FieldOrder(110), FieldConverter(typeof(BaseFlowGraphConverter))]
        private BaseFlowGraph mLevelUpRewards;

        /// <summary>
        /// 升級提升屬性
        /// </summary>
        [DisplayName("升級提升屬性")]
        [FieldOrder(110)]
        [FieldConverter(typeof(BaseFlowGraphConverter))]
        public BaseFlowGraph LevelUpRewards
        {
            get => mLevelUpRewards;
            set
            {
                if (mLevelUpRewards == value)
                    return;
                mLevelUpRewards = value;
                OnPropertyChanged(nameof(LevelUpRewards));
            }
        }
        #endregion

        /// <summary>
        /// 從<see cref="IDataProvider"/>解析與讀取相關聯物件
        /// </summary>
        public void OnAfterItemParse(IResourceProvider res, IDataProvider data)
        {
            if (!IconName.IsNullOrEmpty())
                Icon = res.Load<Sprite>(string.Format(GameConfig.IconPath, IconName));
        }

        public override T Clone<T>()
        {
            Mantra r = base.Clone<T>() as Mantra;

            if (r == null)
                return default(T);
            else
                return r as T;
        }
    }
}
