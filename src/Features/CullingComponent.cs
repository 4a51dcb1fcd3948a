/*
 * Entity component that receives distance-band events for the player and calls the entity's
 * InteractiveComponent enter or leave handler when the band crosses CullingLevel.Near. OnEnabled
 * caches the owner's TargetComponent and InteractiveComponent; OnCullingLevelChange maps the old
 * and new bands to distances from CullingManager.LodDistance and picks the increase or decrease
 * handler.
 */
using System;
using Artemis;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Features
{
    public class CullingComponent : IGameComponent
    {
        public int Index { get; set; }
        public float Radius { get; set; } = 1F;

        /// <summary>
        /// Starts at int.MaxValue, which the clamp maps to the last LodDistance entry, so the first
        /// event is compared from the farthest band.
        /// </summary>
        public int Level { get; set; } = int.MaxValue;

        /// <summary>
        /// 剔除測試，Gizmos.DrawWireSphere 的線條顏色
        /// </summary>
        public Color CullingColor { get; set; } = Color.white;

        public bool Visible { get; set; }

        public Action OnDisable { get; set; }

        private Entity owner;

        private TargetComponent target;

        private InteractiveComponent interactive;

        public virtual void OnEnabled(Entity e)
        {
            owner = e;
            target = owner.GetBaseComponent<TargetComponent>();
            interactive = owner.GetBaseComponent<InteractiveComponent>();
        }
        public virtual void OnDisabled(Entity e)
        {
            owner = null;
            target = null;

            // The callback runs at most once per assignment because it is cleared right after.
            OnDisable?.Invoke();
            OnDisable = null;
        }

        /// <summary>
        /// 接收以玩家為中心的剔除等級事件。
        /// </summary>
        public void OnCullingLevelChange(CullingGroupEvent e)
        {
            int i = Mathf.Clamp(Level, 0, CullingManager.LodDistance.Length - 1);
            int j = Mathf.Clamp(e.currentDistance, 0, CullingManager.LodDistance.Length - 1);
            float prevDistance = CullingManager.LodDistance[i];
            float currDistance = CullingManager.LodDistance[j];
            // A smaller new distance means the player moved closer; equal distances call neither
            // handler.
            if (prevDistance > currDistance)
            {
                OnCullingLevelIncrease(e, prevDistance, currDistance);
            }
            else if (prevDistance < currDistance)
            {
                OnCullingLevelDecrease(e, prevDistance, currDistance);
            }
            Level = e.currentDistance;
            Visible = e.isVisible;
        }

        /// <summary>
        /// 玩家進入
        /// </summary>
        public void OnCullingLevelIncrease(CullingGroupEvent e, float prevDistance, float currDistance)
        {
            // Fires only when crossing inward: previous distance above Near, new one at or below
            // it.
            if (prevDistance > (float)CullingLevel.Near && (float)CullingLevel.Near >= currDistance)
            {
                interactive?.OnPlayerEnter(owner);
            }
        }

        public void OnCullingLevelDecrease(CullingGroupEvent e, float prevDistance, float currDistance)
        {
            // The mirror case: previous distance at or below Near, new one above it.
            if (prevDistance <= (float)CullingLevel.Near && (float)CullingLevel.Near < currDistance)
            {
                interactive?.OnPlayerLeave(owner);
            }
        }
    }
}
