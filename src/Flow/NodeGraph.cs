/*
 * Base of the graphs that are edited as free node networks rather than read from a data table;
 * it is a flow graph with its output, nodes and named variables.
 */
namespace Fenratro.Flow
{
    public abstract class NodeGraph : BaseFlowGraph
    {
    }
}
