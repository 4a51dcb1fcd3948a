// Stand-in for the Artemis ECS: keeps the world's entities and tells of components added and removed.
using System;
using System.Collections.Generic;
using System.Linq;
using Artemis.Interface;

namespace Artemis.Manager
{
	public sealed class EntityManager
	{
		private readonly EntityWorld world;
		private readonly Dictionary<long, Entity> entities = new Dictionary<long, Entity>();
		private readonly HashSet<Entity> changed = new HashSet<Entity>();
		private long nextId = 1;

		internal EntityManager(EntityWorld world)
		{
			this.world = world;
		}

		/// <summary>Raised after a component is added to an entity.</summary>
		public event Action<Entity, IComponent> AddedComponentEvent;

		/// <summary>Raised after a component is removed from an entity (also when the entity is removed).</summary>
		public event Action<Entity, IComponent> RemovedComponentEvent;

		internal IEnumerable<Entity> ActiveEntities => entities.Values.ToArray();

		internal Entity Create()
		{
			var entity = new Entity(this, nextId++);
			entities.Add(entity.UniqueId, entity);
			return entity;
		}

		internal void AddComponent(Entity entity, IComponent component)
		{
			int i = entity.IndexOf(component.GetType());
			if (i >= 0)
			{
				if (ReferenceEquals(entity.components[i], component)) return;
				RemoveComponent(entity, component.GetType());
			}
			entity.components.Add(component);
			changed.Add(entity);
			AddedComponentEvent?.Invoke(entity, component);
		}

		internal void RemoveComponent(Entity entity, Type type)
		{
			int i = entity.IndexOf(type);
			if (i < 0) return;
			IComponent component = entity.components[i];
			entity.components.RemoveAt(i);
			changed.Add(entity);
			RemovedComponentEvent?.Invoke(entity, component);
		}

		/// <summary>Deletes the entity: its components are removed and the systems drop it.</summary>
		public void Remove(Entity entity)
		{
			if (entity == null || entity.IsDeleted) return;
			entity.IsDeleted = true;
			entities.Remove(entity.UniqueId);
			changed.Remove(entity);
			world.SystemManager.Drop(entity);
			while (entity.components.Count > 0)
			{
				RemoveComponent(entity, entity.components[entity.components.Count - 1].GetType());
			}
			changed.Remove(entity);
		}

		internal void RemoveAll()
		{
			foreach (Entity entity in entities.Values.ToArray())
			{
				Remove(entity);
			}
		}

		internal void Refresh()
		{
			if (changed.Count == 0) return;
			Entity[] list = changed.ToArray();
			changed.Clear();
			foreach (Entity entity in list)
			{
				world.SystemManager.Check(entity);
			}
		}
	}
}
