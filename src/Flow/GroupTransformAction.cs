/*
 * Instantly places and rotates several models in one call, from a list of id, position and
 * rotation entries.
 */
using Artemis;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Utility;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Flow
{
    //複數立繪移動
    [MenuOrder(20909)]
    [Description("動作/移動及轉向/一次定位多個 NPC (限定演出用)")]
    public class GroupTransformAction : GameAction
    {

        /// <summary>
        /// Entries are applied in list order, so when an id appears twice the later entry decides
        /// the final placement.
        /// </summary>
        [InputField("位置資訊", false)]
        public List<TransformInfo> infos = new List<TransformInfo>();

        //多組立繪設置
        public class TransformInfo
        {
            [DisplayName("編號")]
            public string id;

            [DisplayName("位置")]
            public Vector3 position;

            [DisplayName("旋轉值")]
            public Vector3 rotation;

            /// <summary>
            /// Not serialized.
            /// </summary>
            [JsonIgnore, DisplayName("位置資訊")]
            public GameObject location;
        }

        //設置立繪移動
        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            for (int i = 0; i < infos.Count; i++)
            {
                var info = infos[i];

                // An id that resolves to no entity is skipped and the remaining entries still run.
                // An empty id resolves to the graph's Entity variable.
                var ntt = GetEntity(info.id);
                if (ntt == null)
                    continue;

                // The model comes from the TargetComponent; an entity without one is left as it
                // is.
                GameObject obj = ntt.GetBaseComponent<TargetComponent>()?.Model;
                // Position goes through the terrain helper and rotation is set directly. Both are
                // always applied, since there are no move or rotate flags here.
                if (obj != null)
                {
                    //位置改 position
                    obj.transform.localPosition = GameObjectOnTerrain.GetTerrainPoint(info.position);

                    //旋轉改 eulerAngles
                    obj.transform.localEulerAngles = info.rotation;

                    if (!obj.activeSelf)
                    {
                        obj.SetActive(true);
                    }
                }
            }

            // Returns true even when some or all entries were skipped.
            return true;
        }
    }
}
