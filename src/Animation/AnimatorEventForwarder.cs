/*
 * Relays Animator state-machine callbacks (update, enter and exit) to delegates that other code
 * assigns at runtime. A delegate left unassigned is skipped through the null-conditional invoke,
 * so the behaviour can sit on a state without any listener.
 */
using System;
using UnityEngine;

namespace Fenratro.Animation
{
    public class AnimatorEventForwarder : StateMachineBehaviour
    {
        public Action<Animator, AnimatorStateInfo, int> StateUpdate;
        public Action<Animator, AnimatorStateInfo, int> StateEnter;
        public Action<Animator, AnimatorStateInfo, int> StateExit;

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            StateUpdate?.Invoke(animator, stateInfo, layerIndex);
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            StateEnter?.Invoke(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            StateExit?.Invoke(animator, stateInfo, layerIndex);
        }
    }
}
