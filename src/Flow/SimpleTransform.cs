/*
 * Moves and/or turns a character during a cutscene by sending events to the state machine
 * component on its entity. The runnable action finishes only when the last step reports back.
 * Control chains through callbacks: the move completes into DoTurnAction when rotation is wanted,
 * and the turn completes into OnComplete. When neither step is wanted, OnComplete runs at once.
 * pausedEventId records which event is in flight so Resume can send it again.
 */
using UnityEngine;
using Fenratro.Data;
using Artemis;
using Fenratro.FSM;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
    public abstract class CharcaterSimpleTransformAction<T> : RunnableAction where T : GameStateMachine, Features.IGameComponent
    {
        [InputField("位置", false)]
        public Vector3 position;

        [InputField("是否移動", true)]
        public bool isMove = true;

        [InputField("持續時間")]
        public float duration;

        [InputField("是否旋轉(如果勾了移動, 就是移動到定位後旋轉)", true)]
        public bool isRotate = true;

        [InputField("旋轉值", false)]
        public Vector3 rotation;

        [JsonIgnore]
        protected GameStateMachine fsm;

        [JsonIgnore]
        public GameObject obj;

        [JsonIgnore]
        public string pausedEventId;

        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            // A missing entity logs an error and returns false, and Start answers that with an
            // immediate OnComplete.
            Entity entity = GetEntity(GetId());
            if (entity == null)
            {
                Debug.LogError("找不到 Entity : " + GetId());
                return false;
            }

            fsm = entity.GetComponent<T>();

            if (isMove)
            {
                MoveEventArgs arg = new MoveEventArgs();
                arg.Mode = MoveMode.Position;
                arg.Position = position;
                arg.Duration = duration;

                if (isRotate)
                    arg.OnCompleted = DoTurnAction;
                else
                    arg.OnCompleted = OnComplete;

                pausedEventId = "PATHMOVE";

                // Duration applies only to the move; the turn that may follow carries no duration
                // of its own.
                fsm.SendEvent(pausedEventId, arg);
            }
            else
            {
                if (isRotate)
                    DoTurnAction();
                else
                    OnComplete();
            }
            return true;
        }

        private void DoTurnAction()
        {
            TrunEventArgs trun = new TrunEventArgs();
            // The Euler angles rotate the forward axis into a facing direction, so rotation (0,
            // 90, 0) gives (1, 0, 0), facing +X.
            trun.Direction = Quaternion.Euler(rotation) * Vector3.forward;
            trun.OnCompleted = OnComplete;
            pausedEventId = "TURN";
            fsm.SendEvent(pausedEventId, trun);
        }

        public override void Start()
        {
            if (!GetValue())
            {
                OnComplete();
            }           
        }

        /// <summary>
        /// Stop and Pause both send FINISHED, and only when fsm is an InternalStateBehaviour.
        /// Resume resends pausedEventId without its original arguments.
        /// </summary>
        public override void Stop()
        {
            (fsm as BehaviourMachine.InternalStateBehaviour)?.SendEvent("FINISHED");
        }

        public override void Resume()
        {
            fsm?.SendEvent(pausedEventId);
        }

        public override void Pause()
        {
            (fsm as BehaviourMachine.InternalStateBehaviour)?.SendEvent("FINISHED");
        }
        public override string ToString()
        {
            string trun = isRotate ? "旋轉" : string.Empty;
            return string.Format("編號 : {0}\n移動\n{1}",GetId(),trun);
        }
    }

    [Description("動作/移動及轉向/NPC 簡單移動 + 轉向")]
    [MenuOrder(20900)]
    public class NpcSimpleTransformAction : CharcaterSimpleTransformAction<FSM.NPC.NPCStateMachine>
    {
        [InputField("NPC 編號")]
        public string npcId;

        protected override string GetId()
        {
            return npcId;
        }
    }   
    
    [Description("動作/移動及轉向/Player 簡單移動 + 轉向(限定演出用)")]
    [MenuOrder(20901)]
    public class PlayerSimpleTransformAction : CharcaterSimpleTransformAction<FSM.Player.PlayerStateMachine>
    {
        protected override string GetId()
        {
            return GameConfig.Player;
        }
    }

}
