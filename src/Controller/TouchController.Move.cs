/*
 * Mouse movement over the touch area: while the pointer is inside, each frame in which it has
 * moved reports its new screen position to OnMouseMove.
 */
using UnityEngine;

namespace Fenratro.Controller
{
    public partial class TouchController
    {
        private void OnMove()
        {
            Vector3 position = Input.mousePosition;
            if (position.x == preX && position.y == preY)
                return;
            preX = position.x;
            preY = position.y;
            OnMouseMove?.Invoke(preX, preY);
        }
    }
}
