/*
 * Sends a character along a named path by firing PATHMOVE at the entity's state machine, with path
 * mode, the path id and a duration. The move's completion callback finishes the action, and Start
 * completes at once when GetValue fails.
 */
using UnityEngine;
using Fenratro.Data;
using Artemis;
using Fenratro.FSM;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
    public abstract class CharacterPathMoveAction<T> : RunnableAction where T : GameStateMachine, Features.IGameComponent
    {
        [InputField("路徑編號")]
        public string pathId;

        [InputField("持續時間")]
        public float duration;

        [JsonIgnore]
        protected GameStateMachine fsm;

        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            Entity entity = GetEntity(GetId());
            if (entity == null)
                return false;

            MoveEventArgs arg = new MoveEventArgs();
            arg.Mode = MoveMode.Path;

            // The path id is checked after the entity but before fsm is assigned. An empty path
            // therefore leaves fsm as it was (null on a first run), and Stop, Pause and Resume
            // then act on that value.
            if (string.IsNullOrEmpty(pathId))
                return false;

            arg.PathId = pathId;
            arg.Duration = duration;
            arg.OnCompleted = OnComplete;

            fsm = entity.GetComponent<T>();
            fsm.SendEvent("PATHMOVE", arg);

            return true;
        }

        public override void Start()
        {
            if (!GetValue())
            {
                OnComplete();
            }           
        }

        public override void Stop()
        {
            (fsm as BehaviourMachine.InternalStateBehaviour)?.SendEvent("FINISHED");
        }

        public override void Resume()
        {
            // Resume sends PATHMOVE with no arguments, so the path id and duration are not passed
            // again.
            fsm?.SendEvent("PATHMOVE");
        }

        public override void Pause()
        {
            (fsm as BehaviourMachine.InternalStateBehaviour)?.SendEvent("FINISHED");
        }

        public override string ToString()
        {
            return string.Format("編號: {0}\n路徑移動: {1}", GetId(), pathId);
        }
    }

    [Description("動作/移動及轉向/NPC 路徑移動")]
    [MenuOrder(20902)]
    public class NpcPathMoveAction : CharacterPathMoveAction<FSM.NPC.NPCStateMachine>
    {
        [InputField("NPC 編號")]
        public string npcId;

        /// <summary>
        /// The NPC variant takes its entity id straight from npcId.
        /// </summary>
        protected override string GetId()
        {
            return npcId;
        }
    }
}
