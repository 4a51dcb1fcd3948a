/*
 * Holds a jump force and a force mode as named inspector settings for a player state, plus two
 * private working vectors for direction and movement.
 */
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.FSM.Player
{
    public class Jump : PlayerState
    {
        [DisplayName("跳躍力道")]
        public float jumpForce = 5f;
        [DisplayName("跳躍力量類型")]
        public ForceMode forceMode = ForceMode.Impulse;
        private Vector3 playerNewForward;
        private Vector3 moveVector;

    }
}
