/*
 * Node graph whose constructor calls AddVariableIfNotFound for a FlowBehaviour named root.
 */
namespace Fenratro.Flow
{

    [Description("Flow Graph")]
    public class FlowGraph : NodeGraph
    {

        public FlowGraph() { AddVariableIfNotFound<FlowBehaviour>("root"); }
    }
}
