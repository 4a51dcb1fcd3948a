/*
 * Weather states numbered from 1, sunny or rainy, with no zero member.
 */
using System.ComponentModel;

namespace Fenratro.Data
{
    public enum WeatherType
    {
        [DisplayName("晴")] Sunny = 1,

        [DisplayName("雨")] Rainy = 2,
    }
}
