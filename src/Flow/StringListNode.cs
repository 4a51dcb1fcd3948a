/*
 * Test node that returns one fixed three-string list; every caller gets that same list instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Fenratro.Flow
{
	[Description("Test/字串陣列輸出")]
	public class StringListNode : ListNode<string>
	{
		private List<string> list = new List<string>() { "Apple", "Orange", "Lemon" };
		public override IList GetValue()
		{
			return list;
		}
	}
}
