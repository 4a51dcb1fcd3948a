/*
 * Describes one character as a tab-delimited FileHelpers record whose columns run in FieldOrder
 * order from 50 to 720. Where a converter is named, that column's text passes through it. The
 * first four columns are public fields that raise no change notification. Every later column is a
 * private field paired with a property of the same order number. That property stores the value
 * and raises OnPropertyChanged only when == reports a difference, or an ordinal string comparison
 * does for Special.
 */
using System;
using System.Collections.Generic;
using FileHelpers;
using Fenratro.Data.Converter;
using Fenratro.Utility;
using System.ComponentModel;

namespace Fenratro.Data
{
    /// <summary>
    /// 角色資料
    /// </summary>
    [Serializable]
    [DelimitedRecord("\t")]
    public class CharacterInfo : Item
    {
        #region Properties
        [FieldOrder(50)]
        [DisplayName("備註")]
        public string Remark;

        /// <summary>
        /// For a newly constructed instance, Level starts at 1, Element at None and
        /// CanChangeElement at false.
        /// </summary>
        [FieldOrder(100)]
        [DisplayName("等級")]
        public int Level = 1;

        /// <summary>
        /// The column text is converted to and from an Element value through
        /// EnumConverter&lt;Element&gt;.
        /// </summary>
        [FieldOrder(110)]
        [DisplayName("功體")]
        [FieldConverter(typeof(EnumConverter<Element>))]
        public Element Element = Data.Element.None;

        [FieldOrder(120)]
        [DisplayName("是否可轉功體")]
        public bool CanChangeElement = false;

        /// <summary>
        /// The field and its Equip property carry the same order and converter; keep the two
        /// matched when renumbering or changing converters.
        /// </summary>
        [FieldConverter(typeof(EnumStringArrayConverter<EquipType>)), FieldOrder(200)]
        private EnumArray<EquipType, string> equip;
        [FieldConverter(typeof(EnumStringArrayConverter<EquipType>))]
        [FieldOrder(200)]
        [DisplayName("裝備欄位")]
        public EnumArray<EquipType, string> Equip { get => equip; set { if (equip == value) return; equip = value; OnPropertyChanged(nameof(Equip)); } }

        [FieldConverter(typeof(EnumIntArrayConverter<CharacterProperty>)), FieldOrder(300)]
        private EnumArray<CharacterProperty, int> property;
        [DisplayName("人物屬性")]
        [FieldConverter(typeof(EnumIntArrayConverter<CharacterProperty>))]
        [FieldOrder(300)]
        public EnumArray<CharacterProperty, int> Property { get => property; set { if (property == value) return; property = value; OnPropertyChanged(nameof(Property)); } }

        [FieldOrder(400), FieldConverter(typeof(EnumIntArrayConverter<CharacterUpgradableProperty>))]
        private EnumArray<CharacterUpgradableProperty, int> upgradeableProperty;
        [FieldOrder(400)]
        [FieldConverter(typeof(EnumIntArrayConverter<CharacterUpgradableProperty>))]
        [DisplayName("可升級屬性")]
        public EnumArray<CharacterUpgradableProperty, int> UpgradeableProperty { get => upgradeableProperty; set { if (upgradeableProperty == value) return; upgradeableProperty = value; OnPropertyChanged(nameof(UpgradeableProperty)); } }

        [FieldOrder(500), FieldConverter(typeof(EnumScopeValueArrayConverter<CharacterUpgradableProperty>))]
        private EnumArray<CharacterUpgradableProperty, ScopeValue> growProperty;
        [FieldOrder(500)]
        [FieldConverter(typeof(EnumScopeValueArrayConverter<CharacterUpgradableProperty>))]
        [DisplayName("人物成長屬性")]
        public EnumArray<CharacterUpgradableProperty, ScopeValue> GrowProperty { get => growProperty; set { if (growProperty == value) return; growProperty = value; OnPropertyChanged(nameof(GrowProperty)); } }
        /// <summary>
        /// GrowthFactor defaults to 1.0. Its setter compares with ==, so assigning NaN always
        /// counts as a change because NaN never equals itself.
        /// </summary>
        [FieldOrder(550)]
        private float growthFactor = 1.0f;
        [FieldOrder(550)]
        [DisplayName("人物成長因子")]
        public float GrowthFactor { get => growthFactor; set { if (growthFactor == value) return; growthFactor = value; OnPropertyChanged(nameof(GrowthFactor)); } }

        /// <summary>
        /// For List&lt;T&gt;, == compares references. Assigning a new list with the same items
        /// therefore notifies, while Add or Remove on the current list raises nothing.
        /// </summary>
        [FieldOrder(600), FieldConverter(typeof(StringListConverter))]
        private List<string> talents = null;
        [FieldOrder(600)]
        [FieldConverter(typeof(StringListConverter))]
        [DisplayName("人物天賦列表")]
        public List<string> Talents { get => talents; set { if (talents == value) return; talents = value; OnPropertyChanged(nameof(Talents)); } }

        /// <summary>
        /// The whole skill list occupies this single column, converted by
        /// CharacterSkillListConverter; Mantras below work the same way with
        /// CharacterMantraListConverter.
        /// </summary>
        [FieldOrder(700), FieldConverter(typeof(CharacterSkillListConverter))]
        private List<CharacterSkill> skills = null;
        [FieldOrder(700)]
        [FieldConverter(typeof(CharacterSkillListConverter))]
        [DisplayName("已學招式列表")]
        public List<CharacterSkill> Skills { get => skills; set { if (skills == value) return; skills = value; OnPropertyChanged(nameof(Skills)); } }

        /// <summary>
        /// Talents, Skills and Mantras all start null, so code reading a new instance must handle a
        /// missing list.
        /// </summary>
        [FieldOrder(710), FieldConverter(typeof(CharacterMantraListConverter))]
        private List<CharacterMantra> mantras = null;
        [FieldOrder(710)]
        [FieldConverter(typeof(CharacterMantraListConverter))]
        [DisplayName("已學心法列表")]
        public List<CharacterMantra> Mantras { get => mantras; set { if (mantras == value) return; mantras = value; OnPropertyChanged(nameof(Mantras)); } }

        /// <summary>
        /// The ordinal comparison treats null and the empty string as different, so switching
        /// between them notifies.
        /// </summary>
        [FieldOrder(720)]
        private string special = null;
        [FieldOrder(720)]
        [DisplayName("特殊技能")]
        public string Special { get => special; set { if (string.Equals(special, value, StringComparison.Ordinal)) return; special = value; OnPropertyChanged(nameof(Special)); } }
        #endregion
    }
}
