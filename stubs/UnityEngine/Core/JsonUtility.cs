// Stands in for UnityEngine.JsonUtility: JSON of an object's public and [SerializeField] fields (not properties), via Newtonsoft.Json.
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		sealed class FieldsOnly : DefaultContractResolver
		{
			protected override IList<JsonProperty> CreateProperties(System.Type type, MemberSerialization memberSerialization)
			{
				var list = new List<JsonProperty>();
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Cloner.IsSerialized(f))
						{
							var p = CreateProperty(f, memberSerialization);
							p.Readable = p.Writable = true;
							list.Add(p);
						}
				return list;
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

		public static string ToJson(object obj) => ToJson(obj, false);

		/// <summary>
		/// A top-level array or primitive is written out here as Newtonsoft writes it, while
		/// Unity's JsonUtility does not support either one.
		/// </summary>
		public static string ToJson(object obj, bool prettyPrint) =>
			obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
	}
}
