/*
 * Defines one battle grid row from the data table: the map it belongs to, a remark, a layout type
 * flag, and the grid's center position and rotation, each parsed by Vector3Converter. It also
 * holds the list of CellData cells, parsed by CellDataConverter. Position, EulerAngles and
 * AllCells raise change notifications through the inherited OnPropertyChanged when their value
 * changes.
 */
using System.Collections.Generic;
using System.ComponentModel;

using FileHelpers;

using Fenratro.Data.Converter;

using UnityEngine;

namespace Fenratro.Data
{
    /// <summary>
    /// 戰鬥格數據
    /// </summary>
    public class BattleGrid : Item
    {
        /// <summary>
        /// 場景的編號
        /// </summary>
        [FieldOrder(5)]
        [DisplayName("場景編號")]
        public string MapId;
        /// <summary>
        /// 格數的備註
        /// </summary>
        [FieldOrder(8)]
        [DisplayName("備註")]
        public string Remark;
        /// <summary>
        /// 格數的排序
        /// 0 為偶數 11 ， 1 為奇數 00
        /// </summary>
        [DisplayName("格子方向")]
        [FieldOrder(10)]
        public int LayoutType;

        /// <summary>
        /// Backing field for the grid's center position.
        /// </summary>
        [FieldOrder(20), FieldConverter(typeof(Vector3Converter))]
        private Vector3 position;
        /// <summary>
        /// 格數的位置
        /// </summary>
        [DisplayName("中心點的位置")]
        [FieldOrder(20)]
        [FieldConverter(typeof(Vector3Converter))]
        public Vector3 Position
        {
            get => position;
            set
            {
                // Unity's Vector3 equality is approximate, so a change too small to pass that
                // comparison raises no notification.
                if (position == value)
                    return;
                position = value;
                OnPropertyChanged(nameof(Position));
            }
        }
        [FieldOrder(30), FieldConverter(typeof(Vector3Converter))]
        private Vector3 eulerAngles;
        /// <summary>
        /// 格數的方向
        /// </summary>
        [FieldOrder(30)]
        [DisplayName("中心點的方向")]
        [FieldConverter(typeof(Vector3Converter))]
        public Vector3 EulerAngles
        {
            get => eulerAngles;
            set
            {
                // Uses the same approximate Vector3 comparison as Position.
                if (eulerAngles == value)
                    return;
                eulerAngles = value;
                OnPropertyChanged(nameof(EulerAngles));
            }
        }

        /// <summary>
        /// Starts as an empty list so AllCells is never null before a row is parsed.
        /// </summary>
        [FieldConverter(typeof(CellDataConverter)), FieldOrder(40)]
        private List<CellData> allCells = new List<CellData>();
        /// <summary>
        /// 每個格子數據
        /// </summary>
        [FieldConverter(typeof(CellDataConverter))]
        [FieldOrder(40)]
        [DisplayName("所有格子的資料")]
        public List<CellData> AllCells
        {
            get => allCells;
            set
            {
                // Compares references only, so editing cells inside the current list raises no
                // notification.
                if (allCells == value)
                    return;
                allCells = value;
                OnPropertyChanged(nameof(AllCells));
            }
        }
    }
}
