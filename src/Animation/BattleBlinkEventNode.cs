/*
 * Node type registered under its editor name; both Execute overloads have empty bodies, so firing
 * it has no effect.
 */
using Fenratro.Utility;
using UnityEngine;
using Fenratro.Battle;
using Fenratro.Data;

namespace Fenratro.Animation
{
    [EventNode("閃現點")]
    public class BattleBlinkEventNode : AnimatorEventNode
    {
        public override void Execute()
        {

        }

        public override void Execute(GameObject parent)
        {

        }
    }
}
