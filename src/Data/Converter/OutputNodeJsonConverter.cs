/*
 * Stores any OutputNode or subclass instance as a single JSON string produced by
 * OutputNodeConvert, and decodes such a string back into a node.
 */
using Fenratro.Flow;
using Newtonsoft.Json;
using System;


namespace Fenratro.Data.Converter
{
    public class OutputNodeJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(OutputNode).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null becomes a null node. Any other token's value is handed to
            // OutputNodeConvert as text.
            if (reader.TokenType == JsonToken.Null)
                return null;
            string text = reader.Value.ToString();
            return OutputNodeConvert.Deserialize(text);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Unlike the flow-graph converter, this writes whatever Serialize returns, with no
            // check on node type or inputs.
            string text = OutputNodeConvert.Serialize(value);
            writer.WriteValue(text);
        }
    }
}
