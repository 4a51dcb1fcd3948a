/*
 * Stores a derived object as its own JSON fields plus an integer "Type" entry holding the index of
 * its runtime type in GetClassTypes; reading builds the type at that index. The array order
 * therefore defines saved data: reordering or inserting types changes what existing JSON reads as.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Fenratro.Utility
{
    /// <summary>
    /// JSON 類別的序列化(Write)/反序列化(Read) 轉換器
    /// </summary>
    public abstract class InheritedClassJsonConverter<T>: JsonConverter where T: class
    {
        private const string TypeIdentifierKeyword = "Type";

        /// <summary>
        /// 這個復寫函式會回傳該轉換器支持的衍生類型陣列
        /// </summary>
        /// <returns></returns>
        protected abstract Type[] GetClassTypes();

        public override bool CanConvert(Type objectType)
        {
            // 用於判斷欄位型態(objectType)是否能被轉換
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if(reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            JObject jObject = JObject.Load(reader);

            int? selectedIndex = jObject.Value<int?>(TypeIdentifierKeyword);

            if(selectedIndex == null)
            {
                throw new JsonSerializationException("Missing \"" + TypeIdentifierKeyword + "\" entry for " + objectType);
            }

            Type[] classTypes = GetClassTypes();

            return jObject.ToObject(classTypes[selectedIndex.Value]);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            JObject jObject = JObject.FromObject(value);

            Type[] classTypes = GetClassTypes();
            int typeIndex  = Array.IndexOf(classTypes, value.GetType());
            
            // A runtime type missing from the array is written with no "Type" entry.
            if(typeIndex > -1)
            {
                jObject.Add(TypeIdentifierKeyword, typeIndex);
            }

            jObject.WriteTo(writer);
        }
    }
}
