/*
 * Generic Artemis processing system over entities holding both a billboard component T and a
 * TransformComponent, with one concrete system per billboard kind. When such an entity is added
 * its billboard object is parented under the UI world depth, and each pass moves it to the
 * transform position plus Correction, e.g. (1,0,1) + (0,3,0) = (1,3,1) for a dialog.
 */
using Artemis;
using Artemis.Attributes;
using Artemis.Manager;
using Artemis.System;
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.Features
{
    public class BillboardSystem<T> : EntityComponentProcessingSystem<T, TransformComponent>
        where T : BillboardComponent
    {
        public override void OnAdded(Entity entity)
        {
            T component = entity.GetComponent<T>();
            Game.UI.SetParent(component.Object.transform, Fenratro.UI.UIForm.Depth.World);
        }

        public override void Process(Entity entity, T billboard, TransformComponent transform)
        {
            billboard.Object.transform.position = transform.Position + billboard.Correction;
        }
    }

    [ArtemisEntitySystem]
    public class NpcNameBillboardSystem : BillboardSystem<NpcNameBillboardComponent>
    {

    }

    [ArtemisEntitySystem]
    public class DialogBillboardSystem : BillboardSystem<DialogBillBoardComponent>
    {

    }

    [ArtemisEntitySystem]
    public class EventCubeBillboardSystem : BillboardSystem<EventCubeBillBoardComponent>
    {

    }
}
