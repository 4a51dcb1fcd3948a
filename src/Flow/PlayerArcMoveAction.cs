/*
 * Arc move that always targets the player entity, using the configured player id.
 */
using UnityEngine;
using DG.Tweening;
using Fenratro.Data;
using Fenratro.UI;
using Fenratro.Features;
using Fenratro.Utility;
using Fenratro.FSM.Player;

namespace Fenratro.Flow
{
    [Description("動作/移動及轉向/Player弧線移動")]
    [MenuOrder(20911)]
    public class PlayerArcMoveAction : CharacterArcMoveAction
    {
        protected override string GetId() => GameConfig.Player;
    }
}
