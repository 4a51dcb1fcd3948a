/*
 * Tracks game entities created in an Artemis EntityWorld under three indexes kept in step: by
 * world unique id, by optional string id, and by EntityType group. Creation goes through one
 * private CreateEntity that returns the existing entity for a repeated string id, enforces the
 * player's fixed id, and builds from a template when one is named. Deletion removes the entry from
 * every index before removing the entity from the world; lookups and component queries read these
 * indexes.
 */
using System.Collections.Generic;
using System.Linq;
using Artemis;
using Artemis.Interface;
using Artemis.System;
using Fenratro.Utility;

namespace Fenratro.Features
{
    internal class EntityManager : IEntityManager
    {
        EntityWorld world;

        /// <summary>
        /// Every tracked entity keyed by its UniqueId; the other two indexes point into this one.
        /// </summary>
        private Dictionary<long, EntityPack> allEntities = new Dictionary<long, EntityPack>();
        /// <summary>
        /// Only entities created with a non-empty string id appear here.
        /// </summary>
        private Dictionary<string, long> entityUniqueIdById = new Dictionary<string, long>();

        /// <summary>
        /// One set of unique ids per EntityType, each filled in the constructor so every group can
        /// be used without null checks.
        /// </summary>
        private EnumArray<EntityType, HashSet<long>> groups = new EnumArray<EntityType, HashSet<long>>();

        public EntityManager(EntityWorld world)
        {
            this.world = world;
            for (int i = 0; i < groups.Count; i++)
            {
                groups[i] = new HashSet<long>();
            }
        }

        #region 實體管理

        private Entity CreateEntity(EntityType type, string id, string template, params object[] templateArgs)
        {
            // A repeated string id logs and returns the entity already registered, so nothing new
            // is created for that id.
            if (!id.IsNullOrEmpty() && entityUniqueIdById.ContainsKey(id))
            {
                Logger.Log($"重複建立Entity id = {id} UniqueId = {entityUniqueIdById[id]}");
                long uniqueId = entityUniqueIdById[id];
                return allEntities[uniqueId].entity;
            }

            // PLAYER entities must use GameConfig.Player as id; any other id returns null without
            // creating anything.
            if (type == EntityType.PLAYER && id != GameConfig.Player)
            {
                Logger.Log($"類型 {type.ToString("g")} 的 Entity 的 ID 必須是 : {GameConfig.Player} 。");
                return null;
            }

            Entity entity = null;
            // A null or empty template makes a bare entity; otherwise the named template builds it
            // from templateArgs.
            if (template.IsNullOrEmpty())
            {
                entity = world.CreateEntity();
            }
            else
            {
                entity = world.CreateEntityFromTemplate(template, templateArgs);
            }

            // All indexes are updated together; DeleteEntity later uses the pack's type and id to
            // undo them.
            EntityPack pack = new EntityPack(entity.UniqueId, entity, type, id);
            allEntities.Add(entity.UniqueId, pack);
            groups[type].Add(entity.UniqueId);
            if (!id.IsNullOrEmpty())
            {
                entityUniqueIdById.Add(id, entity.UniqueId);
            }

            return entity;
        }
        public Entity CreatePlayerEntity(params object[] templateArgs)
        {
            // Resolves to the public overload below, which selects PlayerTemplate.
            return CreateEntity(EntityType.PLAYER, GameConfig.Player, templateArgs);
        }

        public Entity CreateEntity(EntityType type, string id = null)
        {
            // The two nulls bind to the private overload as template and args, so this makes a
            // template-free entity for any type.
            return CreateEntity(type, id, null, null);
        }

        public Entity CreateEntity(EntityType type, string id, params object[] templateArgs)
        {
            string template = null;
            // Only PLAYER, NPC and EVENTCUBE have templates; other types keep a null template and
            // get a bare entity.
            switch (type)
            {
                case EntityType.PLAYER:
                    template = "PlayerTemplate";
                    break;
                case EntityType.NPC:
                    template = "NpcTemplate";
                    break;
                case EntityType.EVENTCUBE:
                    template = "EventCubeTemplate";
                    break;
            }
            return CreateEntity(type, id, template, templateArgs);
        }

        public Entity GetPlayerEntity()
        {
            return GetEntity(GameConfig.Player);
        }

        public Entity GetEntity(string id)
        {
            if (!id.IsNullOrEmpty() && entityUniqueIdById.ContainsKey(id))
            {
                long uniqueId = entityUniqueIdById[id];
                return allEntities[uniqueId].entity;
            }
            return null;
        }
        public Entity GetEntity(long uniqueId)
        {
            if (allEntities.ContainsKey(uniqueId))
            {
                return allEntities[uniqueId].entity;
            }
            return null;
        }

        public IEnumerable<Entity> GetEntities(EntityType type)
        {
            // Lazy query over the live group set, so it reflects later changes and must not be
            // enumerated while that group is modified.
            return groups[type].Select(uniqueId => allEntities[uniqueId].entity);
        }

        public IEnumerable<Entity> GetAllEntities()
        {
            return allEntities.Values.Select(pack => pack.entity);
        }

        public IEnumerable<Entity> GetActiveEntities<T>() where T : EntitySystem
        {
            // Reads the active entities of the registered system T from the world, not from these
            // indexes.
            return world.SystemManager.GetSystem<T>().ActiveEntities;
        }

        public void DeleteEntities(EntityType group)
        {
            // Ids are copied first because DeleteEntity removes them from the same set being
            // iterated.
            List<long> list = new List<long>(groups[group]);
            foreach (var uniqueId in list)
            {
                DeleteEntity(uniqueId);
            }
        }

        public void DeleteEntity(string id)
        {
            if (id.IsNullOrEmpty()) return;
            if (entityUniqueIdById.ContainsKey(id))
            {
                DeleteEntity(entityUniqueIdById[id]);
            }
        }

        public void DeleteEntity(Entity entity)
        {
            if (entity == null) return;
            DeleteEntity(entity.UniqueId);
        }
        /// <summary>
        /// Unknown ids are logged and ignored; otherwise the entity leaves allEntities, the id map
        /// and its group before the world removes it.
        /// </summary>
        public void DeleteEntity(long uniqueId)
        {
            EntityPack entityPack = null;
            if (allEntities.ContainsKey(uniqueId))
            {
                entityPack = allEntities[uniqueId];
            }
            if (entityPack == null)
            {
                Logger.Log("entity uniqueId: " + uniqueId + " , 不在控制之中");
                return;
            }

            Entity entity = entityPack.entity;
            allEntities.Remove(uniqueId);
            string id = entityPack.id;
            if (!id.IsNullOrEmpty() && entityUniqueIdById.ContainsKey(id))
            {
                entityUniqueIdById.Remove(id);
            }

            EntityType type = entityPack.type;
            if (groups[type].Contains(uniqueId))
            {
                groups[type].Remove(uniqueId);
            }

            world.EntityManager.Remove(entity);
        }

        public void DeleteAllEntities()
        {
            // Indexes are emptied directly rather than through DeleteEntity, so no per-entity
            // lookup or log runs before world.Clear.
            entityUniqueIdById.Clear();
            allEntities.Clear();
            for (int i = 0; i < groups.Count; i++)
            {
                groups[i].Clear();
            }
            world.Clear();
        }

        /// <summary>
        /// Returns null when the id is unknown or the entity lacks T.
        /// </summary>
        public T GetComponent<T>(string id) where T : class, IComponent
        {
            Entity entity = GetEntity(id);
            if (entity != null)
            {
                T component = entity.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponent<T>(long uniqueId) where T : class, IComponent
        {
            Entity entity = GetEntity(uniqueId);
            if (entity != null)
            {
                T component = entity.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects T from each entity in the group, skipping entities without it; the result is a
        /// fresh list, unaffected by later index changes.
        /// </summary>
        public IEnumerable<T> GetComponents<T>(EntityType group) where T : class, IComponent
        {
            IEnumerable<Entity> entities = GetEntities(group);
            List<T> components = new List<T>();
            if (entities != null)
            {
                foreach (var entity in entities)
                {
                    T component = entity.GetComponent<T>();
                    if (component != null)
                    {
                        components.Add(component);
                    }
                }
            }
            return components;
        }
        public IEnumerable<T> GetComponents<T>() where T : class, IComponent
        {
            IEnumerable<Entity> entities = GetAllEntities();
            List<T> components = new List<T>();
            if (entities != null)
            {
                foreach (var entity in entities)
                {
                    T component = entity.GetComponent<T>();
                    if (component != null)
                    {
                        components.Add(component);
                    }
                }
            }
            return components;
        }
        #endregion
    }

    /// <summary>
    /// Record kept per entity so deletion can find its string id and group from the unique id
    /// alone.
    /// </summary>
    class EntityPack
    {
        public long uniqueId;
        public Entity entity;
        public string id;
        public EntityType type;
        public EntityPack(long uniqueId, Entity entity, EntityType type, string id)
        {
            this.uniqueId = uniqueId;
            this.entity = entity;
            this.type = type;
            this.id = id;
        }
    }
}
