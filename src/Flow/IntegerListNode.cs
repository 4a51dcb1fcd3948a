/*
 * Test node that always returns the same list instance holding 5, 4, 3, 2, 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Fenratro.Flow
{
	[Description("Test/數字陣列輸出")]
	public class IntegerListNode : ListNode<int>
	{
		private List<int> list = new List<int>() { 5, 4, 3, 2, 1 };
		public override IList GetValue()
		{
			return list;
		}
	}
}
