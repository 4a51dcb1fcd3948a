// Stand-in for Unity's renderers, materials, shaders, textures, sprites, lights, particles and render settings (Unity engine, UnityEngine.Rendering): values are kept, nothing is drawn.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material[] materials { get; set; } = new Material[0];
		/// <summary>
		/// Unity's materials getter hands back per-renderer copies, while here materials,
		/// sharedMaterials, material and sharedMaterial all share one array, so a change through
		/// one shows in all.
		/// </summary>
		public Material[] sharedMaterials { get => materials; set => materials = value; }
		public Material material
		{
			get => materials.Length > 0 ? materials[0] : null;
			set { if (materials.Length == 0) materials = new Material[1]; materials[0] = value; }
		}
		public Material sharedMaterial { get => material; set => material = value; }
		// No mesh is drawn: the bounds are an empty box at the object's position.
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public Mesh sharedMesh { get; set; }
	}

	public class Mesh : Object
	{
		public Mesh() { }
	}

	public class Material : Object
	{
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		/// <summary>
		/// Unity stores the texture under the property name; this stub ignores both arguments and
		/// keeps nothing.
		/// </summary>
		public void SetTexture(string name, Texture value) { }
	}

	public class MaterialPropertyBlock
	{
	}

	public class Shader : Object
	{
		public static void SetGlobalVector(string name, Vector4 value) { }
	}

	public class ShaderVariantCollection : Object
	{
		public ShaderVariantCollection() { }
		public void WarmUp() { }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		byte[] image;

		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

		// Keeps the bytes; a PNG gives the texture its size (read from the IHDR chunk).
		public bool LoadImage(byte[] data)
		{
			// Only data whose second to fourth bytes read "PNG" is taken, so a JPEG, which Unity
			// loads, gives false here and leaves the texture unchanged.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			image = data;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}

		// The loaded image, or a blank (transparent) PNG of the texture's size.
		public byte[] EncodeToPNG()
		{
			if (image != null) return image;
			int w = System.Math.Max(1, width), h = System.Math.Max(1, height);
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				z.Write(new byte[(w * 4 + 1) * h]);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			BigEndian(ihdr, 0, w); BigEndian(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			BigEndian(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			uint crc = 0xFFFFFFFF;
			void Add(byte x) { crc ^= x; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1)); }
			for (int i = 4; i < 8; i++) Add(head[i]);
			foreach (var x in data) Add(x);
			var tail = new byte[4];
			BigEndian(tail, 0, (int)~crc);
			s.Write(head); s.Write(data); s.Write(tail);
		}
	}

	// Nothing renders, so the screen read is a blank picture of the screen's size.
	public static class ScreenCapture
	{
		public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);
	}

	public static class ImageConversion
	{
		public static bool LoadImage(Texture2D tex, byte[] data) => tex.LoadImage(data);
	}

	public class RenderTexture : Texture
	{
		public RenderTexture() { }
	}

	public class Sprite : Object
	{
		public Sprite() { }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
			=> new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : string.Empty };
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

	public class ParticleSystem : Component
	{
		public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { }
	}

	public class ComputeBuffer
	{
	}

	public static class QualitySettings
	{
		public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		public static int shadowCascades { get; set; } = 4;
		public static int vSyncCount { get; set; } = 1;
		/// <summary>
		/// Unity switches to the level at the index given; this empty body changes no setting and
		/// ignores both arguments.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
	}

	public static class RenderSettings
	{
		public static Rendering.AmbientMode ambientMode { get; set; }
		public static float ambientIntensity { get; set; } = 1f;
		public static Color ambientLight { get; set; }
		public static Color ambientSkyColor { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static Color fogColor { get; set; }
		public static Material skybox { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class GUILayout
	{
		public static bool Button(string text) => false;
		public static void BeginVertical() { }
		public static void EndVertical() { }
	}
}

namespace UnityEngine.Rendering
{
	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}
