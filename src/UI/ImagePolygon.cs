/*
 * Replaces an Image's mesh with a filled polygon whose corners sit at equal angles around the
 * local origin, each at distance length scaled by a per-corner factor. SetLengthPercent stores
 * those factors and SetVerticesDirty asks the Image to rebuild, after which the UI calls
 * ModifyMesh to build the vertices and triangles and pass the corner positions to OnVertexChanged
 * listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    [AddComponentMenu("UI/Effects/ImagePolygon"), RequireComponent(typeof(Image))]
    public class ImagePolygon : BaseMeshEffect
    {
        [SerializeField]
        private int vertexCount;

        [SerializeField]
        private float length;

        public event Action<Vector3[]> OnVertexChanged;

        private Vector3[] vertexs;
        private float[] percent;
        private Image image;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive() || vertexCount <= 0)
                return;

            // The Image's own quad is discarded; every vertex uses the Image color and a zero UV.
            vh.Clear();
            vertexs = new Vector3[vertexCount];
            float[] vertexPercent = new float[vertexCount];

            // Corners without a stored factor default to 1, i.e. the full length.
            for (int i = 0; i < vertexPercent.Length; i++)
            {
                if (percent == null || i >= percent.Length)
                    vertexPercent[i] = 1;
                else
                    vertexPercent[i] = percent[i];
            }
            if (image == null)
                image = GetComponent<Image>();
            var color = image.color;

            float angle = 0;
            // E.g. 5 corners are 72 degrees apart, the first on the +x axis.
            float unitAngle = 360f / vertexCount;
            for (int i = 0; i < vertexCount; i++)
            {
                Vector3 direction = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right;
                vertexs[i] = direction * length * vertexPercent[i];
                vh.AddVert(vertexs[i], color, Vector2.zero);
                angle += unitAngle;
            }
            // Triangulates by joining every other corner, then repeating on the remaining corners
            // with double the step. With 5 corners the first pass adds (0,1,2) and (2,3,4), and
            // the second, with step 2, adds (0,2,4).
            int triangleCount = vertexCount / 2;
            int indexInterval = 1;
            int next = vertexCount;

            while (triangleCount != 0)
            {
                for (int j = 0; j < triangleCount; j++)
                {
                    int index0 = j * (2 * indexInterval);
                    int index1 = index0 + indexInterval;
                    int index2 = index1 + indexInterval;
                    // Wraps the last triangle of a pass back to corner 0.
                    if (index2 >= vertexCount)
                        index2 = 0;
                    vh.AddTriangle(index0, index1, index2);
                }
                next -= triangleCount;
                triangleCount = next / 2;
                indexInterval += indexInterval;
            }
            if (OnVertexChanged != null)
                OnVertexChanged(vertexs);
        }

        /// <summary>
        /// Only stores the factor; call SetVerticesDirty afterwards to see it. The array is grown
        /// to vertexCount on demand, keeping old factors and filling new slots with 1.
        /// </summary>
        public void SetLengthPercent(int index, float percent)
        {
            if (this.percent == null || this.percent.Length < vertexCount)
            {
                float[] old = this.percent;
                this.percent = new float[vertexCount];
                for (int i = 0; i < vertexCount; i++)
                    this.percent[i] = (old != null && i < old.Length) ? old[i] : 1;
            }
            this.percent[index] = percent;
        }

        public void SetVerticesDirty()
        {
            if (image == null)
                image = GetComponent<Image>();
            image.SetVerticesDirty();
        }
    }
}
