/*
 * Each frame places the camera distance units from the target, along a world-space rotation of
 * rotationX pitch and rotationY yaw. It then aims the camera at a point LookHight above the
 * target.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/OrbitCam")]
public class OrbitCam : MonoBehaviour {
    public Transform target;
    public float LookHight = 0f;
    private float lookHightAdjust = 0.1f;
    public float distance = 3f;
    public float minidistance = 2f;
    public float maxidistance = 50f;
    private float distanceAdjust = 1f;
    public float rotationY = 180f;
    private float minimumY = -360f;
    private float maximumY = 360f;
    private float rotationYAdjust = 1f;
    public float rotationX = 50f;
    private float minimumX = -360f;
    private float maximumX = 360f;
    private float rotationXAdjust = 1f;
    private Quaternion yQuaternion;
    private Quaternion xQuaternion;

    public void Update() {
        if (target == null) return;
        transform.position = target.position;
        // LookAt below overwrites this rotation, and the offset uses world axes, so turning the
        // target does not swing the camera.
        transform.rotation = target.rotation;
        var rot = Quaternion.Euler(rotationX, rotationY + 0f, 0);
        var offset = new Vector3(0f, 0f, -distance);

        // Example: with rotationX 50, rotationY 180 and distance 3, the offset is about (0, 2.30,
        // 1.93), so the camera sits above the target on its +Z side.
        transform.position += rot * offset;

        transform.LookAt(target.position + new Vector3(0f, LookHight, 0f));
    }
    private float ClampAngle(float angle, float min, float max) {
        if (angle < min)
            angle += max;
        if (angle > max)
            angle -= max;
        return Mathf.Clamp(angle, min, max);
    }
}
