/*
 * Base class for every form. Awake registers it with Game.UI and OnDestroy removes it, and
 * shortcut properties reach the shared game services. Each form keeps a list of InputSelectables,
 * and every input callback is forwarded to each entry that is non-null, active itself and enabled,
 * in the order they were registered. Subclasses override Show and Hide to push and pop themselves
 * on Input, send FSM events, and call OnUIHide.
 */
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.FSM.Main;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fenratro.UI
{
    public class UIForm : UIBehaviour, IControllable
    {
        public Depth depth;
        /// <summary>
        /// The base Hide does not call this; subclasses invoke and clear it in their own Hide.
        /// </summary>
        public System.Action OnUIHide;

        internal Resource.IResourceProvider Resource => Game.Resource;
        internal InputManager Input => Game.Input;
        internal UIManager UI => Game.UI;
        internal Components.GameCamera GameCamera => Game.MainCamera;
        internal MainStateMachine FSM => Game.FSM;
        internal Events.EventRouter EventRouter => Game.Event;

        protected List<InputSelectable> inputSelectables = new List<InputSelectable>();

        protected override void Awake()
        {
            // A subclass that overrides Awake must call base.Awake, or the form is never
            // registered with the UI manager.
            Game.UI.Add(this);
        }
        protected override void OnDestroy()
        {
            Game.UI.Remove(this);
        }
        public virtual void Hide()
        {
            gameObject?.SetActive(false);
        }

        public virtual void Show()
        {
            gameObject?.SetActive(true);
        }

        public virtual void Close()
        {
            // Hide is virtual, so a subclass's hide steps (popping input, the OnUIHide call) run
            // before the object is destroyed.
            Hide();
            Destroy(gameObject);
        }

        protected void SetInputSelectable(InputSelectable selectable)
        {
            // Duplicates are ignored, so registering in every Show does not forward each key
            // twice.
            if (!inputSelectables.Contains(selectable))
            {
                inputSelectables.Add(selectable);
            }
        }

        protected void RemoveInputSelectable(InputSelectable selectable)
        {
            if (inputSelectables.Contains(selectable))
            {
                inputSelectables.Remove(selectable);
            }
        }
        public virtual void OnKeyDown(Key key)
        {
            for (int i = 0; i < inputSelectables.Count; i++)
            {
                if (inputSelectables[i] == null) continue;
                // activeSelf checks only the object's own flag, so a selectable under an inactive
                // parent still receives input.
                if (!inputSelectables[i].gameObject.activeSelf) continue;
                if (!inputSelectables[i].enabled) continue;
                inputSelectables[i]?.OnKeyDown(key);
            }
        }

        public virtual void OnKeyUp(Key key)
        {
            for (int i = 0; i < inputSelectables.Count; i++)
            {
                if (inputSelectables[i] == null) continue;
                if (!inputSelectables[i].gameObject.activeSelf) continue;
                if (!inputSelectables[i].enabled) continue;
                inputSelectables[i]?.OnKeyUp(key);
            }
        }
        public virtual void OnKeyHeld(Key key)
        {
            for (int i = 0; i < inputSelectables.Count; i++)
            {
                if (inputSelectables[i] == null) continue;
                if (!inputSelectables[i].gameObject.activeSelf) continue;
                if (!inputSelectables[i].enabled) continue;
                inputSelectables[i]?.OnKeyHeld(key);
            }
        }

        public virtual void OnRightAxisMove(Vector2 axis)
        {
            for (int i = 0; i < inputSelectables.Count; i++)
            {
                if (inputSelectables[i] == null) continue;
                if (!inputSelectables[i].gameObject.activeSelf) continue;
                if (!inputSelectables[i].enabled) continue;
                inputSelectables[i]?.OnRightAxisMove(axis);
            }
        }

        public virtual void OnLeftAxisMove(Vector2 axis)
        {
            for (int i = 0; i < inputSelectables.Count; i++)
            {
                if (inputSelectables[i] == null) continue;
                if (!inputSelectables[i].gameObject.activeSelf) continue;
                if (!inputSelectables[i].enabled) continue;
                inputSelectables[i]?.OnLeftAxisMove(axis);
            }
        }

        public virtual void OnDPadAxisMove(Vector2 axis)
        {
            for (int i = 0; i < inputSelectables.Count; i++)
            {
                if (inputSelectables[i] == null) continue;
                if (!inputSelectables[i].gameObject.activeSelf) continue;
                if (!inputSelectables[i].enabled) continue;
                inputSelectables[i]?.OnDPadAxisMove(axis);
            }
        }

        public virtual void OnThirdAxisMove(float axis)
        {
            for (int i = 0; i < inputSelectables.Count; i++)
            {
                if (inputSelectables[i] == null) continue;
                if (!inputSelectables[i].gameObject.activeSelf) continue;
                if (!inputSelectables[i].enabled) continue;
                inputSelectables[i]?.OnThirdAxisMove(axis);
            }
        }


        /// <summary>
        /// The layer a form belongs to, with one value per layer.
        /// </summary>
        public enum Depth
        {
            Back,
            Middle,
            Front,
            World,
        }
    }
}
