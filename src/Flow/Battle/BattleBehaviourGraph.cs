/*
 * Behaviour graph for battle flows. Its variable lookup falls back to a static table of outputs
 * that every instance shares. The second constructor makes the given root node the graph's Output.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using Fenratro.Data;
using Fenratro.Battle;
using Fenratro.Hexagon;

namespace Fenratro.Flow.Battle
{    
    [JsonObject]
    public class BattleBehaviourGraph : BaseFlowGraph
    {
        public enum BuiltinVariable
        {
            BattleProperty,
        }

        public static Dictionary<string, IOutput> SharedVariables { get; set; } = new Dictionary<string, IOutput>();

        public BattleBehaviourGraph() { }
        public BattleBehaviourGraph(BattleRootNode collectionNode) { Output = collectionNode; }
        /// <summary>
        /// Values found in the graph win. A shared entry is read through its GetValue only when the
        /// base lookup yields null, and a null SharedVariables table turns the fallback off.
        /// </summary>
        public override object GetVariable(string name)
        {
            object value = base.GetVariable(name);
            if (value == null)
            {
                if (SharedVariables != null && SharedVariables.ContainsKey(name))
                {
                    value = SharedVariables[name].GetValue();
                }
            }
            return value;
        }
    }

}
