/*
 * Tweens an event cube's model. On completion it writes the final world position and local
 * rotation back into the cube's game data, so the stored state matches where the model ended.
 */
using UnityEngine;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.UI;
using DG.Tweening;
using Fenratro.Utility;
using Fenratro.Flow;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
    [Description("動作/移動及轉向/EventCube 移動 + 旋轉"), MenuOrder(20907)]
    public class EventCubeTransformAction : ObjectTransformAction
    {
        [InputField("EventCube編號")]
        public string evnetCubeId;

        [JsonIgnore]
        private GameObject model;

        protected override GameObject GetObject()
        {
            if (string.IsNullOrEmpty(evnetCubeId))
                return null;

            // Cleared before the lookup, so a failed lookup leaves nothing for OnComplete to write
            // back.
            model = null;

            var ntt = GetEntity(evnetCubeId);
            if (ntt == null) return null;

            model = ntt.GetComponent<EventCubeComponent>()?.Model;
            return model;
        }

        public override void OnComplete()
        {
            // Listeners are notified first; the data write follows.
            base.OnComplete();

            // When no model was found, Start calls OnComplete directly and nothing is written.
            if (model == null)
                return;

            var data = Game.GameData.EventCube[evnetCubeId];

            // Position is saved in world space, while rotation is saved as local Euler angles.
            data.Position = model.transform.position;
            data.Rotation = model.transform.localEulerAngles;
        }

        public override string ToString()
        {
            return $"編號: {evnetCubeId}" + base.ToString();
        }
    }
}
