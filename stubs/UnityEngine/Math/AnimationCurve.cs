// Stand-in for UnityEngine.AnimationCurve (Unity engine): the game only keeps curves in fields, so no member is needed.
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
	}
}
