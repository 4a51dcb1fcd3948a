/*
 * Entity components that show a text label in the world from a UI prefab; BillboardSystem places
 * it each update at the entity position plus Correction. Subclasses set prefabPath, then
 * InitBillboard instantiates the prefab, finds its Text, and with a positive duration starts a
 * Timer whose expiry removes the component from its owner. Disabling clears the owner and destroys
 * the instantiated object.
 */
using System;
using Artemis;
using Artemis.Attributes;
using Artemis.Manager;
using Artemis.System;
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.Features
{

    public class BillboardComponent : IGameComponent
    {
        private Text label;

        public string Text
        {
            get
            {
                return label.text;
            }
            set
            {
                label.text = value;
            }
        }

        public Vector3 Correction { get; set; }

        public GameObject Object { get; protected set; }

        /// <summary>
        /// Read by InitBillboard, so a subclass must assign it before calling that method, as the
        /// dialog variant does.
        /// </summary>
        protected string prefabPath = "UI/UIWidget/WGBillboard.prefab";

        private Entity owner;

        private Timer timer;

        public BillboardComponent(float duration = 0f)
        {
        }

        protected void InitBillboard(float duration = 0f)
        {
            if (Object == null)
            {
                GameObject prefab = Game.Resource.Load<GameObject>(prefabPath);
                Object = prefab.Instantiate();
            }
            // The prefab must contain a Text in its children; the Text property reads and writes
            // it directly.
            label = Object.GetComponentInChildren<Text>();

            if (duration > 0)
            {
                timer = new Timer(duration, OnTimer);
                timer.Start();
            }
        }

        private void OnTimer()
        {
            if (owner == null)
            {
                return;
            }
            // Removes by the runtime type, so a subclass instance removes its own component type;
            // with no owner nothing is removed.
            owner.RemoveComponent(ComponentTypeManager.GetTypeFor(this.GetType()));
        }

        public void OnEnabled(Entity e) => owner = e;

        public void OnDisabled(Entity e)
        {
            owner = null;
            Object.Destroy();
        }
    }

    public class DialogBillBoardComponent : BillboardComponent
    {
        public DialogBillBoardComponent(float duration = 0f) : base(0f)
        {
            prefabPath = "UI/UIWidget/WGDialog.prefab";
            InitBillboard(duration);
            Correction = Vector3.up * 3F;
        }
    }

    public class NpcNameBillboardComponent : BillboardComponent
    {
        public NpcNameBillboardComponent(float duration = 0f) : base(0f)
        {
            InitBillboard(duration);
            Correction = Vector3.up * 2F;
        }
    }

    public class EventCubeBillBoardComponent : BillboardComponent
    {
        public EventCubeBillBoardComponent(float duration = 0f) : base(0f)
        {
            InitBillboard(duration);
            Correction = Vector3.up * 2F;
        }
    }
}
