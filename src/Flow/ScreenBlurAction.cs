/*
 * Runs the main camera's blur in or out while the black-screen view is held with Block(true), and
 * releases it once the blur reports completion.
 */
using Newtonsoft.Json;
using UnityEngine;
using Fenratro.UI;
using Fenratro.Components;
namespace Fenratro.Flow {
/// <summary> 動作/鏡頭/畫面模糊淡出或淡入 </summary>
[Description("動作/鏡頭/畫面模糊淡出或淡入")]
[MenuOrder(2107)]
public class ScreenBlurAction : RunnableAction {

	/// <summary> 淡入或淡出(打勾 = 淡入，沒打勾 = 淡出)</summary>
	[InputField("淡入或淡出(打勾 = 淡入，沒打勾 = 淡出)", true)]
	public bool isFadeIn;

	/// <summary> 持續時間(秒)</summary>
	[InputField("持續時間", true)]
	public float duration;

	[JsonIgnore]
	private UIBlackScreen blackScreen;
	[JsonIgnore]
	public GameCamera gameCamera;


	public override bool GetValue() {
		if (!Application.isPlaying)
			return false;

		//開畫面
		blackScreen = Game.UI.Open<UIBlackScreen>();
		gameCamera = Game.MainCamera;

		// Returning true after completing keeps Start from calling OnComplete again.
		if( blackScreen == null){
			OnComplete();
			return true;
		}
		
		//開黑幕
		blackScreen.Block(true);
		gameCamera.Blur(isFadeIn, duration, OnComplete);
		return true;
	}

	public override void Start() {
		if (!GetValue()) {
			OnComplete();
		}
	}

	public override void Stop() {
		// Stop, Pause and Resume reach only the black-screen view; the blur itself is driven by
		// the camera.
		blackScreen.Stop();
	}

	public override void Pause() {
		blackScreen.Pause();
	}

	public override void Resume() {
		blackScreen.Resume();
	}

	
	public override void OnComplete() {
		base.OnComplete();
		// The block is lifted on every completion path that opened the view.
		if (blackScreen != null)
			blackScreen.Block(false);
	}

	public override string ToString() {
		string fadeWay = isFadeIn ? "淡入" : "淡出";
		return $"{duration}秒, {fadeWay}";
	}
}
}
