using System;

using UnityEngine;

namespace Fenratro.Events
{
    /// <summary>
    /// 角色位置變化事件的參數
    /// </summary>
    /// <remarks>只有在有位置方向變化時發送事件，避免在每次跑地圖一直自動發送事件</remarks>
    public class ActorPositionChangeEventArgs : EventArgs 
	{
		/// <summary>
		/// 角色
		/// </summary>
		public GameObject Actor { get; set; }
		/// <summary>
		/// 位置
		/// </summary>
		public Vector3 Position { get; set; }
		/// <summary>
		/// 方向
		/// </summary>
		public Vector3 Direction { get; set; }
	}
	/// <summary>
	/// 地圖事件
	/// </summary>
	/// <typeparam name="T">指定地圖【碰撞體】的型別或【允許的Transform元素】型別</typeparam>
	/// <remarks>
	/// 要判斷進入的【碰撞體】，使用繼承時的最後一層；
	/// 需要給定的【碰撞體】就使用類別宣告
	/// </remarks>
	public abstract class MapEventHandler<T> : GlobalEventHandler<ActorPositionChangeEventArgs>
    {
        /// <summary>
        /// 地圖元素進入的事件
        /// </summary>
        public event Action<T> ItemEnter;
        /// <summary>
        /// 地圖元素離開的事件
        /// </summary>
        public event Action<T> ItemLeave;
		public MapEventHandler(EventRouter router) : base(router) { }

        protected virtual void OnItemEnter(T item)
        {
            ItemEnter?.Invoke(item);
        }
		protected virtual void OnItemLeave(T item)
		{
			ItemLeave?.Invoke(item);
		}

		public virtual void OnDrawGizmos() { }
	}
}
