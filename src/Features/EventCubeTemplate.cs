using Artemis;
using Artemis.Attributes;
using Artemis.Interface;
using Fenratro.Creator;
using Fenratro.Data;
using UnityEngine;

namespace Fenratro.Features
{
    /// <summary>
    /// Builds an event cube entity (args: the EventCube): its scene object, loaded from the cube's
    /// PrefabName, is created later by GameWorldCreator.
    /// </summary>
    [ArtemisEntityTemplate("EventCubeTemplate")]
    public class EventCubeTemplate : IEntityTemplate
    {
        public Entity BuildEntity(Entity entity, EntityWorld entityWorld, params object[] args)
        {
            EventCube eventCube = args[0] as EventCube;
            GameObject prefab = Game.Resource.Load<GameObject>(eventCube.PrefabName);
            Game.WorldCreator.AddCreater(new EventCubeCreateInfo(prefab, entity, eventCube));
            return entity;
        }
    }
}
