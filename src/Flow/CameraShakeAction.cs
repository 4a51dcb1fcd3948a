/*
 * Shakes the main camera with the node's duration, strength and vibrato, and completes through the
 * camera's callback. A second node stops the shake outright.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Fenratro.Components;


namespace Fenratro.Flow {
[MenuOrder(2100)]
[Description("動作/鏡頭/開始震動")]
public class CameraShakeAction : RunnableAction {

	[InputField("持續時間")]
	public float duration = 1;

	[InputField("強度")]
	public float level = 0.5f;

	[InputField("速度")]
	public int vibrato = 10;

	/// <summary> "是否淡出(如果有勾, 不會無限撥放)" </summary>
	[InputField("是否淡出(如果有勾, 不會無限撥放)")]
	public bool fadeOut = true;

	private float random = 90;
	private bool snapping = false;

	public override bool GetValue() {
		// Fading out plays once (0 loops); without it the shake loops endlessly (-1).
		int loops = fadeOut == true ? 0 : -1;

		// When there is no main camera yet, the first Camera found gets a GameCamera component and
		// becomes the main one.
		if (Game.MainCamera == null) {
			Camera myCamera = UnityEngine.Object.FindObjectOfType<Camera>();
			var gameCamera = myCamera.gameObject.AddComponentIfNotExist<GameCamera>();
			Game.MainCamera = gameCamera;
		}

		Game.MainCamera.ShakeCamera(duration, level, vibrato, random, snapping, fadeOut, loops, OnComplete);
		return true;
	}

	public override void Start() {
		if (!GetValue()) {
			OnComplete();
		}
	}

	public override void Stop() {
		// Stop, Pause and Resume go straight to the main camera, so they affect any shake running
		// on it.
		Game.MainCamera.StopShake();
	}

	public override void Pause() {
		Game.MainCamera.PauseShake();
	}

	public override void Resume() {
		Game.MainCamera.ResumeShake();
	}

	public override string ToString() {

		string t = duration > 0 ? $"持續時間 {duration}" : "無限播放";
		return $"鏡頭開始震動{t}\n強度{level}\n速度{vibrato}" + $"  是否淡出{fadeOut}";
	}
}

[MenuOrder(2101)]
[Description("動作/鏡頭/停止震動")]
public class CameraUnShakeAction : GameAction {

	public override bool GetValue() {
		Game.MainCamera.StopShake();
		return true;
	}

	public override string ToString() {
		return "鏡頭停止震動";
	}
}
}
