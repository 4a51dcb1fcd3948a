// Stand-in for Unity's colliders, rigidbodies, character controller and terrain (Unity engine): shapes and settings are kept, moves go straight to the transform; nothing is simulated.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		// World box of the shape (scaled by the transform, rotation left out).
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		internal Bounds Box(Vector3 center, Vector3 size)
			=> new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds => Box(center, size);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds => Box(center, Vector3.one * (2f * radius));
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public override Bounds bounds => Box(center, new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius));
	}

	public class Rigidbody : Component
	{
		public float mass { get; set; } = 1f;
		public RigidbodyConstraints constraints { get; set; }
		public void MovePosition(Vector3 position) => transform.position = position;
	}

	public class CharacterController : Collider
	{

		// There are no colliders to meet: the move is made whole and touches nothing.
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position += motion;
			return CollisionFlags.None;
		}

		// Speed in units per second along the ground; gravity is left out (there is no ground to fall to).
		public bool SimpleMove(Vector3 speed)
		{
			transform.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
			return true;
		}
	}

	[System.Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class TerrainCollider : Collider
	{
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData { get; set; }
	}

	public class TerrainData : Object
	{
		public Vector3 size { get; set; }
		public int alphamapWidth { get; set; }
		public int alphamapHeight { get; set; }
		public int alphamapLayers { get; set; }
		// Weights of each layer over the area; with no painted layers every weight is 0.
		public float[,,] GetAlphamaps(int x, int y, int width, int height) => new float[height, width, alphamapLayers];
	}
}
