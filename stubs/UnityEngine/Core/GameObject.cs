// Stands in for UnityEngine.GameObject: a named node of the scene holding its Transform and components, activation, tags and lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool template;
		internal bool dontDestroyOnLoad;
		internal bool activeFlag = true;
		string _tag = "Untagged";

		public GameObject() : this("New Game Object", false) { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (var t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool template)
		{
			this.name = name;
			this.template = template;
			var tr = new Transform();
			tr.attachedGo = this;
			components.Add(tr);
			transform = tr;
			if (!template)
				EngineLoop.Register(this);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject => this;
		/// <summary>
		/// Any integer is accepted here as the layer, while Unity allows only 0 to 31 and reports
		/// an error for anything outside that range.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored as the tag in this stub, and null becomes "Untagged"; Unity instead
		/// throws when the tag is not defined in its tag manager.
		/// </summary>
		public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
		public bool activeSelf => activeFlag;
		public bool activeInHierarchy => activeFlag && (transform.parentTr == null || transform.parentTr.attachedGo.activeInHierarchy);

		public bool CompareTag(string tag) => _tag == tag;

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			bool was = activeInHierarchy;
			activeFlag = value;
			if (!template && was != activeInHierarchy)
				EngineLoop.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null)
						AddComponent(t);
			if (typeof(Transform).IsAssignableFrom(componentType))
				return componentType.IsInstanceOfType(transform) ? transform : ReplaceTransform(componentType);
			var c = (Component)Activator.CreateInstance(componentType, true);
			Cloner.FillSerialized(c);
			c.attachedGo = this;
			components.Add(c);
			if (!template)
				EngineLoop.ComponentAdded(c);
			return c;
		}

		internal Transform ReplaceTransform(Type type)
		{
			var old = transform;
			var tr = (Transform)Activator.CreateInstance(type, true);
			tr.attachedGo = this;
			tr.CopyFrom(old);
			components[0] = tr;
			transform = tr;
			old.destroyed = true;
			return tr;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T t) return t;
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (var c in components)
				if (c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			GetComponents(list);
			return list.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (var c in components)
				if (c is T t) results.Add(t);
		}

		public Component[] GetComponents(Type type) => components.FindAll(type.IsInstanceOfType).ToArray();

		IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var child in transform.children.ToArray())
				foreach (var g in child.attachedGo.Descendants(includeInactive))
					yield return g;
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (var g in Descendants(includeInactive))
				foreach (var c in g.components)
					if (c is T t) return t;
			return default;
		}

		public Component GetComponentInChildren(Type type)
		{
			foreach (var g in Descendants(false))
				if (g.GetComponent(type) is Component c) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			GetComponentsInChildren(includeInactive, list);
			return list.ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			foreach (var g in Descendants(includeInactive))
				foreach (var c in g.components)
					if (c is T t) results.Add(t);
		}

		public T GetComponentInParent<T>()
		{
			for (var tr = transform; tr != null; tr = tr.parentTr)
				if (tr.attachedGo.activeInHierarchy && tr.attachedGo.GetComponent<T>() is T t && t != null) return t;
			return default;
		}

		public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var list = new List<T>();
			for (var tr = transform; tr != null; tr = tr.parentTr)
				if (includeInactive || tr.attachedGo.activeInHierarchy)
					foreach (var c in tr.attachedGo.components)
						if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public static GameObject Find(string name)
		{
			int slash = name.IndexOf('/');
			foreach (var g in EngineLoop.LiveObjects())
			{
				if (!g.activeInHierarchy) continue;
				if (slash < 0 ? g.name == name : g.transform.parentTr == null && g.name == name.Substring(0, slash)
					&& g.transform.Find(name.Substring(slash + 1)) is Transform found && found.attachedGo.activeInHierarchy)
					return slash < 0 ? g : g.transform.Find(name.Substring(slash + 1)).attachedGo;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			foreach (var g in EngineLoop.LiveObjects())
				if (g.activeInHierarchy && g._tag == tag) return g;
			return null;
		}

		/// <summary>
		/// Only an empty object named after the primitive is made here, while Unity also adds a
		/// mesh, a renderer and a collider for the shape.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());
	}
}
