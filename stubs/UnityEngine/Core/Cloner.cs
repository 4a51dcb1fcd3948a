// Stands in for Unity's object cloning (Object.Instantiate): copies a GameObject tree with its components and serialized fields, remapping references into the copy.
#pragma warning disable SYSLIB0050 // IsNotSerialized and TypeAttributes.Serializable read Unity's serialization rules
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly HashSet<Type> coreTypes = new HashSet<Type>
		{
			typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject), typeof(ScriptableObject),
		};

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var src = original as GameObject ?? (original as Component)?.attachedGo;
			if (src == null)
			{
				var copy = original.CloneShallow();
				CopyFields(original, copy, original.GetType(), map);
				return copy;
			}
			var pairs = new List<(Component, Component)>();
			var root = CloneTree(src, map, pairs);
			root.name = src.name + "(Clone)";
			foreach (var (from, to) in pairs)
				CopyFields(from, to, from.GetType(), map);
			if (parent != null)
				root.transform.SetParent(parent, worldStays);
			if (position.HasValue)
			{
				root.transform.position = position.Value;
				root.transform.rotation = rotation.Value;
			}
			if (parent == null || !parent.attachedGo.template)
				EngineLoop.MakeLive(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var g = new GameObject(src.name, true) { layer = src.layer, tag = src.tag };
			g.activeFlag = src.activeFlag;
			if (src.transform.GetType() != typeof(Transform))
				g.ReplaceTransform(src.transform.GetType());
			g.transform.CopyLocal(src.transform);
			map[src] = g;
			map[src.transform] = g.transform;
			pairs.Add((src.transform, g.transform));
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.attachedGo = g;
				if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
				g.components.Add(n);
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (var child in src.transform.children)
			{
				if (child.attachedGo.destroyed) continue;
				var cg = CloneTree(child.attachedGo, map, pairs);
				cg.transform.parentTr = g.transform;
				g.transform.children.Add(cg.transform);
			}
			return g;
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (var t = type; t != null && t != typeof(object) && !coreTypes.Contains(t); t = t.BaseType)
			{
				// Every field of this assembly's types except delegates and [NonSerialized] ones
				// is copied, where Unity copies its built-in components' native state; game types
				// copy only the fields Unity serializes.
				bool stub = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) || !stub && !IsSerialized(f)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			// A null stays null here; cloning in Unity gives a null serialized field of a class,
			// list, array or string a new empty instance.
			if (v == null || v is string || v is Delegate || v is Type) return v;
			if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
			var t = v.GetType();
			if (t.IsValueType) return v;
			// There is one copy per instance, so shared references and cycles carry over; Unity
			// copies [Serializable] classes without SerializeReference by value, one copy per
			// field.
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++)
					na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var x in (IList)v)
					nl.Add(CopyValue(x, map));
				return nl;
			}
			if (t.Assembly == typeof(object).Assembly || !IsSerializedType(t)) return v;
			object n;
			try { n = Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
			map[v] = n;
			CopyFields(v, n, t, map);
			return n;
		}

		/// <summary>As Unity's serializer does, gives a new component's null serialized fields of a
		/// serializable class type (UnityEvent and the like), list or array an empty instance.</summary>
		internal static void FillSerialized(object o)
		{
			for (var t = o.GetType(); t != null && !coreTypes.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var ft = f.FieldType;
					if (f.GetValue(o) != null || !IsSerialized(f) || typeof(Object).IsAssignableFrom(ft) || ft.IsValueType) continue;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
						f.SetValue(o, Activator.CreateInstance(ft, true));
				}
		}

		/// <summary>Whether Unity would serialize (and so copy or write) this field.</summary>
		internal static bool IsSerialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializedType(f.FieldType);

		static bool IsSerializedType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializedType(t.GetElementType());
			// Only List<T> passes among generic types here; Unity also serializes fields of a
			// [Serializable] generic class type.
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializedType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.Assembly == typeof(object).Assembly) return false;
			return t.Assembly == typeof(Object).Assembly || (t.Attributes & TypeAttributes.Serializable) != 0;
		}
	}
}
