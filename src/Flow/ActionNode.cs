/*
 * Base for action nodes; unless overridden, running one does nothing and returns false.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Object = System.Object;

namespace Fenratro.Flow {
/// <summary> 最上層的 action</summary>
public abstract class ActionNode : OutputNode<bool> {

	public override bool GetValue() {
		return false;
	}
}
}
