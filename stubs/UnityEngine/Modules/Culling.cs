// Stand-in for Unity's CullingGroup API (Unity engine): spheres are sorted into distance bands from the reference point each frame and changes are reported; everything counts as visible (nothing renders).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct BoundingSphere
	{
		public Vector3 position;
		public float radius;
		public BoundingSphere(Vector3 pos, float rad) { position = pos; radius = rad; }
	}

	public struct CullingGroupEvent
	{
		public int index { get; internal set; }
		public int currentDistance { get; internal set; }
		public int previousDistance { get; internal set; }
		public bool isVisible { get; internal set; }
		public bool wasVisible { get; internal set; }
	}

	public class CullingGroup : System.IDisposable
	{
		public delegate void StateChanged(CullingGroupEvent sphere);

		static readonly List<CullingGroup> live = new List<CullingGroup>();

		BoundingSphere[] spheres = new BoundingSphere[0];
		int count;
		float[] distances = new float[0];
		Transform referenceTransform;
		Vector3 referencePoint;
		int[] bands = new int[0];
		bool[] visible = new bool[0];

		public CullingGroup() { live.Add(this); }

		public bool enabled { get; set; } = true;
		/// <summary>
		/// Kept here but never read: Unity judges each sphere's isVisible against this camera's
		/// view, while Evaluate in this stub marks every sphere visible whatever the camera.
		/// </summary>
		public Camera targetCamera { get; set; }
		public StateChanged onStateChanged { get; set; }

		public void SetBoundingSpheres(BoundingSphere[] array) { spheres = array ?? new BoundingSphere[0]; count = spheres.Length; }
		public void SetBoundingSphereCount(int count) => this.count = count;
		public void SetBoundingDistances(float[] distances) => this.distances = distances ?? new float[0];
		public void SetDistanceReferencePoint(Transform transform) => referenceTransform = transform;
		public void SetDistanceReferencePoint(Vector3 point) { referenceTransform = null; referencePoint = point; }
		public int GetDistance(int index) => index < bands.Length ? bands[index] : 0;
		public void Dispose() => live.Remove(this);

		// Called once a frame by the frame loop.
		internal static void UpdateAll()
		{
			foreach (var group in live.ToArray()) group.Evaluate();
		}

		void Evaluate()
		{
			if (!enabled) return;
			int n = System.Math.Min(count, spheres.Length);
			if (bands.Length < n) { System.Array.Resize(ref bands, n); System.Array.Resize(ref visible, n); }
			Vector3 from = referenceTransform != null ? referenceTransform.position : referencePoint;
			for (int i = 0; i < n; i++)
			{
				float d = Vector3.Distance(from, spheres[i].position) - spheres[i].radius;
				int band = 0;
				while (band < distances.Length && d > distances[band]) band++;
				if (band == bands[i] && visible[i]) continue;
				var e = new CullingGroupEvent { index = i, currentDistance = band, previousDistance = bands[i], isVisible = true, wasVisible = visible[i] };
				bands[i] = band;
				visible[i] = true;
				onStateChanged?.Invoke(e);
			}
		}
	}
}
