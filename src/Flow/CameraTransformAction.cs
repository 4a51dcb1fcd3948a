/*
 * Tweens the main camera's local position and rotation, reusing the shared object-transform
 * sequence logic.
 */
using UnityEngine;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.UI;
using DG.Tweening;
using Fenratro.Utility;
using Fenratro.Flow;

namespace Fenratro.Flow
{
    [Description("動作/移動及轉向/Camera 移動 + 旋轉"), MenuOrder(20908)]
    public class CameraTransformAction : ObjectTransformAction
    {
        public int fieldOfView = 45;

        public override bool GetValue()
        {
            // Outside play mode the base tween is never built, so Start falls through to
            // OnComplete at once.
            if (!Application.isPlaying)
                return false;

            return base.GetValue();
        }

        protected override GameObject GetObject()
        {
            return Game.MainCamera.gameObject;
        }

        public override string ToString()
        {
            return "攝影機" + base.ToString();
        }
    }
}
