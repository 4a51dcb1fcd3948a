using System.Collections.Generic;
using Artemis;
using Artemis.System;

namespace Fenratro.Features
{
    /// <summary>
    /// Supplies fast access to the entities, and keep a separate list for each entity group type.
    /// </summary>
    public interface IEntityManager
    {
        Entity CreatePlayerEntity(params object[] templateArgs);

        Entity GetPlayerEntity();

        /// <summary>
        ///     Creates new entity. Optionally can pass an entity id. If the id is not provided,
        ///     unique entity id will be generated.
        /// </summary>
        Entity CreateEntity(EntityType group, string id = null);

        Entity CreateEntity(EntityType group, string id,
            params object[] templateArgs);

        /// <summary>
        ///     Retrieve entity associated with specified id.
        /// </summary>
        Entity GetEntity(string id);

        Entity GetEntity(long uniqueId);

        /// <summary>
        ///     Retrieve all entities in a specified entity group.
        /// </summary>
        IEnumerable<Entity> GetEntities(EntityType group);

        /// <summary>
        ///     Retrieve all entities managed by the <see cref="EntityManager" />
        /// </summary>
        IEnumerable<Entity> GetAllEntities();

        IEnumerable<Entity> GetActiveEntities<T>()
            where T : EntitySystem;

        void DeleteEntity(string id);

        void DeleteEntity(long uniqueId);

        void DeleteEntity(Entity entity);

        /// <summary>
        ///     Delete all entities within specified entity group.
        /// </summary>
        void DeleteEntities(EntityType group);

        void DeleteAllEntities();

        T GetComponent<T>(string id)
            where T : class, Artemis.Interface.IComponent;

        T GetComponent<T>(long uniqueId)
            where T : class, Artemis.Interface.IComponent;

        IEnumerable<T> GetComponents<T>(EntityType group)
            where T : class, Artemis.Interface.IComponent;
        
        IEnumerable<T> GetComponents<T>() 
            where T : class, Artemis.Interface.IComponent;
    }
}
