/*
 * Describes one training command loaded from a data-table row: its name, function, UI to open,
 * fatigue added, flow-graph conditions for showing, opening and a bonus, display texts, and a list
 * of rewards. After parsing, OnAfterItemParse loads the button icon sprite, and setting Icon
 * raises a change notification. Each reward is a NurturanceReward subclass built by the static Get
 * factory from a type code, a property index and a value. Each reward can write itself back as a
 * "(type,prop,value)" tuple with ToText.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using FileHelpers;

using UnityEngine;

using Fenratro.Data.Converter;
using Fenratro.Resource;
using Fenratro.Utility;
using Fenratro.Flow;

namespace Fenratro.Data
{
    /// <summary>
    /// 修業指令表
    /// </summary>
    public class Nurturance : Item, IAfterItemParse
    {
        /// <summary>
        /// 修業名稱
        /// </summary>
        [FieldOrder(10)]
        [DisplayName("指令名稱")]
        public string Name;
        /// <summary>
        /// 修業描述
        /// </summary>
        [DisplayName("備註")]
        [FieldOrder(20)]
        public string Description;
        /// <summary>
        /// 修業功能
        /// </summary>
        [FieldOrder(30)]
        [FieldConverter(typeof(Converter.EnumConverter<NurturanceFunction>))]
        [DisplayName("指令功能")]
        public NurturanceFunction Fuction;
        /// <summary>
        /// 開啟的介面
        /// </summary>
        [DisplayName("開啟的介面")]
        [FieldConverter(typeof(Converter.EnumConverter<OpenUIType>))]
        [FieldOrder(31)]
        public OpenUIType UIType;
        /// <summary>
        /// 增加的疲憊值
        /// </summary>
        [DisplayName("增加的疲憊值")]
        [FieldOrder(35)]
        public int Emotion;
        /// <summary>
        /// 顯示的條件
        /// </summary>
        [DisplayName("顯示條件")]
        [FieldConverter(typeof(Converter.BaseFlowGraphConverter))]
        [FieldOrder(40)]
        public BaseFlowGraph ShowCondition;
        /// <summary>
        /// 開啟的條件
        /// </summary>
        [FieldOrder(50)]
        [DisplayName("開放條件")]
        [FieldConverter(typeof(Converter.BaseFlowGraphConverter))]
        public BaseFlowGraph OpenCondition;

        /// <summary>
        /// 加成條件 
        /// </summary>
        [FieldOrder(55)]
        [DisplayName("加成條件")]
        [FieldConverter(typeof(Converter.BaseFlowGraphConverter))]
        public BaseFlowGraph AdditionCondition;
        /// <summary>
        /// 加成數值
        /// </summary>
        [FieldOrder(57)]
        [DisplayName("加成數值")]
        public float AdditionValue;
        /// <summary>
        /// 加成 Tip
        /// </summary>
        [DisplayName("加成Tip")]
        [FieldOrder(58)]
        public string AdditionTip;

        /// <summary>
        /// 背景編號
        /// </summary>
        [DisplayName("背景編號")]
        [FieldOrder(60)]
        public string BackGround;

        /// <summary>
        /// 按鈕Icon編號
        /// </summary>
        [FieldOrder(70)]
        [DisplayName("按鈕Icon編號")]
        public string IconName;

        /// <summary>
        /// Backing field for Icon. It stays null until OnAfterItemParse loads a sprite, and it is
        /// never filled from the table because Icon is marked FieldHidden.
        /// </summary>
        [FieldHidden]
        private Sprite icon;
        /// <summary>
        /// 按鈕Icon
        /// </summary>
        [FieldHidden]
        [Flow.Filter]
        public Sprite Icon
        {
            get => icon;
            set
            {
                // Reassigning the same sprite instance returns early, so listeners only hear about
                // real changes.
                if (ReferenceEquals(icon, value))
                    return;
                icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        /// <summary>
        /// Movie編號 (基礎編號)
        /// </summary>
        [DisplayName("Movie編號(基礎編號)")]
        [FieldOrder(80)]
        public string MovieNumber;

        /// <summary>
        /// 未開放的 Tip
        /// </summary>
        [FieldOrder(90)]
        [DisplayName("未開放的Tip")]
        public string NotOpenTip;

        /// <summary>
        /// 其他提升的 Tip
        /// </summary>
        [DisplayName("其他提升的Tip")]
        [FieldOrder(95)]
        public string OtherTip;

        /// <summary>
        /// 設施功能Tip
        /// </summary>
        [FieldOrder(97)]
        [DisplayName("設施功能Tip")]
        public string FacilityTip;
		
        /// <summary>
        /// 修業獎勵列表
        /// </summary>
        [DisplayName("獎勵")]
        [FieldOrder(100)]
        [FieldConverter(typeof(Converter.NurturanceRewardConverter))]
        public List<NurturanceReward> Rewards = new List<NurturanceReward>();

        /// <summary>
        /// Called once a row has been parsed. It picks the sprite path template by command function
        /// and loads the sprite through the resource provider. The data provider argument is not
        /// used here.
        /// </summary>
        public void OnAfterItemParse(IResourceProvider res, IDataProvider data)
        {
            // A null or empty IconName skips loading entirely, so Icon keeps its previous value,
            // which is null for a freshly parsed row.
            if (!IconName.IsNullOrEmpty())
            {
                // Commands with the Firend function show a character head portrait, so their
                // IconName is formatted into the portrait path. Every other function uses the
                // general icon path.
                if (Fuction == NurturanceFunction.Firend)
                {
                    Icon = res.Load<Sprite>(string.Format(GameConfig.HeadProtraitPath, IconName));
                }
                else
                {
                    Icon = res.Load<Sprite>(string.Format(GameConfig.IconPath, IconName));
                }
            }
        }
    }

    /// <summary>
    /// 修業獎勵
    /// </summary>
    public abstract class NurturanceReward
    {
        /// <summary>
        /// 獎勵類型
        /// </summary>
        public NurturanceRewardType Type;
        /// <summary>
        /// 獎勵數值
        /// </summary>
        public int Value;

        /// <summary>
        /// The base version returns an empty string. Each subclass overrides it with a three-part
        /// "(type,prop,value)" tuple made of integer codes.
        /// </summary>
        public virtual string ToText()
        {
            return "";
        }

        /// <summary>
        /// Maps a reward type code to its subclass. Any type not listed returns null, so callers
        /// building a reward list must expect null entries. For example, Get(Money, 7, 500) ignores
        /// the 7 and yields a reward whose ToText is "(typeCode,0,500)".
        /// </summary>
        public static NurturanceReward Get(NurturanceRewardType type, int prop, int value)
        {
            switch (type)
            {
                case NurturanceRewardType.UpgradableProperty:
                    return new NurturanceRewardUpgradableProperty(prop, value);
                case NurturanceRewardType.CharacterProperty:
                    return new NurturanceRewardCharacterProperty(prop, value);
                case NurturanceRewardType.Money:
                    return new NurturanceRewardMoney(prop, value);
                default:
                    return null;
            }
        }
    }

    public class NurturanceRewardUpgradableProperty : NurturanceReward
    {
        /// <summary>
        /// 角色可提升屬性
        /// </summary>
        public CharacterUpgradableProperty Prop;

        public NurturanceRewardUpgradableProperty(int prop, int value)
        {
            Type = NurturanceRewardType.UpgradableProperty;
            // The int is cast straight to the enum with no range check, so an index outside the
            // defined members is still stored.
            Prop = (CharacterUpgradableProperty)prop;
            Value = value;
        }

        public override string ToText()
        {
            // With Type code 1, Prop 3 and Value 20, this yields "(1,3,20)".
            return $"({(int)Type},{(int)Prop},{Value})";
        }
    }

    public class NurturanceRewardCharacterProperty : NurturanceReward
    {
        /// <summary>
        /// 角色屬性
        /// </summary>
        public CharacterProperty Prop;

        public NurturanceRewardCharacterProperty(int prop, int value)
        {
            Type = NurturanceRewardType.CharacterProperty;
            // The int is cast without validation, just like the upgradable-property variant.
            Prop = (CharacterProperty)prop;
            Value = value;
        }

        public override string ToText()
        {
            return $"({(int)Type},{(int)Prop},{Value})";
        }
    }

    public class NurturanceRewardMoney : NurturanceReward
    {
        /// <summary>
        /// A money reward has no property, so the prop argument is discarded.
        /// </summary>
        public NurturanceRewardMoney(int prop, int value)
        {
            Type = NurturanceRewardType.Money;
            Value = value;
        }

        public override string ToText()
        {
            // Writes 0 in the property slot so the text keeps the same three-part shape as the
            // other rewards.
            return $"({(int)Type},{0},{Value})";
        }
    }
}
