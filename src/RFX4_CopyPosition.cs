/*
 * Each frame moves this object to CopiedTransform's world position and leaves its rotation
 * unchanged.
 */
using UnityEngine;

public class RFX4_CopyPosition : MonoBehaviour
{
    public Transform CopiedTransform;

    private Transform t;

    void Start()
    {
        t = transform;

    }
    void Update()
    {
        t.position = CopiedTransform.position;
    }
}
