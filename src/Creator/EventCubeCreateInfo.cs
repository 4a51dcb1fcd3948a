/*
 * Builds the scene object for one event cube as a queued creation job. It takes an instance from
 * the world pool keyed by the prefab name, then applies layer, name, transform and box collider
 * from the cube definition and its stored EventCubeData. It then attaches event-cube, transform,
 * interactive and culling components to the owning entity. The InteractiveTrigger on the object is
 * registered with the same InteractiveComponent the entity holds, which links scene collisions to
 * the entity's event. The object is left inactive, and isDone is set last because that is the flag
 * GameWorldCreator polls before it starts the next job.
 */
using Fenratro.Components;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Flow;
using Fenratro.Hexagon;
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.Events;

namespace Fenratro.Creator
{
    public class EventCubeCreateInfo : CreateInfo
    {
        private Artemis.Entity owner;
        private GameObject prefab;
        private EventCube eventCube;
        public EventCubeCreateInfo(GameObject prefab, Artemis.Entity owner, EventCube eventCube)
        {
            this.prefab = prefab;
            this.owner = owner;
            this.eventCube = eventCube;
        }


        /// <summary>
        /// 建立模型執行序
        /// </summary>
        protected override void CreateModel()
        {
            if (prefab == null)
            {
                Logger.LogError(string.Format("生成EventCube: {0}, 好慘, 連prefab都找不到, 請檢察路徑", eventCube.Id));
                isDone = true;
                return;
            }
            //檢測有無快取資料
            if (Game.GameData.EventCube == null)
            {
                // The manager is created on first use so that the indexer below always has an
                // instance to read the cube's stored data from.
                Game.GameData.EventCube = new EventCubeManager();
            }
            //透過prefab路徑, 找到快取資料

            GameObject go = prefab == null ? new GameObject() : Game.WorldPool.GetObjectFromPool(prefab.name, prefab, true, 1);
            go.tag = "EventCube";

            //初始資料
            EventCubeData data = Game.GameData.EventCube[eventCube.Id];

            //設定Layer
            int layer = LayerMask.NameToLayer("EventCube");
            go.layer = layer;
            // Children get the same layer, so colliders and renderers below the root also fall
            // under the EventCube layer.
            go.transform.Traversal(child => child.gameObject.layer = layer);

            //設定名稱, 便於Debug
            go.name = string.Format("{0}_{1}", prefab.name, eventCube.Id);

            //設定Transform
            if (eventCube.IsOnTerrain)
                go.OnTerrain(data.Position);
            else
                go.transform.localPosition = data.Position;
            go.transform.localEulerAngles = data.Rotation;
            go.transform.localScale = eventCube.Scale;

            // Pooled instances may already carry a BoxCollider, so the existing one is reused and
            // only its trigger flag and size are overwritten.
            BoxCollider collider = go.AddComponentIfNotExist<BoxCollider>();
            collider.isTrigger = eventCube.IsTrigger;
            collider.size = eventCube.ColliderSize;


            EventCubeComponent eventCubeComponent = new EventCubeComponent(go, eventCube);
            TransformComponent transformComponent = new TransformComponent(go.transform.position, go.transform.forward);
            owner?.AddComponent(eventCubeComponent);
            owner?.AddComponent(transformComponent);


            InteractiveComponent interactiveComponent = new InteractiveComponent(eventCube.InteractiveEvent);
            owner.AddComponent(interactiveComponent);
            InteractiveTrigger interactiveTrigger = go.AddComponentIfNotExist<InteractiveTrigger>();
            // The trigger holds the same InteractiveComponent instance that was added to the
            // entity, so both sides refer to one event.
            interactiveTrigger.RegisteredEvent(interactiveComponent);



            CullingComponent cullingComponent = new CullingComponent();
            owner?.AddComponent(cullingComponent);
            go.gameObject.SetActive(false);
            isDone = true;


        }
    }
}
