/*
 * Saves and restores a GameCamera's mode, anchor point and change time. Record copies these from
 * the camera and Write copies them back. The anchor is written to JSON through
 * ShortVector3JsonConverter.
 */
using UnityEngine;
using Fenratro.Data.Converter;
using Newtonsoft.Json;
namespace Fenratro.Data
{
    public class GameCameraData
    {
        public Components.GameCamera.CameraMode Mode { get; set; }
        [JsonConverter(typeof(ShortVector3JsonConverter))]
        public Vector3 AnchorPoint { get; set; }
        public float ChangeTime { get; set; }
        public void Record(Components.GameCamera camera)
        {
            Mode = camera.Mode;
            AnchorPoint = camera.anchorPoint;
            ChangeTime = camera.changeTime;
        }
        public void Write(Components.GameCamera camera)
        {
            camera.anchorPoint = AnchorPoint;
            camera.changeTime = ChangeTime;
            // Mode is assigned last, so the anchor and change time are already on the camera when
            // the mode changes.
            camera.Mode = Mode;
        }
    }
}
