/*
 * A Json.NET converter for a polymorphic base type that tags each object with a "Type" property.
 * WriteJson stores the type as its integer key from typeMapping when one exists, otherwise as its
 * short or full name, and wraps collections as {"Items": [...]}. ReadJson resolves that tag back
 * to a concrete type and deserializes into it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace Fenratro.Data.Converter
{

    /// <summary>
    /// 可以將 待序列化物件型別 將其轉成 Json 的可序列化形式
    /// </summary>
    public class ObjectJsonConverter : JsonConverter
    {
        private const string TypeIdentifierKeyword = "Type";
        private const string ItemsPropertyKeyword = "Items";

        /// <summary>
        /// When false, names are written short and read back by prefixing assemblyType's namespace,
        /// so only types in that namespace resolve by name.
        /// </summary>
        public bool UseFullName { get; set; }

        private Dictionary<int, Type> typeMapping;

        private Type baseType;

        /// <summary>
        /// Supplies both the assembly searched for named types and the namespace prefixed to short
        /// names.
        /// </summary>
        private Type assemblyType;

        private Assembly assembly;

        public ObjectJsonConverter(Type baseType, Dictionary<int, Type> typeMapping = null) : this(baseType, baseType, typeMapping)
        {
        }

        public ObjectJsonConverter(Type baseType, Type assemblyType, Dictionary<int, Type> typeMapping = null)
        {
            this.baseType = baseType;
            this.assemblyType = assemblyType;
            // typeMapping is never null afterwards, so lookups need no null check.
            this.typeMapping = typeMapping ?? new Dictionary<int, Type>();
            assembly = assemblyType.Assembly;
        }

        public override bool CanConvert(Type objectType)
        {
            // Applies to baseType and every type derived from it.
            return baseType.IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            JObject jObject = JObject.Load(reader);
            // An object without a Type property, or with a type that cannot be resolved, reads as
            // null.
            if (jObject.TryGetValue(TypeIdentifierKeyword, out JToken typeToken))
            {
                Type objType = null;
                if (typeToken.Type == JTokenType.String)
                {
                    string typeName = typeToken.Value<string>();
                    // With UseFullName off, a name Foo with assemblyType in namespace A.B is
                    // looked up as A.B.Foo.
                    objType = assembly.GetType(UseFullName ? typeName : assemblyType.Namespace + "." + typeName);
                }
                else if (typeToken.Type == JTokenType.Integer)
                {
                    int typeIndex = typeToken.Value<int>();
                    if (typeMapping.ContainsKey(typeIndex))
                    {
                        objType = typeMapping[typeIndex];
                    }
                }

                if (objType != null)
                {
                    // Collection types read their content from the Items property that WriteJson
                    // writes.
                    if (typeof(IEnumerable).IsAssignableFrom(objType))
                    {
                        var items = jObject.GetValue(ItemsPropertyKeyword);
                        return items.ToObject(objType);
                    }
                    else
                    {
                        return jObject.ToObject(objType);
                    }
                }
            }
            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            JObject jObject;
            if (value is IEnumerable enumerable)
            {
                JArray jArray = JArray.FromObject(enumerable);
                jObject = new JObject();
                jObject.Add(ItemsPropertyKeyword, jArray);
            }
            else
            {
                jObject = JObject.FromObject(value);
            }

            Type type = value.GetType();
            // A mapped type is written as its integer key. For example, a mapping {3: T} writes
            // "Type": 3 for an instance of T.
            if (typeMapping != null && typeMapping.ContainsValue(type))
            {
                var kv = typeMapping.FirstOrDefault(x => x.Value == type);
                jObject.Add(TypeIdentifierKeyword, kv.Key);
            }
            else
            {
                jObject.Add(TypeIdentifierKeyword, UseFullName ? type.FullName : type.Name);
            }

            jObject.WriteTo(writer);
        }
    }
}
