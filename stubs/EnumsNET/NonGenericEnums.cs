// Stand-in for Enums.NET's EnumsNET.NonGeneric.NonGenericEnums (gone in 4.0.1): hands each call on to EnumsNET.Enums.
using System;
using System.Collections.Generic;

namespace EnumsNET.NonGeneric
{
	public static class NonGenericEnums
	{
		public static int ToInt32(Type enumType, object value) => Enums.ToInt32(enumType, value);

		public static IReadOnlyList<EnumMember> GetMembers(Type enumType) => Enums.GetMembers(enumType);

		public static bool TryParse(Type enumType, string value, out object result) => Enums.TryParse(enumType, value, out result);

		public static object ToObject(Type enumType, object value) => Enums.ToObject(enumType, value);
	}
}
