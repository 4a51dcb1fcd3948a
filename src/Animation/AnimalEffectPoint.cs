/*
 * Marks the bones of a model where effects attach (head, body, foot, top); an effect asks it for
 * the transform of its attach point, the model itself when that point is not set.
 */
using UnityEngine;

namespace Fenratro.Animation
{
    public class AnimalEffectPoint : MonoBehaviour
    {
        public Transform head;
        public Transform body;
        public Transform foot;
        public Transform top;

        public Transform GetAttachPointTransform(AnimalAttachPoint point)
        {
            Transform t = null;
            switch (point)
            {
                case AnimalAttachPoint.Head: t = head; break;
                case AnimalAttachPoint.Body: t = body; break;
                case AnimalAttachPoint.Foot: t = foot; break;
                case AnimalAttachPoint.Top: t = top; break;
            }
            return t != null ? t : transform;
        }
    }
}
