/*
 * Builds, once per enum type T when the class is first used, a read-only list of name/value pairs
 * and the smallest and largest member values as int. It uses the non-generic Enums.NET member
 * listing, so callers only need the struct and IConvertible constraints.
 */
using System;
using System.Collections.Generic;
using EnumsNET;
using EnumsNET.NonGeneric;

namespace Fenratro.Utility
{
	/// <summary>
	/// Provides cached enum data for a given type.
	/// Intended to be used where generic constraints are not available (i.e. not runtime).
	/// </summary>
	public static class EnumCacheFor<T> where T : struct, IConvertible
	{
		/// <summary>
		/// Cached name/value pairs.
		/// </summary>
		public static readonly IReadOnlyList<Member> Members;
		/// <summary>
		/// Cached minimum underlying value.
		/// </summary>
		public static readonly int MinValue;
		/// <summary>
		/// Cached maximum underlying value.
		/// </summary>
		public static readonly int MaxValue;

		static EnumCacheFor()
		{
			var members = new List<Member>();
			// Both bounds start at the opposite extremes so the first member sets them; an enum
			// with no members leaves MinValue at int.MaxValue and MaxValue at int.MinValue.
			int minValue = int.MaxValue;
			int maxValue = int.MinValue;
			foreach (EnumMember member in NonGenericEnums.GetMembers(typeof(T)))
			{
				members.Add(new Member(member.Name, (T)member.Value));
				minValue = Math.Min(minValue, member.ToInt32());
				maxValue = Math.Max(maxValue, member.ToInt32());
			}

			Members = members.AsReadOnly();
			MaxValue = maxValue;
			MinValue = minValue;
		}

		public struct Member
		{
			/// <summary>
			/// Cached name.
			/// </summary>
			public readonly string name;
			/// <summary>
			/// Cached value.
			/// </summary>
			public readonly T value;

			public Member(string name, T value)
			{
				this.name = name;
				this.value = value;
			}
		}
	}
}
