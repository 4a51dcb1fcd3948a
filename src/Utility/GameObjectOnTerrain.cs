/*
 * Moves a position onto whatever surface a vertical physics raycast finds at its x and z.
 */
using UnityEngine;

namespace Fenratro.Utility
{
    public static class GameObjectOnTerrain
    {
        /// <summary>
        /// 地面上的點: 由上往下打射線, 打到時取其高度, 否則不變
        /// </summary>
        public static Vector3 GetTerrainPoint(Vector3 position)
        {
            // The ray starts 1000 up and runs 2000, reaching surfaces within 1000 above or below.
            if (Physics.Raycast(position + Vector3.up * 1000f, Vector3.down, out RaycastHit hit, 2000f))
                position.y = hit.point.y;
            return position;
        }
    }
}
