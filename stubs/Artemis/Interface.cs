// Stand-in for the Artemis ECS: the component and entity template interfaces.
namespace Artemis.Interface
{
	/// <summary>Marks a class as a component an entity can hold.</summary>
	public interface IComponent
	{
	}

	/// <summary>Fills a new entity; registered by name with ArtemisEntityTemplateAttribute.</summary>
	public interface IEntityTemplate
	{
		Entity BuildEntity(Entity entity, EntityWorld entityWorld, params object[] args);
	}
}
