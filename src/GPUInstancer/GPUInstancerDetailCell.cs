/*
 * Holds per-cell terrain detail data for instanced rendering: instance matrices and compute
 * buffers keyed by int, height and detail maps, and counts.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;
using GPUInstancer;

namespace GPUInstancer
{
    public class GPUInstancerDetailCell : GPUInstancerCell
    {
        public Dictionary<int, Matrix4x4[]> detailInstanceList;
        public Dictionary<int, ComputeBuffer> detailInstanceBuffers;
        public float[] heightMapData;
        public List<int[]> detailMapData;
        public List<int> totalDetailCounts;
        public Vector3 instanceStartPosition;

        /// <summary>
        /// Cells use X and Z coordinates only, so coordY is always 0.
        /// </summary>
        public GPUInstancerDetailCell(int coordX, int coordZ)
        {
            this.coordX = coordX;
            this.coordY = 0;
            this.coordZ = coordZ;
        }
    }
}
