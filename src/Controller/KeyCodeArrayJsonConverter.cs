/*
 * Reads and writes a KeyCode array as a JSON array of enum names, parsed without checking that the
 * names are defined.
 */
namespace Fenratro.Controller {
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using UnityEngine;
    using EnumsNET.Unsafe;

    public class KeyCodeArrayJsonConverter : JsonConverter {
        public override bool CanConvert(Type objectType) {
            return typeof(KeyCode[]) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {

            List<KeyCode> list = new List<KeyCode>();
            while (reader.Read()) {
                // Reading stops at the first token whose value does not parse as a KeyCode name.
                // In a well-formed array that is the closing bracket, whose value is null.
                bool valid = UnsafeEnums.TryParse<KeyCode>(reader.Value as string, out KeyCode key);
                if (valid)
                    list.Add(key);
                else
                    break;
            }
            return list.ToArray();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            KeyCode[] keys = value as KeyCode[];
            writer.WriteStartArray();
            for (int i = 0; i < keys.Length; i++) {
                // Each key is written by name rather than by number.
                writer.WriteValue(keys[i].ToString());
            }
            writer.WriteEndArray();
            writer.Flush();
        }
    }
}
