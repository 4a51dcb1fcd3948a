// Stand-in for the Artemis ECS: attributes that EntityWorld.InitializeAll looks for.
using System;

namespace Artemis.Attributes
{
	/// <summary>
	/// This stub takes no settings, unlike Artemis, whose attribute sets the system's GameLoopType
	/// and Layer.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class ArtemisEntitySystemAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class ArtemisEntityTemplateAttribute : Attribute
	{
		public string Name { get; }

		public ArtemisEntityTemplateAttribute(string name)
		{
			Name = name;
		}
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class ArtemisComponentAttribute : Attribute
	{
	}
}
