/*
 * An effect node that only fires when the ground under the player matches its chosen type, either
 * water or any other layer. Ground is judged by the layer of the player's closest-hit collider.
 * When no player exists, a fixed test type stands in, so only Normal nodes fire.
 */
using Fenratro.Flow;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Fenratro.Animation
{
    [EventNode("播放特效 (地板類型)")]
    public class GroundConditionEffectNode : EffectEventNode
    {
        public enum GroundType
        {
            [DisplayName("預設地板")]
            Normal,
            [DisplayName("水面")]
            Water,
        }

        [InputField("地板類型", false)]
        public GroundType groundType;

        /// <summary>
        /// Fixed at Normal. It is compared only when there is no player.
        /// </summary>
        static GroundType testGroundType = GroundType.Normal;
        /// <summary>
        /// Resolved once, when the class initializes.
        /// </summary>
        static int waterLayer = LayerMask.NameToLayer("Water");

        public override void Execute(GameObject parent)
        {
            var playerController = Game.EntityManager.GetComponent<FSM.Player.PlayerStateMachine>(GameConfig.Player);
            // Without a player, a node fires only if its type equals testGroundType.
            if (playerController == null)
            {
                if (testGroundType == groundType)
                {
                    base.Execute(parent);
                }
                return;
            }

            var collider = playerController.ClosetHit.collider;
            // No ground hit means no effect, whatever the type.
            if (collider == null)
                return;

            switch (groundType)
            {
                case GroundType.Normal:
                    // Normal counts every layer except water as ground.
                    if (collider.gameObject.layer != waterLayer)
                        base.Execute(parent);
                    break;
                case GroundType.Water:
                    if (collider.gameObject.layer == waterLayer)
                        base.Execute(parent);
                    break;
            }
        }
    }
}
