/*
 * Describes one cell of a battle grid: its world position, a 2D coordinate, a number, a
 * walkability flag, a display flag and an element. All are JSON-serializable with custom vector
 * converters. GetKey turns the coordinate into a string key.
 */
using System.ComponentModel;


using FileHelpers;

using Newtonsoft.Json;

using DG.Tweening;
using Fenratro.Resource;
using Fenratro.Utility;
using UnityEngine;
using Fenratro.Data.Converter;

namespace Fenratro.Data
{
    public class CellData
    {
        /// <summary>
        /// Builds a cube-coordinate key by deriving z so that x + y + z = 0. The float components
        /// are truncated by the int cast, so Coord (2, -1) gives "2,-1,-1", and 1.7 is treated as
        /// 1.
        /// </summary>
        public string GetKey()
        {
            int x = (int)Coord.x;
            int y = (int)Coord.y;
            int z = -x - y;
            return $"{x},{y},{z}";
        }

        /// <summary>
        /// 格子的位置
        /// </summary>
        [DisplayName("格子的位置")]
        [JsonConverter(typeof(Vector3JsonConverter))]
        public Vector3 Pos { get; set; } = Vector3.zero;
        /// <summary>
        /// 座標
        /// </summary>
        [JsonConverter(typeof(Vector2JsonConverter))]
        [DisplayName("格子的座標")]
        public Vector2 Coord { get; set; } = Vector2.zero;
        /// <summary>
        /// 格子的編號
        /// </summary>
        [DisplayName("格子的編號")]
        public int CellNumber { get; set; } = 0;
        /// <summary>
        /// 是否可以移動
        /// </summary>
        [DisplayName("是否可以移動")]
        public bool Walkable { get; set; } = true;
        /// <summary>
        /// 是否顯示
        /// </summary>
        [DisplayName("是否顯示")]
        public bool InActive { get; set; } = true;
        /// <summary>
        /// 五行單位
        /// </summary>
        [DisplayName("五行單位")]
        public Element Element { get; set; } = Element.None;
    }
}
