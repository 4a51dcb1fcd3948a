/*
 * Entity component holding a GameObject model and the owning entity, which is set while enabled
 * and cleared on disable; subclasses may extend both hooks.
 */
using Artemis;
using UnityEngine;

namespace Fenratro.Features
{
    public class ObjectComponent : IGameComponent
    {
        protected Entity owner;

        public GameObject Model { get; set; }

        public ObjectComponent(GameObject model)
        {
            Model = model;
        }

        public virtual void OnEnabled(Entity e)
        {
            owner = e;
        }
        public virtual void OnDisabled(Entity e)
        {
            owner = null;
        }
    }
}
