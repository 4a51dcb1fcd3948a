/*
 * Plays footstep sounds on the object whose animation fires the node, using its ActorController.
 */
using Fenratro.Actor;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Animation
{
    [EventNode("播放腳步聲")]
    public class FootstepsEventNode : AnimatorEventNode
    {
        public override void Execute(GameObject parent)
        {
            base.Execute(parent);

            var animAgent = parent.GetComponent<ActorController>();
            // An object without an ActorController makes no sound.
            if (animAgent != null)
            {
                animAgent.PlayFootstepsSound();
            }
        }
    }
}
