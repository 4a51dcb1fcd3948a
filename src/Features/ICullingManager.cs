/*
 * Contract for a distance-based culling manager. Components are added, updated or removed together
 * with a Vector3 position. Queries return components by CullingLevel band, or fill index arrays by
 * band or by distance index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Features
{
    public interface ICullingManager
    {
        bool Enabled { get; set; }
        Camera CullingCamera { get; set; }
        Transform ReferenceTransform { get; set; }
        void Add(CullingComponent comp, Vector3 pos);
        void Dispose();
        void Draw();
        IEnumerable<CullingComponent> Query(CullingLevel cullingLevel);
        /// <summary>
        /// Both index queries take the result array by ref, so an implementation may replace it,
        /// and they write from startIndex onward before returning an int.
        /// </summary>
        int QueryIndices(CullingLevel cullingLevel, ref int[] result, int startIndex = 0);
        int QueryIndices(int distanceIndex, ref int[] result, int startIndex = 0);
        void Remove(CullingComponent comp);
        void Update(CullingComponent comp, Vector3 pos);
    }
}
