// Stand-in for the Artemis ECS: systems that run over the entities holding the components they need.
using System;
using System.Collections.Generic;
using System.Linq;
using Artemis.Interface;

namespace Artemis.System
{
	public abstract class EntitySystem
	{
		private readonly Type[] required;
		private readonly List<Entity> active = new List<Entity>();

		/// <summary>A system over the entities holding a component of each required type.</summary>
		protected EntitySystem(params Type[] required)
		{
			this.required = required ?? Type.EmptyTypes;
		}

		public EntityWorld EntityWorld { get; internal set; }

		public IEnumerable<Entity> ActiveEntities => active.ToArray();

		public virtual void OnAdded(Entity entity)
		{
		}

		public virtual void OnRemoved(Entity entity)
		{
		}

		protected virtual void Process(Entity entity)
		{
		}

		private bool Interests(Entity entity) =>
			!entity.IsDeleted && required.Length > 0 && required.All(t => entity.IndexOf(t) >= 0);

		internal void Check(Entity entity)
		{
			bool has = active.Contains(entity);
			bool wants = Interests(entity);
			if (wants && !has)
			{
				active.Add(entity);
				OnAdded(entity);
			}
			else if (!wants && has)
			{
				Drop(entity);
			}
		}

		internal void Drop(Entity entity)
		{
			if (active.Remove(entity)) OnRemoved(entity);
		}

		internal void ProcessActive()
		{
			foreach (Entity entity in active.ToArray())
			{
				if (Interests(entity)) Process(entity);
			}
		}
	}

	/// <summary>Processes each entity that holds both a T1 and a T2.</summary>
	public abstract class EntityComponentProcessingSystem<T1, T2> : EntitySystem
		where T1 : IComponent
		where T2 : IComponent
	{
		protected EntityComponentProcessingSystem() : base(typeof(T1), typeof(T2))
		{
		}

		public abstract void Process(Entity entity, T1 component1, T2 component2);

		protected sealed override void Process(Entity entity)
		{
			Process(entity, entity.GetComponent<T1>(), entity.GetComponent<T2>());
		}
	}
}
