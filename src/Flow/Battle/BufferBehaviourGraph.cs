/*
 * Buff graph whose variable lookup falls back to a static dictionary shared by every instance. The
 * shared output is evaluated again on each lookup, but only when the graph's own lookup returns
 * null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Fenratro.Flow.Battle
{
	[JsonObject]
	public class BufferBehaviourGraph : BaseFlowGraph
	{
		public static Dictionary<string, IOutput> SharedVariables { get; set; }
			= new Dictionary<string, IOutput>();

		public override object GetVariable(string name)
		{
			var value = base.GetVariable(name);

			if (value == null)
			{
				if (SharedVariables != null && SharedVariables.ContainsKey(name))
				{
					value = SharedVariables[name].GetValue();
				}
			}

			return value;
		}

		public BufferBehaviourGraph() { }

		public BufferBehaviourGraph(BufferRootNode collectionNode)
		{
			Output = collectionNode;
		}
	}
}
