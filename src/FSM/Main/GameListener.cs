/*
 * The audio listener of the game: it carries an AudioListener and, each frame, stands where its
 * target stands (the player in the world, the acting unit in battle).
 */
using UnityEngine;

namespace Fenratro.FSM.Main
{
    public class GameListener : MonoBehaviour
    {
        public Transform target;

        private void Awake()
        {
            if (GetComponent<AudioListener>() == null)
                gameObject.AddComponent<AudioListener>();
        }

        private void LateUpdate()
        {
            if (target == null)
                return;
            transform.position = target.position;
            transform.rotation = target.rotation;
        }
    }
}
