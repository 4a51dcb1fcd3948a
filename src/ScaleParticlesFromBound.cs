/*
 * Sets this object's scale to the world-space bounds size of the nearest ancestor that has a
 * Collider, found once in Start by walking up the parents.
 */
using UnityEngine;

public class ScaleParticlesFromBound : MonoBehaviour
{
    Collider targetCollider;
    void FindParentCollider(Transform t)
    {
        // The search starts at the parent, so a collider on this object is never used.
        if (t.parent == null) return;
        Collider collider = t.parent.GetComponent<Collider>();
        if (collider == null)
        {
            this.FindParentCollider(t.parent);
        }
        else
        {
            this.targetCollider = collider;
        }
    }
    // Use this for initialization
    void Start()
    {
        this.FindParentCollider(transform);

        // If no ancestor has a collider, the scale stays as it was.
        if (targetCollider == null) return;

        this.transform.localScale = targetCollider.bounds.size;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
