/*
 * Acts as the root that holds a graph's event nodes, and prints them one per line with a newline
 * after each, so the text ends with a newline.
 */
using Artemis.Manager;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
    [Description("內部使用/根節點")]
    public class BattleRootNode : CollectionNode<BattleEventNode>
    {

        public override string ToString()
        {
            string output = string.Empty;
            foreach (var child in this.child)
            {
                output += child.ToString() + "\n";
            }
            return output;
        }

    }
}
