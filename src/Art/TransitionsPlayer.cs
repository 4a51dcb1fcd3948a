/*
 * When an object tagged "Player" enters this trigger, pauses the player, fades the main camera,
 * moves the player to position, then fades back and resumes the player. Each step starts from the
 * previous fade's completion callback, so the move happens only after the first fade has finished.
 */
using DG.Tweening;
using Fenratro.Components;
using Fenratro.FSM.Player;
using UnityEngine;

namespace Fenratro.Art {
    public class TransitionsPlayer : MonoBehaviour {

        [Flow.InputField("位置")]
        [Tooltip("位置")]
        public Vector3 position;

        [Tooltip("旋轉")]
        [Flow.InputField("旋轉")]
        public Vector3 rotation;

        public GameCamera.FadeMode Mode;
        public float fadeTime = 0.5f;

        private void OnTriggerEnter(Collider other) {

            if(other.gameObject.tag == "Player") {
                PlayerPause();

                // The first fade passes false and the second passes true, and both use the same
                // Mode and fadeTime.
                Game.MainCamera.DoFade(Mode, false, fadeTime, OnFadeOutComplete);
            }
        }

        private void OnFadeOutComplete() {
            Flow.PlayerTransformAction playerTransform = new Flow.PlayerTransformAction() {
                position = position,
                isMove = true,
                rotation = rotation,
                isRotate = false
            };
            playerTransform.GetValue();
            Game.MainCamera.DoFade(Mode, true, fadeTime, PlayerResume);
        }

        protected void PlayerPause()
        {
            PlayerStateMachine player = Game.EntityManager.GetComponent<PlayerStateMachine>(GameConfig.Player);
            // Pause and resume both silently do nothing when no player state machine is found.
            if (player == null)
                return;
            player.IsPause = true;
        }
        protected void PlayerResume()
        {
            PlayerStateMachine player = Game.EntityManager.GetComponent<PlayerStateMachine>(GameConfig.Player);
            if (player == null)
                return;
            player.IsPause = false;
        }
    }
}
