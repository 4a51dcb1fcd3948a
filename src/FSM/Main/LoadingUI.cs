/*
 * Waits one frame, then raises OnLoadingFinish; the delay fields are never read in this step.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using Fenratro.Data;

namespace Fenratro.FSM.Main
{
    class LoadingUI : LoadingItem
    {
		float delay = 0.2f;
		float delayCount = 0f;
        public LoadingUI(float weights) : base(weights)
        {
        }

		public override IEnumerator StartLoading()
        {
			yield return null;
			OnLoadingFinish?.Invoke();
        }
    }
}
