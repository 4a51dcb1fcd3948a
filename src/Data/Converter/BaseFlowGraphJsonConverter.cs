/*
 * Stores a flow graph in JSON as one string value that OutputNodeConvert builds from the graph's
 * Output node, and rebuilds a BaseFlowGraph around the node decoded from that string. The JSON
 * holds only the output node's serialized text, so the graph is recreated from that node alone.
 */
using Fenratro.Flow;
using Newtonsoft.Json;
using System;
using Fenratro;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Data.Converter
{
    public class BaseFlowGraphJsonConverter:JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            string text = string.Empty;

            if (value != null)
            {
                INodeGraph bf = value as INodeGraph;
                LogicalNode node;
                // A LogicalNode output is serialized only when it has at least one input node;
                // otherwise the text stays empty. Any other kind of output is always serialized.
                if ((node = bf.Output as LogicalNode) != null)
                {
                    if (node.inputListNode != null && node.inputListNode.Count > 0)
                    {
                        text = OutputNodeConvert.Serialize(bf.Output);
                    }
                }
                else
                {
                    text = OutputNodeConvert.Serialize(bf.Output);
                }
            }

            // A null graph, or a LogicalNode with no inputs, is written as an empty JSON string
            // rather than a JSON null.
            writer.WriteValue(text);
            writer.Flush();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null token has no value, so it yields a null graph.
            if (reader.Value == null)
                return null;
            string source = reader.Value.ToString();
            Debug.Log(source);
            OutputNode outputNode = OutputNodeConvert.Deserialize(source);
            return new BaseFlowGraph(outputNode);
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(BaseFlowGraph) == objectType;
        }
    }
}
