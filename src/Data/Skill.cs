/*
 * Defines the record for one combat skill as a spreadsheet row, with columns for the skill's name,
 * requirements, targeting, cost, cooldown, buffs, effect, displacement, summon and rewards. Each
 * column is a property over a private backing field. Its setter skips equal values and otherwise
 * stores the value and raises OnPropertyChanged with the property's name. The Icon sprite is the
 * one value not read from a column: OnAfterItemParse fills it once the row's fields are set, by
 * loading the sprite named in IconName through the resource provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using UnityEngine;
using Fenratro.Flow;
using FileHelpers;
using Fenratro.Data;
using Fenratro.Utility;
using Fenratro.Resource;
using Fenratro.Data.Converter;

namespace Fenratro.Data
{
	/// <summary>
	/// Besides the columns, Skill implements OnAfterItemParse, so a loaded skill also carries a
	/// resolved Icon.
	/// </summary>
	public class Skill : Item, IAfterItemParse
	{
		/// <summary>
		/// Every backing field is hidden from the debugger, so the debugger shows only the public
		/// properties, which return the same values.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(10)]
		private string name;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(20)]
		private string description;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(30)]
		private string remark = string.Empty;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(40)]
		private int rank;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(50)]
		private CharacterUpgradablePropertyTable requireAttribute = CharacterUpgradablePropertyTable.Str;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(55)]
		private int requireValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(60)]
		private string iconName;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldHidden]
		private Sprite icon;

		/// <summary>
		/// Damage keeps the formula text from the sheet and is tagged LinkTo("DamageFormula"),
		/// naming the hidden GameFormula field below that holds the formula object for this text.
		/// </summary>
		[LinkTo("DamageFormula")]
        [DisplayName("傷害公式")]
        [FieldOrder(140)]
		public string Damage;

        /// <summary>
        /// FieldHidden keeps DamageFormula out of the sheet's columns.
        /// </summary>
        [FieldHidden]
        public GameFormula DamageFormula;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(70), FieldConverter(typeof(EnumConverter<PropsCategory>))]
		private PropsCategory type;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(80), FieldConverter(typeof(EnumConverter<DamageType>))]
		private DamageType damageType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(90), FieldConverter(typeof(EnumConverter<TargetType>))]
		private TargetType targetType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(100), FieldConverter(typeof(EnumConverter<TargetArea>))]
		private TargetArea targetRange;
		/// <summary>
		/// The range defaults to a minimum of 0 and a maximum of 1 when a row leaves these columns
		/// unset.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(110)]
		private int maxRange = 1;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(120)]
		private int minRange;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(130)]
		private int aoe;
		/// <summary>
		/// The default is Multiplication. The column's label lists 0 for addition and 1 for
		/// multiplication.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(145), FieldConverter(typeof(EnumConverter<Algorithm>))]
		private Algorithm algorithm = global::Fenratro.Data.Algorithm.Multiplication;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(150)]
		private int requestAP;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(160)]
		private int maxCD;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(170), FieldConverter(typeof(StringListConverter))]
		private List<string> targetBuffList;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(180), FieldConverter(typeof(StringListConverter))]
		private List<string> selfBuffList;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(190)]
		private string effect;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(200)]
		private int pushDistance = 0;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(210)]
		private string summonid = string.Empty;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(230), FieldConverter(typeof(BaseFlowGraphConverter))]
		private BaseFlowGraph rewards;

		[DisplayName("名稱")]
		[FieldOrder(10)]
		public string Name
		{
			get { return name; }
			// All setters follow the same pattern: the equality check returns early, so listeners
			// are notified only when a value really changes.
			set
			{
				if (string.Equals(name, value))
					return;
				name = value;
				OnPropertyChanged("Name");
			}
		}

		[DisplayName("描述")]
		[FieldOrder(20)]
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

		[DisplayName("備註")]
		[FieldOrder(30)]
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

		[DisplayName("武學階級")]
		[FieldOrder(40)]
		public int Rank
		{
			get { return rank; }
			set
			{
				if (rank == value)
					return;
				rank = value;
				OnPropertyChanged("Rank");
			}
		}

		[DisplayName("基本功需求四維")]
		[FieldOrder(50)]
		public CharacterUpgradablePropertyTable RequireAttribute
		{
			get { return requireAttribute; }
			set
			{
				if (requireAttribute == value)
					return;
				requireAttribute = value;
				OnPropertyChanged("RequireAttribute");
			}
		}

		[DisplayName("基本功需求值")]
		[FieldOrder(55)]
		public int RequireValue
		{
			get { return requireValue; }
			set
			{
				if (requireValue == value)
					return;
				requireValue = value;
				OnPropertyChanged("RequireValue");
			}
		}

		[DisplayName("Icon 名稱")]
		[FieldOrder(60)]
		public string IconName
		{
			get { return iconName; }
			set
			{
				if (string.Equals(iconName, value))
					return;
				iconName = value;
				OnPropertyChanged("IconName");
			}
		}

		/// <summary>
		/// Icon is Filter and FieldHidden, and its setter is private, so only OnAfterItemParse
		/// assigns it. ReferenceEquals treats two different sprite objects as a change even if they
		/// show the same image.
		/// </summary>
		[Filter]
		[FieldHidden]
		public Sprite Icon
		{
			get { return icon; }
			private set
			{
				if (ReferenceEquals(icon, value))
					return;
				icon = value;
				OnPropertyChanged("Icon");
			}
		}

		[DisplayName("武器類型")]
		[FieldOrder(70)]
		[FieldConverter(typeof(EnumConverter<PropsCategory>))]
		public PropsCategory Type
		{
			get { return type; }
			set
			{
				if (type == value)
					return;
				type = value;
				OnPropertyChanged("Type");
			}
		}

		[DisplayName("傷害類型")]
		[FieldOrder(80)]
		[FieldConverter(typeof(EnumConverter<DamageType>))]
		public DamageType DamageType
		{
			get { return damageType; }
			set
			{
				if (damageType == value)
					return;
				damageType = value;
				OnPropertyChanged("DamageType");
			}
		}

		[DisplayName("目標種類")]
		[FieldOrder(90)]
		[FieldConverter(typeof(EnumConverter<TargetType>))]
		public TargetType TargetType
		{
			get { return targetType; }
			set
			{
				if (targetType == value)
					return;
				targetType = value;
				OnPropertyChanged("TargetType");
			}
		}

		[DisplayName("目標區域")]
		[FieldOrder(100)]
		[FieldConverter(typeof(EnumConverter<TargetArea>))]
		public TargetArea TargetArea
		{
			get { return targetRange; }
			set
			{
				if (targetRange == value)
					return;
				targetRange = value;
				OnPropertyChanged("TargetArea");
			}
		}

		[DisplayName("最大距離")]
		[FieldOrder(110)]
		public int MaxRange
		{
			get { return maxRange; }
			set
			{
				if (maxRange == value)
					return;
				maxRange = value;
				OnPropertyChanged("MaxRange");
			}
		}

		[DisplayName("最小距離")]
		[FieldOrder(120)]
		public int MinRange
		{
			get { return minRange; }
			set
			{
				if (minRange == value)
					return;
				minRange = value;
				OnPropertyChanged("MinRange");
			}
		}

		[DisplayName("濺射範圍")]
		[FieldOrder(130)]
		public int AOE
		{
			get { return aoe; }
			set
			{
				if (aoe == value)
					return;
				aoe = value;
				OnPropertyChanged("AOE");
			}
		}

		[DisplayName("係數算法(0 : 加法  1 : 乘法)")]
		[FieldOrder(145)]
		[FieldConverter(typeof(EnumConverter<Algorithm>))]
		public Algorithm Algorithm
		{
			get { return algorithm; }
			set
			{
				if (algorithm == value)
					return;
				algorithm = value;
				OnPropertyChanged("Algorithm");
			}
		}

		[DisplayName("需求內力")]
		[FieldOrder(150)]
		public int RequestAP
		{
			get { return requestAP; }
			set
			{
				if (requestAP == value)
					return;
				requestAP = value;
				OnPropertyChanged("RequestAP");
			}
		}

		[DisplayName("冷卻時間")]
		[FieldOrder(160)]
		public int MaxCD
		{
			get { return maxCD; }
			set
			{
				if (maxCD == value)
					return;
				maxCD = value;
				OnPropertyChanged("MaxCD");
			}
		}

		/// <summary>
		/// The list is built from one cell by StringListConverter.
		/// </summary>
		[DisplayName("附加狀態(目標受擊後)")]
		[FieldOrder(170)]
		[FieldConverter(typeof(StringListConverter))]
		public List<string> TargetBuffList
		{
			get { return targetBuffList; }
			set
			{
				// This compares list references, not contents, so assigning a new list with the
				// same entries still raises a notification.
				if (targetBuffList == value)
					return;
				targetBuffList = value;
				OnPropertyChanged("TargetBuffList");
			}
		}

		[DisplayName("附加狀態(自己施放前)")]
		[FieldOrder(180)]
		[FieldConverter(typeof(StringListConverter))]
		public List<string> SelfBuffList
		{
			get { return selfBuffList; }
			set
			{
				if (selfBuffList == value)
					return;
				selfBuffList = value;
				OnPropertyChanged("SelfBuffList");
			}
		}

		[DisplayName("技能特效編號")]
		[FieldOrder(190)]
		public string Effect
		{
			get { return effect; }
			set
			{
				if (string.Equals(effect, value))
					return;
				effect = value;
				OnPropertyChanged("Effect");
			}
		}

		/// <summary>
		/// As the column label states, 0 means no displacement, -1 means a grab, and a value above
		/// 0 is the distance moved.
		/// </summary>
		[DisplayName("位移距離(0:沒位移; -1:抓取; 大於0:距離)")]
		[FieldOrder(200)]
		public int PushDistance
		{
			get { return pushDistance; }
			set
			{
				if (pushDistance == value)
					return;
				pushDistance = value;
				OnPropertyChanged("PushDistance");
			}
		}

		[DisplayName("招喚物的id")]
		[FieldOrder(210)]
		public string Summonid
		{
			// Summonid starts as an empty string rather than null, so a row without a summon still
			// compares cleanly in the setter.
			get { return summonid; }
			set
			{
				if (string.Equals(summonid, value))
					return;
				summonid = value;
				OnPropertyChanged("Summonid");
			}
		}

		/// <summary>
		/// Rewards is a BaseFlowGraph read from the cell by BaseFlowGraphConverter, not plain data.
		/// </summary>
		[DisplayName("可獲得的獎勵")]
		[FieldOrder(230)]
		[FieldConverter(typeof(BaseFlowGraphConverter))]
		public BaseFlowGraph Rewards
		{
			get { return rewards; }
			set
			{
				if (rewards == value)
					return;
				rewards = value;
				OnPropertyChanged("Rewards");
			}
		}

		/// <summary>
		/// Nothing is loaded when IconName is null or empty, and Icon then stays null. The data
		/// provider parameter is not read here.
		/// </summary>
		public void OnAfterItemParse(IResourceProvider res, IDataProvider data)
		{
			if (!IconName.IsNullOrEmpty())
			{
				// GameConfig.IconPath is a format string, and IconName fills its {0} slot to form
				// the resource path.
				Icon = res.Load<Sprite>(string.Format(GameConfig.IconPath, IconName));
				// 圖標載不到 using default
				if (Icon == null)
				{
					// If the named sprite cannot be loaded, a fixed fallback icon name in the same
					// path format is tried, so a misspelled icon does not leave the skill blank.
					// If the fallback also fails, Icon stays null.
					Icon = res.Load<Sprite>(string.Format(GameConfig.IconPath, "si010001"));
				}
			}
		}
	}
}
