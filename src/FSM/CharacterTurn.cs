/*
 * Rotates a character's model toward a direction with a DOTween rotation whose length scales with
 * the angle. Meanwhile it gives the actor controller a signed turn value. Execute with arguments
 * starts the tween. Execute with null either resumes tweens on the transform or, if the turn
 * already finished, just reports FINISHED. On completion the machine gets FINISHED and the
 * caller's callback runs.
 */
using System;
using Fenratro.Actor;
using UnityEngine;
using DG.Tweening;

namespace Fenratro.FSM
{
    public class CharacterTurn
    {
        private Action onCompleted;
        private bool isTurnFinished;
        private float turn;

        private GameStateMachine fsm;
        private GameObject go;
        private ActorController actorController;
        private Tweener tweener;

        /// <summary>
        /// Example: a 90-degree turn lasts 90 × 0.0028 = 0.252 s, and the turn value is 0.252 × 20
        /// = 5.04.
        /// </summary>
        private const float secondsPerDegree = 0.0028f;
        private const float turnPerSecond = 20;

        public void Initialization(GameStateMachine fsm, GameObject go, ActorController actorController) {
            this.fsm = fsm;
            this.go = go;
            this.actorController = actorController;
        }

        private void Initialization() {
            actorController.StopCustom();
            actorController.Speed = 0;
            actorController.Turn = 0;
            turn = 0;
            onCompleted = null;
            isTurnFinished = false;
        }

        public void Execute(TrunEventArgs args)
        {
            if (args != null)
            {
                Initialization();

                onCompleted = args.OnCompleted;

                Vector3 direction = args.Direction;

                // Unity's vector equality is approximate but compares length too, so the direction
                // must also match forward in length to skip the tween.
                if (go.transform.forward == direction)
                {
                    OnComplete();
                    return;
                }

                float angle = Vector3.Angle(go.transform.forward, direction);
                // The sign of the cross product's y picks the side. Zero or positive adds the
                // angle to yaw, and negative subtracts it and also flips the sign of turn.
                Vector3 result = Vector3.Cross(go.transform.forward, direction);

                Vector3 nextRot = go.transform.rotation.eulerAngles;
                float duration = angle * secondsPerDegree;
                turn = duration * turnPerSecond;
                if (result.y >= 0)
                {
                    nextRot.y += angle;
                }
                else if (result.y < 0)
                {
                    nextRot.y -= angle;
                    turn = -turn;
                }

                // The tweener is kept so that OnComplete can kill it.
                tweener = go.transform.DOLocalRotate(nextRot, duration).OnComplete(OnComplete);
            }
            else {
                // Null arguments mean re-entry. An unfinished turn resumes its transform tweens,
                // and a finished one just reports FINISHED.
                if (!isTurnFinished)
                {
                    go.transform.DOPlay();
                }
                else
                {
                    fsm.SendEvent(GameStateMachine.FINISHED);
                    return;
                }
            }

            actorController.Turn = turn;
        }

        /// <summary>
        /// Clears the turn value before signaling, then sends FINISHED and runs the callback. For
        /// CharacterPathMove, that callback sends PATHMOVE.
        /// </summary>
        public void OnComplete() {
            actorController.Turn = 0;
            isTurnFinished = true;
            fsm.SendEvent(GameStateMachine.FINISHED);
            onCompleted?.Invoke();
            tweener.Kill();
        }
    }

    public class TrunEventArgs : EventArgs
    {
        public Vector3 Direction { get; set; }

        public Action OnCompleted { get; set; }
    }
}
