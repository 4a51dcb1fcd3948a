/*
 * Holds a character's upgradable stats as an enum-indexed array, with one UpgradeableProperty per
 * CharacterUpgradableProperty member, serialized with a custom MessagePack array formatter. Each
 * property's level comes from the table, and Extra is a separately set bonus. Value is their sum,
 * and any change to Extra or Level raises a notification for Value as well.
 */
using System;

using Fenratro.Data.Converter;
using Fenratro.Flow;
using Fenratro.Utility;

using MessagePack;
using Newtonsoft.Json;

namespace Fenratro.Data
{
    /// <summary>
    /// 角色可提升屬性集
    /// </summary>
    [MessagePackFormatter(typeof(EnumArrayFormatter<CharacterUpgradableProperty, UpgradeableProperty, CharacterUpgradeablePropertyData>))]
    public class CharacterUpgradeablePropertyData : NotifyPropertyChangedEnumArray<CharacterUpgradableProperty, UpgradeableProperty>
    {
        /// <summary>
        /// 屬性最大等級
        /// </summary>
        private const int maxlevel = 10000;

        /// <summary>
        /// Fills every slot with a default property so no entry is ever null after construction.
        /// </summary>
        public CharacterUpgradeablePropertyData() : base()
        {
            for (int i = 0; i < Count; i++)
                this[i] = new UpgradeableProperty();
        }

        /// <summary>
        /// Each table value becomes a starting level with zero experience and a cap of 10000. A
        /// null table falls back to default properties, just like the parameterless constructor.
        /// </summary>
        public CharacterUpgradeablePropertyData(EnumArray<CharacterUpgradableProperty, int> table)
        {
            if (table == null)
            {
                for (int i = 0; i < Count; i++)
                    this[i] = new UpgradeableProperty();
                return;
            }

            for (int i = 0; i < Count; i++)
            {
                int v = table[i];
                this[i] = new UpgradeableProperty(v, 0, maxlevel);
            }
        }
    }


    /// <summary>
    /// 角色提升屬性
    /// 本身值為 等級，攻防速這些成長的基底數值
    /// 
    /// Value 為 等級數值 + Extra 唯目前計算值
    /// </summary>
    [Serializable]
    public class UpgradeableProperty : Upgradeable
    {
        private int _extra;
        /// <summary>
        /// 額外增加數值
        /// 
        /// 如武器的攻擊力加成、角色穿戴裝備時的防禦力...等，
        /// 或像六神心法內功數值的提升...等等。
        /// </summary>
        [Flow.Filter]
        [JsonIgnore]
        public int Extra
        {
            get
            {
                return _extra;
            }
            set
            {
                if (_extra != value)
                {
                    _extra = value;
                    // Value is derived from Extra, so both names are raised. Binding to Value
                    // alone would otherwise never refresh.
                    OnPropertyChanged("Value");
                    OnPropertyChanged("Extra");
                }
            }
        }

        /// <summary>
        /// 實際值 等級數值 + 加持數值 
        /// </summary>
        [Flow.Filter]
        [JsonIgnore]
        public int Value => Level + Extra;

        /// <summary>
        /// Value is derived from Level too, so a level change also raises Value.
        /// </summary>
        public override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "Level")
                base.OnPropertyChanged("Value");
        }


        public UpgradeableProperty() : base()
        {
            Extra = 0;
        }

        public UpgradeableProperty(int level, int exp, int maxlevel) : base(level, exp, maxlevel, 1, 5, 50)
        {
            Extra = 0;
        }

        /// <summary>
        /// Copies only Level, Exp and MaxLevel. The clone's Extra starts at 0, so any equipment or
        /// skill bonus must be applied again.
        /// </summary>
        public UpgradeableProperty Clone()
        {
            return new UpgradeableProperty(Level, Exp, MaxLevel);
        }

        /// <summary>
        /// Every level needs exactly 100 experience, whatever the level argument.
        /// </summary>
        public override int GetMaxExpByLevel(int level)
        {
            return 100;
        }
    }
}
