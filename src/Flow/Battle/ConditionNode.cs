/*
 * Groups every battle condition node under one base type, whose Category constant holds the
 * condition label.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    public abstract class ConditionNode : BattleNode
    {
        public const string Category = "條件";
    }
}
