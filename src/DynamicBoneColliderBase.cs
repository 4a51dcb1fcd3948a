/*
 * Base for colliders that act on dynamic-bone particles. Subclasses override Collide to move a
 * particle, using this axis, center offset and inside/outside mode.
 */
using UnityEngine;

public class DynamicBoneColliderBase : MonoBehaviour {
    public enum Direction {
        X,
        Y,
        Z
    }

    public enum Bound {
        Outside,
        Inside
    }

    public Direction m_Direction = Direction.Y;
    public Vector3 m_Center = Vector3.zero;
    public Bound m_Bound = Bound.Outside;

    public virtual void Collide(ref Vector3 particlePosition, float particleRadius) { }
}
