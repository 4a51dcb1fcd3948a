// Stand-in for the Artemis ECS: holds the world's systems, one of each type.
using System;
using System.Collections.Generic;
using Artemis.System;

namespace Artemis.Manager
{
	public sealed class SystemManager
	{
		private readonly EntityWorld world;
		private readonly List<EntitySystem> systems = new List<EntitySystem>();

		internal SystemManager(EntityWorld world)
		{
			this.world = world;
		}

		public T GetSystem<T>() where T : EntitySystem
		{
			foreach (EntitySystem system in systems)
			{
				if (system.GetType() == typeof(T)) return (T)system;
			}
			return null;
		}

		internal T SetSystem<T>(T system) where T : EntitySystem
		{
			systems.RemoveAll(s => s.GetType() == system.GetType());
			system.EntityWorld = world;
			systems.Add(system);
			foreach (Entity entity in world.EntityManager.ActiveEntities)
			{
				system.Check(entity);
			}
			return system;
		}

		internal void Check(Entity entity)
		{
			foreach (EntitySystem system in systems)
			{
				system.Check(entity);
			}
		}

		internal void Drop(Entity entity)
		{
			foreach (EntitySystem system in systems)
			{
				system.Drop(entity);
			}
		}

		internal void Process()
		{
			foreach (EntitySystem system in systems.ToArray())
			{
				system.ProcessActive();
			}
		}
	}
}
