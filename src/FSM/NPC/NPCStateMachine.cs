/*
 * State machine for an NPC entity. It links the entity's components, initializes every NPC state
 * on enable, and copies the model's local position into the transform component each frame. The
 * IsPause setter reacts only to changes. Pausing pauses the schedule, ends the current state and
 * records the model's pose. Resuming ends the state, restores that pose and resumes the schedule.
 * It also declares the PATHMOVE and TURN event names that the movement helpers send.
 */
using BehaviourMachine;
using Fenratro.Actor;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Flow;
using Artemis;
using Artemis.Interface;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.FSM.NPC
{
    public class NPCStateMachine : GameStateMachine, Features.IGameComponent
    {
        public new const string FINISHED = "FINISHED";
        public const string PATHMOVE = "PATHMOVE";
        public const string TURN = "TURN";

        [SerializeField]
        private bool isPause = true;

        internal Entity Owner { get; set; }
        internal NpcComponent ObjectComponent { get; set; }
        internal TransformComponent TransformComponent { get; set; }
        internal NPCActorController ActorController { get; set; }

        public bool IsPause
        {
            get
            {
                return isPause;
            }
            set
            {
                if (isPause == value)
                    return;

                isPause = value;
                if (isPause)
                    OnPaused();
                else
                    OnResumed();
            }
        }

        /// <summary>
        /// Components must be gathered before the states initialize, because PathMove and Turn read
        /// the model and the actor controller in Initialization.
        /// </summary>
        public void OnEnabled(Entity e)
        {
            Owner = e;
            ObjectComponent = e.GetComponent<NpcComponent>();
            TransformComponent = e.GetComponent<TransformComponent>();
            ActorController = e.GetComponent<NPCActorController>();


            NPCState[] states = GetComponents<NPCState>();
            for (int i = 0; i < states.Length; i++)
            {
                states[i].Initialization();
            }
        }

        /// <summary>
        /// Sets the field directly, bypassing the setter, so no pause handling runs.
        /// </summary>
        public void OnDisabled(Entity e)
        {
            isPause = true;
            ObjectComponent = null;
            TransformComponent = null;
            Owner = null;
        }

        /// <summary>
        /// Skipped outside play mode and when there is no model.
        /// </summary>
        void LateUpdate()
        {
            if (!Application.isPlaying)
                return;

            if (ObjectComponent == null || ObjectComponent.Model == null)
                return;

            TransformComponent.Position = ObjectComponent.Model.transform.localPosition;
        }

        /// <summary>
        /// FINISHED is sent first, then the pose saved by OnPaused is restored, and then the
        /// scheduler resumes. The specific scheduler takes precedence over the general one.
        /// </summary>
        private void OnResumed()
        {
            SendEvent(GameStateMachine.FINISHED);

            ObjectComponent.Model.transform.position = TransformComponent.RecordPosition;
            ObjectComponent.Model.transform.forward = TransformComponent.RecordForward;

            NpcSchedulerComponent nsc = Owner.GetComponent<NpcSpecificSchedulerComponent>() ??
                Owner.GetComponent<NpcSchedulerComponent>();

            if (nsc != null)
            {
                nsc.Resume();
            }
        }

        /// <summary>
        /// Pauses the schedule before ending the state, then saves the world position and forward
        /// for OnResumed.
        /// </summary>
        private void OnPaused()
        {
            NpcSchedulerComponent nsc = Owner.GetComponent<NpcSpecificSchedulerComponent>() ??
                Owner.GetComponent<NpcSchedulerComponent>();

            if (nsc != null)
            {
                nsc.Pause();
            }

            SendEvent(GameStateMachine.FINISHED);

            TransformComponent.RecordPosition = ObjectComponent.Model.transform.position;
            TransformComponent.RecordForward = ObjectComponent.Model.transform.forward;
        }

        protected override void OnEnableState(InternalStateBehaviour childState)
        {
            base.OnEnableState(childState);
        }

        protected override void OnDisableState(InternalStateBehaviour childState)
        {
            base.OnDisableState(childState);
        }
    }

    /// <summary>
    /// Integer event ids named like the PATHMOVE and TURN string events, for use with the int
    /// SendEvent overloads.
    /// </summary>
    public class NPCStateMachineBlackboard : Blackboard
    {
        public static readonly int PATHMOVE = 306029261;
        public static readonly int TURN = 1397988926;
    }
}
