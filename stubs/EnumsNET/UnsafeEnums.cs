// Stand-in for Enums.NET's EnumsNET.Unsafe.UnsafeEnums (gone in 4.0.1): hands each call on to EnumsNET.Enums' *Unsafe methods.
namespace EnumsNET.Unsafe
{
	public static class UnsafeEnums
	{
		public static bool TryParse<TEnum>(string value, out TEnum result) where TEnum : struct => Enums.TryParseUnsafe(value, out result);

		public static int ToInt32<TEnum>(TEnum value) where TEnum : struct => Enums.ToInt32Unsafe(value);

		public static TEnum ToObject<TEnum>(object value) where TEnum : struct => Enums.ToObjectUnsafe<TEnum>(value);
	}
}
