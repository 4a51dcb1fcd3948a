/*
 * Serves as the base for flow-control nodes built on EventCollectionNode, adding only a Category
 * label.
 */
using UnityEngine;
using FenratroData = Fenratro.Data;
using Artemis;
using Artemis.Manager;
using Fenratro.Battle;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    public abstract class CompositeNode : EventCollectionNode
    {
        public const string Category = "流程控制";
    }
}
