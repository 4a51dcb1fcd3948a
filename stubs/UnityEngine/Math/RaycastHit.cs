// Stand-in for UnityEngine.RaycastHit (Unity engine): what a physics query hit (the stand-in's queries hit nothing).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
	}
}
