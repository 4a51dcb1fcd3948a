/*
 * Serializes a QuickGraph graph as an object holding Edges and a Property dictionary. The
 * dictionary maps the name of every public instance field or property of TGraph marked with
 * JsonProperty to its value, and vertices appear only as edge endpoints. SetValue turns a stored
 * value back into a member's type and hands it to a setter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuickGraph;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Fenratro.Utility
{
	public partial class GraphConverter<TGraph, TVertex, TEdge> : JsonConverter
		where TVertex : class, new()
		where TEdge : class, IEdge<TVertex>, new()
		where TGraph : class, IMutableVertexAndEdgeSet<TVertex, TEdge>, new()
	{
		public override bool CanConvert(Type objectType)
		{
			// Accepts TGraph and types derived from it that implement IMutableVertexAndEdgeSet<,>.
			var types = objectType.FindInterfaces((t, obj) =>
			  t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IMutableVertexAndEdgeSet<,>), null);

			return types.Length > 0 && typeof(TGraph).IsAssignableFrom(objectType);
		}

		private class GraphBundle
		{
			public IEnumerable<TEdge> Edges { get; set; }
			public Dictionary<string, object> Property { get; set; }
		}

		private void SetValue(TGraph graph, object obj, Action<TGraph, object> setFunc, Type type)
		{
			object value = obj;
			// Values read into an object dictionary arrive as JObject or JArray for nested data
			// and as plain values for primitives, so only containers need ToObject.
			if (obj is JContainer)
			{
				var jo = obj as JContainer;
				value = jo.ToObject(type);
			}
			setFunc(graph, value);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.GetProperty;
			var members = typeof(TGraph).GetMembers(flag);
			var graph = value as TGraph;
			var bundle = new GraphBundle { Edges = graph.Edges, Property = new Dictionary<string, object>() };
			foreach (var member in members)
			{
				var attrs = member.GetCustomAttributes(typeof(JsonPropertyAttribute), true);
				if (attrs == null || attrs.Length == 0) { continue; }
				object v = null;
				if (member is PropertyInfo)
				{
					v = (member as PropertyInfo).GetValue(value, null);
				}
				if (member is FieldInfo)
				{
					v = (member as FieldInfo).GetValue(value);
				}
				bundle.Property.Add(member.Name, v);
			}
			serializer.Serialize(writer, bundle);
		}
	}
}
