/*
 * Turns the object every frame to face the same way as the camera. The camera comes from
 * Game.MainCamera at start or, while that is null, from the object tagged MainCamera.
 */
using UnityEngine;

namespace Fenratro.Utility
{
    public class FaceToMainCamera : MonoBehaviour
    {
        public Camera Camera;

        void Start()
        {
            Camera = Game.MainCamera.Camera;
        }

        void Update()
        {
            if (Camera == null)
            {
                GameObject cameraObject = GameObject.FindWithTag("MainCamera");
                if (cameraObject != null)
                    Camera = cameraObject.GetComponent<Camera>();
            }
            else
                transform.LookAt(transform.position + Camera.transform.rotation * Vector3.forward,
                    Camera.transform.rotation * Vector3.up);
        }
    }
}
