/*
 * Serves as the base type for action nodes; Category holds their group label, and it adds no
 * behaviour to BattleNode.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    public abstract class BattleActionNode : BattleNode
    {
        public const string Category = "動作";
    }
}
