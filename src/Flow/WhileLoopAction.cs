/*
 * Runs the action node repeatedly, in one synchronous loop, for as long as the condition node
 * returns true.
 */
using Fenratro.Data;

namespace Fenratro.Flow {
/// <summary> 流程控制/While 迴圈 </summary>
[Description("流程控制/While 迴圈")]
public class WhileLoopAction : ActionNode{

	[Argument]
	public OutputNode<bool> conditionNode;

	[Argument]
	public ActionNode actionNode;

	public override bool GetValue() {
		// A missing condition or action returns false without running anything.
		if (conditionNode == null)
			return false;

		if (actionNode == null)
			return false;

		while (conditionNode.GetValue()) {
			actionNode.GetValue();
		}
		return true;
	}
}
}
