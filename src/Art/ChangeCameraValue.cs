/*
 * Trigger volume that, when an object tagged Player enters, pushes its anchor point and change
 * time to the scene's GameCamera and, if game data exists, also records both through
 * WriteCameraInfoInCinematic.
 */
using Fenratro.Art;
using Fenratro.Components;
using UnityEngine;

namespace Fenratro.Art
{
    public class ChangeCameraValue : MonoBehaviour
    {
        [Tooltip("定位點")]
        public Vector3 anchorPoint;
        [Tooltip("轉換時間")]
        public float changeTime;

        private BoxCollider box_collider;
        /// <summary>
        /// Fetches the BoxCollider on the same GameObject on first access and caches it.
        /// </summary>
        public BoxCollider Box { get { if (box_collider == null) box_collider = GetComponent<BoxCollider>(); return box_collider; } }

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag == "Player")
            {
                GameCamera camera = FindObjectOfType<GameCamera>();
                camera.AnchorPoint = anchorPoint;
                camera.changeTime = changeTime;
                if (Game.GameData != null)
                {
                    Game.GameData.WriteCameraInfoInCinematic(anchorPoint, changeTime);
                }
            }
        }
    }
}
