/*
 * Shorthand JSON converter types: one fixes the array type to EnumArray<TEnum, TValue>, and the
 * other further fixes the value type to int.
 */
using Fenratro.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
namespace Fenratro.Data.Converter
{
    public class EnumIntArrayJsonConverter<TEnum> : EnumArrayJsonConverter<TEnum, int>
    where TEnum : struct, IConvertible, IComparable, IFormattable
    {
    }


    public class EnumArrayJsonConverter<TEnum, TValue>
        : EnumArrayJsonConverter<EnumArray<TEnum, TValue>, TEnum, TValue>
        where TEnum : struct, IConvertible, IComparable, IFormattable
    {
    }
}
