/*
 * Waits its weight in seconds, so 0.5 gives half a second. It then polls each frame until
 * WorldCreator is finished and unloads unused assets before reporting done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.FSM.Main
{
    class LoadingWaitForCreator : LoadingItem
    {
		public string sceneName = string.Empty;

		public LoadingWaitForCreator(float weights) : base(weights)
		{

		}

		public override IEnumerator StartLoading()
		{
			yield return new WaitForSeconds(weights);
			while (!Game.WorldCreator.IsFinished) {
				yield return new WaitForEndOfFrame();
			}
			yield return null;

			Resources.UnloadUnusedAssets();
			yield return null;
			OnLoadingFinish?.Invoke();
		}
    }
}
