/*
 * Reads an Artemis Entity from a JSON array by populating an Entity instance that the serializer
 * already holds, rather than constructing a new one.
 */
using Artemis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Fenratro.Data.Converter
{
    [SerializableAttribute]
    public class EntityConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(Entity);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            Entity entity = existingValue as Entity;
            var jarray = JArray.Load(reader);
            // The array is always consumed from the reader. With no existing Entity to fill, it is
            // discarded and null is returned.
            if (entity != null)
                serializer.Populate(jarray.CreateReader(), entity);
            return entity;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Entity entity = value as Entity;
        }
    }
}
