// Stand-in for the Artemis ECS: a component type handle and the manager that hands them out.
using System;
using System.Collections.Generic;

namespace Artemis.Manager
{
	public sealed class ComponentType
	{
		internal ComponentType(Type type, int id)
		{
			Type = type;
			Id = id;
		}

		public Type Type { get; }

		public int Id { get; }
	}

	public static class ComponentTypeManager
	{
		private static readonly Dictionary<Type, ComponentType> types = new Dictionary<Type, ComponentType>();

		public static ComponentType GetTypeFor(Type type)
		{
			lock (types)
			{
				if (!types.TryGetValue(type, out ComponentType componentType))
				{
					componentType = new ComponentType(type, types.Count);
					types.Add(type, componentType);
				}
				return componentType;
			}
		}
	}
}
