/*
 * Base for nodes that yield a list of T; by default a one-item list holding default(T).
 */
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
	[JsonObject]
	public abstract class ListNode<T> : OutputNode<IList>
	{
		public override IList GetValue()
		{
			return new List<T>() { default(T) };
		}
	}
}
