/*
 * Adds a small trigger sphere to a child RFX1_TransformMotion. When that motion reports a
 * collision with an object holding an RFX1_ShieldCollisionTrigger, the hit and this object go to
 * the trigger. The sphere is then disabled until this object is enabled again.
 */
using UnityEngine;

public class RFX1_ShieldInteraction : MonoBehaviour
{

    private RFX1_TransformMotion transformMotion;
    SphereCollider coll;
    // Use this for initialization
    void Start()
    {
        transformMotion = GetComponentInChildren<RFX1_TransformMotion>();
        if (transformMotion != null)
        {
            transformMotion.CollisionEnter += TransformMotion_CollisionEnter;
            coll = transformMotion.gameObject.AddComponent<SphereCollider>();
            coll.radius = 0.1f;
            coll.isTrigger = true;
                }

    }

    private void TransformMotion_CollisionEnter(object sender, RFX1_TransformMotion.RFX1_CollisionInfo e)
    {
        var shieldTrigger = e.Hit.transform.GetComponentInChildren<RFX1_ShieldCollisionTrigger>();
        if (shieldTrigger == null) return;
        shieldTrigger.OnCollision(e.Hit, this.gameObject);
        coll.enabled = false;
    }

    private void OnEnable()
    {
        // coll is null on the first enable because OnEnable runs before Start.
        if (coll != null) coll.enabled = true;
    }
    // Update is called once per frame
    void Update()
    {

    }
}
