using System;
using System.Collections.Generic;

using UnityEngine;

namespace Fenratro.Events
{
    /// <summary>
    /// 特效事件的參數
    /// </summary>
	public class EffectEventArgs : EventArgs
	{
        /// <summary>
        /// 起始物件
        /// </summary>
		public GameObject Source { get; set; }
        /// <summary>
        /// 特效時間
        /// </summary>
		public float Duration { get; set; }
        /// <summary>
        /// 特效物件路徑
        /// </summary>
		public string PrefabPath { get; set; }
        /// <summary>
        /// 父物件路徑
        /// </summary>
		public string ParentPath { get; set; }
        /// <summary>
        /// 起始位置
        /// </summary>
		public Vector3 Position { get; set; }
        /// <summary>
        /// 起始方向
        /// </summary>
		public Vector3 Rotation { get; set; }
        /// <summary>
        /// 大小
        /// </summary>
		public Vector3 Scale { get; set; }
        /// <summary>
        /// 只選中的目標
        /// </summary>
		public bool OnlySelect { get; set; }
        /// <summary>
        /// 無視父物件
        /// </summary>
		public bool IgnoreParent { get; set; }
        /// <summary>
        /// 無視父物件的方向
        /// </summary>
		public bool IgnoreParentRotation { get; set; }
        /// <summary>
        /// 在目標動畫掛點上
        /// </summary>
		public bool IsOnTarget { get; set; }
		/// <summary>
		/// 是否為發射器
		/// </summary>
		public bool IsEmitter { get; set; }
		public bool IsEmitReverse { get; set; }
		public bool IsEmitForward { get; set; }
		/// <summary>
		/// 掛點路徑
		/// </summary>
		public string AttachPointPath { get; set; }
		/// <summary>
		/// 目標
		/// </summary>
		public List<GameObject> Target { get; set; }
		/// <summary>
		/// 父物件預設掛點
		/// </summary>
		public Animation.AnimalAttachPoint ParentAttachPoint { get; set; }
        /// <summary>
        /// 目標物件預設掛點
        /// </summary>
        public Animation.AnimalAttachPoint TargetAttachPoint { get; set; }
        /// <summary>
        /// 原本角色顯示 特效結束後恢復顯示
        /// </summary>
        public bool IsShowSumon { get; set; }
	}
}
