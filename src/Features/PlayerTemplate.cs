using Artemis;
using Artemis.Attributes;
using Artemis.Interface;
using Fenratro.Creator;
using Fenratro.Data;
using UnityEngine;

namespace Fenratro.Features
{
    /// <summary>
    /// Builds the player entity (args: position, forward): its model, the player's exterior model
    /// or the default one, is created later by GameWorldCreator.
    /// </summary>
    [ArtemisEntityTemplate("PlayerTemplate")]
    public class PlayerTemplate : IEntityTemplate
    {
        public Entity BuildEntity(Entity entity, EntityWorld entityWorld, params object[] args)
        {
            Vector3 position = (Vector3)args[0];
            Vector3 forward = (Vector3)args[1];

            var exterior = Game.GameData.Exterior[GameConfig.Player];
            string name = exterior?.Model;
            GameObject prefab = string.IsNullOrEmpty(name) ? null
                : Game.Resource.Load<GameObject>(string.Format(GameConfig.ModelPath, exterior.Gender, exterior.Size, name));
            if (prefab == null)
                prefab = Game.Resource.Load<GameObject>(GameConfig.DefaultModelPath);

            Game.WorldCreator.AddCreater(new PlayerCreateInfo(prefab, entity, position, forward, exterior));
            return entity;
        }
    }
}
