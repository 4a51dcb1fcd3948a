/*
 * Combines several bool nodes with And or Or into one bool. Because it is enumerable over its
 * inputs, the graph's flattening reaches and binds each input. OnAfterDeserialize also binds them
 * directly.
 */
using System.Linq;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
	[Description("複數邏輯判斷")]
	[JsonObject]
	public class LogicalNode : OutputNode<bool>, System.Collections.Generic.IEnumerable<OutputNode<bool>>, System.Collections.IEnumerable
	{
		[Argument("Bool 陣列")]
		public System.Collections.Generic.List<OutputNode<bool>> inputListNode = new System.Collections.Generic.List<OutputNode<bool>>();

		[InputField("條件")]
		public LogicalOperator op;

		public void Add(OutputNode<bool> node)
		{
			inputListNode.Add(node);
		}

		public void Remove(OutputNode<bool> node)
		{
			inputListNode.Remove(node);
		}

		public override bool GetValue()
		{
			// A null or empty input list counts as true for both And and Or.
			if (inputListNode == null)
				return true;
			if (inputListNode.Count == 0)
				return true;

			// Null entries count as false; All and Any stop at the first deciding entry, so later
			// inputs may not be evaluated.
			System.Func<OutputNode<bool>, bool> func = x => x != null && x.GetValue();
			if (op == LogicalOperator.And)
				return inputListNode.All(func);
			else
				return inputListNode.Any(func);
		}

		#region - IEnumerable -

		public System.Collections.Generic.IEnumerator<OutputNode<bool>> GetEnumerator()
		{
			return inputListNode.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return inputListNode.GetEnumerator();
		}

		#endregion

		public override string ToString()
		{
			if (inputListNode == null)
				return null;
			// Builds the text from each input's own text, one per line.
			string ss = string.Empty;
			for (int i = 0; i < inputListNode.Count; i++)
			{
				ss += inputListNode[i] + "\n";
			}
			return ss;
		}

		internal override void OnAfterDeserialize(INodeGraph graph)
		{
			base.OnAfterDeserialize(graph);
			foreach (var node in inputListNode)
			{
				node?.OnAfterDeserialize(graph);
			}
		}
	}
}
