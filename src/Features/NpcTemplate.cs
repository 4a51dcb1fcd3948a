/*
 * Artemis template named NpcTemplate that builds an NPC entity from args (Npc, behaviour id
 * string). It resolves the model prefab path from the NPC's exterior data, loading
 * GameConfig.DefaultModelPath when no model name exists or the chosen prefab fails to load, and
 * queues an NpcCreateInfo with Game.WorldCreator; the entity itself is returned without components
 * added here.
 */
using Artemis;
using Artemis.Attributes;
using Artemis.Interface;
using Fenratro.Creator;
using Fenratro.Data;
using Fenratro.Features;
using UnityEngine;
using Logger = Fenratro.Logger;

namespace Fenratro.Features
{
    [ArtemisEntityTemplate("NpcTemplate")]
    public class NpcTemplate : IEntityTemplate
    {
        public Entity BuildEntity(Entity entity, EntityWorld entityWorld, params object[] args)
        {
            Entity e = entity;
            // Precondition: args[0] must be an Npc, since the cast result is used for ExteriorId
            // without a check.
            Npc npc = args[0] as Npc;
            string behaviourId = args[1] as string;
            
            var exterior = Game.GameData.Exterior[npc.ExteriorId];
            string name = exterior?.Model;
            // The path is GameConfig.ModelPath formatted with gender, size and model name; a null
            // exterior yields a null name and takes the default path.
            string path = string.IsNullOrEmpty(name) ? GameConfig.DefaultModelPath : string.Format(GameConfig.ModelPath, exterior.Gender, exterior.Size, name);
            GameObject prefab = Game.Resource.Load<GameObject>(path);
            if (prefab != null)
            {
                Build(path, prefab, ref e, ref exterior, ref npc, ref behaviourId);
            }
            else
            {
                BuildWithDefault(path, ref e, ref exterior, ref npc, ref behaviourId);
            }

            return e;
        }
        private static void Build(in string path, GameObject prefab, ref Entity e, ref CharacterExteriorData exterior, ref Npc npc, ref string behaviourId)
        {
            NpcCreateInfo info = new NpcCreateInfo(prefab, e, exterior, npc, behaviourId);
            Game.WorldCreator.AddCreater(info);
        }

        private static void BuildWithDefault(in string path, ref Entity e, ref CharacterExteriorData exterior, ref Npc npc, ref string behaviourId)
        {
            GameObject prefab = Game.Resource.Load<GameObject>(GameConfig.DefaultModelPath);
            NpcCreateInfo info = new NpcCreateInfo(prefab, e, exterior, npc, behaviourId);
            Game.WorldCreator.AddCreater(info);
        }
    }
}
