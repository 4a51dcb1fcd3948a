/*
 * Holds the player path move and an action that turns an NPC toward or away from the player. The
 * turn is handed to the NPC's state machine as a TURN event carrying the direction and this
 * action's OnComplete. The flow continues when the state machine reports that the turn is done.
 */
using Artemis;
using Artemis.Manager;
using Fenratro.Data;
using Fenratro.FSM;
using Fenratro.FSM.NPC;
using Fenratro.Utility;
using Fenratro.Features;
using Newtonsoft.Json;
using UnityEngine;
using Fenratro.FSM.Player;
using DG.Tweening;

namespace Fenratro.Flow
{
    [MenuOrder(20903), Description("動作/移動及轉向/Player 路徑移動(限演出使用)")]
    public class PlayerPathMoveAction : CharacterPathMoveAction<PlayerStateMachine>
    {
        protected override string GetId() => GameConfig.Player;
    }

    [MenuOrder(20904), Description("動作/移動及轉向/ＮＰＣ 面向or背向 Player")]
    public class NpcFaceToPlayer : RunnableAction
    {
        [InputField("NPC 編號")] public string id;
        [InputField("面向類型")] public FaceType type;

        /// <summary>
        /// Kept so Stop, Pause and Resume can send events to the same state machine; it stays null
        /// until GetValue runs.
        /// </summary>
        [JsonIgnore] private NPCStateMachine fsm;

        public override bool GetValue()
        {
            if (!Application.isPlaying) return false;

            var ntt = GetEntity(id);
            if (ntt == null) return false;

            // The NPC entity must carry an NPCStateMachine and an ObjectComponent, and the player
            // entity an ObjectComponent, for the turn to be sent.
            fsm = ntt.GetComponent<NPCStateMachine>();

            var from = ntt.GetBaseComponent<ObjectComponent>().Model;
            var to = Game.EntityManager.GetPlayerEntity().GetBaseComponent<ObjectComponent>().Model;
            // The direction is the vector from NPC to player, negated for BackTo, and is not
            // normalized. With the NPC at (0,0,0) and the player at (3,0,4) it is (3,0,4), or
            // (-3,0,-4) when turning away.
            var reverse = (type == FaceType.FaceTo ? 1 : -1);
            var dir = to.transform.localPosition - from.transform.localPosition;

            TrunEventArgs eventArgs = new TrunEventArgs();
            eventArgs.Direction = dir * reverse;
            eventArgs.OnCompleted = OnComplete;
            fsm.SendEvent("TURN", eventArgs);

            return true;
        }

        public override void Start() { if (!GetValue()) OnComplete(); }
        /// <summary>
        /// Stop and Pause both send FINISHED; Resume sends TURN with no arguments.
        /// </summary>
        public override void Stop() => fsm?.SendEvent("FINISHED");
        public override void Resume() => fsm?.SendEvent("TURN", null);
        public override void Pause() => fsm?.SendEvent("FINISHED");

        public override string ToString()
        {
            // The label uses the enum's display name for the facing type.
            var faceStr = EnumDisplayName.GetEnumDisplayName(typeof(FaceType), type.ToString("g"));
            return $"編號: {id}\n{faceStr}玩家";
        }

        public enum FaceType
        {
            [DisplayName("面向")] FaceTo,
            [DisplayName("背向")] BackTo,
        }
    }

}
