// Stand-in for the Artemis ECS: the world that owns entities, systems and entity templates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Artemis.Attributes;
using Artemis.Interface;
using Artemis.Manager;
using Artemis.System;

namespace Artemis
{
	public sealed class EntityWorld
	{
		private readonly Dictionary<string, IEntityTemplate> templates = new Dictionary<string, IEntityTemplate>();

		public EntityWorld()
		{
			EntityManager = new EntityManager(this);
			SystemManager = new SystemManager(this);
		}

		public EntityManager EntityManager { get; }

		public SystemManager SystemManager { get; }

		/// <summary>
		/// Creates the systems marked [ArtemisEntitySystem] and registers the templates marked
		/// [ArtemisEntityTemplate] found in the given assemblies (all loaded ones when none given).
		/// </summary>
		public void InitializeAll(params Assembly[] assemblies)
		{
			if (assemblies == null || assemblies.Length == 0)
				assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Type type in assemblies.SelectMany(LoadableTypes))
			{
				if (type.IsAbstract || type.ContainsGenericParameters) continue;
				if (type.GetCustomAttribute<ArtemisEntitySystemAttribute>(false) != null
					&& typeof(EntitySystem).IsAssignableFrom(type))
				{
					SystemManager.SetSystem((EntitySystem)Activator.CreateInstance(type));
				}
				var template = type.GetCustomAttribute<ArtemisEntityTemplateAttribute>(false);
				if (template != null && typeof(IEntityTemplate).IsAssignableFrom(type))
				{
					SetEntityTemplate(template.Name, (IEntityTemplate)Activator.CreateInstance(type));
				}
			}
		}

		private static IEnumerable<Type> LoadableTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}

		internal void SetEntityTemplate(string name, IEntityTemplate template)
		{
			templates[name] = template;
		}

		public Entity CreateEntity()
		{
			return EntityManager.Create();
		}

		public Entity CreateEntityFromTemplate(string name, params object[] args)
		{
			if (!templates.TryGetValue(name, out IEntityTemplate template))
				throw new ArgumentException($"No entity template named '{name}'.", nameof(name));
			return template.BuildEntity(EntityManager.Create(), this, args);
		}

		/// <summary>Brings system membership up to date with component changes, then runs every system.</summary>
		public void Update()
		{
			EntityManager.Refresh();
			SystemManager.Process();
		}

		/// <summary>Deletes every entity.</summary>
		public void Clear()
		{
			EntityManager.RemoveAll();
		}
	}
}
