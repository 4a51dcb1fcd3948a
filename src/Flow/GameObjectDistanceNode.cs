/*
 * Output node giving the world-space distance between two GameObjects supplied by other nodes.
 */
using UnityEngine;

namespace Fenratro.Flow
{
    [GenericTypeConstraint(false, typeof(GameObject))]
    [Description( "計算物件距離" )]
    public class GameObjectDistanceNode : OutputNode<float>
    {
        [Argument("物件 1")]
        public OutputNode<GameObject> gameObjectNode1;
        [Argument("物件 2")]
        public OutputNode<GameObject> gameObjectNode2;

        public override float GetValue()
        {
            // An unconnected input or a null object yields 0, so callers cannot tell that case
            // apart from two objects at the same point.
            if (gameObjectNode1 == null || gameObjectNode2 == null)
                return 0;

            var a = gameObjectNode1.GetValue();
            var b = gameObjectNode2.GetValue();

            if (a == null || b == null)
                return 0;

            return Vector3.Distance(a.transform.position, b.transform.position);
        }
    }

}
