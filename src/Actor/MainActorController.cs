/*
 * Sets up the player: it turns root motion off and loads the player Animator controller before
 * base Awake wraps it, and it exposes the jump parameters.
 */
using UnityEngine;

namespace Fenratro.Actor
{
    public class MainActorController : ActorController
    {
        /// <summary>
        /// Rebind reinitializes the Animator for the new controller; base.Awake runs last because
        /// it reads the assigned controller.
        /// </summary>
        protected override void Awake()
        {
            Animator.applyRootMotion = false;
            Animator.runtimeAnimatorController = Game.Resource.Load<RuntimeAnimatorController>("Characters/Animator/Player.controller");
            animator.Rebind();
            base.Awake();
        }

        public bool StartJump
        {
            get => Animator.GetBool("StartJump");
            set => Animator.SetBool("StartJump", value);
        }
        public bool Jump
        {
            // Any assignment fires the Jump trigger; the value is ignored.
            set => Animator.SetTrigger("Jump");
        }
    }
}
