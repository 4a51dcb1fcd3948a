// Stand-in for Unity's VertexHelper (Unity UI): the vertices and triangles of a UI mesh being built.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<Vector3> positions = new List<Vector3>();
        readonly List<Color> colors = new List<Color>();
        readonly List<Vector2> uvs = new List<Vector2>();
        readonly List<int> indices = new List<int>();

        public void Clear()
        {
            positions.Clear();
            colors.Clear();
            uvs.Clear();
            indices.Clear();
        }

        /// <summary>
        /// Unity's AddVert also stores a default normal and tangent; this stub keeps only these
        /// three.
        /// </summary>
        public void AddVert(Vector3 position, Color color, Vector2 uv0)
        {
            positions.Add(position);
            colors.Add(color);
            uvs.Add(uv0);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }
    }
}
