/*
 * Reading side of GraphConverter: rebuilds the graph from the stored edges, adding their end
 * vertices, then writes each stored Property value back into the member of the same name.
 */
using Newtonsoft.Json;
using QuickGraph;
using System;
using System.Reflection;

namespace Fenratro.Utility
{
	public partial class GraphConverter<TGraph, TVertex, TEdge>
	{
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;

			var bundle = serializer.Deserialize<GraphBundle>(reader);
			var graph = existingValue as TGraph ?? new TGraph();
			if (bundle == null)
				return graph;

			if (bundle.Edges != null)
			{
				foreach (var edge in bundle.Edges)
					graph.AddVerticesAndEdge(edge);
			}

			if (bundle.Property != null)
			{
				foreach (var pair in bundle.Property)
				{
					var field = typeof(TGraph).GetField(pair.Key, BindingFlags.Public | BindingFlags.Instance);
					if (field != null)
					{
						SetValue(graph, pair.Value, (g, v) => field.SetValue(g, Fit(v, field.FieldType)), field.FieldType);
						continue;
					}
					var property = typeof(TGraph).GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance);
					if (property != null && property.CanWrite)
						SetValue(graph, pair.Value, (g, v) => property.SetValue(g, Fit(v, property.PropertyType), null), property.PropertyType);
				}
			}
			return graph;
		}

		// Plain JSON numbers arrive as long or double; fit them to the member's type.
		private static object Fit(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			if (type.IsEnum)
				return Enum.ToObject(type, value);
			return value is IConvertible ? Convert.ChangeType(value, type) : value;
		}
	}
}
