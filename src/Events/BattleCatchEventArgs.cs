/*
 * Carries a catch event's catcher object and move duration, and relays each routed event unchanged
 * to the subscribers of the post-process event; with none subscribed, OnEvent does nothing.
 */
using System;
using UnityEngine;

namespace Fenratro.Events
{
    /// <summary>
    /// 戰鬥中角色抓捕事件的參數
    /// </summary>
    public class BattleCatchEventArgs : EventArgs
    {
        /// <summary>
        /// 角色移動的時間，用來設定RoleMove
        /// </summary>
        public float MoveTime;
        /// <summary>
        /// 抓其他角色的角色
        /// </summary>
        public GameObject Catcher;
    }
    /// <summary>
    /// 戰鬥中角色抓捕事件處理
    /// </summary>
    public class BattleCatahEventHander : GlobalEventHandler<BattleCatchEventArgs>
    {
        /// <summary>
        /// 戰鬥中角色抓捕後的處理
        /// </summary>
        public event Action<BattleCatchEventArgs> BattleCatahPostProcess;
        public BattleCatahEventHander(EventRouter router) : base(router) { }

        public override void OnEvent(BattleCatchEventArgs e)
        {
            // Subscribers run synchronously, in subscription order, on the caller's thread.
            BattleCatahPostProcess?.Invoke(e);
        }
    }
}
