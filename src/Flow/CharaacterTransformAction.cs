/*
 * Instantly places and/or rotates a character's model, with subclasses supplying only the entity
 * id. The model is taken from the entity's ObjectComponent, moved onto the terrain point, rotated
 * and switched on, all in one call with no tween.
 */
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Utility;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.Flow
{
    public abstract class CharaacterTransformAction : GameAction
    {
        [InputField("位置", false)]
        public Vector3 position;

        [InputField("旋轉", false)]
        public Vector3 rotation;

        [InputField("是否移動")]
        public bool isMove = true;

        [InputField("是否旋轉")]
        public bool isRotate = false;

        /// <summary>
        /// Last model found by GetValue; not serialized.
        /// </summary>
        [JsonIgnore]
        public GameObject obj;

        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            // A missing entity makes GetValue return false; for a non-empty id GetEntity has
            // already logged it.
            var entity = GetEntity(GetId());
            if (entity == null) return false;

            obj = entity.GetBaseComponent<ObjectComponent>()?.Model;

            if (obj != null)
            {
                if (isMove)
                {
                    // The stored position goes through the terrain helper first, so the model sits
                    // at the point it returns rather than at the raw value.
                    obj.transform.localPosition = GameObjectOnTerrain.GetTerrainPoint(position);
                }

                if (isRotate)
                {
                    obj.transform.localRotation = Quaternion.Euler(rotation);
                }

                // The model is activated whenever it is found, even when neither move nor rotate
                // is enabled.
                obj.SetActive(true);
            }

            // Returns true once the entity exists, even if it has no model.
            return true;
        }

        public override string ToString()
        {
            var moveTxt = isMove ? "\n瞬移" : string.Empty;
            var rotateTxt = isRotate ? "\n瞬轉" : string.Empty;
            return $"編號: {GetId()} {moveTxt} {rotateTxt}";
        }
    }
}
