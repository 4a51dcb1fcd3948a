/*
 * Outputs Unity's Time.deltaTime, the seconds since the previous frame.
 */
using UnityEngine;

namespace Fenratro.Flow {
[Description("時間/Time.deltaTime")]
public class DeltaTimeNode : OutputNode<float>{

	public override float GetValue() {
		return Time.deltaTime;
	}
}
}
