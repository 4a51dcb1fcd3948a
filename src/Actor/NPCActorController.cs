/*
 * Prepares an NPC actor on startup by turning off root motion, loading the NPC animator controller
 * and rebinding before base initialization; an editor context-menu entry plays one fixed animation
 * clip.
 */
using Fenratro.Utility;
using System;
using UnityEngine;

namespace Fenratro.Actor
{
    public class NPCActorController : ActorController
    {
        private Timer timer;

        private Action callback;

        protected override void Awake()
        {
            Animator.applyRootMotion = false;
            Animator.runtimeAnimatorController = Game.Resource.Load<RuntimeAnimatorController>("Characters/Animator/NPC.controller");
            animator.Rebind();
            base.Awake();
        }

        public override void ClearAll()
        {
            animator = null;
        }

        [ContextMenu("test")]
        public void test()
        {
            PlayAnimation("skill_MA0001_a02", null);
        }
    }
}
