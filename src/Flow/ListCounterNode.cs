/*
 * Gives the element count of the input node's list.
 */
using System.Collections;
using Fenratro.Data;

namespace Fenratro.Flow {

/// <summary> 計算陣列大小 </summary>
[Description("計算陣列大小")]
public class ListCounterNode : OutputNode<int>{

	/// <summary> 陣列</summary>
	[Argument]
	public OutputNode<IList> inputListNode;

	public override int GetValue() {
		if(inputListNode != null){
			IList list = inputListNode.GetValue();
			if(list != null){
				return list.Count;
			}
		}
		// A missing node and a null list both count as 0, the same as an empty list.
		return 0;
	}
}
}
