/*
 * Alternates between two actions on successive calls.
 */
using Fenratro.Data;
using Newtonsoft.Json;

namespace Fenratro.Flow {
/// <summary> 正反器 </summary>
[Description("流程控制/正反器")]
public class FlipFlopAction : ActionNode{

	[JsonIgnore]
	bool isA = false;

	[Argument("動作 1")]
	public ActionNode actionANode;

	[Argument("動作 2")]
	public ActionNode actionBNode;

	public override bool GetValue() {
		// isA starts false, so call 1 runs action 2, call 2 runs action 1, and call 3 runs action
		// 2 again.
		if(isA){
			if(actionANode != null){
				actionANode.GetValue();
			}
			isA = false;
		}else{
			if(actionBNode != null){
				actionBNode.GetValue();
			}
			isA = true;
		}
		return base.GetValue();
	}

}
}
