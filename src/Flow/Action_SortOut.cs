/*
 * Editor actions that run the appearance sort-out from SortOutAction, either over every NPC and
 * event cube entity or over ids typed into a field. Each GetValue does nothing and returns false
 * outside play mode, and otherwise returns true after processing, whatever each entity's condition
 * decided.
 */
using Artemis;
using Fenratro.Features;
using UnityEngine;

namespace Fenratro.Flow
{
    [Description("動作/整理所有 NPC + EventCube")]
    [MenuOrder(2190)]
    public class SortOutNpcAndEventCubeAction : SortOutAction
    {
        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying) return false;

            var npcEntities = Game.EntityManager.GetEntities(EntityType.NPC);

            // Every NPC entity is processed before any event cube entity is fetched.
            foreach (var entity in npcEntities)
            {
                SortOutNpc(entity);
            }

            var eventCubeEntities = Game.EntityManager.GetEntities(EntityType.EVENTCUBE);

            foreach (var entity in eventCubeEntities)
            {
                SortOutEventCube(entity);
            }

            return true;
        }

        public override string ToString()
        {
            return "整理所有NPC + EventCube";
        }
    }

    [Description("動作/整理特定 NPC")]
    [MenuOrder(2191)]
    public class SortOutDesignatedNpcAction : SortOutAction
    {
        [InputField("NPC 編號(複數,號分隔)")]
        public string npcId;
        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
            {
                return false;
            }

            // Trim applies to the whole string before splitting, so " a,b " yields the two ids "a"
            // and "b".
            var npcIds = npcId.Trim().Split(',');

            for (int i = 0; i < npcIds.Length; i++)
            {
                // Each id is looked up as an entity key and passed on; the outcome of each
                // sort-out is not collected.
                Entity npcEntity = Game.EntityManager.GetEntity(npcIds[i].Trim());
                SortOutNpc(npcEntity);
            }

            return true;
        }

        public override string ToString()
        {
            return "整理特定NPC";
        }
    }

    [Description("動作/整理特定 Eventcube")]
    [MenuOrder(2192)]
    public class SortOutDesignatedEventCubeAction : SortOutAction
    {
        [InputField("EventCube 編號(複數,號分隔)")]
        public string eventCubeId;
        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
            {
                return false;
            }

            // Same id parsing as SortOutDesignatedNpcAction, but each entity goes through the
            // event cube rule instead.
            var eventCubeIds = eventCubeId.Trim().Split(',');

            for (int i = 0; i < eventCubeIds.Length; i++)
            {
                Entity entity = Game.EntityManager.GetEntity(eventCubeIds[i].Trim());
                SortOutEventCube(entity);
            }

            return true;
        }

        public override string ToString()
        {
            return "整理特定EventCube";
        }
    }
}
