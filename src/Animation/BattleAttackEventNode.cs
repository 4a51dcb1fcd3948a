/*
 * Marks a strike moment in an animation: it sends an attack event to the battle state machine,
 * with IsLast flagging the final hit. The overload that takes a parent ignores that object.
 */
using Fenratro.FSM.Battle;
using UnityEngine;

namespace Fenratro.Animation
{
    [EventNode("打擊點")]
    public class BattleAttackEventNode : AnimatorEventNode
    {
        public bool IsLast = false;

        public override void Execute()
        {
            base.Execute();
            var e = new BattleStateMachine.AnimationAttackEventArgs()
            {
                IsLast = IsLast
            };

            Game.Event.Send(e);
        }

        public override void Execute(GameObject parent) => Execute();


    }
}
