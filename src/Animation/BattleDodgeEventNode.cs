/*
 * Node type whose two Execute overloads are both empty, so firing it changes nothing.
 */
using Fenratro.FSM.Battle;
using UnityEngine;

namespace Fenratro.Animation
{
    [EventNode("閃避點")]
    public class BattleDodgeEventNode : AnimatorEventNode
    {
        public override void Execute()
        {
            
        }

        public override void Execute(GameObject parent)
        {

        }
    }
}
