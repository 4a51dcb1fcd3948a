// Stands in for Unity's prefab assets: builds a template GameObject tree from the plain JSON prefab format
// {"name":"X","active":true,"components":[{"type":"Full.Type.Name","enabled":true,"fields":{"field":value}}],"children":[...]}.
// A GameObject/Component field is given as a path inside the prefab ("Panel/Ok", "" = the root) or, failing that, a Resources path of another prefab;
// other asset fields (Sprite, TextAsset, ...) as a Resources path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PrefabLoader
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly JsonSerializer serializer = JsonSerializer.CreateDefault();
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Reads a prefab file into a template GameObject (never awake; Object.Instantiate makes the live copy).</summary>
		public static GameObject Load(string file) => Build(JObject.Parse(File.ReadAllText(file)));

		/// <summary>Builds a template GameObject from a prefab's JSON.</summary>
		public static GameObject Build(JObject json)
		{
			var pending = new List<(Component, JObject)>();
			var root = BuildNode(json, null, pending);
			foreach (var (component, fields) in pending)
				foreach (var p in fields.Properties())
					SetMember(component, p.Name, p.Value, root);
			return root;
		}

		static GameObject BuildNode(JObject node, Transform parent, List<(Component, JObject)> pending)
		{
			var g = new GameObject((string)node["name"] ?? "GameObject", true);
			if (parent != null)
			{
				g.transform.parentTr = parent;
				parent.children.Add(g.transform);
			}
			if (node["active"] != null) g.activeFlag = (bool)node["active"];
			if (node["tag"] != null) g.tag = (string)node["tag"];
			if (node["layer"] != null) g.layer = (int)node["layer"];
			var listed = new HashSet<Component>();
			if (node["components"] is JArray components)
				foreach (JObject c in components)
				{
					var typeName = (string)c["type"];
					var type = FindType(typeName);
					if (type == null || !typeof(Component).IsAssignableFrom(type))
					{
						Debug.LogError($"Prefab '{g.name}': unknown component type '{typeName}'");
						continue;
					}
					var comp = g.components.Find(x => x.GetType() == type && !listed.Contains(x)) ?? g.AddComponent(type);
					listed.Add(comp);
					if (c["enabled"] != null && comp is Behaviour b) b.enabledFlag = (bool)c["enabled"];
					if (c["fields"] is JObject f) pending.Add((comp, f));
				}
			if (node["children"] is JArray children)
				foreach (JObject child in children)
					BuildNode(child, g.transform, pending);
			return g;
		}

		internal static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (types.TryGetValue(name, out var type) && type != null) return type;
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				if ((type = asm.GetType(name, false)) != null) break;
			return types[name] = type ?? Type.GetType(name, false);
		}

		static void SetMember(object target, string name, JToken value, GameObject root)
		{
			FieldInfo field = null;
			PropertyInfo property = null;
			// Any field, private or not, and any writable property can be set from the prefab,
			// while Unity's serialization fills only public or [SerializeField] fields and never
			// properties.
			for (var t = target.GetType(); t != null && field == null && property == null; t = t.BaseType)
			{
				field = t.GetField(name, Members);
				if (field == null && t.GetProperty(name, Members) is PropertyInfo p && p.CanWrite) property = p;
			}
			if (field == null && property == null)
			{
				Debug.LogError($"Prefab '{root.name}': {target.GetType().FullName} has no field '{name}'");
				return;
			}
			try
			{
				var v = Convert(value, field?.FieldType ?? property.PropertyType, root);
				if (field != null) field.SetValue(target, v);
				else property.SetValue(target, v);
			}
			catch (Exception ex) when (ex is JsonException || ex is ArgumentException || ex is FormatException || ex is InvalidCastException)
			{
				Debug.LogError($"Prefab '{root.name}': can't set {target.GetType().FullName}.{name}: {ex.Message}");
			}
		}

		static object Convert(JToken token, Type type, GameObject root)
		{
			if (typeof(Object).IsAssignableFrom(type) && token.Type == JTokenType.String)
				return Reference((string)token, type, root);
			if (token is JArray array)
			{
				var elem = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
				if (elem != null && (typeof(Object).IsAssignableFrom(elem) || IsPlainClass(elem)))
				{
					var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
					foreach (var item in array)
						list.Add(Convert(item, elem, root));
					if (!type.IsArray) return list;
					var result = Array.CreateInstance(elem, list.Count);
					list.CopyTo(result, 0);
					return result;
				}
			}
			if (token is JObject members && IsPlainClass(type))
			{
				// A plain serialized class (a UnityEvent, its persistent calls, an option, a transition, ...): filled member by member,
				// so that references inside it resolve as the component's own fields do.
				var obj = Activator.CreateInstance(type, true);
				foreach (var p in members.Properties())
					SetMember(obj, p.Name, p.Value, root);
				return obj;
			}
			return token.ToObject(type, serializer);
		}

		static bool IsPlainClass(Type type) =>
			type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && !typeof(IEnumerable).IsAssignableFrom(type)
			&& !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly && type.Assembly != typeof(JToken).Assembly
			&& type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			&& !type.IsDefined(typeof(JsonConverterAttribute), true);

		static Object Reference(string path, Type type, GameObject root)
		{
			if (type != typeof(GameObject) && type != typeof(Object) && !typeof(Component).IsAssignableFrom(type))
				return Resources.Load(path, type);
			// A path that names no object inside the prefab falls back to a Resources prefab,
			// while a Unity prefab stores each reference to its exact object, so no lookup by path
			// happens there.
			var go = path.Length == 0 ? root : root.transform.Find(path)?.attachedGo;
			if (go == null) go = Resources.Load<GameObject>(path);
			if (go == null)
			{
				if (type == typeof(Object) && Resources.Load(path) is Object asset) return asset;
				Debug.LogWarning($"Prefab '{root.name}': no object at '{path}'");
				return null;
			}
			return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
		}
	}
}
