/*
 * Runs the main camera's pixelate effect in or out while the black-screen view is set to
 * Block(true), and clears that block when the node completes.
 */
using Newtonsoft.Json;
using UnityEngine;
using Fenratro.UI;
using Fenratro.Components;
namespace Fenratro.Flow {
/// <summary> 動作/鏡頭/畫面像素化淡出或淡入 </summary>
[Description("動作/鏡頭/畫面像素化淡出或淡入")]
[MenuOrder(2106)]
public class ScreenPixlateAction : RunnableAction {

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

		// Without the view the node completes at once, and the camera effect is skipped.
		if( blackScreen == null){
			OnComplete();
			return true;
		}
		
		//開黑幕
		blackScreen.Block(true);
		gameCamera.Pixlate(isFadeIn, duration, 100, OnComplete);
		return true;
	}

	public override void Start() {
		if (!GetValue()) {
			OnComplete();
		}
	}

	public override void Stop() {
		// Stop, Pause and Resume act on the black-screen view, not on the camera effect.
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
		// Unblocking comes after the base call; blackScreen is null when the view never opened.
		if (blackScreen != null)
			blackScreen.Block(false);
	}

	public override string ToString() {
		string fadeWay = isFadeIn ? "淡入" : "淡出";
		return $"{duration}秒, {fadeWay}";
	}
}
}
