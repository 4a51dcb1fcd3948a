/*
 * The first load creates a GameObject with a GameListener and stores it in Game.GameListener.
 * Later loads only re-enable that same component, so one listener lives across loads.
 */
using System.Collections;

using UnityEngine;
using Fenratro.Utility;

namespace Fenratro.FSM.Main
{
    class LoadingAudioListener : LoadingItem
    {

		public LoadingAudioListener(float weights) : base(weights)
		{

		}

		public override IEnumerator StartLoading() {
			if (Game.GameListener == null) {
				GameObject audioListener = new GameObject("AudioListener");
				Game.GameListener = audioListener.AddComponentIfNotExist<GameListener>();
			}
			else {
				Game.GameListener.enabled = true;
			}

			yield return null;
			OnLoadingFinish?.Invoke();
        }
    }
}
