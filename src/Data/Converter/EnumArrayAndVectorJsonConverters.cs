/*
 * Json.NET converters for storing enum-indexed arrays and Unity vectors and colors. The enum-array
 * converter writes one property per enum member name and skips null or default entries, so reading
 * falls back to defaults for every absent key. The short vector converters use compact arrays of
 * three-decimal strings, the plain vector converters use x/y/z objects read strictly in order, and
 * the color converter uses an eight-digit #RRGGBBAA hex string. Each converter is registered by
 * type through CanConvert.
 */
using Fenratro.Utility;
using Newtonsoft.Json;
using System;

namespace Fenratro.Data.Converter
{
    /// <summary>
    /// TArray must be constructible so reading can start from an empty array when no existing value
    /// is supplied.
    /// </summary>
    public class EnumArrayJsonConverter<TArray, TEnum, TValue> : JsonConverter
        where TArray : EnumArray<TEnum, TValue>, new()
        where TEnum : struct, IConvertible, IComparable, IFormattable
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(TArray) == objectType;
        }

        /// <summary>
        /// Override point for the value put into entries left null after reading.
        /// </summary>
        protected virtual TValue CreateDefaultValue()
        {
            return default(TValue);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            var array = existingValue as TArray ?? new TArray();
            var minValue = EnumCacheFor<TEnum>.MinValue;
            // Stops at a null token or at the object's end; anything other than a property name is
            // passed over.
            while (reader.TokenType != JsonToken.Null && reader.Read())
            {
                if (reader.TokenType == JsonToken.EndObject)
                {
                    break;
                }

                if (reader.TokenType != JsonToken.PropertyName)
                {
                    continue;
                }

                // The value is deserialized even when the name is not a known enum member, so the
                // reader moves past it and the entry is discarded.
                var parse = EnumsNET.Unsafe.UnsafeEnums.TryParse(reader.Value as string, out TEnum key);
                reader.Read();
                var value = serializer.Deserialize<TValue>(reader);
                if (parse)
                {
                    try
                    {
                        // Failures while storing an entry are swallowed, so one bad entry does not
                        // abort the whole array.
                        array[key] = value;
                    }
                    catch
                    {
                    }
                }
            }

            // Fills every slot still null, including ones the JSON left out.
            for (int i = 0; i < array.Count; i++)
            {
                if (array[i] != null)
                    continue;
                array[i] = CreateDefaultValue();
            }

            return array;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            EnumArray<TEnum, TValue> list = value as EnumArray<TEnum, TValue>;

            var members = EnumCacheFor<TEnum>.Members;
            var minValue = EnumCacheFor<TEnum>.MinValue;
            for (int i = 0; i < members.Count; i++)
            {
                var intValue = EnumsNET.Unsafe.UnsafeEnums.ToInt32<TEnum>(members[i].value);
                var key = EnumsNET.Unsafe.UnsafeEnums.ToObject<TEnum>(members[i].value);
                var item = list[key];
                // Null and default values are left out, keeping the output short; reading restores
                // them through the default fill.
                if (item == null || item.Equals(default(TValue)))
                {
                    continue;
                }

                // Keys are the enum member names, which ReadJson parses back to members.
                writer.WritePropertyName(members[i].name);
                serializer.Serialize(writer, item);
            }
            writer.WriteEndObject();
            writer.Flush();
        }
    }

    public class ShortVector2JsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(UnityEngine.Vector2) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            UnityEngine.Vector2 result = UnityEngine.Vector2.zero;
            // Starting on the array's open token, each ReadAsDecimal moves to the next element and
            // converts the quoted number; the final Read lands on the array's close.
            result.x = (float)reader.ReadAsDecimal();
            result.y = (float)reader.ReadAsDecimal();
            reader.Read();
            return result;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            UnityEngine.Vector2 v2 = (UnityEngine.Vector2)value;
            writer.WriteStartArray();
            // Invariant culture keeps a dot as separator, so 1.5 becomes "1.500" whatever the
            // machine locale.
            string x = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000}", v2.x);
            string y = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000}", v2.y);

            writer.WriteValue(x);
            writer.WriteValue(y);
            writer.WriteEndArray();
            writer.Flush();
        }
    }

    public class ShortVector3JsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(UnityEngine.Vector3) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            UnityEngine.Vector3 result = UnityEngine.Vector3.zero;
            // Reads exactly three elements in x, y, z order, then moves onto the closing token.
            result.x = (float)reader.ReadAsDecimal();
            result.y = (float)reader.ReadAsDecimal();
            result.z = (float)reader.ReadAsDecimal();
            reader.Read();
            return result;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            UnityEngine.Vector3 v3 = (UnityEngine.Vector3)value;
            writer.WriteStartArray();
            string x = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000}", v3.x);
            string y = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000}", v3.y);
            string z = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000}", v3.z);

            writer.WriteValue(x);
            writer.WriteValue(y);
            writer.WriteValue(z);
            writer.WriteEndArray();
            writer.Flush();
        }
    }

    public class ShortColorConverter : JsonConverter
    {
        /// <summary>
        /// Turns a 0 to 255 byte into a 0 to 1 channel.
        /// </summary>
        private const float byteScale = 1 / 255f;

        public override bool CanConvert(Type objectType)
        {
            return typeof(UnityEngine.Color) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            string color = reader.Value.ToString();
            // Anything but '#' plus eight hex digits yields white.
            if (color.Length == 9 && color[0] == '#')
            {
                int value = int.Parse(color.Substring(1, 8), System.Globalization.NumberStyles.HexNumber);
                UnityEngine.Color result = UnityEngine.Color.white;

                // The lowest byte is alpha and each shift exposes the next channel up; e.g.
                // "#FF000080" gives a = 128/255, about 0.502, b = 0, g = 0, r = 1.
                result.a = (byte)value * byteScale;
                value >>= 8;
                result.b = (byte)value * byteScale;
                value >>= 8;
                result.g = (byte)value * byteScale;
                value >>= 8;
                result.r = (byte)value * byteScale;

                return result;
            }
            else
            {
                return UnityEngine.Color.white;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            UnityEngine.Color color = (UnityEngine.Color)value;

            // Packs R, G, B, A from the high byte down; a high red byte sets the sign bit, and X8
            // still prints the same 32 bits, e.g. opaque white becomes "#FFFFFFFF".
            int rgba = ((byte)(color.r * 255) << 24) +
                    ((byte)(color.g * 255) << 16) +
                    ((byte)(color.b * 255) << 8) +
                    ((byte)(color.a * 255));

            writer.WriteValue("#" + rgba.ToString("X8"));
            writer.Flush();
        }
    }

    public class Vector2JsonConverter : JsonConverter
    {
        public override bool CanRead => true;
        public override bool CanWrite => true;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(UnityEngine.Vector2);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            // Property names are not checked: the reader steps over each name token and takes the
            // values in x, y order.
            UnityEngine.Vector2 result = existingValue != null ? (UnityEngine.Vector2)existingValue : UnityEngine.Vector2.zero;
            reader.Read();
            result.x = (float)reader.ReadAsDecimal();
            reader.Read();
            result.y = (float)reader.ReadAsDecimal();
            reader.Read();
            return result;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            UnityEngine.Vector2 v2 = (UnityEngine.Vector2) value;
            writer.WriteStartObject();
            writer.WritePropertyName("x");
            writer.WriteValue(v2.x);
            writer.WritePropertyName("y");
            writer.WriteValue(v2.y);
            writer.WriteEndObject();
            writer.Flush();
        }
    }

    public class Vector3JsonConverter : JsonConverter
    {
        public override bool CanRead => true;
        public override bool CanWrite => true;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(UnityEngine.Vector3);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            UnityEngine.Vector3 result = existingValue != null ? (UnityEngine.Vector3)existingValue : UnityEngine.Vector3.zero;
            reader.Read();
            // Same positional read as the Vector2 case with a third z value; a different key order
            // would fill the wrong fields.
            result.x = (float)reader.ReadAsDecimal();
            reader.Read();
            result.y = (float)reader.ReadAsDecimal();
            reader.Read();
            result.z = (float)reader.ReadAsDecimal();
            reader.Read();
            return result;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            UnityEngine.Vector3 v3 = (UnityEngine.Vector3)value;
            // Writes the components as plain floats under x, y, z names, in the order ReadJson
            // expects.
            writer.WriteStartObject();
            writer.WritePropertyName("x");
            writer.WriteValue(v3.x);
            writer.WritePropertyName("y");
            writer.WriteValue(v3.y);
            writer.WritePropertyName("z");
            writer.WriteValue(v3.z);
            writer.WriteEndObject();
            writer.Flush();
        }
    }


}
