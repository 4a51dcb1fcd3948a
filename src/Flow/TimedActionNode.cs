/*
 * Base for actions with a Finish event and an overridable OnFinish hook.
 */
using System;

namespace Fenratro.Flow {
public abstract class TimedActionNode : ActionNode {

	public event Action Finish;

	/// <summary> override 這來設定當動作做完要做什麼 </summary>
	public virtual void OnFinish() {

	}
}
}
