/*
 * Converts a Texture2D to and from a JSON string holding base64-encoded PNG bytes.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Fenratro.Utility
{
	public class Texture2DJsonConverter : JsonConverter
	{
		public override bool CanConvert(System.Type objectType)
		{
			return objectType == typeof(Texture2D);
		}

		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
			var base64 = (string)reader.Value;
			var bytes = System.Convert.FromBase64String(base64);
			// The 64 by 64 size is only a starting point; LoadImage resizes the texture to the
			// decoded image.
			var texture2D = new Texture2D(64, 64);
			texture2D.LoadImage(bytes);
			return texture2D;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			Texture2D texture = value as Texture2D;
			// EncodeToPNG needs a texture whose pixels are readable.
			var bytes = texture.EncodeToPNG();
			var base64 = System.Convert.ToBase64String(bytes);
			writer.WriteValue(base64);
		}
	}
}
