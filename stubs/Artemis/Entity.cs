// Stand-in for the Artemis ECS: an entity, a bag of components keyed by their type.
using System;
using System.Collections.Generic;
using Artemis.Interface;
using Artemis.Manager;

namespace Artemis
{
	public sealed class Entity
	{
		private readonly EntityManager manager;
		internal readonly List<IComponent> components = new List<IComponent>();

		internal Entity(EntityManager manager, long uniqueId)
		{
			this.manager = manager;
			UniqueId = uniqueId;
		}

		public long UniqueId { get; }

		internal bool IsDeleted { get; set; }

		/// <summary>Adds the component; one of the same type already held is replaced.</summary>
		public void AddComponent(IComponent component)
		{
			if (component == null) throw new ArgumentNullException(nameof(component));
			manager.AddComponent(this, component);
		}

		public void RemoveComponent(ComponentType componentType)
		{
			manager.RemoveComponent(this, componentType.Type);
		}

		/// <summary>The component of exactly type T, or null.</summary>
		public T GetComponent<T>() where T : IComponent
		{
			int i = IndexOf(typeof(T));
			return i < 0 ? default(T) : (T)components[i];
		}

		/// <summary>The first component that is a T (T itself or derived), or null.</summary>
		public T GetBaseComponent<T>()
		{
			foreach (IComponent c in components)
			{
				if (c is T t) return t;
			}
			return default(T);
		}

		/// <summary>All components that are a T, in the order they were added.</summary>
		public T[] GetComponents<T>()
		{
			var result = new List<T>();
			foreach (IComponent c in components)
			{
				if (c is T t) result.Add(t);
			}
			return result.ToArray();
		}

		internal int IndexOf(Type type)
		{
			for (int i = 0; i < components.Count; i++)
			{
				if (components[i].GetType() == type) return i;
			}
			return -1;
		}
	}
}
