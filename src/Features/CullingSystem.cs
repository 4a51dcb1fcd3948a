/*
 * Keeps the culling manager's spheres on the entities that have a culling component and a
 * position: an entity is added where it stands, follows its position every frame and is dropped
 * when it leaves the system.
 */
using Artemis;
using Artemis.Attributes;
using Artemis.System;

namespace Fenratro.Features
{
    [ArtemisEntitySystem]
    public class CullingSystem : EntityComponentProcessingSystem<CullingComponent, TransformComponent>
    {
        public override void OnAdded(Entity entity)
        {
            Game.Culler?.Add(entity.GetComponent<CullingComponent>(), entity.GetComponent<TransformComponent>().Position);
        }

        public override void OnRemoved(Entity entity)
        {
            Game.Culler?.Remove(entity.GetComponent<CullingComponent>());
        }

        public override void Process(Entity entity, CullingComponent culling, TransformComponent transform)
        {
            Game.Culler?.Update(culling, transform.Position);
        }
    }
}
