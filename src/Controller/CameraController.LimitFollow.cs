/*
 * LimitFollow mode of the camera controller: over the camera's changeTime, the orbit (x, y,
 * distance) moves from the one recorded when the anchor was set to the anchor point, which packs
 * the new orbit the same way; the camera then follows its target as in Follow mode.
 */
using UnityEngine;

namespace Fenratro.Controller
{
	public partial class CameraController
	{
		public void UpdateLimitFollow(float deltaTime)
		{
			param.limitFollowCount += deltaTime;
			float t = param.changeTime > 0f ? Mathf.Clamp01(param.limitFollowCount / param.changeTime) : 1f;
			Vector3 orbit = Vector3.Lerp(param.limitFollowOld, param.anchorPoint, t);
			param.x = orbit.x;
			param.y = orbit.y;
			param.distance = orbit.z;
			UpdateTransform(deltaTime);
		}
	}
}
