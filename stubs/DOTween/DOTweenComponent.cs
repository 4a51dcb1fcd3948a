// Stand-in for DOTween (DG.Tweening): the hidden component whose Update moves every tween by Time.deltaTime.
using UnityEngine;

namespace DG.Tweening
{
	internal sealed class DOTweenComponent : MonoBehaviour
	{
		internal static void Ensure(ref DOTweenComponent driver)
		{
			if (driver != null) return;
			var go = new GameObject("[DOTween]");
			Object.DontDestroyOnLoad(go);
			driver = go.AddComponent<DOTweenComponent>();
		}

		private void Update()
		{
			DOTween.Update(Time.deltaTime);
		}
	}
}
