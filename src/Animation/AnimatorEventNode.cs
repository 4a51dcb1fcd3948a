/*
 * One event on an animation clip's event track: at its time on the clip, the track executes it on
 * the animated object. A node does nothing unless a subclass overrides Execute.
 */
using UnityEngine;

namespace Fenratro.Animation
{
    public abstract class AnimatorEventNode : IExecutable
    {
        /// <summary>
        /// 觸發時間 (秒)
        /// </summary>
        public float time;

        /// <summary>
        /// 編輯器時間軸上的節點顏色 (WGEventNode.ColorList 的索引)
        /// </summary>
        public int color;

        public virtual void Execute()
        {
        }

        public virtual void Execute(GameObject parent)
        {
        }
    }
}
