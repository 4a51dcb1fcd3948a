/*
 * Walks a CharacterController each frame along its own forward and right from the Vertical and
 * Horizontal axes, then lets SimpleMove add gravity.
 */
using UnityEngine;

namespace CTS
{
    public class CTSWalk : MonoBehaviour
    {
        public CharacterController m_controller;
        public float m_moveSpeed = 10;

        void Start()
        {
            if (m_controller == null)
                m_controller = GetComponent<CharacterController>();
        }

        void Update()
        {
            if (m_controller != null && m_controller.enabled)
            {
                // Forward/backward
                Vector3 forward = Input.GetAxis("Vertical") * transform.TransformDirection(Vector3.forward) * m_moveSpeed;
                // With Vertical at 1, m_moveSpeed 10 and a 0.02 s frame, this moves 0.2 units
                // forward.
                m_controller.Move(forward * Time.deltaTime);

                // side to side
                Vector3 right = Input.GetAxis("Horizontal") * transform.TransformDirection(Vector3.right) * m_moveSpeed;
                m_controller.Move(right * Time.deltaTime);

                // simple gravity
                m_controller.SimpleMove(Physics.gravity);
            }
        }
    }
}
