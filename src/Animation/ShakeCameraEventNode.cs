/*
 * Shakes the main camera with the node's duration, strength, vibrato and fade settings. If no
 * GameCamera is registered yet, one is added to the first Camera found in the scene. The parent
 * object plays no part.
 */
using Fenratro.Components;
using Fenratro.Utility;
using UnityEngine;
using static Fenratro.Components.GameCamera;

namespace Fenratro.Animation
{
    [EventNode("攝影機震動")]
    public class ShakeCameraEventNode : AnimatorEventNode
    {
        [Flow.InputField("持續時間", false)]
        public float duration = 1f;
        [Flow.InputField("強度", false)]
        public float level = 0.5f;
        [Flow.InputField("速度", false)]
        public int vibrato = 10;
        [Flow.InputField("是否淡出(如果有勾, 不會無限撥放)", false)]
        public bool fadeOut = true;

        /// <summary>
        /// Fixed values passed to ShakeCamera; the editor does not expose them.
        /// </summary>
        float random = 90f;
        bool snapping = false;
        GameCamera.CameraMode mode = GameCamera.CameraMode.Follow;

        public override void Execute()
        {
            base.Execute();
            // The loop argument is 0 when the shake fades out and -1 otherwise.
            var loop = fadeOut ? 0 : -1;

            if (Game.MainCamera == null)
            {
                var mainCamera = GameObject.FindObjectOfType<Camera>();
                // Registers the new component as Game.MainCamera, so later nodes reuse it.
                Game.MainCamera = mainCamera.gameObject.AddComponentIfNotExist<GameCamera>();
            }

            // Stores the camera's mode from the time the shake started.
            mode = Game.MainCamera.Mode;

            Game.MainCamera.ShakeCamera(duration, level, vibrato, random, snapping, fadeOut, loop);
        }

        public override void Execute(GameObject parent) => Execute();
    }
}
