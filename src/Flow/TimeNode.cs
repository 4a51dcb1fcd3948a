/*
 * Outputs Unity's Time.time, the seconds elapsed since the game started.
 */
using UnityEngine;

namespace Fenratro.Flow {
[Description("時間/Time.time")]
public class TimeNode : OutputNode<float>{

	public override float GetValue() {
		return Time.time;
	}
}
}
