/*
 * A MessagePack formatter that writes an EnumArray as a map from enum member name to value and
 * reads it back. Serialize counts the entries first, because the map header with its count must
 * precede the pairs, and then writes only the non-null, non-default values. Deserialize restores
 * the named entries and fills every remaining null slot through the overridable
 * CreateDefaultValue.
 */
using MessagePack;
using MessagePack.Formatters;
using System;
using EnumsNET.NonGeneric;
using Fenratro.Utility;
namespace Fenratro.Data.Converter
{
    public class EnumArrayFormatter<TKey, TValue, TArray> : IMessagePackFormatter<TArray>
        where TKey : struct, IConvertible, IComparable, IFormattable
        where TArray : EnumArray<TKey, TValue>, new()
    {
        public virtual TArray Deserialize(byte[] bytes, int offset, IFormatterResolver formatterResolver, out int readSize)
        {
            if (MessagePackBinary.IsNil(bytes, offset))
            {
                // A nil marker takes one byte.
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var mapHeaderCount = MessagePackBinary.ReadMapHeader(bytes, offset, out readSize);
            var array = new TArray();
            var formatter = formatterResolver.GetFormatterWithVerify<TValue>();

            offset += readSize;

            for (int i = 0; i < mapHeaderCount; i++)
            {
                string key = MessagePackBinary.ReadString(bytes, offset, out readSize);
                offset += readSize;
                var val = formatter.Deserialize(bytes, offset, formatterResolver, out readSize);
                offset += readSize;

                // A key that names no member of TKey is skipped. Its value has already been read,
                // so the offset stays aligned with the next pair.
                if (NonGenericEnums.TryParse(typeof(TKey), key, out object index))
                {
                    array[(TKey)index] = val;
                }
            }

            // Slots left null, such as reference values absent from the map, get
            // CreateDefaultValue; for value types this test never matches.
            for (int i = 0; i < array.Count; ++i)
            {
                if (array[i] == null)
                {
                    array[i] = CreateDefaultValue();
                }
            }

            // readSize reports all bytes consumed from startOffset, header included.
            readSize = offset - startOffset;
            return array;
        }

        public virtual int Serialize(ref byte[] bytes, int offset, TArray value, IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return MessagePackBinary.WriteNil(ref bytes, offset);
            }

            int startOffset = offset;
            // GetCountWithValue applies the same null-or-default test as the loop below, which is
            // what the header count must agree with.
            int count = GetCountWithValue(value);

            var formatter = formatterResolver.GetFormatterWithVerify<TValue>();

            offset += MessagePackBinary.WriteMapHeader(ref bytes, offset, count);

            var members = EnumCacheFor<TKey>.Members;
            for (int i = 0; i < members.Count; ++i)
            {
                var val = value[members[i].value];
                // Default values are left out. For example, an int entry of 0 is not written and
                // reads back as default.
                if (val == null || val.Equals(default(TValue)))
                {
                    continue;
                }

                offset += MessagePackBinary.WriteString(ref bytes, offset, members[i].name);
                offset += formatter.Serialize(ref bytes, offset, val, formatterResolver);
            }
            return offset - startOffset;
        }

        /// <summary>
        /// Override this to give missing entries a non-null value on read.
        /// </summary>
        protected virtual TValue CreateDefaultValue()
        {
            return default;
        }

        private int GetCountWithValue(TArray array)
        {
            int count = 0;
            for (int i = 0; i < array.Count; ++i)
            {
                if (array[i] == null)
                {
                    continue;
                }

                var val = array[i];
                if (!val.Equals(default(TValue)))
                {
                    count++;
                }
            }

            return count;
        }
    }

    /// <summary>
    /// Shorthand for the plain EnumArray&lt;TKey, TValue&gt; array type.
    /// </summary>
    public class EnumArrayFormatter<TKey, TValue> : EnumArrayFormatter<TKey, TValue, EnumArray<TKey, TValue>>
        where TKey : struct, IConvertible, IComparable, IFormattable
    {
    }
}
