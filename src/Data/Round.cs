/*
 * One round definition read from a FileHelpers table. Each column maps to a property by
 * FieldOrder, and every setter raises PropertyChanged only when the value really changes. It
 * carries the round's name, remark and weather, the two practice flags, the map and cinematic for
 * the opening event and for the forced event, and the ids of the friend and tool-man messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FileHelpers;
using Fenratro.Data.Converter;
using Fenratro.Flow;
using Fenratro.Manager;
using UnityEngine;

namespace Fenratro.Data
{

	/// <summary>
	/// 回合
	/// </summary>
	public class Round : Item
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(10)]
		private string name;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(15)]
		private string remark = string.Empty;

		/// <summary>
		/// Weather starts as Sunny and the remark as an empty string, not null, before any row is
		/// applied.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldConverter(typeof(EnumConverter<WeatherType>)), FieldOrder(20)]
		private WeatherType weatherType = WeatherType.Sunny;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(50)]
		private bool isGroupPractice;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(60)]
		private bool isInternalPractice;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(100)]
		private string beginMapId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(110)]
		private string beginCinematicId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(150)]
		private string forceMapId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(160)]
		private string forceCinematicId;

		[FieldOrder(10)]
		[DisplayName("名稱(節日名稱??)")]
		public string Name
		{
			get => name;
			set
			{
				// Ordinal comparison, so names differing only in letter case count as a change.
				if (String.Equals(name, value, StringComparison.Ordinal))
					return;
				name = value;
				OnPropertyChanged(nameof(Name));
			}
		}

		[FieldOrder(15)]
		[DisplayName("備註")]
		public string Remark
		{
			get => remark;
			set
			{
				if (String.Equals(remark, value, StringComparison.Ordinal))
					return;
				remark = value;
				OnPropertyChanged(nameof(Remark));
			}
		}

		/// <summary>
		/// The weather column is parsed through EnumConverter&lt;WeatherType&gt;.
		/// </summary>
		[FieldConverter(typeof(EnumConverter<WeatherType>))]
		[FieldOrder(20)]
		[DisplayName("天氣")]
		public WeatherType WeatherType
		{
			get => weatherType;
			set
			{
				if (weatherType == value)
					return;
				weatherType = value;
				OnPropertyChanged(nameof(WeatherType));
			}
		}

		/// <summary>
		/// Only this id string comes from the table. LinkTo names the list field that holds the
		/// matching Messaging objects.
		/// </summary>
		[FieldOrder(30)]
		[DisplayName("朋友訊息")]
		[LinkTo(nameof(FriendMessaging))]
		public string FriendMessagingId;

		/// <summary>
		/// FieldHidden makes FileHelpers skip this field, so it never comes from a column.
		/// </summary>
		[Flow.Filter]
		[FieldHidden]
		public List<Messaging> FriendMessaging;

		/// <summary>
		/// Pairs with the single Messaging field below in the same way as the friend id, but links
		/// to one object rather than a list.
		/// </summary>
		[LinkTo(nameof(ToolManMessaging))]
		[FieldOrder(40)]
		[DisplayName("工具人訊息")]
		public string ToolManMessagingId;

		[FieldHidden]
		[Flow.Filter]
		public Messaging ToolManMessaging;

		[DisplayName("是否團練")]
		[FieldOrder(50)]
		public bool IsGroupPractice
		{
			get => isGroupPractice;
			set
			{
				if (isGroupPractice == value)
					return;
				isGroupPractice = value;
				OnPropertyChanged(nameof(IsGroupPractice));
			}
		}

		[FieldOrder(60)]
		[DisplayName("是否內修")]
		public bool IsInternalPractice
		{
			get => isInternalPractice;
			set
			{
				if (isInternalPractice == value)
					return;
				isInternalPractice = value;
				OnPropertyChanged(nameof(IsInternalPractice));
			}
		}

		/// <summary>
		/// FileHelpers orders columns by these numbers rather than by declaration. The gaps between
		/// 60, 100 and 150 leave room for new columns.
		/// </summary>
		[FieldOrder(100)]
		[DisplayName("開始事件場景編號")]
		public string BeginMapId
		{
			get => beginMapId;
			set
			{
				if (String.Equals(beginMapId, value, StringComparison.Ordinal))
					return;
				beginMapId = value;
				OnPropertyChanged(nameof(BeginMapId));
			}
		}

		[DisplayName("開始事件演出編號")]
		[FieldOrder(110)]
		public string BeginCinematicId
		{
			get => beginCinematicId;
			set
			{
				if (String.Equals(beginCinematicId, value, StringComparison.Ordinal))
					return;
				beginCinematicId = value;
				OnPropertyChanged(nameof(BeginCinematicId));
			}
		}

		/// <summary>
		/// The forced-event pair mirrors the begin-event pair and uses the same ordinal change
		/// check.
		/// </summary>
		[DisplayName("強制事件場景編號")]
		[FieldOrder(150)]
		public string ForceMapId
		{
			get => forceMapId;
			set
			{
				if (String.Equals(forceMapId, value, StringComparison.Ordinal))
					return;
				forceMapId = value;
				OnPropertyChanged(nameof(ForceMapId));
			}
		}

		[DisplayName("強制事件演出編號")]
		[FieldOrder(160)]
		public string ForceCinematicId
		{
			get => forceCinematicId;
			set
			{
				if (String.Equals(forceCinematicId, value, StringComparison.Ordinal))
					return;
				forceCinematicId = value;
				OnPropertyChanged(nameof(ForceCinematicId));
			}
		}
	}
}
