/*
 * Reads the enum field named enumName through reflection and returns the Name of its first
 * DisplayNameAttribute, or the field name when it has none.
 */
using System;

namespace Fenratro.Utility
{
	/// <summary>
	/// 列舉類別的顯示名稱輔助類別 , 解決Enum只能命名同英文單詞的問題
	/// example :
	/// State.Open --> Open
	/// State.Open By EnumDisplayName --> 開啟
	/// </summary>
	public static class EnumDisplayName
	{
		public static string GetEnumDisplayName(Type enumType, string enumName)
		{
			System.Reflection.FieldInfo field = enumType.GetField(enumName);
			// An unknown name returns the literal "NULL Field" instead of throwing.
			if (field == null) return "NULL Field";
			object[] arrayAttr = field.GetCustomAttributes(typeof(DisplayNameAttribute), false);
			if(arrayAttr == null || arrayAttr.Length ==0)
			{
				return field.Name;
			}
			else
			{
				DisplayNameAttribute displayAttr = arrayAttr[0] as DisplayNameAttribute;
				return displayAttr.Name;
			}
		}
	}
}
