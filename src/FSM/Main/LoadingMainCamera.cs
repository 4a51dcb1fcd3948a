/*
 * Finds or creates the game camera, initializes it, and makes it both the culling camera and
 * Game.MainCamera, optionally writing camera info. The camera's own AudioListener is turned off,
 * and LoadingAudioListener supplies Game.GameListener instead.
 */
using System.Collections;
using UnityEngine;

using Fenratro.Components;
using Fenratro.Data;
using Fenratro.Utility;

namespace Fenratro.FSM.Main
{
	class LoadingMainCamera : LoadingItem
    {
		float delay = 0.2f;
		float delayCount = 0f;
		public bool isWriteCamera = false;

		public LoadingMainCamera(float weights) : base(weights)
        {
        }

		public override IEnumerator StartLoading()
        {
			yield return new WaitForEndOfFrame();
			GameCamera[] cameras = Object.FindObjectsOfType<GameCamera>();

			// Polls once per frame, logging each time, until some GameCamera exists or the delay
			// runs out.
			delayCount = 0f;
			while (cameras.Length == 0 && delayCount < delay) {
				Logger.Log("攝影機沒找到", Logger.LogLevel.ERROR);
				cameras = Object.FindObjectsOfType<GameCamera>();
				yield return new WaitForEndOfFrame();
				delayCount += Time.deltaTime;
			}

			GameCamera gameCamera = null;
			for (int i = 0; i < cameras.Length; i++) {
				// activeSelf checks only the object's own flag. With no active camera, the Camera
				// Rig prefab is instantiated.
				if (cameras[i].gameObject.activeSelf == true) {
					gameCamera = cameras[i];
					break;
				}
			}

			if (gameCamera == null) {
				string path = "Resources/Camera/Camera Rig";
				var prefab = Game.Resource.Load<GameObject>(path);
				if (prefab == null) {
					Logger.Log($"找不到路徑: {path} 的prefab", Logger.LogLevel.ERROR);
					// A missing prefab ends the step with no main camera set.
					OnLoadingFinish();
					yield break;
				}
				GameObject go = prefab.Instantiate();
				gameCamera = go.GetComponent<GameCamera>();
			}
			gameCamera.Initialization();

			Game.Culler.CullingCamera = gameCamera.Camera;
			Game.MainCamera = gameCamera;

			if (isWriteCamera)
			{
				Game.GameData.WriteCameraInfo();
			}

			AudioListener audio_listener = gameCamera.GetComponentInChildren<AudioListener>();
			if (audio_listener != null) audio_listener.enabled = false;
			yield return null;

			OnLoadingFinish?.Invoke();
        }
    }
}
