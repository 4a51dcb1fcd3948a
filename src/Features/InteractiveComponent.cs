/*
 * The interaction events of an entity. Its interactive graph's event nodes (click, player enter and
 * leave, trigger enter and exit) subscribe to these events by name while the component is on an
 * entity, with the entity as the graph's variable "Entity". Player enter and leave also tell the
 * player's state machine which entities are near.
 */
using System;
using Artemis;
using Fenratro.Flow;
using Fenratro.FSM.Player;

namespace Fenratro.Features
{
    public class InteractiveComponent : IGameComponent
    {
        public event Action ClickEvent;
        public event Action PlayerEnterEvent;
        public event Action PlayerLeaveEvent;
        public event Action TriggerEnterEvent;
        public event Action TriggerExitEvent;

        private readonly BaseFlowGraph graph;

        public InteractiveComponent(BaseFlowGraph interactiveEvent)
        {
            graph = interactiveEvent;
        }

        public void OnEnabled(Entity e)
        {
            if (graph?.nodes == null) return;
            graph.SetVariable(nameof(Entity), e);
            graph.RegisterEvent();
        }

        public void OnDisabled(Entity e)
        {
            if (graph?.nodes == null) return;
            graph.UnregisterEvent();
        }

        public bool IsClickEventNull() => ClickEvent == null;

        public void OnClick() => ClickEvent?.Invoke();

        public void OnPlayerEnter(Entity e)
        {
            Game.EntityManager?.GetComponent<PlayerStateMachine>(GameConfig.Player)?.OnPlayerEnter(e);
            PlayerEnterEvent?.Invoke();
        }

        public void OnPlayerLeave(Entity e)
        {
            Game.EntityManager?.GetComponent<PlayerStateMachine>(GameConfig.Player)?.OnPlayerLeave(e);
            PlayerLeaveEvent?.Invoke();
        }

        public void OnTriggerEnter() => TriggerEnterEvent?.Invoke();

        public void OnTriggerExit() => TriggerExitEvent?.Invoke();
    }
}
