// Stand-in for MessagePack for Unity's UnityResolver: formatters for the Unity value types a save holds (Unity's StandardResolver family includes it; the NuGet build does not).
using MessagePack;
using MessagePack.Formatters;
using UnityEngine;

namespace MessagePack.Unity
{
	public sealed class UnityResolver : IFormatterResolver
	{
		public static readonly IFormatterResolver Instance = new UnityResolver();

		public IMessagePackFormatter<T> GetFormatter<T>() => Cache<T>.Formatter;

		static class Cache<T>
		{
			/// <summary>
			/// Only Vector2 and Vector3 get a formatter here, and any other type gives null so that
			/// other resolvers are asked. Unity's UnityResolver also handles types such as Vector4,
			/// Quaternion and Color.
			/// </summary>
			public static readonly IMessagePackFormatter<T> Formatter = (IMessagePackFormatter<T>)(
				typeof(T) == typeof(Vector2) ? new Vector2Formatter() :
				typeof(T) == typeof(Vector3) ? (object)new Vector3Formatter() : null);
		}

		sealed class Vector2Formatter : IMessagePackFormatter<Vector2>
		{
			public int Serialize(ref byte[] bytes, int offset, Vector2 value, IFormatterResolver resolver)
			{
				int start = offset;
				offset += MessagePackBinary.WriteArrayHeader(ref bytes, offset, 2);
				offset += MessagePackBinary.WriteSingle(ref bytes, offset, value.x);
				offset += MessagePackBinary.WriteSingle(ref bytes, offset, value.y);
				return offset - start;
			}

			public Vector2 Deserialize(byte[] bytes, int offset, IFormatterResolver resolver, out int readSize)
			{
				float[] v = Read(bytes, offset, 2, out readSize);
				return new Vector2(v[0], v[1]);
			}
		}

		sealed class Vector3Formatter : IMessagePackFormatter<Vector3>
		{
			public int Serialize(ref byte[] bytes, int offset, Vector3 value, IFormatterResolver resolver)
			{
				int start = offset;
				offset += MessagePackBinary.WriteArrayHeader(ref bytes, offset, 3);
				offset += MessagePackBinary.WriteSingle(ref bytes, offset, value.x);
				offset += MessagePackBinary.WriteSingle(ref bytes, offset, value.y);
				offset += MessagePackBinary.WriteSingle(ref bytes, offset, value.z);
				return offset - start;
			}

			public Vector3 Deserialize(byte[] bytes, int offset, IFormatterResolver resolver, out int readSize)
			{
				float[] v = Read(bytes, offset, 3, out readSize);
				return new Vector3(v[0], v[1], v[2]);
			}
		}

		static float[] Read(byte[] bytes, int offset, int count, out int readSize)
		{
			int start = offset;
			// The stored element count is skipped and exactly count floats are read, whereas
			// Unity's formatters read as many elements as are stored and skip any beyond the ones
			// they use.
			MessagePackBinary.ReadArrayHeader(bytes, offset, out int size);
			offset += size;
			float[] v = new float[count];
			for (int i = 0; i < count; i++)
			{
				v[i] = MessagePackBinary.ReadSingle(bytes, offset, out size);
				offset += size;
			}
			readSize = offset - start;
			return v;
		}
	}
}
