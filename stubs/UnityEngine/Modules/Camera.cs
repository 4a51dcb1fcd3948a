// Stand-in for Unity's Camera (Unity engine): a perspective camera whose screen/world mapping is computed from its transform, field of view and the Screen size; nothing is drawn.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (var camera in FindObjectsOfType<Camera>())
					if (camera.isActiveAndEnabled && camera.gameObject.CompareTag("MainCamera"))
						return camera;
				return null;
			}
		}

		float HalfHeight(float depth) => depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		// x, y in pixels; z is the distance in front of the camera along its forward.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			if (h == 0f) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, local.z);
			float x = local.x / (h * aspect), y = local.y / h;
			return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			float x = (Screen.width > 0 ? position.x / Screen.width * 2f - 1f : 0f) * h * aspect;
			float y = (Screen.height > 0 ? position.y / Screen.height * 2f - 1f : 0f) * h;
			return transform.position + transform.rotation * new Vector3(x, y, position.z);
		}

		// Starts on the near plane and points away from the camera through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, (origin - transform.position).normalized);
		}
	}
}
