/*
 * Holds three colours and an opacity as one set. The colours start white and the opacity at zero,
 * and each colour is written to JSON through ShortColorConverter.
 */
using Fenratro.Data.Converter;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.Data
{
    public class ColorChannel
    {
        [JsonConverter(typeof(ShortColorConverter))]
        public Color Channel_1 { get; set; } = Color.white;

        [JsonConverter(typeof(ShortColorConverter))]
        public Color Channel_2 { get; set; } = Color.white;

        [JsonConverter(typeof(ShortColorConverter))]
        public Color Channel_3 { get; set; } = Color.white;

        public float Opacity { get; set; } = 0.0f;
    }
}
