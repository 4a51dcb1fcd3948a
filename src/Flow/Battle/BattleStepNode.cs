/*
 * Serves as the base type for nodes that wait on an action, adding only the Category label to
 * BattleNode.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    public abstract class BattleStepNode : BattleNode
    {
        public const string Category = "等待動作";
    }
}
