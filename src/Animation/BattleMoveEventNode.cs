/*
 * Moves the battle unit that plays the clip: where to (back to its own cell, in front of or
 * behind the target), which way to face afterwards, and in how long.
 */
using Fenratro.Events;
using Fenratro.Flow;
using UnityEngine;

namespace Fenratro.Animation
{
    [EventNode("戰鬥移動")]
    public class BattleMoveEventNode : AnimatorEventNode
    {
        public enum MoveTo
        {
            [DisplayName("原位")]
            Self,
            [DisplayName("目標前方")]
            TargetFront,
            [DisplayName("目標後方")]
            TargetBack,
        }

        public enum FaceTo
        {
            [DisplayName("不轉向")]
            Not,
            [DisplayName("目標")]
            Target,
            [DisplayName("終點")]
            End,
        }

        [InputField("移動時間")]
        public float MoveTime;

        public MoveTo Move;

        public FaceTo Face;

        public override void Execute(GameObject parent)
        {
            if (!parent)
                return;

            base.Execute(parent);
            Game.Event.Send(new BattlMoveEventArgs
            {
                Mover = parent,
                MoveTime = MoveTime,
                Move = Move,
                Face = Face,
            });
        }
    }
}
