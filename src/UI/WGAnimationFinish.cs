/*
 * Exposes a method, OnAnimationFinish, that invokes the onAnimationFinish callback.
 */
using UnityEngine;

namespace Fenratro.UI
{
	public class WGAnimationFinish : UIWidget 
	{
		public System.Action onAnimationFinish;
		public void OnAnimationFinish()
		{
			onAnimationFinish?.Invoke();
		}
	}
}
