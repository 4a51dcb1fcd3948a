/*
 * Filters the input list: each item is written into outputNode, then comparerNode is evaluated,
 * and the items it passes are kept.
 */
using System.Linq;
using System.Collections;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Fenratro.Flow
{
	[GenericTypeConstraint(TypeConstraint.All)]
	[Description("篩選陣列")]
	public class ListFilterNode<T> : ListNode<T>
	{
		[Argument("輸入陣列")]
		public ListNode<T> inputListNode;

		[Argument("< 暫存值")]
		public ValueNode<T> outputNode;

		[Argument("篩選條件")]
		public OutputNode<bool> comparerNode;

		[JsonIgnore]
		private List<T> list = new List<T>();

		public override IList GetValue()
		{
			// Any missing link returns null rather than an empty list.
			if (inputListNode == null || outputNode == null || comparerNode == null)
				return null;
			// The same list instance is cleared and refilled on every call, so a list returned
			// earlier changes too.
			list.Clear();
			IList input = inputListNode.GetValue();
			if (input == null)
				return null;
			foreach (object item in input)
			{
				var cast = (T)item;
				outputNode.value = cast;
				if (comparerNode.GetValue())
				{
					list.Add(cast);
				}
			}
			return list;
		}
	}
}
